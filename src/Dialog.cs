/*
 * Shows a message panel through a CanvasGroup in two modes. Select shows text with a close button
 * and an optional OK button, and each wired button fades the panel out. Show displays text without
 * buttons and starts DoShow to fade it out after a delay, or after a tap when asked. Awake starts
 * the panel hidden and click-through. isSelectWindow is shared by both modes, so a Select opened
 * while DoShow runs keeps its panel from being faded out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
	/// <summary>
	/// Filled lazily by Instance; if no Dialog exists in the scene an error is logged and null is
	/// returned.
	/// </summary>
	protected static Dialog instance;
	public static Dialog Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (Dialog)FindObjectOfType(typeof(Dialog));
				if (instance == null)
				{
					Debug.LogError("Dialog Instance Error");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Needs a CanvasGroup on the same object; alpha 0 with raycasts and interaction off keeps the
	/// panel hidden and unclickable until Select turns input back on.
	/// </summary>
	void Awake()
	{
		cv = GetComponent<CanvasGroup>();
		cv.alpha = 0;
		cv.blocksRaycasts = false;
		cv.interactable = false;
	}

	public Text textLabel;
	public GameObject ScreenButton;
	public UIButton CloseButton;
	public UIButton OkButton;

	/// <summary>
	/// Set from Show's isTap; makes DoShow wait for Clicked after its minimum display time.
	/// </summary>
	bool isTapClose;
	bool isClicked;

	/// <summary>
	/// True after Select and false after Show; DoShow reads it to avoid fading out a panel that
	/// Select has taken over.
	/// </summary>
	bool isSelectWindow;

	void Update () {	
	}

	/// <summary>
	/// With a null closeAction the close button is still shown, but its actions are left as they
	/// were.
	/// </summary>
	public void Select(string messageId,string closeTextId = null,UnityAction closeAction=null,string okTextId = null,UnityAction okAction=null) {
		isSelectWindow = true;
		gameObject.SetActive(true);
		TextData t = TextData.Instance;
		string str = t.GetText(messageId);
		// The ¥n marker in stored text becomes a real newline before the label is sized.
		str = str.RegReplace("¥n","\n");
		Text l = textLabel;
		l.text = str;
		l.font = t.GetFont(Const.lang);
		// preferredHeight is read after text and font are assigned, so this order decides the
		// label height.
		l.gameObject.SetHeight(l.preferredHeight);
		if (Const.lang == "jp") {
			l.lineSpacing = 1.4f;
		}
		else {
			l.lineSpacing = 1f;
		}
		// Multi-line messages align left and single lines centre.
		if (str.Match("\n")) {
			l.alignment = TextAnchor.UpperLeft;
		}
		else {
			l.alignment = TextAnchor.UpperCenter;
		}
		// 130 units beyond the text leave room for the buttons; Show adds only 64 because it has
		// none.
		gameObject.SetHeight(l.preferredHeight + 130f);

		CloseButton.gameObject.SetActive(true);
		if (closeAction!=null) {
			CloseButton.SetAction(closeAction);
			CloseButton.AddAction(CloseDialog);
		}

		if (okAction==null) {
			OkButton.gameObject.SetActive(false);
		}
		else
		{
			OkButton.gameObject.SetActive(true);
			OkButton.SetAction(okAction);
			OkButton.AddAction(CloseDialog);
		}
		

		Font font = t.GetFont(Const.lang);
		// A null or empty closeTextId falls back to the DialogCloseButton text id.
		if (closeTextId == null || closeTextId == string.Empty) closeTextId = "DialogCloseButton";
		CloseButton.SetLabel(t.GetText(closeTextId),font);
		CloseButton.transform.Find("Text").GetComponent<TextSizeFitter>().Fit();

		// Without okTextId the OK button keeps its previous label.
		if (okTextId!=null && okTextId!=string.Empty) {
			OkButton.SetLabel(t.GetText(okTextId),font);
			OkButton.transform.Find("Text").GetComponent<TextSizeFitter>().Fit();
		}
		
		gameObject.Fade(1,1,true);

		// Select is the only method that turns input on, so the buttons respond only in this mode.
		cv.blocksRaycasts = true;
		cv.interactable = true;

		
	}

	public void Show (string messageId,bool isTap=false) {

		gameObject.SetActive(true);
		// Stopping by name cancels a DoShow left from an earlier Show, so only the newest
		// message's timer acts.
		StopCoroutine("DoShow");
		isSelectWindow = false;

		TextData t = TextData.Instance;
		string str = t.GetText(messageId);

		str = str.RegReplace("¥n","\n");
		Text l = textLabel;
		l.text = str;
		l.font = t.GetFont(Const.lang);
		l.gameObject.SetHeight(l.preferredHeight);
		if (Const.lang == "jp") {
			l.lineSpacing = 1.4f;
		}
		else {
			l.lineSpacing = 1f;
		}
		if (str.Match("\n")) {
			// Middle anchors are used here because no buttons sit below the text.
			l.alignment = TextAnchor.MiddleLeft;
		}
		else {
			l.alignment = TextAnchor.MiddleCenter;
		}

		CloseButton.gameObject.SetActive(false);
		OkButton.gameObject.SetActive(false);

		gameObject.SetHeight(l.preferredHeight + 64f);

		isTapClose = isTap;
		StartCoroutine("DoShow");
	}

	/// <summary>
	/// Stays visible for at least 3 s. With isTapClose it then waits for Clicked, fades out over 1
	/// s (unless Select has taken the window), and only then hides ScreenButton and calls
	/// TapCancel(false).
	/// </summary>
	IEnumerator DoShow() {
		gameObject.Fade(1,1,true);
		// Paired with TapCancel(false) at the end; a run stopped by a new Show is closed out by
		// the new run's ending.
		GameManager.Instance.TapCancel(true);
		if (isTapClose) {
			ScreenButton.SetActive(true);
			isClicked = false;
		}
		yield return new WaitForSeconds(3);
		// Polls once per frame until Clicked sets the flag.
		if (isTapClose) {
			while (!isClicked) yield return 0;
		}
		if (!isSelectWindow) {
			gameObject.Fade(0,1,true);

			cv.blocksRaycasts = false;
			cv.interactable = false;
		}

		// This wait matches the fade, so ScreenButton stays up until the fade is over.
		yield return new WaitForSeconds(1f);
		ScreenButton.SetActive(false);
		GameManager.Instance.TapCancel(false);
		
	}

	/// <summary>
	/// Sets the flag DoShow polls; DoShow resets it when it starts, so clicks from before that
	/// point are cleared.
	/// </summary>
	public void Clicked() {
		Debug.Log("Clicked");
		isClicked = true;
	}

	/// <summary>
	/// Added to both buttons by Select; it fades and blocks input but leaves the object active.
	/// </summary>
	public void CloseDialog() {
		Debug.Log("CloseDialog");
		gameObject.Fade(0,1,true);

		cv.blocksRaycasts = false;
		cv.interactable = false;
	}

	CanvasGroup cv;

	/// <summary>
	/// Only logs its arguments.
	/// </summary>
	public void ButtonTest(int i,string str,bool flag)
	{
		Debug.Log(i + "," + str + ", " + flag);
	}
}
