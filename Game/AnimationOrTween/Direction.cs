namespace AnimationOrTween
{
	/// <summary>
	/// Direction: Forward, Reverse, or Toggle.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The values double as signs, -1 backward and 1 forward, and 0 stands for toggle.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
