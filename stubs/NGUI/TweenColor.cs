// Stand-in for NGUI 2.x TweenColor: tweens the color of the widget on (or under) its object.
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Color")]
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	Color mColor = Color.white;
	bool mInit = false;

	void Init ()
	{
		if (mInit) return;
		mInit = true;
		mWidget = GetComponentInChildren<UIWidget>();
	}

	/// <summary>The current color (the widget's, if there is one).</summary>
	public Color color
	{
		get { Init(); return (mWidget != null) ? mWidget.color : mColor; }
		set { Init(); mColor = value; if (mWidget != null) mWidget.color = value; }
	}

	override protected void OnUpdate (float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}

	/// <summary>Tween the object's color from its current color to the given one.</summary>
	static public TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
