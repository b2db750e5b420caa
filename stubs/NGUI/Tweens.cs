// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenRotation, TweenColor).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = LinearCurve();
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	int mDir = 1;
	bool mStarted = false;
	float mDelayLeft = 0f;

	static AnimationCurve LinearCurve()
	{
		return new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected void OnDisable() { mStarted = false; }

	protected void Update()
	{
		Step(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	void Step(float dt)
	{
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
			if (mDelayLeft > 0f) return;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += mDir * (duration > 0f ? dt / duration : 1f);

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mDir = -1; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mDir = 1; }
		}

		bool done = style == Style.Once && (duration <= 0f || (mFactor >= 1f && mDir > 0) || (mFactor <= 0f && mDir < 0));
		if (!done) { Sample(mFactor, false); return; }

		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, true);
		enabled = false;
		if (current == this) return;
		UITweener before = current;
		current = this;
		// Handlers added while these run go to a fresh list, so they wait for the next finish.
		List<EventDelegate> running = onFinished ?? new List<EventDelegate>();
		onFinished = new List<EventDelegate>();
		// Only the onFinished list is run on finish, while NGUI's UITweener can also send a
		// message named by callWhenFinished to an eventReceiver object.
		EventDelegate.Execute(running);
		foreach (EventDelegate d in running)
			if (d != null) EventDelegate.Add(onFinished, d, d.oneShot);
		current = before;
	}

	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f)); break;
			case Method.EaseOut: f = Mathf.Sin(0.5f * Mathf.PI * f); break;
			case Method.EaseInOut: f = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * f); break;
			case Method.BounceIn: f = 1f - Bounce(1f - f); break;
			case Method.BounceOut: f = Bounce(f); break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(f) : f, isFinished);
	}

	// A ball dropped from 1 that bounces three times, landing at 1.
	static float Bounce(float x)
	{
		const float k = 7.5625f;
		if (x < 1f / 2.75f) return k * x * x;
		if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return k * x * x + 0.75f; }
		if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return k * x * x + 0.9375f; }
		x -= 2.625f / 2.75f;
		return k * x * x + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// Plays from where the tween stands; the first step is taken at once, so a zero duration ends it now.
	public void Play(bool forward)
	{
		mDir = forward ? 1 : -1;
		if (!enabled) { enabled = true; mStarted = false; }
		Step(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	public void Toggle()
	{
		mDir = mFactor > 0f ? -mDir : 1;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDir < 0 ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	// Finds the tween of group 0 on go (adding one if none), restarts it forward from 0 with the given duration.
	public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
	{
		T comp = null;
		foreach (T t in go.GetComponents<T>())
			if (t != null && t.tweenGroup == 0) { comp = t; break; }
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDir = 1;
		comp.duration = duration;
		comp.delay = delay;
		comp.style = Style.Once;
		comp.animationCurve = LinearCurve();
		if (comp.onFinished == null) comp.onFinished = new List<EventDelegate>();
		else comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
	protected static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

	// Ends a Begin with no duration at once, at the target value.
	protected void EndIfInstant(float duration)
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		comp.EndIfInstant(duration);
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		comp.EndIfInstant(duration);
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	// Euler angles are interpolated, so a turn of more than 180 degrees goes the long way as set.
	protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(Lerp(from, to, factor)); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	SpriteRenderer mSprite;
	Renderer mRenderer;
	float mOwnAlpha = 1f;
	bool mCached;

	// The alpha lives on a widget or panel of this object, else a sprite renderer, else a renderer's
	// material, else a widget below it.
	void Cache()
	{
		mCached = true;
		mRect = GetComponent<UIRect>();
		if (mRect != null) return;
		mSprite = GetComponent<SpriteRenderer>();
		if (mSprite != null) return;
		mRenderer = GetComponent<Renderer>();
		if (mRenderer != null) return;
		mRect = GetComponentInChildren<UIRect>();
	}

	public float value
	{
		get
		{
			if (!mCached) Cache();
			if (mRect != null) return mRect.alpha;
			if (mSprite != null) return mSprite.color.a;
			if (mRenderer != null && mRenderer.material != null) return mRenderer.material.color.a;
			return mOwnAlpha;
		}
		set
		{
			if (!mCached) Cache();
			if (mRect != null) { mRect.alpha = value; return; }
			if (mSprite != null) { Color c = mSprite.color; c.a = value; mSprite.color = c; return; }
			if (mRenderer != null && mRenderer.material != null) { Color c = mRenderer.material.color; c.a = value; mRenderer.material.color = c; return; }
			mOwnAlpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration, delay);
		comp.from = comp.value;
		comp.to = alpha;
		comp.EndIfInstant(duration);
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mOwnColor = Color.white;

	public Color value
	{
		get
		{
			// A Light is never tinted in this stub, while NGUI's TweenColor can also set the
			// colour of a Light on the object.
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			SpriteRenderer s = GetComponent<SpriteRenderer>();
			if (s != null) return s.color;
			Renderer r = GetComponent<Renderer>();
			if (r != null && r.material != null) return r.material.color;
			return mOwnColor;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.color = value; return; }
			SpriteRenderer s = GetComponent<SpriteRenderer>();
			if (s != null) { s.color = value; return; }
			Renderer r = GetComponent<Renderer>();
			if (r != null && r.material != null) { r.material.color = value; return; }
			mOwnColor = value;
		}
	}

	protected override void OnUpdate(float f, bool isFinished)
	{
		value = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
	}
}
