/*
 * Shows or hides this object's SpriteRenderer as a lock marker for the parent Enemy, and keeps
 * isLocked, which TargetSight reads.
 */
using UnityEngine;

public class Lock : MonoBehaviour {
    public bool isLocked = false;
    public Enemy enemy;

    void Start()
    {
        enemy = transform.parent.GetComponent<Enemy>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void LockOn()
    {
        // The early return means repeated LockOn calls change nothing.
        if (isLocked) return;
        isLocked = true;
        GetComponent<SpriteRenderer>().enabled = true;
    }

    public void LockOff()
    {
        isLocked = false;
        GetComponent<SpriteRenderer>().enabled = false;
    }
}
