/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

public class RestoreButton : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }
}
