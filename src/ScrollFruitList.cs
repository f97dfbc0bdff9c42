/*
 * Fills a scroll panel with fruit cells. Start registers CreateFruitCell with FreeButton and runs
 * it; that method clears the tagged cells and requests the list. The callback adds one cell prefab
 * per fruit, staging each fruit's fields in instance fields. OnControlAdded passes those fields to
 * the new cell and resizes it so that maxCellInRoll cells fit per row.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollFruitList : MonoBehaviour {
	private dfScrollPanel _scrollPanel;
	private string _achievement_id;
	private string _title;
	private string _description;
	private string _image;
	private bool _hasUnlock;
	public string _number;
	public string _gem;
	private bool _getReward;

	public int decreceWidth;
	public float maxCellInRoll;

	private bool checkSetFlowPadding;

	public void Awake()  {
	    // Unsubscribes every handler recorded in FreeButton.delegates before this instance adds
	    // its own, so handlers from earlier instances do not pile up.
	    clearDelegate();
		_scrollPanel = GetComponent<dfScrollPanel> ();
	}

	public void Start() {
	    FreeButton.createList += CreateFruitCell;
        FreeButton.delegates.Add(CreateFruitCell);
		CreateFruitCell ();
	}
	public void CreateFruitCell() {
            //清除原有的道具列表
			clearPrefabs();
			Singleton<FruitListEngine>.instance.retrieveFruitList (CreateFruitCallback);
	}

    private void clearDelegate()
    {
        foreach (FreeButton.CreateListHandler dele in FreeButton.delegates)
        {
            FreeButton.createList -= dele;
        }
        FreeButton.delegates.Clear();
    }
	
	private void clearPrefabs(){
		//清除原有的道具列表
		GameObject[] fruitPrefabs = GameObject.FindGameObjectsWithTag ("FruitItem");
		if (fruitPrefabs.Length > 0) {
			foreach (GameObject fruitPrefab in fruitPrefabs) {
				Destroy(fruitPrefab);
			}
		}
	}
    
	private void CreateFruitCallback(List<Fruit> fruitList) {
		//清除原有的道具列表
		clearPrefabs();
		
		// Iterates the static list, which is the same list the callback receives.
		foreach (Fruit fruit in FruitListEngine.fruitList) {
			GameObject cell = (GameObject)BundleManager.LoadPrefab("FruitCell_Prefab", "CommonBase/Characters");
			
			_achievement_id = fruit.achievement_id;
			_title = fruit.title;
			_description = fruit.description;
			_image = fruit.title;
			_hasUnlock = fruit.hasUnlock;
			_number = fruit.number;
			_gem = fruit.gem;
			_getReward = fruit.getReward;
			
			_scrollPanel.AddPrefab(cell);
		}
		
	}

	public void SetFlowPadding(float multiplier) {

		// Padding is scaled with the cells, then rounded down to whole pixels.
		_scrollPanel.FlowPadding.right = (int)(_scrollPanel.FlowPadding.right * multiplier);
		_scrollPanel.FlowPadding.bottom = (int)(_scrollPanel.FlowPadding.bottom * multiplier);
	}

	public void OnControlAdded(dfControl container, dfControl child) {
		
		FruitCell _cell = child.GetComponent<FruitCell> ();
		// Reads the fields staged for the fruit being added, so it relies on this event arriving
		// before the loop moves on.
		_cell.SetData (_achievement_id, _title, _description, _image, _hasUnlock, _number, _gem, _getReward);

		float oldWidth = child.Width;

		// For example, with a panel width of 600, right padding of 20 and three cells per row:
		// (600 - 10) / 3 - 20 ≈ 176.7. An old width of 200 then gives a multiplier of about 0.88,
		// which is also applied to the height.
		child.Width = (_scrollPanel.Width - 0.5f * _scrollPanel.FlowPadding.right) / maxCellInRoll - _scrollPanel.FlowPadding.right;
		 
		float multiplier = child.Width / oldWidth;
		
		child.Height *= multiplier;
		// Padding is rescaled only once per component.
		if (!checkSetFlowPadding) {
			SetFlowPadding(multiplier);
			checkSetFlowPadding = true;
		}

	}
}
