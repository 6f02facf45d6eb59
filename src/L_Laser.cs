/*
 * A homing laser: Fire launches it toward a locked target, Update steers it, and Off ends it on an
 * enemy hit, on a lost target or after 2 s, releasing the target's lock. Until the laser is within
 * 1 unit, turns are capped at _rotSpeed degrees, the heading snaps to a 45° grid and each re-aim
 * waits for rotationInterval.
 */
using UnityEngine;

public class L_Laser : MonoBehaviour
{
  private bool isFire;

  private float _rotSpeed = 45f;

  private float rotationInterval;

  private float rotationTime;

  private float speed = 20f;

  private Vector3 originPos;

  private Vector3 targetPos;

  private Rigidbody2D rigid;

  private GameObject target;

  private float lifeTime;

  private bool distFlag;

  private void Start()
  {
    rigid = GetComponent<Rigidbody2D>();
  }

  private void Update()
  {
    if (!isFire)
    {
      return;
    }
    // A missing, dead or unlocked target ends the laser instead of steering toward it.
    if (target == null || target.GetComponent<Lock>().enemy.isDead || !target.GetComponent<Lock>().isLocked)
    {
      Off();
      return;
    }
    if (!distFlag)
    {
      rotationTime += Time.deltaTime;
      if (rotationTime < rotationInterval)
      {
        return;
      }
      rotationTime = 0f;
      float distance = Vector2.Distance(target.transform.position, transform.position);
      // Once within 1 unit, steering is free-angle and turns up to 90° per step for the final
      // approach; distFlag is never reset.
      if (distance < 1f)
      {
        distFlag = true;
        _rotSpeed = 90f;
      }
    }
    Vector2 forward = target.transform.position - transform.position;
    float targetAngle = Mathf.Atan2(forward.y, forward.x) * Mathf.Rad2Deg;
    float deltaAngle = Mathf.DeltaAngle(Direction, targetAngle);
    float angle = Direction;
    // Clamps the turn: with a heading of 0°, a target at 100° and _rotSpeed 45, the result is 45°;
    // a delta smaller than _rotSpeed keeps the current heading.
    angle = Mathf.Abs(deltaAngle) < _rotSpeed ? angle : (deltaAngle > 0f ? angle + _rotSpeed : angle - _rotSpeed);
    // Before distFlag is set, the heading floors to the 45° grid: 45 stays 45, 30 becomes 0 and
    // -10 becomes -45.
    float direction = distFlag ? angle : Mathf.Floor(angle / _rotSpeed) * _rotSpeed;
    SetVelocity(direction, speed);
  }

  private float Direction => Mathf.Atan2(rigid.velocity.y, rigid.velocity.x) * Mathf.Rad2Deg;

  private void SetVelocity(float direction, float speed)
  {
    float x = Mathf.Cos(Mathf.Deg2Rad * direction) * speed;
    float y = Mathf.Sin(Mathf.Deg2Rad * direction) * speed;
    rigid.velocity = new Vector2(x, y);
  }

  public void Fire(GameObject target, float deg)
  {
    rigid = GetComponent<Rigidbody2D>();
    transform.Rotate(new Vector3(0f, 0f, deg));
    isFire = true;
    this.target = target;
    // rigid is fetched here because Fire can run before Start.
    rigid.velocity = transform.up.normalized * speed;
    // A laser that reaches nothing in 2 s goes through Off too, so its target's lock is released.
    Invoke("Off", 2f);
  }

  public void OnTriggerEnter2D(Collider2D collider)
  {
    Debug.Log("hit : " + collider.name);
    if (collider.tag == "Enemy")
    {
      Debug.Log("Enemy hit : " + collider.name);
      GameObject explode = Basic.LoadPrefab("Explode");
      explode.transform.SetParent(transform.parent, worldPositionStays: false);
      explode.transform.position = transform.position;
      explode.GetComponent<Explode>().Fire();
      Off();
      collider.GetComponent<Enemy>().Damage();
    }
  }

  private void Off()
  {
    isFire = false;
    GetComponent<SpriteRenderer>().enabled = false;
    rigid.simulated = false;
    Destroy(gameObject, 0.1f);
    if (target != null)
    {
      target.GetComponent<Lock>().LockOff();
    }
  }
}
