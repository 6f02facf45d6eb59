using UnityEngine;

/// <summary>
/// Menu button group: SetVisible shows it (alpha 1 over 0.2 s); after visibleTime seconds without
/// another SetVisible it fades to fadeAlpha over 1 s. The group's CanvasGroup alpha is driven here
/// so that a new fade always replaces the one running.
/// </summary>
public class AutoFadeButton : MonoBehaviour {
    public float visibleTime = 3f;
    public float fadeAlpha = 0.3f;

    float timer;
    float target = 1f;
    float speed;

    public void SetVisible() {
        this.FadeTo(1f, 0.2f);
        this.timer = this.visibleTime;
    }

    void Update() {
        if (this.timer > 0) {
            this.timer -= Time.deltaTime;
            if (this.timer <= 0) this.FadeTo(this.fadeAlpha, 1f);
        }
        CanvasGroup group = GetComponent<CanvasGroup>();
        group.alpha = Mathf.MoveTowards(group.alpha, this.target, this.speed * Time.deltaTime);
    }

    void FadeTo(float alpha, float duration) {
        this.target = alpha;
        this.speed = Mathf.Abs(alpha - GetComponent<CanvasGroup>().alpha) / duration;
    }
}
