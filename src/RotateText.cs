/*
 * Every frame, forces localScale.x negative when isReverse is set and positive otherwise, keeping
 * its size.
 */
using UnityEngine;

// 右から左の言語用に localScale.x で左右反転する
public class RotateText : MonoBehaviour
{
	public bool isReverse;

	void Update ()
	{
		Vector3 scale = transform.localScale;
		scale.x = isReverse ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		transform.localScale = scale;
	}
}
