/*
 * Runs one play session of the ball game from a single scene object. Start fades in and starts the
 * intro music and Ads. GameStart shows the stage and ball, and GameEnd waits, fades out and opens
 * the ending story. LoadScene, Reload and the ad path all reload scene 0. Mode and progress live
 * in static Const flags that these steps set and read, and every timed step runs in a coroutine or
 * an Invoker delay.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class BallGameManager : MonoBehaviour {	
  public Camera GameCamera;
  public GameObject Stage;
  public GameObject Earth;
  public GameObject TapCanceler;
  public GameObject FadeScreen;
  public GameObject Ground;
  public GameObject Ball;
  public GameObject Effects;
  public GameObject HelpText;
  public GameObject MuteNotify;
  public GameObject AutoNotify;
  public GameObject Story;
  public GameObject Emitter;
  public AdMob AdMob;
  public Dialog Dialog;
  public Image VolumeIcon;
  public List<Sprite> IconList;
  
  private bool isMenuOpen = false;
  public bool isLoadWait = false;
  public bool isReturnFromAd = false;

  protected static BallGameManager instance;

  /// <summary>
  /// Finds the scene's manager on first use and caches it. With none present it logs an error and
  /// returns null, and the lookup is retried on the next access.
  /// </summary>
  public static BallGameManager Instance {
    get{
      if (instance == null) {
        instance = (BallGameManager)FindObjectOfType(typeof(BallGameManager));
        
        if (instance == null) {
          Debug.LogError("GameManager Instance Error");
        }
      }
      return instance;
    }
  }

  protected Vector3 cameraPos;
  protected bool isShake = false;
  protected OLDTVScreen oldScreen;

	// Update is called once per frame
	void Update () {
    // Either mouse button spawns a tap effect, chosen by Const.isAnother, under Effects at the ray
    // origin, the point on the camera's near plane under the cursor.
    if(Input.GetMouseButtonDown(0)||Input.GetMouseButtonDown(1)) {
      string tap = Const.isAnother ? "TapEffect2" : "TapEffect";
      GameObject obj = Basic.LoadPrefab(tap);
      obj.transform.SetParent(Effects.transform, false);
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      Vector3 p = ray.origin;
      obj.transform.position = p;
    }
    // Scrolls the TV static by 0.1 per second and wraps it to 0 past 1, about a ten-second cycle.
    // oldScreen is set in Start, which runs before the first Update.
    oldScreen.staticVertical += Time.deltaTime * 0.1f;
    if(oldScreen.staticVertical > 1) {
      oldScreen.staticVertical = 0;
    }
	}

  static Invokable fd;
  static Invokable fe;
  void Start ()
  {
    Const.MainCamera = GameCamera;
    cameraPos = GameCamera.transform.position;
    oldScreen = GameCamera.GetComponent<OLDTVScreen>();
    Const.ball = Ball;
    Const.earth = Earth;
    DOTween.KillAll();
    Fade(true);
    StartCoroutine("DoStart");
    string gameID = "YOUR_UNITY_ADS_GAME_ID";
    Advertisement.Initialize (gameID);
  }

  IEnumerator DoStart()
  {
    // The screen stays covered for one second, then clears over one second while taps are
    // re-enabled.
    Fade(true);
    yield return new WaitForSeconds(1);
    Fade(false, 1f);
    TapCancel(false);
    HelpText.gameObject.Fade(0f, 1f, 3);
    Init();
  }
  
  /**
   * ゲーム開始
   */
  public void Init()
  {
    Debug.Log("Game Init : " + Const.isAnother);
    // IconList index 1 is the muted icon and 0 the normal one, the same as in ToggleMute.
    VolumeIcon.sprite = Const.mute ? IconList[1] : IconList[0];
    int num = Const.isAnother ? 3 : 0;
    SoundManager.Instance.PlayBGM(num);
    SoundManager.Instance.volume.BGM = Const.isAnother ? 1f : 0.7f;
    // Mute is applied after the track starts, so a muted game stays silent.
    if(Const.mute) {
      SoundManager.Instance.volume.Mute = true;
      SoundManager.Instance.Pause(true);
    }
  }

  /**
   * フェードイン・アウト
   * @param isFade フェードインならtrue フェードアウトならfalse
   * @param duration フェードイン・アウトにかかる時間
   */
  public void Fade(bool isFade, float duration = 0f) {
    // Alpha 1 covers the screen and 0 clears it; the default duration of 0 makes the change
    // instant.
    float alpha = isFade ? 1 : 0;
    FadeScreen.Fade(alpha, duration, true);
  }

  public void GameStart() {
    // Clears the end flags so that GameEnd and the ending can run again.
    Const.gameStart = true;
    Const.isEnd = false;
    Const.isFinish = false;
    
    Story.SetActive(false);
    
    int num = Const.isAnother ? 4 : 2;
    SoundManager.Instance.PlayBGM(num);

    if(Const.mute) {
      SoundManager.Instance.volume.Mute = true;
      SoundManager.Instance.Pause(true);
    }

    // Covers the screen at once. DoGameStart holds it for one second, clears it over three, and
    // re-enables taps one second into that fade.
    FadeScreen.Fade(1, 0, true);
    TapCancel(true);
    Stage.SetActive(true);
    StartCoroutine("DoGameStart");
    Const.ball.SetActive(true);
    Const.ball.GetComponent<Ball>().Setup();
  }

  IEnumerator DoGameStart()
  {

    yield return new WaitForSeconds(1);
    FadeScreen.Fade(0, 3, true);
    yield return new WaitForSeconds(1);
    TapCancel(false);
    yield return 0;
  }

  public void Shake(bool isBig = false)
  {
    Debug.Log("Shake called");
    // Calls made while a shake is running are dropped; the flag clears after the 0.1-second move
    // up and back.
    if(isShake) return;
    isShake = true;
    StartCoroutine("DoShake", isBig);
   }
  IEnumerator DoShake(bool isBig)
  {
    Debug.Log("isBig : " + isBig);
    // A big shake lifts the camera 0.2 units, a small one 0.05, from where the level put it; tx is
    // not applied.
    float ty = isBig ? 0.2f : 0.05f;
    float tx = isBig ? 0.1f : 0.05f;
    Vector3 pos = GameCamera.transform.localPosition;
    Vector3 tPos = pos + new Vector3(0, ty, 0);
    GameCamera.transform.DOLocalMove(tPos, 0.05f, false);
    // The return move is delayed by the up move's 0.05 seconds, so the two tweens run back to
    // back.
    GameCamera.transform.DOLocalMove(pos, 0.05f, false).SetDelay(0.05f);
    yield return new WaitForSeconds(0.1f);
    // Snaps back in case the tweens did not land exactly.
    GameCamera.transform.localPosition = pos;
    isShake = false;
  }

  public void TapCancel(bool isEnable)
  {
    TapCancel(isEnable, 0);
  }
  
  public void TapCancel(bool isEnable, float delay)
  {
    // A zero or negative delay applies at once; otherwise the captured isEnable is applied after
    // the delay, in seconds.
    if(delay <= 0) {
      TapCanceler.SetActive(isEnable);
    } else {
      Invoker.InvokeDelayed(delegate {
        TapCanceler.SetActive(isEnable);
      }, delay);
    }
  }
  
  public void GameEnd()
  {
    // The ending button fades on every call, but only the first call while isEnd is false starts
    // DoGameEnd.
    Const.EndingButton.Fade(0, 1, true);
    if(Const.isEnd) return;

    Const.isEnd = true;
    StartCoroutine("DoGameEnd");
  }

  IEnumerator DoGameEnd()
  {
      // Timeline: wait 5 seconds, then fade sound over 5 and screen over 8 seconds. Item children
      // of Ground are destroyed 1 second in. At 13 seconds the ending BGM plays and the story
      // opens.
      yield return new WaitForSeconds(5);

    SoundManager.Instance.FadeOut(5);
    FadeScreen.Fade(1, 8, true);
    foreach (Transform child in Ground.transform) {
      if(child.gameObject.HasComponent<Item>()) {
        Destroy(child.gameObject, 1f);
      }
    }
    yield return new WaitForSeconds(8);
    int bgmNum = Const.isAnother ? 3 : 1;
    SoundManager.Instance.PlayBGM(bgmNum);
    SoundManager.Instance.volume.BGM = Const.isAnother ? 1f : 0.7f;
    Const.isFinish = true;
    Destroy(Const.ball.GetComponent<Rigidbody2D>());
    Story.GetComponent<Story>().Open(global::Story.Type.Ending);
      yield return new WaitForSeconds(1);
    
      yield return 0;
  }
  
  public void LoadScene(int num)
  {
    FadeScreen.Fade(1, 2, true);
    // Only 1 selects the other mode; any other value selects the normal one. Either way, scene 0
    // loads after the two-second fade.
    if(num == 1) {
      Const.isAnother = true;
    } else {
      Const.isAnother = false;
    }
    SoundManager.Instance.FadeOut(2);
    Invoker.InvokeDelayed(delegate{
      SceneManager.LoadScene(0);
    }, 2f);
  }

  public void ShowDialog(string message)
  {
    Dialog.gameObject.SetActive(true);
    Dialog.Show(message, false);
  }

  public void Reload()
  {
    SoundManager.Instance.FadeOut(2);
    Fade(true, 2);
    Invoker.InvokeDelayed(delegate{
      SceneManager.LoadScene(0);
    }, 3f);
  }


  public void ShowAd()
  {
    StartCoroutine("DoAd");
  }

  IEnumerator DoAd()
  {
    // Polls the wait flag each frame and reloads only after it turns false; nothing in this class
    // clears it.
    isLoadWait = true;
    isReturnFromAd = true;
    AdMob.ShowInterstitial();
    while(isLoadWait) {
      yield return 0;
    }
    Reload();
  }

  public void ToggleMute()
  {
    // Unlike ConfigWindow.ToggleMute, this does not write the flag to SaveData.
    Const.mute = !Const.mute;
    if(Const.mute) {
      SoundManager.Instance.volume.Mute = true;
      SoundManager.Instance.Pause(true);
      VolumeIcon.sprite = IconList[1];
    } else {
      SoundManager.Instance.volume.Mute = false;
      SoundManager.Instance.Pause(false);
      VolumeIcon.sprite = IconList[0];
    }
  }
}
