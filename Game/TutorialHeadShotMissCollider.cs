using UnityEngine;

public class TutorialHeadShotMissCollider : MonoBehaviour
{
	/// <summary>
	/// Called by name when a shot hits this collider, and tells the tutorial a headshot was missed.
	/// </summary>
	void OnHit()
	{
		TutorialManager.instance.OnHeadShotMissed();
	}
}
