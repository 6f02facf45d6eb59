/*
 * Fires a repeating damage beam. Fire resets the child visuals and starts DoLaser, which tweens
 * the beam open with DOTween, turns damage on for `duration` seconds and then starts StopLaser.
 * While isEnable is set, StopLaser waits beamInterval and calls Fire again, so Enable and Disable
 * start and end the cycle. The trigger callbacks keep targetList as the set of enemies touching
 * the collider, and Update damages every listed enemy once per shotInterval while isFire is true.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class Laser : MonoBehaviour {
    private GameObject Beam;
    private GameObject Edge1;
    private GameObject Edge2;
    private GameObject Center;

    private bool isFire;
    private float duration = 3.0f;
    private float shotInterval = 0.12f;
    private float beamInterval = 1.0f;
    private float shotTime;
    private bool isEnable;

    List<GameObject> targetList = new List<GameObject>();

    void Start() {
        Init();
    }
	
	void Update() {
        if (isFire && targetList.Count > 0)
        {
            shotTime += Time.deltaTime;
            // With shotInterval 0.12 at 60 fps (about 0.0167 s a frame), the timer passes the
            // limit on the 8th frame (about 0.133 s), so each target is hit about every 0.133 s;
            // any time past the limit is dropped because shotTime is set to 0.
            if (shotTime > shotInterval)
            {
                shotTime = 0;
                foreach (GameObject obj in targetList)
                {
                    obj.GetComponent<Enemy>().Damage();
                }
            }
        }
    }

    void Init()
    {
        Beam = transform.FindInChildren("Beam");
        Edge1 = transform.FindInChildren("Edge1");
        Edge2 = transform.FindInChildren("Edge2");
        Center = transform.FindInChildren("Center");

        // Stopping coroutines here keeps a pending DoLaser or StopLaser from turning parts back on
        // or calling Fire again after a restart.
        StopAllCoroutines();

        Beam.SetActive(false);
        Center.SetActive(false);
        Edge1.SetActive(false);
        Edge2.SetActive(false);

        isFire = false;
    }

    public void Enable()
    {
        isEnable = true;
        Fire();
    }

    public void Disable()
    {
        isEnable = false;
        // DoLaser is stopped part-way so the closing animation plays at once, and isEnable being
        // false keeps StopLaser from firing again.
        StopAllCoroutines();
        StartCoroutine("StopLaser");
    }

    public void Fire() {
        Init();

        Beam.SetActive(true);
        Center.SetActive(true);
        // Both scales start at zero so the tweens in DoLaser grow them from nothing.
        Beam.transform.localScale = Vector2.zero;
        Center.transform.localScale = Vector2.zero;

        StartCoroutine("DoLaser");
    }

    IEnumerator DoLaser()
    {
        Debug.Log("DoLaser");
        Center.transform.DOScale(0.06f, 0.2f);
        // The beam becomes a one-unit-wide line, stretches to height 800 over 0.2 s, and widens to
        // 30 only once the edges appear.
        Beam.transform.localScale = new Vector2(1, Beam.transform.localScale.y);
        Beam.transform.DOScaleY(800, 0.2f);
        yield return new WaitForSeconds(0.2f);

        Edge1.SetActive(true);
        Edge2.SetActive(true);
        Beam.transform.DOScaleX(30, 0.1f);

        // Damage starts only after the opening animation has finished.
        isFire = true;

        yield return new WaitForSeconds(duration);

        StartCoroutine("StopLaser");

        yield return null;
    }

    IEnumerator StopLaser()
    {
        isFire = false;
        Edge1.SetActive(false);
        Edge2.SetActive(false);

        Center.transform.DOScale(0, 0.2f);
        Beam.transform.DOScaleX(1, 0.1f);
        Beam.transform.DOScaleY(0, 0.1f);
        yield return new WaitForSeconds(0.1f);

        if (isEnable)
        {
            yield return new WaitForSeconds(beamInterval);
            Fire();
        }

        yield return null;
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        Debug.Log("hit : " + collider.name);
        // Only objects tagged Enemy are tracked, and the Contains check keeps an enemy from being
        // listed twice and damaged twice per tick.
        if (collider.tag == "Enemy")
        {
            if (!targetList.Contains(collider.gameObject))
            {
                targetList.Add(collider.gameObject);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        if (targetList.Contains(collider.gameObject))
        {
            targetList.Remove(collider.gameObject);
        }
    }
}
