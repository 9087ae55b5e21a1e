// The engine's own loop behind the stand-in (EngineHost is its public face): the objects in play,
// the life cycle (Awake and OnEnable when an object first becomes active in the hierarchy, Start
// before the first Update, OnDisable, OnDestroy for awoken ones), messages found by name through
// reflection, coroutines, Instantiate, end-of-frame destruction and scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

/// <summary>
/// Runs the player loop only when the host calls Step with a span of seconds, and builds each scene
/// from a registered builder action, unlike the engine, whose loop runs by itself and loads scenes
/// from scene files.
/// </summary>
internal static class Engine {
	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
	internal static readonly List<Object> pendingDestroy = new List<Object>();
	internal static readonly List<Component> deferred = new List<Component>();
	static readonly HashSet<Component> deferredSet = new HashSet<Component>();
	static int deferDepth;
	internal static readonly List<string> sceneNames = new List<string>();
	internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
	internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
	internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
	internal static string pendingScene;

	// ---- life cycle ----

	static bool IsEnabled(Component c) { return !(c is Behaviour b) || b._enabled; }

	// The component's object has become active in the hierarchy: Awake then OnEnable the first
	// time (deferred while a Build runs), OnEnable later.
	internal static void Activate(Component c) {
		if (c.destroyed) return;
		if (c.awoken) {
			if (IsEnabled(c)) Enable(c);
			return;
		}
		if (deferDepth > 0) {
			if (deferredSet.Add(c)) deferred.Add(c);
			return;
		}
		c.awoken = true;
		Send(c, "Awake");
		if (!c.destroyed && c._go.activeInHierarchy && IsEnabled(c)) Enable(c);
	}

	internal static void Enable(Component c) {
		c.Enabled();
		Send(c, "OnEnable");
	}

	internal static void ActiveChanged(GameObject go, bool nowActive) {
		var list = new List<GameObject>();
		CollectActive(go, list);
		foreach (var g in list)
			foreach (var c in g.components.ToArray()) {
				if (c.destroyed || c._go != g) continue;
				if (nowActive) {
					if (g.activeInHierarchy) Activate(c);
				} else if (c.awoken && IsEnabled(c)) Send(c, "OnDisable");
			}
		if (!nowActive) KillOrphanCoroutines();
	}

	static void CollectActive(GameObject go, List<GameObject> list) {
		list.Add(go);
		foreach (var t in go._transform._children) if (t._go._activeSelf) CollectActive(t._go, list);
	}

	internal static void CollectAll(GameObject go, List<GameObject> list) {
		list.Add(go);
		foreach (var t in go._transform._children) CollectAll(t._go, list);
	}

	internal static void Build(Action build) {
		deferDepth++;
		try {
			build?.Invoke();
		} finally {
			deferDepth--;
		}
		if (deferDepth > 0) return;
		var list = deferred.ToArray();
		deferred.Clear();
		deferredSet.Clear();
		foreach (var c in list)
			if (!c.destroyed && !c.awoken && c._go.activeInHierarchy) Activate(c);
	}

