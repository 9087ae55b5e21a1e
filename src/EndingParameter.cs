/*
 * Pauses the background music, plays the AudioSource that Awake fetched from this object, then
 * asks the scene loader for the ending scene.
 */
using UnityEngine;

public class EndingParameter : LoadSceneParameter
{
	private AudioSource _audioSource;

	public AudioSource audioSource
	{
		get
		{
			return this._audioSource;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this._audioSource = base.GetComponent<AudioSource>();
	}

	public void MoveToEnding()
	{
		AudioManager.PauseBGM();
		this.audioSource.Play();
		LoadSceneManager.LoadEndingScene();
	}
}
