/*
 * Plays music and sound effects through two AudioSources, picking clips by index or by Config
 * enum. Instance finds the scene's SoundManager on first use and caches it, logging an error when
 * there is none. Update first advances the music fade-out, if one is running, and then copies the
 * volume settings onto both sources. Because of this, changes to the volume object take effect on
 * the next frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public List<AudioClip> bgmList;
    public List<AudioClip> seList;
    public AudioSource bgmSource;
    public AudioSource seSource;

    public class Volume {
        public float BGM = 1f;
        public float SE = 1f;
        public bool Mute;
    }
    public Volume volume = new Volume();

    // BGM のフェード係数 (1 = そのまま)
    float fade = 1f;
    float fadeTime;
    bool isFading;

    protected static SoundManager instance;
    public static SoundManager Instance {
        get {
            if (instance == null) {
                instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
                if (instance == null) {
                    Debug.LogError("SoundManager Instance Error");
                }
            }
            return instance;
        }
    }

    void Update() {
        if (this.isFading) {
            // fade falls by deltaTime/fadeTime each frame. FadeOut(2) at 60 fps lowers it by 1/120
            // per frame and stops the music after 2 s. A fadeTime of 0 or less drops it to 0 at
            // once.
            this.fade = this.fadeTime > 0 ? this.fade - Time.deltaTime / this.fadeTime : 0;
            if (this.fade <= 0) {
                this.fade = 0;
                this.isFading = false;
                this.bgmSource.Stop();
            }
        }
        this.ApplyVolume();
    }

    void ApplyVolume() {
        // The music volume is the setting scaled by the fade, for example 0.8 × 0.5 = 0.4 halfway
        // through a fade-out.
        this.bgmSource.volume = this.volume.BGM * this.fade;
        this.seSource.volume = this.volume.SE;
        this.bgmSource.mute = this.volume.Mute;
        this.seSource.mute = this.volume.Mute;
    }

    public void PlayBGM(int num) {
        // num must be a valid index into bgmList; Config.BGM values map to indexes in declaration
        // order.
        this.bgmSource.clip = this.bgmList[num];
        // Starting a track cancels any fade-out and restores full volume before play starts.
        this.fade = 1f;
        this.isFading = false;
        this.ApplyVolume();
        this.bgmSource.Play();
    }

    public void PlayBGM(Config.BGM bgm) {
        this.PlayBGM((int)bgm);
    }

    public void PlaySE(int num) {
        this.seSource.PlayOneShot(this.seList[num], this.volume.SE);
    }

    public void PlaySE(Config.SE se) {
        this.PlaySE((int)se);
    }

    // seconds 秒かけて BGM をフェードアウトして止める
    public void FadeOut(float seconds) {
        // Restarts from full volume, even if a fade is already running.
        this.fade = 1f;
        this.fadeTime = seconds;
        this.isFading = true;
    }

    public void Pause(bool isPause) {
        if (isPause) {
            this.bgmSource.Pause();
            this.seSource.Pause();
        } else {
            this.bgmSource.UnPause();
            this.seSource.UnPause();
        }
    }

    public void LoopEnable() {
        // This only switches looping on; nothing in this class turns it off.
        this.bgmSource.loop = true;
    }
}
