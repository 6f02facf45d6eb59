using UnityEngine;

public class Cloud : MonoBehaviour {
  private Vector2 toPos;
  public bool isEnable = false;
  public float speed = 1;
  // Use this for initialization
  void Start ()
  {
    // Clouds drift left along their starting height.
    toPos = new Vector2(-12.0f, transform.position.y);
  }
  
  // Update is called once per frame
  void Update ()
  {
    if(isEnable) {
      // Travel speed is a tenth of speed per second.
      transform.position = Vector2.MoveTowards(transform.position, toPos, speed * Time.deltaTime * 0.1f);
    }

    // Past x = -10 a cloud wraps to x between 9.9 and 10.1 and y between 0 and 4.5, and drifts on
    // at its new height.
    if(transform.localPosition.x < -10) {
      float rand = Basic.GetRandom(-10,10) * 0.01f + 10;
      float randy = Basic.GetRandom(0,45) * 0.1f;
      transform.localPosition = new Vector3(rand,randy,0);
      toPos.y = transform.position.y;
    }
  }
}
