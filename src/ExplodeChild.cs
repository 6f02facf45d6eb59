/*
 * A single explosion flash: Fire shows it white for one frame, dark for 0.05 s, then 30% white for
 * 0.3 s before destroying it.
 */
using System.Collections;
using UnityEngine;

public class ExplodeChild : MonoBehaviour
{
  private void Start()
  {
  }

  private void Update()
  {
  }

  public void Fire()
  {
    StartCoroutine("DoExplode");
  }

  private IEnumerator DoExplode()
  {
    SpriteRenderer sr = GetComponent<SpriteRenderer>();
    sr.color = Colors.White;
    yield return 0;
    sr.color = Colors.Dark;
    yield return new WaitForSeconds(0.05f);
    sr.color = Colors.Alpha(Colors.White, 0.3f);
    yield return new WaitForSeconds(0.3f);
    Destroy(gameObject);
  }
}
