using System.Collections.Generic;
using UnityEngine;

public class LanguageSelector : MonoBehaviour
{
	protected static LanguageSelector instance;
	public static LanguageSelector Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (LanguageSelector)FindObjectOfType(typeof(LanguageSelector));
				if (instance == null)
				{
					Debug.LogError("LanguageSelector Instance Error");
				}
			}
			return instance;
		}
	}

	// Localizer が Localize の初回に自分を登録する
	public List<Localizer> localizerList = new List<Localizer>();
	public GameObject Window;

	/// <summary>
	/// The language is saved and every registered Localizer is relabelled at once.
	/// </summary>
	public void SelectLanguage(string code)
	{
		Const.lang = code;
		SaveData.SetString("lang", code);
		SaveData.Save();
		foreach (Localizer l in localizerList.ToArray()) {
			l.Localize(code);
		}
	}

	public void CloseWindow()
	{
		Window.SetActive(false);
	}
}
