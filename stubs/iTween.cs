// Stand-in for the iTween tweening library: a small replacement written from the game's calls.
// Each tween is a component on the moved object, eased frame by frame on the engine's loop, and
// gone with the object.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeInCubic, easeOutCirc, easeInOutBack, easeOutExpo }

	string property;
	bool local, punch;
	Vector3 from, to;
	float duration, elapsed;
	EaseType ease;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd count of arguments silently drops the last one in this stub, unlike iTween, whose
		// Hash logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	static float Time(Hashtable args) => args["time"] == null ? 1f : Convert.ToSingle(args["time"]);
	static EaseType Ease(Hashtable args) => args["easetype"] is EaseType e ? e : EaseType.easeOutExpo;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args["islocal"] is true;
		var start = local ? target.transform.localPosition : target.transform.position;
		Launch(target, "position", local, start, (Vector3)args["position"], Time(args), Ease(args), false);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
		=> Launch(target, "position", true, target.transform.localPosition, target.transform.localPosition + amount, time, EaseType.easeOutExpo, false);

	public static void ScaleTo(GameObject target, Hashtable args)
		=> Launch(target, "scale", true, target.transform.localScale, (Vector3)args["scale"], Time(args), Ease(args), false);

	public static void PunchScale(GameObject target, Vector3 amount, float time)
		=> Launch(target, "scale", true, target.transform.localScale, amount, time, EaseType.linear, true);

	static void Launch(GameObject target, string property, bool local, Vector3 from, Vector3 to, float time, EaseType ease, bool punch)
	{
		// A new tween of a property takes over from one already running on it.
		foreach (var old in target.GetComponents<iTween>().Where(t => t.property == property)) { old.enabled = false; Destroy(old); }
		var tween = target.AddComponent<iTween>();
		(tween.property, tween.local, tween.from, tween.to, tween.duration, tween.ease, tween.punch) = (property, local, from, to, time, ease, punch);
	}

	void Update()
	{
		elapsed += UnityEngine.Time.deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
		var value = punch ? from + to * ((float)Math.Sin(t * Math.PI * 4) * (1 - t)) : Vector3.LerpUnclamped(from, to, Curve(t));
		if (property == "scale") transform.localScale = value;
		else if (local) transform.localPosition = value;
		else transform.position = value;
		if (t >= 1) { enabled = false; Destroy(this); }
	}

	float Curve(float t)
	{
		switch (ease)
		{
			case EaseType.easeInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case EaseType.easeInOutBack:
				const float s = 1.70158f * 1.525f;
				return t < 0.5f ? (2 * t) * (2 * t) * ((s + 1) * 2 * t - s) / 2 : ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2;
			case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			default: return t;
		}
	}
}
