/*
 * A tab button that sets RankingEngine's shared static mode to its own mode value. Clicking a tab
 * that is not active clears the sibling RankingContainer. It then loads rankings directly, or
 * first asks ItemEngine about the item mapped to the current ranking type and loads only if that
 * amount is positive. Update keeps the button pressed while its mode is the active one.
 */
using UnityEngine;

public class RankingMode : MonoBehaviour {

	public int mode;

	private dfButton _button;
	private RankingEngine _rankingEngine;
    private RankingContainer _rankingContainer;
    private RankingButton _rankingButton;
	
	private string product_model;

	// Use this for initialization
	public void Start () {
		
		_button = GetComponent<dfButton>();
		
		_rankingEngine = GameObject.FindGameObjectWithTag("Engine").GetComponent<RankingEngine>();
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {

		if (RankingEngine.mode != mode) {
		
			RankingEngine.mode = mode;

            _rankingContainer = transform.parent.GetComponentInChildren<RankingContainer>();
            _rankingContainer.removeControl();
            RankingEngine.noResult = false;

			// callAPI
			product_model = CommonConfig.ITEM_RANK_DICTIONARY[RankingEngine.rankingType];
			
			// With no mapped item the ranking loads straight away; otherwise checkAccessibility
			// decides asynchronously.
			if (!string.IsNullOrEmpty(product_model)) {
				Singleton<ItemEngine>.instance.retrieveItem(product_model, checkAccessibility);
			}else {
				show();
			}
		}
	}

	
	public void OnLeaveFocus(dfControl control, dfFocusEventArgs args) {
		
		Singleton <ItemEngine>.instance.StopAllCoroutines();
		_rankingEngine.StopAllCoroutines();
		// _rankingContainer is assigned only by a click, so it can still be unset here.
		if (_rankingContainer) {
            _rankingContainer.StopAllCoroutines();
        }
	}
	
	public void checkAccessibility(string itemName, int amount, string error=null) {
		
		if (amount > 0) {
			show();
		}
	}
	
	public void show() {
		_rankingContainer.callAPI(RankingEngine.rankingType);
	}

	void Update() {

		if (RankingEngine.mode == mode) {
			
			_button.State = dfButton.ButtonState.Pressed;
		} else {

			_button.State = dfButton.ButtonState.Default;
		}

	}
}
