/*
 * Steps a horizontal grid of items one cell at a time by chaining position tweens. The current
 * item is kept in index, and OnItemChanged is raised after each move. Every tween starts from the
 * previous target, so each move builds on the accumulated target position.
 */
using UnityEngine;

public class ScrollListController : MonoBehaviour 
{
    public delegate void ItemChanged(int itemIndex);
	
    // item index (used by other classes to check the current item)
    public int index;
    public event ItemChanged OnItemChanged;
    public UIGrid grid;
    public TweenPosition gridTween;
    public bool cicle = true;
    public void OnNextItem() 
    {
        // At the last child this wraps to the first only when cicle is set; otherwise the call
        // does nothing.
        if(index >= grid.transform.childCount - 1)
        {
            if(cicle) GoToPosition(0);
            return;
        }
        // While a step is still playing, further steps are refused so offsets don't pile up
        // mid-tween.
        if(gridTween.enabled) return;
        
        gridTween.Reset();
		gridTween.from = gridTween.to;
		gridTween.to -= new Vector3(grid.cellWidth, 0f, 0f);
		gridTween.Play(true);
        
        ++index;
        if(OnItemChanged != null)
            OnItemChanged(index);
				
    }
    public void OnPreviousItem()
    {
        if(index == 0)
        {
            if(cicle) GoToPosition(grid.transform.childCount - 1);
            return;
        }
        if(gridTween.enabled) return;
		
        gridTween.Reset();
		gridTween.from = gridTween.to;
		gridTween.to += new Vector3(grid.cellWidth, 0f, 0f);
		gridTween.Play(true);
        
        --index;
        if(OnItemChanged != null)
            OnItemChanged(index);
    }
    public void GoToPosition(int indexPosition) 
    {
        indexPosition = Mathf.Clamp(indexPosition, 0, grid.transform.childCount - 1);
        
        gridTween.Reset();
        gridTween.from = gridTween.to;
        // Shifts by whole cells: going from index 3 to 0 with cellWidth 200 adds 600 to x.
        gridTween.to += new Vector3(grid.cellWidth * (index-indexPosition), 0f, 0f);
        gridTween.Play(true);
                
        index = indexPosition;
        if(OnItemChanged != null)
            OnItemChanged(index);
    }
    
}
