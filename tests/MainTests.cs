/*
 * Plays the Main scene from its title through a round, the ending, the end roll, the ad and the
 * shop. Each fact loads the title with Title() and drives it by clicking named buttons, tapping
 * the screen and setting the ball's velocity. It then checks live objects, the log and the raw
 * text of SaveData.json. Several facts call Title() more than once, so saved flags and static
 * fields such as Const.isAnother carry from one load to the next unless a test sets them back. The
 * private helpers at the end hold the shared moves: Click, Taps, Roll, Save, Prices and Saved.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs of the Main scene, played from the start or the buttons a player presses.</summary>
public class MainTests : GameTest {
    [Fact]
    public void TitleMenuOpensItsPanelsAndTheShopOnceCleared() {
        Title();
        Story story = Story.Instance;
        // Each Click fails the test if the named button cannot be clicked, then lets the given
        // seconds pass before the next check.
        Click("CreditButton", 3);
        Assert.True(story.Credit1.activeInHierarchy && story.Credit_en.activeSelf);
        Click("TitleButton", 3);
        Click("PolicyButton_en", 3);
        Assert.True(story.Policy_En.activeInHierarchy && !story.Policy_Jp.activeSelf);
        Click("TitleButton", 3);
        Click("ShopButton", 1.5f);
        // With no clear saved, the shop button only shows a message and the Shop panel stays
        // inactive.
        Assert.Equal("Shop locked dialog message", Text("Message"));
        Assert.False(story.Shop.activeInHierarchy);
        // Waits out the locked shop's timed message so that the language button below can be
        // reached.
        Engine.Run(3);
        Click("LanguageButton", 0.1f);
        Click("jp", 0.1f);
        Click("LanguageCloseButton", 0.1f);
        // After Japanese is chosen, the same PolicyButton_en opens the Japanese policy instead of
        // the English one.
        Click("PolicyButton_en", 3);
        Assert.True(story.Policy_Jp.activeInHierarchy && !story.Policy_En.activeSelf);
        Click("TitleButton", 3);
        Click("TutorialButton", 3);
        Assert.True(story.Tutorial1.activeInHierarchy && story.RollingPanda.activeInHierarchy);
        Click("ScreenButton", 2);
        Assert.True(Const.gameStart);

        // A second Title() reloads the scene in the same test; this time the title's OpeningButton
        // leads into Opening and then Tutorial.
        Title();
        Click("OpeningButton", 4);
        Assert.True(Story.Instance.Opening1.activeInHierarchy);
        Click("ScreenButton", 3);
        Assert.True(Story.Instance.Tutorial1.activeInHierarchy);

        // Language jp was saved by the click above, so the message after the first clear comes in
        // Japanese.
        Save("clear", "clearFirstTime");
        Title();
        Assert.Equal("ショップ追加ダイアログの文", Text("Message"));
        // The tap dismisses the shop message so that the shop button can be reached.
        Click("ScreenButton", 4);
        Click("ShopButton", 2);
        Assert.True(Story.Instance.Shop.activeInHierarchy);
        Click("TVOffButton", 3);
        Assert.True(Story.Instance.Title1.activeInHierarchy && !Story.Instance.Shop.activeInHierarchy);
        Title();
        // The shop message shows only on the first title after the clear; the next load shows
        // none.
        Assert.Equal("", Text("Message"));

        // A clear saved by a version without the language dialog.
        SaveData.Remove("AddLanguage");
        // Without AddLanguage, the language message shows once, and the following load shows
        // nothing.
        Title();
        Assert.Equal("言語追加ダイアログの文", Text("Message"));
        Title();
        Assert.Equal("", Text("Message"));
    }

    [Fact]
    public void TapsRollingAndTheRoundButtonsDriveTheRound() {
        // The language is saved before Title() so that the round's labels load in Japanese.
        SaveData.SetString("lang", "jp");
        SaveData.Save();
        GameManager gm = Title();
        StartRound();
        var body = gm.Ball.GetComponent<Rigidbody2D>();
        var emitter = gm.Emitter.GetComponent<ItemEmitter>();
        // AutoButton stays hidden until noad1 is bought near the end of this test.
        Assert.False(gm.AutoButton.activeSelf);
        Taps(1);
        Assert.Equal(-200, body.angularVelocity);
        // 220 taps raise the family level to 7, which the label shows by name.
        Taps(220);
        Assert.Equal("ファミリーレベル7の名前", Text("FamilyLabel"));
        Assert.True(emitter.Heart.fillAmount > 0 && emitter.HeartGauge.Fill.fillAmount > 0);
        // At level 7 a panda comes about every 0.86 s while tapping (at level 1 every 6 s).
        int spawned = gm.Emitter.transform.childCount;
        Taps(90);
        // 90 taps at about 0.86 s per panda should bring at least three.
        Assert.True(gm.Emitter.transform.childCount - spawned >= 3);
        Const.pandaCount = Const.pandaLimit - 1; // as after 319 pandas: one more comes, then none
        spawned = gm.Emitter.transform.childCount;
        Taps(90);
        Assert.Equal(spawned + 1, gm.Emitter.transform.childCount);

        // A panda still on the ground is given a collision with the ball; it becomes the ball's
        // child and the count label reads one.
        GameObject panda = gm.Ground.transform.Cast<Transform>().First(t => t.name == "Panda(Clone)").gameObject;
        panda.GetComponent<Item>().OnCollisionEnter2D(new Collision2D(gm.Ball));
        Assert.Same(gm.Ball.transform, panda.transform.parent);
        Assert.Equal("1 とう", Text("PandaCount"));

        // A speed of 2 held for 3.5 s brings speed level 3, whose next speed shows as 19 km, and
        // moves the camera to size 2.2 at y −2.
        Roll(gm, 2, 3.5f);
        Assert.Equal("速度レベル3の名前", Text("NextLabel"));
        Assert.Equal("19 km", Text("NextSpeedLabel"));
        Assert.Equal(2.2f, gm.GameCamera.orthographicSize, 3);
        Assert.Equal(-2f, gm.GameCamera.transform.position.y, 3);
        // A speed of 19.5 does not show the ending button; 21 shows it fully faded in.
        Roll(gm, 19.5f, 1.1f);
        Assert.False(Const.EndingButton.activeSelf);
        Roll(gm, 21, 2.2f);
        Assert.True(Const.EndingButton.activeSelf);
        Assert.Equal(1, Const.EndingButton.GetComponent<CanvasGroup>().alpha);

        AudioSource bgm = SoundManager.Instance.bgmSource;
        // Muting stops the music, swaps the icon and saves mute as the string "True"; the second
        // press reverses each of these.
        Click("MuteButton", 0.1f);
        Assert.True(gm.VolumeIcon.sprite.name == "VolumeOff" && !bgm.isPlaying && bgm.mute);
        Assert.Contains("\"mute\":\"True\"", Saved());
        Click("MuteButton", 0.1f);
        Assert.True(gm.VolumeIcon.sprite.name == "VolumeOn" && bgm.isPlaying && !bgm.mute);
        Assert.Contains("\"mute\":\"False\"", Saved());

        var menu = gm.Buttons.GetComponent<RectTransform>();
        // The menu rests at x −144 and slides to 0 within 0.4 s of a press.
        Assert.Equal(-144, menu.anchoredPosition.x);
        Click("MenuButton", 0.4f);
        Assert.Equal(0, menu.anchoredPosition.x);
        Click("MenuButton", 0.4f);
        Assert.Equal(-144, menu.anchoredPosition.x);

        // Completing noad1 through the shop's handler makes AutoButton usable after the reload; in
        // auto mode the ball turns at −200 with no taps.
        Find<Shop>("Shop").OnPurchaseComplete(new Product("noad1"));
        gm = Title();
        StartRound();
        Click("AutoButton", 3);
        Assert.True(gm.AutoText.activeSelf && !gm.AutoStopIcon.activeSelf);
        Assert.Equal(-200, gm.Ball.GetComponent<Rigidbody2D>().angularVelocity);
    }

    [Fact]
    public void EndingLeadsThroughTheEndRollToTheAdAndTheShop() {
        string[] names = Enumerable.Range(1, 8).Select(i => "Translator number " + i).ToArray();
        File.WriteAllLines(Path.Combine(dataPath, "name.txt"), names.Select(n => "en\t" + n));
        GameManager gm = Title();
        StartRound();
        Story story = Story.Instance;
        Ending ending = story.Ending1.GetComponent<Ending>();
        Roll(gm, 21, 2.2f);
        // 12.5 s after EndingButton, Ending1 is not yet active; it is active 6 s later.
        Click("EndingButton", 12.5f);
        Assert.False(story.Ending1.activeInHierarchy);
        Engine.Run(6);
        Assert.True(story.Ending1.activeInHierarchy);
        Assert.Equal(1, ending.textList[0].GetComponent<Text>().color.a);
        Assert.DoesNotContain("EndingCredit", Driver.Screen()); // the logo's texts wait for the logo
        Engine.Run(5);
        // The second ending text stays transparent until the screen is tapped.
        Assert.Equal(0, ending.textList[1].GetComponent<Text>().color.a);
        Click("ScreenButton", 6);
        Assert.Equal(1, ending.textList[1].GetComponent<Text>().color.a);
        Click("ScreenButton", 14);
        Assert.Contains("Story/Ending/EndingLogo/EndingCredit: Ending credits", Driver.Screen());
        string shot = Path.Combine(dataPath, "images/ScreenShot.png");
        // After the ending, the ball is gone, a screenshot is written under the data folder, and
        // both clear flags are saved.
        Assert.True(gm.Ball == null && File.Exists(shot));
        Assert.Contains("\"clear\":\"True\"", Saved());
        Assert.Contains("\"clearFirstTime\":\"True\"", Saved());

        Click("ScreenButton", 4.5f);
        Endroll endroll = story.Endroll.GetComponent<Endroll>();
        var rows = endroll.NamesContent.transform.Cast<Transform>().Select(r => r.Cast<Transform>().Select(t => t.GetComponent<Text>()).ToList()).ToList();
        Assert.True(rows.Count > 1);
        // With the stub's estimate at fontSize 14, "Translator number 1" counts 19 × 0.55 × 14 ≈
        // 146.3, or 178.3 with its 32, so only two such names fit in 528.
        Assert.All(rows, row => Assert.True(row.Sum(t => t.preferredWidth + 32) <= 560 - 32));
        Assert.Equal(names, rows.SelectMany(row => row.Select(t => t.text)));
        Click("ScreenButton", 1.5f);
        Assert.Equal(1, endroll.ShareWindow.GetComponent<CanvasGroup>().alpha);
        Click("ShareButton", 8.5f);
        // The share log line carries the posted text, the hashtag and the path of the screenshot
        // written above.
        Assert.Contains("Share: Text posted when sharing\n#WhenPandaTurns\n http://share.example/panda image " + shot, log);
        Assert.True(story.CM.activeInHierarchy);
        Engine.Run(5.5f);
        // Once the CM ad has shown, the shop opens.
        Assert.Contains("Ad show", log);
        Assert.True(story.Shop.activeInHierarchy);

        // An ad that has not loaded in ten seconds gives way to the shop all the same.
        gm = Title();
        // Reads AdMob's private _interstitial by reflection and destroys it, so the CM opened next
        // has no ad to show.
        var ad = (InterstitialAd)typeof(AdMob).GetField("_interstitial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gm.AdMob);
        ad.Destroy();
        Story.Instance.Open(Story.Type.CM);
        Engine.Run(17);
        Assert.Contains("Timeout", log);
        Assert.True(Story.Instance.Shop.activeInHierarchy);

        // With a purchase, the next end roll reloads the scene; without name.txt it names the Resources' translators.
        Find<Shop>("Shop").OnPurchaseComplete(new Product("noad1"));
        File.Delete(Path.Combine(dataPath, "name.txt"));
        gm = Title();
        Click("ScreenButton", 4); // the title's shop message after the first clear
        StartRound();
        Roll(gm, 21, 2.2f);
        // The wait is longer here than the earlier 12.5 plus 6 s because the title's shop message
        // was tapped away first.
        Click("EndingButton", 18.5f);
        Click("ScreenButton", 6);
        Click("ScreenButton", 14);
        Click("ScreenButton", 4.5f);
        // With name.txt deleted, the end roll shows names from the game's Resources.
        Assert.Contains("Translator A", Driver.Screen());
        Click("ScreenButton", 1.5f);
        Click("NextButton", 8);
        // A new GameManager means the scene was reloaded onto Title1; the check below covers the
        // lines logged after the purchase, which must not open CM or Endroll.
        Assert.True(GameManager.Instance != gm && Story.Instance.Title1.activeInHierarchy);
        Assert.DoesNotContain("Type : CM, Endroll", log.SkipWhile(l => l != "Buy Success"));
    }

    [Fact]
    public void ShopShowsPricesRestoresRecordsPurchasesAndItsAdLeadsToTheOtherSide() {
        Save("clear", "AddLanguage");
        Title();
        Click("ShopButton", 2);
        // Prices are read from the shop's button labels in order; these are the English labels.
        Assert.Equal(new[] { "0.99$", "1.99$", "3.49$" }, Prices());
        Assert.Contains("Story/Shop/ShopContent1/AdButton/Text: Watch ad button label", Driver.Screen());
        Click("PurchaseButton1", 0.1f);
        // Buying noad1 here is logged as PurchasingUnavailable, and neither the key nor the
        // purchase flag is saved.
        Assert.Contains("purchase fail : noad1, PurchasingUnavailable", log);
        Assert.DoesNotContain("key1", Saved());
        Assert.DoesNotContain("purchase", Saved());
        // Story.Setup hides the restore button on this platform; its press is played here.
        Find<Button>("RestoreButton").onClick.Invoke();
        // The restore-started message is up at 4.9 s and the restore-failed message by 5.3 s.
        Engine.Run(4.9f);
        Assert.Equal("Restore started dialog message", Text("Message"));
        Engine.Run(0.4f);
        Assert.Equal("Restore failed dialog message", Text("Message"));

        var shop = Find<Shop>("Shop");
        // noad1 is completed twice, but the log counts only three "Buy Success" lines and each key
        // holds its own amount.
        foreach (string id in new[] { "noad1", "noad2", "noad3", "noad1" }) shop.OnPurchaseComplete(new Product(id));
        Engine.Run(2.1f);
        foreach (string saved in new[] { "\"key1\":\"100\"", "\"key2\":\"200\"", "\"key3\":\"300\"", "\"purchase\":\"True\"" })
            Assert.Contains(saved, Saved());
        Assert.Equal(3, log.Count(l => l == "Buy Success"));
        Story story = Story.Instance;
        // After the purchases the shop shows ShopContent3 and hides ShopContent1.
        Assert.True(story.ShopContent3.GetComponent<CanvasGroup>().alpha == 1 && story.ShopContent1.GetComponent<CanvasGroup>().alpha == 0);
        Assert.Equal("Thanks message after purchase", Text("ThanksMessage"));
        Engine.Run(2); // the restore message's taps blocker goes
        Click("AnotherButton", 5.1f);
        Assert.True(Story.Instance.Title2.activeInHierarchy);
        // AnotherButton sets the other side for the next load, so the flag is cleared here before
        // the Japanese run.
        Const.isAnother = false;

        GameManager gm = Title();
        Click("LanguageButton", 0);
        Click("jp", 0);
        Click("LanguageCloseButton", 0);
        Click("ShopButton", 2);
        // The Japanese labels give the prices in yen with full-width digits.
        Assert.Equal(new[] { "１２０えん", "２４０えん", "３６０えん" }, Prices());
        story = Story.Instance;
        // The Sumi marks show on bought items and the first purchase button is disabled.
        Assert.True(story.Sumi1.activeInHierarchy && story.Sumi3.activeInHierarchy && !story.PurchaseButton1.enabled);
        // A completed ad reloads the scene, which comes back on Title2 a few seconds later.
        Click("AdButton", 2.1f);
        Assert.Contains("Video completed - Offer a reward to the player", log);
        Assert.True(GameManager.Instance != gm);
        Engine.Run(3);
        Assert.True(Story.Instance.Title2.activeInHierarchy);
    }

    [Fact]
    public void TheOtherSideHasItsOwnPanelsItemsAndMusicAndItsEndingKeepsItOnlyAfterAPurchase() {
        Const.isAnother = true; // as the ad's reload leaves it
        GameManager gm = Title();
        Story story = Story.Instance;
        AudioSource bgm = SoundManager.Instance.bgmSource;
        // The other side has its own title panel and its own title music.
        Assert.True(story.Title2.activeInHierarchy && !story.Title1.activeInHierarchy);
        Assert.Equal("AnotherTitle", bgm.clip.name);
        Click("ScreenButton", 4);
        Assert.True(story.Opening2.activeInHierarchy);
        Click("ScreenButton", 4);
        Assert.True(story.Tutorial2.activeInHierarchy && story.RollingDeepOne.activeInHierarchy);
        Click("ScreenButton", 4);
        Assert.Equal("AnotherRun", bgm.clip.name);
        // Every item on the ground in this round is a DeepOne clone, and the panda parts stay
        // hidden.
        Assert.All(gm.Ground.transform.Cast<Transform>(), t => Assert.Equal("DeepOne(Clone)", t.name));
        Assert.True(gm.DeepOne.activeSelf && gm.PlanDeepOne.activeSelf && !gm.Panda.activeSelf && !gm.PlanPanda.activeSelf);
        Assert.Equal("ふかきものども", gm.PandaLabel.text);
        Assert.Equal("Name of the another story creature", Find<Localizer>("StageUI").labelList[3].text);
        Taps(1);
        // A tap on this side spawns TapEffect2.
        Assert.Equal("TapEffect2(Clone)", gm.Effects.transform.GetChild(0).name);
        Roll(gm, 21, 2.2f);
        Assert.Equal("Name of speed level 15 (another story)", Text("NextLabel"));

        Click("EndingButton", 18.5f);
        Assert.True(story.Ending2.activeInHierarchy);
        Text first = story.Ending2.GetComponent<Ending>().textList[0].GetComponent<Text>();
        Assert.True(first.text == "Ending text 1 (another story)" && first.color.a == 1);
        Click("ScreenButton", 6);
        Click("ScreenButton", 17);
        // Clearing this side saves clearAnother and writes no screenshot; without a purchase the
        // next title is Title1.
        Assert.Contains("\"clearAnother\":\"True\"", Saved());
        Assert.False(File.Exists(Path.Combine(dataPath, "images/ScreenShot.png")));
        Click("ScreenButton", 6);
        Assert.True(GameManager.Instance != gm && Story.Instance.Title1.activeInHierarchy);

        // After the first ending the scene comes back on the normal side, so isAnother is set
        // again for this run with a purchase saved.
        Save("purchase");
        Const.isAnother = true;
        gm = Title();
        StartRound();
        Roll(gm, 21, 2.2f);
        foreach ((string button, float seconds) in new[] { ("EndingButton", 18.5f), ("ScreenButton", 6), ("ScreenButton", 17), ("ScreenButton", 6) })
            Click(button, seconds);
        // With the purchase, the reload after the ending keeps the other side's Title2.
        Assert.True(GameManager.Instance != gm && Story.Instance.Title2.activeInHierarchy);
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndATimedMessageWaitsForATap() {
        Title();
        Click("ShopButton", 1); // the locked shop's timed message ends under the quit dialog
        // Escape opens the quit dialog over the locked shop's message; CloseButton shuts it.
        Driver.Key(KeyCode.Escape);
        Engine.Run(4);
        Click("CloseButton", 1);

        Save("clear"); // a clear saved before the language message: the title shows it until tapped
        Title();
        Story story = Story.Instance;
        var dialog = Find<CanvasGroup>("Dialog");
        Engine.Run(4);
        Assert.Equal("Language added dialog message", Text("Message"));
        Assert.Equal(1, dialog.alpha);
        Assert.False(Driver.Click("CreditButton")); // the message's ScreenButton takes the taps
        // The first tap only closes the message; the title handler logs its click only on the
        // second tap.
        Click("ScreenButton", 1.1f);
        Assert.True(dialog.alpha == 0 && story.Title1.activeInHierarchy);
        Assert.DoesNotContain("ScreenButton clicked, Title", log);
        Click("ScreenButton", 0.1f);
        Assert.Contains("ScreenButton clicked, Title", log);

        Driver.Key(KeyCode.Escape);
        Engine.Run(1);
        // Escape opens the quit dialog with its own message and OK label.
        Assert.Equal("Quit dialog message", Text("Message"));
        Assert.Equal("Quit dialog OK button label", Find<Transform>("OkButton").Find("Text").GetComponent<Text>().text);
        Click("CloseButton", 1);
        // After CloseButton the dialog is hidden, OkButton cannot be clicked, no quit is
        // requested, and checkText is still unsaved.
        Assert.True(dialog.alpha == 0 && !Driver.Click("OkButton") && !Engine.quitRequested);
        Assert.DoesNotContain("checkText", Saved());
        Driver.Key(KeyCode.Escape);
        Click("OkButton", 0);
        // Quitting through OK requests the quit and writes checkText into the save file.
        Assert.True(Engine.quitRequested);
        Assert.Contains("checkText", Saved());
    }

    static void Click(string button, float seconds) {
        Assert.True(Driver.Click(button), button);
        Engine.Run(seconds);
    }

    /// <summary>
    /// Every tap lands on the same screen point, (320, 480).
    /// </summary>
    static void Taps(int count) {
        for (int i = 0; i < count; i++) Driver.Tap(320, 480);
    }

    /// <summary>
    /// The ball's velocity is set directly, then time passes so the game can react to that speed.
    /// </summary>
    static void Roll(GameManager gm, float speed, float seconds) {
        gm.Ball.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
        Engine.Run(seconds);
    }

    /// <summary>
    /// Each key is set to true, and one Save call then writes them all to the file.
    /// </summary>
    static void Save(params string[] keys) {
        foreach (string key in keys) SaveData.SetBool(key, true);
        SaveData.Save();
    }

    static string[] Prices() => Find<Shop>("Shop").buttonLabels.Select(l => l.text).ToArray();

    /// <summary>
    /// Reads the save file as raw text so that tests can match quoted pairs such as "mute":"True".
    /// </summary>
    string Saved() => File.ReadAllText(Path.Combine(dataPath, "SaveData.json"));
}
