/*
 * Loads localized strings from a tab-separated table into one dictionary per language code, serves
 * them by id, and maps language codes to fonts. The first GetText call triggers LoadData. LoadData
 * reads rows through ReadFile, either from a CSV in the data folder or from the bundled textData
 * resource, then fills the tables column by column in Const.langCode order. Lookups for unknown
 * codes or ids return an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TextData : MonoBehaviour
{
  private bool isInit = false;

  public Dictionary<string, Dictionary<string, string>> textDic = new Dictionary<string, Dictionary<string, string>>();
  public List<Font> fontList = null;

  protected static TextData instance;
  /// <summary>
  /// Found in the scene on first use; if none exists, this logs an error and returns null.
  /// </summary>
  public static TextData Instance
  {
    get
    {
      if (instance == null)
      {
        instance = (TextData)FindObjectOfType(typeof(TextData));

        if (instance == null)
        {
          Debug.LogError("TextData Instance Error");
        }
      }
      return instance;
    }
  }

  private void Awake()
  {
  }

  public string GetText(string id, string code = null)
  {
    if (Const.lang == null)
    {
      GameManager.Instance.Load();
    }
    if (code == null)
    {
      code = Const.lang;
    }
    // jpkn has no table of its own and is served from jp.
    if (code == "jpkn")
    {
      code = "jp";
    }
    // Loading is deferred until the first lookup.
    if (textDic.Count == 0)
    {
      LoadData();
    }
    if (!textDic.ContainsKey(code))
    {
      return string.Empty;
    }
    var dic = textDic[code];
    if (!dic.ContainsKey(id))
    {
      Debug.Log("missing localized text : " + id);
      return string.Empty;
    }
    return dic[id];
  }

  private void LoadData()
  {
    // Guard so the tables are built only once, even if textDic is later emptied.
    if (isInit) return;

    isInit = true;

    Debug.Log("LoadData called");

    textDic.Clear();
    foreach (var key in Const.langCode)
    {
      textDic.Add(key, new Dictionary<string, string>());
    }
    var textArray = ReadFile();
    int count = 0;
    foreach (string[] sp in textArray)
    {
      // Skips rows with fewer than four cells, an empty id or an empty second cell, as well as the
      // header row whose id is ID.
      if (sp.Length < 4 || sp[0].Length < 1 || sp[1] == string.Empty)
      {
        count++;
        continue;
      }
      var id = sp[0];
      if (id == "ID") continue;
      // Column i goes to langCode[i - 1]: column 1 to jp, column 2 (jpkn) is skipped, column 3 to
      // kr, and so on until zu, after which extra columns are ignored. A repeated id makes
      // Dictionary.Add throw.
      for (int i = 1; i < sp.Length; i++)
      {
        var code = Const.langCode[i - 1];
        if (code == "jpkn")
          continue;
        var str = sp[i].RegReplace("#n", "\n");
        textDic[code].Add(id, str);
        if (code == "zu")
          break;
      }
      count++;
    }
  }


  private List<string[]> ReadFile()
  {
    Debug.Log("ReadFile called");
    char splitChar = '\t';
    var isEditor = Application.platform.ToString().Contains("Editor") ? true : false;
    var dataFolder = isEditor ? "./Data" : Application.persistentDataPath;
    bool newFileFlag = false;
    // A version.txt whose number is at most Const.textVersion selects the bundled resource. For
    // example, "2" falls back to it, while "3" lets textData.csv in the data folder be used if
    // present.
    if (File.Exists(dataFolder + "/version.txt"))
    {
      var csvVer = FileSystem.LoadTextFile("version.txt").AsInt();
      if (Const.textVersion >= csvVer)
      {
        newFileFlag = true;
      }
    }
    if (!newFileFlag && File.Exists(dataFolder + "/textData.csv"))
    {
      // CRLF line ends are folded to '\n' first, so no cell keeps a trailing '\r'.
      var str = FileSystem.LoadTextFile("textData.csv").Replace("\r\n", "\n").Split('\n');
      List<string[]> sp = new List<string[]>();
      foreach (var i in str)
      {
        sp.Add(i.Split(splitChar));
      }
      return sp;
    }
    else
    {
      // Bundled fallback, read line by line, with each line split on tabs.
      TextAsset csv = Resources.Load("textData") as TextAsset;
      List<string[]> sp = new List<string[]>();
      StringReader reader = new StringReader(csv.text);
      while (reader.Peek() > -1)
      {
        string line = reader.ReadLine();
        sp.Add(line.Split(splitChar));
      }
      return sp;
    }
  }

  public Font GetFont(string code)
  {
    // Index 1 is the default for every code not listed; for example, fr gives 1 and ur gives 3.
    // fontList needs at least 22 entries for all cases to resolve.
    var num = 1;
    switch (code)
    {
      case "jp":
      case "jpkn":
      case "jpgl":
        num = 0;
        break;
      case "kr":
      case "krjj":
      case "cn":
      case "tw":
        num = 2;
        break;
      case "ur":
        num = 3;
        break;
      case "ar":
      case "ps":
      case "fa":
      case "sd":
        num = 4;
        break;
      case "bn":
        num = 5;
        break;
      case "hi":
      case "mr":
      case "ne":
        num = 6;
        break;
      case "am":
        num = 7;
        break;
      case "ka":
        num = 8;
        break;
      case "gu":
        num = 9;
        break;
      case "pa":
        num = 10;
        break;
      case "iw":
      case "yi":
        num = 11;
        break;
      case "kn":
        num = 12;
        break;
      case "lo":
        num = 13;
        break;
      case "ml":
        num = 14;
        break;
      case "my":
        num = 15;
        break;
      case "si":
        num = 16;
        break;
      case "ta":
        num = 17;
        break;
      case "te":
        num = 18;
        break;
      case "th":
        num = 19;
        break;
      case "km":
        num = 20;
        break;
      case "hy":
        num = 21;
        break;
      default:
        num = 1;
        break;
    }
    return this.fontList[num];
  }
}
