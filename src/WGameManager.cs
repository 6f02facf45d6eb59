/*
 * Scene manager built on GameManager. Instance finds the existing object on first use. Start
 * stores scene objects in Const, hides the Emitter and, after 5 s, fades and starts the music.
 * Update shakes the stage on every click and scrolls the OLDTVScreen static. The isShake flag
 * makes Shake ignore new calls until DoShake ends.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class WGameManager : GameManager {

    protected static WGameManager instance;
    public static WGameManager Instance
    {
        get
        {
            if (instance == null)
            {
                // The lookup runs only while the cached value is null; if none is found it logs an
                // error and returns null.
                instance = (WGameManager)FindObjectOfType(typeof(WGameManager));
                if (instance == null)
                {
                    Debug.LogError("WGameManager Instance Error");
                }
            }
            return instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        cameraPos = GameCamera.transform.position;

        Const.targetSight = GameObject.Find("TargetSight");
        Const.player = GameObject.Find("Player").GetComponent<Player>();
        Const.stageObjects = GameObject.Find("StageObjects");
        Const.fellow = GameObject.Find("Fellow");
        Const.emitter = GameObject.Find("Emitter");
        Const.enemies = GameObject.Find("Enemies");

        // The Emitter starts hidden; Player.ChangeDamage shows and hides it later.
        Const.emitter.SetActive(false);

        oldScreen = GameCamera.GetComponent<OLDTVScreen>();

        Fade(true, 0);
        // The delayed call runs 5 s after Start, then fades over 2 s and starts the game.
        Invoker.InvokeDelayed(new Invokable(() =>
        {
            Fade(false, 2);
            GameStart();
        }), 5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Shake();
        }

        // staticVertical rises 0.2 per second and goes back to 0 after passing 1, a cycle of about
        // 5 s.
        oldScreen.staticVertical += Time.deltaTime*0.2f;
        if (oldScreen.staticVertical > 1) oldScreen.staticVertical = 0;
    }

    public void GameStart()
    {
        SoundManager.Instance.PlayBGM(Config.BGM.Loop);
        SoundManager.Instance.LoopEnable();
        SoundManager.Instance.volume.BGM = 0.3f;
        SoundManager.Instance.volume.SE = 0.5f;
    }

    public void Shake(bool isBig = false)
    {
        Debug.Log("Shake called");
        // While a shake is running, new calls are ignored, including big ones from ExplodeBomb.
        if (isShake) return;
        isShake = true;
        StartCoroutine("DoShake", isBig);
    }

    IEnumerator DoShake(bool isBig)
    {
        Debug.Log("isBig : "+isBig);
        // A normal shake raises the stage 0.1 and a big one 0.2.
        float ty = isBig ? 0.2f : 0.1f;
        float tx = isBig ? 0.2f : 0.1f;
        Vector2 tPos = new Vector2(0, ty);
        Stage.transform.DOLocalMove(tPos, 0.05f);
        // The stage moves up for 0.05 s and back for 0.05 s, and after 0.1 s its position is set
        // to zero in any case.
        Stage.transform.DOLocalMove(Vector2.zero, 0.05f).SetDelay(0.05f);

        yield return new WaitForSeconds(0.1f);
        Stage.transform.localPosition = Vector3.zero;
        isShake = false;
    }

    public void ExplodeBomb()
    {
        // A bomb combines a big shake with the sky flash.
        Shake(true);
        Stage.GetComponent<Stage>().Flash();
    }
}
