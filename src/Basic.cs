using UnityEngine;

// 共通のユーティリティ
public static class Basic {
    static System.Random random = new System.Random();

    // min から max まで(max を含む)の乱数
    public static int GetRandom(int min, int max) {
        return random.Next(min, max + 1);
    }

    // Resources のプレハブから新しいインスタンスを作る
    public static GameObject LoadPrefab(string name) {
        return Object.Instantiate(Resources.Load(name) as GameObject);
    }

    // from から to への角度(度、Atan2 の向き)
    public static float GetAim(Vector3 from, Vector3 to) {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }

    // マウスのワールド座標 (z = 0)
    public static Vector3 MousePosition() {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = 0;
        return pos;
    }
}
