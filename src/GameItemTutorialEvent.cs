/*
 * Guides the player through picking a stage's required items on the item popup. It reads the item
 * names for the stage, points an animated hand at the next item to pick, and greys out every other
 * item and the start and lucky-draw buttons. TutorialInput runs once in Start and again on each
 * SelectItem event it subscribes to, and it advances step when the current required item is in
 * GamePlay.itemList. When all steps are done, it unhooks the registered handlers and enables the
 * start button. CloseTutorial also unhooks the handlers and then destroys the dialog.
 */
using UnityEngine;

public class GameItemTutorialEvent : MonoBehaviour {

    public GameObject dialog;
    public bool isHide = false;

    private GameObject popup_item;
    private SelectItem[] items;

    private GameObject handObject;
    private dfTweenVector3 handAnimator;
    private GameObject startObject;

    private GameObject giftObject;
    private dfButton btnStart;
    private dfButton btnLuckyDraw;

    private string[] steps;
    private int step;
    private int stepCount;
    /// <summary>
    /// Seconds left before the hand is hidden while isHide is set; it starts again at 3.
    /// </summary>
    private float counter;

    private string[] itemTutorials;

    public int stepItem;

    void Start()
    {
        step = 0;
        stepCount = 0;
        counter = 3;
        isHide = false;

        popup_item = GameObject.FindGameObjectWithTag("PopupItem");
        items = popup_item.transform.GetComponentsInChildren<SelectItem>();

        handObject = popup_item.transform.GetComponentInChildren<GameTutorialMode>().pointer;
        handAnimator = handObject.GetComponent<dfTweenVector3>();
        startObject = popup_item.transform.GetComponentInChildren<GameTutorialMode>().startButton;
        giftObject = popup_item.transform.GetComponentInChildren<GameTutorialMode>().giftButton;

        btnStart = startObject.GetComponent<dfButton>();
        btnLuckyDraw = giftObject.GetComponent<dfButton>();

        // A null stage is looked up as stage 0.
        int selectedStage = StageEngine.stage ?? 0;
        if (CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(selectedStage))
        {
            this.steps = CommonConfig.TUTORIAL_STAGE_ITEM[selectedStage];
            this.stepCount = CommonConfig.TUTORIAL_STAGE_ITEM[selectedStage].Length;
            
        }
        else
        {
            // With no tutorial, steps stays null and stepCount stays 0. TutorialInput then finds
            // step equal to stepCount, disables every item, clears the handlers and enables the
            // start button.
            StopAnimation();
        }

        TutorialInput();
        SelectItem.eventItemSelection += new SelectItem.TutorialEventHandle(TutorialInput);
        // The handler is also kept in SelectItem.delegates so that ClearDelegate can remove each
        // registered one from the event.
        SelectItem.delegates.Add(new SelectItem.TutorialEventHandle(TutorialInput));
    }

    void Update()
    {
        // Counts down by frame time. After 3 seconds it stops and hides the hand, then resets the
        // counter.
        if (isHide == true)
        {
            if (counter <= 0)
            {
                counter = 3;
                StopAnimation();
            }
            else
            {
                counter -= Time.deltaTime;
            }
        }
    }

    private void StopAnimation()
    {
        isHide = false;
        handAnimator.Stop();
        handObject.SetActive(false);
    }

    private void PlayAnimation(Transform handPosition)
    {
        dfSlicedSprite sprite_hand = handObject.GetComponent<dfSlicedSprite>();
        sprite_hand.IsVisible = true;
        handObject.SetActive(true);

        handObject.transform.localPosition = handPosition.localPosition;
        handAnimator.Play();
    }

    private void TutorialInput()
    {
        // Advances at most one step per call. The loop breaks at the first entry in itemList whose
        // name matches the current required item.
        if (step <= stepCount - 1)
        {
            foreach (int i in GamePlay.itemList)
            {
                if (CommonConfig.ITEM_LIST[i] == steps[step])
                {
                    step += 1;
                    break;
                }
            }
        }

        foreach (SelectItem item in items)
        {
            // Once every step is done, every item is disabled, including the last one picked.
            if (step == stepCount)
            {
                setButton(item, false);
            }
            else if (item.item_name == steps[step].ToString() && popup_item.transform.GetComponentInChildren<GameTutorialMode>().haveGift == false)
            {
                PlayAnimation(item.transform);
                setButton(item, true);
            }
            else
            {
                setButton(item, false);
            }
        }

        // While haveGift is true, the start button stays disabled and setButton points the hand at
        // the gift button instead.
        if (step == stepCount && popup_item.transform.GetComponentInChildren<GameTutorialMode>().haveGift == false)
        {
            
            ClearDelegate();
            this.btnStart.IsInteractive = true;
            this.btnStart.Opacity = 1f;
            PlayAnimation(startObject.transform);
        }
    }

    private void setButton(SelectItem item, bool enable)
    {
        // Each call disables the start button, so it is enabled only after the item loop, when all
        // steps are complete.
        btnStart.IsInteractive = false;
        btnStart.Opacity = 0.5f;
        if (popup_item.transform.GetComponentInChildren<GameTutorialMode>().haveGift == false)
        {
            this.btnLuckyDraw.IsInteractive = false;
            this.btnLuckyDraw.Opacity = 0.5f;
        }
        else
        {
            PlayAnimation(giftObject.transform);
        }

        if (enable)
        {
            item._slicedSprite.IsInteractive = true;
            item._slicedSprite.Opacity = 1;
        }
        else
        {
            item._slicedSprite.IsInteractive = false;
            // Locked items keep their own opacity and only lose interactivity.
            if (!item.isLock)
            {
                item._slicedSprite.Opacity = 0.5f;
            }
        }
    }

    private void ClearDelegate()
    {
        foreach (SelectItem.TutorialEventHandle delegateMethod in SelectItem.delegates)
        {
            SelectItem.eventItemSelection -= delegateMethod;
        }
        SelectItem.delegates.Clear();
    }

    public void CloseTutorial()
    {
        ClearDelegate();
        Object.Destroy(dialog);
    }
}
