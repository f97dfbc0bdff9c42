// Stand-in for the Daikon Forge GUI library: the control base class, its event arguments and the
// signalling of events by method name to the components of a control's GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.All)]
public class dfEventCategoryAttribute : Attribute
{
	public dfEventCategoryAttribute(string category) { }
}

public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);
public delegate void FocusEventHandler(dfControl control, dfFocusEventArgs args);
public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);

public class dfControlEventArgs
{
	public dfControl Source { get; internal set; }
	public bool Used { get; private set; }
	public dfControlEventArgs(dfControl source) { Source = source; }
	public void Use() { Used = true; }
}

public class dfMouseEventArgs : dfControlEventArgs
{
	public dfMouseEventArgs(dfControl source) : base(source) { }
}

public class dfFocusEventArgs : dfControlEventArgs
{
	public dfFocusEventArgs(dfControl source) : base(source) { }
}

public class dfControl : MonoBehaviour
{
	static dfControl focused;

	bool isVisible = true, isEnabled = true;
	Vector2 size;
	Vector3 relativePosition;

	public bool IsInteractive = true;
	public bool CanFocus;
	public bool AutoFocus;
	public bool AllowSignalEvents = true;
	public float Opacity = 1f;
	public Color32 Color = new Color32(255, 255, 255, 255);
	public int ZOrder = -1;

	public event MouseEventHandler Click, MouseDown, MouseUp;
	public event FocusEventHandler EnterFocus, LeaveFocus;
	public event ChildControlEventHandler ControlAdded;

	/// <summary>
	/// Own flag, the GameObject being active and the parent control being visible. Hiding keeps the
	/// GameObject active, as the library does: its scripts still update and can show it again.
	/// </summary>
	public bool IsVisible
	{
		get { return isVisible && gameObject.activeSelf && (Parent == null || Parent.IsVisible); }
		set { isVisible = value; }
	}

	public bool IsEnabled
	{
		get { return isEnabled && enabled && gameObject.activeSelf && (Parent == null || Parent.IsEnabled); }
		set { isEnabled = value; }
	}

	public void Show() { IsVisible = true; }
	public void Hide() { IsVisible = false; }
	public void Enable() { IsEnabled = true; }
	public void Disable() { IsEnabled = false; }

	public Vector2 Size { get { return size; } set { size = value; } }
	public float Width { get { return size.x; } set { size = new Vector2(value, size.y); } }
	public float Height { get { return size.y; } set { size = new Vector2(size.x, value); } }

	/// <summary>Offset from the parent's top left corner, y growing downwards.</summary>
	public Vector3 RelativePosition { get { return relativePosition; } set { relativePosition = value; } }

	/// <summary>The same offset with y growing upwards, as the library reports Position.</summary>
	public Vector3 Position
	{
		get { return new Vector3(relativePosition.x, -relativePosition.y, relativePosition.z); }
		set { relativePosition = new Vector3(value.x, -value.y, value.z); }
	}

	public dfControl Parent { get { return transform.parent == null ? null : ControlOf(transform.parent.gameObject); } }

	/// <summary>The child controls, in the order of the child transforms.</summary>
	public IList<dfControl> Controls
	{
		get
		{
			var list = new List<dfControl>();
			foreach (Transform t in transform)
			{
				var c = ControlOf(t.gameObject);
				if (c != null) list.Add(c);
			}
			return list;
		}
	}

	public T AddControl<T>() where T : dfControl
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.parent = transform;
		var child = go.AddComponent<T>();
		child.AttachTo(this);
		return child;
	}

	/// <summary>Instantiates the prefab as a child control of this one.</summary>
	public dfControl AddPrefab(GameObject prefab)
	{
		var go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		var child = ControlOf(go);
		if (child != null) child.AttachTo(this);
		return child;
	}

	public void RemoveControl(dfControl child)
	{
		if (child.transform.parent == transform) child.transform.parent = null;
	}

	public void Focus()
	{
		if (!CanFocus || focused == this) return;
		var old = focused;
		focused = this;
		if (old != null)
		{
			var leave = new dfFocusEventArgs(old);
			for (var c = old; c != null && !leave.Used; c = c.Parent)
			{
				if (c.LeaveFocus != null) c.LeaveFocus(old, leave);
				c.Signal("OnLeaveFocus", old, leave);
			}
		}
		var enter = new dfFocusEventArgs(this);
		for (var c = this; c != null && !enter.Used; c = c.Parent)
		{
			if (c.EnterFocus != null) c.EnterFocus(this, enter);
			c.Signal("OnEnterFocus", this, enter);
		}
	}

	/// <summary>
	/// Stand-in only (the host's tap): a press, release and click on this control as the library's
	/// input would report them. Each raises the event, then calls the handler named after it on the
	/// components of the control's GameObject, then goes on to the parent controls until used.
	/// Nothing happens on a hidden, disabled or non-interactive control.
	/// </summary>
	public void DoClick()
	{
		if (!IsVisible || !gameObject.activeInHierarchy || !IsEnabled || !IsInteractive) return;
		if (CanFocus) Focus();
		Bubble("OnMouseDown", c => c.MouseDown);
		Bubble("OnMouseUp", c => c.MouseUp);
		Bubble("OnClick", c => c.Click);
	}

	void Bubble(string handler, Func<dfControl, MouseEventHandler> ev)
	{
		var args = new dfMouseEventArgs(this);
		for (var c = this; c != null && !args.Used; c = c.Parent)
		{
			var e = ev(c);
			if (e != null) e(c, args);
			c.Signal(handler, c, args);
		}
	}

	/// <summary>Tells the parent that this control was added to it (ControlAdded).</summary>
	internal void AttachTo(dfControl parent)
	{
		if (parent.ControlAdded != null) parent.ControlAdded(parent, this);
		parent.Signal("OnControlAdded", parent, this);
	}

	/// <summary>
	/// Calls the method of that name on every component of this GameObject, with these arguments
	/// where its parameters take them, else with none.
	/// </summary>
	internal void Signal(string name, params object[] args)
	{
		if (AllowSignalEvents) SignalObject(gameObject, name, args);
	}

	internal static void SignalObject(GameObject go, string name, params object[] args)
	{
		foreach (var comp in go.GetComponents<Component>())
		{
			if (!comp) continue;
			MethodInfo none = null, match = null;
			for (var t = comp.GetType(); t != null && match == null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0) { none = none ?? m; continue; }
					if (ps.Length != args.Length) continue;
					bool ok = true;
					for (int i = 0; i < ps.Length; i++)
						if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) ok = false;
					if (ok) { match = m; break; }
				}
			}
			try
			{
				if (match != null) match.Invoke(comp, args);
				else if (none != null) none.Invoke(comp, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}

	internal static dfControl ControlOf(GameObject go)
	{
		var cs = go.GetComponents<dfControl>();
		return cs.Length > 0 ? cs[0] : null;
	}
}

public static class dfStringExtensions
{
	public static bool Contains(this string value, string pattern, bool caseInsensitive)
	{
		return value.IndexOf(pattern, caseInsensitive ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
	}
}

public static class dfVectorExtensions
{
	public static Vector2 Scale(this Vector2 vector, float x, float y) { return new Vector2(vector.x * x, vector.y * y); }
}