	internal static Component AddComponent(GameObject go, Type type) {
		if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) {
			Debug.LogError("AddComponent: not a component type: " + type);
			return null;
		}
		var c = (Component)Activator.CreateInstance(type, true);
		c._go = go;
		go.components.Add(c);
		if (go.activeInHierarchy) Activate(c);
		return c;
	}

	static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

	internal static Type FindType(string name) {
		if (typesByName.TryGetValue(name, out var found)) return found;
		var asms = new List<Assembly> { typeof(Engine).Assembly };
		asms.AddRange(AppDomain.CurrentDomain.GetAssemblies());
		foreach (var asm in asms) {
			Type[] types;
			try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (var t in types)
				if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					return typesByName[name] = t;
		}
		return null;
	}

	internal static Object FindObjectOfType(Type type) {
		foreach (var go in objects.ToArray()) {
			if (go.destroyed || !go.activeInHierarchy) continue;
			if (type.IsInstanceOfType(go)) return go;
			foreach (var c in go.components) if (type.IsInstanceOfType(c)) return c;
		}
		return null;
	}

	// ---- messages ----

	static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

	// The method of that name declared in the script's class or a base class, public or not,
	// preferring one that takes argc parameters.
	static MethodInfo FindMethod(Type type, string name, int argc) {
		var key = (type, name, argc);
		if (methods.TryGetValue(key, out var m)) return m;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (int pass = 0; pass < 2 && m == null; pass++)
			for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(flags)) {
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (pass == 0 ? n == argc : n <= 1) { m = mi; break; }
				}
		methods[key] = m;
		return m;
	}

	internal static bool Send(Component c, string name, params object[] args) {
		if (!(c is MonoBehaviour mb)) return false;
		var m = FindMethod(mb.GetType(), name, args.Length);
		if (m == null) return false;
		var ps = m.GetParameters();
		var actual = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			actual[i] = i < args.Length ? args[i] : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
		try {
			if (m.Invoke(mb, actual) is IEnumerator routine) mb.StartCoroutine(routine);
		} catch (TargetInvocationException e) {
			Debug.LogException(e.InnerException ?? e);
		} catch (ArgumentException e) {
			Debug.LogException(e);
		}
		return true;
	}

	internal static bool SendMessage(GameObject go, string name, object value) {
		bool any = false;
		foreach (var c in go.components.ToArray())
			if (!c.destroyed && (value == null ? Send(c, name) : Send(c, name, value))) any = true;
		return any;
	}

	// Sends a message to every awoken MonoBehaviour on an object active in the scene.
	internal static void Broadcast(string name, params object[] args) {
		foreach (var go in objects.ToArray())
			if (!go.destroyed && go.activeInHierarchy)
				foreach (var c in go.components.ToArray())
					if (c.awoken && !c.destroyed) Send(c, name, args);
	}

	// ---- coroutines ----

	static bool OwnerRuns(Coroutine co) {
		return !co.owner.destroyed && !co.owner._go.destroyed && co.owner._go.activeInHierarchy;
	}

	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
		var co = new Coroutine { owner = owner, routine = routine };
		if (routine == null || owner.destroyed || !owner._go.activeInHierarchy) {
			Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
			co.done = true;
			return co;
		}
		coroutines.Add(co);
		Advance(co);
		return co;
	}

	// Runs the routine up to its next yield and records what it waits for.
	static void Advance(Coroutine co) {
		while (true) {
			if (co.done) return;
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				Kill(co);
				return;
			}
			// A routine that ran to its end finishes (resuming its waiters) even if it turned its own object off on the way.
			if (!more) { co.killed = false; Finish(co); return; }
			if (co.done) return;
			object y = co.routine.Current;
			co.wait = y;
			if (y is Coroutine inner) {
				if (inner.done && !inner.killed) continue;
				if (!inner.done) inner.waiters.Add(co);
				return;
			}
			if (y is AsyncOperation op) {
				if (op.isDone) continue;
				return;
			}
			if (y is WaitForSeconds w) {
				co.until = Time.now + w.seconds;
				return;
			}
			co.frame = Time.frame;
			return;
		}
	}

	// An ended routine resumes, in the same frame, the ones that wait for it.
	static void Finish(Coroutine co) {
		co.done = true;
		coroutines.Remove(co);
		foreach (var w in co.waiters.ToArray()) {
			if (w.done || w.wait != co) continue;
			if (OwnerRuns(w)) Advance(w); else Kill(w);
		}
	}

	// A stopped routine never resumes the ones that wait for it, as in the engine.
	static void Kill(Coroutine co) {
		co.done = co.killed = true;
		coroutines.Remove(co);
	}

	internal static void KillOrphanCoroutines() {
		foreach (var co in coroutines.ToArray()) if (!OwnerRuns(co)) Kill(co);
	}

	internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine one) {
		foreach (var co in coroutines.ToArray())
			if (co.owner == owner && (one == null || co == one) && (routine == null || co.routine == routine)) Kill(co);
	}

	static void ResumeCoroutines() {
		foreach (var co in coroutines.ToArray()) {
			if (co.done) continue;
			if (!OwnerRuns(co)) { Kill(co); continue; }
			bool ready;
			if (co.wait is Coroutine inner) ready = inner.done && !inner.killed;
			else if (co.wait is WaitForSeconds) ready = Time.now + 1e-5 >= co.until;
			else if (co.wait is AsyncOperation op) ready = op.isDone;
			else ready = co.frame < Time.frame;
			if (ready) Advance(co);
		}
	}

	// ---- Instantiate ----

	static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

	static FieldInfo[] Fields(Type type) {
		if (fieldsByType.TryGetValue(type, out var fs)) return fs;
		var list = new List<FieldInfo>();
		for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) list.Add(f);
		return fieldsByType[type] = list.ToArray();
	}

	static object Map(object value, Dictionary<Object, Object> map) {
		return value is Object o && map.TryGetValue(o, out var m) ? m : value;
	}

	// Points the copy's fields into the copied hierarchy; arrays and lists are copied, delegates
	// (event handlers) are not carried over.
	static void Remap(Object copy, Dictionary<Object, Object> map) {
		foreach (var f in Fields(copy.GetType())) {
			var value = f.GetValue(copy);
			if (value == null) continue;
			if (value is Delegate) f.SetValue(copy, null);
			else if (value is Object) f.SetValue(copy, Map(value, map));
			else if (value is Array arr && arr.Rank == 1) {
				var a = (Array)arr.Clone();
				if (!a.GetType().GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
				f.SetValue(copy, a);
			} else if (value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var l = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in (IList)value) l.Add(Map(item, map));
				f.SetValue(copy, l);
			}
		}
	}

	internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
		if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
		var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
		if (srcRoot == null) {
			var plain = original.CloneRaw();
			plain._name = original.name + "(Clone)";
			return plain;
		}
		var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		var copies = new List<Object>();
		var srcObjs = new List<GameObject>();
		CollectAll(srcRoot, srcObjs);
		foreach (var g in srcObjs) {
			var cg = (GameObject)g.CloneRaw();
			map[g] = cg;
			copies.Add(cg);
			foreach (var c in g.components) {
				var cc = c.CloneRaw();
				map[c] = cc;
				copies.Add(cc);
			}
		}
		foreach (var o in copies) Remap(o, map);
		foreach (var o in copies) {
			if (o is GameObject cg) {
				cg.isPrefabRoot = cg.keep = false;
				objects.Add(cg);
			} else {
				var cc = (Component)o;
				cc.awoken = cc.started = false;
				cc.OnCloned();
			}
		}
		var root = (GameObject)map[srcRoot];
		root._name = srcRoot.name + "(Clone)";
		var t = root._transform;
		t._parent = null;
		t.lp = position ?? srcRoot._transform.position;
		t.lr = rotation ?? srcRoot._transform.rotation;
		if (root.activeInHierarchy) ActiveChanged(root, true);
		return map[original];
	}

	// ---- destruction ----

	internal static void Destroy(Object obj) {
		if (obj == null) return;
		if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed."); return; }
		if (obj is GameObject || obj is Component) {
			if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		} else obj.destroyed = true;
	}

	internal static void FlushDestroys() {
		while (pendingDestroy.Count > 0) {
			var list = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (var o in list) {
				if (o is GameObject go) DestroyNow(go);
				else DestroyNow((Component)o);
			}
		}
	}

	static void TearDown(Component c) {
		if (c.destroyed || !c.awoken) return;
		if (c._go.activeInHierarchy && IsEnabled(c)) Send(c, "OnDisable");
		Send(c, "OnDestroy");
	}

	internal static void DestroyNow(GameObject go) {
		if (go.destroyed) return;
		var all = new List<GameObject>();
		CollectAll(go, all);
		foreach (var g in all)
			foreach (var c in g.components.ToArray()) TearDown(c);
		var p = go._transform._parent;
		if (p != null) p._children.Remove(go._transform);
		go._transform._parent = null;
		foreach (var g in all) {
			g.destroyed = true;
			foreach (var c in g.components) c.destroyed = true;
			objects.Remove(g);
		}
		KillOrphanCoroutines();
	}

	static void DestroyNow(Component c) {
		if (c.destroyed || c._go.destroyed) return;
		TearDown(c);
		c._go.components.Remove(c);
		c.destroyed = true;
		KillOrphanCoroutines();
	}

	// ---- frames and scenes ----

	static IEnumerable<Component> LiveComponents() {
		var list = new List<Component>();
		foreach (var go in objects)
			if (!go.destroyed && go.activeInHierarchy) list.AddRange(go.components);
		return list;
	}

	static bool CanRun(Component c) {
		return c is MonoBehaviour && c.awoken && !c.destroyed && ((Behaviour)c)._enabled && c._go.activeInHierarchy;
	}

	internal static bool inStep;

	internal static void Step(float seconds) {
		inStep = true;
		try {
			Time.frame++;
			// Delta time is the stepped seconds times the time scale with no upper bound, unlike
			// Unity, which caps deltaTime at Time.maximumDeltaTime.
			Time.dt = seconds * Time.scale;
			Time.now += Time.dt;
			foreach (var c in LiveComponents()) if (!c.destroyed && (!(c is Behaviour b) || b._enabled)) c.Tick(seconds, Time.dt);
			// No FixedUpdate or physics pass runs in a step, unlike Unity, which calls FixedUpdate
			// on its fixed time step.
			foreach (var c in LiveComponents())
				if (CanRun(c) && !c.started) { c.started = true; Send(c, "Start"); }
			foreach (var c in LiveComponents()) if (CanRun(c) && c.started) Send(c, "Update");
			ResumeCoroutines();
			foreach (var c in LiveComponents()) if (CanRun(c) && c.started) Send(c, "LateUpdate");
			// OnGUI is sent once per step, unlike Unity, which calls it once per GUI event, so at
			// least for layout and for repaint.
			foreach (var c in LiveComponents()) if (CanRun(c) && c.started) Send(c, "OnGUI");
			GUI.press = null;
			FlushDestroys();
			TickLoads();
			if (pendingScene != null) SwitchScene(pendingScene);
			FlushDestroys();
		} finally {
			inStep = false;
		}
	}

	static void TickLoads() {
		foreach (var op in loads.ToArray()) {
			// Progress follows only the frame count, whatever the scene: 0.3, 0.6, then 0.9 on the
			// third step, unlike Unity, where it follows the actual load. Once
			// allowSceneActivation is set, the scene switches at the next step; the return means
			// only one load can switch per step.
			if (op.frames < 3) {
				op.frames++;
				op._progress = op.frames == 3 ? 0.9f : op.frames * 0.3f;
			} else if (op.allowSceneActivation) {
				SwitchScene(op.scene);
				op.done = true;
				op._progress = 1f;
				return;
			}
		}
	}

	internal static AsyncOperation LoadAsync(string name) {
		var op = new AsyncOperation { scene = name };
		if (!sceneNames.Contains(name)) {
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered");
			op.done = true;
		} else loads.Add(op);
		return op;
	}

	// Destroys every root object not kept by DontDestroyOnLoad (prefabs stay), then builds the scene.
	internal static void SwitchScene(string name) {
		pendingScene = null;
		loads.Clear();
		int index = sceneNames.IndexOf(name);
		if (index < 0) {
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered");
			return;
		}
		FlushDestroys();
		foreach (var go in objects.ToArray())
			if (!go.destroyed && go._transform._parent == null && !go.isPrefabRoot && !go.keep) DestroyNow(go);
		FlushDestroys();
		Application.level = index;
		Application.levelName = name;
		Build(sceneBuilders[name]);
		EngineHost.SceneLoaded?.Invoke(name);
	}

	internal static void Reset() {
		foreach (var go in objects.ToArray())
			if (!go.destroyed && go._transform._parent == null) {
				try { DestroyNow(go); } catch (Exception e) { Debug.LogException(e); }
			}
		objects.Clear();
		coroutines.Clear();
		pendingDestroy.Clear();
		deferred.Clear();
		deferredSet.Clear();
		deferDepth = 0;
		sceneNames.Clear();
		sceneBuilders.Clear();
		resources.Clear();
		loads.Clear();
		pendingScene = null;
		Time.now = 0;
		Time.dt = 0;
		Time.scale = 1;
		Time.frame = 0;
		Application.isEditor = false;
		Application.level = 0;
		Application.levelName = "";
		Random.seed = 0;
		AndroidDevice.Reset();
		GUI.press = null;
	}
}

}
