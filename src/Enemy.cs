using UnityEngine;

public class Enemy : MonoBehaviour
{
  public bool isDead;

  public bool isBig;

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
    // The collider turns on only once the enemy falls to y 5.4. Before that it cannot be hit or
    // hit the ground.
    if (!isEnable && base.transform.position.y <= 5.4f)
    {
      isEnable = true;
      GetComponent<Collider2D>().enabled = true;
    }
  }

  public void OnTriggerEnter2D(Collider2D collider)
  {
    Debug.Log("hit : " + collider.tag);
    // isExplode makes a ground hit count only once.
    if (collider.tag == "Ground" && !isExplode)
    {
      isDead = true;
      GetComponent<SpriteRenderer>().enabled = false;
      GetComponent<Rigidbody2D>().simulated = false;
      isExplode = true;
      GameObject gameObject = Basic.LoadPrefab("Explode");
      gameObject.transform.SetParent(base.transform, worldPositionStays: false);
      gameObject.transform.localScale = new Vector2(0.6f, 0.6f);
      gameObject.transform.localPosition = Vector2.zero;
      gameObject.GetComponent<Explode>().Fire();
      SoundManager.Instance.PlaySE(3);
      WGameManager.Instance.ExplodeBomb();
      // Destruction is delayed 2 s so the child explosion can finish playing.
      UnityEngine.Object.Destroy(base.gameObject, 2f);
      DisableLock();
    }
  }

  /// <summary>
  /// Debris and the item spawn on every hit. With Const.disableDamage set, the enemy itself
  /// survives.
  /// </summary>
  public void Damage()
  {
    Debug.Log("Damage called");
    GameManager.Instance.Shake();
    GameObject gameObject = Basic.LoadPrefab("BreakBlock");
    gameObject.transform.SetParent(base.transform, worldPositionStays: false);
    gameObject.transform.localPosition = Vector2.zero;
    gameObject.GetComponent<BreakBlock>().Break();
    GameObject gameObject2 = Basic.LoadPrefab("Item");
    gameObject2.transform.SetParent(Const.stageObjects.transform, worldPositionStays: false);
    gameObject2.transform.position = base.transform.position;
    gameObject2.GetComponent<Rigidbody>().useGravity = true;
    float x = Basic.GetRandom(-60, 60);
    float y = Basic.GetRandom(100, 250);
    float z = Basic.GetRandom(-30, 90);
    gameObject2.GetComponent<Rigidbody>().AddForce(new Vector3(x, y, z));
    if (!Const.disableDamage)
    {
      GetComponent<SpriteRenderer>().enabled = false;
      GetComponent<Rigidbody2D>().simulated = false;
      UnityEngine.Object.Destroy(base.gameObject, 2f);
      DisableLock();
      SoundManager.Instance.PlaySE(0);
    }
  }

  /// <summary>
  /// Releases every lock attached to this enemy, then updates the sight counter.
  /// </summary>
  private void DisableLock()
  {
    foreach (Transform item in base.transform)
    {
      if ((bool)(Object)item.GetComponent<Lock>())
      {
        item.GetComponent<Lock>().LockOff();
      }
    }
    Const.targetSight.GetComponent<TargetSight>().CounterDisp();
  }
}
