namespace AnimationOrTween
{
	/// <summary>
	/// How to disable the game object after the Tween finishes playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The signs match Direction: the object is disabled after playing in that direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
