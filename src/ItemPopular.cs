/*
 * Data holder for one popular item entry; every constructor argument is optional, defaulting to
 * null or 0.
 */
using UnityEngine;

public class ItemPopular  {
	public string itemPopularId;
	public string name;
	public int type;
	public int itemType;

	public ItemPopular(string _itemPopularId = null, string _name = null, int _type = 0, int item_type = 0){
		itemPopularId = _itemPopularId;
		name = _name;
		type = _type;
		itemType = item_type;
	}
}
