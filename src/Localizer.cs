/*
 * Fills Text labels with strings from TextData for a language code, pairing idList[i] with
 * labelList[i]. Start localizes to Const.lang. Each Localize call that gets past the startup check
 * registers the component in LanguageSelector.Instance.localizerList. Each label also gets the
 * language's font, line spacing and a TextSizeFitter, plus RotateText for right-to-left codes.
 * Objects named Opening, Translation, StageUI, Ending and Ending2 get extra layout or follow-up
 * steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Localizer : MonoBehaviour
{
	public List<string> idList;
	public List<Text> labelList;

	void Start ()
	{
		Localize(Const.lang);
	}

	void Update ()
	{
	}

	[SerializeField] private Code langCode;
	public string code;

	public void OnEnable ()
	{
	}

	void OnValidate ()
	{
	}

	/// <summary>
	/// The parameter shadows the code field; null means Const.lang.
	/// </summary>
	public void Localize (string code)
	{
		// Registration happens only after this check passes, so nothing is registered before
		// Const.isStartup.
		if(!Const.isStartup)
			return;

		if(!LanguageSelector.Instance.localizerList.Contains(this))
			LanguageSelector.Instance.localizerList.Add(this);

		// Codes missing from Const.langCode are ignored and the labels keep their text.
		if (code!=null && !Const.langCode.Contains (code))
			return;

		if (idList.Count == 0 || labelList.Count == 0)
			return;

		// StageUI is skipped unless a game has started and not ended.
		if (name == "StageUI" )
		if(!Const.gameStart || Const.isEnd)
			return;

		// GameManager.Load is called while Const.lang is null, before a null code falls back to
		// it.
		if (Const.lang==null) GameManager.Instance.Load();
		if(code==null)
			code = Const.lang;

		// In Opening with isGal the first label is hidden and the second grows to 540 and moves to
		// y 0.
		if(this.gameObject.name=="Opening") {
			if (Const.isGal) {
				labelList[0].enabled = false;
				labelList[1].gameObject.SetHeight(540);
				labelList[1].gameObject.SetUIPosY(0);
			}
			else {
				labelList[0].enabled = true;
				labelList[1].gameObject.SetHeight(500);
				labelList[1].gameObject.SetUIPosY(-26);
			}
		}

		TextData t = TextData.Instance;
		Font font = t.GetFont(code);
		float spacing = 1f;
		for(int i = 0; i < idList.Count; i++) {
			string lcode = code;
			// For Translation's Panda entry, the listed codes and any language whose Panda text is
			// the bare word Panda use the jp text; the else pairs with the inner if.
			if (gameObject.name == "Translation" && idList[i]=="Panda") 
				if (code.Match("jp|ar|cn|tw|ru|kr|th")) 
					lcode = "jp";
				else if (t.GetText("Panda",code) == "Panda") 
					lcode = "jp";

			string id = idList[i];
			if(id == string.Empty) continue;
			string buf = t.GetText(id, lcode);
			// jp and jpgl use 1.3 spacing, except jpgl in Opening or Ending, which uses 1.2.
			if (code=="jp" || code=="jpgl") {
				spacing = 1.3f;
				if (gameObject.name=="Opening" || gameObject.name=="Ending")
				if (code=="jpgl") {
				spacing = 1.2f;
				}
			}
			Text l = labelList[i];
			// A null label ends the whole call, so later labels and the StageUI and Ending2 steps
			// are skipped.
			if(l == null ) { 	
				Debug.Log(idList[i] + " : label Missing");
				return;
			}
			l.text = buf;
			l.font = font;
			l.lineSpacing = spacing;
			if (l.GetComponent<TextSizeFitter>() == null) l.gameObject.AddComponent<TextSizeFitter>();
			l.GetComponent<TextSizeFitter>().enabled = true;
			l.GetComponent<TextSizeFitter>().Fit();
			// Right-to-left codes get a reversed RotateText on every label except one fixed
			// string.
			if (Const.isRtl(code) && buf!="Nekobata Kaigi") {
				if (l.GetComponent<RotateText>() == null) l.gameObject.AddComponent<RotateText>();
				l.GetComponent<RotateText>().enabled = true;
				l.GetComponent<RotateText>().isReverse = true;
			}
			else {
				// Leaving right-to-left resets localScale to one before RotateText is disabled.
				if (l.GetComponent<RotateText>() != null) {
					l.GetComponent<RectTransform>().localScale = Vector3.one;
					l.GetComponent<RotateText>().enabled = false;
				}
			}
		}
		// Runs only after every label is filled.
		if (name == "StageUI" ) GameManager.Instance.SetLevelLabel();
		if (name == "Ending2") GetComponent<Ending>().EndingLogoDisp();

	}

	/// <summary>
	/// Is is capitalised because is is a C# keyword.
	/// </summary>
	public enum Code
	{
		jp, kr, en, cn, tw, af, sq, am, ar, hy, az, eu, be, bn, bs,
		bg, km, ca, ceb, ny, co, hr, cs, da, nl, eo, et, fi, fr, fy,
		gd, gl, ka, de, el, gu, ht, ha, haw, iw, hi, hmn, hu, Is, ig, id, ga,
		it, jw, kn, kk, ku, ky, lo, la, lv, lt, lb, mk, mg, ms, ml, mt, mi,
		mr, mn, my, ne, no, ps, fa, pl, pt, pa, ro, ru, sm, sr, sn, sd, si,
		sk, sl, so, st, es, su, sw, sv, tl, tg, ta, te, th, tr, uk, ur, uz, vi, cy, xh, yi, yo, zu
	}
}
