namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the enable flag when an animation kicks in.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Zero leaves the object's active state unchanged.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
