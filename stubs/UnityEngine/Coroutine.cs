// Stand-in for the engine's yield instructions: Coroutine (what StartCoroutine returns; yielding it
// waits until it ends), WaitForSeconds (scaled time) and AsyncOperation (a background scene load).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class YieldInstruction {}

public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal bool done, killed;
	internal object wait;
	internal int frame;
	internal double until;
	internal List<Coroutine> waiters = new List<Coroutine>();
}

public sealed class WaitForSeconds : YieldInstruction {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// Progress climbs to 0.9 over a few frames and stays there until allowSceneActivation is set;
// then the scene switches at the end of the frame and isDone becomes true.
public class AsyncOperation : YieldInstruction {
	internal string scene;
	internal int frames;
	internal bool done;
	internal float _progress;

	public bool isDone { get { return done; } }
	public float progress { get { return _progress; } }
	public bool allowSceneActivation { get; set; } = true;
}

}
