/*
 * On Awake, asks ItemEngine for the current stage's popular items and passes the list it returns
 * through the callback to the discount button; a null stage is sent as "0".
 */
using UnityEngine;
using System.Collections.Generic;

public class ContainerDiscountEvents : MonoBehaviour {

    private dfPanel _panel;
    private string stage_id; // stage id

    public ButtonBuyDiscount buttonEvent;

    // Use this for initialization
	void Awake () 
	{
        stage_id = StageEngine.stage.GetValueOrDefault().ToString();
        _panel = GetComponent<dfPanel>();

        // retrieve popular items
        Singleton<ItemEngine>.instance.retrieveItemPopular(stage_id, new ItemEngine.ItemPopularCallback(retrivePopularItem));
	}

    private void retrivePopularItem(List<ItemPopular> _itemPopularList)
    {
        buttonEvent.initData(_itemPopularList);
    }
}
