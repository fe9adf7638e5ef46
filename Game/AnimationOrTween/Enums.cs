namespace AnimationOrTween
{
	/// <summary>
	/// The sign gives the direction: -1 plays in reverse, 1 plays forward and 0 toggles.
	/// </summary>
	public enum Direction
	{
		Reverse	= -1,
		Toggle	= 0,
		Forward	= 1,
	}

	/// <summary>
	/// What to do when the condition is met -- disable an object, or prevent it from becoming visible or enabled.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The value's sign matches the play Direction after which the object is disabled.
		/// </summary>
		DisableAfterReverse	= -1,
		DoNotDisable		= 0,
		DisableAfterForward	= 1,
	}

	/// <summary>
	/// What to do if the object is disabled at the time the condition is met.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing		= 0,
		EnableThenPlay	= 1,
	}

	/// <summary>
	/// List of common trigger conditions.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Entries ending in True or False split a paired event by its state.
		/// </summary>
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
		OnSelectFalse,
	}
}
