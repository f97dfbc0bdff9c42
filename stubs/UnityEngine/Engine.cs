// Stand-in for the Unity engine (UnityEngine): the frame loop, lifecycle messages, coroutines, cloning,
// scene switching and the placeholder rule; EngineHost is the stand-in's own face to the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Action<string> SceneBuilder;
		public static Func<string, bool> SceneExists, PrefabExists;
		public static Func<string, GameObject> PrefabBuilder;
		public static Action<string> Print = Console.WriteLine;
		public static bool QuitRequested;
		public const float Step = 1f / 30f;

		public static IEnumerable<GameObject> Objects { get { return Engine.SceneObjects().ToList(); } }
		public static void Frame() { Engine.Frame(); }
		public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
		public static void Wait(float seconds) { Frames(Math.Max(1, (int)Math.Round(seconds / Step))); }
		public static void PressKey(KeyCode k) { Input.pendingKeys.Add(k); }
		public static IList<string> GuiButtons { get { return GUI.buttons; } }
		public static void PressGuiButton(string text) { GUI.pressed = text; }
		public static void SetMouse(bool down, Vector3 pos) { Input.pendingMouse = down; Input.mousePosition = pos; }
		public static void Reset()
		{
			foreach (var g in Engine.objects.ToList()) if (g.transform.parent == null) Engine.DestroyNow(g);
			Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.coroutines.Clear();
			Engine.destroyQueue.Clear(); Engine.pendingLoads.Clear(); Resources.cache.Clear();
			Time.Reset(); Input.Reset(); Random.Reset(); PlayerPrefs.Load();
			Application.loadedLevelName = "";
			QuitRequested = false;
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		internal static GameObject attaching;
		internal static bool building, inFrame;

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.InScene).ToList(); }

		internal static bool Live(MonoBehaviour b) { return !b.destroyed && b.go != null && !b.go.destroyed && b.go.InScene; }

		// ---- the frame ----
		internal static void Frame()
		{
			inFrame = true;
			try
			{
				// The frame sends Start, Update, LateUpdate and OnGUI but never FixedUpdate, which
				// Unity calls at a fixed rate ahead of Update.
				Time.Advance();
				Input.BeginFrame();
				foreach (var b in behaviours.ToList())
					if (Live(b) && b.awoken && !b.started && b.enabled && b.go.activeInHierarchy)
					{
						b.started = true;
						if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e, null);
					}
				foreach (var b in behaviours.ToList())
					if (Live(b) && b.started && b.enabled && b.go.activeInHierarchy) Call(b, "Update");
				foreach (var c in coroutines.ToList())
					if (!c.done && !c.endOfFrame && Ready(c)) Resume(c);
				foreach (var b in behaviours.ToList())
					if (Live(b) && b.started && b.enabled && b.go.activeInHierarchy) Call(b, "LateUpdate");
				GUI.buttons.Clear();
				// OnGUI runs once a frame here; Unity calls it at least twice a frame, for the
				// layout and repaint events, and again for each input event.
				foreach (var b in behaviours.ToList())
					if (Live(b) && b.started && b.enabled && b.go.activeInHierarchy) Call(b, "OnGUI");
				GUI.pressed = null;
				foreach (var c in coroutines.ToList())
					if (!c.done && c.endOfFrame && Ready(c)) Resume(c);
				foreach (var d in destroyQueue.ToList())
					if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
				// A load that is allowed to activate finishes in this same frame with no load time
				// passing, unlike Unity; one held back by allowSceneActivation stays at 0.9, as in
				// Unity.
				foreach (var op in pendingLoads.ToList())
				{
					if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
					pendingLoads.Remove(op);
					LoadLevel(op.level);
					op.progress = 1f; op.isDone = true;
				}
				coroutines.RemoveAll(c => c.done);
			}
			finally { inFrame = false; Input.EndFrame(); }
		}

		// ---- messages ----
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			if (methodCache.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && (argc < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argc));
				if (found != null) break;
			}
			return methodCache[key] = found;
		}

		internal static object Call(MonoBehaviour b, string name) { return Invoke(b, FindMethod(b.GetType(), name, 0), null, out _); }

		internal static object Invoke(Component c, MethodInfo m, object arg, out bool called)
		{
			called = m != null;
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static bool SendMessage(GameObject g, string name, object value)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in g.comps.ToList())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				var m = value != null ? FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0) : FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1);
				Invoke(c, m, value, out bool called);
				any |= called;
			}
			return any;
		}

		// ---- lifecycle ----
		static IEnumerable<GameObject> Subtree(GameObject g)
		{
			yield return g;
			foreach (var t in g.transform.children.ToList()) foreach (var d in Subtree(t.gameObject)) yield return d;
		}

		internal static IEnumerable<Component> InChildren(GameObject g, Type type, bool includeInactive)
		{
			return Subtree(g).Where(x => includeInactive || x.activeInHierarchy).SelectMany(x => x.comps.ToList()).Where(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		internal static bool CanWake(GameObject g) { return !building && g.InScene && g.activeInHierarchy; }

		static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || !CanWake(b.go)) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (!b.destroyed && b.enabled && b.go.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void WakeAll(GameObject root)
		{
			foreach (var g in Subtree(root).ToList())
				foreach (var c in g.comps.ToList()) if (c is MonoBehaviour b) Wake(b);
		}

		internal static void ActivationChanged(GameObject g, bool was)
		{
			if (g.activeInHierarchy == was || !g.InScene || building) return;
			if (!was) { WakeAll(g); return; }
			foreach (var d in Subtree(g).ToList())
				foreach (var c in d.comps.ToList())
					if (c is MonoBehaviour b && b.awoken)
					{
						coroutines.RemoveAll(co => co.owner == b && co.Stop());
						if (b.enabled) Call(b, "OnDisable");
					}
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: '" + type.Name + "' is not a component type"); return null; }
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && !g.comps.Any(c => req.IsInstanceOfType(c)) && !req.IsAbstract) AddComponent(g, req);
			if (typeof(Transform).IsAssignableFrom(type)) return type.IsInstanceOfType(g.transform) ? g.transform : ReplaceTransform(g, type);
			attaching = g;
			Component comp;
			try { comp = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			finally { attaching = null; }
			comp.go = g;
			g.comps.Add(comp);
			if (g.IsPlaceholder) Fill(comp);
			if (comp is MonoBehaviour b) { behaviours.Add(b); Wake(b); }
			return comp;
		}

		// a RectTransform takes the place of the plain Transform, as in Unity
		static Transform ReplaceTransform(GameObject g, Type type)
		{
			var old = g.transform;
			attaching = g;
			var t = (Transform)Activator.CreateInstance(type, true);
			attaching = null;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			t._parent = old._parent;
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = t;
			t.children.AddRange(old.children);
			foreach (var c in t.children) c._parent = t;
			old.destroyed = true;
			g._transform = t;
			g.comps[0] = t;
			return t;
		}

		// ---- placeholders ----
		static readonly List<Type> filling = new List<Type>();

		internal static Component AddPlaceholderComponent(GameObject g, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || filling.Contains(type) || filling.Count > 3) return null;
			// a script with a listed prefab of its own name comes only from that prefab, as the code instantiates it
			if (EngineHost.PrefabExists != null && EngineHost.PrefabExists(type.Name)) return null;
			return AddComponent(g, type);
		}

		internal static void Fill(Component c)
		{
			if (filling.Count > 3) return;
			filling.Add(c.GetType());
			try
			{
				for (var t = c.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(HideInInspector), false) || f.IsNotSerialized || f.IsInitOnly) continue;
						var ft = f.FieldType;
						var v = f.GetValue(c);
						// a slot the prefab set, even to a destroyed object (which stands for one it leaves empty), is kept
						if (v != null) continue;
						// In a placeholder, an empty GameObject, Transform or component slot gets
						// a new child object made for it; in Unity a reference that nothing was
						// assigned to stays null.
						if (ft == typeof(GameObject) || ft == typeof(Transform)) { var child = NewChild(c, f.Name); f.SetValue(c, ft == typeof(GameObject) ? (object)child : child.transform); }
						else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !filling.Contains(ft) && !ft.IsAssignableFrom(c.GetType()))
						{
							var child = NewChild(c, f.Name);
							f.SetValue(c, AddComponent(child, ft));
						}
						else if (ft.IsArray && v == null && Serialized(ft.GetElementType())) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v == null && Serialized(ft.GetGenericArguments()[0])) f.SetValue(c, Activator.CreateInstance(ft));
					}
			}
			finally { filling.RemoveAt(filling.Count - 1); }
		}

		// Unity keeps an array or list only of what it serializes; of other classes the field stays null.
		static bool Serialized(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static GameObject NewChild(Component c, string name)
		{
			var g = new GameObject(name);
			g.transform._parent = c.transform;
			c.transform.children.Add(g.transform);
			return g;
		}

		// a prefab: the host's template for the path, else a blank placeholder named after it
		internal static GameObject BuildPrefab(string path)
		{
			bool was = building;
			building = true;
			GameObject g;
			try { g = EngineHost.PrefabBuilder?.Invoke(path); }
			finally { building = was; }
			if (g == null) g = new GameObject(System.IO.Path.GetFileName(path));
			MarkAsset(g, true);
			return g;
		}

		internal static void MarkAsset(GameObject g, bool placeholder)
		{
			// The prefab is forced active whatever its template set, and CopyTree makes clones of
			// an asset active; in Unity a prefab saved inactive instantiates inactive.
			g.asset = true; g.activeSelfF = true; g.placeholder |= placeholder;
			if (placeholder) foreach (var d in Subtree(g).ToList()) foreach (var c in d.comps.ToList()) if (!(c is Transform)) Fill(c);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, method = method };
			co.stack.Push(routine);
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		static bool Ready(Coroutine c)
		{
			if (!Live(c.owner)) { c.done = true; return false; }
			if (Time.frameCount < c.readyFrame || Time.time < c.readyTime) return false;
			if (c.wait is Coroutine w) return w.done;
			if (c.wait is AsyncOperation op) return op.isDone;
			return true;
		}

		static void Resume(Coroutine co)
		{
			co.wait = null; co.endOfFrame = false; co.readyTime = 0;
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; return; }
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.readyFrame = Time.frameCount + 1;
				if (y is WaitForSeconds s) co.readyTime = Time.time + s.seconds;
				else if (y is WaitForEndOfFrame) { co.endOfFrame = true; if (inFrame) co.readyFrame = Time.frameCount; }
				return;
			}
		}

		// ---- destroy ----
		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject g)
			{
				bool wasActive = g.activeInHierarchy && g.InScene;
				var all = Subtree(g).ToList();
				foreach (var d in all)
					foreach (var c in d.comps.ToList())
						if (c is MonoBehaviour b && b.awoken)
						{
							if (wasActive && b.enabled) Call(b, "OnDisable");
							Call(b, "OnDestroy");
						}
				foreach (var d in all)
				{
					foreach (var c in d.comps) Forget(c);
					d.destroyed = true;
					objects.Remove(d);
				}
				if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				if (c is MonoBehaviour b && b.awoken)
				{
					if (b.enabled && b.go.activeInHierarchy) Call(b, "OnDisable");
					Call(b, "OnDestroy");
				}
				Forget(c);
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b)
			{
				behaviours.Remove(b);
				coroutines.RemoveAll(co => co.owner == b && co.Stop());
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) { var a = original.CloneRaw(); a.name = original.name + "(Clone)"; return a; }
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var clones = new List<Component>();
			var root = CopyTree(src, null, map, clones);
			root.name = src.name + "(Clone)";
			root.placeholder = src.IsPlaceholder;
			if (position.HasValue) root.transform.position = position.Value;
			else root.transform.position = src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			foreach (var c in clones) Remap(c, map);
			foreach (var c in clones) if (c is MonoBehaviour b) behaviours.Add(b);
			WakeAll(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> clones)
		{
			var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			d.activeSelfF = s.activeSelfF || s.asset;
			d.placeholder = s.placeholder;
			map[s] = d; map[s.transform] = d.transform;
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localRotation = s.transform.localRotation;
			d.transform.localScale = s.transform.localScale;
			if (parent != null) { d.transform._parent = parent; parent.children.Add(d.transform); }
			foreach (var c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				var k = (Component)c.CloneRaw();
				k.go = d;
				if (k is Behaviour b) { b.awoken = false; b.started = false; }
				d.comps.Add(k);
				map[c] = k;
				clones.Add(k);
			}
			foreach (var t in s.transform.children) CopyTree(t.gameObject, d.transform, map, clones);
			return d;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			if (!fieldCache.TryGetValue(c.GetType(), out var fields))
			{
				fields = new List<FieldInfo>();
				for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
					fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => f.DeclaringType != typeof(Behaviour) && !f.FieldType.IsValueType && f.FieldType != typeof(string)));
				fieldCache[c.GetType()] = fields;
			}
			foreach (var f in fields)
			{
				var v = f.GetValue(c);
				if (v == null) continue;
				if (v is Delegate) f.SetValue(c, null);
				else if (v is RectOffset r) f.SetValue(c, new RectOffset { left = r.left, right = r.right, top = r.top, bottom = r.bottom });
				else if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
				else if (v is Array arr && !f.IsInitOnly)
				{
					var copy = (Array)arr.Clone();
					for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var n)) copy.SetValue(n, i);
					f.SetValue(c, copy);
				}
				else if (v is IList list && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && !f.IsInitOnly)
				{
					var copy = (IList)Activator.CreateInstance(f.FieldType);
					foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
					f.SetValue(c, copy);
				}
			}
		}

		// ---- scenes ----
		internal static bool loading;
		internal static void LoadLevel(string name)
		{
			loading = true;
			try { DoLoadLevel(name); } finally { loading = false; }
		}

		static void DoLoadLevel(string name)
		{
			foreach (var g in objects.ToList())
				if (!g.destroyed && g.InScene && g.transform.parent == null && !g.keep) DestroyNow(g);
			destroyQueue.RemoveAll(d => !Object.Alive(d.Key));
			Application.loadedLevelName = name;
			var before = new HashSet<GameObject>(objects);
			building = true;
			try { EngineHost.SceneBuilder?.Invoke(name); }
			finally { building = false; }
			foreach (var g in objects.ToList())
				if (!before.Contains(g) && g.transform.parent == null && g.InScene) WakeAll(g);
		}

		// ---- helpers ----
		internal static Array TypedArray(IEnumerable<Object> items, Type type)
		{
			var list = items.ToList();
			var arr = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return arr;
		}
	}
}
