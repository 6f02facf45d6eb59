/*
 * Runs the ending screen. Setup must come first: it finds the Back child that ShakeBack uses,
 * hides every text and the logo, and localizes to Const.lang. The other show and fade methods are
 * then called one step at a time to reveal texts, slide the image in and pick the logo text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using EasyMobile;

public class Ending : MonoBehaviour
{
  public List<GameObject> textList;
  public GameObject CthImage;
  public GameObject BlackImage;
  public GameObject EndingLogo;
  public GameObject EndingLogoText;
  public GameObject EndingLogoTextSub;
  public GameObject EndingLogoTextEn;
  private GameObject back;
  private int textNum = 0;
  // Use this for initialization
  void Start () {
  
  }
  
  // Update is called once per frame
  void Update ()
  {
  }

  public void FadeText(int num, float duration)
  {
    textList[num].Fade(0f, duration);
  }

  public void ShowText(int num, float duration)
  {
    textList[num].Fade(1f, duration);
  }

  public void Setup()
  {
    back = transform.FindInChildren("Back");
    if(Const.isAnother) {
      // In the other mode the image starts from a different position, which ShowCt then slides to
      // (28, -27) over six seconds.
      CthImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(134, -240);
      Debug.Log("cthimage : " + CthImage.GetComponent<RectTransform>().anchoredPosition);
    }
    foreach (GameObject text in textList) {
      text.SetActive(true);
      text.Fade(0);
    }
    BlackImage.Fade(0);
    BlackImage.SetActive(Const.isGal);
    EndingLogo.SetActive(true);
    EndingLogo.Fade(0);
    Localizer local = GetComponent<Localizer>();
    local.enabled = true;
    local.Localize(Const.lang);
    if(Const.isGal) {
      // Texts 6, 8 and 10 take the font sizes of 5, 7 and 9, so textList needs at least 11
      // entries.
      textList[6].GetComponent<Text>().fontSize = textList[5].GetComponent<Text>().fontSize;
      textList[8].GetComponent<Text>().fontSize = textList[7].GetComponent<Text>().fontSize;
      textList[10].GetComponent<Text>().fontSize = textList[9].GetComponent<Text>().fontSize;
    }
  }

  public void ShowCt()
  {
    CthImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(28, -27), 6f);
    ShakeBack();
  }

  public void ShakeBack()
  {
    // Loops are set to -1, so the background shakes until the tween is killed.
    back.GetComponent<RectTransform>().DOShakeAnchorPos(3f, 10, 10, 90, false, true).SetLoops(-1);
  }

  public void EndingLogoDisp()
  {
    if(!Const.isAnother) return;
    // Japanese shows the main and sub logo texts; any other language shows only the English one.
    bool isJp = Const.lang == "jp";
    EndingLogoText.SetActive(isJp);
    EndingLogoTextSub.SetActive(isJp);
    EndingLogoTextEn.SetActive(!isJp);
  }
}
