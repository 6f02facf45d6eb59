/*
 * Turns a gauge arrow to a clamped angle and plays a tick whenever the angle's size moves more
 * than two degrees from the last tick.
 */
using UnityEngine;

public class CircleGauge : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetAngle(float angle)
	{
		angle = Mathf.Clamp(angle, -51f, 51f);
		this.Arrow.transform.eulerAngles = new Vector3(0f, 0f, angle);
		float diff = Mathf.Abs(Mathf.Abs(angle) - this.tmpDeg);
		if (diff > 2f)
		{
			this.tmpDeg = Mathf.Abs(angle);
			SoundManager.Instance.PlaySE(Config.SE.Tick);
		}
	}

	public GameObject Arrow;

	/// <summary>
	/// Angle size at the last tick, with the sign dropped, so -10 and 10 count as the same.
	/// </summary>
	private float tmpDeg;
}
