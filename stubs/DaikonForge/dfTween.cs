// Stand-in for the Daikon Forge GUI library: the tween components. Playing a tween jumps to its end
// value and then signals completion at once.
using System.Reflection;
using UnityEngine;

public delegate void TweenNotification(dfTweenComponentBase sender);

public abstract class dfTweenComponentBase : MonoBehaviour
{
	public string TweenName = "";
	public float Length = 1f;
	public float StartDelay;
	public bool AutoRun;
	/// <summary>The component and its property or field that the tween drives (inspector values).</summary>
	public Component Target;
	public string MemberName;
	/// <summary>The event of the dfControl on this GameObject (e.g. "Click") that plays the tween; empty for none.</summary>
	public string StartEvent;

	public bool IsPlaying { get; private set; }

	public event TweenNotification TweenCompleted;

	void Start()
	{
		var control = string.IsNullOrEmpty(StartEvent) ? null : GetComponent<dfControl>();
		var ev = control == null ? null : control.GetType().GetEvent(StartEvent);
		if (ev != null) ev.AddEventHandler(control, System.Delegate.CreateDelegate(ev.EventHandlerType, this, typeof(dfTweenComponentBase).GetMethod("OnStartEvent", BindingFlags.NonPublic | BindingFlags.Instance)));
		if (AutoRun) Play();
	}

	void OnStartEvent(dfControl control, dfControlEventArgs args) { Play(); }

	/// <summary>
	/// Sets the end value on the target, then raises TweenCompleted and calls OnTweenCompleted on
	/// the components of this GameObject.
	/// </summary>
	public void Play()
	{
		IsPlaying = true;
		Apply(EndValueObject);
		IsPlaying = false;
		if (TweenCompleted != null) TweenCompleted(this);
		dfControl.SignalObject(gameObject, "OnTweenCompleted", this);
	}

	public void Stop() { IsPlaying = false; }

	/// <summary>Stops and puts the target back to the start value.</summary>
	public void Reset()
	{
		IsPlaying = false;
		Apply(StartValueObject);
	}

	protected abstract object StartValueObject { get; }
	protected abstract object EndValueObject { get; }

	void Apply(object value)
	{
		if (Target == null || string.IsNullOrEmpty(MemberName)) return;
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		var p = Target.GetType().GetProperty(MemberName, all);
		if (p != null) { p.SetValue(Target, Convert(value, p.PropertyType)); return; }
		var f = Target.GetType().GetField(MemberName, all);
		if (f != null) f.SetValue(Target, Convert(value, f.FieldType));
	}

	static object Convert(object value, System.Type to)
	{
		if (to.IsInstanceOfType(value)) return value;
		if (value is Color32 c && to == typeof(Color)) return (Color)c;
		if (value is Vector2 v2 && to == typeof(Vector3)) return (Vector3)v2;
		if (value is Vector3 v3 && to == typeof(Vector2)) return (Vector2)v3;
		return System.Convert.ChangeType(value, to);
	}
}

public abstract class dfTweenComponent<T> : dfTweenComponentBase
{
	public T StartValue;
	public T EndValue;

	protected override object StartValueObject { get { return StartValue; } }
	protected override object EndValueObject { get { return EndValue; } }
}

public class dfTweenFloat : dfTweenComponent<float> { }
public class dfTweenVector2 : dfTweenComponent<Vector2> { }
public class dfTweenVector3 : dfTweenComponent<Vector3> { }
public class dfTweenRotation : dfTweenComponent<Quaternion> { }
public class dfTweenColor32 : dfTweenComponent<Color32> { }
