/*
 * Holds game-wide state as static fields that scenes and components read and write directly, such
 * as the current level, mode flags, language code and shared object references. langCode fixes the
 * column order TextData uses when reading localized text, and isRtl tells which codes are right to
 * left. The component itself only keeps its GameObject alive across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class Const : MonoBehaviour
{
  public enum Mode
  {
    /// <summary>
    /// Story is the default value of mode.
    /// </summary>
    Story = 0,
    BallGame = 1
  }

  public static GameObject prefabStock;
  public static GameObject trash;
  public static GameObject targetSight;
  public static Player player;
  public static GameObject emitter;
  public static GameObject enemies;
  public static GameObject stageObjects;
  public static GameObject fellow;
  public static bool disableDamage;
  public static GameObject ball;
  public static GameObject earth;
  public static GameObject EndingButton;
  /// <summary>
  /// Mirrors Ball.level so other components can read the current stage.
  /// </summary>
  public static int level;
  public static Camera MainCamera;
  public static ItemEmitter itemEmitter;

  public static bool isSplash = false;
  public static bool isEnd = false;
  public static bool isFinish = false;
  public static int pandaCount = 0;
  public static int pandaLimit = 0;
  public static bool gameStart = false;
  public static bool isAnother = false;
  public static bool isGal = false;
  public static bool mute = false;
  public static bool isAuto = false;
  public static bool skipSplash = false;
  public static bool isStarted = false;
  public static bool isStartup = false;
  public static bool checkText = false;
  public static bool textDownload = false;
  public static float checkTime = -1f;
  public static int textVersion = 2;
  public static Mode mode = Mode.Story;
  /// <summary>
  /// Starts empty, which has no table in TextData, so GetText returns empty strings until this is
  /// set to one of langCode.
  /// </summary>
  public static string lang = string.Empty;
  /// <summary>
  /// Order matters here: TextData maps CSV column i to langCode[i - 1] and stops after "zu".
  /// </summary>
  public static List<string> langCode = new List<string>() { "jp", "jpkn", "kr", "en", "cn", "tw", "af", "sq", "am", "ar", "hy", "az", "eu", "be", "bn", "bs", "bg", "km", "ca", "ceb", "ny", "co", "hr", "cs", "da", "nl", "eo", "et", "fi", "fr", "fy", "gd", "gl", "ka", "de", "el", "gu", "ht", "ha", "haw", "iw", "hi", "hmn", "hu", "is", "ig", "id", "ga", "it", "jw", "kn", "kk", "ku", "ky", "lo", "la", "lv", "lt", "lb", "mk", "mg", "ms", "ml", "mt", "mi", "mr", "mn", "my", "ne", "no", "ps", "fa", "pl", "pt", "pa", "ro", "ru", "sm", "sr", "sn", "sd", "si", "sk", "sl", "so", "st", "es", "su", "sw", "sv", "tl", "tg", "ta", "te", "th", "tr", "uk", "ur", "uz", "vi", "cy", "xh", "yi", "yo", "zu" };
  public static string langRtl = "ar,iw,ps,fa,sd,ur,yi";
  public static List<Localizer> localizerList = new List<Localizer>();

  /// <summary>
  /// Matches the same seven codes listed in langRtl; any other code, including null, gives false.
  /// </summary>
  public static bool isRtl(string code)
  {
    var isRtl = false;
    switch (code)
    {
      case "ar":
      case "iw":
      case "ps":
      case "fa":
      case "sd":
      case "ur":
      case "yi":
        isRtl = true;
        break;
      default:
        isRtl = false;
        break;
    }
    return isRtl;
  }

  public void Start()
  {
    // Keeps this component's GameObject across scene changes.
    DontDestroyOnLoad(this);
  }
}
