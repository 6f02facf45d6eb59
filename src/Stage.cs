/*
 * Sets the sky sprite's color to skyColor at start, turns the isEnable flag of every Cloud under
 * Clouds on or off, and makes the sky flash white a random number of times through the DoFlash
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class Stage : MonoBehaviour {
    public GameObject Sky;
    public GameObject Clouds;
    public Color skyColor;

    // Use this for initialization
    void Start () {
        Sky.GetComponent<SpriteRenderer>().color = skyColor;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CloudsEnable(bool isTrue)
    {
        foreach (Transform child in Clouds.transform)
        {
            // Children without a Cloud component are skipped.
            if (child.gameObject.HasComponent<Cloud>())
                child.GetComponent<Cloud>().isEnable = isTrue;
        }
    }

    public void Flash()
    {
        StartCoroutine("DoFlash");
    }

    IEnumerator DoFlash()
    {
        var count = Basic.GetRandom(1, 3);
        SpriteRenderer sr = Sky.GetComponent<SpriteRenderer>();
        // Each pass shows white for 0.1 s and then skyColor for 0.1 s, so the sky always ends on
        // skyColor.
        for (var i=0 ;i<count ;i++)
        {
            sr.color = Colors.White;
            yield return new WaitForSeconds(0.1f);
            sr.color = skyColor;
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
    }
}
