using UnityEngine;

public class AutoRotate : MonoBehaviour 
{
	// Angular velocity, in degrees per second.
	public Vector3 angles;

	// The space in which the rotation is applied.
	public Space relativeSpace;
	
	//Default transform
	private Transform m_transform;
	/// <summary>
	/// Looks up the transform once and caches it.
	/// </summary>
	public Transform myTransform
	{
		get
		{
			if (m_transform == null) m_transform = transform;
			return m_transform;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Scaled by frame time, so (0, 90, 0) turns a quarter turn per second.
		myTransform.Rotate(angles * Time.deltaTime, relativeSpace);
	}
}
