/*
 * Builds the game's scenes and prefabs in code and registers them with Engine by index and name,
 * so that loading a scene runs its builder. BuildMain creates a GameManager, or the subtype passed
 * in, and wires it to the camera, the world, the UI panels and the services, handing each UI
 * subtree to a builder that makes a panel, adds its script and assigns the fields that script
 * reads. Localized keeps parallel ID and label lists, which later steps extend pair by pair. Fill
 * runs last in a builder and gives every public field still unset a placeholder. Child order sets
 * drawing order, so it decides what a full-screen button covers, and several builders read objects
 * made by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The scenes and prefabs of the game, built in code in place of Unity's scene files: 0 "Start",
/// 1 "Main", 2 "Shooter".
/// </summary>
public static partial class Scenes {
    /// <summary>
    /// Prefabs are registered before the scenes, so that they are already registered when the
    /// builders or the scripts they create look them up by name.
    /// </summary>
    public static void Register() {
        RegisterPrefabs();
        // Scene 0 holds only a bare GameManager and an FPS counter label; the UI, the world and
        // the services are built by scene 1 and scene 2.
        Engine.RegisterScene(0, "Start", () => {
            new GameObject("GameManager").AddComponent<GameManager>();
            Add<Text>("FPSCounter").gameObject.AddComponent<UniFPSCounter>();
        });
        // Scene 2 is BuildShooter, which calls BuildMain with WGameManager and then adds the
        // shooter objects on top.
        Engine.RegisterScene(1, "Main", () => BuildMain(typeof(GameManager)));
        Engine.RegisterScene(2, "Shooter", BuildShooter);
    }

    static void RegisterPrefabs() {
        // The foreach variable is fresh on each pass, so each factory lambda keeps its own name,
        // "Panda" or "DeepOne", and gets an object named after it.
        foreach (string name in new[] { "Panda", "DeepOne" }) {
            Engine.RegisterPrefab(name, () => {
                GameObject item = Obj(name);
                item.AddComponent<SpriteRenderer>();
                item.AddComponent<Rigidbody2D>();
                item.AddComponent<Collider2D>();
                item.AddComponent<Item>();
                return item;
            });
        }
        // The tap effects are sprite-only prefabs with no body or collider.
        foreach (string name in new[] { "TapEffect", "TapEffect2" })
            Engine.RegisterPrefab(name, () => Add<SpriteRenderer>(name).gameObject);
        RegisterShooterPrefabs();
    }

    /// <summary>The Main scene; the shooter builds on it with WGameManager in GameManager's place.</summary>
    public static GameManager BuildMain(Type managerType) {
        // AddComponent builds whatever type is passed in; the cast fails unless that type is
        // GameManager or derives from it, as WGameManager does.
        var gm = (GameManager)Obj("GameManager").AddComponent(managerType);

        GameObject rig = Obj("CameraRig");
        // The rig sits at z -10, so the camera it holds is in front of the world at z 0.
        rig.transform.position = new Vector3(0, 0, -10);
        gm.GameCamera = Add<Camera>("Main Camera", rig);
        gm.GameCamera.tag = "MainCamera";
        gm.GameCamera.gameObject.AddComponent<StableAspect>();
        gm.oldScreen = gm.GameCamera.gameObject.AddComponent<OLDTVScreen>();
        gm.UICamera = Add<Camera>("UICamera");
        gm.UICamera.orthographicSize = 4.8f;

        // The world: sky, stage with the ground, the ball and the emitter.
        gm.Sky = Add<SpriteRenderer>("Sky").gameObject;
        gm.Stage = Obj("Stage");
        gm.Earth = Obj("Earth", gm.Stage);
        gm.Ground = Obj("Ground", gm.Stage);
        gm.Ground.tag = "Ground";
        gm.Ground.AddComponent<Collider2D>();
        var ball = Add<Ball>("Ball", gm.Stage);
        gm.Ball = ball.gameObject;
        gm.Ball.tag = "Ball";
        gm.Ball.AddComponent<Rigidbody2D>();
        gm.Ball.AddComponent<Collider2D>();
        // The ball's visible sprite is a child named "Panda", separate from the Ball object that
        // carries the body and collider.
        Add<SpriteRenderer>("Panda", gm.Ball);
        ball.TownFront = Obj("TownFront", gm.Stage);
        ball.TownBack = Obj("TownBack", gm.Stage);
        ball.Clouds = Obj("Clouds", gm.Stage);
        ball.Magnet = Obj("Magnet", gm.Stage);
        ball.Ground = gm.Ground;
        ball.Sky = gm.Sky;
        var emitter = Add<ItemEmitter>("Emitter", gm.Stage);
        gm.Emitter = emitter.gameObject;
        gm.Effects = Obj("Effects");

        // The UI.
        gm.Canvas = Obj("Canvas");
        // BuildStageUI must run before BuildStory, because BuildEndroll gives the Endroll
        // gm.StageUI.
        BuildStageUI(gm, ball, emitter);
        gm.Splash = Panel("Splash", gm.Canvas, false);
        Localized(gm.Splash, "Splash");
        gm.Splash2 = Panel("Splash2", gm.Canvas, false);
        Localized(gm.Splash2, "Splash2", "Splash3");
        gm.Translation = Panel("Translation", gm.Canvas, false);
        Localized(gm.Translation, "TranslationTitle", "TranslationText", "Panda");
        Button("TranslationButton", gm.Translation, gm.DisableWait);
        // BuildStory copies the Splash, Splash2 and Translation references, so those panels must
        // exist before this call.
        var story = BuildStory(gm);
        // Story was added to the Canvas after these panels, so each is moved behind it in child
        // order and is drawn above the whole Story subtree.
        foreach (GameObject panel in new[] { gm.Splash, gm.Splash2, gm.Translation }) panel.transform.SetAsLastSibling();
        BuildConfig(gm, story);
        var selector = Add<LanguageSelector>("LanguageSelector");
        var form = BuildTranslationForm(gm, selector);
        selector.Window = Panel("LanguageWindow", gm.Canvas, false);
        Localized(selector.Window, "TranslationHelp", "TranslationFormButton");
        var shop = story.Shop.GetComponent<Shop>();
        // Each language button gets two persistent listeners, first SelectLanguage and then
        // SetPrice, both with the same code; "jpkn" gets no button.
        foreach (string code in Const.langCode.Where(c => c != "jpkn"))
            Button(code, selector.Window, () => selector.SelectLanguage(code)).onClick.AddPersistentListener(() => shop.SetPrice(code));
        // The form must exist before this listener is bound to form.OpenWindow, which is why
        // BuildTranslationForm runs first.
        Button("TranslationFormButton", selector.Window, form.OpenWindow);
        Button("LanguageCloseButton", selector.Window, selector.CloseWindow);
        Button("LanguageButton", story.Title1.GetComponent<Title>().Menu, () => selector.Window.SetActive(true));
        gm.FadeScreen = Panel("FadeScreen", gm.Canvas);
        gm.FadeScreen.AddComponent<Image>().color = Color.black;
        gm.BlackScreen = Panel("BlackScreen", gm.Canvas, false);
        // The TapCanceler comes after most Canvas children, so when active it covers them, but not
        // the Dialog, its ScreenButton or the SystemLog added after it.
        gm.TapCanceler = FullScreen(Add<Image>("TapCanceler", gm.Canvas, false)).gameObject;
        gm.Dialog = BuildDialog(gm);
        Label("Text", Obj("Content", Add<SystemLog>("SystemLog", gm.Canvas).gameObject));

        // Services the scripts reach through their Instance.
        var text = Add<TextData>("TextData");
        // Range(0, 22) gives fonts "Font0" to "Font21", in index order.
        text.fontList = Enumerable.Range(0, 22).Select(i => new Font("Font" + i)).ToList();
        var sound = Add<SoundManager>("SoundManager");
        sound.bgmSource = sound.gameObject.AddComponent<AudioSource>();
        sound.bgmSource.loop = true;
        sound.seSource = sound.gameObject.AddComponent<AudioSource>();
        // Enum.GetNames lists names in order of the enum values, so each clip sits at the same
        // index as its BGM or SE value and carries its name.
        sound.bgmList = Enum.GetNames(typeof(Config.BGM)).Select(n => new AudioClip(n)).ToList();
        sound.seList = Enum.GetNames(typeof(Config.SE)).Select(n => new AudioClip(n)).ToList();
        gm.AdMob = Add<AdMob>("AdMob");
        Add<Invoker>("Invoker");
        Add<Screenshot>("Screenshot").languageSelector = selector;
        gm.IconList = new List<Sprite> { new Sprite("VolumeOn"), new Sprite("VolumeOff") };
        // Fill skips fields already set, so it runs last and only gives placeholder objects to the
        // GameManager fields that the steps above left null.
        Fill(gm, gm.Canvas);
        return gm;
    }

    static void BuildStageUI(GameManager gm, Ball ball, ItemEmitter emitter) {
        // StageUI starts inactive; it is what the Endroll later gets as StageUI.
        gm.StageUI = Panel("StageUI", gm.Canvas, false);
        // The five IDs become five child labels of StageUI, named after the IDs.
        Localizer ui = Localized(gm.StageUI, "UIPanda", "UIFamilyPlan", "UISpeed", "Panda", "UINext");
        ball.SpeedLabel = Label("SpeedLabel", gm.StageUI);
        ball.PandaLabel = Label("PandaCount", gm.StageUI);
        ball.NextLabel = Label("NextLabel", gm.StageUI);
        ball.NextSpeedLabel = Label("NextSpeedLabel", gm.StageUI);
        ball.UIBack = Add<Image>("UIBack", gm.StageUI);
        emitter.PandaLabel = Label("FamilyLabel", gm.StageUI);
        emitter.Heart = Add<Image>("Heart", gm.StageUI);
        emitter.HeartGauge = Add<AnimationGauge>("HeartGauge", gm.StageUI);
        emitter.HeartGauge.Fill = Add<Image>("Fill", emitter.HeartGauge.gameObject);
        gm.PandaLabel = Label("PandaLabel", gm.StageUI);
        // The four GameManager fields are set by name through reflection. GetField returns null
        // for a name with no public field, and the next call then throws. The "Panda" Image here
        // shares its name with the "Panda" label above; the two are told apart only by component
        // type.
        foreach (string name in new[] { "Panda", "DeepOne", "PlanPanda", "PlanDeepOne" })
            typeof(GameManager).GetField(name).SetValue(gm, Add<Image>(name, gm.StageUI).gameObject);

        ball.EndingButton = Button("EndingButton", gm.StageUI, gm.GameEnd).gameObject;
        // The CanvasGroup gives the ending button its own alpha and input switch, and the host's
        // screen dump lists it as a panel.
        ball.EndingButton.AddComponent<CanvasGroup>();
        gm.MuteNotify = Panel("MuteNotify", gm.StageUI);
        gm.AutoNotify = Panel("AutoNotify", gm.StageUI);
        gm.Buttons = Panel("Buttons", gm.StageUI);
        gm.Buttons.SetUIPosX(-144); // the menu starts closed
        gm.Buttons.AddComponent<AutoFadeButton>();
        gm.VolumeIcon = Add<Image>("VolumeIcon", Button("MuteButton", gm.Buttons, gm.ToggleMute).gameObject);
        gm.AutoButton = Button("AutoButton", gm.Buttons, gm.ToggleAuto).gameObject;
        gm.AutoStopIcon = Obj("AutoStopIcon", gm.AutoButton);
        gm.AutoText = Obj("AutoText", gm.AutoButton);
        gm.MenuButton = Button("MenuButton", gm.Buttons, gm.ToggleMenu).gameObject;
        // idList and labelList are extended in the same order, so each of these four IDs is paired
        // with the "Text" label made under the matching object on the next line.
        ui.idList.AddRange(new[] { "UIMuteNotify", "UIAutoNotify", "UIEndingButton", "UIAutoIndicator" });
        ui.labelList.AddRange(new[] { gm.MuteNotify, gm.AutoNotify, ball.EndingButton, gm.AutoText }.Select(go => Label("Text", go)));
    }

    static Story BuildStory(GameManager gm) {
        // Story is a Canvas child, so the panels below all share its place in drawing order.
        var story = Add<Story>("Story", gm.Canvas);
        GameObject s = story.gameObject;
        story.Splash = gm.Splash;
        story.Splash2 = gm.Splash2;
        story.Translation = gm.Translation;
        story.Back = Panel("Back", s);
        // The story's ScreenButton lies below the panels: the end roll's own ScreenButton is above it.
        GameObject select = Obj("StorySelect", s);
        // FullScreen sets the button to screen size, which lets it take taps on everything drawn
        // before it.
        FullScreen(Button("ScreenButton", select, story.ScreenButton));
        story.Title1 = BuildTitle("Title1", story, "Credit", "Policy", "Tutorial", "Opening", "Shop");
        Localized(story.Title1, "Title", "TapToStart", "Author");
        story.PolicyButton_jp = Button("PolicyButton_jp", story.Title1.GetComponent<Title>().Menu, () => story.OnClick("Policy")).gameObject;
        story.PolicyButton_en = Button("PolicyButton_en", story.Title1.GetComponent<Title>().Menu, () => story.OnClick("Policy")).gameObject;
        story.Title2 = BuildTitle("Title2", story, "Credit", "Tutorial", "Opening");
        Localized(story.Title2, "AnotherStoryName", "TitleB", "TapToStartB");
        story.Opening1 = Panel("Opening", s);
        // labelList[1] is the label for "OpeningStory", the second ID given.
        story.OpeningText = Localized(story.Opening1, "Title", "OpeningStory").labelList[1].gameObject;
        story.Opening2 = Panel("Opening2", s);
        Localized(story.Opening2, "TitleB", "OpeningStoryB");
        story.Tutorial1 = Panel("Tutorial", s);
        Localized(story.Tutorial1, "Tutorial", "TutorialTap", "TutorialMusic");
        story.Tutorial2 = Panel("Tutorial2", s);
        Localized(story.Tutorial2, "TutorialB", "TutorialTapB", "TutorialMusicB");
        // Range(1, 9) yields 1 to 9, so Ending1 gets 11 text IDs: Ending, Ending2 and EndingGal1
        // to EndingGal9.
        story.Ending1 = BuildEnding("Ending", s, new[] { "Ending", "Ending2" }.Concat(Enumerable.Range(1, 9).Select(i => "EndingGal" + i)), "EndingLogo", "EndingCredit");
        story.Ending2 = BuildEnding("Ending2", s, new[] { "EndingB", "Ending2B" }, "EndingLogoB", "EndingBText");
        story.Credit1 = Panel("Credit", s);
        story.Credit2 = Panel("Credit2", s);
        story.Policy = Panel("Policy", s);
        // Each of the three panels gets a button named "TitleButton" that runs OnClick("Title").
        foreach (GameObject panel in new[] { story.Credit1, story.Credit2, story.Policy }) Button("TitleButton", panel, () => story.OnClick("Title"));
        story.Credit_jp = Panel("Credit_jp", story.Credit1);
        story.Credit_en = Panel("Credit_en", story.Credit1);
        story.Credit2_jp = Panel("Credit2_jp", story.Credit2);
        story.Credit2_en = Panel("Credit2_en", story.Credit2);
        story.Policy_Jp = Panel("Policy_Jp", story.Policy);
        story.Policy_En = Panel("Policy_En", story.Policy);
        story.EndingText1 = Panel("EndingText1", story.Ending1);
        story.EndingText2 = Panel("EndingText2", story.Ending1);
        story.EndingText3 = Panel("EndingText3", story.Ending1);
        BuildShop(story);
        story.CM = Panel("CM", s);
        Localized(story.CM, "CMText", "CMCredit");
        story.Endroll = BuildEndroll(gm, s);
        story.RollingPanda = Panel("RollingPanda", s, false);
        story.RollingDeepOne = Panel("RollingDeepOne", s, false);
        // Fill runs before the loop below, so the placeholder panels it adds as Story children are
        // turned off along with the rest.
        Fill(story, s);
        // Every child except Back and StorySelect starts inactive, including the Shop and the
        // Endroll.
        foreach (Transform panel in s.transform)
            if (panel.name != "Back" && panel.name != "StorySelect") panel.gameObject.SetActive(false);
        return story;
    }

    /// <summary>A title panel with its menu; each menu button runs Story.OnClick with its name.</summary>
    static GameObject BuildTitle(string name, Story story, params string[] menu) {
        GameObject panel = Panel(name, story.gameObject);
        var title = panel.AddComponent<Title>();
        title.Menu = Obj("Menu", panel);
        // Each button is named after its item plus "Button", as in "CreditButton", and passes the
        // bare item name, "Credit", to OnClick.
        foreach (string item in menu) Button(item + "Button", title.Menu, () => story.OnClick(item));
        return panel;
    }

    static GameObject BuildEnding(string name, GameObject parent, IEnumerable<string> texts, params string[] logo) {
        GameObject panel = Panel(name, parent);
        var ending = panel.AddComponent<Ending>();
        Panel("Back", panel);
        ending.EndingLogo = Panel("EndingLogo", panel);
        Localizer localizer = Localized(panel, texts.ToArray());
        // ToList copies the labels now, so the logo labels appended below are not part of
        // textList; for Ending1, textList has 11 entries and the localizer ends with 13.
        ending.textList = localizer.labelList.Select(l => l.gameObject).ToList();
        // The logo's texts show as the logo fades in.
        localizer.idList.AddRange(logo);
        localizer.labelList.AddRange(logo.Select(id => Label(id, ending.EndingLogo)));
        // The last label is the last logo ID, so for Ending1 EndingLogoText is the "EndingCredit"
        // label and for Ending2 it is "EndingBText".
        ending.EndingLogoText = localizer.labelList.Last().gameObject;
        Fill(ending, panel);
        return panel;
    }

    static void BuildShop(Story story) {
        GameObject panel = Panel("Shop", story.gameObject);
        var shop = panel.AddComponent<Shop>();
        // The shop's two lists are filled in step in the loop below, so index i of each refers to
        // the same purchase button.
        shop.iapButtons = new List<IAPButton>();
        shop.buttonLabels = new List<Text>();
        story.Shop = panel;
        story.ShopContent1 = Panel("ShopContent1", panel);
        Localizer texts = Localized(story.ShopContent1, "ShopText");
        story.ShopText = texts.labelList[0];
        var buttons = new List<Button>();
        // The loop makes three buttons, PurchaseButton1 to PurchaseButton3, with product IDs
        // "noad1" to "noad3".
        for (int i = 1; i <= 3; i++) {
            Button button = LabelButton<Button>("PurchaseButton" + i, story.ShopContent1);
            var iap = button.gameObject.AddComponent<IAPButton>();
            iap.productId = "noad" + i;
            iap.onPurchaseComplete.AddPersistentListener(shop.OnPurchaseComplete);
            iap.onPurchaseFailed.AddPersistentListener(shop.OnPurchaseFail);
            // A click on the button starts the purchase, and the IAPButton's completion and
            // failure events report to the Shop.
            button.onClick.AddPersistentListener(iap.Purchase);
            shop.iapButtons.Add(iap);
            // The "Text" child found here is the label that LabelButton created.
            shop.buttonLabels.Add(button.transform.Find("Text").GetComponent<Text>());
            buttons.Add(button);
        }
        story.PurchaseButton1 = buttons[0];
        story.PurchaseButton2 = buttons[1];
        story.PurchaseButton3 = buttons[2];
        story.Sumi1 = Obj("Sumi1", story.ShopContent1);
        story.Sumi2 = Obj("Sumi2", story.ShopContent1);
        story.Sumi3 = Obj("Sumi3", story.ShopContent1);
        story.ShopRestoreButton = Button("RestoreButton", story.ShopContent1, shop.Restore).gameObject;
        story.AdButtonText1 = Label("Text", Button("AdButton", story.ShopContent1, shop.ShowUnityAds).gameObject);
        // The three IDs are paired in order with the ad button's label, the restore button's label
        // and the TV-off button's label.
        texts.idList.AddRange(new[] { "AdButton", "RestoreButton", "TVOff" });
        texts.labelList.AddRange(new[] { story.AdButtonText1, Label("Text", story.ShopRestoreButton), Label("Text", Button("TVOffButton", story.ShopContent1, story.TVOff).gameObject) });
        story.ShopContent2 = Panel("ShopContent2", panel);
        story.Teardrop = Obj("Teardrop", story.ShopContent2);
        story.Heart = Obj("Heart", story.ShopContent2);
        story.ShopContent3 = Panel("ShopContent3", panel);
        Localizer thanks = Localized(story.ShopContent3, "AdText", "ThanksMessage", "ThanksText", "AnotherButton");
        story.AdButtonText2 = thanks.labelList[0];
        // A Button is added to the "AnotherButton" label itself, so the label can be clicked and
        // runs AnotherStory.
        thanks.labelList[3].gameObject.AddComponent<Button>().onClick.AddPersistentListener(story.AnotherStory);
    }

    static GameObject BuildEndroll(GameManager gm, GameObject parent) {
        GameObject panel = Panel("Endroll", parent);
        var endroll = panel.AddComponent<Endroll>();
        endroll.StageUI = gm.StageUI;
        endroll.NamesContent = Panel("NamesContent", panel);
        // The names area gets a fixed size of 560 by 600.
        endroll.NamesContent.GetComponent<RectTransform>().sizeDelta = new Vector2(560, 600);
        // NamesRow and NameChild are made inactive.
        endroll.NamesRow = Obj("NamesRow", panel, false);
        endroll.NameChild = Label("NameChild", panel).gameObject;
        endroll.NameChild.SetActive(false);
        // This ScreenButton is under the Endroll, a later Story child than StorySelect, so it is
        // drawn above the story's ScreenButton. Windows made after it come later in child order
        // and are drawn above it.
        endroll.ScreenButton = FullScreen(Button("ScreenButton", panel, endroll.ScreenButtonClicked)).gameObject;
        endroll.ShareWindow = Panel("ShareWindow", panel);
        Localized(endroll.ShareWindow, "ShareText");
        Button("ShareButton", endroll.ShareWindow, endroll.Share);
        Button("NextButton", endroll.ShareWindow, () => endroll.NextScene());
        endroll.MessageWindow = Panel("MessageWindow", panel);
        endroll.MessageField = Input("MessageField", endroll.MessageWindow);
        // Both the typed text and the placeholder of MessageField get a ReverseText.
        endroll.MessageField.textComponent.gameObject.AddComponent<ReverseText>();
        endroll.MessageField.transform.Find("Placeholder").gameObject.AddComponent<ReverseText>();
        Button("SendButton", endroll.MessageWindow, endroll.SendMessage);
        Button("MessageCloseButton", endroll.MessageWindow, endroll.CloseMessageWindow);
        endroll.MessageParent = Obj("MessageParent", panel);
        endroll.Serif = Panel("Serif", panel, false);
        // MySerif1 and MySerif2 are created and assigned inside the array, so all three serifs get
        // the same Serif, Image and "Text" label. Only Serif starts inactive.
        foreach (GameObject serif in new[] { endroll.Serif, endroll.MySerif1 = Panel("MySerif1", panel), endroll.MySerif2 = Panel("MySerif2", panel) }) {
            serif.AddComponent<Serif>();
            serif.AddComponent<Image>();
            Label("Text", serif);
        }
        Fill(endroll, panel);
        return panel;
    }

    static void BuildConfig(GameManager gm, Story story) {
        // The window starts inactive and opens only through the ConfigButton below.
        var config = Add<ConfigWindow>("ConfigWindow", gm.Canvas, false);
        Localized(config.gameObject, "ConfigMute", "ConfigCheckText", "ConfigDownloadText");
        foreach (string target in new[] { "mute", "check", "download" }) {
            // The names come out as "MuteSwitch", "CheckSwitch" and "DownloadSwitch"; each button
            // passes the lower-case target to ToggleButton.
            var toggle = Button(char.ToUpper(target[0]) + target.Substring(1) + "Switch", config.gameObject, () => config.ToggleButton(target))
                .gameObject.AddComponent<ToggleSwitch>();
            toggle.On = Panel("On", toggle.gameObject);
            toggle.Off = Panel("Off", toggle.gameObject);
            // The ConfigWindow field is found by the object's name, so each switch must keep a
            // name that matches a public field.
            typeof(ConfigWindow).GetField(toggle.name).SetValue(config, toggle);
        }
        config.VersionInfo = Label("VersionInfo", config.gameObject);
        config.Title = story.Title1.GetComponent<Title>();
        Button("ConfigCloseButton", config.gameObject, () => config.gameObject.SetActive(false));
        // The window is activated before Setup runs, which is why the two calls are in this order.
        Button("ConfigButton", config.Title.Menu, () => {
            config.gameObject.SetActive(true);
            config.Setup();
        });
    }

    static TranslationForm BuildTranslationForm(GameManager gm, LanguageSelector selector) {
        GameObject panel = Panel("TranslationForm", gm.Canvas, false);
        // The panel starts inactive and is opened from the language window's
        // TranslationFormButton.
        var form = panel.AddComponent<TranslationForm>();
        // The Localized labels "TranslationTitle" and "FormCloseButton" share names with other
        // objects; the host tells them apart by component type.
        Localized(panel, "TranslationTitle", "FormMessage", "FormName", "FormNameNotice", "FormNamePlaceholder", "FormSendButton", "FormCloseButton", "FormMailText");
        form.LanguageSelect = Add<Dropdown>("LanguageSelect", panel);
        // Setting the dropdown's value, as the host's "choose" command does, raises onValueChanged
        // and so calls SetLanguage.
        form.LanguageSelect.onValueChanged.AddPersistentListener(form.SetLanguage);
        form.InputName = Input("InputName", panel);
        form.SceneSelectContent = Obj("SceneSelectContent", panel);
        // The scene item button is made inactive with a fixed size of 200 by 40 and a CheckMark
        // child.
        var item = LabelButton<UIButton>("SceneItemButton", panel);
        item.gameObject.SetActive(false);
        item.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 40);
        item.gameObject.AddComponent<SceneItemButton>().CheckMark = Obj("CheckMark", item.gameObject);
        form.SceneItemButton = item.gameObject;
        form.ScrollContent = Obj("ScrollContent", panel);
        // The text row is an inactive InputField that also carries TextRow and TranslationItem.
        InputField row = Input("TextRow", panel);
        row.gameObject.SetActive(false);
        row.gameObject.AddComponent<TextRow>();
        // Ending an edit in the row passes its text to the TranslationItem on the same object.
        row.onEndEdit.AddPersistentListener(row.gameObject.AddComponent<TranslationItem>().EndEdit);
        form.TextRow = row.gameObject;
        Button("SubmitButton", panel, form.SubmitText);
        Button("FormCloseButton", panel, form.CloseWindow);
        Button("EmailButton", panel, form.OpenEmail);
        Button("PolicyButton", panel, () => form.PrivacyPolicy(true));
        form.Policy = Panel("Policy", panel);
        Button("PolicyCloseButton", form.Policy, () => form.PrivacyPolicy(false));
        Fill(form, panel);
        return form;
    }

    static Dialog BuildDialog(GameManager gm) {
        GameObject panel = Panel("Dialog", gm.Canvas);
        var dialog = panel.AddComponent<Dialog>();
        dialog.textLabel = Label("Message", panel);
        dialog.CloseButton = LabelButton<UIButton>("CloseButton", panel, dialog.CloseDialog);
        dialog.OkButton = LabelButton<UIButton>("OkButton", panel);
        // The ScreenButton is placed on the Canvas, not in the dialog panel, and starts inactive.
        // When active, it is drawn above every Canvas child created before it.
        dialog.ScreenButton = FullScreen(Button("ScreenButton", gm.Canvas, dialog.Clicked)).gameObject;
        dialog.ScreenButton.SetActive(false);
        return dialog;
    }
}
