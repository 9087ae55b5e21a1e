/*
 * Holds one scene-wide audio manager that other code reaches through static methods, which use the
 * instance registered in Awake and so need it to have run first. A second copy logs an error and
 * destroys itself. Background music is either bgmAudioSource or, while set, a loopable source that
 * replaces it. Named one-shot clips play on objects spawned from a prefab and can pause that music
 * until they end.
 */
using System;
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    public AudioSource bgmAudioSource;

    public GameObject seAudioSourcePrefab;

    /// <summary>
    /// Parallel to clips: the name at index i selects clips[i], so both arrays must stay in the
    /// same order; with duplicate names the first one wins.
    /// </summary>
    public string[] clipNames;

    public AudioClip[] clips;

    /// <summary>
    /// Parallel to loopableAudioSources in the same way as clipNames and clips.
    /// </summary>
    public string[] loopableClipNames;
    public LoopableAudioSource[] loopableAudioSources;

    /// <summary>
    /// While this is non-null, ToggleBGM pauses and resumes it instead of bgmAudioSource.
    /// </summary>
    private LoopableAudioSource playingLoopableAudioSource;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("Already Exists!");
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void ToggleBGM(bool toPlay)
    {
        if (playingLoopableAudioSource == null)
        {
            if (toPlay)
            {
                bgmAudioSource.Play();
            }
            else
            {
                bgmAudioSource.Pause();
            }
        }
        else
        {
            if (toPlay)
            {
                playingLoopableAudioSource.Play();
            }
            else
            {
                playingLoopableAudioSource.Pause();
            }
        }
    }

    public static void PauseBGM()
    {
        instance.ToggleBGM(false);
    }

    public static void PlayBGM()
    {
        instance.ToggleBGM(true);
    }

    private IEnumerator DoPlayClip(string name, bool pauseBGM)
    {
        AudioClip clip = ClipByName(name);
        // ClipByName has already logged the unknown name, so the coroutine ends without spawning
        // an object.
        if (clip == null)
        {
            yield break;
        }

        var seAudioSourceObject = Instantiate(seAudioSourcePrefab) as GameObject;
        var seAudioSource = seAudioSourceObject.GetComponent<AudioSource>();
        seAudioSource.clip = clip;
        seAudioSource.Play();
        
        if (pauseBGM)
        {
            // This pauses a playing looping track in place of the background music.
            ToggleBGM(false);
        }

        // Scaled game time, so a 2.5 second clip resumes the music and frees its object 2.5
        // seconds later.
        yield return new WaitForSeconds(seAudioSource.clip.length);
        
        if (pauseBGM)
        {
            ToggleBGM(true);
        }

        Destroy(seAudioSourceObject);
    }

    /// <summary>
    /// Callers can yield on this to wait until the clip has finished and its object is gone.
    /// </summary>
    public static IEnumerator PlayClip(string name, bool pauseBGM = false)
    {
        yield return instance.StartCoroutine(instance.DoPlayClip(name, pauseBGM));
    }

    private AudioClip ClipByName(string name)
    {
        var index = Array.IndexOf(clipNames, name);
        if (index == -1)
        {
            Debug.LogError("Audio Clip Not Found: " + name);
            return null;
        }
        return clips[index];
    }

    public static float ClipLength(string name)
    {
        var clip = instance.ClipByName(name);
        if (clip == null)
        {
            // An unknown name gives zero, so a caller waiting for this length does not wait at
            // all.
            return 0.0f;
        }
        return clip.length;
    }

    private LoopableAudioSource LoopableAudioSourceByName(string name)
    {
        var index = Array.IndexOf(loopableClipNames, name);
        if (index == -1)
        {
            Debug.LogError("LoopableAudioSource Not Found: " + name);
            return null;
        }
        return loopableAudioSources[index];
    }

    public static void PlayLoopableClip(string name)
    {
        var audioSource = instance.LoopableAudioSourceByName(name);
        if (audioSource == null)
        {
            return;
        }
        // Stop rather than Pause, so StopLoopableClip restarts the plain music from its beginning.
        instance.bgmAudioSource.Stop();
        audioSource.Play();
        instance.playingLoopableAudioSource = audioSource;
    }

    public static void StopLoopableClip(string name)
    {
        var audioSource = instance.LoopableAudioSourceByName(name);
        if (audioSource == null)
        {
            return;
        }
        audioSource.Stop();
        instance.bgmAudioSource.Play();
        // Cleared whichever name was passed, so ToggleBGM falls back to bgmAudioSource.
        instance.playingLoopableAudioSource = null;
    }
}
