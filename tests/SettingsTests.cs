/*
 * Exercises the settings side of the game on a fresh title: the config switches, TextData and
 * Localizer, the language selector, the translation form, end roll messages kept in the NCMB
 * store, FileSystem, Screenshot and SystemLog. Files and saved values are arranged before Title(),
 * since the scene reads them as it loads. Some tests set Application.internetReachability to take
 * the offline branches and then set it back. The helpers at the top look up texts, check switches,
 * write private fields by reflection, and read and post NCMB objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The config window, texts and languages, the translation form, messages, files, screenshots and the log.</summary>
public class SettingsTests : GameTest {
    static string T(string id, string code = null) => TextData.Instance.GetText(id, code);

    /// <summary>A switch shows exactly one of its On and Off parts; true when On.</summary>
    static bool IsOn(string name) {
        // A switch whose On and Off parts are both shown or both hidden fails the test here.
        var toggle = Find<ToggleSwitch>(name);
        Assert.NotEqual(toggle.On.activeSelf, toggle.Off.activeSelf);
        return toggle.On.activeSelf;
    }

    static bool[] Switches() => new[] { "MuteSwitch", "CheckSwitch", "DownloadSwitch" }.Select(IsOn).ToArray();

    /// <summary>Sets a private [SerializeField] as the inspector would.</summary>
    static void Inspect(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    /// <summary>
    /// Returns what FindAsync's callback stored before the call returned; if the callback had not
    /// run by then, the result is null.
    /// </summary>
    static List<NCMBObject> Saved(string className) {
        List<NCMBObject> found = null;
        new NCMBQuery<NCMBObject>(className).FindAsync((list, e) => found = list);
        return found;
    }

    static void PostMessage(string lang, string text) {
        var message = new NCMBObject("Message");
        message["Text"] = text;
        message["Lang"] = lang;
        // Each message is stored with its text and language code, the same keys the end roll
        // sends.
        message.SaveAsync();
    }

    /// <summary>The "Text" labels of the children of the named object (form rows, bubbles).</summary>
    static IEnumerable<Text> Children(string name) =>
        Find<Transform>(name).Cast<Transform>().Select(t => t.Find("Text").GetComponent<Text>());

    static IEnumerable<Text> Rows() => Children("ScrollContent");

    [Fact]
    public void ConfigWindowShowsAndFlipsTheSwitches() {
        // textDownload is saved as true before the title loads, so DownloadSwitch starts On.
        SaveData.SetBool("textDownload", true);
        SaveData.Save();
        Title();
        AudioSource bgm = SoundManager.Instance.bgmSource;
        Assert.True(bgm.isPlaying);
        Assert.True(Driver.Click("ConfigButton"));
        // The config window shows the text table's version and the latest known version.
        Assert.Equal("text ver. 2\nlatest ver. 0", Text("VersionInfo"));
        Assert.Equal(new[] { false, false, true }, Switches());

        Assert.True(Driver.Click("MuteSwitch"));
        Assert.True(Driver.Click("CheckSwitch"));
        Assert.True(Driver.Click("DownloadSwitch"));
        // Each switch flips its own Const flag; muting also stops and mutes the music and saves
        // the mute flag.
        Assert.True(Const.mute && Const.checkText && !Const.textDownload);
        Assert.Equal(new[] { true, true, false }, Switches());
        Assert.True(!bgm.isPlaying && bgm.mute && SaveData.GetBool("mute"));

        // ToggleButton("volume") leaves all three flags and switches as they were.
        Find<ConfigWindow>("ConfigWindow").ToggleButton("volume");
        Assert.True(Const.mute && Const.checkText && !Const.textDownload);
        Assert.Equal(new[] { true, true, false }, Switches());

        Assert.True(Driver.Click("MuteSwitch"));
        // GetBool with a default of true still returns false, so a false value was stored for
        // mute.
        Assert.True(bgm.isPlaying && !bgm.mute && !SaveData.GetBool("mute", true) && !IsOn("MuteSwitch"));
    }

    [Fact]
    public void TextsComeFromTheNewerTableAndLocalizersSetFontSpacingAndMirroring() {
        // Version 3 makes the written table replace the built-in one: "#n" becomes a newline, jpkn
        // takes the jp text, and rows that are short or lack jp give "", as do ids missing from
        // the file.
        File.WriteAllText(Path.Combine(dataPath, "version.txt"), "3\n");
        File.WriteAllText(Path.Combine(dataPath, "textData.csv"),
            "ID\tjp\tjpkn\tkr\ten\nTitle\tタイトル\tignored\t\tNew title#nsecond line\nShort\tx\tx\nNoJp\t\t\t\tno jp\n");
        Title();
        Assert.Equal("New title\nsecond line", T("Title", "en"));
        Assert.Equal("タイトル", T("Title", "jpkn"));
        Assert.Equal("", T("Short", "jp"));
        Assert.Equal("", T("NoJp", "en"));
        Assert.Equal("", T("TapToStart", "en"));

        // With version 2, the built-in table is used; unknown ids and unknown codes give "".
        File.WriteAllText(Path.Combine(dataPath, "version.txt"), "2\n");
        Title();
        TextData data = TextData.Instance;
        Assert.Equal("Game title", T("Title", "en"));
        Assert.Equal("", T("NoSuchText"));
        Assert.Equal("", T("Title", "xx"));

        var title = Find<Localizer>("Title1");
        Text label = title.labelList[0];
        // A row whose id is empty keeps the text its label already has.
        title.idList[2] = "";
        title.labelList[2].text = "kept";
        title.Localize("ar");
        // After one step, Arabic uses fontList[4], a line spacing of 1, and an x scale of −1 that
        // mirrors the label.
        Engine.Step();
        Assert.Same(data.fontList[4], label.font);
        Assert.Equal(1f, label.lineSpacing);
        Assert.Equal(-1f, label.transform.localScale.x);
        Assert.Equal("kept", title.labelList[2].text);

        title.Localize("jp");
        // Japanese switches to fontList[0] with a spacing of 1.3 and undoes the mirroring.
        Engine.Step();
        Assert.Equal("ゲームタイトル", label.text);
        Assert.Same(data.fontList[0], label.font);
        Assert.Equal(1.3f, label.lineSpacing);
        Assert.Equal(1f, label.transform.localScale.x);
    }

    [Fact]
    public void LanguageChoiceRelabelsEveryLocalizerAndIsSaved() {
        Title();
        Assert.True(Driver.Click("LanguageButton"));
        StartRound();
        Assert.Equal("Game UI: speed label", Text("UISpeed"));

        // Choosing jp relabels the running round and the title, and saves the language at once.
        Assert.True(Driver.Click("jp"));
        Assert.Equal("jp", Const.lang);
        Assert.Contains("\"lang\":\"jp\"", File.ReadAllText(Path.Combine(dataPath, "SaveData.json")));
        Assert.Equal("ゲームUI：速度の表示", Text("UISpeed"));
        Assert.Equal(T("Speed1", "jp"), Text("NextLabel"));
        Assert.Equal("ゲームタイトル", Find<Localizer>("Title1").labelList[0].text);

        Assert.True(Driver.Click("LanguageCloseButton"));
        Assert.False(LanguageSelector.Instance.Window.activeSelf);
    }

    [Fact]
    public void TranslationFormListsEditsAndSubmits() {
        Title();
        var form = Find<TranslationForm>("TranslationForm");
        Assert.True(Driver.Click("LanguageButton"));
        Assert.True(Driver.Click("jp"));
        Assert.True(Driver.Click("TranslationFormButton"));
        Assert.False(LanguageSelector.Instance.Window.activeSelf);
        Dropdown languages = form.LanguageSelect;
        // The dropdown lists one language fewer than Const.langCode, and starts at Japanese with
        // index 0.
        Assert.Equal(Const.langCode.Count - 1, languages.options.Count);
        Assert.Equal(new[] { "日本語", "Korean", "English" }, languages.options.Take(3).Select(o => o.text));
        Assert.Equal(0, languages.value);
        // Before any clear, nine scene buttons are listed; after the three clear flags are set,
        // seventeen are.
        Assert.Equal(new[] { "Title", "Game", "Para", "Splash", "Op", "Dialog", "Trans", "Store", "Etc" },
            form.SceneSelectContent.transform.Cast<Transform>().Select(t => t.GetComponent<UIButton>().id));
        Assert.Equal("ゲームタイトル", Rows().First().text);

        Assert.True(Driver.Click("SubmitButton"));
        Assert.Equal(T("DialogTextNone"), Text("Message"));
        Engine.Run(4.5f);
        Assert.True(Driver.Click("FormCloseButton"));
        Engine.Run(0.6f);
        Assert.False(form.gameObject.activeSelf);
        // Closing the form leaves the old screen's static at 0.01.
        Assert.Equal(0.01f, GameManager.Instance.oldScreen.staticMagnetude);

        foreach (string key in new[] { "clear", "clearAnother", "clearGal" }) SaveData.SetBool(key, true);
        Assert.True(Driver.Click("LanguageButton"));
        Assert.True(Driver.Click("TranslationFormButton"));
        Assert.Equal(17, form.SceneSelectContent.transform.childCount);
        Assert.True(Driver.Click("SceneItemButton(Clone)#2"));
        Assert.Equal("ゲームUI：パンダ数の表示", Rows().First().text);
        Driver.Choose("LanguageSelect", Const.langCode.IndexOf("ar") - 1); // right to left: rows mirrored as the scene buttons
        Assert.All(Find<Transform>("ScrollContent").Cast<Transform>(), r => Assert.True(r.GetComponent<RotateText>()?.isReverse));
        // Index 2 is English; the second scene button is marked, and its rows show the English
        // texts.
        Driver.Choose("LanguageSelect", 2);
        Assert.True(form.SceneSelectContent.transform.GetChild(1).GetComponent<SceneItemButton>().CheckMark.activeSelf);
        Assert.Equal(new[] { "Game UI: panda count label", "Game UI: family plan label" }, Rows().Take(2).Select(t => t.text));

        // The second row is typed and then set back to its original text, so only the first row
        // counts as edited.
        Driver.Type("TextRow(Clone)#1", "Pandas\nshown");
        Driver.Type("TextRow(Clone)#2", "Plan");
        Driver.Type("TextRow(Clone)#2", "Game UI: family plan label");
        Assert.True(Driver.Click("SceneItemButton(Clone)#1"));
        Assert.True(Driver.Click("SceneItemButton(Clone)#2"));
        Text[] rows = Rows().ToArray();
        Assert.Equal("Pandas\nshown", rows[0].text);
        // An edited row keeps its text across scene switches and turns grey (180, 180, 180), while
        // an unchanged row stays white.
        Assert.Equal(Colors.rgb(180, 180, 180), rows[0].color);
        Assert.Equal(Colors.White, rows[1].color);

        // When the network is unreachable, submitting only shows the network-failed message.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.True(Driver.Click("SubmitButton"));
        Assert.Equal(T("DialogNetworkFailed"), Text("Message"));
        Engine.Run(4.5f);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Driver.Type("InputName", "Ann");
        Assert.True(Driver.Click("SubmitButton"));
        Assert.Equal(T("DialogSubmitText"), Text("Message"));
        // Only the edited row is sent, as "id : text" with its newline turned to "#n", along with
        // the language and the name, which is also saved.
        NCMBObject sent = Assert.Single(Saved("Translation"));
        Assert.Equal(new object[] { "English", "en", "UIPanda : Pandas#nshown\n", "Ann" },
            new[] { "Language", "LanguageCode", "Text", "Name" }.Select(k => sent[k]));
        Assert.Equal("Ann", SaveData.GetString("TextName", ""));
        Engine.Run(4.5f);
        // Submitting with an empty name clears the saved TextName.
        Driver.Type("InputName", "");
        Assert.True(Driver.Click("SubmitButton"));
        Assert.Equal("", SaveData.GetString("TextName", ""));
        Engine.Run(4.5f);

        Assert.True(Driver.Click("PolicyButton"));
        Engine.Run(1.1f);
        // The policy panel fades in within 1.1 s of the press and out again after closing.
        Assert.True(form.Policy.activeSelf && form.Policy.GetComponent<CanvasGroup>().alpha == 1);
        Assert.True(Driver.Click("PolicyCloseButton"));
        Engine.Run(1.1f);
        Assert.Equal(0, form.Policy.GetComponent<CanvasGroup>().alpha);
        // The email button opens a mailto link whose subject is "contact panda".
        Assert.True(Driver.Click("EmailButton"));
        Assert.Contains("OpenURL: mailto:contact@studio.example?subject=contact%20panda", log);
    }

    [Fact]
    public void EndrollMessagesAreSentShownAndFetched() {
        PostMessage("fr", "Bonjour");
        // A message with empty text is posted alongside a French one; only the French one reaches
        // the cache.
        PostMessage("de", "");
        Title();
        Const.isGal = true;
        Story.Instance.Open(Story.Type.Endroll);
        Engine.Run(4);
        string cache = Path.Combine(dataPath, "message.txt");
        Assert.Equal("fr\tBonjour\n", File.ReadAllText(cache));
        PostMessage("it", "Ciao");
        var endroll = Find<Endroll>("Endroll");
        endroll.FetchMessage();
        // A fetch right after a new post leaves the cache as it was.
        Assert.Equal("fr\tBonjour\n", File.ReadAllText(cache));

        endroll.ScreenButtonClicked();
        Engine.Run(4);
        Assert.True(Driver.Click("SendButton"));
        // Sending an empty field shows DialogTextNone, and the store still holds only the three
        // posted messages.
        Assert.Equal(T("DialogTextNone"), Text("Message"));
        Assert.Equal(3, Saved("Message").Count);
        Engine.Run(4.5f);

        Application.internetReachability = NetworkReachability.NotReachable;
        Driver.Type("MessageField", "Hello\nall");
        Assert.True(Driver.Click("SendButton"));
        NCMBObject sent = Saved("Message").OrderBy(m => m.CreateDate).Last();
        // Offline, the message is still stored, with its newline sent as a space, while the bubble
        // keeps the newline and the cache is unchanged.
        Assert.Equal(new object[] { "Hello all", "en" }, new[] { sent["Text"], sent["Lang"] });
        Assert.Equal("Hello\nall", endroll.MySerif2.transform.Find("Text").GetComponent<Text>().text);
        Assert.Equal("fr\tBonjour\n", File.ReadAllText(cache));
        Engine.Run(12);
        string[] bubbles = Children("MessageParent").Select(t => t.text).ToArray();
        // Twelve seconds on, there are 24 bubbles: the French message and 23 thank-you texts, each
        // in one of the languages.
        Assert.Equal(24, bubbles.Length);
        Assert.Contains("Bonjour", bubbles);
        Assert.Equal(23, bubbles.Count(b => Const.langCode.Any(c => b == T("TranslationThanks", c))));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        endroll.FetchMessage();
        // Once online, a fetch rewrites the cache with the newest message first and still leaves
        // out the empty one.
        Assert.Equal("en\tHello all\nit\tCiao\nfr\tBonjour\n", File.ReadAllText(cache));
    }

    [Fact]
    public void FilesAreWrittenAndReadUnderTheDataFolder() {
        Title();
        FileSystem.SaveTextFile("notes/a.txt", new List<string> { "one\r", "two\nthree" });
        // Each list item has its "\r" and inner newlines removed and is ended by "\n"; the notes
        // folder is created as needed.
        Assert.Equal("one\ntwothree\n", File.ReadAllText(Path.Combine(dataPath, "notes/a.txt")));
        FileSystem.SaveTextFile("b.txt", "text");
        Assert.Equal("text\n", FileSystem.LoadTextFile("b.txt"));
        Assert.True(FileSystem.IsExists("b.txt"));
        Assert.False(FileSystem.IsExists("c.txt"));
        Assert.Equal("", FileSystem.LoadTextFile("c.txt"));
        // A file held open with no sharing reads as "READ ERROR: b.txt", and a missing file reads
        // as "".
        using (new FileStream(Path.Combine(dataPath, "b.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            Assert.Equal("READ ERROR: b.txt", FileSystem.LoadTextFile("b.txt"));

        Directory.CreateDirectory(Path.Combine(dataPath, "NCMB/files"));
        File.WriteAllText(Path.Combine(dataPath, "NCMB/files/name.txt"), "fr\tAmélie");
        // GetNCMBFile copies a file from the NCMB/files store into the data folder; a missing one
        // logs a failure and writes nothing.
        FileSystem.GetNCMBFile("name.txt");
        Assert.Equal("fr\tAmélie\n", FileSystem.LoadTextFile("name.txt"));
        FileSystem.GetNCMBFile("none.txt");
        Assert.Contains("failed : none.txt", log);
        Assert.False(FileSystem.IsExists("none.txt"));
    }

    [Fact]
    public void ScreenshotsAreWrittenForOneOrEveryLanguage() {
        string dir = Directory.GetCurrentDirectory();
        // Screenshots go under a relative Capture folder, so the working directory is moved to the
        // data folder and restored in finally.
        Directory.SetCurrentDirectory(dataPath);
        try {
            Title();
            var shot = Find<Screenshot>("Screenshot");
            shot.OnClick();
            Engine.Step();
            Assert.True(File.Exists("Capture/screenshot.png"));

            // With the private fields set, one click captures every language code, shows Japanese
            // partway, and ends back on English.
            Inspect(shot, "fileName", "title");
            Inspect(shot, "isMultiLanguage", true);
            shot.OnClick();
            Text title = Find<Localizer>("Title1").labelList[0];
            Assert.Equal("ゲームタイトル", title.text);
            Engine.Run(2);
            Assert.Equal(Const.langCode.Select(c => c + "_title.png").OrderBy(f => f),
                Directory.GetFiles("Capture/title").Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal("en", Const.lang);
            Assert.Equal("Game title", title.text);
        } finally {
            Directory.SetCurrentDirectory(dir);
        }
    }

    [Fact]
    public void SystemLogShowsTheNewestLines() {
        Title();
        var systemLog = Find<SystemLog>("SystemLog");
        // With max set to 3, only the newest three lines are kept; at 14 per line the content is
        // 42 high and scrolled to its end.
        systemLog.max = 3;
        foreach (string line in new[] { "a", "b", "c", "d", "e" }) systemLog.Log(line);
        Assert.Equal("c\nd\ne\n", systemLog.transform.FindInChildren("Text").GetComponent<Text>().text);
        Assert.Contains("e", log);
        var content = systemLog.transform.FindInChildren("Content").GetComponent<RectTransform>();
        Assert.Equal(3 * 14, content.sizeDelta.y);
        Assert.Equal(3 * 14, content.anchoredPosition.y);
    }
}
