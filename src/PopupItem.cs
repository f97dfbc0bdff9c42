/*
 * On Start, initializes the game item list and publishes itself as the static instance. After one
 * frame it creates the popup bar unless a PopupBar-tagged object already exists. Destroying this
 * object also destroys the bar it created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupItem : MonoBehaviour {
    public static PopupItem instance;
    private GameObject barObject;
	public List<GameObject> Slot = new List<GameObject>();
	// Use this for initialization
	private void Start () {
		GamePlay.initItemList();
		instance = this;
        StartCoroutine(StartPopupBar());
    }

    IEnumerator StartPopupBar() {
        yield return new WaitForEndOfFrame();
        if (GameObject.FindGameObjectWithTag("PopupBar") == null) {
            barObject = Instantiate(BundleManager.LoadPrefab("Popup_Bar_Prefab", "CommonPopup")) as GameObject;
        }
    }

	private void OnDestroy() {
		Destroy(barObject);
	}
}
