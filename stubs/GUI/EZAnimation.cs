// Stand-in for the GUI library's animations: an object moves, turns or scales to its target over
// the duration, after the delay, advanced by the engine stand-in's frame loop; then the end
// delegate is called.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_MODE { To, FromTo }

	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	#region easing
	public static Interpolator linear = (t, b, c, d) => c * t / d + b;
	public static Interpolator quadraticIn = (t, b, c, d) => c * (t /= d) * t + b;
	public static Interpolator cubicOut = (t, b, c, d) => c * ((t = t / d - 1) * t * t + 1) + b;
	public static Interpolator sinusOut = (t, b, c, d) => c * (float)Math.Sin(t / d * Math.PI / 2) + b;

	public static Interpolator cubicInOut = (t, b, c, d) =>
		(t /= d / 2) < 1 ? c / 2 * t * t * t + b : c / 2 * ((t -= 2) * t * t + 2) + b;

	public static Interpolator bounceInOut = (t, b, c, d) =>
		t < d / 2 ? (c - BounceOut(d - t * 2, c, d)) * 0.5f + b : BounceOut(t * 2 - d, c, d) * 0.5f + c * 0.5f + b;

	private static float BounceOut(float t, float c, float d)
	{
		if ((t /= d) < 1 / 2.75f)
		{
			return c * 7.5625f * t * t;
		}
		if (t < 2 / 2.75f)
		{
			return c * (7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f);
		}
		if (t < 2.5f / 2.75f)
		{
			return c * (7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f);
		}
		return c * (7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f);
	}
	#endregion

	private static readonly List<EZAnimation> animations = new List<EZAnimation>();
	private static bool ticking;

	public bool running;
	protected GameObject target;
	private ANIM_MODE mode;
	private Vector3 from;
	private Vector3 to;
	private Interpolator interpolator;
	private float duration;
	private float delay;
	private float elapsed;
	private bool begun;
	private CompletionDelegate startDelegate;
	private CompletionDelegate endDelegate;

	protected abstract Vector3 Get();

	protected abstract void Set(Vector3 value);

	protected EZAnimation Begin(GameObject obj, ANIM_MODE mode, Vector3 from, Vector3 to, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		this.target = obj;
		this.mode = mode;
		this.from = from;
		this.to = to;
		this.interpolator = interp;
		this.duration = duration;
		this.delay = delay;
		this.startDelegate = startDel;
		this.endDelegate = endDel;
		running = true;
		animations.Add(this);
		if (!ticking)
		{
			ticking = true;
			Engine.Ticked += TickAll;
		}
		return this;
	}

	/// <summary>
	/// Stops where it is; the end delegate is not called.
	/// </summary>
	public void Stop()
	{
		running = false;
		animations.Remove(this);
	}

	private static void TickAll()
	{
		foreach (EZAnimation animation in animations.ToArray())
		{
			if (animation.running)
			{
				animation.Tick();
			}
		}
	}

	/// <summary>
	/// An animation whose object was destroyed stops with it.
	/// </summary>
	private void Tick()
	{
		if (target.destroyed)
		{
			Stop();
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		if (!begun)
		{
			begun = true;
			if (mode == ANIM_MODE.To)
			{
				from = Get();
			}
			if (startDelegate != null)
			{
				startDelegate(this);
			}
		}
		float t = Math.Min(elapsed - delay, duration);
		if (t >= duration)
		{
			Set(to);
			Stop();
			if (endDelegate != null)
			{
				endDelegate(this);
			}
			return;
		}
		Set(new Vector3(
			interpolator(t, from.x, to.x - from.x, duration),
			interpolator(t, from.y, to.y - from.y, duration),
			interpolator(t, from.z, to.z - from.z, duration)));
	}
}

public class AnimatePosition : EZAnimation
{
	public static AnimatePosition Do(GameObject obj, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimatePosition animation = new AnimatePosition();
		animation.Begin(obj, mode, obj.transform.localPosition, dest, interp, dur, delay, startDel, del);
		return animation;
	}

	protected override Vector3 Get()
	{
		return target.transform.localPosition;
	}

	protected override void Set(Vector3 value)
	{
		target.transform.localPosition = value;
	}
}

/// <summary>
/// Turns about z to the angle of the target's z.
/// </summary>
public class AnimateRotation : EZAnimation
{
	public static AnimateRotation Do(GameObject obj, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimateRotation animation = new AnimateRotation();
		animation.Begin(obj, mode, new Vector3(0f, 0f, obj.transform.rotation.zAngle), dest, interp, dur, delay, startDel, del);
		return animation;
	}

	protected override Vector3 Get()
	{
		return new Vector3(0f, 0f, target.transform.rotation.zAngle);
	}

	protected override void Set(Vector3 value)
	{
		// Only the z angle is used: the x and y of the destination are ignored, and any x or y
		// turn of the object is replaced. EZ GUI's AnimateRotation instead eases all three Euler
		// angles.
		target.transform.rotation = Quaternion.AngleAxis(value.z, Vector3.forward);
	}
}

public class AnimateScale : EZAnimation
{
	public static AnimateScale Do(GameObject obj, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimateScale animation = new AnimateScale();
		animation.Begin(obj, mode, start, dest, interp, dur, delay, startDel, del);
		return animation;
	}

	public static AnimateScale Do(GameObject obj, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Do(obj, mode, obj.transform.localScale, dest, interp, dur, delay, startDel, del);
	}

	protected override Vector3 Get()
	{
		return target.transform.localScale;
	}

	protected override void Set(Vector3 value)
	{
		target.transform.localScale = value;
	}
}
