/*
 * Sizes the required grid's cells from a reference widget's size plus padding, and does this on
 * enable, on start and on demand.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
[ExecuteInEditMode]
public class UIGridRelativeCellSizing : MonoBehaviour {

	public UIWidget cellForSizeReference;
	public int padding = 5;
	
	private UIGrid uiGrid;
	
	
	void OnEnable(){
		UpdateCellSizes();
	}
	
	void Start(){
		UpdateCellSizes();
	}
	
	public void UpdateCellSizes(){
		if (uiGrid == null) uiGrid = GetComponent<UIGrid>();
	
		if (cellForSizeReference != null){
			// With a width of 100, a height of 40 and padding of 5, the cells become 105 by 45,
			// and then the grid is repositioned.
			uiGrid.cellWidth 	= cellForSizeReference.width + padding;
			uiGrid.cellHeight 	= cellForSizeReference.height + padding;
			uiGrid.repositionNow = true;
			uiGrid.Reposition();
		}
	}
}
