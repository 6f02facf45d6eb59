/*
 * Moves a player bullet in a straight line. Fire sets its velocity along its up axis and destroys
 * it after 3 s. On touching an Enemy it spawns an Explode effect under bulletParent, damages the
 * enemy and destroys itself; BulletCatcher only destroys it.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour {
    public int speed = 10;
    public GameObject bulletParent;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Fire()
    {
        // With speed 10 the bullet travels 10 units per second, up to about 30 units in its 3 s
        // life.
        GetComponent<Rigidbody2D>().velocity = transform.up.normalized * speed;
        Destroy(gameObject, 3);
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Enemy")
        {
            Debug.Log("Enemy hit : " + collider.name);
            var e = Basic.LoadPrefab("Explode");
            e.transform.SetParent(bulletParent.transform, false);
            e.transform.position = transform.position;
            e.GetComponent<Explode>().Fire(false);

            collider.GetComponent<Enemy>().Damage();

            Destroy(gameObject);
        }
        else if (collider.name == "BulletCatcher")
        {
            Destroy(gameObject);
        }
    }
}
