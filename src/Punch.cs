/*
 * Homing projectile. Update turns its velocity direction at most _rotSpeed degrees per frame
 * toward targetPos and raises its speed toward maxSpeed. Fire must run first, because it assigns
 * rigid and gives the first upward velocity that Direction reads, and steering happens only while
 * isFire is true.
 */
using UnityEngine;

public class Punch : MonoBehaviour
{
    public bool isFire = false;

    Vector3 originPos;
    Vector3 targetPos;
    Rigidbody2D rigid;

    float _rotSpeed = 3f;
    float _speed = 3f;
    float nowSpeed = 1;
    float maxSpeed = 10;

    // Use this for initialization
    void Start()
    {
        originPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (isFire)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            // The sprite is rotated by Direction - 90 so that its up axis faces along the
            // velocity.
            sr.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Direction - 90));
            var forward = targetPos - transform.position;
            var targetAngle = Mathf.Atan2(forward.y, forward.x) * Mathf.Rad2Deg;
            var deltaAngle = Mathf.DeltaAngle(Direction, targetAngle);
            var angle = Direction;

            // Inside 3° the heading stays as it is; for example, a 10° difference turns the
            // heading +3° this frame, and -10° turns it -3°.
            if (Mathf.Abs(deltaAngle) < _rotSpeed)
            {
            } else if (deltaAngle > 0) {
                angle = angle + _rotSpeed;
            } else {
                angle = angle - _rotSpeed;
            }
            // Speed rises 5 per second from 1, so it reaches the cap of 10 after 1.8 s.
            nowSpeed += Time.deltaTime * 5;
            if (nowSpeed > maxSpeed)
            {
                nowSpeed = maxSpeed;
            }
            SetVelocity(angle, nowSpeed);
        }
    }

    public void Fire()
    {
        rigid = GetComponent<Rigidbody2D>();
        rigid.velocity = Vector2.up * 6;
    }

    private float Direction{
        get {
            // The heading in degrees comes from the current velocity; a zero velocity gives
            // Atan2(0, 0) = 0, that is, pointing right.
            return Mathf.Atan2(rigid.velocity.y, rigid.velocity.x) * Mathf.Rad2Deg;
        }
    }

    private void SetVelocity(float direction, float speed) {
        // Rebuilds the velocity from angle and speed, e.g. 90° at speed 6 gives (0, 6).
        float h = Mathf.Cos(Mathf.Deg2Rad * direction) * speed;
        float v = Mathf.Sin(Mathf.Deg2Rad * direction) * speed;
        rigid.velocity = new Vector2 (h, v);
    }

    public void SetReverse()
    {
        GetComponent<SpriteRenderer>().flipX = true;
    }
}
