/*
 * A falling enemy whose collider turns on only below y 5.4. Touching Ground explodes it and
 * notifies WGameManager; Damage breaks it into debris and throws out an item. Exploding, and
 * Damage unless Const.disableDamage is set, hide the sprite, stop physics, release Lock children
 * and destroy the object after 2 s.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
  public bool isDead;

  public bool isBig;

  /// <summary>
  /// Guards OnTriggerEnter2D so a second Ground contact in the 2 s before destruction cannot
  /// explode it again.
  /// </summary>
  private bool isExplode;

  private bool isEnable;

  private void Start()
  {
  }

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Return))
    {
      Debug.Log("Explode called");
    }
    // The collider stays off while above y 5.4, so nothing hits or triggers this enemy until it
    // has fallen below that height.
    if (!isEnable && transform.position.y <= 5.4f)
    {
      isEnable = true;
      GetComponent<Collider2D>().enabled = true;
    }
  }

  public void OnTriggerEnter2D(Collider2D collider)
  {
    Debug.Log("hit : " + collider.tag);
    if (collider.tag == "Ground" && !isExplode)
    {
      isDead = true;
      GetComponent<SpriteRenderer>().enabled = false;
      GetComponent<Rigidbody2D>().simulated = false;
      isExplode = true;
      GameObject explode = Basic.LoadPrefab("Explode");
      explode.transform.SetParent(transform, worldPositionStays: false);
      explode.transform.localScale = new Vector2(0.6f, 0.6f);
      explode.transform.localPosition = Vector2.zero;
      explode.GetComponent<Explode>().Fire();
      SoundManager.Instance.PlaySE(Config.SE.Explode);
      WGameManager.Instance.ExplodeBomb();
      Destroy(gameObject, 2f);
      DisableLock();
    }
  }

  public void Damage()
  {
    Debug.Log("Damage called");
    GameManager.Instance.Shake();
    GameObject breakBlock = Basic.LoadPrefab("BreakBlock");
    breakBlock.transform.SetParent(transform, worldPositionStays: false);
    breakBlock.transform.localPosition = Vector2.zero;
    breakBlock.GetComponent<BreakBlock>().Break();
    GameObject item = Basic.LoadPrefab("Item");
    item.transform.SetParent(Const.stageObjects.transform, worldPositionStays: false);
    item.transform.position = transform.position;
    item.GetComponent<Rigidbody>().useGravity = true;
    float x = Basic.GetRandom(-60, 60);
    float y = Basic.GetRandom(100, 250);
    float z = Basic.GetRandom(-30, 90);
    item.GetComponent<Rigidbody>().AddForce(new Vector3(x, y, z));
    // With Const.disableDamage set, the debris and the item still appear, but the enemy survives
    // and keeps its locks.
    if (!Const.disableDamage)
    {
      GetComponent<SpriteRenderer>().enabled = false;
      GetComponent<Rigidbody2D>().simulated = false;
      Destroy(gameObject, 2f);
      DisableLock();
      SoundManager.Instance.PlaySE(Config.SE.Break);
    }
  }

  /// <summary>
  /// Releases every Lock child so lasers stop treating this enemy as a locked target, then
  /// refreshes the sight's counter.
  /// </summary>
  private void DisableLock()
  {
    foreach (Transform child in transform)
    {
      if (child.GetComponent<Lock>())
      {
        child.GetComponent<Lock>().LockOff();
      }
    }
    Const.targetSight.GetComponent<TargetSight>().CounterDisp();
  }
}
