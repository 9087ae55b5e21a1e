// Stand-in for the engine's Transform: local position, rotation and scale under a parent. The world
// position is the parent's position plus its rotation applied to localPosition scaled by the
// parent's (lossy) scale, as in the engine; setting the parent keeps the world position, rotation
// and scale. Enumerating a transform gives its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class Transform : Component, IEnumerable {
	internal Vector3 lp;
	internal Quaternion lr = Quaternion.identity;
	internal Vector3 ls = Vector3.one;
	internal Transform _parent;
	internal List<Transform> _children = new List<Transform>();

	public Vector3 localPosition { get { return lp; } set { lp = value; } }
	public Quaternion localRotation { get { return lr; } set { lr = value; } }
	public Vector3 localScale { get { return ls; } set { ls = value; } }
	public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

	public Vector3 position {
		get { return _parent == null ? lp : _parent.TransformPoint(lp); }
		set { lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
	}

	public Quaternion rotation {
		get { return _parent == null ? lr : _parent.rotation * lr; }
		set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
	}

	public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
	public Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }
	public Vector3 right { get { return rotation * Vector3.right; } }
	public Vector3 up { get { return rotation * Vector3.up; } }
	public Vector3 forward { get { return rotation * Vector3.forward; } }

	public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

	public Vector3 InverseTransformPoint(Vector3 p) {
		return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale, Vector3.zero);
	}

	static Vector3 Divide(Vector3 a, Vector3 b, Vector3 ifZero) {
		return new Vector3(b.x == 0 ? ifZero.x : a.x / b.x, b.y == 0 ? ifZero.y : a.y / b.y, b.z == 0 ? ifZero.z : a.z / b.z);
	}

	public Transform parent {
		get { return _parent; }
		set {
			if (ReferenceEquals(value, _parent)) return;
			for (var t = value; t != null; t = t._parent)
				if (t == this) { Debug.LogError("Cannot parent " + name + " under its own child"); return; }
			bool was = _go.activeInHierarchy;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			if (_parent != null) _parent._children.Remove(this);
			_parent = value;
			if (value != null) value._children.Add(this);
			position = p;
			rotation = r;
			ls = _parent == null ? s : Divide(s, _parent.lossyScale, ls);
			if (_go.activeInHierarchy != was) Engine.ActiveChanged(_go, !was);
		}
	}

	public Transform root { get { return _parent == null ? this : _parent.root; } }
	public int childCount { get { return _children.Count; } }

	// A child by name, or a path of names separated by '/'.
	public Transform Find(string name) {
		Transform t = this;
		foreach (var part in name.Split('/')) {
			Transform found = null;
			foreach (var c in t._children) if (c.name == part) { found = c; break; }
			if (found == null) return null;
			t = found;
		}
		return t;
	}

	public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

	// Moves along the object's own axes, as the engine's default (self space).
	public void Translate(Vector3 translation) { position += rotation * translation; }
	public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
	public void LookAt(Transform target) { LookAt(target.position); }

	public void LookAt(Vector3 worldPosition) {
		var d = worldPosition - position;
		if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
	}
}

}
