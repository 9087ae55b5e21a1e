// Stand-in for the tween library: a working replacement. Each call adds an iTween component to the
// target; it runs in Update on scaled time, and at the end sends oncomplete and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType {
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	private enum Kind { Move, Scale, Rotate, Value, Shake }

	private Hashtable args;
	private Kind kind;
	private string vectorKey;
	private bool local, relative, started, done, backwards, endSet, maskX, maskY, maskZ;
	private Vector3 start, end;
	private float from, to, time, delay, elapsed;
	private LoopType loopType;
	private Func<float, float> curve;

	// Entry points. Keys of the hashtable are matched whatever their case.

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, "position", false, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, "position", false, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, "scale", false, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, "scale", false, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, "rotation", false, false); }
	/// <summary>Turns by "amount" (or x, y, z) in whole turns (times 360 degrees), around the local axes.</summary>
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, "amount", true, false); }
	/// <summary>Tweens a float from "from" to "to", passing each value to onupdate.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, null, false, false); }
	/// <summary>Shakes by up to "amount" (or x, y, z), less and less, then puts the object back.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, "amount", true, false); }

	/// <summary>Stops every tween on the object at once, without oncomplete.</summary>
	public static void Stop(GameObject target) {
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Kill();
	}

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>The point at percent (0..1) along a Catmull-Rom curve through the points.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent) {
		int n = path.Length;
		if (n < 2) return n == 1 ? path[0] : Vector3.zero;
		Vector3[] p = new Vector3[n + 2];
		Array.Copy(path, 0, p, 1, n);
		p[0] = path[0] + (path[0] - path[1]);
		p[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
		int sections = n - 1;
		int i = Math.Max(0, Math.Min((int)Math.Floor(percent * sections), sections - 1));
		float u = percent * sections - i;
		Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
		return ((a * -1f + b * 3f - c * 3f + d) * (u * u * u)
			+ (a * 2f - b * 5f + c * 4f - d) * (u * u)
			+ (c - a) * u
			+ b * 2f) * 0.5f;
	}

	/// <summary>Editor gizmo only: nothing to draw here.</summary>
	public static void DrawPath(Transform[] path) {
	}

	private static void Launch(GameObject target, Hashtable hash, Kind kind, string vectorKey, bool relative, bool fromMode) {
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(new Hashtable(hash, StringComparer.OrdinalIgnoreCase), kind, vectorKey, relative, fromMode);
	}

	private void Setup(Hashtable args, Kind kind, string vectorKey, bool relative, bool fromMode) {
		this.args = args;
		this.kind = kind;
		this.vectorKey = vectorKey;
		this.relative = relative;
		time = args.Contains("time") ? F("time") : 1f;
		delay = args.Contains("delay") ? F("delay") : 0f;
		local = (kind == Kind.Rotate && relative) || (args.Contains("islocal") && Convert.ToBoolean(args["islocal"]));
		loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		curve = Curve(args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo);
		bool whole = vectorKey != null && args[vectorKey] is Vector3;
		maskX = whole || args.Contains("x");
		maskY = whole || args.Contains("y");
		maskZ = whole || args.Contains("z");
		if (fromMode) {
			// The object jumps to the given values now and tweens back to where it was.
			end = Get();
			endSet = true;
			Set(Read(end));
		}
	}

	void Update() {
		if (done) return;
		elapsed += Time.deltaTime;
		if (!started) {
			if (elapsed < delay) return;
			elapsed -= delay;
			Begin();
			if (done) return;
		}
		float p = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
		Apply(p, curve(backwards ? 1f - p : p));
		if (p < 1f || done) return;
		if (loopType == LoopType.none) {
			Kill();
			Call("oncomplete", args["oncompleteparams"]);
			return;
		}
		elapsed = time > 0f ? elapsed - time : 0f;
		if (loopType == LoopType.pingPong) backwards = !backwards;
	}

	/// <summary>Takes the start values; a newer tween of the same kind on the object stops an older one, unless it is just like it.</summary>
	private void Begin() {
		started = true;
		start = kind == Kind.Value ? Vector3.zero : Get();
		if (kind != Kind.Value) {
			foreach (iTween other in GetComponents<iTween>()) {
				if (other == this || other.kind != kind || !other.started || other.done) continue;
				// A newer tween just like a running one is dropped, and the running one goes on.
				if (other.relative == relative && Same(other.args, args)) {
					Kill();
					return;
				}
				// A shake cut short leaves an offset: the new one returns to the old one's start.
				if (kind == Kind.Shake) start = other.start;
				other.Kill();
			}
		}
		float span;
		if (kind == Kind.Value) {
			from = F("from");
			to = F("to");
			span = Math.Abs(to - from);
		} else {
			if (!endSet) {
				end = relative ? start + Read(Vector3.zero) * (kind == Kind.Rotate ? 360f : 1f) : Read(start);
				if (kind == Kind.Rotate && !relative) {
					end = new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
				}
			}
			Vector3 d = kind == Kind.Shake ? Read(Vector3.zero) : end - start;
			span = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		if (args.Contains("speed")) time = span / F("speed");
		Call("onstart", args["onstartparams"]);
	}

	private void Apply(float p, float eased) {
		switch (kind) {
		case Kind.Value:
			Call("onupdate", from + (to - from) * eased);
			break;
		case Kind.Shake:
			Vector3 amount = Read(Vector3.zero) * (1f - p);
			Set(p < 1f ? start + new Vector3(Shake(amount.x), Shake(amount.y), Shake(amount.z)) : start);
			break;
		default:
			Set(start + (end - start) * eased);
			break;
		}
	}

	private static float Shake(float amount) {
		return UnityEngine.Random.Range(-amount, amount);
	}

	private void Kill() {
		if (done) return;
		done = true;
		Destroy(this);
	}

	/// <summary>A callback is a method name sent to its "...target" (default: this object), or a delegate.</summary>
	private void Call(string key, object arg) {
		object callback = args[key];
		if (callback is string) {
			object target = args[key + "target"];
			GameObject receiver = target != null ? (GameObject)target : gameObject;
			if (receiver != null) receiver.SendMessage((string)callback, arg, SendMessageOptions.DontRequireReceiver);
		} else if (callback is Delegate) {
			Delegate d = (Delegate)callback;
			if (d.Method.GetParameters().Length == 0) d.DynamicInvoke();
			else d.DynamicInvoke(arg);
		}
	}

	private static bool Same(Hashtable a, Hashtable b) {
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry entry in a) {
			if (!b.Contains(entry.Key) || !Equals(b[entry.Key], entry.Value)) return false;
		}
		return true;
	}

	private float F(string key) {
		return Convert.ToSingle(args[key]);
	}

	/// <summary>The vector argument, or v with the axes given as x, y, z replaced.</summary>
	private Vector3 Read(Vector3 v) {
		if (vectorKey != null && args[vectorKey] is Vector3) return (Vector3)args[vectorKey];
		return new Vector3(maskX ? F("x") : v.x, maskY ? F("y") : v.y, maskZ ? F("z") : v.z);
	}

	private Vector3 Get() {
		Transform t = transform;
		switch (kind) {
		case Kind.Scale: return t.localScale;
		case Kind.Rotate: return local ? t.localEulerAngles : t.eulerAngles;
		default: return local ? t.localPosition : t.position;
		}
	}

	/// <summary>Writes only the axes this tween drives, so tweens on other axes are left alone.</summary>
	private void Set(Vector3 v) {
		Vector3 c = Get();
		v = new Vector3(maskX ? v.x : c.x, maskY ? v.y : c.y, maskZ ? v.z : c.z);
		Transform t = transform;
		switch (kind) {
		case Kind.Scale: t.localScale = v; break;
		case Kind.Rotate: if (local) t.localEulerAngles = v; else t.eulerAngles = v; break;
		default: if (local) t.localPosition = v; else t.position = v; break;
		}
	}

	private static float DeltaAngle(float a, float b) {
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// Easing: each curve name gives an "in" curve; "out" and "in-out" are made from it. Elastic,
	// spring and punch run linear.

	private static Func<float, float> Curve(EaseType type) {
		string name = type.ToString();
		if (name.StartsWith("easeInOut")) {
			Func<float, float> f = In(name.Substring(9));
			return t => t < 0.5f ? f(2f * t) / 2f : 1f - f(2f - 2f * t) / 2f;
		}
		if (name.StartsWith("easeIn")) return In(name.Substring(6));
		if (name.StartsWith("easeOut")) {
			Func<float, float> f = In(name.Substring(7));
			return t => 1f - f(1f - t);
		}
		return t => t;
	}

	private static Func<float, float> In(string name) {
		switch (name) {
		case "Quad": return t => t * t;
		case "Cubic": return t => t * t * t;
		case "Quart": return t => t * t * t * t;
		case "Quint": return t => t * t * t * t * t;
		case "Sine": return t => 1f - (float)Math.Cos(t * Math.PI / 2);
		case "Expo": return t => t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
		case "Circ": return t => 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
		case "Back": return t => t * t * (2.70158f * t - 1.70158f);
		case "Bounce": return t => 1f - BounceOut(1f - t);
		default: return t => t;
		}
	}

	private static float BounceOut(float t) {
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
