// Stand-in for the engine's Component, Behaviour and MonoBehaviour: parts attached to a GameObject.
// The engine loop (Engine.cs) calls the scripts' Awake, OnEnable, Start, Update, OnDisable and
// OnDestroy by name; MonoBehaviour starts and stops coroutines.
using System;
using System.Collections;

namespace UnityEngine {

public class Component : Object {
	internal GameObject _go;
	internal bool awoken, started;

	public GameObject gameObject { get { return _go; } }
	public Transform transform { get { return _go._transform; } }
	public string tag { get { return _go.tag; } set { _go.tag = value; } }
	public Collider collider { get { return GetComponent<Collider>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }

	internal override string GetName() { return _go.name; }
	internal override void SetName(string value) { _go.name = value; }

	// Per-frame work of built-in parts (audio, particles): real and scaled seconds.
	internal virtual void Tick(float real, float scaled) {}
	// Built-in parts' own OnEnable (an audio source playing on awake).
	internal virtual void Enabled() {}
	// Fix-ups after this component has been copied by Instantiate.
	internal virtual void OnCloned() {}

	public Component GetComponent(Type type) { return _go.GetComponent(type); }
	public T GetComponent<T>() { return _go.GetComponent<T>(); }
	public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
	public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
	public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }
	public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }

	public void SendMessage(string methodName) { _go.SendMessage(methodName); }
	public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }
	public void SendMessage(string methodName, object value, SendMessageOptions options) { _go.SendMessage(methodName, value, options); }
}

public class Behaviour : Component {
	internal bool _enabled = true;

	// Switching it on an awoken component of an active object sends OnEnable or OnDisable.
	public bool enabled {
		get { return _enabled; }
		set {
			if (_enabled == value) return;
			_enabled = value;
			if (!awoken || destroyed || !_go.activeInHierarchy) return;
			if (value) Engine.Enable(this); else Engine.Send(this, "OnDisable");
		}
	}
}

public class MonoBehaviour : Behaviour {
	// Runs the routine at once up to its first yield; see Engine for what each yielded value waits for.
	public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

	public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine, null); }
	public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, null, routine); }
	public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }
}

}
