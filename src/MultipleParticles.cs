/*
 * Starts every particle system in the set and, optionally, an audio clip timed to each one's start
 * delay. Play finishes only once none of them is still playing.
 */
using UnityEngine;
using System.Collections;

public class MultipleParticles : MonoBehaviour
{
    public ParticleSystem[] particles;
    public string audioClipName;
    public bool pauseBGM;

    public IEnumerator Play() {
        foreach (ParticleSystem particle in particles) {
            particle.Play();
            // A null or empty audioClipName plays no sound; otherwise one clip plays per particle
            // system.
            if (audioClipName != null && audioClipName.Length > 0) {
                StartCoroutine(PlayAudio(particle));
            }
        }

        while (IsPlaying()) {
            yield return null;
        }
    }

    private IEnumerator PlayAudio(ParticleSystem particle) {
        if (particle.startDelay > 0f) {
            yield return new WaitForSeconds(particle.startDelay);
        }
        yield return StartCoroutine(AudioManager.PlayClip(audioClipName, pauseBGM));
    }

    private bool IsPlaying() {
        foreach (ParticleSystem particle in particles) {
            if (particle.isPlaying) return true;
        }
        return false;
    }
}
