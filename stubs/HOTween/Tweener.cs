// Stand-in for HOTween's Tweener: one running tween. Takes the start values on its first step, sets the properties by reflection each frame, eased and looped, and calls
// OnComplete at the end.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		class PropTween
		{
			public string name;
			public PropertyInfo prop;
			public FieldInfo field;
			public object endParam;
			public object from;
			public object to;
		}

		readonly object mTarget;
		readonly float mDuration;
		readonly TweenParms mParms;
		readonly List<PropTween> mProps = new List<PropTween>();
		float mElapsed;
		bool mStarted;
		bool mComplete;
		bool mKilled;

		internal Tweener (object target, float duration, TweenParms parms)
		{
			mTarget = target;
			mDuration = Mathf.Max(duration, 0f);
			mParms = parms ?? new TweenParms();

			foreach (TweenParms.PropData p in mParms.props)
			{
				PropTween pt = new PropTween();
				pt.name = p.name;
				pt.endParam = p.endValue;

				if (target != null)
				{
					Type t = target.GetType();
					pt.prop = t.GetProperty(p.name, BindingFlags.Public | BindingFlags.Instance);
					if (pt.prop == null || !pt.prop.CanRead || !pt.prop.CanWrite) pt.prop = null;
					if (pt.prop == null) pt.field = t.GetField(p.name, BindingFlags.Public | BindingFlags.Instance);
				}
				if (pt.prop == null && pt.field == null)
				{
					Debug.LogWarning("HOTween: " + (target == null ? "null target" : target.GetType().Name) + " has no property \"" + p.name + "\" to tween");
					continue;
				}
				mProps.Add(pt);
			}
		}

		/// <summary>Whether the tween is finished or killed.</summary>
		public bool destroyed { get { return mComplete || mKilled; } }

		/// <summary>Stop the tween where it is, without calling OnComplete.</summary>
		public void Kill () { mKilled = true; }

		/// <summary>Whether the target is gone (a destroyed Unity object), so the tween must end.</summary>
		internal bool TargetGone
		{
			get
			{
				UnityEngine.Object uo = mTarget as UnityEngine.Object;
				return mTarget == null || (!ReferenceEquals(uo, null) && uo == null);
			}
		}

		/// <summary>Advance by dt seconds. True when the tween has just completed.</summary>
		internal bool Step (float dt)
		{
			if (destroyed) return false;

			if (!mStarted)
			{
				mStarted = true;
				foreach (PropTween pt in mProps)
				{
					pt.from = Get(pt);
					pt.to = Convert(pt.endParam, pt.from);
				}
			}

			mElapsed += dt;
			int loops = mParms.loops;

			if (mDuration <= 0f || (loops >= 0 && mElapsed >= mDuration * Mathf.Max(loops, 1)))
			{
				int last = Mathf.Max(loops, 1) - 1;
				bool backward = mParms.loopType == LoopType.Yoyo && (last % 2) == 1;
				Apply(backward ? 0f : 1f);
				mComplete = true;
				return true;
			}

			int index = (int)(mElapsed / mDuration);
			float t = (mElapsed - index * mDuration) / mDuration;
			if (mParms.loopType == LoopType.Yoyo && (index % 2) == 1) t = 1f - t;
			Apply(Ease(mParms.easeType, t));
			return false;
		}

		internal void CallComplete ()
		{
			if (mParms.onComplete != null) mParms.onComplete();
		}

		void Apply (float factor)
		{
			foreach (PropTween pt in mProps) Set(pt, Lerp(pt.from, pt.to, factor));
		}

		object Get (PropTween pt)
		{
			return (pt.prop != null) ? pt.prop.GetValue(mTarget, null) : pt.field.GetValue(mTarget);
		}

		void Set (PropTween pt, object value)
		{
			if (pt.prop != null) pt.prop.SetValue(mTarget, value, null);
			else pt.field.SetValue(mTarget, value);
		}

		/// <summary>The end value in the type of the property (0 for an alpha tween is an int).</summary>
		static object Convert (object value, object like)
		{
			if (like is float && !(value is float)) return System.Convert.ToSingle(value);
			if (like is int && !(value is int)) return System.Convert.ToInt32(value);
			return value;
		}

		/// <summary>a + (b - a) * t, unclamped (elastic eases overshoot).</summary>
		static object Lerp (object a, object b, float t)
		{
			if (a is float) return (float)a + ((float)b - (float)a) * t;
			if (a is int) return (int)Math.Round((int)a + ((int)b - (int)a) * t);
			if (a is Vector2) { Vector2 x = (Vector2)a, y = (Vector2)b; return new Vector2(x.x + (y.x - x.x) * t, x.y + (y.y - x.y) * t); }
			if (a is Vector3) { Vector3 x = (Vector3)a, y = (Vector3)b; return new Vector3(x.x + (y.x - x.x) * t, x.y + (y.y - x.y) * t, x.z + (y.z - x.z) * t); }
			if (a is Vector4) { Vector4 x = (Vector4)a, y = (Vector4)b; return new Vector4(x.x + (y.x - x.x) * t, x.y + (y.y - x.y) * t, x.z + (y.z - x.z) * t, x.w + (y.w - x.w) * t); }
			if (a is Color) { Color x = (Color)a, y = (Color)b; return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
			// Any other type jumps to the end value when the tween ends.
			return (t >= 1f) ? b : a;
		}

		/// <summary>The eased factor for a time t in 0..1.</summary>
		static float Ease (EaseType ease, float t)
		{
			const float period = 0.3f;
			const float s = period / 4f;

			switch (ease)
			{
				case EaseType.EaseOutQuad: return -t * (t - 2f);
				case EaseType.EaseInCirc: return 1f - Mathf.Sqrt(1f - t * t);
				case EaseType.EaseOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
				case EaseType.EaseInElastic:
					if (t <= 0f || t >= 1f) return t;
					t -= 1f;
					return -(Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / period));
				case EaseType.EaseOutElastic:
					if (t <= 0f || t >= 1f) return t;
					return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / period) + 1f;
			}
			return t;
		}
	}
}
