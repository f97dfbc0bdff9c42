 /*
  * Drives the in-game tutorial for the current stage as a small step machine. Start turns the
  * stage's tutorial entries into parallel arrays of expected inputs and hint texts.
  * checkTutorialStep then shows an arrow, a pointer on an item slot, or just a hint for the
  * current step. Swipes arrive through TutorialInput, item presses through ItemClick and tile
  * picks through TileClick; a matching input advances step and mirrors it into
  * CommonConfig.TUTORIAL_STEP. Update runs the delays between steps and, once TutorialComplete has
  * run, the countdown to TutorialDestroy, which hands control back to normal play.
  */
 using UnityEngine;
using DeltaDNA;
using System.Collections.Generic;
using System.Linq;
using System;

public class GameTutorialEvent : MonoBehaviour {
	private GameObject gamePlayObject;
	private GamePlay gamePlay;
	private GameObject background;
	/// <summary>
	/// Number of tutorial entries for the stage. The extra "Any" step appended after a final item
	/// entry is not counted, so steps can be one longer than this.
	/// </summary>
	private int stepCount;
	private int step;
	private bool isClear;
	private bool isPass;
	private bool isComplete;
	private bool playTips;
	/// <summary>
	/// steps holds, per step, an InputType name, an item name or "Any"; descriptionSteps holds the
	/// hint at the same index, empty when there is none.
	/// </summary>
	private string[] steps;
	private string[] descriptionSteps;
	private GameObject handActive;
	/// <summary>
	/// waitingtime is the delay reloaded into countdown, which isStart, hideDialog and
	/// animationStop all count down; each active flag subtracts the frame time, so two active at
	/// once run it down faster. endingtime is the delay before TutorialDestroy once isComplete is
	/// set.
	/// </summary>
	private float waitingtime;
	private float countdown;
	private float endingtime;
	private bool animationStop;
	private int direction;
	private bool isStart;
	private bool hideDialog;

	public dfLabel lbHint;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject upArrow;
	public GameObject downArrow;
	public GameObject dialog;
	public GameObject footer;
	public GameObject hint;
	public GameObject pointer;
	public GameObject overlay;
	private dfPanel footerPanel;
	private dfPanel hintPanel;
	private UseItemButton[] itemSlots;
	private int itemCount;
	private string[] itemSteps;
	
