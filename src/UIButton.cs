/*
 * A Button with num and id fields. SetAction first removes the click listeners added in code,
 * though not persistent Inspector ones, then adds one listener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIButton : Button
{
	public int num;
	public string id;

	// 子の "Text" のラベルとフォント
	public void SetLabel(string text, Font font)
	{
		Text label = transform.Find("Text").GetComponent<Text>();
		label.text = text;
		label.font = font;
	}

	// 登録済みのアクションを置き換える
	public void SetAction(UnityAction action)
	{
		onClick.RemoveAllListeners();
		onClick.AddListener(action);
	}

	public void AddAction(UnityAction action)
	{
		onClick.AddListener(action);
	}
}
