/*
 * Turns drifting on or off for all child clouds at once, by copying one flag onto each child's
 * Cloud component.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Clouds : MonoBehaviour {
  public List<Sprite> spriteList;
  private List<GameObject> cloudList = new List<GameObject>();
  private float generateTime = 0;
  private bool isEnable = false;
  // Use this for initialization
  void Start () {
  
  }
  
  // Update is called once per frame
  void Update () {
  }
  
  public void Enable(bool isEnable)
  {
    this.isEnable = isEnable;
    // Every direct child must carry a Cloud component.
    foreach (Transform cloud in transform) {
      cloud.GetComponent<Cloud>().isEnable = isEnable;
    }
  }
}
