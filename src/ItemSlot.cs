/*
 * Holds a slot's item and a hasItem flag that Start resets to false.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour {

	#region init data
	private bool isItem;
    public Item item;
    #endregion

    #region implement Unity methods

    // Use this for initialization
	private void Start () {
        isItem = false;
    }
	#endregion

    public bool hasItem {
		get {
			return this.isItem;
		}
		set {
			this.isItem = value;
		}
	}
}
