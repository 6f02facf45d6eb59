/*
 * Keeps the latest messages, at most max, in a scrolling on-screen Text and echoes each one to the
 * Unity console. Start looks up the Content and Text children that Log writes to, so Log relies on
 * Start having run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SystemLog : MonoBehaviour
{
	protected static SystemLog instance;
	public static SystemLog Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (SystemLog)FindObjectOfType(typeof(SystemLog));
				if (instance == null)
				{
					Debug.LogError("SystemLog Instance Error");
				}
			}
			return instance;
		}
	}

	List<string> lines = new List<string>();
	public int max = 30;

	GameObject content;
	Text text;

	void Start()
	{
		content = transform.FindInChildren ("Content").gameObject;
		text = transform.FindInChildren ("Text").GetComponent<Text>();

		text.text = string.Empty;
	}

	void Update()
	{
	}

	public void Log(string str)
	{
		Debug.Log(str);
		lines.Add(str);
		// Oldest lines go first; with max 30, a 31st message removes the first one, and the loop
		// also trims if max is lowered.
		if (lines.Count > max) {
			while (lines.Count > max)
				lines.RemoveAt(0);
		}
		UpdateText();
	}

	void UpdateText()
	{
		string str = string.Empty;
		foreach (string l in lines) {
			str += l + "\n";
		}
		text.text = str;

		// Content height is the text height minus one font size; that height, never below 0,
		// becomes its y position.
		content.SetHeight(text.preferredHeight-text.fontSize);

		float y = content.GetSize().y;
		if(y<0) y = 0;

		content.SetUIPosY(y);
	}

}
