/*
 * Moves a UI element left along its anchored x at 20 × speed units per second and wraps it from
 * -570 to 570, keeping y.
 */
using UnityEngine;

public class WCloud : MonoBehaviour {
    public float speed = 1;
    private RectTransform rt;

    // Use this for initialization
    void Start () {
        rt = GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () {
        Vector2 pos = Vector2.MoveTowards(rt.anchoredPosition, new Vector2(-570, rt.anchoredPosition.y), Time.deltaTime * 20 * speed);
        rt.anchoredPosition = pos;
        if(rt.anchoredPosition.x <= -570)
        {
            rt.anchoredPosition = new Vector2(570, rt.anchoredPosition.y);
        }
    }
}
