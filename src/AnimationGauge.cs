/*
 * Each frame moves Fill.fillAmount toward Value/max, clamped to 0..1, by at most 2 per second; a
 * Value of 50 out of 100 aims at 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

// Value / max に向かって Fill をアニメーションさせるゲージ
public class AnimationGauge : MonoBehaviour {
    public int max = 100;
    public Image Fill;
    public int Value { get; set; }

    // 1秒あたりの最大変化量
    const float speed = 2f;

    void Update() {
        float target = Mathf.Clamp((float)this.Value / this.max, 0f, 1f);
        this.Fill.fillAmount = Mathf.MoveTowards(this.Fill.fillAmount, target, speed * Time.deltaTime);
    }
}
