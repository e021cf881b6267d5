using UnityEngine;

/// <summary>
/// Moves the aim, in screen pixels, while the pointer is held: to the pointer plus AimOffset, or
/// with RelativeAim by the pointer's movement since the previous held frame. The aim stays on the
/// screen and starts at its centre.
/// </summary>
public class AimInputHandler : MonoBehaviour
{
	public delegate void MovedAim(Vector2 position, Vector2 delta);
	public event MovedAim OnMovedAim;

	public static AimInputHandler instance;

	[HideInInspector]
	public Vector2 aimPosition;

	private Vector2 lastPointer;
	private bool wasHeld;

	void Awake()
	{
		instance = this;
		aimPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
	}

	void Update()
	{
		if (!Input.GetMouseButton(0))
		{
			wasHeld = false;
			return;
		}

		Vector2 pointer = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		Vector2 newPosition;
		if (GameConstants.RelativeAim)
		{
			newPosition = wasHeld ? aimPosition + (pointer - lastPointer) : aimPosition;
		}
		else
		{
			newPosition = pointer + GameConstants.AimOffset;
		}
		lastPointer = pointer;
		wasHeld = true;

		newPosition.x = Mathf.Clamp(newPosition.x, 0f, Screen.width);
		newPosition.y = Mathf.Clamp(newPosition.y, 0f, Screen.height);

		Vector2 delta = newPosition - aimPosition;
		if (delta != Vector2.zero)
		{
			aimPosition = newPosition;
			if (OnMovedAim != null)
			{
				OnMovedAim(aimPosition, delta);
			}
		}
	}
}
