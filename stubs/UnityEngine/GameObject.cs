// Stand-in for the engine's GameObject: a named, tagged holder of components with a Transform,
// an active flag and messages sent by name to its MonoBehaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public sealed class GameObject : Object {
	internal List<Component> components = new List<Component>();
	internal Transform _transform;
	internal bool _activeSelf = true;
	internal bool isPrefabRoot, keep;
	string _tag = "Untagged";

	public GameObject() : this("New Game Object") {}

	public GameObject(string name) {
		_name = name;
		_transform = new Transform();
		_transform._go = this;
		components.Add(_transform);
		Engine.objects.Add(this);
	}

	public Transform transform { get { return _transform; } }
	public GameObject gameObject { get { return this; } }
	public string tag { get { return _tag; } set { _tag = value; } }
	public bool activeSelf { get { return _activeSelf; } }

	public bool activeInHierarchy {
		get {
			for (var t = _transform; t != null; t = t._parent) {
				var go = t._go;
				if (go.destroyed || !go._activeSelf || go.isPrefabRoot) return false;
			}
			return true;
		}
	}

	public void SetActive(bool value) {
		if (_activeSelf == value || destroyed) return;
		bool was = activeInHierarchy;
		_activeSelf = value;
		if (activeInHierarchy != was) Engine.ActiveChanged(this, !was);
	}

	public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent(string className) { return Engine.AddComponent(this, Engine.FindType(className)); }

	public Component GetComponent(Type type) {
		foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
		return null;
	}

	public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

	public T[] GetComponents<T>() {
		var list = new List<T>();
		foreach (var c in components) if (c is T t) list.Add(t);
		return list.ToArray();
	}

	// Only components on objects active in the hierarchy are found, as in the engine.
	public T GetComponentInChildren<T>() {
		var all = GetComponentsInChildren<T>(false);
		return all.Length > 0 ? all[0] : default(T);
	}

	public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

	public T[] GetComponentsInChildren<T>(bool includeInactive) {
		var objs = new List<GameObject>();
		Engine.CollectAll(this, objs);
		var list = new List<T>();
		foreach (var go in objs)
			if (includeInactive || go.activeInHierarchy)
				foreach (var c in go.components) if (c is T t) list.Add(t);
		return list.ToArray();
	}

	public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
	public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
	public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

	// Calls the method of that name (public or not) on every MonoBehaviour of this object, with the
	// value if the method takes one; nothing is sent to an inactive object.
	public void SendMessage(string methodName, object value, SendMessageOptions options) {
		if (destroyed || !activeInHierarchy) return;
		if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			Debug.LogError("SendMessage " + methodName + " has no receiver!");
	}
}

}
