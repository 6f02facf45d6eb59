/*
 * Runs the game from launch to ending. Awake loads saved settings, then either sends the Start
 * scene on to build index 1 or runs GameInit. GameInit wires the shared Const references, prepares
 * ads and starts DoStart, which shows the translation and splash screens unless they are skipped,
 * picks the mode and calls Init to show the title story for the character chosen by
 * Const.isAnother. GameStart fills the stage with items, GameEnd runs the ending once, and
 * LoadScene, Reload and DoAd leave through a fade before a scene loads. State is shared mostly
 * through static Const fields and saved with SaveData.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    public Camera GameCamera;
    public Camera UICamera;
    public GameObject Stage;
    public GameObject Earth;
    public GameObject Sky;
    public GameObject TapCanceler;
    public GameObject FadeScreen;
    public GameObject Ground;
    public GameObject Ball;
    public GameObject Effects;
    public GameObject Splash;
    public GameObject Splash2;
    public GameObject Translation;
    public GameObject BlackScreen;
    public GameObject MuteNotify;
    public GameObject AutoNotify;
    public GameObject Emitter;
    public GameObject StageUI;

    public AdMob AdMob;
    public Dialog Dialog;
    public GameObject Panda;
    public GameObject DeepOne;
    public GameObject PlanPanda;
    public GameObject PlanDeepOne;
    public Text PandaLabel;
    public Image VolumeIcon;
    public List<Sprite> IconList;
    public GameObject MenuButton;
    public GameObject Buttons;
    public GameObject AutoStopIcon;
    public GameObject AutoText;
    public GameObject AutoButton;
    public GameObject Canvas;
    /// <summary>
    /// Flipped by ToggleMenu to choose whether the button strip slides open or closed.
    /// </summary>
    private bool isMenuOpen;
    /// <summary>
    /// DoAd polls this every frame after showing an interstitial and only continues once it is
    /// false; Init clears it, and being public it can also be cleared from outside.
    /// </summary>
    public bool isLoadWait;
    /// <summary>
    /// Holds DoStart on the translation screen until DisableWait clears it.
    /// </summary>
    private bool isWait;
    /// <summary>
    /// Update draws no tap effects until DoStart sets this.
    /// </summary>
    private bool isStart;
    protected static GameManager instance;
    /// <summary>
    /// Finds the GameManager in the scene on first access and caches it; if none exists it logs an
    /// error and returns null.
    /// </summary>
    public static GameManager Instance {
        get {
            if (instance == null) {
                instance = (GameManager)FindObjectOfType(typeof(GameManager));
                if (instance == null) {
                    Debug.LogError("GameManager Instance Error");
                }
            }
            return instance;
        }
    }

    protected Vector3 cameraPos;
    /// <summary>
    /// Guard so that only one camera shake runs at a time; Shake sets it and DoShake clears it.
    /// </summary>
    protected bool isShake;
    /// <summary>
    /// Update scrolls this screen effect's vertical static value every frame.
    /// </summary>
    public OLDTVScreen oldScreen;

    /// <summary>
    /// Load runs first so that Const.lang and the mute and text flags are set before anything reads
    /// them, including the quit check in Update.
    /// </summary>
    void Awake() {
        // データのロード
        this.Load();

        // 一種類目はスタートへ
        if (SceneManager.GetActiveScene().name == "Start") {
            // The GameManager in the loaded scene runs Awake again, and there GameInit proceeds
            // because that scene is not named Start.
            SceneManager.LoadScene(1);
        } else {
            // 初期化処理
            this.GameInit();
        }
    }

    // 初期化処理
    public void GameInit() {
        Debug.Log("GameInit called");

        // カメラ指定
        Const.MainCamera = this.GameCamera;
        this.cameraPos = this.GameCamera.transform.position;

        // 惑星指定
        this.Sky.SetActive(true);

        // ボール指定
        Const.ball = this.Ball;
        Const.earth = this.Earth;

        // アイテムエミッター指定
        Const.itemEmitter = this.Emitter.GetComponent<ItemEmitter>();

        // DoTween初期化
        DG.Tweening.DOTween.KillAll(false);

        // 広告
        string id = "YOUR_UNITY_ADS_GAME_ID";
        // Ads are initialized and an interstitial requested here so that ShowAd can display one
        // later without another request.
        Advertisement.Initialize(id);
        this.AdMob.RequestInterstitial();

        // 画面暗転
        this.TapCancel(false);
        // Fade(false, 0) sets the fade screen to 0 at once; DoStart covers it again with
        // Fade(true, 0).
        this.Fade(false, 0);

        // Common
        Const.isStartup = true;

        // In debug builds the purchase, key1 and clear save flags are forced on and written before
        // the game starts.
        if (Debug.isDebugBuild) {
            SaveData.SetBool("purchase", true);
            SaveData.SetInt("key1", 100);
            SaveData.SetBool("clear", true);
            SaveData.Save();
        }

        // ゲーム開始処理へ
        if (Debug.isDebugBuild) {
            this.StartCoroutine("DoStart");
        } else {
            this.StartCoroutine("DoStart");
        }
    }

    // ゲーム開始処理
    IEnumerator DoStart() {
        Debug.Log("DoStart called");
        // Set before the first yield, so tap effects appear from the next frame.
        this.isStart = true;
        // Waits one frame before the canvas and overlays are set up.
        yield return 0;

        this.Canvas.SetActive(true);
        this.BlackScreen.SetActive(false);
        // Covers the screen at once so the screens below switch out of sight.
        this.Fade(true, 0);
        this.Splash.SetActive(false);
        this.Splash2.SetActive(false);
        this.Translation.SetActive(false);
        this.Fade(true, 0);

        // Const.skipSplash is set by Reload(true); it removes this pause and the whole translation
        // and splash sequence below.
        if (!Const.skipSplash) {
            yield return new WaitForSeconds(1);
        }
        // The translation and splash screens run only for the first character and only when not
        // skipped.
        if (!Const.isAnother && !Const.skipSplash) {
            // DeepOneの場合は翻訳は見せない  
            // 翻訳表示
            this.Fade(false, 1);
            this.Translation.SetActive(true);
            this.TapCancel(false);
            // The loop below ends only when DisableWait is called, so the translation stays up
            // until then.
            this.isWait = true;
            while (this.isWait) {
                yield return 0;
            }
            this.Fade(true, 1);
            yield return new WaitForSeconds(2);
            this.Translation.SetActive(false);

            // スプラッシュ表示
            Const.isSplash = true;
            this.Fade(false, 1);
            this.Splash.SetActive(true);

            // 1回目は全てスキップしない
            float time = 0;
            // Tap-to-skip opens after 3 seconds on the first run and after 1 second once
            // Const.isStarted is set; the splash ends by itself at 7 seconds. For example, a tap
            // at 2 seconds on first launch is ignored, while the same tap on a later run skips.
            float limitTime = Const.isStarted ? 1f : 3f;
            while (time < 7f) {
                if (time > limitTime && Input.GetMouseButtonDown(0)) {
                    break;
                }
                time += Time.deltaTime;
                yield return 0;
            }
            this.Fade(true, 1);
            yield return new WaitForSeconds(1);
            this.Splash.SetActive(false);

            // Splash2表示
            if (!Const.isAnother) {
                this.Fade(false, 1);
                this.Splash2.SetActive(true);
                time = 0;
                // The second splash can be skipped after 1 second and ends by itself at 5 seconds.
                while (time < 5f) {
                    if (time > 1f && Input.GetMouseButtonDown(0)) {
                        break;
                    }
                    time += Time.deltaTime;
                    yield return 0;
                }
                this.Fade(true, 1);
                yield return new WaitForSeconds(1);
                this.Splash2.SetActive(false);
            }
        }

        // ゲーム開始済みフラグセット
        Const.isStarted = true;

        // モードチェック
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            // Windows players get the ball game mode; every other platform gets the story mode.
            Const.mode = Const.Mode.BallGame;
        } else {
            Const.mode = Const.Mode.Story;
        }
        // Only story mode opens the story with no type and waits 2 seconds before Init shows the
        // title.
        if (Const.mode == Const.Mode.Story) {
            // Title表示
            Story.Instance.Open(Story.Type.None);
            yield return new WaitForSeconds(2);
        }
        // ゲームの初期化処理に
        this.Init();
    }

    void Update() {
        // Escape opens the quit dialog once a language is loaded; its callback saves before
        // quitting, and the early return skips the tap effect for that frame.
        if (Input.GetKeyDown(KeyCode.Escape) && Const.lang != null) {
            UnityEngine.Events.UnityAction callback = () => {
                Save();
                Application.Quit();
            };
            this.Dialog.Select("DialogQuit", null, null, "DialogButtonQuit", callback);
            return;
        }
        if (!this.isStart) {
            return;
        }
        // Either mouse button spawns a tap effect under Effects at the UI camera ray's origin,
        // which is the screen point mapped into that camera's world space.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
            string effectStr = Const.isAnother ? "TapEffect2" : "TapEffect";
            GameObject go = Basic.LoadPrefab(effectStr);
            go.transform.SetParent(this.Effects.transform, false);
            Ray ray = this.UICamera.ScreenPointToRay(Input.mousePosition);
            Vector3 pos = ray.origin;
            go.transform.position = pos;
        }
        // Scrolls the static at 0.1 per second and wraps to 0 past 1, so one sweep takes about ten
        // seconds.
        this.oldScreen.staticVertical += Time.deltaTime * 0.1f;
        if (this.oldScreen.staticVertical > 1f) {
            this.oldScreen.staticVertical = 0;
        }
    }

    // ゲームの初期化処理
    public void Init() {
        Debug.Log("Game Init : " + Const.isAnother + ", " + SaveData.GetBool("purchase", false));
        this.StageUI.SetActive(true);

        string idStr = Const.isAnother ? "DeepOne" : "Panda";
        // Puts the character's text key into slot 3 of the stage UI's localizer id list.
        this.StageUI.GetComponent<Localizer>().idList[3] = idStr; // ２つ目の雲

        // ボールセットアップ
        foreach (Transform child in this.Ball.transform) {
            if (child.name == "DeepOne" || child.name == "Panda") {
                continue;
            }
            Destroy(child.gameObject);
        }
        this.Ball.GetComponent<Ball>().Setup();

        // ステージ外のカメラセットアップ
        Const.MainCamera.DOOrthoSize(2f, 0);
        Const.MainCamera.transform.DOMoveY(-2.25f, 0);

        // タイトル画面に戻ったときの設定もあるため、main内にある
        if (Const.isAnother) {
            this.Panda.SetActive(false);
            this.DeepOne.SetActive(true);
            this.PlanPanda.SetActive(false);
            this.PlanDeepOne.SetActive(true);
            this.PandaLabel.text = "ふかきものども";
        } else {
            this.DeepOne.SetActive(false);
            this.Panda.SetActive(true);
            this.PlanPanda.SetActive(true);
            this.PlanDeepOne.SetActive(false);
            this.PandaLabel.text = "パンダ";
        }

        // ダイアログ用 音小さめ
        SoundManager.Instance.volume.SE = 0.5f;

        // 通常座をセレクトしておく
        Const.level = 0;

        // ゲームスタートは解除しておく
        Const.gameStart = false;

        // 待機解除
        this.isLoadWait = false;

        // ストーリー表示
        Story.Instance.Setup();
        // Setup is called before Open so the story is prepared each time the title is shown.
        Story.Instance.Open(Story.Type.Title);

        // ステージ非表示
        this.Stage.SetActive(false);

        // ミュートアイコン
        VolumeIcon.sprite = Const.mute ? IconList[1] : IconList[0];

        // Title music is track 3 at volume 1.0 for DeepOne and track 0 at volume 0.7 for Panda.
        int number = Const.isAnother ? 3 : 0;
        SoundManager.Instance.PlayBGM(number);
        SoundManager.Instance.volume.BGM = Const.isAnother ? 1.0f : 0.7f;
        // Mute is applied again after PlayBGM so the newly started track is silenced and paused as
        // well.
        if (Const.mute) {
            SoundManager.Instance.volume.Mute = true;
            SoundManager.Instance.Pause(true);
        }
    }

    /// <summary>
    /// Maps the flag to a target of 1 (covered) or 0 (clear) and passes the duration on to the fade
    /// screen.
    /// </summary>
    public void Fade(bool isFade, float duration = 0) {
        float val = isFade ? 1f : 0f;
        this.FadeScreen.Fade(val, duration);
    }

    // ゲームスタート
    public void GameStart() {
        // フェード画面
        Const.gameStart = true;
        // Clears the end flags so GameEnd can run again and ItemEmitter resumes spawning.
        Const.isEnd = false;
        Const.isFinish = false;

        Story.Instance.gameObject.SetActive(false);

        // Stage music is track 4 for DeepOne and track 2 for Panda; mute is reapplied afterwards
        // as in Init.
        var number = Const.isAnother ? 4 : 2;
        SoundManager.Instance.PlayBGM(number);
        if (Const.mute) {
            SoundManager.Instance.volume.Mute = true;
            SoundManager.Instance.Pause(true);
        }

        // The screen is covered and taps are blocked at once; DoGameStart later reveals the stage
        // and unblocks them.
        this.FadeScreen.Fade(1, 0);
        this.TapCancel(true);

        // ステージ表示
        this.Stage.SetActive(true);
        this.StartCoroutine("DoGameStart");

        // 引っ張ったときの線の設定
        Const.ball.SetActive(true);
        Const.ball.GetComponent<Ball>().Setup();

        // アイテム生成
        string itemStr = Const.isAnother ? "DeepOne" : "Panda";
        Debug.Log("itemStr : " + itemStr + ", " + Const.isAnother);

        // Spawns a random number of items from GetRandom(20, 30) under Ground at local x of 0 to
        // 10 and y of -10 to 10, in steps of 0.1.
        int count = Basic.GetRandom(20, 30);
        for (int i = 0; i < count; i++) {
            GameObject item = Basic.LoadPrefab(itemStr);
            item.transform.SetParent(this.Ground.transform);
            float rangeX = Basic.GetRandom(0, 100) / 10f;
            float rangeY = Basic.GetRandom(-100, 100) / 10f;
            // The first two items always land at (0, 1) near the ball.
            if (i < 2) { // ボールは必ず近くに出る
                rangeX = 0;
                rangeY = 1.0f;
            }
            item.transform.localPosition = new Vector3(rangeX, rangeY, 0);
        }
        // ItemEmitter stops spawning once Const.pandaCount reaches this limit of 320.
        Const.pandaCount = count + 1;
        Const.pandaLimit = 320;

        // 人数表示を翻訳
        this.StageUI.GetComponent<Localizer>().Localize(Const.lang);

        // 自動停止ボタン 表示セット
        this.AutoStopIcon.SetActive(!Const.isAuto);
        this.AutoText.SetActive(Const.isAuto);
        this.AutoButton.SetActive(SaveData.GetBool("purchase", false));

        this.MuteNotify.SetActive(true);
        this.AutoNotify.SetActive(SaveData.GetBool("purchase", false));

        this.Buttons.GetComponent<AutoFadeButton>().SetVisible();
        this.MuteNotify.Fade(0, 3f, 4f);
        if (SaveData.GetBool("purchase", false)) {
            this.AutoNotify.Fade(0, 3f, 4f);
        }
    }

    // ゲームスタートコルーチン
    IEnumerator DoGameStart() {
        // After 1 second a 3-second fade to clear begins, and taps are unblocked 1 second into
        // that fade.
        yield return new WaitForSeconds(1);
        this.FadeScreen.Fade(0, 3);
        yield return new WaitForSeconds(1);
        this.TapCancel(false);
        yield return 0;
    }

    //タマシェイク用
    public void Shake(bool isBig = false) {
        Debug.Log("Shake called");
        // A shake requested while one is running is dropped, not queued.
        if (this.isShake) {
            return;
        }

        this.isShake = true;
        this.StartCoroutine("DoShake", isBig);
    }

    // 地震コルーチン
    private IEnumerator DoShake(bool isBig) {
        Debug.Log("isBig : " + isBig);
        // A big shake lifts the camera 0.2 and a small one 0.05.
        var ty = isBig ? 0.2f : 0.05f;
        var tx = isBig ? 0.1f : 0.05f;
        Vector2 tPos = new Vector2(0, ty);
        // Both tweens start now; the return is delayed 0.05 seconds, so the camera goes up and
        // comes back within 0.1 seconds.
        this.GameCamera.transform.DOLocalMove(tPos, 0.05f);
        // ターゲット位置を現在の位置に戻す
        this.GameCamera.transform.DOLocalMove(Vector2.zero, 0.05f).SetDelay(0.05f);
        yield return new WaitForSeconds(0.1f);
        // Snaps the camera to its local origin after both tweens so that no offset is left behind,
        // then allows the next shake.
        this.GameCamera.transform.localPosition = Vector3.zero;
        this.isShake = false;
    }

    //クリックもドラッグもろもろ無効化
    public void TapCancel(bool isEnable) {
        this.TapCancel(isEnable, 0);
    }

    //遅延付き
    public void TapCancel(bool isEnable, float delay) {
        // A delay of zero or less toggles the blocker at once; otherwise Invoker toggles it later.
        if (delay <= 0) {
            this.TapCanceler.SetActive(isEnable);
        } else {
            Invoker.InvokeDelayed(() => {
                this.TapCanceler.SetActive(isEnable);
            }, delay);
        }
    }

    // ゲームクリア
    public void GameEnd() {
        //エンディングボタン薄くする
        Const.EndingButton.Fade(0, 1f);
        // The ending button fades on every call, but the ending sequence itself runs once until
        // GameStart clears Const.isEnd.
        if (Const.isEnd) {
            return;
        }
        Const.isEnd = true;
        this.StartCoroutine("DoGameEnd");
    }

    //ゲームクリアコルーチン
    IEnumerator DoGameEnd() {
        // After 5 seconds the music fades over 5 seconds and the screen fades to covered over 8
        // seconds; each Item under Ground is destroyed 1 second after that starts.
        yield return new WaitForSeconds(5);
        
        //BGMフェードアウト
        SoundManager.Instance.FadeOut(5f);

        // フェード
        this.FadeScreen.Fade(1f, 8f);
        foreach (Transform child in this.Ground.transform) {
            if (child.gameObject.HasComponent<Item>()) {
                Destroy(child.gameObject, 1);
            }
        }
        yield return new WaitForSeconds(8);

        // 終わりを示すフラグ立てる
        Const.isFinish = true;
        // After the fade, Const.isFinish stops ItemEmitter, the ground is hidden and the ball
        // loses its Rigidbody2D before the ending story opens.
        this.Ground.SetActive(false);
        Destroy(Const.ball.GetComponent<Rigidbody2D>());
        Story.Instance.Open(Story.Type.Ending);
        yield return 0;
    }

    // シーン切り替え
    public void LoadScene(int num) {
        this.FadeScreen.Fade(1, 2f);
        // 1 switches to the DeepOne character and 2 loads build index 2 without changing it; any
        // other number switches back to Panda. Each path loads 2 seconds later, the same length as
        // the fade and music fade.
        if (num == 1) { // from first to another
            Const.isAnother = true;
        } else if (num == 2) {
            //BGMフェードアウト
            SoundManager.Instance.FadeOut(2f);
            Invoker.InvokeDelayed(() => {
                SceneManager.LoadScene(2);
            }, 2f);
            return;
        } else {
            Const.isAnother = false;
        }

        //BGMフェードアウト
        SoundManager.Instance.FadeOut(2f);

        // シーンロード
        Invoker.InvokeDelayed(() => {
            SceneManager.LoadScene(1);
        }, 2f);
    }

    // ダイアログ表示
    public void ShowDialog(string messageId, bool isTap = false) {
        this.Dialog.Show(messageId, isTap);
    }

    //セーブ
    public void Save() {
        // Writes only the text flags; mute is saved by ToggleMute and language by SelectLanguage.
        Debug.Log("SaveData called");
        SaveData.SetBool("checkText", Const.checkText);
        SaveData.SetBool("textDownload", Const.textDownload);
        SaveData.Save();
    }

    //言語チェック
    void SelectLanguage() {
        var lang = "";
        // Maps the system language to a short code; plain and simplified Chinese both give cn, and
        // Unknown or any unlisted language falls back to en.
        switch (Application.systemLanguage) {
            case SystemLanguage.Japanese:
                lang = "jp";
                break;
            case SystemLanguage.Korean:
                lang = "kr";
                break;
            case SystemLanguage.Chinese:
                lang = "cn";
                break;
            case SystemLanguage.ChineseSimplified:
                lang = "cn";
                break;
            case SystemLanguage.ChineseTraditional:
                lang = "tw";
                break;
            case SystemLanguage.English:
                lang = "en";
                break;
            case SystemLanguage.Afrikaans:
                lang = "af"; break;
            case SystemLanguage.Arabic:
                lang = "ar"; break;
            case SystemLanguage.Basque:
                lang = "eu"; break;
            case SystemLanguage.Belarusian:
                lang = "be"; break;
            case SystemLanguage.Bulgarian:
                lang = "bg"; break;
            case SystemLanguage.Catalan:
                lang = "ca"; break;
            case SystemLanguage.Czech:
                lang = "cs"; break;
            case SystemLanguage.Danish:
                lang = "da"; break;
            case SystemLanguage.Dutch:
                lang = "nl"; break;
            case SystemLanguage.Estonian:
                lang = "et"; break;
            case SystemLanguage.Finnish:
                lang = "fi"; break;
            case SystemLanguage.French:
                lang = "fr"; break;
            case SystemLanguage.German:
                lang = "de"; break;
            case SystemLanguage.Greek:
                lang = "el"; break;
            case SystemLanguage.Hebrew:
                lang = "iw"; break;
            case SystemLanguage.Hungarian:
                lang = "hu"; break;
            case SystemLanguage.Icelandic:
                lang = "is"; break;
            case SystemLanguage.Indonesian:
                lang = "id"; break;
            case SystemLanguage.Italian:
                lang = "it"; break;
            case SystemLanguage.Latvian:
                lang = "lv"; break;
            case SystemLanguage.Lithuanian:
                lang = "lt"; break;
            case SystemLanguage.Norwegian:
                lang = "no"; break;
            case SystemLanguage.Polish:
                lang = "pl"; break;
            case SystemLanguage.Portuguese:
                lang = "pt"; break;
            case SystemLanguage.Romanian:
                lang = "ro"; break;
            case SystemLanguage.Russian:
                lang = "ru"; break;
            case SystemLanguage.SerboCroatian:
                lang = "sr"; break;
            case SystemLanguage.Slovak:
                lang = "sk"; break;
            case SystemLanguage.Slovenian:
                lang = "sl"; break;
            case SystemLanguage.Spanish:
                lang = "es"; break;
            case SystemLanguage.Swedish:
                lang = "sv"; break;
            case SystemLanguage.Thai:
                lang = "th"; break;
            case SystemLanguage.Turkish:
                lang = "tr"; break;
            case SystemLanguage.Ukrainian:
                lang = "uk"; break;
            case SystemLanguage.Unknown:
                lang = "en"; break;
            case SystemLanguage.Vietnamese:
                lang = "vi"; break;
            default:
                lang = "en";
                break;
        }
        // Only the save data is written here; Load then reads the value back into Const.lang.
        SaveData.SetString("lang", lang);
    }

    //ロード
    public void Load() {
        //データ変換処理
        if (PlayerPrefs.GetInt("clear") == 1 && !SaveData.GetBool("clear", false)) {
            this.DataConvert();
        }

        Const.mute = SaveData.GetBool("mute", false);
        Const.checkText = SaveData.GetBool("checkText", false);
        Const.textDownload = SaveData.GetBool("textDownload", false);
        // The default "0" means no language has been saved yet, so one is chosen from the system
        // language.
        if (SaveData.GetString("lang", "0") == "0") {
            this.SelectLanguage();
        }
        Const.lang = SaveData.GetString("lang", string.Empty);
        Debug.Log("lang : " + Const.lang);
    }

    // データ変換処理
    private void DataConvert() {
        Debug.Log("DataConvert called");
        //フラグ
        if (PlayerPrefs.GetInt("clear") == 1) {
            SaveData.SetBool("clear", true);
        }
        if (PlayerPrefs.GetInt("clearFirstTime") == 1) {
            SaveData.SetBool("clearFirstTime", true);
        }
        if (PlayerPrefs.GetInt("mute") == 1) {
            SaveData.SetBool("mute", true);
        }
        //鍵
        var isPurchased = false;
        // Each key is copied only if its PlayerPrefs value matches; any match also sets the
        // purchase flag.
        if (PlayerPrefs.GetInt("key1") == 100) {
            SaveData.SetInt("key1", 100);
            isPurchased = true;
        }
        if (PlayerPrefs.GetInt("key2") == 200) {
            SaveData.SetInt("key2", 200);
            isPurchased = true;
        }
        if (PlayerPrefs.GetInt("key3") == 300) {
            SaveData.SetInt("key3", 300);
            isPurchased = true;
        }
        if (isPurchased) {
            SaveData.SetBool("purchase", true);
        }
        SaveData.Save();
    }

    //強制リロード
    public void Reload(bool isAnother = false) {
        // Reloading into DoAnother also skips the splash; reloading into Panda leaves
        // Const.skipSplash as it was.
        if (isAnother) {
            Const.skipSplash = true;
            Const.isAnother = true;
        } else {
            Const.isAnother = false;
        }

        // Saves before the scene changes so the text flags survive the reload.
        this.Save();
        this.StartCoroutine(this.DoReload());
    }

    //強制リロードコルーチン
    private IEnumerator DoReload() {
        //BGMフェードアウト
        SoundManager.Instance.FadeOut(2f);
        // Fades for 1 second, then the black screen covers it for another second before build
        // index 1 loads.
        this.Fade(true, 1);
        yield return new WaitForSeconds(1);
        this.BlackScreen.SetActive(true);

        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(1);
    }

    // 広告
    public void ShowAd() {
        this.StartCoroutine("DoAd");
    }

    IEnumerator DoAd() {
        // Waits until isLoadWait is cleared, then either reloads into Panda when Const.isGal is
        // set or opens the shop story.
        this.isLoadWait = true;
        this.AdMob.ShowInterstitial();
        while (this.isLoadWait) {
            yield return 0;
        }
        if (Const.isGal) {
            this.Reload(false);
        } else {
            Story.Instance.Open(Story.Type.Shop);
        }
    }

    //サウンド ミュート
    public void ToggleMute() {
        // The new mute state pauses or resumes sound, swaps the icon between IconList[1] and
        // IconList[0], and is saved at once.
        Const.mute = !Const.mute;
        if (Const.mute) {
            SoundManager.Instance.volume.Mute = true;
            SoundManager.Instance.Pause(true);
            this.VolumeIcon.sprite = IconList[1];
        } else {
            SoundManager.Instance.volume.Mute = false;
            SoundManager.Instance.Pause(false);
            this.VolumeIcon.sprite = IconList[0];
        }
        SaveData.SetBool("mute", Const.mute);

        SaveData.Save();

        this.Buttons.GetComponent<AutoFadeButton>().SetVisible();
    }

    // ボタンから呼ばれる
    public void ToggleMenu() {
        // The button strip slides to x 0 when opened and to -144 when closed, over 0.3 seconds.
        this.isMenuOpen = !this.isMenuOpen;
        if (this.isMenuOpen) {
            this.Buttons.AnimateToX(0f, 0.3f, Ease.Linear);
        } else {
            this.Buttons.AnimateToX(-144f, 0.3f, Ease.Linear);
        }
    }

    // 自動タップをトグル
    public void ToggleAuto() {
        Const.isAuto = !Const.isAuto;
        if (Const.isAuto) {
            this.AutoText.SetActive(true);
            this.AutoStopIcon.SetActive(false);
        } else {
            this.AutoText.SetActive(false);
            this.AutoStopIcon.SetActive(true);
        }
        this.Buttons.GetComponent<AutoFadeButton>().SetVisible();
    }

    // 待機解除(ボタンから呼ぶ用)
    public void DisableWait() {
        this.isWait = false;
    }

    // ゲーム停止
    public void Pause(bool pause) {
        // A time scale of 0 stops physics and everything driven by Time.deltaTime or
        // WaitForSeconds, such as the coroutines here.
        Time.timeScale = pause ? 0 : 1;
    }

    // 文字セット
    public void SetLevelLabel() {
        this.Ball.GetComponent<Ball>().SetSpeedLabel();
    }
}
