/*
 * Runs the full-screen story panels (title, opening, tutorial, ending, end roll, credit, policy,
 * shop and advert screen) as a state machine keyed by Type. Open starts the DoStory coroutine,
 * which fades out the panel for the current type, activates only the child for the new one, and
 * plays that type's timed sequence. ScreenButton and OnClick pick the next type from the current
 * one and from SaveData flags. During the ending, DoStory waits on isClicked, which ScreenButton
 * sets. Setup points Title, Opening, Ending, Tutorial, Credit and RollingIcon at one of two panel
 * sets depending on Const.isAnother. SaveData flags such as "clear" and "purchase" carry progress
 * between runs.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using LitJson;

public class Story : MonoBehaviour {
  public GameObject Back;
  public GameObject Opening, Ending, Credit, Title, Tutorial, Shop;
  public GameObject RollingIcon, Splash, Splash2;
  public GameObject CM;
  public GameObject Translation;
  public GameObject OpeningText, EndingText1, EndingText2, EndingText3;
  public GameObject RollingPanda;
  public GameObject ShopContent1, ShopContent2, ShopContent3, ShopRestoreButton;
  public GameObject Teardrop, Heart, Sumi1, Sumi2, Sumi3;
  public Text ShopText, AdButtonText1, AdButtonText2;
  public Button PurchaseButton1, PurchaseButton2, PurchaseButton3;
  public GameObject Opening1, Ending1, Title1, Tutorial1, Credit1, Endroll;
  public GameObject Opening2, Ending2, Title2, Tutorial2, Credit2;
  public GameObject RollingDeepOne;
  public GameObject Policy, Policy_Jp, Policy_En;
  public GameObject Credit_jp, Credit_en;
  public GameObject PolicyButton_jp, PolicyButton_en;
  public GameObject Credit2_jp, Credit2_en;
  /// <summary>
  /// Set by the last branch of ScreenButton. The ending sequence clears it and then polls it frame
  /// by frame to wait for a tap.
  /// </summary>
  bool isClicked = false;
  /// <summary>
  /// Becomes true once the ending logo appears, and only then does ScreenButton leave the Ending
  /// screen.
  /// </summary>
  bool isEndingFinished = false;
  /// <summary>
  /// Tells TVOff whether to return to the title or to play the purchase-result sequence.
  /// </summary>
  bool isShopFromTitle = false;
  /// <summary>
  /// The current screen. DoStory reads it as the old screen before overwriting it.
  /// </summary>
  Type type = Type.None;
  public enum Type {
    Title, Opening, Ending, Credit, None, Tutorial, Blank, Shop, Policy, CM, Endroll,
  }

  private static Story instance;
  /// <summary>
  /// Found lazily with FindObjectOfType on first access and cached afterwards.
  /// </summary>
  public static Story Instance {
    get {
      if (instance == null)
        instance = FindObjectOfType<Story>();
      return instance;
    }
  }

  void Start () {
  }

  void Update () {
  }

  public void Open(Type type) {
    gameObject.SetActive(true);
    Back.SetActive(true);
    Debug.Log("Type : " + type + ", " + this.type);
    // Started by name, and earlier DoStory runs are not stopped first.
    StartCoroutine("DoStory", type);
    // Acts only while the icon's CanvasGroup alpha is above zero.
    if (RollingIcon.GetComponent<CanvasGroup>().alpha > 0) RollingIcon.Fade(0, 1);
  }

  IEnumerator DoStory(Type type) {
    // None and Blank have no panel of their own, so no fade-out runs for them.
    if (this.type != Type.None) {
      if (this.type != Type.Blank) {
        GameObject oldTarget = null;
        if (this.type == Type.Opening)
          oldTarget = Opening;
        else if (this.type == Type.CM)
          if (Const.isAnother)
            oldTarget = Ending;
          else
            oldTarget = Endroll;
        else if (this.type == Type.Ending)
          oldTarget = Ending;
        else if (this.type == Type.Credit)
          oldTarget = Credit;
        else if (this.type == Type.Title)
          oldTarget = Title;
        else if (this.type == Type.Tutorial)
          oldTarget = Tutorial;
        else if (this.type == Type.Shop)
          oldTarget = Shop;
        else if (this.type == Type.Policy)
          oldTarget = Policy;
        else if (this.type == Type.Endroll)
          oldTarget = Ending;
        Debug.Log("Old : " + oldTarget.name);

        // The screen fade and the one-second wait come before the old panel is hidden, so the
        // switch happens under the fade.
        Fade(true, 1f);
        yield return new WaitForSeconds(1f);
        oldTarget.Fade(0, 0);
      }
    }
    // Assigned only after the fade-out wait, so taps during that second still act on the old type.
    this.type = type;

    if (type == Type.None) {
      foreach (Transform t in transform) {
        // Back and StorySelect are left as they are. Every other child is deactivated.
        if (t.name == "Back" || t.name == "StorySelect") {
          continue;
        } else {
          t.gameObject.SetActive(false);
        }
      }
      yield break;
    }
    if (type == Type.Blank) {
      foreach (Transform t in transform) {
        if (t.name == "Back" || t.name == "StorySelect") {
          continue;
        } else {
          t.gameObject.SetActive(false);
        }
      }
      SoundManager.Instance.FadeOut(1);
      // Sound fades over one second before the game starts.
      yield return new WaitForSeconds(1f);
      GameManager.Instance.GameStart();
      yield break;
    }

    // Title is the default, so Type.Title needs no branch of its own.
    GameObject target = Title;
    if (type == Type.Opening) {
      target = Opening;
      OpeningText.Fade(0, 0);
      if (Const.isGal) {
        // Swaps the second localization id and relocalizes, so the opening text changes for the
        // isGal route.
        Opening.GetComponent<Localizer>().idList[1] = "OpeningGal";
        Opening.GetComponent<Localizer>().Localize(Const.lang);
        OpeningText.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
      }
    } else if (type == Type.Ending) {
      target = Ending;
      Ending.GetComponent<Ending>().Setup();
    } else if (type == Type.Endroll) {
      target = Endroll;
    } else if (type == Type.Credit) {
      target = Credit;
    } else if (type == Type.Policy) {
      target = Policy;
      if (Const.lang == "jp") {
        Policy_En.SetActive(false);
        Policy_Jp.SetActive(true);
      } else {
        Policy_En.SetActive(true);
        Policy_Jp.SetActive(false);
      }
    } else if (type == Type.CM) {
      target = CM;
    } else if (type == Type.Tutorial) {
      target = Tutorial;
    } else if (type == Type.Shop) {
      target = Shop;
      ShopContent1.Fade(1, 0);
      ShopContent2.Fade(0, 0);
      ShopContent3.Fade(0, 0);
      // Compares against the markers that Shop.OnPurchaseComplete writes. A bought item shows its
      // Sumi mark and its purchase button is disabled.
      bool isBuyed1 = SaveData.GetInt("key1", 0) == 100;
      Sumi1.SetActive(isBuyed1);
      PurchaseButton1.enabled = !isBuyed1;
      bool isBuyed2 = SaveData.GetInt("key2", 0) == 200;
      Sumi2.SetActive(isBuyed2);
      PurchaseButton2.enabled = !isBuyed2;
      bool isBuyed3 = SaveData.GetInt("key3", 0) == 300;
      Sumi3.SetActive(isBuyed3);
      PurchaseButton3.enabled = !isBuyed3;
    }
    if (type == Type.Title) {
      Title.GetComponent<Title>().Setup();
      Const.skipSplash = true;
    }

    foreach (Transform t in transform) {
      if (t.name == "Back" || t.name == "StorySelect") {
        continue;
      } else if (target.Equals(t.gameObject)) {
        t.gameObject.SetActive(true);
      } else {
        t.gameObject.SetActive(false);
      }
    }
    // Throughout this method, TapCancel(true) is called before timed steps and TapCancel(false)
    // just before a tap is expected.
    TapCancel(true);
    target.Fade(1f, 0);
    Fade(false, 1.5f);
    // Cleared here so that a tap made during the transition does not count toward the ending
    // waits.
    isClicked = false;
    if (type == Type.Opening || type == Type.Ending) {
      yield return new WaitForSeconds(1f);
      TapCancel(true);
      if (type == Type.Opening) {
        RollingIcon.SetActive(false);
        OpeningText.Fade(1, 2f);
        yield return new WaitForSeconds(2f);
        TapCancel(false);
      } else if (type == Type.Ending) {
        var endingScript = Ending.GetComponent<Ending>();
        endingScript.Setup();
        // The normal route shows texts 0 and 1 and the isGal route shows texts 2 and 3. BGM 3
        // plays for the other story and BGM 1 otherwise.
        int textNum = Const.isGal ? 2 : 0;
        int bgmNum = Const.isAnother ? 3 : 1;
        SoundManager.Instance.PlayBGM(bgmNum);
        SoundManager.Instance.volume.BGM = Const.isAnother ? 1f : 0.7f;
        RollingIcon.SetActive(false);
        yield return new WaitForSeconds(1f);
        endingScript.ShowText(textNum, 3f);
        yield return new WaitForSeconds(3f);
        TapCancel(false);
        while (!isClicked) yield return 0;
        TapCancel(true);
        endingScript.FadeText(textNum, 2f);
        yield return new WaitForSeconds(2f);
        textNum++;
        endingScript.ShowText(textNum, 3f);
        yield return new WaitForSeconds(4f);
        TapCancel(false);
        isClicked = false;
        while (!isClicked) yield return 0;
        TapCancel(true);
        endingScript.FadeText(textNum, 2f);
        yield return new WaitForSeconds(2f);

        GameObject ball = Const.ball;
        ball.SetActive(true);
        // The Rigidbody2D is removed so that physics no longer moves the ball while the tweens
        // drive it. Its sprite children are moved to the ending sorting layer and object layer.
        Destroy(Const.ball.GetComponent<Rigidbody2D>());
        foreach (Transform t in Const.ball.transform) {
          if (t.gameObject.HasComponent<SpriteRenderer>()) {
            t.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "EndingSprite";
            t.gameObject.layer = LayerMask.NameToLayer("EndingItem");
          }
        }
        ball.transform.position = new Vector3(1f, -3f, 0f);
        ball.transform.localScale = Vector3.zero;
        ball.transform.rotation = Quaternion.Euler(Vector3.zero);

        ball.transform.DOScale(0.15f, 1);
        yield return new WaitForSeconds(1);

        // The screenshot is taken only on the normal route and outside the Windows editor. The
        // images folder under persistentDataPath is created first because the capture name points
        // into it.
        if (!Const.isAnother && !Const.isGal && Application.platform != RuntimePlatform.WindowsEditor) {
          string directoryPath = System.IO.Path.Combine(Application.persistentDataPath, "images");
          if (!System.IO.Directory.Exists(directoryPath)) {
            System.IO.Directory.CreateDirectory(directoryPath);
            yield return new WaitForSeconds(0.1f);
          }
          ScreenCapture.CaptureScreenshot("images/ScreenShot.png");
          yield return new WaitForSeconds(0.5f);
        }

        // The move and the shrink both run over six seconds, which matches the wait below.
        ball.transform.DOMove(new Vector3(-4f, 0), 6, false);
        ball.transform.DOScale(0, 6);
        // The rotation loops forever; DOKill ends it before the ball is destroyed.
        ball.transform.DORotate(new Vector3(0, 0, -360f), 4f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        yield return new WaitForSeconds(6f);
        ball.transform.DOKill();
        Destroy(ball);
        if (Const.isAnother) {
          endingScript.ShowCt();
          yield return new WaitForSeconds(3);
        }
        // The isGal route adds an epilogue of texts 4 to 10, each pair waiting for a tap.
        if (Const.isGal) {
          yield return new WaitForSeconds(3f);
          SoundManager.Instance.FadeOut(6);
          endingScript.BlackImage.Fade(1, 4);
          yield return new WaitForSeconds(8f);
          SoundManager.Instance.PlayBGM(Config.BGM.Gal);
          yield return new WaitForSeconds(3f);
          endingScript.ShowText(4, 5f);
          yield return new WaitForSeconds(4f);
          TapCancel(false);
          isClicked = false;
          while (!isClicked) yield return 0;
          TapCancel(true);
          endingScript.FadeText(4, 2);
          yield return new WaitForSeconds(2f);
          Ending.GetComponent<Ending>().ShowText(5, 2);
          yield return new WaitForSeconds(3f);
          Ending.GetComponent<Ending>().ShowText(6, 2);
          TapCancel(false);
          isClicked = false;
          while (!isClicked) yield return 0;
          TapCancel(true);
          endingScript.FadeText(5, 2);
          endingScript.FadeText(6, 2);
          yield return new WaitForSeconds(2f);
          // Texts 7 and 8 are skipped when the language is "kr".
          if (Const.lang != "kr") {
            Ending.GetComponent<Ending>().ShowText(7, 2);
            yield return new WaitForSeconds(3f);
            Ending.GetComponent<Ending>().ShowText(8, 2);
            TapCancel(false);
            isClicked = false;
            while (!isClicked) yield return 0;
            TapCancel(true);
            endingScript.FadeText(7, 2);
            endingScript.FadeText(8, 2);
            yield return new WaitForSeconds(2f);
          }
          Ending.GetComponent<Ending>().ShowText(9, 2);
          yield return new WaitForSeconds(4f);
          Ending.GetComponent<Ending>().ShowText(10, 2);
          yield return new WaitForSeconds(4f);
          TapCancel(false);
          isClicked = false;
          while (!isClicked) yield return 0;
          TapCancel(true);
          endingScript.FadeText(9, 4);
          endingScript.FadeText(10, 4);
          yield return new WaitForSeconds(4f);
        }
        endingScript.EndingLogo.Fade(1, 5);
        isEndingFinished = true;
        yield return new WaitForSeconds(4);

        TapCancel(false);
        // clearFirstTime is set only on the first clear. The title branch below uses it up to show
        // the shop dialog once.
        if (!SaveData.GetBool("clear")) {
          SaveData.SetBool("clear", true);
          SaveData.SetBool("clearFirstTime", true);
          SaveData.Save();
        }
        if (Const.isAnother) {
          SaveData.SetBool("clearAnother", true);
          SaveData.Save();
        }
        if (Const.isGal) {
          SaveData.SetBool("clearGal", true);
          SaveData.Save();
        }
      }
    } else if (type == Type.Credit || type == Type.Tutorial || type == Type.Policy) {
      TapCancel(true);
      if (type == Type.Tutorial) {
        RollingIcon.SetActive(true);
        RollingIcon.Fade(0f, 0);
        RollingIcon.Fade(1f, 1f, 4f);
      }
      yield return new WaitForSeconds(2f);
      TapCancel(false);
    } else if (type == Type.Endroll) {
      Endroll.GetComponent<Endroll>().Setup();
      TapCancel(true);
      yield return new WaitForSeconds(3f);
      TapCancel(false);
    } else if (type == Type.CM) {
      yield return new WaitForSeconds(3f);
      Fade(true, 1);
      yield return new WaitForSeconds(1);
      // The advert screen waits three seconds, fades out and then asks GameManager to show an ad.
      GameManager.Instance.ShowAd();
    } else {
      // On the normal title, a first clear shows DialogShopAdd and sets AddLanguage. Because
      // AddLanguage is set, a player who cleared before gets DialogAddLanguage only once.
      if (type == Type.Title && !Const.isAnother) {
        if (SaveData.GetBool("clearFirstTime")) {
          GameManager.Instance.ShowDialog("DialogShopAdd", true);
          SaveData.SetBool("AddLanguage", true);
          SaveData.SetBool("clearFirstTime", false);
          SaveData.Save();
        } else if (SaveData.GetBool("clear") && !SaveData.GetBool("AddLanguage")) {
          GameManager.Instance.ShowDialog("DialogAddLanguage", true);
          SaveData.SetBool("AddLanguage", true);
          SaveData.Save();
        }
      }
      yield return new WaitForSeconds(1f);
      TapCancel(false);
    }
    yield return 0;
  }

  /// <summary>
  /// Swaps the panel fields that DoStory and ScreenButton read. The Shop, Policy, CM and Endroll
  /// fields are not swapped.
  /// </summary>
  public void Setup() {
    if (Const.isAnother) {
      Title = Title2;
      Opening = Opening2;
      Ending = Ending2;
      Tutorial = Tutorial2;
      Credit = Credit2;
      RollingIcon = RollingDeepOne;
      if (Const.lang.StartsWith("jp")) {
        Credit2_en.SetActive(false);
        Credit2_jp.SetActive(true);
      } else {
        Credit2_en.SetActive(true);
        Credit2_jp.SetActive(false);
      }
    } else {
      Title = Title1;
      Opening = Opening1;
      Ending = Ending1;
      Tutorial = Tutorial1;
      Credit = Credit1;
      RollingIcon = RollingPanda;
      if (Const.lang.StartsWith("jp")) {
        Credit_en.SetActive(false);
        Credit_jp.SetActive(true);
        PolicyButton_en.SetActive(false);
        PolicyButton_jp.SetActive(true);
      } else {
        Credit_en.SetActive(true);
        Credit_jp.SetActive(false);
        PolicyButton_en.SetActive(true);
        PolicyButton_jp.SetActive(false);
      }
    }
    // Resets the shop so that all three content groups are active and the restore button is
    // hidden.
    ShopContent1.SetActive(true);
    ShopContent2.SetActive(true);
    ShopContent3.SetActive(true);
    ShopRestoreButton.SetActive(false);
    ShopText.gameObject.SetUIPosX(110);
    ShopText.fontSize = 28;
  }

  public void OnClick(string name) {
    Debug.Log("OnClick : " + name);
    if (name == "Credit") {
      Open(Type.Credit);
    } else if (name == "Title") {
      Open(Type.Title);
    } else if (name == "Opening") {
      Open(Type.Opening);
    } else if (name == "Ending") {
      Open(Type.Ending);
    } else if (name == "Tutorial") {
      Open(Type.Tutorial);
    } else if (name == "Shop") {
      // The shop opens from the title only after a clear. isShopFromTitle makes TVOff return to
      // the title.
      if (SaveData.GetBool("clear")) {
        isShopFromTitle = true;
        Open(Type.Shop);
      } else {
        GameManager.Instance.ShowDialog("DialogShopLock", false);
      }
    } else if (name == "Policy") {
      Open(Type.Policy);
    }
  }

  /// <summary>
  /// Advances on a screen tap: None or Title goes to Opening, Opening to Tutorial, and Tutorial to
  /// Blank, which starts the game. A finished normal ending goes to Endroll.
  /// </summary>
  public void ScreenButton() {
    Debug.Log("ScreenButton clicked, " + type);
    if (type == Type.None) {
      Open(Type.Opening);
    } else if (type == Type.Title) {
      Title.GetComponent<Title>().CloseMenuButton();
      Open(Type.Opening);
    } else if (type == Type.Opening) {
      Open(Type.Tutorial);
    } else if (type == Type.Ending && isEndingFinished && !Const.isAnother) {
      Open(Type.Endroll);
    } else if (type == Type.Ending && isEndingFinished && Const.isAnother || type == Type.Endroll) {
      if (Const.isAnother) {
        // Without the purchase flag, the reload drops back to the normal story.
        if (!SaveData.GetBool("purchase"))
          Const.isAnother = false;
        GameManager.Instance.Reload(Const.isAnother);
      } else {
        if (SaveData.GetBool("purchase") && !Debug.isDebugBuild) {
          isShopFromTitle = false;
          Open(Type.Shop);
        } else {
          Open(Type.CM);
        }
      }
    } else if (type == Type.Tutorial) {
      Open(Type.Blank);
    } else {
      isClicked = true;
    }
  }

  public void TVOff() {
    if (isShopFromTitle) {
      isShopFromTitle = false;
      Open(Type.Title);
    } else {
      bool isPurchased = SaveData.GetBool("purchase");
      // Shows the heart if the purchase flag is set and the teardrop otherwise, while the first
      // shop content crossfades into the second.
      Teardrop.SetActive(!isPurchased);
      Heart.SetActive(isPurchased);
      ShopContent1.Fade(0, 3);
      ShopContent2.Fade(1, 3);
      // Returns to the title after the delay. Debug builds show an ad first.
      Invoker.InvokeDelayed(() => {
        if (Debug.isDebugBuild) GameManager.Instance.ShowAd();
        ReturnToTitle();
      }, 5);
    }
  }

  public void AnotherStory() {
    Const.isAnother = true;
    GameManager.Instance.Reload(true);
  }

  public void ReturnToTitle() {
    SoundManager.Instance.FadeOut(2);
    // Open(None) hides every panel except Back and StorySelect before GameManager reloads the
    // normal story.
    Open(Type.None);
    GameManager.Instance.Reload(false);
    Invoker.InvokeDelayed(() => {
    }, 1);
  }

  void TapCancel(bool isEnable) {
    GameManager.Instance.TapCancel(isEnable);
  }
  void TapCancel(bool isEnable, float delay) {
    GameManager.Instance.TapCancel(isEnable, delay);
  }

  void Fade(bool isFade, float duration) {
    GameManager.Instance.Fade(isFade, duration);
  }

  public void BuyItem(string key) {
    Debug.Log("BuyItem called : " + key);
  }

  /// <summary>
  /// Called by Shop.OnPurchaseComplete only for a newly recorded purchase. It swaps the second shop
  /// content for the third, fading the third in after the first fades out.
  /// </summary>
  public void BuySuccess() {
    Debug.Log("Buy Success");
    ShopContent2.SetActive(false);
    ShopContent3.SetActive(true);
    ShopContent1.Fade(0, 1);
    ShopContent3.Fade(1, 1, 1f);
  }

  public void BuyFailed() {
    Debug.Log("Buy Failed");
  }
}
