// Stand-in for HOTween's TweenParms: what to tween (property name and end value), with ease,
// loops and the OnComplete callback. Chained as in HOTween.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal class PropData
		{
			public string name;
			public object endValue;
		}

		internal List<PropData> props = new List<PropData>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;

		/// <summary>Tween the public property or field with that name to endValue.</summary>
		public TweenParms Prop (string propName, object endValue)
		{
			PropData p = new PropData();
			p.name = propName;
			p.endValue = endValue;
			props.Add(p);
			return this;
		}

		public TweenParms Ease (EaseType ease)
		{
			easeType = ease;
			return this;
		}

		/// <summary>Number of loops (-1 = forever) and how they run.</summary>
		public TweenParms Loops (int count, LoopType type)
		{
			loops = count;
			loopType = type;
			return this;
		}

		/// <summary>Called once when the tween (all its loops) has finished.</summary>
		public TweenParms OnComplete (TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}
	}
}
