using UnityEngine;

public static class InputManager
{
	/// <summary>
	/// True only in the frame the pointer went down.
	/// </summary>
	public static bool TouchBegan()
	{
		return Input.GetMouseButtonDown(0);
	}
}
