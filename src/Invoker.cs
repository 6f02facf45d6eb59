/*
 * InvokeDelayed finds the scene's Invoker and caches it, then starts a coroutine on it that waits
 * sec seconds of scaled time before calling func.
 */
using System.Collections;
using UnityEngine;

public delegate void Invokable();

// 遅延実行 (ゲーム時間で sec 秒後に呼ぶ)
public class Invoker : MonoBehaviour {
    static Invoker instance;

    public static void InvokeDelayed(Invokable func, float sec) {
        if (instance == null) instance = (Invoker)FindObjectOfType(typeof(Invoker));
        instance.StartCoroutine(instance.DoInvoke(func, sec));
    }

    IEnumerator DoInvoke(Invokable func, float sec) {
        yield return new WaitForSeconds(sec);
        func();
    }
}
