/*
 * Sizes and places an NGUI panel's clip region once at Start, measuring the screen in UIRoot
 * units. The clip size comes either from fractions of the screen minus a fixed reducer or, with
 * adjustSize off, from the panel's current clipRange. The anchor then shifts the offset by half
 * that size, so the chosen edge or corner of the clip rectangle lands on the offset. A referenced
 * draggable panel is reset afterwards.
 */
using UnityEngine;

public class PanelClippingAdjuster : MonoBehaviour {
    public UIRoot root;
    public UIPanel panel;
    public UIDraggablePanel optionalDraggablePanel;
    public Vector2 offset;
    public Vector2 sizeBasedOnScreen;
    public Vector2 sizePixelReducer;
    public Anchor anchor;
    public bool adjustSize = true;
    public enum Anchor
    {
        center,
        top,
        topLeft,
        topRight,
        left,
        right,
        bottom,
        bottomLeft,
        bottomRight
    }
	// Use this for initialization
	void Start () 
    {
        // Falls back to a UIPanel on the same object; if there is none, the component stops here
        // and changes nothing.
        if (panel == null){
            panel = GetComponent<UIPanel>();
        }
        if (panel == null){
            Debug.LogWarning("No panel referenced for this PanelClippingAdjuster: "+name);
            return;
        }
        // Converts screen pixels to UIRoot units. With manualHeight 640 on a 1280x720 screen,
        // unitsPerPixel≈0.889, so sizeBasedOnScreen (1, 0.5) and no reducer give 1138x320.
        float unitsPerPixel = (float)root.manualHeight / Screen.height;
        Vector2 clipping;
        if(adjustSize){
            clipping = new Vector2(Screen.width * unitsPerPixel * sizeBasedOnScreen.x  - sizePixelReducer.x, Screen.height * unitsPerPixel * sizeBasedOnScreen.y - sizePixelReducer.y); 
        }else{
            // Keeps the existing clip size, so only the panel position is recomputed and the clip
            // range is not rewritten.
            clipping = new Vector2(panel.clipRange.z, panel.clipRange.w);
        }
        Vector2 pos = offset;
        // Each half-size shift moves the panel centre inward from the offset. For topLeft with a
        // 1138x320 clip and zero offset, the position becomes (569, -160).
        switch (anchor)
        {
            case Anchor.bottom:
                pos.y += clipping.y / 2;
                break;
            case Anchor.bottomLeft:
                pos.x += clipping.x / 2;
                pos.y += clipping.y / 2;
                break;
            case Anchor.bottomRight:
                pos.x -= clipping.x / 2;
                pos.y += clipping.y / 2;
                break;
            case Anchor.center:
                break;
            case Anchor.left:
                pos.x += clipping.x / 2;
                break;
            case Anchor.right:
                pos.x -= clipping.x / 2;
                break;
            case Anchor.top:
                pos.y -= clipping.y / 2;
                break;
            case Anchor.topLeft:
                pos.x += clipping.x / 2;
                pos.y -= clipping.y / 2;
                break;
            case Anchor.topRight:
                pos.x -= clipping.x / 2;
                pos.y -= clipping.y / 2;
                break;
            default:
                break;
        }
        if (adjustSize)
        {
            // The clip centre is zeroed, so the transform position alone decides where the
            // rectangle sits.
            panel.clipRange = new Vector4(0,0,clipping.x, clipping.y);
        }
        panel.cachedTransform.localPosition = pos;
        // Runs only after the move and resize, so the reset works against the new clip region.
        if (optionalDraggablePanel)
        {
            optionalDraggablePanel.ResetPosition();
        }
	}
}
