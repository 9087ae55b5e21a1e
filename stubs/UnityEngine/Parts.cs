// Stand-in for the engine's built-in parts: Camera (main is the one tagged MainCamera), Renderer and
// Material, Collider and BoxCollider (no physics: trigger messages are never sent), AudioSource and
// AudioClip (playOnAwake; time runs with real frame time while playing, stopping at the end of the clip unless
// looping), ParticleSystem (plays for startDelay + duration on scaled time, unless looping), and
// do-nothing Gizmos, and GUI.Button (true once, in the frame after EngineHost.PressButton asked for
// a press of its text).
namespace UnityEngine {

public class Camera : Behaviour {
	Rect _rect = new Rect(0, 0, 1, 1);
	public Rect rect { get { return _rect; } set { _rect = value; } }

	public static Camera main {
		get {
			foreach (var go in Engine.objects)
				if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
					foreach (var c in go.components) if (c is Camera cam && cam._enabled) return cam;
			return null;
		}
	}
}

public class Material : Object {
	Color _color = Color.white;
	internal Material() { _name = "Material"; }
	public Color color { get { return _color; } set { _color = value; } }
}

public class Renderer : Component {
	bool _enabled = true;
	Material _material;
	public bool enabled { get { return _enabled; } set { _enabled = value; } }
	public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
	// A copied renderer gets its own material, as the engine's material property does.
	internal override void OnCloned() { if (_material != null) _material = (Material)_material.CloneRaw(); }
}

public class MeshRenderer : Renderer {}

public class Collider : Component {
	bool _enabled = true;
	public bool enabled { get { return _enabled; } set { _enabled = value; } }
}

public class BoxCollider : Collider {
	Vector3 _size = Vector3.one, _center;
	public Vector3 size { get { return _size; } set { _size = value; } }
	public Vector3 center { get { return _center; } set { _center = value; } }
}

public sealed class AudioClip : Object {
	float _length;
	internal AudioClip(string name, float length) { _name = name; _length = length; }
	public float length { get { return _length; } }
}

public class AudioSource : Behaviour {
	AudioClip _clip;
	bool playing, paused, _loop;
	float _time;

	bool _playOnAwake = true;

	public AudioClip clip { get { return _clip; } set { _clip = value; } }
	// On by default, as in the engine: the clip starts whenever the source is enabled.
	public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
	public bool loop { get { return _loop; } set { _loop = value; } }
	public bool isPlaying { get { return playing; } }
	public float time { get { return _time; } set { _time = value; } }

	// Resumes after Pause; otherwise starts the clip from the beginning.
	public void Play() {
		if (!_go.activeInHierarchy || !_enabled) {
			Debug.LogWarning("Can not play a disabled audio source");
			return;
		}
		if (!paused) _time = 0;
		paused = false;
		playing = _clip != null;
	}

	public void Pause() {
		if (!playing) return;
		playing = false;
		paused = true;
	}

	public void Stop() {
		playing = paused = false;
		_time = 0;
	}

	internal override void Enabled() { if (_playOnAwake && _clip != null) Play(); }

	internal override void Tick(float real, float scaled) {
		if (!playing) return;
		_time += real;
		if (_time < _clip.length) return;
		if (_loop && _clip.length > 0) _time %= _clip.length;
		else Stop();
	}
}

public class ParticleSystem : Component {
	bool playing, _loop;
	float elapsed, _startDelay, _duration = 5f;

	public float startDelay { get { return _startDelay; } set { _startDelay = value; } }
	// Read-only in the engine; the host sets it to give a placeholder length.
	public float duration { get { return _duration; } set { _duration = value; } }
	public bool loop { get { return _loop; } set { _loop = value; } }
	public bool isPlaying { get { return playing; } }

	public void Play() {
		if (playing) return;
		playing = true;
		elapsed = 0;
	}

	public void Stop() { playing = false; }

	internal override void Tick(float real, float scaled) {
		if (!playing) return;
		elapsed += scaled;
		if (!_loop && elapsed >= _startDelay + _duration - 1e-5f) playing = false;
	}
}

public static class Gizmos {
	public static void DrawIcon(Vector3 center, string name) {}
}

public static class GUI {
	// The text of the button the host asked to press; the engine drops it after the next frame's OnGUI.
	internal static string press;
	public static bool Button(Rect position, string text) {
		if (press == null || text != press) return false;
		press = null;
		return true;
	}
}

}
