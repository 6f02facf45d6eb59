/*
 * Declares an empty component that has no startup or per-frame behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Game : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}
}
