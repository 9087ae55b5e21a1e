// Stand-in for the engine's Object: the base of every engine object. It compares equal to null once
// destroyed, and holds the static Instantiate, Destroy, DontDestroyOnLoad and FindObjectOfType.
namespace UnityEngine {

public class Object {
	internal string _name;
	internal bool destroyed;

	public string name {
		get { return GetName(); }
		set { SetName(value); }
	}

	internal virtual string GetName() { return _name; }
	internal virtual void SetName(string value) { _name = value; }

	internal Object CloneRaw() { return (Object)MemberwiseClone(); }

	public override string ToString() { return name + " (" + GetType().FullName + ")"; }

	static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

	public static bool operator ==(Object a, Object b) {
		if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
		return ReferenceEquals(a, b);
	}

	public static bool operator !=(Object a, Object b) { return !(a == b); }

	public static implicit operator bool(Object o) { return !IsNull(o); }

	// A copy of a GameObject (with its children) or of a component's GameObject; fields pointing
	// into the copied hierarchy are pointed at the copy. The copy is awoken if it is active.
	public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		return Engine.Instantiate(original, position, rotation);
	}

	// Takes effect at the end of the frame; a GameObject takes its children with it.
	public static void Destroy(Object obj) { Engine.Destroy(obj); }

	public static void DontDestroyOnLoad(Object target) {
		var go = target as GameObject ?? (target as Component)?.gameObject;
		if (!IsNull(go)) go.keep = true;
	}

	// The first object or component of that type on an object active in the scene (prefabs excluded).
	public static Object FindObjectOfType(System.Type type) { return Engine.FindObjectOfType(type); }
}

}
