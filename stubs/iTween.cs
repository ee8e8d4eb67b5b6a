// Stand-in for the iTween plug-in, written for this project from what its scripts call. Not iTween's code.
// Each tween is a component on the moved object, so it runs only while that object is active.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeOutExpo }

	string mKind;
	Hashtable mArgs;
	float mDelay, mTime, mElapsed;
	bool mStarted, mLocal, mRealTime;
	EaseType mEase;
	Vector3 mFrom, mTo;

	/// <summary>Keys are matched whatever their case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "position", args);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotation", args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);

	/// <summary>A new tween of the same kind on the same object replaces the running one.</summary>
	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (Component c in target.components.ToArray())
			if (c is iTween running && running.mKind == kind) DestroyImmediate(running);
		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mArgs = args;
		// Only time, delay, easetype as an enum value, islocal and ignoretimescale are read here;
		// iTween also accepts easetype as a string and reads speed, looptype and onstart, which
		// this stub ignores.
		tween.mTime = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.mDelay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.mEase = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.mLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.mRealTime = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
	}

	void Update()
	{
		float dt = mRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mDelay -= dt;
			if (mDelay > 0f) return;
			mStarted = true;
			dt = -mDelay;
			mFrom = Current();
			// Only a Vector3 under the kind's key is read; iTween also takes a Transform there, or
			// separate x, y and z keys, and this stub reads neither.
			mTo = mKind == "value" ? new Vector3(Convert.ToSingle(mArgs["to"]), 0f, 0f) : (Vector3)mArgs[mKind];
			if (mKind == "value") mFrom = new Vector3(Convert.ToSingle(mArgs["from"]), 0f, 0f);
			if (mKind == "rotation") mTo = mFrom + new Vector3(Turn(mFrom.x, mTo.x), Turn(mFrom.y, mTo.y), Turn(mFrom.z, mTo.z));
		}
		mElapsed += dt;
		float p = mTime <= 0f ? 1f : Mathf.Min(1f, mElapsed / mTime);
		Apply(Vector3.Lerp(mFrom, mTo, Ease(p)));
		if (p < 1f) return;
		Destroy(this);
		Send("oncomplete", mArgs["oncompleteparams"]);
	}

	Vector3 Current()
	{
		switch (mKind)
		{
			case "position": return mLocal ? transform.localPosition : transform.position;
			case "rotation": return mLocal ? transform.localRotation.eulerAngles : transform.rotation.eulerAngles;
			case "scale": return transform.localScale;
			default: return Vector3.zero;
		}
	}

	void Apply(Vector3 v)
	{
		switch (mKind)
		{
			case "position": if (mLocal) transform.localPosition = v; else transform.position = v; break;
			case "rotation": if (mLocal) transform.localRotation = Quaternion.Euler(v); else transform.rotation = Quaternion.Euler(v); break;
			case "scale": transform.localScale = v; break;
			default: Send("onupdate", v.x); break;
		}
	}

	void Send(string key, object value)
	{
		if (!(mArgs[key] is string method)) return;
		GameObject target = mArgs[key + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The shortest turn from one angle to another, in degrees.</summary>
	static float Turn(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

	float Ease(float t)
	{
		switch (mEase)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f + (t - 1f) * (t - 1f) * (t - 1f);
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
