/*
 * Drives one island gate button on the saga map. It shows the unlock requirement (a friend's
 * avatar loaded from a URL, or an animal sprite picked from the parent container), shrinks the
 * parent image on hover and opens the unlock popup on click. The owner configures it through
 * setzoneId, setCondition, setImageBox and setCanClick, and clicks do nothing until
 * setCanClick(true) is called. A click shows loading and fetches the gem conversion through
 * ItemEngine, and getItemListComplete then builds the popup with the stored zone id and
 * conditions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoxGate: MonoBehaviour {

		//spriteBox of Original
		public dfSlicedSprite boxImage;
		
		//id of box
		private int zoneId;

		
		private List<UnLockConditionGroup> unLockConditions;

		private UnityEngine.UI.Button button;

		private UnityEngine.UI.Image buttonImage;

		public UnityEngine.UI.Image keyBoxImage;

		public UnityEngine.UI.Image checkBoxImage;

		public UnityEngine.UI.RawImage avatarRaw;	

		public GameObject avatarObject;
			
		private ContainerMapSagaEvents container;

		/// <summary>
		/// Starts true, so a gate ignores clicks until setCanClick(true) clears it.
		/// </summary>
		private bool hasUnlock = true;
		
		public void Awake()
		{
			button = this.GetComponent<UnityEngine.UI.Button>();

			buttonImage = this.GetComponent<UnityEngine.UI.Image>();

			avatarObject.SetActive(false);
			avatarRaw.gameObject.SetActive(false);
		}

		public void OnMouseExit(){
			// Restores the full scale even when the button isn't interactable, undoing any shrink
			// from OnMouseEnter.
			UnityEngine.UI.Image img = this.transform.parent.GetComponentInParent<UnityEngine.UI.Image>();
			img.transform.localScale = new Vector3(1f,1f,0f);
		}
		public void OnMouseEnter()
		{
			if (button.interactable) {
				UnityEngine.UI.Image img = this.transform.parent.GetComponentInParent<UnityEngine.UI.Image>();		
				img.transform.localScale = new Vector3(0.9f,0.9f,0f);
			}
			
		}
		//on unlock or on click
		public void OnClick()
		{
			// Only the gate of the next island to unlock opens the popup.
			if (hasUnlock) {
				return;
			}
			LoadingManager.ShowLoading(false);
			
			Singleton<ItemEngine>.instance.retrieveItemConversion("gem",new ItemEngine.CallbackComplete(this.getItemListComplete));
		}

		public void getItemListComplete (Dictionary<string,int> itemAll) {
			
			LoadingManager.HideLoading();
			
			GameObject unlockIslandPopup = Instantiate(BundleManager.LoadPrefab("Popup_UnlockIsland_Prefab","CommonPopup")) as GameObject;
			PopupUnlockIsland popupUnlockIsland = unlockIslandPopup.GetComponentInChildren<PopupUnlockIsland>();
			popupUnlockIsland.setZoneId (this.zoneId);
			popupUnlockIsland.setCondition(unLockConditions);				
		}

		public void setzoneId(int zoneId)
		{
				this.zoneId = zoneId;
		}
		
		//on setImage prefab to show it's boxfirst
		public void setImageBox(Unlock unlock)
		{
			// container must be found before the achievement branch reads its animalSprites.
			this.container = GetComponentInParent<ContainerMapSagaEvents>();
			// Types other than "message" and "achievement" leave the box unchanged.
			if (unlock.type.Equals ("message")) {
					StartCoroutine(LoadAvatar (unlock.image));
					checkBoxImage.gameObject.SetActive(true);
					keyBoxImage.gameObject.SetActive(false);
					avatarRaw.gameObject.SetActive(true);
					avatarObject.SetActive(true);

			}else if(unlock.type.Equals ("achievement")){
					// Looks for the animal key whose dictionary name equals unlock.image; if none
					// matches, keyBoxImage keeps its current sprite.
					foreach(int key in CommonConfig.ANIMALS_DICTIONARY.Keys) {
							if(CommonConfig.ANIMALS_DICTIONARY [key] == unlock.image){
									keyBoxImage.sprite = container.animalSprites [key];
									break;
							}
					}

					checkBoxImage.gameObject.SetActive(true);
					RectTransform rectBoxImage=this.keyBoxImage.GetComponent<RectTransform>();
					rectBoxImage.sizeDelta=new Vector2(35, 35);
			}
		}

		IEnumerator LoadAvatar (string url) {
		
			WWW avatarRequest = new WWW(url);
			yield return avatarRequest;
			avatarRaw.texture = avatarRequest.texture;
		}


		public void setUnlock()
		{
			buttonImage.sprite = GetComponentInParent<ContainerMapSagaEvents>().zoneGateActive;
		}
	
		public void setCanClick(bool canClick){
				hasUnlock = !canClick;
		}

		public void setCondition(List<UnLockConditionGroup> unLockConditions){
						this.unLockConditions = unLockConditions;
		}




}
