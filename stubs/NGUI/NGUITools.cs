// Stand-in for NGUI (the UI package): helper functions.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, at its origin, unrotated, unit scale, on the parent's layer.
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	// The first enabled camera on an active object that draws this layer; null if none.
	public static Camera FindCameraForLayer (int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in (Camera[])Object.FindSceneObjectsOfType(typeof(Camera)))
			if (cam.enabled && cam.gameObject.active && (cam.cullingMask & mask) != 0) return cam;
		return null;
	}
}
