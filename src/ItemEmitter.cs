/*
 * Turns tapping into a heart level from 1 to 7 and spawns items while the player keeps tapping.
 * Each tap adds 10 to tapCount, frames without a tap drain it by the level, and crossing the
 * threshold moves the level up or down and refreshes the label and gauge. genTime fills at a rate
 * set by the level, and each time it reaches interval one Panda or DeepOne item spawns under this
 * object and is counted in Const.pandaCount. OnEnable resets all of it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemEmitter : MonoBehaviour {
    public Text PandaLabel;
    public Image Heart;
    public AnimationGauge HeartGauge;
    public List<Sprite> spriteList;
    private float genTime;
    private float interval = 3f;
    private int heartLevel = 1;
    private int heartNext = 100;
    public bool isEnable;
    private int tapCount;
    private float toRate;
    private float countInterval;
    private bool isTap;
    private float tapInterval;
    private float tapInterval2;

    private void Start() {

    }

    private void Update() {
        // Nothing updates once the item limit is reached or the ending has finished.
        if (Const.pandaCount >= Const.pandaLimit || Const.isFinish) {
            return;
        }

        this.tapInterval += Time.deltaTime;
        // isTap stays true for 0.2 seconds after the last tap, so the drain below pauses during
        // that time.
        if (this.tapInterval > 0.2f) {
            isTap = false;
        }

        this.tapInterval2 += Time.deltaTime;
        if (Input.GetMouseButtonDown(0)) {
            this.tapCount += 10;
            this.tapInterval = 0;
            this.tapInterval2 = 0;
            this.isTap = true;
        }

        // In auto mode or after the end, every frame counts as a tap and adds 1.
        if (Const.isAuto || Const.isEnd) {
            this.isTap = true;
            this.tapCount++;
        }

        //レベルアップ
        int familyCount = this.heartLevel;
        // Level up example: at level 1 with heartNext 100, a count of 101 gives level 2, heartNext
        // 200 and a count of 10. At level 7 the level holds.
        if (tapCount > heartNext) {
            if (heartLevel < 7) {
                ++this.heartLevel;
                this.heartNext = 100 * heartLevel;
                this.tapCount = (int) (0.05f * heartNext);
                this.HeartGauge.max = this.heartNext;
                this.SetLabel();
                familyCount = this.heartLevel; // 家族数
            } else {
                familyCount = this.heartLevel + 1; // 家族数
            }
        }

        //タップレス
        if (!this.isTap) {
            this.tapCount -= this.heartLevel;
        }

        //レベルダウン
        if (tapCount < 0) {
            if (heartLevel > 1) {
                this.heartLevel--;
                this.heartNext = 100 * heartLevel;
                this.SetLabel();
                this.tapCount = (int) (0.95f * this.heartNext);
                this.HeartGauge.max = this.heartNext;
            } else {
                this.tapCount = 0;
            }
        }

        // ラベル＆ゲージ
        this.HeartGauge.Value = this.tapCount;

        //ハート
        float heat = this.heartLevel;
        // genTime grows only within 2 seconds of a tap or in auto mode, at half the level per
        // second; at level 4 it reaches the interval of 3 in 1.5 seconds.
        if (this.tapInterval2 < 2f || Const.isAuto) {
            genTime += Time.deltaTime * heat * 0.5f;
        }
        var heartRate = genTime / this.interval;
        if (heartRate > 1) {
            heartRate = 1;
        }
        this.Heart.fillAmount = heartRate;


        // アイテム生成
        if (genTime >= this.interval) {
            genTime = 0;
            string itemStr = Const.isAnother ? "DeepOne" : "Panda";
            GameObject item = Basic.LoadPrefab(itemStr);
            item.transform.SetParent(this.transform);
            // Items spawn at local x of 5 to 10 and y of -6 to 4, with a random rotation.
            var rangeX = Basic.GetRandom(50, 100) / 10f;
            var rangeY = Basic.GetRandom(-60, 40) / 10f;
            item.transform.localPosition = new Vector3(rangeX, rangeY, 0);
            var rangeDeg = Basic.GetRandom(0, 360);
            item.transform.Rotate(new Vector3(0, 0, rangeDeg));
            ++Const.pandaCount;
        }
    }

    public void OnEnable() {
        this.Heart.fillAmount = 0;
        this.heartLevel = 1;
        this.heartNext = 100;
        this.HeartGauge.Value = 0;
        this.HeartGauge.max = this.heartNext;
        this.tapCount = 0;
        this.toRate = 0;
        this.countInterval = 0;
        this.tapInterval = 0;
        this.tapInterval2 = 0;
        this.isTap = false;
        this.SetLabel();
    }

    // 文字セット
    private void SetLabel() {
        string countKey = "Family1";
        if (this.heartLevel > 1) {
            countKey = "Family" + heartLevel.ToString();
        }
        this.PandaLabel.text = TextData.Instance.GetText(countKey);
    }
}
