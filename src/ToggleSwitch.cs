/*
 * Set shows On and hides Off for true, and the reverse for false.
 */
using UnityEngine;

// オン/オフ表示の切り替えスイッチ
public class ToggleSwitch : MonoBehaviour {
  public GameObject On;
  public GameObject Off;

  public void Set(bool value) {
    On.SetActive(value);
    Off.SetActive(!value);
  }
}
