// Stand-in for the Android/iOS native plug-in's event system: CEvent, EventDispatcher (addEventListener,
// removeEventListener, dispatch), the listener delegates and the Singletone<T> MonoBehaviour base.
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

public class CEvent
{
	public CEvent(string name, object data, EventDispatcher dispatcher) { this.name = name; this.data = data; this.dispatcher = dispatcher; }
	public readonly string name;
	public readonly object data;
	public readonly EventDispatcher dispatcher;
}

public class EventDispatcher : MonoBehaviour
{
	readonly Dictionary<string, List<System.Delegate>> listeners = new Dictionary<string, List<System.Delegate>>();

	public void addEventListener(string eventName, EventHandlerFunction handler) { Listen(eventName, handler); }
	public void addEventListener(string eventName, DataEventHandlerFunction handler) { Listen(eventName, handler); }
	public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Unlisten(eventName, handler); }

	void Listen(string eventName, System.Delegate handler)
	{
		List<System.Delegate> l;
		if (!listeners.TryGetValue(eventName, out l)) listeners[eventName] = l = new List<System.Delegate>();
		l.Add(handler);
	}

	void Unlisten(string eventName, System.Delegate handler)
	{
		List<System.Delegate> l;
		if (listeners.TryGetValue(eventName, out l)) l.Remove(handler);
	}

	/// <summary>Calls every listener of the event in the order added; a listener may remove itself meanwhile.</summary>
	public void dispatch(string eventName, object data = null)
	{
		List<System.Delegate> l;
		if (!listeners.TryGetValue(eventName, out l)) return;
		CEvent e = new CEvent(eventName, data, this);
		foreach (System.Delegate d in l.ToArray())
		{
			if (d is DataEventHandlerFunction) ((DataEventHandlerFunction)d)(e);
			else ((EventHandlerFunction)d)();
		}
	}
}

/// <summary>The plug-in's singleton base: instance finds the live object of T or creates one kept across scenes.</summary>
public class Singletone<T> : EventDispatcher where T : MonoBehaviour
{
	static T found;

	public static T instance
	{
		get
		{
			if (found == null)
			{
				found = (T)FindObjectOfType(typeof(T));
				if (found == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					found = go.AddComponent<T>();
				}
			}
			return found;
		}
	}
}
