// The console player's scene kit: builds a scene's objects the way the scenes would hold them.
// Every public field of a component that points at an object is given one, named after the field
// (array elements get their index); a controller or manager is one object shared by every field
// that names its type; a field named ...Prefab gets a prefab, which is never awoken.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Kit
{
	static readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();

	public static void NewScene()
	{
		shared.Clear();
	}

	/// <summary>A root object (or a child of parent) with a component of type T, its fields filled.</summary>
	public static T Make<T>(string name, GameObject parent = null) where T : Component
	{
		return (T)Make(typeof(T), name, parent);
	}

	public static Component Make(Type type, string name, GameObject parent)
	{
		if (IsShared(type) && shared.ContainsKey(type)) return shared[type];
		var component = Part(type, name, parent);
		if (IsShared(type)) shared[type] = component;
		Fill(component);
		return component;
	}

	/// <summary>A child of parent (or a root) with a component of type T, its fields left empty.</summary>
	public static T Part<T>(string name, GameObject parent = null) where T : Component
	{
		return (T)Part(typeof(T), name, parent);
	}

	static Component Part(Type type, string name, GameObject parent)
	{
		var gameObject = new GameObject(name);
		if (parent != null) gameObject.transform.parent = parent.transform;
		return gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
	}

	public static T Prefab<T>(string name) where T : Component
	{
		var prefab = EngineHost.NewPrefab(name);
		var component = (T)prefab.AddComponent(typeof(T));
		Fill(component);
		return component;
	}

	/// <summary>Adds a component of type T on the object that holds component, if it has none.</summary>
	public static T With<T>(Component component) where T : Component
	{
		return component.GetComponent<T>() ?? component.gameObject.AddComponent<T>();
	}

	static bool IsShared(Type type)
	{
		return type.Name.EndsWith("Controller") || type.Name.EndsWith("Manager");
	}

	public static void Fill(Component component)
	{
		Fill(component, component.gameObject);
	}

	static void Fill(object target, GameObject holder)
	{
		foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			var type = field.FieldType;
			var value = field.GetValue(target);
			if (type.IsArray) {
				var array = value as Array;
				if (array == null) continue;
				for (int i = 0; i < array.Length; i++) {
					if (array.GetValue(i) == null) array.SetValue(New(type.GetElementType(), field.Name + "[" + i + "]", holder), i);
				}
			} else if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null)) {
				field.SetValue(target, New(type, field.Name, holder));
			}
		}
	}

	static object New(Type type, string name, GameObject holder)
	{
		if (type == typeof(GameObject)) {
			if (name.EndsWith("Prefab")) return EngineHost.NewPrefab(name);
			var gameObject = new GameObject(name);
			gameObject.transform.parent = holder.transform;
			return gameObject;
		}
		if (typeof(Component).IsAssignableFrom(type)) {
			if (type.IsAbstract) return InParents(type, holder);
			if (name.EndsWith("Prefab")) {
				var prefab = EngineHost.NewPrefab(name);
				var component = prefab.AddComponent(type);
				Fill(component);
				return component;
			}
			return Make(type, name, IsShared(type) ? null : holder);
		}
		// A plain serializable class of the game's (a row of fields) gets an object of its own.
		if (type.IsNested && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null) {
			var row = Activator.CreateInstance(type);
			var gameObject = new GameObject(name);
			gameObject.transform.parent = holder.transform;
			Fill(row, gameObject);
			return row;
		}
		return null;
	}

	static Component InParents(Type type, GameObject gameObject)
	{
		for (var transform = gameObject.transform; transform != null; transform = transform.parent) {
			var component = transform.GetComponent(type);
			if (component != null) return component;
		}
		return null;
	}

	/// <summary>
	/// Slash-separated names from the root down to this object; siblings of the same name (copies
	/// a script made) get their index among them, e.g. "rows/row(Clone)[1]".
	/// </summary>
	public static string PathOf(GameObject gameObject)
	{
		var path = NameOf(gameObject.transform);
		for (var parent = gameObject.transform.parent; parent != null; parent = parent.parent) {
			path = NameOf(parent) + "/" + path;
		}
		return path;
	}

	static string NameOf(Transform transform)
	{
		var name = transform.gameObject.name;
		if (transform.parent == null) return name;
		int index = 0, count = 0;
		foreach (Transform sibling in transform.parent) {
			if (sibling == transform) index = count;
			if (sibling.gameObject.name == name) count++;
		}
		return count > 1 ? name + "[" + index + "]" : name;
	}

	public static IEnumerable<T> Live<T>() where T : Component
	{
		foreach (var root in EngineHost.Roots()) {
			foreach (var component in root.GetComponentsInChildren<T>()) {
				if (component.gameObject.activeInHierarchy) yield return component;
			}
		}
	}

	public static AudioClip[] Clips(params string[] names)
	{
		var clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++) clips[i] = EngineHost.NewClip(names[i], 0.5f);
		return clips;
	}
}
