/*
 * Spawns 20 debris pieces from the Block template at this object's origin, each with a random size
 * and velocity; Break also destroys this object after one second.
 */
using System.Collections;
using UnityEngine;

public class BreakBlock : MonoBehaviour
{
  [SerializeField]
  public GameObject Block;

  private void Start()
  {
  }

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.X))
    {
      Debug.Log("Break called");
      StartCoroutine("DoBreak");
    }
  }

  public void Break()
  {
    StartCoroutine("DoBreak");
    Destroy(gameObject, 1f);
  }

  private IEnumerator DoBreak()
  {
    for (int i = 0; i < 20; i++)
    {
      // Pieces are children of this object, so the 1 s destroy in Break removes them along with
      // it; otherwise each piece lives 0.7 s.
      GameObject piece = Instantiate(Block, transform);
      piece.transform.localPosition = Vector2.zero;
      piece.SetActive(true);
      float size = Basic.GetRandom(2, 7) + Basic.GetRandom(1, 8);
      piece.transform.localScale = new Vector2(size, size);
      float x = Basic.GetRandom(-20, 20) * 0.1f;
      float y = Basic.GetRandom(-10, 30) * 0.1f;
      piece.GetComponent<Rigidbody2D>().velocity = new Vector2(x, y);
      Destroy(piece, 0.7f);
    }
    yield return 0;
  }
}
