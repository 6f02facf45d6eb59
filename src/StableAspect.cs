/*
 * Fits a 640 by 960 design area, 4.8 units in half-height, into the screen by narrowing the camera
 * viewport.
 */
using UnityEngine;

/// <summary>
/// 画面サイズに合わせて適切な描画エリアを表示する
/// </summary>
public class StableAspect : MonoBehaviour
{
    Camera cam;

    float width = 640, height = 960, pixelPerUnit = 100;

    void Awake()
    {
        var currentAspect = (float)Screen.height / Screen.width;
        var stableAspect = height / width;

        cam = GetComponent<Camera>();
        cam.orthographicSize = height / 2 / pixelPerUnit;

        // For a 1080 by 1920 screen, the aspect is 1.78, which exceeds 1.5. The else branch then
        // gives h ≈ 0.84, with bars of about 0.08 at the top and bottom.
        if (stableAspect > currentAspect) {

            var scale = height / Screen.height;
            var w = width / (Screen.width * scale);
            cam.rect = new Rect((1 - w) / 2, 0f, w, 1f);

        } else {

            var scale = width / Screen.width;
            var h = height / (Screen.height * scale);
            cam.rect = new Rect(0f, (1 - h) / 2, 1f, h);
        }
    }
}
