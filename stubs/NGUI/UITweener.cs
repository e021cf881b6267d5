// Stand-in for NGUI (the UI package): tweens of a widget's alpha, a local position and a local scale.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;

	[SerializeField] float mFactor;			// 0 = from, 1 = to
	[SerializeField] bool mForward = true;
	[SerializeField] float mWaited;			// time waited towards the delay

	// Protected so the engine finds it on the subclasses.
	protected void Update ()
	{
		float dt = Time.deltaTime;
		if (mWaited < delay)
		{
			mWaited += dt;
			if (mWaited < delay) return;
			dt = mWaited - delay;
		}
		float step = duration > 0f ? dt / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		Sample(mFactor);
		if (mFactor == (mForward ? 1f : 0f)) enabled = false;
	}

	// Runs towards to (forward) or back towards from, continuing from where it is.
	public void Play (bool forward)
	{
		if (!enabled) mWaited = 0f;
		mForward = forward;
		enabled = true;
	}

	// Rewinds to the start of the current direction; the value follows on the next Update.
	public void Reset ()
	{
		mFactor = mForward ? 0f : 1f;
		mWaited = 0f;
	}

	protected abstract void Sample (float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample (float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = from + (to - from) * f;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample (float f) { transform.localScale = from + (to - from) * f; }
}
