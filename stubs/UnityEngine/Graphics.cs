// Stand-in for the Unity engine (UnityEngine): rendering, cameras, animation, sound, particles, text and 2D physics.
// They keep the values set on them and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		Material mat;
		/// <summary>As in Unity, the renderer's own material, made on first use.</summary>
		public Material material { get { return mat ?? (mat = new Material((Shader)null)); } set { mat = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public static Camera main
		{
			get
			{
				foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera")) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		// Orthographic mapping of the screen onto the view centred on the camera's position.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	public class Animator : Behaviour
	{
		string currentState;
		public void Play(string stateName) { currentState = stateName; }
		public void Play(int stateNameHash) { currentState = stateNameHash.ToString(); }
		public static int StringToHash(string name) { int h = 17; foreach (char ch in name) h = h * 31 + ch; return h; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { length = 1f, normalizedTime = 1f }; }
	}

	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public class Animation : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		float end = -1f;
		// a clip plays for its length in game time (a blank clip is 0 s long), or until stopped when looping
		public bool isPlaying { get { return clip != null && end >= 0f && (loop || Time.time < end); } }
		public void Play() { end = Time.time + (clip == null ? 0f : clip.length); }
		public void PlayDelayed(float delay) { end = Time.time + delay + (clip == null ? 0f : clip.length); }
	}

	public class ParticleSystem : Component
	{
		public float startDelay { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class ParticleSystemRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float lineSpacing { get; set; } = 1f;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyle { }

	// Immediate-mode GUI draws nothing: labels show nothing; the buttons drawn in a frame's OnGUI are listed in
	// EngineHost.GuiButtons, and EngineHost.PressGuiButton(text) makes that button report a click in the next frame.
	public static class GUI
	{
		internal static readonly List<string> buttons = new List<string>();
		internal static string pressed;
		public static Color color { get; set; } = Color.white;
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { buttons.Add(text); return text == pressed; }
		public delegate void WindowFunction(int id);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return clientRect; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int i) { return new LayerMask { value = i }; }
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) { return names.IndexOf(layerName); }
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool Contains(Vector2 p) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 center { get; set; }
		internal override bool Contains(Vector2 p)
		{
			var s = transform.lossyScale;
			var c = (Vector2)transform.TransformPoint(center);
			float hw = Mathf.Abs(size.x * s.x) / 2f, hh = Mathf.Abs(size.y * s.y) / 2f;
			return p.x >= c.x - hw && p.x <= c.x + hw && p.y >= c.y - hh && p.y <= c.y + hh;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		// Finds the enabled 2D collider of an active object that holds the origin (a zero-length ray onto a point).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			foreach (var g in Engine.SceneObjects().Reverse())
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (var c in g.comps)
					if (c is Collider2D col && !col.destroyed && col.enabled && col.Contains(origin)) return new RaycastHit2D { collider = col, point = origin };
			}
			return new RaycastHit2D();
		}
	}
}
