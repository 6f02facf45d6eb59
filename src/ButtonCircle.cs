using UnityEngine;

public class ButtonCircle : MonoBehaviour {
  // Use this for initialization
  void Start () {
  
  }
  
  // Update is called once per frame
  void Update () {
    // Spins clockwise at 50 degrees per second.
    transform.Rotate(new Vector3(0,0, Time.deltaTime * -50));
  }
}
