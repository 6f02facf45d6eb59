/*
 * Sets up a speech bubble: puts the text into its child Text with the font and line spacing for a
 * language code, sizes the bubble to fit, flips right-to-left text and can tint it a random grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class Serif : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }

    // フキダシのセットアップ
    public void Setup(string str, string code, bool isRandomColor = true, bool isMyLabel = false) {
        var obj = this.transform.Find("Text").GetComponent<Text>();
        obj.text = str;
        obj.font = TextData.Instance.GetFont(code);
        obj.lineSpacing = code == "jp" ? 1.3f : 1;
        // Width is the text width plus 20 and at most 200; height is the text height plus 36 and
        // at most 54 unless isMyLabel is set.
        var w = obj.preferredWidth + 20;
        var h = obj.preferredHeight + 36;
        if (w > 200) {
            w = 200;
        }
        if (!isMyLabel && h > 54) {
            h = 54;
        }
        gameObject.SetSize(w, h);

        if (Const.isRtl(code)) {
            var rev = obj.gameObject.AddComponent<ReverseText>();
            rev.isReverse = true;
        }

        if (isRandomColor) {
            // Each pick uses one value for red, green and blue, so the bubble is always a shade of
            // grey.
            var colorList = new int[] { 120, 130, 140, 150, 160, 170, 180, 170, 180, 230, 240, 250, 230, 240 };
            var rand = Basic.GetRandom(0, colorList.Length - 1);
            Color color1 = Colors.rgb(colorList[rand], colorList[rand], colorList[rand]);
            GetComponent<Image>().color = color1;
        }
    }
}
