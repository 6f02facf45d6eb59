/*
 * Mouse-driven aiming reticle that also does lock-on for the Laser weapon. While the button is
 * held, it follows the cursor, offset by Weapon.Diff and clamped. For Shot it only turns the
 * player's circle gauge, and for Beam it does nothing more. For Laser, EnemyLock objects touching
 * the collider queue in waitList, move one per waitInterval into targetList with their Lock shown,
 * and shootWaitLimit after the last lock the whole list is fired through Player.Fire and a lock
 * cooldown begins. Press and release call Open and Close, and Close also fires whatever is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class TargetSight : MonoBehaviour
{
    public Color IndicatorOnColor;
    public Color IndicatorOffColor;
    public Color TargetAreaColor;
    public Color TargetAreaOffColor;

    public float targetInterval = 0.5f;
    public float waitInterval = 0.1f;
    /// <summary>
    /// shootWait goes back to 0 each time a target is added, so a volley comes 0.4 s after the
    /// latest lock.
    /// </summary>
    private float shootWaitLimit = 0.4f;

    public int targetMax = 8;
    /// <summary>
    /// Lock cooldown: while it is positive, OnTriggerStay2D queues nothing and the lock bar fills.
    /// </summary>
    private float targetTime = 0;
    private float waitTime = 0;
    private float shootWait = 0;

    private GameObject indicator;
    private GameObject UIParts;
    private GameObject TargetArea;
    private GameObject LockImage;
    private GameObject LockBar;
    private GameObject TargetCollider;
    private GameObject ItemCollector;

    private Vector2 diff;
    private List<GameObject> targetList = new List<GameObject>();
    private List<GameObject> waitList = new List<GameObject>();

    public Weapon.Type type;

    private bool isFire;

    // Use this for initialization
    void Start()
    {
        indicator = transform.FindInChildren("Indicator");
        TargetArea = transform.FindInChildren("TargetArea");
        TargetCollider = TargetArea.transform.FindInChildren("Collider");

        LockImage = transform.FindInChildren("Lock");
        LockBar = LockImage.transform.FindInChildren("Bar");
        LockImage.SetActive(false);

        UIParts = transform.FindInChildren("UIParts");
        UIParts.SetActive(false);

        ItemCollector = transform.FindInChildren("ItemCollector");

        GetComponent<SpriteRenderer>().enabled = false;
        TargetArea.transform.localScale = new Vector2(0, 0.6f);
        TargetArea.GetComponent<SpriteRenderer>().color = TargetAreaOffColor;

        Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (targetTime > 0)
        {
            targetTime -= Time.deltaTime;
            if (targetTime <= 0)
            {
                LockImage.SetActive(false);
                // At the end of the cooldown the collider shrinks to zero and tweens back to 3.1,
                // so enemies already overlapping cause trigger events again.
                TargetCollider.transform.localScale = Vector2.zero;
                TargetCollider.transform.DOScale(3.1f, 0.2f);
            }
            else
            {
                // Example: targetInterval 0.5 and targetTime 0.2 give a fill of (0.5 - 0.2) / 0.5
                // = 0.6.
                LockBar.GetComponent<Image>().fillAmount = (targetInterval - targetTime) / targetInterval;
            }
        }

        // Up is handled before Down, which matters only when both happen in the same frame.
        if (Input.GetMouseButtonUp(0))
        {
            Close();
        }
        if (Input.GetMouseButtonDown(0))
        {
            Open();
        }
        if (Input.GetMouseButton(0))
        {
            Vector2 pos = Basic.MousePosition();
            // For Laser the sight sits 1.2 above the cursor, while ItemCollector stays at the raw
            // cursor position.
            var transPos = pos + Weapon.Diff(type);
            // Example: a Laser cursor at (0, 4) gives (0, 5.2), and the clamp brings y down to
            // 4.1.
            transPos.x = Mathf.Clamp(transPos.x, -5.8f, 5.8f);
            if (type == Weapon.Type.Laser)
            {
                transPos.y = Mathf.Clamp(transPos.y, -0.7f, 4.1f);
            }
            else
            {
                transPos.y = Mathf.Clamp(transPos.y, -1.6f, 4.6f);
            }
            transform.position = transPos;
            ItemCollector.transform.position = pos;
            if (Const.player.weapon == Weapon.Type.Shot)
            {
                // The -1.5 cutoff matches Player.Update, so the gauge stops turning where shots
                // are blocked.
                if (transform.position.y < -1.5f) return;
                var degree = Basic.GetAim(Const.player.transform.position, transform.position) - 90;
                // The gauge turns to 90% of the aim angle, e.g. 40° becomes 36°.
                degree = degree * 0.9f;
                Const.player.CircleGauge.GetComponent<CircleGauge>().SetAngle(degree);
                return;
            }
            if (Const.player.weapon == Weapon.Type.Beam)
            {
                return;
            }
            // The queue empties one object per interval: 3 waiting with a 0.1 s interval are all
            // locked after about 0.3 s of holding.
            if (waitList.Count > 0)
            {
                waitTime += Time.deltaTime;
                if (waitTime >= waitInterval)
                {
                    AddTarget();
                    waitTime = 0;
                }
            }
            if (targetList.Count > 0)
            {
                shootWait += Time.deltaTime;
                if (shootWait >= shootWaitLimit)
                {
                    Fire();
                    shootWait = 0;
                    // Lock starts the cooldown after every timed volley.
                    Lock();
                }
            }
        }
    }

    void Init()
    {
        foreach (GameObject obj in targetList)
        {
            obj.GetComponent<Lock>().LockOff();
        }
        targetList.Clear();
        waitList.Clear();

        CounterDisp();
        waitTime = 0;
        // Init puts the sight back in Laser mode after turning off the Lock of any listed target
        // and clearing both lists.
        type = Weapon.Type.Laser;
    }

    private void Fire()
    {
        isFire = true;
        if (targetList.Count > 0) SoundManager.Instance.PlaySE(Config.SE.MultiLock);

        int i = 0;
        foreach (GameObject target in targetList)
        {
            // Spread by index: i/2 is integer division, so i=0 gives -30, i=1 gives +30, i=2 gives
            // -60 and i=3 gives +60, pairing shots on both sides with a widening angle.
            float wide = Mathf.Floor(i / 2) * 30 + 30;
            wide = i % 2 == 1 ? wide : -wide;
            Debug.Log(i + " : " + wide);
            Const.player.Fire(target, wide);
            i++;
        }
        targetList.Clear();

        // isFire stays true for 0.4 s after each volley.
        Invoker.InvokeDelayed(new Invokable(() => {
            isFire = false;
        }), 0.4f);
    }

    private void Lock()
    {
        targetTime = targetInterval;
        LockImage.SetActive(true);
        LockBar.GetComponent<Image>().fillAmount = 1;
        // The collider shrinks to zero so nothing new is touched until Update brings it back when
        // the cooldown ends.
        TargetCollider.transform.localScale = Vector2.zero;
    }

    public void Open()
    {
        // Open and Close act only in Laser mode.
        if (type != Weapon.Type.Laser) return;

        StopAllCoroutines();
        StartCoroutine("DoOpen");

        LockImage.SetActive(false);
        TargetCollider.SetActive(true);
        diff = transform.position - Basic.MousePosition();
        Debug.Log("Diff : " + diff);
    }

    IEnumerator DoOpen()
    {
        // The collider grows back over 0.2 s, while the target area first grows taller and then
        // wider, 0.1 s for each step.
        TargetCollider.transform.localScale = Vector2.zero;
        TargetCollider.transform.DOScale(3.1f, 0.2f);

        TargetArea.transform.localScale = new Vector2(0.01f, 0);
        TargetArea.transform.DOScaleY(0.6f, 0.1f);
        TargetArea.GetComponent<SpriteRenderer>().color = TargetAreaOffColor;
        yield return new WaitForSeconds(0.1f);

        TargetArea.GetComponent<SpriteRenderer>().color = TargetAreaColor;
        TargetArea.transform.DOScaleX(0.8f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        UIParts.SetActive(true);
        GetComponent<SpriteRenderer>().enabled = true;
        TargetCollider.transform.localScale = new Vector2(3.1f, 3.1f);
        yield return null;

        // targetTime is zeroed one frame after the animation, so a cooldown left over from the
        // last press does not carry into this hold.
        targetTime = 0;
    }

    public void Close()
    {
        if (type != Weapon.Type.Laser) return;

        StopAllCoroutines();

        // The collider is turned off before the volley, so no trigger events come in during the
        // closing animation.
        TargetCollider.SetActive(false);
        // Release fires every locked target at once, even if shootWaitLimit has not been reached.
        Fire();

        StartCoroutine("DoClose");
    }

    IEnumerator DoClose()
    {
        UIParts.SetActive(false);

        GetComponent<SpriteRenderer>().enabled = false;
        TargetArea.transform.DOScaleX(0.01f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        TargetArea.GetComponent<SpriteRenderer>().color = TargetAreaOffColor;
        TargetArea.transform.DOScaleY(0, 0.1f);
        yield return new WaitForSeconds(0.1f);
        // The end state, width 0 and height 0.6, matches the hidden state that Start sets.
        TargetArea.transform.localScale = new Vector2(0, 0.6f);
    }

    public void CounterDisp()
    {
        var count = targetList.Count;
        // Entries whose Lock reports unlocked are set to null and then removed in one pass, so the
        // indices stay valid during the loop.
        for (var i=0 ; i<targetList.Count ; i++)
        {
            var obj = targetList[i];
            if (!obj.GetComponent<Lock>().isLocked)
            {
                targetList[i] = null;
            }
        }
        targetList.RemoveAll(s => s == null);

        for (var i = 0; i < indicator.transform.childCount; i++)
        {
            var img = indicator.transform.GetChild(i).GetComponent<Image>();
            // Indicator i is lit when i < count; with targetMax 8, only children 0–7 are shown.
            img.color = (count > i) ? IndicatorOnColor : IndicatorOffColor;
            img.enabled = (i < targetMax) ? true : false;
        }
    }

    private void AddTarget()
    {
        var target = waitList[0];
        targetList.Add(target);
        target.GetComponent<Lock>().LockOn();
        waitList.RemoveAt(0);
        CounterDisp();

        // When a ninth target (with targetMax 8) goes over the limit, the list is fired at once
        // and the cooldown begins.
        if (targetList.Count > targetMax)
        {
            Fire();
            Lock();
        }
        shootWait = 0;
        SoundManager.Instance.PlaySE(Config.SE.Lock);
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
    }

    public void OnTriggerStay2D(Collider2D collider)
    {
        if (targetTime > 0) return;

        if (collider.tag == "EnemyLock")
        {
            // An object already queued or locked is not queued again.
            if (targetList.Contains(collider.gameObject) || waitList.Contains(collider.gameObject))
            {
                return;
            }
            waitList.Add(collider.gameObject);
            CounterDisp();
        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "EnemyLock")
        {
            // Only queued objects are dropped on exit; locked targets stay in targetList after
            // they leave.
            if (waitList.Contains(collider.gameObject))
            {
                waitList.Remove(collider.gameObject);
            }
        }
    }

    public void Change(Weapon.Type type)
    {
        // The type is stored before anything else, so the Open call below sees the new type.
        this.type = type;

        StopAllCoroutines();

        if (type == Weapon.Type.Laser)
        {
            GetComponent<SpriteRenderer>().enabled = true;
            TargetArea.SetActive(true);
            UIParts.SetActive(true);
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = false;
            TargetArea.SetActive(false);
            UIParts.SetActive(false);
            Open();
        }
    }
}
