// Stand-in for NGUI (the UI package): buttons, slider, popup list, grid, panels and the other UI components the
// scenes hold. Taps arrive as OnPress(bool)/OnClick() messages sent by the start program.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick () { if (trigger == Trigger.OnClick) Send(); }

	void OnPress (bool isPressed) { if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

	void Send ()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnPress (bool pressed) { if (target != null) target.spriteName = pressed ? pressedSprite : normalSprite; }
}

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	[SerializeField] float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[SerializeField] string mSelection;

	// Setting it tells eventReceiver through functionName, with the new value.
	public string selection
	{
		get { return mSelection; }
		set
		{
			mSelection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow;

	void Update ()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Active children in order, a cell apart to the right.
	public void Reposition ()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.active) continue;
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * n, 0f, z);
			++n;
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;	// centre x, y and size x, y

	public Transform cachedTransform { get { return transform; } }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIDraggablePanel : MonoBehaviour
{
	// Nothing is ever dragged here, so the content is always at rest already.
	public void ResetPosition () { }
}

public class UIDraggableCamera : MonoBehaviour { }

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

// Its enabled flag says whether the camera it sits on takes taps.
public class UICamera : MonoBehaviour { }
