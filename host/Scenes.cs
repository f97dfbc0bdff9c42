// The scene list: Unity's scene and prefab data in its plainest form, for the host and the tests.
// Each scene names the objects the code finds or a user taps, with the scripts on them and the
// inspector values the code needs; each prefab names the children that carry the game's scripts.
// The engine stand-in's placeholder rule fills the rest.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public const string Boot = "Boot";

	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> {
		{ Boot, () => {
			Camera();
			Obj("InitBase", null, typeof(InitBase));
			Obj("injectionScreen", null, typeof(injectionScreen));
		} },
	};

	static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>> {
	};

	public static bool Exists(string name) { return scenes.ContainsKey(name); }

	public static void Build(string name)
	{
		Action build;
		if (scenes.TryGetValue(name, out build)) build();
	}

	/// <summary>The template for a prefab path whose last part the list knows, else null (a placeholder).</summary>
	public static GameObject Prefab(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		Action<GameObject> fill;
		if (!prefabs.TryGetValue(name, out fill)) return null;
		var root = new GameObject(name);
		fill(root);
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
