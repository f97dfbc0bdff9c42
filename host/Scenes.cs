// The scene list: Unity's scene and prefab data in its plainest form, for the host and the tests.
// Each scene names the objects the code finds or a user taps, with the scripts on them and the
// inspector values the code needs; each prefab names the children that carry the game's scripts.
// The engine stand-in's placeholder rule fills the rest, save a script with a listed prefab of its
// own name (a Cage comes only from the Cage prefab).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const string Boot = "Boot";

	static readonly Dictionary<string, List<Action>> scenes = new Dictionary<string, List<Action>>();
	static readonly Dictionary<string, List<Action<GameObject>>> prefabs = new Dictionary<string, List<Action<GameObject>>>();

	// Each part of the game adds its scenes' objects and its prefabs in a file of its own.
	static partial void Launch();
	static partial void Play();
	static partial void Boosters();
	static partial void Saga();
	static partial void Hearts();
	static partial void Wheel();
	static partial void Fruits();
	static partial void Social();
	static partial void Store();
	static partial void Settings();

	static Scenes()
	{
		Scene(Boot, () => {
			Camera();
			Obj("InitBase", null, typeof(InitBase));
			Obj("injectionScreen", null, typeof(injectionScreen));
			Obj("UnityAnalyticsIntegration", null, typeof(UnityAnalyticsIntegration));
		});
		Launch(); Play(); Boosters(); Saga(); Hearts(); Wheel(); Fruits(); Social(); Store(); Settings();
	}

	/// <summary>Adds objects to a scene; a scene's parts are built in the order they were added.</summary>
	static void Scene(string name, Action build)
	{
		List<Action> list;
		if (!scenes.TryGetValue(name, out list)) scenes[name] = list = new List<Action>();
		list.Add(build);
	}

	/// <summary>Adds children to a prefab's template; the root is named after the prefab.</summary>
	static void Prefab(string name, Action<GameObject> fill)
	{
		List<Action<GameObject>> list;
		if (!prefabs.TryGetValue(name, out list)) prefabs[name] = list = new List<Action<GameObject>>();
		list.Add(fill);
	}

	public static bool Exists(string name) { return scenes.ContainsKey(name); }
	public static bool PrefabExists(string name) { return prefabs.ContainsKey(name); }

	public static void Build(string name)
	{
		List<Action> parts;
		if (scenes.TryGetValue(name, out parts)) foreach (var build in parts) build();
	}

	/// <summary>The template for a prefab path whose last part the list knows, else null (a placeholder).</summary>
	public static GameObject Prefab(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		List<Action<GameObject>> parts;
		if (!prefabs.TryGetValue(name, out parts)) return null;
		var root = new GameObject(name);
		foreach (var fill in parts) fill(root);
		return root;
	}

	static GameObject Camera()
	{
		return Obj("Main Camera", "MainCamera", typeof(UnityEngine.Camera));
	}

	/// <summary>An object with its tag and scripts.</summary>
	static GameObject Obj(string name, string tag, params Type[] scripts)
	{
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		foreach (var t in scripts) go.AddComponent(t);
		return go;
	}

	/// <summary>A child of parent with its scripts.</summary>
	static GameObject Child(GameObject parent, string name, params Type[] scripts)
	{
		var go = Obj(name, null, scripts);
		go.transform.parent = parent.transform;
		return go;
	}
}
