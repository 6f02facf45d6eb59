/*
 * Pulls each spawned item toward Const.earth every physics step and parents it to the ground when
 * it lands; on touching the ball it passes itself to Ball.AddItem and drops its Rigidbody2D.
 */
using UnityEngine;

// ドロップアイテム

public class Item : MonoBehaviour {
    private bool isGround; // 着地してるかどうか
    public bool isInvalid; // 惑星の取り込み対象かどうか

    private float accelerationScale = 1.0f; // スケールを変えると重さを変えられる
    private Rigidbody2D rigid;

    private void Start() {
        this.rigid = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate() {
        // 自前でいじってたら消してしまう
        if (!this.isInvalid && !gameObject.HasComponent<Rigidbody2D>()) {
            this.isInvalid = true;
        }

        if (!this.isInvalid) {
            // 隕石を地球の中心に向かって動かす
            var dir = Const.earth.transform.position - this.transform.position; // targetの方向
            // With the direction normalized, the force always equals accelerationScale, whatever
            // the distance.
            dir.Normalize(); // 距離に関わらず一定の力を与えるために正規化する
            this.rigid.AddForce(this.accelerationScale * dir); // 引力の大きさ
        }
    }

    public void OnCollisionEnter2D(Collision2D col) {
        if (!this.isGround && col.gameObject.tag == "Ground") {
            this.isGround = true;
            this.transform.SetParent(col.gameObject.transform);
        }
        // isInvalid also makes sure an item is handed to the ball only once.
        if (!this.isInvalid && col.gameObject.tag == "Ball") {
            this.isInvalid = true;
            Const.ball.GetComponent<Ball>().AddItem(this.gameObject);
            Destroy(this.rigid);
            Const.ball.GetComponent<Ball>().SetCountLabel();
        }
    }

    public void OnTriggerEnter2D(Collider2D col) {
    }
}
