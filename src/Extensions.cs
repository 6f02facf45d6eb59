/*
 * Extension helpers for Unity objects, strings and lists. Each public Fade overload passes its
 * arguments to one private core, which picks the first component that carries an alpha. The core
 * then either sets that alpha at once or starts a DOTween tween on it. The RectTransform helpers
 * change one part of the size or position and keep the rest. Shuffle draws its indices through
 * Basic.GetRandom.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions {
    // 子孫を深さ優先で探す (非アクティブも含む)
    public static GameObject FindInChildren(this Transform self, string name) {
        // The search is depth first, so a child's whole subtree is searched before its next
        // sibling, and the first match in that order wins; self is never compared.
        foreach (Transform child in self) {
            if (child.name == name) return child.gameObject;
            GameObject found = child.FindInChildren(name);
            if (found != null) return found;
        }
        return null;
    }

    public static bool HasComponent<T>(this GameObject self) where T : Component {
        // Unity's overloaded null check means a missing component gives false here.
        return self.GetComponent<T>() != null;
    }

    // CanvasGroup / SpriteRenderer / Image / Text の順で透明度をフェードする
    public static void Fade(this GameObject self, float alpha) {
        self.Fade(alpha, 0f, false, 0f);
    }

    public static void Fade(this GameObject self, float alpha, float duration) {
        self.Fade(alpha, duration, false, 0f);
    }

    // isIndependentUpdate = true で Time.timeScale を無視する
    public static void Fade(this GameObject self, float alpha, float duration, bool isIndependentUpdate) {
        self.Fade(alpha, duration, isIndependentUpdate, 0f);
    }

    public static void Fade(this GameObject self, float alpha, float duration, float delay) {
        self.Fade(alpha, duration, false, delay);
    }

    /// <summary>
    /// Components are checked in the order CanvasGroup, SpriteRenderer, Image, Text. On an object
    /// that has both a CanvasGroup and an Image, only the group's alpha changes. With none of the
    /// four, nothing happens.
    /// </summary>
    static void Fade(this GameObject self, float alpha, float duration, bool isIndependentUpdate, float delay) {
        DOGetter<float> getter;
        DOSetter<float> setter;
        CanvasGroup group = self.GetComponent<CanvasGroup>();
        SpriteRenderer sprite = self.GetComponent<SpriteRenderer>();
        Graphic graphic = self.GetComponent<Image>();
        if (graphic == null) graphic = self.GetComponent<Text>();
        if (group != null) {
            getter = () => group.alpha;
            setter = a => group.alpha = a;
        } else if (sprite != null) {
            getter = () => sprite.color.a;
            // color is a struct property, so the setter copies it, changes only a and writes it
            // back, keeping the RGB values.
            setter = a => { Color c = sprite.color; c.a = a; sprite.color = c; };
        } else if (graphic != null) {
            getter = () => graphic.color.a;
            setter = a => { Color c = graphic.color; c.a = a; graphic.color = c; };
        } else {
            return;
        }
        // Only when both duration and delay are zero or less is the alpha set at once. A zero
        // duration with a positive delay still makes a tween, so the change waits for the delay.
        if (duration <= 0 && delay <= 0) {
            setter(alpha);
            return;
        }
        // The tween's target is the GameObject itself, not the component whose alpha it changes.
        DOTween.To(getter, setter, alpha, duration).SetTarget(self).SetDelay(delay).SetUpdate(isIndependentUpdate);
    }

    // RectTransform のサイズと位置
    public static void SetHeight(this GameObject self, float height) {
        RectTransform rt = self.GetComponent<RectTransform>();
        // The width keeps its current value. sizeDelta equals the size only when the anchors do
        // not stretch on that axis.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }

    public static void SetWidth(this GameObject self, float width) {
        RectTransform rt = self.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
    }

    public static void SetSize(this GameObject self, float width, float height) {
        self.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    public static Vector2 GetSize(this GameObject self) {
        return self.GetComponent<RectTransform>().sizeDelta;
    }

    public static void SetUIPos(this GameObject self, float x, float y) {
        self.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }

    public static void SetUIPosX(this GameObject self, float x) {
        RectTransform rt = self.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
    }

    public static void SetUIPosY(this GameObject self, float y) {
        RectTransform rt = self.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);
    }

    public static void AnimateTo(this GameObject self, float x, float y, float duration, Ease ease) {
        self.GetComponent<RectTransform>().DOAnchorPos(new Vector2(x, y), duration).SetEase(ease);
    }

    public static void AnimateToX(this GameObject self, float x, float duration, Ease ease) {
        RectTransform rt = self.GetComponent<RectTransform>();
        // y is read when the call is made, so the tween holds y at that value for its whole run.
        rt.DOAnchorPos(new Vector2(x, rt.anchoredPosition.y), duration).SetEase(ease);
    }

    // 文字列
    public static string RegReplace(this string self, string pattern, string replacement) {
        // Every match is replaced, not only the first.
        return Regex.Replace(self, pattern, replacement);
    }

    public static bool Match(this string self, string pattern) {
        return Regex.IsMatch(self, pattern);
    }

    // 読めないときは 0
    public static float AsFloat(this string self) {
        float value;
        // InvariantCulture with NumberStyles.Float gives "1.5" as 1.5, but "1,5" gives 0 because
        // thousands separators are not allowed; null or empty text also gives 0.
        return float.TryParse(self, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    public static int AsInt(this string self) {
        int value;
        // "12" gives 12, while "1.0", "" and null give 0.
        return int.TryParse(self, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    // 子をすべて破棄する (破棄はフレームの終わり)
    public static void Clear(this Transform self) {
        // Destroy is deferred, so the loop is not disturbed while it runs, and childCount stays
        // the same until the end of the frame.
        foreach (Transform child in self) {
            Object.Destroy(child.gameObject);
        }
    }

    // シャッフルした新しいリストを返す
    public static List<T> Shuffle<T>(this List<T> self) {
        // The copy leaves self unchanged.
        List<T> list = new List<T>(self);
        for (int i = list.Count - 1; i > 0; i--) {
            // GetRandom includes its max, so j may equal i. For three items, i=2 draws j from 0..2
            // and then i=1 draws j from 0..1, which gives each order the same chance.
            int j = Basic.GetRandom(0, i);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
        return list;
    }
}
