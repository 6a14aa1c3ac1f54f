/*
 * Keeps one persistent music player across scene loads and crossfades between menu and game
 * tracks. SwitchClip sets the new clip at zero volume and starts FadeIn. StopMusic ends FadeIn and
 * starts FadeOut. The coroutines are started and stopped by name, and only string-started
 * coroutines can be stopped that way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour {

    const float maxVolume = 1f;

    public static SoundManager Instance;

    public AudioMixer masterMixer;
    public AudioSource musicSource;

    public AudioClip menuMusic;
    public AudioClip gameMusic;

	public float masterLvl;
	public float musicLvl;
	
    void Awake () {

        // The first instance survives scene loads; any later copy destroys itself, so Instance
        // always points at the first one.
        if(Instance == null) {
            Instance = this;

            DontDestroyOnLoad(this.gameObject);
        }
        else if(Instance != this){
            Destroy(this.gameObject);
        }

    }

    /// <summary>
    /// An unknown clip name still ends a fade-out and calls Play on the current clip, with no volume
    /// reset and no fade-in.
    /// </summary>
    public void SwitchClip(string clip) {

        StopCoroutine("FadeOut");
        switch(clip) {
            case "menu":
                musicSource.clip = menuMusic;
                musicSource.volume = 0f;
                StartCoroutine("FadeIn");
                break;
            case "game":
                musicSource.clip = gameMusic;
                musicSource.volume = 0f;
                StartCoroutine("FadeIn");
                break;
        }

        // Play restarts the clip from the beginning even when the clip is unchanged.
        musicSource.Play();

    }

    public void StopMusic() {
        // FadeOut only lowers the volume; the source keeps playing silently until SwitchClip is
        // called.
        StopCoroutine("FadeIn");
        StartCoroutine("FadeOut");
    }

    IEnumerator FadeIn() {
        // 0.01 every 0.1 s, so going from 0 to full volume takes about 100 steps, or roughly 10 s.
        while(musicSource.volume < maxVolume) {
            musicSource.volume += 0.01f;
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator FadeOut() {
        // 0.05 every 0.1 s, so going from full volume to 0 takes about 20 steps, or roughly 2 s.
        // AudioSource clamps volume at 0, which ends the loop.
        while (musicSource.volume > 0f) {
            musicSource.volume -= 0.05f;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
