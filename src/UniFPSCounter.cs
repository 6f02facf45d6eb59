/*
 * Shows frames per second in a Text label that survives scene loads, averaging over windows just
 * over one second long.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UniFPSCounter : MonoBehaviour
{
  private GUIStyle style = new GUIStyle();

  private int screenLongSide;

  private Rect boxRect;

  private int frameCount;

  private float elapsedTime;

  private double frameRate;

  private Text label;

  private void Awake()
  {
    DontDestroyOnLoad(gameObject);
    label = GetComponent<Text>();
  }

  private void Update()
  {
    frameCount++;
    elapsedTime += Time.deltaTime;
    if (elapsedTime > 1f)
    {
      // For example, 61 frames in 1.01 s gives 60.396…, shown as 60.4.
      frameRate = Math.Round(frameCount / elapsedTime, 1, MidpointRounding.AwayFromZero);
      label.text = frameRate.ToString();
      frameCount = 0;
      elapsedTime = 0f;
    }
  }
}
