// The console player's ending scene (04_Ending): the staff roll with the logo, the characters rising
// on both sides and the background that takes the tap back to the title. The music comes over from
// the main scene with the ending parameter; the scene's own audio source is played only without it.
using UnityEngine;

public static partial class Scenes
{
	static void Ending()
	{
		Kit.NewScene();
		MainCamera();
		var fallback = new GameObject("fallbackAudioSource").AddComponent<AudioSource>();
		fallback.clip = EngineHost.NewClip("ending", 60);
		fallback.playOnAwake = false;
		var ending = Kit.Make<EndingViewController>("EndingViewController");
		ending.staffrollTextMesh.text = "Staff\n\nPlanning\nProgram\nGraphics\nSound\n\nThank you for playing!";
	}
}
