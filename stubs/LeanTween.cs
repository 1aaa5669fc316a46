// Stand-in for LeanTween (the tweening library): the calls the game's scripts make, run in game time
// by an updater object. Ease types are accepted but every curve is linear; end values are exact.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { easeOutBack, easeInBack }

public class LTDescr {
	public int id;
	internal GameObject obj;
	internal bool hasObj, pingPong, done;
	internal int loops;
	internal float time, passed;
	internal Action<float> apply;
	internal Action onComplete;
	internal Action<float> onUpdate;

	public LTDescr setEase(LeanTweenType type){ return this; }
	public LTDescr setOnComplete(Action action){ onComplete = action; return this; }
	public LTDescr setOnUpdate(Action<float> action){ onUpdate = action; return this; }
	public LTDescr setLoopPingPong(){ return setLoopPingPong(-1); }
	// n round trips (there and back to the start), or endless when n < 1.
	public LTDescr setLoopPingPong(int n){ pingPong = true; loops = n < 1 ? -1 : n; return this; }
	public LTDescr setSprite(){ return this; }

	internal void Step(float dt){
		if (hasObj && obj == null) { done = true; return; }
		passed += dt;
		if (!pingPong) {
			if (passed < time) { Apply(passed / time); return; }
			Finish(1f);
			return;
		}
		int trips = (int)(passed / (2f * time));
		if (trips > 0) {
			passed -= trips * 2f * time;
			if (loops > 0 && (loops -= trips) <= 0) { Finish(0f); return; }
		}
		float f = passed / time;
		Apply(f <= 1f ? f : 2f - f);
	}

	void Apply(float f){ if (apply != null) apply(f); }

	void Finish(float f){
		done = true;
		Apply(f);
		if (onComplete != null) onComplete();
	}
}

public class LeanTweenUpdater : MonoBehaviour {
	void Update(){ LeanTween.Tick(Time.deltaTime); }
}

public static class LeanTween {
	static LeanTweenUpdater updater;
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;

	static LTDescr Add(GameObject go, float time, Action<float> apply){
		if (updater == null) {
			tweens.Clear();
			updater = new GameObject("LeanTween").AddComponent<LeanTweenUpdater>();
		}
		var d = new LTDescr { id = ++lastId, obj = go, hasObj = !ReferenceEquals(go, null), time = time, apply = apply };
		tweens.Add(d);
		return d;
	}

	internal static void Tick(float dt){
		foreach (var d in tweens.ToArray())
			if (!d.done) d.Step(dt);
		tweens.RemoveAll(d => d.done);
	}

	static float L(float a, float b, float f){ return f >= 1f ? b : a + (b - a) * f; }
	static Vector3 L(Vector3 a, Vector3 b, float f){ return f >= 1f ? b : a + (b - a) * f; }

	public static LTDescr delayedCall(float delay, Action callback){ return delayedCall(null, delay, callback); }

	public static LTDescr delayedCall(GameObject go, float delay, Action callback){
		return Add(go, delay, null).setOnComplete(callback);
	}

	public static LTDescr value(GameObject go, float from, float to, float time){
		LTDescr d = null;
		d = Add(go, time, f => { if (d.onUpdate != null) d.onUpdate(L(from, to, f)); });
		return d;
	}

	// Sets the alpha of the object's tk2dSprite, or else of its SpriteRenderer.
	public static LTDescr alpha(GameObject go, float to, float time){
		var s = go.GetComponent<tk2dSprite>();
		var r = s == null ? go.GetComponent<SpriteRenderer>() : null;
		float from = s != null ? s.color.a : r != null ? r.color.a : 1f;
		return Add(go, time, f => {
			if (s != null) { var c = s.color; c.a = L(from, to, f); s.color = c; }
			else if (r != null) { var c = r.color; c.a = L(from, to, f); r.color = c; }
		});
	}

	public static LTDescr move(GameObject go, Vector3 to, float time){
		var t = go.transform; var from = t.position;
		return Add(go, time, f => t.position = L(from, to, f));
	}

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time){
		var t = go.transform; var from = t.localPosition;
		return Add(go, time, f => t.localPosition = L(from, to, f));
	}

	public static LTDescr moveLocalY(GameObject go, float to, float time){
		var t = go.transform; float from = t.localPosition.y;
		return Add(go, time, f => { var p = t.localPosition; p.y = L(from, to, f); t.localPosition = p; });
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time){
		var t = go.transform; var from = t.localScale;
		return Add(go, time, f => t.localScale = L(from, to, f));
	}

	public static LTDescr scaleY(GameObject go, float to, float time){
		var t = go.transform; float from = t.localScale.y;
		return Add(go, time, f => { var s = t.localScale; s.y = L(from, to, f); t.localScale = s; });
	}

	/// <summary>
	/// LeanTween turns the object about the given axis, but this stub adds the axis times the angle
	/// to the local Euler angles, which can end at a different orientation.
	/// </summary>
	public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time){
		var t = go.transform; var from = t.localEulerAngles;
		return Add(go, time, f => t.localEulerAngles = from + axis * (degrees * f));
	}

	// The first and last points are control handles; the path runs through the inner points
	// (Catmull-Rom, an equal share of the time per segment).
	public static LTDescr moveSpline(GameObject go, Vector3[] pts, float time){
		var t = go.transform; int segs = pts.Length - 3;
		return Add(go, time, f => {
			if (f >= 1f) { t.position = pts[pts.Length - 2]; return; }
			float x = f * segs; int i = Math.Min((int)x, segs - 1); float u = x - i;
			Vector3 p0 = pts[i], p1 = pts[i + 1], p2 = pts[i + 2], p3 = pts[i + 3];
			t.position = 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
				+ (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
		});
	}

	public static void cancel(GameObject go){
		foreach (var d in tweens)
			if (d.hasObj && ReferenceEquals(d.obj, go)) d.done = true;
	}

	public static void cancel(GameObject go, int id){
		foreach (var d in tweens)
			if (d.id == id && d.hasObj && ReferenceEquals(d.obj, go)) d.done = true;
	}
}
