/*
 * Plays the ending credits and, in the mode gated by Const.isGal, a message exchange that ends in
 * sharing. Setup resets the camera, layers and windows, builds the name rows, and starts
 * DoEndroll, which fades in the credits and then enables a full-screen button. In that mode the
 * first tap opens a message prompt. Sending posts the text to the NCMB "Message" class, and
 * DoMessageShow scatters stored messages as bubbles, takes a screenshot and re-enables the button.
 * Otherwise a tap fades in the share window, and Share, CloseMessageWindow and NextScene all leave
 * through DoNext. FetchMessage caches server messages into message.txt for DoMessageShow to read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DG.Tweening;

public class Endroll : MonoBehaviour {

	#region public
	public GameObject Back;
	public GameObject StageUI;
	public GameObject TownFront;
	public GameObject TownBack;
	public GameObject Ground;
	public GameObject Chara;
	public GameObject Etc;
	public GameObject Sky;
	public GameObject NamesContent;
	public GameObject NamesRow;
	public GameObject NameChild;
	public GameObject ScreenButton;
	public GameObject Text_Jp;
	public GameObject Text_En;
	public GameObject ShareWindow;
	public GameObject MessageWindow;
	public GameObject MessageParent;
	public GameObject Serif;
	public GameObject MySerif1;
	public GameObject MySerif2;
	public InputField MessageField;
	#endregion

	#region private
	/// <summary>
	/// Gates the town rotation in Update; DoEndroll sets it one second after Setup.
	/// </summary>
	bool isRotate;
	bool isShowShare;
	bool isShowMessage;

	/// <summary>
	/// Last text passed to SendMessage; DoShare appends it to the share text in that mode.
	/// </summary>
	string messageText;
	/// <summary>
	/// True when version.txt is older than Const.textVersion, which makes SetNames ignore the
	/// downloaded name.txt.
	/// </summary>
	bool isUpdate;

	List<string> messageDataList = new List<string>();
	#endregion

	void Start () {
	
	}

	void Update() {
		if (isRotate) {
			// The rotation is a fixed angle per frame, so its speed depends on frame rate; the
			// front layer turns 0.024 and the back 0.010 degrees each frame.
			TownFront.transform.Rotate(new Vector3(0, 0, 0.024f));
			TownBack.transform.Rotate(new Vector3(0, 0, 0.010f));
		}
	}

	// Setup
	public void Setup() {
		Debug.Log("Endroll Setup");
		Camera.main.transform.position = new Vector3 (0, 1, -10);
		Camera.main.orthographicSize = 6;

		isRotate = false;
		StageUI.SetActive (false);
		gameObject.SetActive (true);
		Sky.SetActive (false);

		Back.SetActive (true);
		// Fade calls with a second argument of 0 set the starting state that DoEndroll later
		// reverses with a second argument of 1.
		Back.Fade (1, 0, true);
		Text_Jp.Fade (0, 0, true);
		Text_En.Fade (0, 0, true);
		NamesContent.Fade (0, 0, true);
		GameManager.Instance.BlackScreen.SetActive (false);

		Sky.transform.localScale = Vector3.one * 6;
		Ground.SetActive (false);
		Chara.SetActive (false);
		Etc.SetActive (false);

		// The coroutine's first step waits one second, so the rest of Setup finishes before any of
		// its fades start.
		StartCoroutine ("DoEndroll");

		isShowShare = false;
		isShowMessage = false;
		ScreenButton.SetActive (false);

		ShareWindow.SetActive (true);
		ShareWindow.Fade (0, 0, true);
		MessageWindow.Fade (0, 0, true);

		var key = "ShareText";

		if (Const.isGal) {
			MySerif1.SetActive (true);
			MySerif2.SetActive (true);
			MySerif1.Fade (0, 0, true);
			MySerif2.Fade (0, 0, true);
			key = "MessageDoneText";
		} else {
			MySerif1.SetActive (false);
			MySerif2.SetActive (false);
		}

		// The first Localizer id is overwritten and then re-localized so the new key shows in the
		// current language.
		ShareWindow.GetComponent<Localizer> ().idList [0] = key;
		ShareWindow.GetComponent<Localizer> ().Localize (Const.lang);

		SetNames ();

		if (Const.isGal) {
			// Fetching here gives message.txt a chance to refresh before DoMessageShow reads it.
			FetchMessage ();
		}
	}

	// Names Setup
	void SetNames() {
		// Clearing first keeps a repeated Setup from stacking a second set of rows.
		NamesContent.transform.Clear ();

		// In the editor the data files sit under ./Data; this path is only used for existence
		// checks, since FileSystem.LoadTextFile takes just the file name.
		var isEditor = Application.platform.ToString().Contains("Editor") ? true : false;
		var dataPath = isEditor ? "./Data" : Application.persistentDataPath;

		isUpdate = false;
		if (File.Exists (dataPath + "/version.txt")) {
			var ver = FileSystem.LoadTextFile ("version.txt");
			// For example, if Const.textVersion is 5 and version.txt holds 4, the downloaded list
			// is treated as stale and the bundled "name" resource is used.
			if (Const.textVersion > ver.AsInt ())
				isUpdate = true;
		}

		var lineData = string.Empty;
		if (!isUpdate)
			lineData = FileSystem.LoadTextFile ("name.txt");

		if (lineData.Length == 0 || lineData.Contains ("ERROR")) {
			var file = Resources.Load("name") as TextAsset;
			lineData = file.text;
		}
		// Each usable line is "lang<TAB>name"; lines without a tab are skipped below.
		var lines = lineData.Split (new char[]{ '\n' });

		var defSize = 50f;
		var heightSize = defSize;
		var widthSize = 0f;
		var parentWidth = NamesContent.GetComponent<RectTransform> ().sizeDelta.x;

		var isNewRow = false;

		// The first row exists before the loop so the first name has a parent.
		var nameRow = Instantiate (NamesRow, NamesContent.transform, false);
		nameRow.SetActive (true);

		foreach (string line in lines) {
			if (!line.Contains ("\t"))
				continue;

			var s = line.Split (new char[]{ '\t' });
			var lang = s [0];
			var wordStr = s [1];
			Debug.Log (wordStr + " : " + lang);

			var nameObj = Instantiate (NameChild, nameRow.transform, false);
			nameObj.SetActive (true);
			var nameText = nameObj.GetComponent<Text> ();
			nameText.text = wordStr;
			nameText.font = TextData.Instance.GetFont (lang);
			nameText.GetComponent<RectTransform> ().sizeDelta = new Vector2 (nameText.preferredWidth, 30);

			if (Const.isRtl(lang))
				nameText.gameObject.AddComponent<ReverseText> ().isReverse = true;

			// Each name adds its width plus 32 pixels of spacing to the running row width.
			widthSize += nameText.preferredWidth + 32;

			// When a name overflows, it is moved into a new row and the counter restarts from its
			// own width. With a parent 600 wide and names 200 wide, the running widths are 232,
			// 464, then 696 > 568, so the third name starts row two at 232.
			if (widthSize > (parentWidth - 32))
				isNewRow = true;

			if (isNewRow) {
				isNewRow = false;

				nameRow = Instantiate (NamesRow, NamesContent.transform, false);
				nameRow.SetActive (true);
				nameObj.transform.SetParent (nameRow.transform, false);

				widthSize = nameText.preferredWidth + 32;

				heightSize += 50;
			}
		}
	}

	// Endroll Coroutine
	IEnumerator DoEndroll() {
		yield return new WaitForSeconds (1);

		isRotate = true;
		Back.Fade (0, 1, true);

		yield return new WaitForSeconds (0.5f);

		// Any language code starting with "jp" shows Text_Jp; every other code shows Text_En.
		var jpFlag = Const.lang.StartsWith ("jp");
		var textObj = jpFlag ? Text_Jp : Text_En;
		textObj.SetActive (true);
		textObj.Fade (1, 1, true);
		NamesContent.Fade (1, 1, true);

		yield return new WaitForSeconds (1);

		// The button is enabled only after the fades, so a tap cannot cut the sequence short.
		ScreenButton.SetActive (true);

		yield return 0;
	}

	// ScreenButtonClicked
	public void ScreenButtonClicked() {
		Debug.Log("ScreenButtonClicked called");
		// isShowMessage makes only the first tap in this mode open the prompt; later taps reach
		// the share branch.
		if (Const.isGal && !isShowMessage) {
			ScreenButton.SetActive (false);
			isShowMessage = true;
			StartCoroutine (DoOpenMessage ());
		} else {
			if (isShowShare) {
				NextScene ();
			}
			ShareWindow.Fade (1, 1, true);
			ScreenButton.SetActive (false);
		}
	}

	// Next Scene
	public void NextScene(bool isDontShow = false) {
		// Clearing the flags means the next ending runs without the message branch.
		if (Const.isGal) {
			Const.isGal = false;
			Const.skipSplash = false;
		}
		StartCoroutine (DoNext ());
	}

	IEnumerator DoNext() {
		ShareWindow.Fade (0, 1, true);
		yield return new WaitForSeconds (2);

		GameManager.Instance.Fade (true);
		yield return new WaitForSeconds (1);

		gameObject.SetActive (false);

		// A saved "purchase" flag reloads the game; otherwise the CM story opens.
		if (SaveData.GetBool ("purchase", false)) {
			GameManager.Instance.Reload (false);
			yield break;
		}

		Story.Instance.Open (Story.Type.CM);
	}

	// Share
	public void Share() {
		Debug.Log("Share called");
		// Sharing is skipped in the Windows and macOS editors.
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor) {
			return;
		}
		StartCoroutine ("DoShare");
	}

	IEnumerator DoShare() {
		var textId = Const.isGal ? "MessageShareText" : "ShareString";
		var text = TextData.Instance.GetText (textId);
		if (Const.isGal) {
			text += messageText;
		}
		// The Japanese tag is used only when the language is exactly "jp".
		var tag = (Const.lang == "jp") ? "#パンダがまわれば地球がまわる" : "#WhenPandaTurns";
		text = text + "\n" + tag + "\n";
		var url = "http://share.example/panda";

		// The screenshot saved by DoMessageShow is attached if it exists.
		var imgPath = Path.Combine (Application.persistentDataPath, "images/ScreenShot.png");
		if (File.Exists (imgPath))
			SocialConnector.SocialConnector.Share (text, url, imgPath);
		else
			SocialConnector.SocialConnector.Share (text, url);

		// The scene moves on after four seconds, whatever the share sheet does.
		yield return new WaitForSeconds (4);

		NextScene ();
	}

	// Message
	IEnumerator DoOpenMessage() {
		yield return new WaitForSeconds (0.5f);

		MySerif1.Fade (1, 1, true);

		yield return new WaitForSeconds (1);

		var serifLabel = MySerif1.transform.Find ("Text").GetComponent<Text> ();
		var serifStr = string.Empty;
		// Builds the ellipsis one dot every 0.7 seconds: ".", ". .", ". . .".
		for (var i = 0; i < 3; i++) {
			serifStr += ".";
			if (i < 2)
				serifStr += " ";
			serifLabel.text = serifStr;
			yield return new WaitForSeconds (0.7f);
		}

		OpenMessageWindow ();
	}

	public void OpenMessageWindow() {
		MessageWindow.Fade (1, 1, true);

		var font = TextData.Instance.GetFont (Const.lang);
		var placeholder = MessageField.transform.Find ("Placeholder").GetComponent<Text> ();
		MessageField.textComponent.font = font;
		placeholder.font = font;

		var isRtl = Const.isRtl (Const.lang);
		// Both the input text and its placeholder must carry a ReverseText component.
		MessageField.textComponent.GetComponent<ReverseText>().isReverse = isRtl;
		placeholder.GetComponent<ReverseText>().isReverse = isRtl;
	}

	public void CloseMessageWindow() {
		MessageWindow.Fade (0, 1, true);
		MySerif1.Fade (0, 1, true);
		Invoker.InvokeDelayed(new Invokable(() => 
		{
			NextScene();
		}), 1);
	}

	public void SendMessage() {
		var message = MessageField.text;
		messageText = message;
		// messageText is stored before the check; an empty entry shows a dialog and leaves the
		// window open.
		if (message.Length == 0) {
			Dialog.Instance.Show ("DialogTextNone", false);
			return;
		}
		MessageWindow.Fade (0, 1, true);

		MySerif2.GetComponent<Serif> ().Setup (message, Const.lang, false, true);

		StartCoroutine (DoMessageShow ());
		
		var obj = new NCMB.NCMBObject ("Message");
		// Newlines become spaces so each message stays one line in message.txt.
		obj ["Text"] = message.RegReplace ("\n", " ");
		obj ["Lang"] = Const.lang;
		if (Debug.isDebugBuild == false) {
			obj.SaveAsync ();
		}

		// Setting checkTime to -1 makes FetchMessage skip its 12-hour throttle.
		Const.checkTime = -1;
		FetchMessage ();
	}

	IEnumerator DoMessageShow() {
		MySerif1.Fade (0, 0.5f, true);

		yield return new WaitForSeconds (0.5f);

		MySerif2.Fade (1, 0.5f, true);

		yield return new WaitForSeconds (1);

		Text_Jp.Fade (0, 3, true);
		Text_En.Fade (0, 3, true);
		NamesContent.Fade (0, 3, true);

		yield return new WaitForSeconds(2);

		// Four yoyo loops of 0.1 seconds shake the bubble between its position and (3, -225).
		MySerif2.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (3, -225), 0.1f).SetLoops (4, LoopType.Yoyo);

		yield return new WaitForSeconds (2);

		var isEditor = Application.platform.ToString().Contains("Editor") ? true : false;
		var dataPath = isEditor ? "./Data" : Application.persistentDataPath;

		var lineData = string.Empty;
		if (File.Exists (dataPath + "/message.txt")) {
			lineData = FileSystem.LoadTextFile ("message.txt");
			Debug.Log ("Use server message data");
		}
		if (lineData.Length == 0 || lineData.Contains ("ERROR")) {
			var file = Resources.Load("message") as TextAsset;
			lineData = file.text;
			Debug.Log ("Use local message data");
		}

		var lines = new List<string>(lineData.Split (new char[]{ '\n' }));

		lines = lines.Shuffle ();

		var messageList = new List<string>();
		var max = 36;
		var count = 0;
		// Lines shorter than two characters are dropped, and at most 36 lines are kept.
		foreach (string line in lines) {
			if (line.Length < 2)
				continue;

			messageList.Add (line);
			count++;
			if (count >= max)
				break;
		}

		// Short lists are padded to 24 with thank-you lines in random languages; for example, 10
		// messages get 14 added.
		if (count < 24) {
			var addCount = 24 - count;
			for (var i = 0; i < addCount; i++) {
				var rnd = Basic.GetRandom (0, Const.langCode.Count - 1);
				var lang = Const.langCode [rnd];
				var thanks = TextData.Instance.GetText ("TranslationThanks", lang);
				messageList.Add (lang + "\t" + thanks);
			}
		}

		messageList = messageList.Shuffle ();

		var interval = 1f;

		foreach (string message in messageList) {
			var serifObj = Instantiate (Serif, MessageParent.transform, false);
			serifObj.SetActive (true);
			serifObj.Fade (1, 0.5f, false);

			Debug.Log ("data : " + message);
			if (!message.Contains ("\t"))
				continue;

			var data = message.Split (new char[]{ '\t' });
			serifObj.GetComponent<Serif> ().Setup(data [1], data [0], true, false);

			// The horizontal offset is 20 to 400 pixels with a random sign; the vertical offset is
			// between -80 and 260.
			var tx = Basic.GetRandom(20, 400);
			tx = tx * (Basic.GetRandom(0, 1) == 0 ? -1 : 1);
			var ty = Basic.GetRandom(-80, 260);
			serifObj.SetUIPos (tx, ty);

			// The wait between bubbles shrinks by 0.15 each time, with a floor of 0.05: 0.85, 0.7,
			// 0.55, 0.4, 0.25, 0.1, then 0.05.
			interval -= 0.15f;

			if (interval < 0.05f)
				interval = 0.05f;
			
			yield return new WaitForSeconds (interval);
		}

		yield return new WaitForSeconds (1);

		var tox = (float)Basic.GetRandom(10, 100);
		var toy = (float)Basic.GetRandom(60, 140);
		MySerif2.AnimateTo (0, 80, 2, Ease.OutCubic);
		yield return new WaitForSeconds (2);

		// The images folder is created first so the capture lands at the path DoShare checks.
		if (Application.platform != RuntimePlatform.WindowsEditor) {
			var directoryPath = Path.Combine (Application.persistentDataPath, "images");
			if (!Directory.Exists (directoryPath)) {
				Directory.CreateDirectory (directoryPath);
				yield return new WaitForSeconds (0.1f);
			}
			
			ScreenCapture.CaptureScreenshot ("images/ScreenShot.png");
		}

		yield return new WaitForSeconds (2);

		// Re-enabling the button lets the next tap reach the share branch.
		ScreenButton.SetActive (true);
	}

	public void FetchMessage() {
		Debug.Log ("FetchMessage called");
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return;

		var sub = Time.realtimeSinceStartup - Const.checkTime;
		// Calls within 43200 seconds (12 hours) of the last fetch return early.
		if (Const.checkTime != -1 && sub < 60 * 60 * 12)
			return;

		// The timestamp is set before the query, so the throttle applies even if the query fails.
		Const.checkTime = Time.realtimeSinceStartup;

		var isFail = false;

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject> ("Message");
		// Only the newest 300 messages are fetched.
		query.Limit = 300;
		query.OrderByDescending ("createDate");
		query.FindAsync((List<NCMB.NCMBObject> objList, NCMB.NCMBException e) => {
			if (e != null) {
				isFail = true;
			} else {
				var list = new List<string>();
				foreach(NCMB.NCMBObject obj in objList) {
					var word = System.Convert.ToString (obj ["Text"]);
					var lang = System.Convert.ToString (obj ["Lang"]);
					if (word.Length == 0)
						continue;

					// Lines are written as "lang<TAB>text", the format DoMessageShow splits.
					list.Add (lang + "\t" + word);
				}
				FileSystem.SaveTextFile ("message.txt", list);
			}
		});
	}
}
