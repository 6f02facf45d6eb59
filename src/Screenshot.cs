/*
 * Saves screenshots under ./Capture when OnClick is called, in edit mode as well as play mode. In
 * single mode it writes screenshot.png. With isMultiLanguage, MultiScreenshot switches
 * LanguageSelector to each code in Const.langCode and captures code_fileName.png into
 * ./Capture/fileName, one per frame. Afterwards it restores the starting language.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[ExecuteInEditMode]
public class Screenshot : MonoBehaviour
{
    public LanguageSelector languageSelector;
    [SerializeField] private string fileName;
    [SerializeField] private bool isMultiLanguage;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClick()
    {
        Debug.Log("OnClick called " + Application.dataPath + ", " + Application.persistentDataPath);

        Debug.Log("fileName : " + fileName);
        string dataPath = "./Capture";
        if (!Directory.Exists(dataPath)) {
            Directory.CreateDirectory(dataPath);
        }
        if (isMultiLanguage) {
            StartCoroutine(MultiScreenshot());
            return;
        }
        // The fixed name means each capture overwrites the previous one.
        ScreenCapture.CaptureScreenshot(dataPath + "/screenshot.png");
    }

    IEnumerator MultiScreenshot()
    {
        Debug.Log("MultiScreenshot called");
        string dataPath = "./Capture/" + fileName;
        if (!Directory.Exists(dataPath)) {
            Directory.CreateDirectory(dataPath);
        }

        // Kept so the starting language is restored after the loop.
        string pcode = Const.lang;
        foreach (string code in Const.langCode) {
            Debug.Log("code : " + code);
            languageSelector.SelectLanguage(code);
            string fname = dataPath + "/" + code + "_" + fileName + ".png";
            ScreenCapture.CaptureScreenshot(fname);

            // CaptureScreenshot takes the image at the end of the frame, so one frame per code
            // shows each relabeled screen before the next switch.
            yield return 0;
        }

        languageSelector.SelectLanguage (pcode);
    }
}
