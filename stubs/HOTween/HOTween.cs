// Stand-in for HOTween's HOTween class: To() starts a tween; a hidden GameObject "HOTween" carries
// the HOTween component whose Update steps every running tween and calls their OnComplete.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween : MonoBehaviour
	{
		static HOTween sInstance;
		static readonly List<Tweener> sTweens = new List<Tweener>();

		/// <summary>Tween the properties named in parms of target over duration seconds.</summary>
		public static Tweener To (object target, float duration, TweenParms parms)
		{
			Tweener tw = new Tweener(target, duration, parms);

			if (target == null)
			{
				Debug.LogWarning("HOTween: the target of a tween is null");
				tw.Kill();
				return tw;
			}
			Init();
			sTweens.Add(tw);
			return tw;
		}

		static void Init ()
		{
			if (sInstance != null) return;
			GameObject go = new GameObject("HOTween");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			sInstance = go.AddComponent<HOTween>();
		}

		void Update ()
		{
			if (sInstance != this) return;
			float dt = Time.deltaTime;
			List<Tweener> completed = null;

			foreach (Tweener tw in sTweens.ToArray())
			{
				if (tw.TargetGone) { tw.Kill(); continue; }
				bool done;

				try
				{
					done = tw.Step(dt);
				}
				catch (System.Exception e)
				{
					Debug.LogError("HOTween: " + e);
					tw.Kill();
					continue;
				}
				if (done)
				{
					if (completed == null) completed = new List<Tweener>();
					completed.Add(tw);
				}
			}
			sTweens.RemoveAll(delegate (Tweener tw) { return tw.destroyed; });

			// Callbacks come after the list is settled, so they may start new tweens.
			if (completed == null) return;

			foreach (Tweener tw in completed)
			{
				try { tw.CallComplete(); }
				catch (System.Exception e) { Debug.LogError(e); }
			}
		}

		void OnDestroy ()
		{
			if (sInstance == this) sInstance = null;
		}
	}
}
