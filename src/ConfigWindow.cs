/*
 * Drives a settings window. Setup shows the mute, check and download flags from Const and the text
 * versions. ToggleButton flips the setting named by a string key and refreshes its switch.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EasyMobile;

public class ConfigWindow : MonoBehaviour
{
  public ToggleSwitch MuteSwitch;
  public ToggleSwitch CheckSwitch;
  public ToggleSwitch DownloadSwitch;
  public Title Title;
  public Text VersionInfo;

  // Use this for initialization
  void Start ()
  {
  }
  
  // Update is called once per frame
  void Update ()
  {
  }

  public void Setup()
  {
    MuteSwitch.Set(Const.mute);
    CheckSwitch.Set(Const.checkText);
    DownloadSwitch.Set(Const.textDownload);
    string current = Const.textVersion.ToString();
    // Shows 0 when no latest version has been saved.
    string latest = SaveData.GetInt("latestText", 0).ToString();
    VersionInfo.text = "text ver. " + current + "\n" + "latest ver. " + latest;
  }

  public void ToggleButton(string target)
  {
    switch(target) {
      case "mute" :
        ToggleMute();
        MuteSwitch.Set(Const.mute);
        break;
      case "check" :
        Const.checkText = !Const.checkText;
        CheckSwitch.Set(Const.checkText);
        break;
      case "download":
        Const.textDownload = !Const.textDownload;
        DownloadSwitch.Set(Const.textDownload);
        break;
      // An unknown key changes nothing.
      default:
        return;
    }
  }


  public void ToggleMute()
  {
    Const.mute = !Const.mute;
    if(Const.mute) {
      SoundManager.Instance.volume.Mute = true;
      SoundManager.Instance.Pause(true);
    } else {
      SoundManager.Instance.volume.Mute = false;
      SoundManager.Instance.Pause(false);
    }
    // Only mute is saved here; the check and download flags change only in Const.
    SaveData.SetBool("mute", Const.mute);
  }
}
