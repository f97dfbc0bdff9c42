// Stand-in for iTween: tweens of position, scale and alpha given by a hash of arguments. A tween
// waits its "delay", calls "onstart", jumps to the end value, waits its "time" and calls
// "oncomplete" (by SendMessage with the "...params" on the "...target", default the tweened object),
// each on game time. A looping tween jumps once and never completes.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutBack }
	public enum LoopType { none, pingPong }

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, (t, a) =>
		{
			bool local = a["islocal"] is bool b && b;
			Vector3 to = a["position"] is Vector3 v ? v : Axes(a, local ? t.localPosition : t.position);
			if (local) t.localPosition = to; else t.position = to;
		});
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, (t, a) => t.Translate(Axes(a, Vector3.zero)));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, (t, a) => t.localScale = a["scale"] is Vector3 v ? v : Axes(a, t.localScale));
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	/// <summary>Sets the alpha of the material colour of the renderers of the object and its children.</summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, (t, a) =>
		{
			float alpha = Num(a["alpha"], 0f);
			foreach (var r in t.GetComponentsInChildren<Renderer>(true))
			{
				var c = r.material.color;
				r.material.color = new Color(c.r, c.g, c.b, alpha);
			}
		});
	}

	static Vector3 Axes(Hashtable args, Vector3 v)
	{
		return new Vector3(Num(args["x"], v.x), Num(args["y"], v.y), Num(args["z"], v.z));
	}

	static float Num(object o, float fallback)
	{
		return o == null ? fallback : Convert.ToSingle(o);
	}

	/// <summary>Runs the tween on an iTween component added to the target, with a copy of the arguments.</summary>
	static void Launch(GameObject target, Hashtable args, Action<Transform, Hashtable> apply)
	{
		if (target == null) return;
		args = new Hashtable(args);
		bool loops = args["looptype"] != null && args["looptype"].ToString() != "none";
		if (!target.activeInHierarchy)
		{
			Callback(target, args, "onstart");
			apply(target.transform, args);
			if (!loops) Callback(target, args, "oncomplete");
			return;
		}
		var tween = target.AddComponent<iTween>();
		tween.StartCoroutine(tween.Run(args, apply, Num(args["delay"], 0f), loops));
	}

	IEnumerator Run(Hashtable args, Action<Transform, Hashtable> apply, float delay, bool loops)
	{
		if (delay > 0f) yield return new WaitForSeconds(delay);
		Callback(gameObject, args, "onstart");
		apply(transform, args);
		if (loops) yield break;
		yield return new WaitForSeconds(Num(args["time"], 1f));
		Callback(gameObject, args, "oncomplete");
		Destroy(this);
	}

	static void Callback(GameObject target, Hashtable args, string name)
	{
		var method = args[name] as string;
		if (string.IsNullOrEmpty(method)) return;
		var on = args[name + "target"] as GameObject ?? target;
		on.SendMessage(method, args[name + "params"], SendMessageOptions.DontRequireReceiver);
	}
}
