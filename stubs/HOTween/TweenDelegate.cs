// Stand-in for HOTween's TweenDelegate: the callback shapes.
namespace Holoville.HOTween
{
	public class TweenDelegate
	{
		/// <summary>A callback without parameters (OnComplete).</summary>
		public delegate void TweenCallback ();
	}
}
