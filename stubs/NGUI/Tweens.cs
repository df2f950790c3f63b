// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenHeight): played
// once over `duration` on frames, forward or in reverse; at the end they call the finished callback
// and disable themselves.
using System;
using UnityEngine;
using AnimationOrTween;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float factor;
	bool reverse;
	Action finished;

	public Direction direction { get { return reverse ? Direction.Reverse : Direction.Forward; } }

	public void SetOnFinished(Action callback) { finished = callback; }

	public void PlayForward() { reverse = false; enabled = true; }

	public void Toggle()
	{
		reverse = factor > 0f && !reverse;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = reverse ? 1f : 0f;
		Sample(factor);
	}

	protected void Update()
	{
		// Progress is linear, and the tween always plays once and stops, unlike NGUI's UITweener,
		// which also offers a start delay, an animation curve and Loop and PingPong styles.
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * (reverse ? -1f : 1f);
		bool end = factor >= 1f || factor <= 0f;
		factor = Mathf.Clamp01(factor);
		Sample(factor);
		if (!end) return;
		enabled = false;
		if (finished != null) finished();
	}

	protected abstract void Sample(float f);
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = from + (to - from) * f;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float f) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenHeight : UITweener
{
	public int from = 100, to = 100;

	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.height = Mathf.RoundToInt(from + (to - from) * f);
	}
}
