// Stand-in for the Unity engine (UnityEngine): assets, Resources, asset bundles and the download cache.
// What the project doesn't ship loads as a blank placeholder named after the asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
	}
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		byte[] raw;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Keeps the bytes without decoding them, so width and height stay as they were and any
		/// non-empty data counts as loaded; Unity decodes PNG or JPG, resizes the texture and
		/// returns false for data it can't read.
		/// </summary>
		public bool LoadImage(byte[] data) { raw = data; return data != null && data.Length > 0; }
		/// <summary>
		/// Returns the bytes LoadImage kept, or an empty array, instead of encoding the pixels as
		/// Unity does.
		/// </summary>
		public byte[] EncodeToPNG() { return raw ?? new byte[0]; }
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader with the name asked for; Unity returns null when no shader has
		/// that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class TextAsset : Object
	{
		byte[] data;
		public TextAsset() { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = (systemTypeInstance == typeof(Object) && Shipped(path) == null ? typeof(GameObject) : systemTypeInstance).FullName + ":" + path;
			if (cache.TryGetValue(key, out var hit) && hit) return hit;
			var o = LoadNew(path, systemTypeInstance);
			if (o != null) cache[key] = o;
			return o;
		}

		static Object LoadNew(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset))
			{
				var f = Shipped(path);
				return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = name };
			}
			if (type == typeof(Object) && Shipped(path) != null) return LoadNew(path, typeof(TextAsset));
			if (type == typeof(Object) || type == typeof(GameObject)) return Engine.BuildPrefab(path);
			if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			var a = Blank(type);
			a.name = name;
			return a;
		}

		internal static Object Blank(Type type)
		{
			if (type == typeof(Texture2D)) return new Texture2D(1, 1);
			if (type == typeof(Material)) return new Material((Shader)null);
			return (Object)Activator.CreateInstance(type, true);
		}

		// a file that the output ships under Resources/ for this path, with any extension
		static string Shipped(string path)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		/// <summary>
		/// The request is already finished when it is returned, whereas in Unity it completes on a
		/// later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f }; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var all = new List<Object>();
			foreach (var g in Engine.objects) { if (g is T) all.Add(g); all.AddRange(g.comps.Where(c => c is T && !c.destroyed)); }
			all.AddRange(cache.Values.Where(o => o is T && o));
			return all.Distinct().Cast<T>().ToArray();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	// A bundle the project doesn't ship: everything in it loads as a placeholder named after the asset.
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			string key = type.FullName + ":" + name;
			if (loaded.TryGetValue(key, out var o) && o) return o;
			if (type == typeof(Object) || type == typeof(GameObject))
				o = Engine.BuildPrefab(name);
			else if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || !typeof(Object).IsAssignableFrom(type)) return null;
			else { o = type == typeof(TextAsset) ? new TextAsset() : Resources.Blank(type); o.name = name; }
			return loaded[key] = o;
		}
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { asset = Load(name, type), isDone = true, progress = 1f }; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}
}
