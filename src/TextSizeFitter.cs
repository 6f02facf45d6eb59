using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shrinks the Text's font size until the text fits its RectTransform (a size of 0 on an axis
/// means no limit there). The original size is restored before each fit.
/// </summary>
public class TextSizeFitter : MonoBehaviour
{
	int baseSize = -1;

	public void Fit()
	{
		Text text = GetComponent<Text>();
		if (baseSize < 0) baseSize = text.fontSize;
		text.fontSize = baseSize;
		Vector2 size = GetComponent<RectTransform>().sizeDelta;
		while (text.fontSize > 8 &&
			((size.x > 0 && text.preferredWidth > size.x) || (size.y > 0 && text.preferredHeight > size.y)))
		{
			text.fontSize--;
		}
	}
}
