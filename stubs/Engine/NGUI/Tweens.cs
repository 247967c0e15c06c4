// Stand-in for NGUI's tweens: UITweener, TweenAlpha, TweenPosition and UIPlayTween.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

/// <summary>
/// An enabled tween runs: after `delay`, each Update moves its factor by dt / duration (unscaled time)
/// in its direction and applies the value; at the end it applies the final value, disables
/// itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	bool mForward = true;
	bool mStarted;
	float mDelayLeft;
	internal readonly List<System.Action> finishHooks = new List<System.Action>();

	public AnimationOrTween.Direction direction { get { return mForward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse; } }

	protected abstract void Apply(float factor);

	void Start() { Update(); }

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; dt = 0f; }
		if (mDelayLeft > 0f) { mDelayLeft -= dt; if (mDelayLeft > 0f) return; dt = -mDelayLeft; mDelayLeft = 0f; }
		float step = duration > 0f ? dt / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		Apply(mFactor);
		if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			enabled = false;
			mStarted = false;
			List<System.Action> hooks = new List<System.Action>(finishHooks);
			finishHooks.Clear();
			EventDelegate.Execute(new List<EventDelegate>(onFinished));
			foreach (System.Action h in hooks) h();
		}
	}

	/// <summary>Enables the tween and runs it from its current factor in that direction.</summary>
	public void Play(bool forward)
	{
		mForward = forward;
		mStarted = false;
		enabled = true;
		Apply(mFactor);
	}
	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }

	/// <summary>Back to the start of the current direction, applied at once.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Apply(mFactor);
	}
}

/// <summary>Alpha of the UIWidget on its object, else of its UIPanel.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect r = Target; return r == null ? 1f : r.alpha; }
		set { UIRect r = Target; if (r != null) r.alpha = value; }
	}
	UIRect Target { get { UIRect r = GetComponent<UIWidget>(); return r != null ? r : GetComponent<UIPanel>(); } }

	protected override void Apply(float factor) { value = from + (to - from) * factor; }
}

/// <summary>localPosition of its object.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void Apply(float factor) { value = from + (to - from) * factor; }
}

/// <summary>
/// Play(forward) plays the tweens of tweenTarget (default: its own object), forward when
/// forward == (playDirection == Forward), and runs onFinished once they have all ended.
/// playDirection Toggle flips each tween's current direction.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UITweener[] tweens = go.GetComponents<UITweener>();
		int left = 0;
		foreach (UITweener tw in tweens) if (tw.gameObject.activeInHierarchy) left++;
		if (left == 0) { EventDelegate.Execute(onFinished); return; }
		System.Action done = () => { if (--left == 0) EventDelegate.Execute(onFinished); };
		foreach (UITweener tw in tweens)
		{
			if (!tw.gameObject.activeInHierarchy) continue;
			bool fwd = playDirection == AnimationOrTween.Direction.Toggle ? tw.direction != AnimationOrTween.Direction.Forward
				: forward == (playDirection == AnimationOrTween.Direction.Forward);
			tw.finishHooks.Add(done);
			tw.Play(fwd);
		}
	}
}
