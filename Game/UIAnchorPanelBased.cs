/*
 * Every frame, places this object at a side, corner or centre of the UI camera's pixel rectangle,
 * plus an offset given as a fraction of that rectangle's size. The screen point is then converted
 * to world space and added to the panel container's world position. It also runs in edit mode, and
 * does nothing while the camera or panel container is missing. On orthographic cameras the point
 * is snapped to whole pixels, with a half-pixel shift on Windows when halfPixelOffset is set.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Anchor Panel Based")]
public class UIAnchorPanelBased : MonoBehaviour
{
	public UIAnchorPanelBased.Side side = UIAnchorPanelBased.Side.Center;
	/// <summary>
	/// Camera used to determine the anchor bounds. UI camera by default, set to your 3D scene camera if you want it to be anchored within the 3D world.
	/// </summary>
    
	public Camera uiCamera;
    public UIPanel panelContainer;

	/// <summary>
	/// What to add to the calculated depth value.
	/// </summary>

	public float depthOffset = 0f;
    
    public bool halfPixelOffset = true;
	/// <summary>
	/// Additional relative offset to be applied to the content.
	/// </summary>

    public Vector2 relativeOffset = Vector2.zero;
    
    private bool mIsWindows = false;
    
	void OnEnable ()
    {
        // The platform is read on each enable rather than every frame.
        mIsWindows = Application.platform == RuntimePlatform.WindowsPlayer ||
                     Application.platform == RuntimePlatform.WindowsWebPlayer ||
                     Application.platform == RuntimePlatform.WindowsEditor;
        
		if (uiCamera == null)
        {
			// With no camera assigned, the camera that renders this object's layer is used.
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
        
	}

    private void Update ()
    {
		// Figure out the camera bounds
		Rect bounds = new Rect();
        
        bool valid = false;
        // Both references are required; without either one, the transform is left as it is.
        if (uiCamera != null && panelContainer != null)
        {
			valid = true;
            bounds = uiCamera.pixelRect;
        }else{
            return;
        }
		
		float cx = (bounds.xMin + bounds.xMax) * 0.5f;
		float cy = (bounds.yMin + bounds.yMax) * 0.5f;
		
		// depthOffset becomes the screen z, which ScreenToWorldPoint treats as the distance from
		// the camera.
		Vector3 center = new Vector3(cx, cy, this.depthOffset);

		//calculate the final anchor position
		if (this.side != Side.Center)
        {
			// Horizontal anchor
            if (this.side == Side.Right ||
                this.side == Side.TopRight ||
                this.side == Side.BottomRight){
				center.x = bounds.xMax;
            } else if(this.side == Side.Top ||
                      this.side == Side.Center ||
                      this.side == Side.Bottom){
                center.x = cx;
            }else{
                center.x = bounds.xMin;
            }
			
			// Vertical anchor
			if (this.side ==  Side.Top ||
                this.side == Side.TopRight ||
                this.side == Side.TopLeft){
                center.y = bounds.yMax;
            } else if(this.side == Side.Left ||
                      this.side == Side.Center ||
                      this.side == Side.Right){
                center.y = cy;
            }else{
                center.y = bounds.yMin;
            }
            
		}
        
		float availableWidth = bounds.width;
		float availableHeight = bounds.height;
		
		// Apply the relative offset
		center.x += relativeOffset.x * availableWidth;
		// Offsets are fractions of the rectangle: on a 1024-pixel-wide camera, a relativeOffset.x
		// of 0.1 adds 102.4 pixels.
		center.y += relativeOffset.y * availableHeight;

		if (valid)
        {
			if (uiCamera.orthographic)
            {
                // Snapping comes before the half-pixel shift, so on Windows (512, 384) becomes
                // (511.5, 384.5).
                center.x = Mathf.RoundToInt(center.x);
                center.y = Mathf.RoundToInt(center.y);
				
                if (halfPixelOffset && mIsWindows)
                {
                    center.x -= 0.5f;
                    center.y += 0.5f;
                }
			}
			
            center = uiCamera.ScreenToWorldPoint(center);
			// The world point is added to the container position instead of replacing it, so
			// moving the container carries this object along.
			center = panelContainer.cachedTransform.position + center;
			{
				// Writes only when the position changes, so a steady layout doesn't touch the
				// transform every frame.
				if (transform.position != center)
                {
					transform.position = center;
				}
			}
		}else{
            center.x = Mathf.RoundToInt(center.x);
            center.y = Mathf.RoundToInt(center.y);
            if (transform.localPosition != center){
                transform.localPosition = center;
            }
		}
	}
    
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }
    
}
