namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the tween when the collider is hovered or clicked on.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse
	}

	/// <summary>
	/// Direction determines whether it will play forward, reverse, or based on which way it's currently facing.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Sign gives the play direction: -1 reverses, 1 plays forward, and 0 picks the opposite of
		/// the current direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Whether to enable the object before playing the tween, or do nothing.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0x0,
		EnableThenPlay = 0x01
	}

	/// <summary>
	/// When to disable the object that had this tween attached to it.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same signs as Direction, so a condition can be matched against the direction
		/// that just finished.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
