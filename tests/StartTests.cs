/*
 * Checks start-up behaviour: colour parsing, the language chosen from saved data or the LANG
 * variable, the timed path from the translation screen through two splashes to the title, and the
 * first round reached from the title screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
    [Fact]
    public void ColorsReadHexCodesAndNames() {
        // Three-digit codes double each digit, so F becomes 255 and 8 becomes 0x88, which is 136;
        // in eight-digit codes the last pair is alpha, 0x80 being 128.
        Color orange = Colors.Code("#F80");
        Assert.Equal(new Color(1, 136 / 255f, 0, 1), orange);
        Assert.Equal(128 / 255f, Colors.Code("#FF000080").a, 3);
        Assert.Equal(Colors.Red, Colors.ByName("Red"));
        // An unknown name falls back to white.
        Assert.Equal(Colors.White, Colors.ByName("NoSuchColor"));
    }

    [Fact]
    public void StartForwardsThroughTranslationAndSplashesToTheTitle() {
        Engine.LoadScene(0);
        Engine.Run(2);
        Assert.Equal("en", SaveData.GetString("lang", "0"));
        Assert.Contains("GameInit called", log);
        Assert.True(Find<Transform>("Translation").gameObject.activeInHierarchy);
        // The translation screen waits for a tap rather than a timeout.
        Engine.Run(5);
        Assert.True(Find<Transform>("Translation").gameObject.activeInHierarchy);

        Assert.True(Driver.Click("TranslationButton"));
        // After the tap the first splash shows within 4 s, the second by 12 s and the title by 21
        // s.
        Engine.Run(4);
        Assert.True(Find<Transform>("Splash").gameObject.activeInHierarchy);
        Engine.Run(8);
        Assert.True(Find<Transform>("Splash2").gameObject.activeInHierarchy);
        Engine.Run(9);
        string screen = Driver.Screen();
        Assert.Contains("Story/Title1/Title: Game title", screen);
        Assert.Contains("Story/Title1/TapToStart: Tap to start prompt", screen);
    }

    [Fact]
    public void SavedLanguageIsKeptAndJapaneseSystemLanguageIsPicked() {
        // Set before loading, so language detection at start reads it.
        System.Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
        Engine.LoadScene(0);
        Assert.Equal("jp", Const.lang);
        SaveData.SetString("lang", "kr");
        SaveData.Save();
        System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        // After the reset, scenes are registered again before loading; the saved "kr" then wins
        // over the English LANG value.
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(0);
        Assert.Equal("kr", Const.lang);
    }

    [Fact]
    public void ScreenButtonLeadsFromTheTitleToARound() {
        GameManager gm = Title();
        StartRound();
        Assert.True(Const.gameStart);
        int pandas = gm.Ground.transform.Cast<Transform>().Count(t => t.name == "Panda(Clone)");
        Assert.InRange(pandas, 20, 30);
        // Const.pandaCount is one more than the number of Panda clones placed on the ground.
        Assert.Equal(pandas + 1, Const.pandaCount);
        Assert.Equal("0", Text("PandaCount"));
        Assert.Equal("Name of family level 1", Text("FamilyLabel"));
        Assert.Equal("Name of speed level 1", Text("NextLabel"));
        Assert.Equal("Game UI: speed label", Text("UISpeed"));
        Assert.Equal("Name of the panda", Find<Localizer>("StageUI").labelList[3].text);
    }
}
