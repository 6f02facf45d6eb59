/*
 * Plays an explosion by cloning its first child several times at small random offsets, 0.05 s
 * apart, and destroys itself 0.4 s after the last clone. Fire must be called first because it
 * caches that child and the size mode.
 */
using System.Collections;
using UnityEngine;

public class Explode : MonoBehaviour
{
  private GameObject child;

  private bool isSmall;

  private void Start()
  {
  }

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Return))
    {
      Fire();
    }
  }

  public void Fire(bool isSmall = false)
  {
    child = transform.GetChild(0).gameObject;
    this.isSmall = isSmall;
    StartCoroutine("DoExplode");
  }

  private IEnumerator DoExplode()
  {
    // isSmall gives a single flash.
    int count = isSmall ? 1 : Basic.GetRandom(3, 5);
    for (int i = 0; i < count; i++)
    {
      GameObject pf = Instantiate(child, transform);
      pf.SetActive(true);
      float x = Basic.GetRandom(-4, 4) * 0.1f;
      float y = Basic.GetRandom(-4, 4) * 0.1f;
      pf.transform.localPosition = new Vector2(x, y);
      pf.GetComponent<ExplodeChild>().Fire();
      yield return new WaitForSeconds(0.05f);
    }
    yield return new WaitForSeconds(0.4f);
    Destroy(gameObject);
  }
}
