/*
 * Plays a clip and, while it keeps playing, jumps back from loopOut to loopIn each time playback
 * passes loopOut.
 */
using UnityEngine;
using System.Collections;

public class LoopableAudioSource : MonoBehaviour
{
    public AudioSource audioSource;
    public float loopIn = 4.772f;
    public float loopOut = 53.345f;
    
    public void Play()
    {
        audioSource.Play();
        StartCoroutine(CheckToLoop());
    }
    
    public void Pause()
    {
        audioSource.Pause();
    }
    
    public void Stop()
    {
        audioSource.Stop();
    }

    /// <summary>
    /// The overshoot is carried over: at time 53.4, 53.345 is passed, so playback jumps to 4.772 +
    /// 0.055 = 4.827. The loop ends once isPlaying is false, so checking starts again only through
    /// Play.
    /// </summary>
    private IEnumerator CheckToLoop()
    {
        while (audioSource.isPlaying) {
            if (audioSource.time > loopOut) {
                audioSource.time = loopIn + (audioSource.time - loopOut);
            }
            yield return null;
        }
    }
}
