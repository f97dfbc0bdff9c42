/*
 * Makes a Daikon Forge scroll panel recycle its item controls. Controls are created only for the
 * visible area plus linePadding extra lines on each side, and they are reused as the panel
 * scrolls. UpdateItemDataList replaces the data and rebuilds the layout. ScrollPosChanged, hooked
 * to the panel in Start, finds the first data index in view, and UpdateItems reassigns controls
 * outside that window to the missing indices, binding each one through bindDataCallback. Every
 * item sits on one sprite sized to span all lines, so the scroll range matches the full list.
 * Start must run before any data is set, because the layout math divides by the cell size it
 * computes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Daikon Forge/User Interface/Panel Addon/Recycle Scroll AddOn")]
public class RecycleItem : MonoBehaviour
{
	#region Public Fields

	[SerializeField]
	protected dfControl itemControlPrefab;
    protected dfControl dummyControl;
	[SerializeField]
	protected dfScrollPanel panel;
	[SerializeField]
	protected int linePadding;

    // static data
    public static bool stretchItem=true;

    [SerializeField]
    private List<object> ItemData = new List<object>();
    private List<ItemElement> Items = new List<ItemElement>();

    RectOffset flowPadding;
    /// <summary>
    /// A "line" runs across the flow: a column when flowing LeftToRight, a row otherwise. This is
    /// how many cells fit in one line.
    /// </summary>
    int maxItemPerLine;
    int neededItemCount;
    int widthPerItem;
    int heightPerItem;
    float itemControlWidth;
    float itemControlHeight;

	public int ItemCount;

    /// <summary>
    /// Called each time a control is assigned a data index. It must be set before
    /// UpdateItemDataList receives items.
    /// </summary>
    public delegate void BindDataCallback(dfControl _control,object _data);
    public BindDataCallback bindDataCallback;
	#endregion

	#region Private Methods
    /// <summary>
    /// Copies the array, then recomputes line sizes, rebuilds all controls and fills the current
    /// view.
    /// </summary>
    public void UpdateItemDataList(object[] newItems)
    {
        ItemCount = newItems.Length;
        ItemData = new List<object>(newItems);

        RepositionItems();
    }

    private void Start() {
		// Grab a reference to the scrollpanel if not already assigned through Inspector
		panel = panel != null ? panel : GetComponent<dfScrollPanel>();

		// Attach event handler for panel's ScrollPositionChanged event
		panel.ScrollPositionChanged += ScrollPosChanged;

        // get Control original size
        flowPadding = panel.FlowPadding;
        // Auto layout is turned off because SetRelativePositionAtIndex places every control by
        // hand.
        panel.AutoLayout = false;
        panel.AutoReset = true;
        if (stretchItem) {
            float prefabWidth = itemControlPrefab.Width;
            itemControlWidth = panel.Width;
            float nativeRatio = itemControlWidth / prefabWidth;
            itemControlHeight = itemControlPrefab.Height * nativeRatio;
        } else {
            itemControlWidth = itemControlPrefab.Width;
            itemControlHeight = itemControlPrefab.Height;
        }
        // The cell size includes the flow padding and is floored: a 400 wide item with 10
        // horizontal padding gives 410.
        widthPerItem = Mathf.FloorToInt(itemControlWidth + flowPadding.horizontal);
        heightPerItem = Mathf.FloorToInt(itemControlHeight + flowPadding.vertical);

	}
    
	private void RepositionItems()
    {
        // calculate number of needed item and item per line
        maxItemPerLine = MaxItemPerLine();
        // Capped at the data count, so a short list never creates more controls than it has items.
        neededItemCount = Mathf.Min(ItemData.Count, NeededItemCount());
		this.PopulateScrollPanel();

        // update entire visible area
		this.ScrollPosChanged(this.panel, this.panel.ScrollPosition);

        // reposition item
        for (int i = 0; i < Items.Count; i++) {
            SetRelativePositionAtIndex(Items[i]._control, Items[i]._dataIndex);
        }
    }

	private void ScrollPosChanged(dfControl control, Vector2 position)
    {
        int startIndex;
        if (panel.FlowDirection == dfFlowDirection.LeftToRight) {
            // Steps back linePadding lines so controls exist just before the view. Example: cells
            // 100 wide, x = 350, linePadding 1 gives column floor(3.5) - 1 = 2; with 4 per line,
            // startIndex is 8. A negative line is clamped to index 0.
            int startColumn = Mathf.FloorToInt(position.x / widthPerItem) - linePadding;
            startIndex = (startColumn < 0) ? 0 : startColumn * maxItemPerLine;
        } else {
            int startRow = Mathf.FloorToInt(position.y / heightPerItem) - linePadding;
            startIndex = (startRow < 0) ? 0 : startRow * maxItemPerLine;
        }
        UpdateItems(startIndex);
    }

    private void SetRelativePositionAtIndex(dfControl control, int index)
    {
        if (panel.FlowDirection == dfFlowDirection.LeftToRight) {
            // Index fills down a column before moving right. With 4 per line, index 9 lands in
            // column 2, third cell: x = 2 * widthPerItem + left, y = 1 * heightPerItem + top.
            int y = heightPerItem * (index % maxItemPerLine) + flowPadding.top;
            int x = widthPerItem * Mathf.FloorToInt(index / maxItemPerLine) + flowPadding.left;
            control.RelativePosition = new Vector3(x, y, control.RelativePosition.z);
        } else {
            // Index fills across a row before moving down, the transpose of the branch above.
            int y = heightPerItem * Mathf.FloorToInt(index / maxItemPerLine) + flowPadding.top;
            int x = widthPerItem * (index % maxItemPerLine) + flowPadding.left;
            control.RelativePosition = new Vector3(x, y, control.RelativePosition.z);
        }
    }

    private void UpdateItems(int startIndex)
    {
        // endIndex is inclusive and clamped to the last item: start 8, needed 12, count 15 gives
        // 14. Empty data gives -1, so no index is shown.
        int endIndex = (((startIndex + neededItemCount) <= ItemData.Count) ? startIndex + neededItemCount : ItemData.Count) - 1;

        List<ItemElement> hiddenItems = new List<ItemElement>();

        int i;
        // hide unneeded item
        for (i = 0; i < Items.Count; i++) {
            // Controls whose index falls outside the window become the reuse pool; those inside
            // stay visible with their existing binding.
            if (Items[i]._dataIndex > endIndex || Items[i]._dataIndex < startIndex) {
                hiddenItems.Add(Items[i]);
            } else {
                Items[i]._control.IsVisible = true;
            }
        }

        // reposition Items;
        for (i = startIndex; i <= endIndex; i++) {
            // Each index without a control takes a pooled one, which is rebound and moved. Only
            // when the pool is empty is a new prefab instance added under dummyControl.
            if (Items.Find(a => a._dataIndex == i) == null) {

                // not found ItemControl
                if (hiddenItems.Count > 0) {
                    hiddenItems[0]._dataIndex = i;
                    SetRelativePositionAtIndex(hiddenItems[0]._control, i);
                    hiddenItems[0]._control.IsVisible = true;
                    BindData(hiddenItems[0]);
                    hiddenItems.RemoveAt(0);
                } else {
                    ItemElement newElement = new ItemElement(dummyControl.AddPrefab(itemControlPrefab.gameObject), i);
                    SetRelativePositionAtIndex(newElement._control, i);
                    newElement._control.gameObject.SetActive(true);
                    BindData(newElement);
                    Items.Add(newElement);
                }

            }

        }

        // hide remaining hiddenItem
        if (hiddenItems.Count > 0) {
            // Pooled controls left over are hidden but kept in Items, so later scrolls can reuse
            // them instead of creating new ones.
            for (i = 0; i < hiddenItems.Count; i++) {
                hiddenItems[i]._control.IsVisible = false;
            }
        }
    }

    private void PopulateScrollPanel()

    {
        // Destroying the old sprite removes all its item children with it, which is why Items is
        // emptied too.
        ClearControl();
        
        dummyControl = panel.AddControl<dfSprite>();

        // Every prefab added under the sprite is resized to the computed cell size, which is how
        // stretchItem takes effect.
        dummyControl.ControlAdded += delegate(dfControl container, dfControl child) {
            child.Width = itemControlWidth;
            child.Height = itemControlHeight;
        };

        if (panel.FlowDirection == dfFlowDirection.LeftToRight) {
            // The sprite spans the panel's inner height (less 2) and one column width per line of
            // data. For example, 10 items at 4 per line gives 3 columns.
            dummyControl.Height = Mathf.FloorToInt(panel.Height - panel.ScrollPadding.vertical) - 2;
            dummyControl.Width = Mathf.CeilToInt(ItemData.Count / (float)maxItemPerLine) * widthPerItem;
            dummyControl.RelativePosition = new Vector3(panel.ScrollPadding.left + panel.ScrollPosition.x, panel.ScrollPadding.top, dummyControl.RelativePosition.z);
        } else {
            // Same as above with axes swapped: one row height per line of data, across the panel's
            // inner width.
            dummyControl.Height = Mathf.CeilToInt(ItemData.Count / (float)maxItemPerLine) * heightPerItem;
            dummyControl.Width = Mathf.FloorToInt(panel.Width - panel.ScrollPadding.horizontal) - 2;
            dummyControl.RelativePosition = new Vector3(panel.ScrollPadding.left, panel.ScrollPadding.top + panel.ScrollPosition.y, dummyControl.RelativePosition.z);
        }

    }

    private void BindData(ItemElement element)
    {
        bindDataCallback(element._control, ItemData[element._dataIndex]);
    }

    private void ClearControl()
    {
        if (dummyControl != null)
            DestroyImmediate(dummyControl.gameObject);
		Items.Clear();
    }
	
    private int MaxItemPerLine()
    {
        if (panel.FlowDirection == dfFlowDirection.LeftToRight) {
            // Cells that fit across the flow. For example, height 300, vertical scroll padding 20
            // and cells 70 high gives floor(280 / 70) = 4.
            return Mathf.FloorToInt((panel.Height - panel.ScrollPadding.vertical) / heightPerItem);
        } else {
            return Mathf.FloorToInt((panel.Width - panel.ScrollPadding.horizontal) / widthPerItem);
        }
    }

	private int NeededItemCount()
    {
        int column;
		
        if (panel.FlowDirection == dfFlowDirection.LeftToRight) {
            // Lines along the flow that cover the view, plus one for a partly shown line, plus
            // linePadding on each side. For example, width 400, cells 100, linePadding 1 gives
            // ceil(500 / 100) + 2 = 7 lines; at 4 per line that is 28 controls.
            column = Mathf.CeilToInt(((panel.Width - panel.ScrollPadding.horizontal) + widthPerItem) / widthPerItem) + linePadding * 2;
        } else {
            column = Mathf.CeilToInt(((panel.Height - panel.ScrollPadding.vertical) + heightPerItem) / heightPerItem) + linePadding * 2;
        }
		
		return column * maxItemPerLine;
    }

	/// <summary>
	/// Pairs a control with the data index it currently shows. The index is mutable because
	/// controls are recycled.
	/// </summary>
	private class ItemElement
    {
        public ItemElement(dfControl control, int dataIndex)
        {
            _control = control;
            _dataIndex = dataIndex;
        }
		
        public dfControl _control;
        public int _dataIndex;
    }
	#endregion
}
