/*
 * Drives a rolling ball scene. Each frame, a mouse click, auto mode or the end state spins the
 * Rigidbody2D; otherwise the spin decays. The ball's horizontal velocity then rotates the ground
 * and town layers and adds to a per-second speed total. When that total passes the next row's
 * threshold in levelDataLines, the level rises and SetLevel tweens the camera and resizes the sky.
 * Setup must run before LateUpdate does anything, because it sets isInit and fetches the
 * Rigidbody2D; the level is mirrored into Const.level for other components.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour
{
  public GameObject TownFront;
  public GameObject TownBack;
  public GameObject Clouds;
  public GameObject Ground;
  public GameObject Magnet;
  public GameObject Sky;
  public GameObject EndingButton;
  public Text SpeedLabel;
  public Text PandaLabel;
  public Text NextLabel;
  public Text NextSpeedLabel;
  public Image UIBack;

  private Rigidbody2D rigid;
  private Vector3 originPos;
  private GameObject objects;
  private float keyTime;
  private bool moveFlag;
  private int level;
  private float nextSpeed;
  private float nowScale;
  private int pandaCount;
  private int clickCount;
  private float speedTime;
  private float nowSpeed;
  private float maxSpeed;
  private float maxVelocity = 2f;
  private bool endFlag;
  /// <summary>
  /// Each row is comma separated. SetLevel reads column 0 as the speed needed to reach that row,
  /// columns 3 and 4 as the camera's orthographic size and Y, and columns 5 and 6 as the sky's
  /// scale and Y. Rows are picked by Const.level, which stays within 0 to 15.
  /// </summary>
  private string[] levelDataLines = new string[]{
    "0,せいしじょうたい,せいしじょうたい,2,-2.25,1,0,0.9,-2.7",
    "0.18,びょうそく5cm,ふかきものども,2,-2.25,1,0,1,-2.7",
    "6,シニアカー,チョー・チョーじん,2.2,-2,1,0,0.9,-2.7",
    "19,セグウェイ,シャンタクどり,2.5,-1.8,1,0,0.9,-2.4",
    "30,げんつき,ミ＝ゴ,2.8,-1.6,1,0,0.9,-2.2",
    "44,ウサイン・ボルト,ショゴス,3,-1.4,1.2,1,0.7,-0.5,0.9,-1.8",
    "70,ダチョウ,ティンダロスのりょうけん,3.2,-1.2,1.5,2,0.9,-1.6",
    "110,チーター,イスのいだいなるしゅぞく,3.5,-0.9,2,3,0.9,-1.3",
    "140,ターボばあちゃん,ツァトゥグァ,3.8,-0.7,3,4,0.9,-1",
    "285,しんかんせん,ダゴン,4,-0.5,3.5,4.8,0.85,-0.5",
    "331,インディアンごう,シュブ＝ニグラス,4.4,-0.3,3.7,4.5,0.8,0",
    "390,ハヤブサ,ヨグ＝ソトース,5,0,4,6,0.8,1",
    "581,リニアモーターカー,めいじょうしがたきもの,6,0.8,5,7,0.8,1.2",
    "800,ジャンボジェット,ニャルラトテップ,8,1.4,8,8,0.8,1.3",
    "1224,おと,アザトース,10,1.6,9,9,0.8,1.5",
    "1674.4,ちきゅう,クトゥルフ,10,1.8,9,9,0.8,1.7",
    "1674.4,ちきゅう,クトゥルフ,12,2.4,9,9,0.8,2"
  };
  public bool isInit = false;
  // ボール操作用
  private bool isTap;
  /// <summary>
  /// This timer runs all the time and resets every second, so a click keeps isTap set only until
  /// the next one-second boundary.
  /// </summary>
  private float tapInterval = 0f;
  private string nextNameStr;

  private float frameCount = 0;
  private float elapsedTime = 0;
  private System.Double frameRate;
  /// <summary>
  /// Spin multiplier chosen once from the measured frame rate; 0 means no adjustment, which is what
  /// rates above 36 leave.
  /// </summary>
  private float speedAdjust = 0;
  private bool frameRateFlag = false;

  void Start()
  {
    // Cached once, because LateUpdate pins the ball's x back to this value every frame.
    originPos = this.transform.position;
    objects = this.transform.FindInChildren("Objects");
    nowScale = Magnet.transform.localScale.x;
  }

  void LateUpdate()
  {
    if (Const.isFinish || !isInit) return;
    // 画面フレームレートチェック
    if (!frameRateFlag)
    {
      frameCount++;
      elapsedTime += Time.deltaTime;
      // Measurement ends after more than ten seconds of initialized, unfinished frames. For
      // example, 200 frames in 10.05 s gives 19.9, so speedAdjust becomes 1.3.
      if (elapsedTime > 10 && !frameRateFlag)
      {
        frameRate = System.Math.Round((frameCount / elapsedTime), 1,
                        System.MidpointRounding.AwayFromZero);
        frameRateFlag = true;
        if (frameRate < 12)
        {
          speedAdjust = 1.6f;
        }
        else if (frameRate <= 24)
        {
          speedAdjust = 1.3f;
        }
        else if (frameRate <= 36)
        {
          speedAdjust = 1.1f;
        }
      }
    }
    // クリック無効
    tapInterval += Time.deltaTime;
    if (tapInterval > 1.0f)
    {
      isTap = false;
      tapInterval = 0f;
    }
    if (!isTap && Input.GetMouseButtonDown(0))
    {
      isTap = true;
    }
    // While driven, spin is set rather than added to, so the ball turns at a fixed -200 degrees
    // per second, or -260 with speedAdjust 1.3.
    if (isTap || Const.isEnd || Const.isAuto)
    {
      if (!Const.itemEmitter.isEnable) Const.itemEmitter.isEnable = true;
      this.rigid.angularVelocity = -200;
      if (speedAdjust > 1)
      {
        this.rigid.angularVelocity = -200 * speedAdjust;
      }
    }
    else
    {
      // Otherwise spin decays toward zero by 50 degrees per second each second. From -200 it takes
      // about 3.9 s before the below-5 snap sets it to exactly 0.
      float power = rigid.angularVelocity;
      float small = rigid.angularVelocity > 0f ? -50 : 50;
      rigid.angularVelocity = power + small * Time.deltaTime;
      if (Mathf.Abs(rigid.angularVelocity) < 5) rigid.angularVelocity = 0;
      if (Const.itemEmitter.isEnable) Const.itemEmitter.isEnable = false;
    }
    // Only y follows physics; x returns to the starting column and z is forced to 0.
    transform.position = new Vector3(originPos.x, transform.position.y, 0);
    // 転がり攻撃
    var spd = this.rigid.velocity.x * this.rigid.velocity.x * 0.01f;
    if (this.rigid.velocity.x > 0f)
    {
      this.Ground.transform.Rotate(new Vector3(0f, 0f, spd * 2));
      this.TownFront.transform.Rotate(new Vector3(0f, 0f, spd));
      this.TownBack.transform.Rotate(new Vector3(0f, 0f, spd * 0.1f));
    }
    else
    {
      // Any non-positive x velocity clears the whole velocity vector, so the ball never drifts
      // left.
      this.rigid.velocity = Vector2.zero;
    }
    this.nowSpeed += spd * 7;
    // レベルアップ
    if (this.nowSpeed > maxSpeed)
    {
      // At most one level is gained per frame, and the cap of 15 keeps SetLevel's row index in
      // range.
      if (this.nowSpeed > this.nextSpeed && this.level < 15)
      {
        this.level += 1;
        Const.level = this.level;
        if (this.level > 0)
        {
          SetLevel();
        }
      }
      float allCleared = 1664.4f;
      // In the editor or a debug build the threshold drops to 0, so the ending button fades in as
      // soon as this block runs; endFlag stops it from fading in again.
      if (Application.platform == RuntimePlatform.WindowsEditor || Debug.isDebugBuild)
      {
        allCleared = 0;
      }
      if (!this.endFlag && this.nowSpeed > allCleared)
      {
        this.endFlag = true;
        this.EndingButton.SetActive(true);
        this.EndingButton.Fade(0f, 0f, true);
        this.EndingButton.Fade(1f, 1f, true);
      }
    }
    // 速度表示
    this.speedTime += Time.deltaTime;
    // nowSpeed is a one-second sum of per-frame increments, so the label shows that sum and the
    // total then starts over.
    if (this.speedTime > 1.0f)
    {
      SpeedLabel.text = this.nowSpeed.ToString("F1") + " km";
      this.speedTime = 0f;
      this.nowSpeed = 0f;
    }
    // スペースキーで浮かせる
    if (Input.GetKeyDown(KeyCode.Space))
    {
      // Each child carrying an Item gets its own Rigidbody2D here.
      foreach (Transform child in this.transform)
      {
        if (child.gameObject.HasComponent<Item>())
        {
          child.gameObject.AddComponent<Rigidbody2D>();
        }
      }
    }
    // パンダキャッチ
    this.Magnet.transform.position = this.transform.position;
    if (Input.GetMouseButtonDown(0))
    {
      clickCount++;
    }
  }

  public void Setup()
  {
    // Must run before LateUpdate can act, since it sets isInit and rigid, which LateUpdate
    // dereferences. It also loads row 0 before the ending button is hidden.
    isInit = true;
    this.rigid = GetComponent<Rigidbody2D>();
    this.rigid.angularVelocity = 1.0f;
    Const.level = 0;
    SetLevel();
    Const.EndingButton = EndingButton;
    this.EndingButton.SetActive(false);
    SetCountLabel();
  }

  public void SetCountLabel()
  {
    // One child is left out of the count. The suffix depends on Const.isAnother, and any language
    // other than "jp", including "jpkn", shows the bare number.
    pandaCount = transform.childCount - 1; //playerを除いて
    var isGL = Const.isAnother;
    var jpStr = isGL ? " にん" : " とう";
    if (Const.lang != "jp") jpStr = string.Empty;
    this.PandaLabel.text = pandaCount.ToString() + jpStr;
  }

  public void AddItem(GameObject item)
  {
    item.transform.SetParent(transform);
    gameObject.layer = gameObject.layer;
  }

  public void SetLevel()
  {
    var index = Const.level;
    string[] charas = levelDataLines[index].Split(',');
    var orthoSize = charas[3].AsFloat();
    var camY = charas[4].AsFloat();
    // Camera moves are DOTween tweens lasting 2.5 s, so a new level eases in rather than jumping.
    Const.MainCamera.DOOrthoSize(orthoSize, 2.5f);
    Const.MainCamera.transform.DOMoveY(camY, 2.5f);
    var skyscale = charas[5].AsFloat();
    var skyY = charas[6].AsFloat();
    this.Sky.transform.localScale = new Vector3(skyscale, skyscale, 0);
    this.Sky.transform.localPosition = new Vector3(0, skyY, 0);
    var radius = charas[7].AsFloat();
    var scale = charas[8].AsFloat();
    // For levels below 15, the following row's column 0 becomes nextSpeed. At level 2 this reads
    // 19 from row 3 and asks TextData for "Speed3", or "Speed3B" when Const.isAnother is set.
    if (index < 15)
    {
      var nextIndex = index + 1;
      string lineText = levelDataLines[nextIndex];
      string[] nextcharas = lineText.Split(',');
      this.nextSpeed = nextcharas[0].AsFloat();
      nextNameStr = "Speed" + nextIndex.ToString();
      if (Const.isAnother) nextNameStr += "B";
      SetSpeedLabel();
    }
  }

  public void SetSpeedLabel()
  {
    // Does nothing until SetLevel has set a next name; it also refreshes the count label.
    if (nextNameStr == null) return;
    this.NextLabel.text = TextData.Instance.GetText(nextNameStr);
    this.NextSpeedLabel.text = nextSpeed.ToString() + " km";
    SetCountLabel();
  }
}
