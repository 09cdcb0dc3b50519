// Stand-in for the LeanTween tweening library: value, scale and move tweens advanced each engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType {
	linear,
	easeOutCubic,
	easeInOutQuad,
	easeInBounce,
	easeInElastic
}

public class LTDescr {
	public int id;
	internal GameObject target;
	internal Action on_start;
	internal Action<float> on_ratio;
	internal float time, delay, passed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal int legs = 1;
	internal bool started, back, dead;

	public LTDescr setDelay(float delay) {
		this.delay = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType ease) {
		this.ease = ease;
		return this;
	}

	// There and back `loops` times: the back legs run the eased curve in reverse.
	public LTDescr setLoopPingPong(int loops) {
		legs = loops * 2;
		return this;
	}
}

public static class LeanTween {
	static List<LTDescr> tweens = new List<LTDescr>();
	static int last_id;

	/// <summary>
	/// Tweens advance only when Engine raises OnFrame, by Time.deltaTime, and Engine's reset
	/// cancels them all; the library runs them from the Update of its own hidden behaviour instead.
	/// </summary>
	static LeanTween() {
		Engine.OnFrame += update;
		Engine.OnReset += cancelAll;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) {
		LTDescr d = add(gameObject, time);
		d.on_ratio = e => callOnUpdate(lerp(from, to, e));
		return d;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) {
		LTDescr d = add(gameObject, time);
		Vector3 from = Vector3.zero;
		d.on_start = () => from = gameObject.transform.localScale;
		d.on_ratio = e => gameObject.transform.localScale = new Vector3(lerp(from.x, to.x, e), lerp(from.y, to.y, e), lerp(from.z, to.z, e));
		return d;
	}

	public static LTDescr move(RectTransform rectTrans, Vector2 to, float time) {
		LTDescr d = add(rectTrans.gameObject, time);
		Vector2 from = Vector2.zero;
		d.on_start = () => from = rectTrans.anchoredPosition;
		d.on_ratio = e => rectTrans.anchoredPosition = new Vector2(lerp(from.x, to.x, e), lerp(from.y, to.y, e));
		return d;
	}

	public static void cancel(int id) {
		kill(d => d.id == id);
	}

	public static void cancel(GameObject gameObject) {
		kill(d => d.target == gameObject);
	}

	public static void cancelAll() {
		kill(d => true);
	}

	// A killed tween is marked dead too, so this frame's update skips it.
	static void kill(Predicate<LTDescr> match) {
		foreach (LTDescr d in tweens)
			if (match(d))
				d.dead = true;
		tweens.RemoveAll(d => d.dead);
	}

	public static bool isTweening(GameObject gameObject) {
		return tweens.Exists(d => !d.dead && d.target == gameObject);
	}

	static LTDescr add(GameObject target, float time) {
		LTDescr d = new LTDescr { id = ++last_id, target = target, time = time };
		tweens.Add(d);
		return d;
	}

	// Tweens added during this frame's callbacks start next frame.
	static void update() {
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.dead)
				continue;
			if (d.target == null) {
				d.dead = true;
				continue;
			}
			try {
				step(d, Time.deltaTime);
			} catch (Exception e) {
				d.dead = true;
				Debug.LogException(e);
			}
		}
		tweens.RemoveAll(d => d.dead);
	}

	static void step(LTDescr d, float dt) {
		if (d.delay > 0f) {
			d.delay -= dt;
			if (d.delay > 0f)
				return;
			dt = -d.delay;
		}
		if (!d.started) {
			d.started = true;
			if (d.on_start != null)
				d.on_start();
		}
		d.passed += dt;
		while (d.legs > 1 && d.passed >= d.time && d.time > 0f) {
			d.passed -= d.time;
			d.legs--;
			d.back = !d.back;
		}
		float r = d.time > 0f ? Math.Min(d.passed / d.time, 1f) : 1f;
		if (r >= 1f && d.legs <= 1)
			d.dead = true;
		d.on_ratio(ease(d.ease, d.back ? 1f - r : r));
	}

	// Exact at both ends, so a tween ends on its exact target value.
	static float lerp(float from, float to, float e) {
		return e == 1f ? to : from + (to - from) * e;
	}

	// Penner's easing equations, from 0 to 1.
	static float ease(LeanTweenType type, float t) {
		if (t <= 0f || t >= 1f)
			return t;
		switch (type) {
		case LeanTweenType.easeOutCubic:
			t--;
			return t * t * t + 1f;
		case LeanTweenType.easeInOutQuad:
			t *= 2f;
			if (t < 1f)
				return 0.5f * t * t;
			t--;
			return -0.5f * (t * (t - 2f) - 1f);
		case LeanTweenType.easeInBounce:
			return 1f - easeOutBounce(1f - t);
		case LeanTweenType.easeInElastic:
			float p = 0.3f, s = p / 4f;
			t--;
			return -(float)(Math.Pow(2, 10 * t) * Math.Sin((t - s) * (2 * Math.PI) / p));
		default:
			return t;
		}
	}

	static float easeOutBounce(float t) {
		if (t < 1f / 2.75f)
			return 7.5625f * t * t;
		if (t < 2f / 2.75f) {
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