	void Start () {
		UseItemButton.ItemEventHandle += ItemClick;
		// Called here before the tile handlers are added, and again in TutorialDestroy when the
		// tutorial ends.
		GamePlay.removeSelectTileEvent();
		GamePlay.SelectedTileItemHandle += TileClick;
		GamePlay.SelectedTileDidMistakeHandle += DidMistake;

		gamePlayObject = GameObject.Find("GamePlay").gameObject;
		gamePlay = gamePlayObject.GetComponent<GamePlay>();
		background = gamePlay.BackgroundObject;		
		isStart = true;
		isComplete = false;
		hideDialog = false;

		// Starts at step zero with isStart set, so after the direct call below Update reruns
		// checkTutorialStep once countdown (initially zero) drops below zero.
		step = 0;
		CommonConfig.TUTORIAL_STEP = step;
		waitingtime = 0.8f;
		endingtime = 3f;
		animationStop = false;
		footerPanel = footer.GetComponent<dfPanel>();
		hintPanel = hint.GetComponent<dfPanel>();
		if(CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey(StageEngine.stage.Value) || CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(StageEngine.stage.Value)){
			if(CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey(StageEngine.stage.Value)){
				stepCount = CommonConfig.TUTORIAL_STAGE_INFO[StageEngine.stage.Value].Count;
				List<string> stepList = new List<string>();
				List<string> descriptionList = new List<string>();
				// Missing keysteps become "Any", which any input passes, and missing descriptions
				// become empty strings, so the two arrays stay the same length.
				for(int i=0; i< stepCount; i++){
					TutorialInfo ti = CommonConfig.TUTORIAL_STAGE_INFO[StageEngine.stage.Value][i];
					if(ti.keystep !=null){
						stepList.Add(ti.keystep);
					} else {
						stepList.Add("Any");
					}

					if(ti.description!=null){
						descriptionList.Add(ti.description);
					} else {
						descriptionList.Add(string.Empty);
					}
					// A final entry of type "item" gets a trailing "Any" step. Example: entries
					// TOP, then item bomb, give steps TOP, bomb, Any with stepCount 2, so the
					// tutorial completes once the bomb is used.
					if(i == stepCount-1 && ti.type.Equals("item")){
						stepList.Add("Any");
						descriptionList.Add(string.Empty);
					}
				}
				steps = stepList.ToArray();
				descriptionSteps = descriptionList.ToArray();
			}
			itemSlots = background.GetComponentsInChildren<UseItemButton>();
			checkTutorialStep();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if(isStart){
			// Fires once countdown goes negative, so the next check comes about 0.8 s after the
			// last accepted input.
			if(countdown < 0){
				isStart = false;
				countdown = waitingtime;
				checkTutorialStep();
			} else {
				countdown -= Time.deltaTime;
			}
		}
		if(hideDialog){
			if(countdown < 0){
				hideDialog = false;
				countdown = waitingtime;
				HintDialog(false);
			} else {
				countdown -= Time.deltaTime;
			}
		}

		if(animationStop){
			if(countdown < 0){
				animationStop = false;
				countdown = waitingtime;
				ClearHands();
			} else {
				countdown -= Time.deltaTime;
			}
		}
		// endingtime was set to 3 s or 0.5 s by TutorialComplete; when it runs out, the tutorial
		// tears itself down.
		if(isComplete){
			if(endingtime < 0){
				isComplete = false;
				TutorialDestroy();
			} else {
				endingtime -= Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Puts GamePlay in the tutorial state and prompts for steps[step]. A direction name shows and
	/// animates its arrow along with the hint. "Any" shows only the hint and sets isStart, so the
	/// check repeats after the delay. Anything else is treated as an item name.
	/// </summary>
	void checkTutorialStep(){
		GamePlay.state = (int) GamePlay.State.TUTORIAL;
		if(steps [step] == System.Enum.GetName(typeof(InputType), InputType.TOP)){
			handActive = upArrow;
			upArrow.SetActive(true);
			dfTweenVector3 tween = upArrow.GetComponent<dfTweenVector3>();
			tween.Play();
			hintPanel.IsVisible = true;
			ShowHint(descriptionSteps[step]);

		}else if(steps [step] == System.Enum.GetName(typeof(InputType), InputType.RIGHT)){
			handActive = rightArrow;
			rightArrow.SetActive(true);
			dfTweenVector3 tween = rightArrow.GetComponent<dfTweenVector3>();
			tween.Play();
			hintPanel.IsVisible = true;
			ShowHint(descriptionSteps[step]);

		}else if(steps [step] == System.Enum.GetName(typeof(InputType), InputType.BOTTOM)){
			handActive = downArrow;
			downArrow.SetActive(true);
			dfTweenVector3 tween = downArrow.GetComponent<dfTweenVector3>();
			tween.Play();
			hintPanel.IsVisible = true;
			ShowHint(descriptionSteps[step]);

		}else if(steps [step] == System.Enum.GetName(typeof(InputType), InputType.LEFT)){
			handActive = leftArrow;
			leftArrow.SetActive(true);
			dfTweenVector3 tween = leftArrow.GetComponent<dfTweenVector3>();
			tween.Play();
			hintPanel.IsVisible = true;
			ShowHint(descriptionSteps[step]);
		} else if(steps [step].Equals("Any")){
			// handActive points at the left arrow without showing it, so a later ClearHands only
			// hides an arrow that is already hidden.
			handActive = leftArrow;
			ShowHint(descriptionSteps[step]);
			isStart = true;
		} else {
			TutorialItemCalc();
		}
	}
	/// <summary>
	/// Makes this panel non-interactive, moves the pointer onto the given slot and starts its
	/// tween; ItemClick hides the pointer again.
	/// </summary>
	private void PointerTransform(Transform item){
		dfPanel panel = gameObject.GetComponent<dfPanel>();
		panel.IsInteractive = false;
		pointer.SetActive(true);
		dfTweenVector3 tween = pointer.GetComponent<dfTweenVector3>();
		pointer.transform.position = item.position;
		tween.Play();
	}
	/// <summary>
	/// Hides the hint, then finds the slot whose itemName matches the step. Auto-use items go
	/// straight to TileClick, which advances only if gamePlay.itemToUse already equals that name;
	/// other items get the pointer.
	/// </summary>
	private void TutorialItemCalc(){
		HintDialog(false);
    	foreach (UseItemButton item in itemSlots) {
			if(item.itemName == steps[step]){
				if(CommonConfig.ITEM_AUTO_USE.ContainsKey(steps[step])){
					TileClick();
				} else {
					PointerTransform(item.transform);
				}
			}
			
    	}

	}
	
	private void HintDialog(bool status){
		footerPanel.IsVisible = status;
		hintPanel.IsVisible = status;
	}
	/// <summary>
	/// An empty hint hides only the footer and leaves the hint panel as it was.
	/// </summary>
	private void ShowHint(string hint){
		if(string.IsNullOrEmpty(hint)){
			footerPanel.IsVisible = false;
		} else {
			HintDialog(true);
			lbHint.Text = hint;
		}
	}

	/// <summary>
	/// Advances when the swipe's InputType name equals the step or when the step is "Any", and a
	/// passing input is then applied to GamePlay as a move. A call made with step already at
	/// stepCount destroys the tutorial.
	/// </summary>
	public void TutorialInput(int? direction){
		if(step < stepCount){
			isPass = steps [step] == System.Enum.GetName(typeof(InputType), direction.Value) ? true: false;
		}
		if(step < stepCount){
			if(steps [step].Equals("Any")){
				isPass = true;
			}
		} else {
			TutorialDestroy();
		}

		if(isPass){
			isPass = false;
			ClearHands();
			step ++;
			CommonConfig.TUTORIAL_STEP = step;

			if(gamePlay != null){
				gamePlay.move((int)direction);
			}
			isStart = true;
			
		}
		// Completion fires when step reaches stepCount or when only a final "Any" step remains;
		// for example, steps TOP, Any with stepCount 2 complete right after the TOP swipe.
		if(step == stepCount){
			isStart = false;
			TutorialComplete();
			isComplete = true;	
		} else if(step+1 == stepCount && steps[step].Equals("Any")){
			endingtime = 0.5f;
			isStart = false;
			TutorialComplete();
		}
	}
	/// <summary>
	/// Only the item named by the current step reacts. Play is set back to the normal state, and an
	/// item whose tile-condition list is empty counts as used at once through TileClick.
	/// </summary>
	private void ItemClick(string itemName){
		if(step < stepCount){
			if(itemName == steps[step]){
				GamePlay.state = (int) GamePlay.State.NORMAL;
				gamePlay.itemToUse = itemName;
				gamePlay.toggleUseItemState();
				if(CommonConfig.ITEM_SELECT_TILE_CONDITION[gamePlay.itemToUse].Count == 0){
					TileClick();
				}
				pointer.SetActive(false);
				if(descriptionSteps[step]!=null){
					ShowHint(descriptionSteps[step]);
				}
				
			}
		}
	}
	/// <summary>
	/// Hides the arrow picked by the last check, so handActive must already be set.
	/// </summary>
	private void ClearHands(){
		handActive.SetActive(false);
		animationStop = false;
	}

	/// <summary>
	/// The shared countdown then hides the hint again after waitingtime.
	/// </summary>
	private void DidMistake(){

		ShowHint("Oops! you did a mistake.");
		hideDialog = true;
	}
	
	/// <summary>
	/// Advances only when the item in use matches the current step, then schedules the next check
	/// or completes under the same end rules as TutorialInput.
	/// </summary>
	private void TileClick(){
		if(step < stepCount){
			if(gamePlay.itemToUse == steps[step]){
				step ++;
				CommonConfig.TUTORIAL_STEP = step;
			}	
		}

		if (step < stepCount){
			isStart = true;
			if(step+1 == stepCount && steps[step].Equals("Any")){
				endingtime = 0.5f;
				isStart = false;
				TutorialComplete();
			}

		}if(step == stepCount){
			isStart = false;
			TutorialComplete();
			isComplete = true;
		}
	}
	/// <summary>
	/// Logs a completed-tutorial app event with the stage number, then picks the closing delay. A
	/// final "Any" step with a description shows that text for 3 s; otherwise the hint hides and
	/// the tutorial ends after 0.5 s.
	/// </summary>
	private void TutorialComplete(){
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams["SUCCESS"] = 1;
		eventParams["CONTENT_ID"] = StageEngine.stage.Value;
		FB.AppEvents.LogEvent("EVENT_NAME_COMPLETED_TUTORIAL", null, eventParams);
		footerPanel.IsVisible = true;
		if(!string.IsNullOrEmpty(descriptionSteps[descriptionSteps.Length-1]) && steps[steps.Length-1].Equals("Any")){
			ShowHint(descriptionSteps[descriptionSteps.Length-1]);
			endingtime = 3f;
			isComplete = true;	
		} else { 
			HintDialog(false);
			endingtime = 0.5f;
			isComplete = true;	
		}
	}
	private void TutorialDestroy(){
		GamePlay.removeSelectTileEvent();
		GamePlay.state = (int) GamePlay.State.NORMAL;
		// Setting stepCount + 1 marks the tutorial as past its last step, and DestroyImmediate
		// removes the dialog in this same frame.
		CommonConfig.TUTORIAL_STEP = stepCount + 1;
		DestroyImmediate(dialog);
	}
	// The item event is static, so the handler leaves it with the tutorial.
	void OnDestroy(){
		UseItemButton.ItemEventHandle -= ItemClick;
	}
}
