using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the Text's source string with its characters reversed while isReverse is set. A text
/// set from outside becomes the new source; the reversed text it shows is never reversed again.
/// </summary>
public class ReverseText : MonoBehaviour
{
	public bool isReverse;

	string source;
	string shown;

	void LateUpdate ()
	{
		Text text = GetComponent<Text>();
		if (shown == null || text.text != shown) source = text.text;
		if (isReverse && source != null) {
			char[] chars = source.ToCharArray();
			System.Array.Reverse(chars);
			shown = new string(chars);
		}
		else {
			shown = source;
		}
		text.text = shown;
	}
}
