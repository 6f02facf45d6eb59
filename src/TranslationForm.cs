using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TranslationForm : MonoBehaviour
{
  [SerializeField]
  public Dropdown LanguageSelect;

  [SerializeField]
  public Text TextDisp;

  [SerializeField]
  public GameObject TextContent;

  [SerializeField]
  public InputField InputText;

  [SerializeField]
  public InputField InputName;

  [SerializeField]
  public GameObject Policy;

  [SerializeField]
  public GameObject Text_Jp;

  [SerializeField]
  public GameObject Text_En;

  private List<AdvancedInputFieldPlugin.AdvancedInputField> textFieldList = new List<AdvancedInputFieldPlugin.AdvancedInputField>();

  private List<string> textList = new List<string>();

  private Dictionary<string, string> newTexts = new Dictionary<string, string>();

  public InputField currentInputField;

  private List<string> LanguageCodeList = new List<string>();

  private List<string> LanguageNameList = new List<string>();

  [SerializeField]
  public GameObject SceneSelectContent;

  [SerializeField]
  public GameObject SceneItemButton;

  private int sceneNum;

  private List<string> SceneCodeList = new List<string>();

  private List<string> SceneNameList = new List<string>();

  private Dictionary<string, string[]> SceneTextDic = new Dictionary<string, string[]>();

  [SerializeField]
  public GameObject ScrollContent;

  [SerializeField]
  public GameObject TextRow;

  private bool isOpen;

  private string lang;

  /// <summary>
  /// Each entry's position must match the entry at the same index of TextIDList, because SceneInit
  /// pairs them by counting.
  /// </summary>
  private string[] SceneList = new string[17]
  {
    "Title",
    "Game",
    "Para",
    "Splash",
    "Op",
    "Ed",
    "Gal",
    "Shop",
    "Title_B",
    "UI_B",
    "Para_B",
    "Op_B",
    "Ed_B",
    "Dialog",
    "Trans",
    "Store",
    "Etc"
  };

  /// <summary>
  /// Per-scene text IDs, in the same order as SceneList. Adding a scene means adding an entry to
  /// both arrays at the same index.
  /// </summary>
  private string[][] TextIDList = {
    new string[7]
    {
      "Title",
      "TapToStart",
      "Author",
      "PrivacyPolicy",
      "ConfigCheckText",
      "ConfigDownloadText",
      "ConfigMute"
    },
    new string[8]
    {
      "UIPanda",
      "UIFamilyPlan",
      "UISpeed",
      "UINext",
      "UIMuteNotify",
      "UIAutoNotify",
      "UIEndingButton",
      "UIAutoIndicator"
    },
    new string[22]
    {
      "Family1",
      "Family2",
      "Family3",
      "Family4",
      "Family5",
      "Family6",
      "Family7",
      "Speed1",
      "Speed2",
      "Speed3",
      "Speed4",
      "Speed5",
      "Speed6",
      "Speed7",
      "Speed8",
      "Speed9",
      "Speed10",
      "Speed11",
      "Speed12",
      "Speed13",
      "Speed14",
      "Speed15"
    },
    new string[3]
    {
      "Splash",
      "Splash2",
      "Splash3"
    },
    new string[4]
    {
      "OpeningStory",
      "Tutorial",
      "TutorialTap",
      "TutorialMusic"
    },
    new string[6]
    {
      "Ending",
      "Ending2",
      "EndingLogo",
      "EndingCredit",
      "CMCredit",
      "CMText"
    },
    new string[11]
    {
      "GalStoryName",
      "OpeningGal",
      "EndingGal1",
      "EndingGal2",
      "EndingGal3",
      "EndingGal4",
      "EndingGal5",
      "EndingGal6",
      "EndingGal7",
      "EndingGal8",
      "EndingGal9"
    },
    new string[17]
    {
      "ShopText",
      "ShopText2",
      "ShopText3",
      "AdButton",
      "AdText",
      "PurchaseText",
      "PurchaseText2",
      "PurchaseText3",
      "RestoreButton",
      "TVOff",
      "ShopBottom",
      "Purchased",
      "ReturnButton",
      "ThanksMessage",
      "ThanksText",
      "ThanksText2",
      "AnotherButton"
    },
    new string[4]
    {
      "AnotherStoryName",
      "TitleB",
      "TapToStartB",
      "DeepOne"
    },
    new string[8]
    {
      "UIPanda",
      "UIFamilyPlan",
      "UISpeed",
      "UINext",
      "UIMuteNotify",
      "UIAutoNotify",
      "UIEndingButton",
      "UIAutoIndicator"
    },
    new string[15]
    {
      "Speed1B",
      "Speed2B",
      "Speed3B",
      "Speed4B",
      "Speed5B",
      "Speed6B",
      "Speed7B",
      "Speed8B",
      "Speed9B",
      "Speed10B",
      "Speed11B",
      "Speed12B",
      "Speed13B",
      "Speed14B",
      "Speed15B"
    },
    new string[4]
    {
      "OpeningStoryB",
      "TutorialB",
      "TutorialTapB",
      "TutorialMusicB"
    },
    new string[4]
    {
      "EndingB",
      "Ending2B",
      "EndingLogoB",
      "EndingBText"
    },
    new string[17]
    {
      "DialogLock",
      "DialogShopLock",
      "DialogShopAdd",
      "DialogRestoreStart",
      "DialogRestoreDone",
      "DialogRestoreFailed",
      "DialogAdFailed",
      "DialogSubmitText",
      "DialogCheckText",
      "DialogDownloadText",
      "DialogSelectCheckText",
      "DialogSelectDownload",
      "DialogReloadText",
      "DialogTimeout",
      "DialogQuit",
      "ShareText",
      "ShareString"
    },
    new string[15]
    {
      "LanguageName",
      "TranslationTitle",
      "TranslationText",
      "TranslationThanks",
      "Panda",
      "TranslationHelp",
      "TranslationFormButton",
      "TranslationReloadButton",
      "FormMessage",
      "FormName",
      "FormNameNotice",
      "FormNamePlaceholder",
      "FormSendButton",
      "FormCloseButton",
      "FormMailText"
    },
    new string[3]
    {
      "StoreText",
      "StoreMain",
      "StoreSub"
    },
    new string[1]
    {
      "Etc"
    }
};

  private void Awake()
  {
    Setup();
  }

  private void Update()
  {
  }

  public void Setup()
  {
    Debug.Log("TranslationForm enable");
    // Sets the screen effect to zero while the form is open, as OpenWindow does again. CloseWindow
    // restores it to 0.01.
    GameManager.Instance.oldScreen.staticMagnetude = 0;
    sceneNum = 0;
    if (Const.lang == null)
    {
      GameManager.Instance.Load();
    }
    lang = Const.lang;
    LanguageInit();
    SceneInit();
    // Index 0 is "Title", which SceneInit never locks, so its key is always in SceneTextDic.
    TextInit(SceneList[sceneNum]);
    if (SaveData.GetString("TextName", string.Empty) != string.Empty)
    {
      InputName.text = SaveData.GetString("TextName", string.Empty);
    }
    Policy.SetActive(false);
    if (Const.lang == "jp")
    {
      Text_Jp.SetActive(true);
      Text_En.SetActive(false);
    }
    else
    {
      Text_Jp.SetActive(false);
      Text_En.SetActive(true);
    }
  }

  public void SetLanguage()
  {
    int value = LanguageSelect.value;
    Debug.Log("SetLanguage called : " + LanguageCodeList[value] + ", " + LanguageNameList[value]);
    lang = LanguageCodeList[value];
    // Edits belong to one language, so pending edits are dropped when the language changes.
    newTexts.Clear();
    SceneInit();
    TextInit(SceneList[sceneNum]);
  }

  private void LanguageInit()
  {
    Debug.Log("LanguageInit called");
    LanguageSelect.ClearOptions();
    List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
    LanguageCodeList.Clear();
    LanguageNameList.Clear();
    int num = 0;
    var langCode = Const.langCode;
    foreach (string text in langCode)
    {
			// "jpkn" is left out of the list. From here on, num counts only the listed languages,
			// so dropdown indices line up with LanguageCodeList and LanguageNameList.
			if (text == "jpkn") continue;
			if (text == Const.lang)
      {
        LanguageSelect.value = num;
      }
      string text2;
      // A language's own name is shown only inside the jp family or the kr family. Every other
      // pairing uses the English name.
      if ((Const.lang.StartsWith("jp") && text.StartsWith("jp")) || (Const.lang.StartsWith("kr") && text.StartsWith("kr")))
      {
        text2 = TextData.Instance.GetText("LanguageName", text);
      }
      else
      {
        text2 = TextData.Instance.GetText("LanguageNameEn", text);
      }
      LanguageCodeList.Add(text);
      LanguageNameList.Add(text2);
      Dropdown.OptionData optionData = new Dropdown.OptionData();
      optionData.text = text2;
      list.Add(optionData);
      num++;
    }
    LanguageSelect.AddOptions(list);
  }

  private void ChangeFont(Transform transform)
  {
    Font font;
  }

  private void SceneInit()
  {
    Debug.Log("SceneInit called");
    SceneSelectContent.transform.Clear();
    SceneNameList.Clear();
    SceneCodeList.Clear();
    SceneTextDic.Clear();
    int num = 0;
    float num2 = 0f;
    Font font = TextData.Instance.GetFont(lang);
    string[] sceneList = SceneList;
    foreach (string text in sceneList)
    {
      bool flag = false;
      // Locked scenes still advance num, so later scenes keep their TextIDList index.
      if (!SaveData.GetBool("clear"))
      {
        if (text == "Ed" || text == "Shop")
        {
          flag = true;
        }
      }
      if (!SaveData.GetBool("clearAnother") && text.EndsWith("_B"))
      {
        flag = true;
      }
      if (!SaveData.GetBool("clearGal") && text == "Gal")
      {
        flag = true;
      }
      if (flag)
      {
        num++;
        continue;
      }
      // Only unlocked scenes are added to the dictionary. The button's num stays an index into
      // SceneList.
      SceneTextDic.Add(text, TextIDList[num]);
      string text2 = ((text == "Gal") ? "GalStoryName" : ("Scene" + text));
      string text3 = TextData.Instance.GetText(text2, lang);
      SceneCodeList.Add(text);
      SceneNameList.Add(text3);
      UIButton itemButton = Instantiate(SceneItemButton).GetComponent<UIButton>();
      itemButton.gameObject.SetActive(true);
      itemButton.transform.SetParent(SceneSelectContent.transform, worldPositionStays: false);
      itemButton.num = num;
      itemButton.id = text;
      itemButton.SetLabel(text3, font);
      GameObject gameObject = itemButton.transform.Find("Text").gameObject;
      itemButton.GetComponent<SceneItemButton>().isRtl = false;
      if (Const.isRtl(lang))
      {
        gameObject.AddComponent<RotateText>();
        gameObject.GetComponent<RotateText>().isReverse = true;
        itemButton.GetComponent<SceneItemButton>().isRtl = true;
      }
      else if (gameObject.GetComponent<RotateText>() != null)
      {
        gameObject.GetComponent<RotateText>().isReverse = false;
      }
      itemButton.onClick.AddListener(delegate
      {
        SelectScene(itemButton);
      });
      // Content height is the sum of the button heights plus a 2-unit gap per button.
      num2 += itemButton.GetComponent<RectTransform>().sizeDelta.y + 2f;
      num++;
    }
    SceneSelectContent.SetHeight(num2);
    SetScene();
  }

  /// <summary>
  /// Edits are keyed by text ID. A row that is restored to its original text is removed, so only
  /// real changes are sent.
  /// </summary>
  public void SetText(TranslationItem item, bool isRemove = false)
  {
    if (isRemove)
    {
      if (newTexts.ContainsKey(item.id))
      {
        newTexts.Remove(item.id);
      }
    }
    else
    {
      newTexts[item.id] = item.text;
    }
  }

  private void SelectScene(UIButton btn = null)
  {
    // Buttons are wired with a non-null argument in SceneInit, so btn is not null here.
    Debug.Log("SelectScene called : " + btn.id);
    sceneNum = btn.num;
    SetScene();
  }

  private void SetScene()
  {
    Debug.Log("SetScene called");
    foreach (Transform item in SceneSelectContent.transform)
    {
      UIButton component = item.GetComponent<UIButton>();
      if (component != null)
      {
        bool is_enable = component.num == sceneNum;
        component.GetComponent<SceneItemButton>().Checked(is_enable);
      }
    }
    TextInit(SceneList[sceneNum]);
  }

  private void TextInit(string sceneCode)
  {
    // textList holds the original texts. newTexts only changes what is displayed.
    string[] array = SceneTextDic[sceneCode];
    textList.Clear();
    ScrollContent.transform.Clear();
    List<GameObject> list = new List<GameObject>();
    float num = 0f;
    Font font = TextData.Instance.GetFont(lang);
    string[] array2 = array;
    foreach (string text in array2)
    {
      string text2 = TextData.Instance.GetText(text, lang);
      if (text == "Etc")
      {
        text2 = string.Empty;
      }
      string text3 = text2;
      // An empty edit falls back to the original text.
      if (newTexts.ContainsKey(text) && newTexts[text].Length > 0)
      {
        text3 = newTexts[text];
      }
      textList.Add(text2);
      GameObject gameObject = Instantiate(TextRow);
      gameObject.transform.SetParent(ScrollContent.transform, worldPositionStays: false);
      gameObject.SetActive(true);
      // Originals shorter than 30 characters get a narrow 320-wide row.
      if (text2.Length < 30)
      {
        gameObject.SetWidth(320f);
      }
      TextRow component = gameObject.GetComponent<TextRow>();
      component.SetText(text3);
      component.SetFont(font);
      component.AdjustHeight();
      // "Etc" is a free-form contact row. It starts blank, shows a placeholder, and has a fixed
      // 432x240 size.
      if (text == "Etc")
      {
        component.SetText(TextData.Instance.GetText("FormContactPlaceholder", Const.lang), isPlaceHolder: true);
        gameObject.SetWidth(432f);
        gameObject.SetHeight(240f);
      }
      TranslationItem component2 = gameObject.GetComponent<TranslationItem>();
      component2.TranslationForm = this;
      component2.id = text;
      component2.textPre = text2;
      component2.SetText(text3);
      // In right-to-left languages rows are mirrored, except the row whose original text is that
      // literal. Reused rows are reset when not mirrored.
      if (Const.isRtl(lang) && text2 != "Zalviza Kaigi")
      {
        if (gameObject.GetComponent<RotateText>() == null)
        {
          gameObject.gameObject.AddComponent<RotateText>();
        }
        gameObject.GetComponent<RotateText>().enabled = true;
        gameObject.GetComponent<RotateText>().isReverse = true;
      }
      else if (gameObject.GetComponent<RotateText>() != null)
      {
        gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        gameObject.GetComponent<RotateText>().enabled = false;
      }
      // Each row adds its height plus 12. The extra 64 below is bottom padding.
      num += gameObject.GetSize().y + 12f;
    }
		 // Scroll back to the top for the newly built list.
		 ScrollContent.SetUIPosY(0);
    ScrollContent.SetHeight(num + 64f);
  }

  public void OpenEmail()
  {
    Debug.Log("OpenEmail called");
    Application.OpenURL("mailto:contact@studio.example?subject=contact%20panda");
  }

  public void SubmitText()
  {
    Debug.Log("SubmitText called");
    if (newTexts.Count == 0)
    {
      GameManager.Instance.ShowDialog("DialogTextNone");
      return;
    }
    if (Application.internetReachability == NetworkReachability.NotReachable)
    {
      GameManager.Instance.ShowDialog("DialogNetworkFailed");
      return;
    }
    string text = string.Empty;
    foreach (string key in newTexts.Keys)
    {
      // Line breaks become "#n" so that each edit stays on one "id : text" line of the submitted
      // text.
      string arg = newTexts[key].RegReplace("\n", "#n");
      string text2 = text;
      text = text2 + key + " : " + arg + "\n";
    }
    NCMB.NCMBObject nCMBObject = new NCMB.NCMBObject("Translation");
    // The language name is read by dropdown index, which matches LanguageNameList because of how
    // LanguageInit builds both.
    nCMBObject["Language"] = LanguageNameList[LanguageSelect.value];
    nCMBObject["LanguageCode"] = lang;
    nCMBObject["Text"] = text;
    nCMBObject["Name"] = InputName.text;
    // The save is not awaited. The thanks dialog is shown whatever the result.
    nCMBObject.SaveAsync();
    // The name is stored only when it is non-empty and changed. An empty name clears the stored
    // one.
    if (InputName.text.Length > 0 && InputName.text != SaveData.GetString("TextName", string.Empty))
    {
      SaveData.SetString("TextName", InputName.text);
      SaveData.Save();
    }
    else if (InputName.text.Length == 0)
    {
      SaveData.Remove("TextName");
      SaveData.Save();
    }
    GameManager.Instance.ShowDialog("DialogSubmitText");
  }

  public void OnClick()
  {
    Debug.Log("OnClick called");
  }

  public void CheckText()
  {
    Debug.Log("CheckText called");
  }

  public void ToggleWindow()
  {
    if (isOpen)
    {
      CloseWindow();
    }
    else
    {
      OpenWindow();
    }
  }

  public void OpenWindow()
  {
    isOpen = true;
    GameManager.Instance.oldScreen.staticMagnetude = 0;
    gameObject.SetActive(true);
    gameObject.Fade(1f, 1f);
    GetComponent<Localizer>().Localize(Const.lang);
    // Resync the dropdown with the game language, then rebuild. This drops any previous edits.
    LanguageSelect.value = LanguageCodeList.IndexOf(Const.lang);
    SetLanguage();
    LanguageSelector.Instance.CloseWindow();
  }

  public void CloseWindow()
  {
    isOpen = false;
    GameManager.Instance.oldScreen.staticMagnetude = 0.01f;
    gameObject.Fade(0f, 0.5f);
    // Deactivation waits the 0.5 s the fade takes, so the fade-out stays visible; a window opened
    // again meanwhile stays.
    Invoker.InvokeDelayed(delegate
    {
      if (!isOpen) gameObject.SetActive(false);
    }, 0.5f);
  }

  public void PrivacyPolicy(bool isEnable)
  {
    float num = ((!isEnable) ? 0 : 1);
    // The panel is activated in both cases so that fading out is visible. It stays active
    // afterwards.
    Policy.SetActive(true);
    Policy.Fade(num, 1f);
  }

  public void SetCurrentInputField(InputField field)
  {
    currentInputField = field;
    Debug.Log("name : " + currentInputField.name);
  }
}
