/*
 * Spawns random enemy prefabs under the Enemies object, at a random x near the top, on a timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Emitter : MonoBehaviour
{
  [SerializeField]
  public float interval = 2f;

  [SerializeField]
  public List<GameObject> Enemies;

  private float generateTime;

  private GameObject enemyParent;

  private void Start()
  {
    enemyParent = GameObject.Find("Enemies");
  }

  private void Update()
  {
    generateTime += Time.deltaTime;
    if (generateTime >= interval)
    {
      // The timer restarts at a random fraction of interval instead of zero: a draw of 3 with
      // interval 2 gives 1.2, so the next spawn comes 0.8 s later.
      generateTime = Basic.GetRandom(0, 10) * 0.2f * interval;
      int index = Basic.GetRandom(0, Enemies.Count - 1);
      GameObject enemy = Instantiate(Enemies[index]);
      enemy.transform.SetParent(enemyParent.transform);
      float x = Basic.GetRandom(-24, 24) * 0.1f;
      enemy.transform.localPosition = new Vector3(x, 8f);
      enemy.GetComponent<Rigidbody2D>().WakeUp();
    }
  }
}
