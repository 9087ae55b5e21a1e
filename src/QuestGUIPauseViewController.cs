/*
 * Forwards the pause menu's resume and quit clicks to GameManager, binding in Awake and unbinding
 * in OnDestroy.
 */
using System;
using UnityEngine;

public class QuestGUIPauseViewController : MonoBehaviour
{
	public tk2dUIItem resumeButton;

	public tk2dUIItem quitButton;

	private void Awake()
	{
		this.resumeButton.OnClick += new Action(this.OnResumeButtonClick);
		this.quitButton.OnClick += new Action(this.OnQuitButtonClick);
	}

	private void OnDestroy()
	{
		this.resumeButton.OnClick -= new Action(this.OnResumeButtonClick);
		this.quitButton.OnClick -= new Action(this.OnQuitButtonClick);
	}

	private void OnResumeButtonClick()
	{
		GameManager.Instance().ResumeGame();
	}

	private void OnQuitButtonClick()
	{
		// Restores normal time scale before quitting, so the quit does not leave time slowed or
		// stopped.
		Time.timeScale = 1f;
		GameManager.Instance().QuitQuest();
	}
}
