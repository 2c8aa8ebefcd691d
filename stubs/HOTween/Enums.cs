// Stand-in for HOTween's EaseType and LoopType (the members the game uses, plus the default ease).
namespace Holoville.HOTween
{
	public enum EaseType
	{
		/// <summary>HOTween's default.</summary>
		EaseOutQuad,
		EaseInCirc,
		EaseOutCirc,
		EaseInElastic,
		EaseOutElastic,
	}

	public enum LoopType
	{
		/// <summary>Each loop starts again from the start value.</summary>
		Restart,
		/// <summary>Loops go forward and backward in turn.</summary>
		Yoyo,
	}
}

// The game imports this namespace; nothing from it is used.
namespace Holoville.HOTween.Core
{
}
