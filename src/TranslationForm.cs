/*
 * Runs the in-game translation form: the player picks a target language and a scene, sees that
 * scene's texts as editable rows, and submits changed texts to a backend object. Setup fills the
 * language dropdown, builds buttons for unlocked scenes and shows the first scene's texts;
 * SetLanguage and SelectScene rebuild the rows through SetScene and TextInit. Edits from
 * TranslationItem rows collect in newTexts by text ID and are dropped on a language change.
 * OpenWindow and CloseWindow fade the form in and out.
 */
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

  /// <summary>
  /// Originals of the rows currently shown, rebuilt by TextInit.
  /// </summary>
  private List<string> textList = new List<string>();

  /// <summary>
  /// Edited texts keyed by text ID; an ID is present only while its row differs from the original,
  /// because TranslationItem removes unchanged ones. SubmitText sends these and SetLanguage clears
  /// them.
  /// </summary>
  private Dictionary<string, string> newTexts = new Dictionary<string, string>();

  public InputField currentInputField;

  /// <summary>
  /// LanguageCodeList and LanguageNameList run parallel to the dropdown options, so one dropdown
  /// value indexes both lists.
  /// </summary>
  private List<string> LanguageCodeList = new List<string>();

  private List<string> LanguageNameList = new List<string>();

  [SerializeField]
  public GameObject SceneSelectContent;

  [SerializeField]
  public GameObject SceneItemButton;

  /// <summary>
  /// Index into SceneList and TextIDList for the scene shown; scene buttons carry the same index in
  /// num.
  /// </summary>
  private int sceneNum;

  private List<string> SceneCodeList = new List<string>();

  private List<string> SceneNameList = new List<string>();

  /// <summary>
  /// Text IDs for each unlocked scene code; TextInit looks scenes up here.
  /// </summary>
  private Dictionary<string, string[]> SceneTextDic = new Dictionary<string, string[]>();

  [SerializeField]
  public GameObject ScrollContent;

  [SerializeField]
  public GameObject TextRow;

  private bool isOpen;

  private string lang;

  /// <summary>
  /// Scene codes in the same order as the TextIDList entries; SceneInit pairs them by position, so
  /// the two must stay aligned. Ed, Shop, Gal and the _B scenes can be locked by save flags.
  /// </summary>
  private string[] SceneList = new string[]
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
  /// Text IDs for each scene, one array per SceneList entry in the same order; for example, entry 1
  /// lists the IDs for Game. Etc holds a single free-text row.
  /// </summary>
  private string[][] TextIDList = {
    new string[]
    {
      "Title",
      "TapToStart",
      "Author",
      "PrivacyPolicy",
      "ConfigCheckText",
      "ConfigDownloadText",
      "ConfigMute"
    },
    new string[]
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
    new string[]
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
    new string[]
    {
      "Splash",
      "Splash2",
      "Splash3"
    },
    new string[]
    {
      "OpeningStory",
      "Tutorial",
      "TutorialTap",
      "TutorialMusic"
    },
    new string[]
    {
      "Ending",
      "Ending2",
      "EndingLogo",
      "EndingCredit",
      "CMCredit",
      "CMText"
    },
    new string[]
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
    new string[]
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
    new string[]
    {
      "AnotherStoryName",
      "TitleB",
      "TapToStartB",
      "DeepOne"
    },
    new string[]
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
    new string[]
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
    new string[]
    {
      "OpeningStoryB",
      "TutorialB",
      "TutorialTapB",
      "TutorialMusicB"
    },
    new string[]
    {
      "EndingB",
      "Ending2B",
      "EndingLogoB",
      "EndingBText"
    },
    new string[]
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
    new string[]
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
    new string[]
    {
      "StoreText",
      "StoreMain",
      "StoreSub"
    },
    new string[]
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
    // Loads settings when no language is set yet, since everything below reads Const.lang.
    if (Const.lang == null)
    {
      GameManager.Instance.Load();
    }
    lang = Const.lang;
    LanguageInit();
    SceneInit();
    TextInit(SceneList[sceneNum]);
    // Prefills the submitter name saved by an earlier SubmitText.
    if (SaveData.GetString("TextName", string.Empty) != string.Empty)
    {
      InputName.text = SaveData.GetString("TextName", string.Empty);
    }
    Policy.SetActive(false);
    // Shows the Japanese or English form notes according to the game language, not the selected
    // target language.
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
    // Edits belong to one language, so switching language discards them before the rows are
    // rebuilt.
    newTexts.Clear();
    // SceneInit runs again because the scene names and the font depend on the language.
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
    int index = 0;
    foreach (string code in Const.langCode)
    {
			// "jpkn" is left out of the list. From here on, index counts only the listed languages,
			// so dropdown indices line up with LanguageCodeList and LanguageNameList.
			if (code == "jpkn") continue;
			if (code == Const.lang)
      {
        LanguageSelect.value = index;
      }
      string langName;
      // A name comes from LanguageName in the entry's own language when the game and the entry
      // share the jp or kr prefix, otherwise from LanguageNameEn; for example, a jp game with a kr
      // entry uses LanguageNameEn.
      if ((Const.lang.StartsWith("jp") && code.StartsWith("jp")) || (Const.lang.StartsWith("kr") && code.StartsWith("kr")))
      {
        langName = TextData.Instance.GetText("LanguageName", code);
      }
      else
      {
        langName = TextData.Instance.GetText("LanguageNameEn", code);
      }
      LanguageCodeList.Add(code);
      LanguageNameList.Add(langName);
      Dropdown.OptionData optionData = new Dropdown.OptionData();
      optionData.text = langName;
      list.Add(optionData);
      index++;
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
    // Removes the previous scene buttons so a rerun after a language change does not duplicate
    // them.
    SceneSelectContent.transform.Clear();
    SceneNameList.Clear();
    SceneCodeList.Clear();
    SceneTextDic.Clear();
    int num = 0;
    float height = 0f;
    Font font = TextData.Instance.GetFont(lang);
    foreach (string scene in SceneList)
    {
      bool isLocked = false;
      if (!SaveData.GetBool("clear"))
      {
        if (scene == "Ed" || scene == "Shop")
        {
          isLocked = true;
        }
      }
      if (!SaveData.GetBool("clearAnother") && scene.EndsWith("_B"))
      {
        isLocked = true;
      }
      if (!SaveData.GetBool("clearGal") && scene == "Gal")
      {
        isLocked = true;
      }
      // A locked scene still advances num, so later scenes keep their TextIDList index; for
      // example, with Ed (5) locked, Gal still uses entry 6.
      if (isLocked)
      {
        num++;
        continue;
      }
      SceneTextDic.Add(scene, TextIDList[num]);
      // Scene names come from the ID Scene plus the code, for example SceneTitle, except Gal,
      // which uses GalStoryName.
      string nameId = scene == "Gal" ? "GalStoryName" : "Scene" + scene;
      string sceneName = TextData.Instance.GetText(nameId, lang);
      SceneCodeList.Add(scene);
      SceneNameList.Add(sceneName);
      UIButton itemButton = Instantiate(SceneItemButton).GetComponent<UIButton>();
      itemButton.gameObject.SetActive(true);
      itemButton.transform.SetParent(SceneSelectContent.transform, worldPositionStays: false);
      itemButton.num = num;
      itemButton.id = scene;
      itemButton.SetLabel(sceneName, font);
      GameObject label = itemButton.transform.Find("Text").gameObject;
      itemButton.GetComponent<SceneItemButton>().isRtl = false;
      // For right-to-left languages the label gets a reversing RotateText; otherwise any
      // RotateText already on the label is switched back to normal.
      if (Const.isRtl(lang))
      {
        label.AddComponent<RotateText>();
        label.GetComponent<RotateText>().isReverse = true;
        itemButton.GetComponent<SceneItemButton>().isRtl = true;
      }
      else if (label.GetComponent<RotateText>() != null)
      {
        label.GetComponent<RotateText>().isReverse = false;
      }
      // The delegate captures this iteration's itemButton, so each button selects its own scene.
      itemButton.onClick.AddListener(delegate
      {
        SelectScene(itemButton);
      });
      height += itemButton.GetComponent<RectTransform>().sizeDelta.y + 2f;
      num++;
    }
    SceneSelectContent.SetHeight(height);
    SetScene();
  }

  /// <summary>
  /// isRemove drops the edit for that ID; otherwise the latest text for the ID replaces any earlier
  /// one.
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
    Debug.Log("SelectScene called : " + btn.id);
    sceneNum = btn.num;
    SetScene();
  }

  private void SetScene()
  {
    Debug.Log("SetScene called");
    foreach (Transform child in SceneSelectContent.transform)
    {
      UIButton button = child.GetComponent<UIButton>();
      if (button != null)
      {
        bool isChecked = button.num == sceneNum;
        button.GetComponent<SceneItemButton>().Checked(isChecked);
      }
    }
    TextInit(SceneList[sceneNum]);
  }

  private void TextInit(string sceneCode)
  {
    // Precondition: sceneCode must be an unlocked scene registered by SceneInit, or the dictionary
    // indexer throws.
    string[] ids = SceneTextDic[sceneCode];
    textList.Clear();
    ScrollContent.transform.Clear();
    float height = 0f;
    Font font = TextData.Instance.GetFont(lang);
    foreach (string id in ids)
    {
      string original = TextData.Instance.GetText(id, lang);
      // Etc has no original text; its row is a free-text field with a placeholder set below.
      if (id == "Etc")
      {
        original = string.Empty;
      }
      string shown = original;
      // An empty edit falls back to the original text.
      if (newTexts.ContainsKey(id) && newTexts[id].Length > 0)
      {
        shown = newTexts[id];
      }
      textList.Add(original);
      GameObject row = Instantiate(TextRow);
      row.transform.SetParent(ScrollContent.transform, worldPositionStays: false);
      row.SetActive(true);
      // Originals under 30 characters get a narrower row, 320 wide; longer ones keep the template
      // width.
      if (original.Length < 30)
      {
        row.SetWidth(320f);
      }
      TextRow textRow = row.GetComponent<TextRow>();
      textRow.SetText(shown);
      textRow.SetFont(font);
      textRow.AdjustHeight();
      if (id == "Etc")
      {
        // The placeholder uses the game language, not the target language, and the Etc row is
        // enlarged to 432 by 240.
        textRow.SetText(TextData.Instance.GetText("FormContactPlaceholder", Const.lang), isPlaceHolder: true);
        row.SetWidth(432f);
        row.SetHeight(240f);
      }
      TranslationItem item = row.GetComponent<TranslationItem>();
      item.TranslationForm = this;
      item.id = id;
      // textPre holds the original so TranslationItem can tell whether the row is unchanged.
      item.textPre = original;
      // Also greys rows whose shown text differs from the original, so edits kept in newTexts stay
      // marked when a scene is shown again.
      item.SetText(shown);
      // Right-to-left rows are reversed with RotateText, except for one fixed original text;
      // otherwise any RotateText on the row is disabled and its scale reset to one.
      if (Const.isRtl(lang) && original != "Zalviza Kaigi")
      {
        if (row.GetComponent<RotateText>() == null)
        {
          row.AddComponent<RotateText>();
        }
        row.GetComponent<RotateText>().enabled = true;
        row.GetComponent<RotateText>().isReverse = true;
      }
      else if (row.GetComponent<RotateText>() != null)
      {
        row.GetComponent<RectTransform>().localScale = Vector3.one;
        row.GetComponent<RotateText>().enabled = false;
      }
      // Each row adds its height plus 12 of spacing; the content gets 64 extra and scrolls back to
      // the top.
      height += row.GetSize().y + 12f;
    }
		 ScrollContent.SetUIPosY(0);
    ScrollContent.SetHeight(height + 64f);
  }

  public void OpenEmail()
  {
    Debug.Log("OpenEmail called");
    Application.OpenURL("mailto:contact@studio.example?subject=contact%20panda");
  }

  public void SubmitText()
  {
    Debug.Log("SubmitText called");
    // There is nothing to send when no row differs from its original.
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
    // Builds one line per edit as "ID : text", writing newlines inside the text as #n so each edit
    // stays on one line; for example, Title with "A\nB" becomes "Title : A#nB".
    foreach (string key in newTexts.Keys)
    {
      string edit = newTexts[key].RegReplace("\n", "#n");
      text += key + " : " + edit + "\n";
    }
    NCMB.NCMBObject obj = new NCMB.NCMBObject("Translation");
    // The language name comes from the dropdown's current entry and the code from lang, which
    // SetLanguage keeps in step.
    obj["Language"] = LanguageNameList[LanguageSelect.value];
    obj["LanguageCode"] = lang;
    obj["Text"] = text;
    obj["Name"] = InputName.text;
    // The save is started asynchronously, and the dialog below shows without waiting for its
    // result.
    obj.SaveAsync();
    // A new, non-empty name is stored for next time, an empty name clears the stored one, and an
    // unchanged name writes nothing.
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
    // Resets the dropdown to the game language, and SetLanguage rebuilds everything for it,
    // discarding edits from the previous opening.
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
    // Policy is activated in both cases and faded to 1 or 0 over 1 s, so fading it out leaves it
    // active.
    float alpha = isEnable ? 1 : 0;
    Policy.SetActive(true);
    Policy.Fade(alpha, 1f);
  }

  public void SetCurrentInputField(InputField field)
  {
    currentInputField = field;
    Debug.Log("name : " + currentInputField.name);
  }
}
