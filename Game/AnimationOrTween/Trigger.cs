namespace AnimationOrTween
{
	/// <summary>
	/// Trigger conditions -- when is the TweenPosition activated?
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The order sets the stored values, so new triggers go at the end to keep serialized
		/// choices.
		/// </summary>
		OnClick,					// OnMouseUpAsButton()
		OnHover,					// OnHover (isOver == true)
		OnPress,					// OnPress (isPressed == true)
		OnHoverTrue,				// OnHover (isOver = true)
		OnHoverFalse,				// OnHover (isOver = false)
		OnPressTrue,				// OnPress (isPressed = true)
		OnPressFalse,				// OnPress (isPressed = false)
		OnActivate,					// OnActivate (isActive)
		OnActivateTrue,				// OnActivate (isActive = true)
		OnActivateFalse,			// OnActivate (isActive = false)
		OnDoubleClick,				// OnDoubleClick()
		OnSelect,					// OnSelect (isSelected)
		OnSelectTrue,				// OnSelect (isSelected = true)
		OnSelectFalse,				// OnSelect (isSelected = false)
	}
}
