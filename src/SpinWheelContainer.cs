/*
 * Runs the wheel-of-fortune popup as a loop. setReadyToPlay resets the wheel, lays out the buttons
 * and draws the next reward in advance. playSpin or SpinButton then uses a ticket or bonus item,
 * and useItem starts the spin. Update turns the wheel and, after a stop request, slows it so it
 * halts inside the drawn reward's sector. WaitDelay then shows the prize, and addItem, run from
 * the OK button, grants it times bonus and prepares the next round. SpinButton shares the flags,
 * bonus and playTime.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using System;
using UnityEngine.Advertisements;


public class SpinWheelContainer : MonoBehaviour
{
    public dfLabel bonusLabel; 
    
    public dfSlicedSprite fruitBonus;

    public dfSlicedSprite wheelSprite;
    
    public dfLabel remainingTimeLabel;
    
    
    
    /// <summary>
    /// isPlaySpin is true while the wheel runs freely; isStop is set by the stop click and,
    /// together with isPlaySpin being false, lets Update begin the landing.
    /// </summary>
    public bool isPlaySpin, isStop;
    /// <summary>
    /// speed is in degrees per second added to the z angle each frame; decelerate is taken off
    /// speed per second during the landing.
    /// </summary>
    public float decelerate, speed;

    /// <summary>
    /// Set when the wheel first passes into the reward sector after a stop; from then on speed
    /// keeps falling even outside that sector.
    /// </summary>
    public bool isStartCooldown = false;
    /// <summary>
    /// Index into the CommonConfig spin wheel arrays and sectors, drawn by setItemReward before
    /// each spin; 0 means no prize.
    /// </summary>
    public int rewardID;
    
    public dfPanel congratulationPanel;
    
    //For congratulation
    private CongratulationPanelEvents congratulationPanelEvents;
    
    
    public dfSlicedSprite arrowSprite;
    private dfTweenRotation arrowAction;
    /// <summary>
    /// The sector whose entry makes the arrow tick next.
    /// </summary>
    private int indexArrowMoving;
    
    public dfSlicedSprite itemDisplaySprite;
    /// <summary>
    /// Captured in Start; setCongratulationPopUp scales the gem sprites from it.
    /// </summary>
    private Vector2 defaultItemSize;
    
    
    //bonus value
    public int bonus = 0;
    public dfButton spinButtonNormal;
    public dfButton spinButtonBonus;
    public dfButton closeButton;
    /// <summary>
    /// Shown on the label and on the map badge; replaced by the count that a ticket use reports.
    /// </summary>
    public int ticketCount = 0;
    public dfLabel ticketLabel;
    
    public dfSlicedSprite handTutorial;

    public dfButton disableCloseButton;

    public dfLabel stopLabel;
    
    //button bonus
    public dfLabel bonusButtonLabel; 
    public dfLabel priceLabel ;
    public dfPanel useGemPanel;
    public dfPanel useVideoPanel;
    public dfLabel useGemBonusLabel;
    public dfLabel useGemLabel;
    

    private PerchaseGemPanelEvents perchaseGemPanelEvents;

    /// <summary>
    /// canPlay is true while idle and cleared when a spin starts. firstPlay stays true until the
    /// wheel lands. gameFinish is true whenever no spin is running.
    /// </summary>
    public bool canPlay = true;
    public bool firstPlay = true;
    public bool gameFinish = true;
    
    private SpinButton spinButtonClass;
    
    /// <summary>
    /// Counts rounds in this popup from 1; raised after each prize is handled, and reset to 1 by
    /// SpinButton once bonus passes 3.
    /// </summary>
    public int playTime = 1;


    /// <summary>
    /// Landing numbers: from 350 degrees per second at 170 per second squared, the wheel reaches
    /// the 10 minimum in 2 seconds and turns about (350 + 10) / 2 × 2 = 360 degrees, one
    /// revolution.
    /// </summary>
    float startSpeed = 350f;
    float startDecelerate = 170f;
    float minimumSpeed = 10f;
    float degreeOffset = 10f;


    public void Awake()
    {
        arrowAction = arrowSprite.GetComponentInChildren<dfTweenRotation>();
        // Layout methods write spinButtonClass.spinType, so the SpinButton child must exist.
        spinButtonClass = GetComponentInChildren<SpinButton>();
        congratulationPanelEvents = GetComponentInChildren<CongratulationPanelEvents>();
        perchaseGemPanelEvents = GetComponentInChildren<PerchaseGemPanelEvents>();
        
    }
    
    public void Start()
    {
        defaultItemSize = itemDisplaySprite.Size;
        
        
    }


    public void setReadyToPlay()
    {
        // Each round restarts from angle 0, and the arrow search below starts from this angle.
        wheelSprite.transform.eulerAngles = new Vector3(0, 0, 0);

       // The hand shows only while the spin tutorial key is absent and the ticket tutorial key is
       // 1; the close button is disabled meanwhile.
       if (!PlayerPrefs.HasKey(CommonConfig.TUTORIAL_SPIN_WHEEL_KEY) && PlayerPrefs.GetInt(CommonConfig.TUTORIAL_TICKET_KEY) == 1)
        {
            handTutorial.transform.gameObject.SetActive(true);
            disableCloseButton.IsEnabled = false;
        }
        else
        {
            handTutorial.transform.gameObject.SetActive(false);
            disableCloseButton.IsEnabled = true;
        }
        
        ticketLabel.Text = ticketCount.ToString();

        // Set badge spin
        GameObject spinButtonObject = GameObject.Find("SpinButton");
        // The map's SpinButton object may not be present, so the badge is set only when it is
        // found.
        if (spinButtonObject != null)
        {
            spinButtonObject.GetComponent<SpinButtonOnMapSagaEvents>().setBadge(ticketCount);
        }
        
        
        fruitBonus.Hide();
        isPlaySpin = false;
        canPlay = true;
         firstPlay = true;
        isStartCooldown = false;

        // Aims the arrow at the sector after the one holding the current angle; if no sector
        // matches, indexArrowMoving keeps its previous value.
        float rotation = wheelSprite.transform.eulerAngles.z;
        for (int i = 0; i < CommonConfig.SPIN_DEGREE_LIST.Length; i++)
        {
            if (InBlock(rotation, i))
            {
                indexArrowMoving = (int)mod(i + 1, CommonConfig.SPIN_DEGREE_LIST.Length);
                break;
            }
        }

        
        // In the first round with a ticket, the bonus is offered for money. Later rounds lay out
        // the bonus button by bonus value. The rewardID checked there is still the previous
        // round's, because setItemReward runs only at the end.
        if( playTime == 1 && ticketCount >= 1)
        {
             enablePlayButton();
             setReadyToplayBonusButtonWithMoney();

             spinButtonBonus.BackgroundSprite = "bt_bonus";
             stopLabel.Hide();
             closeButton.Show();
        }
        else if(playTime >= 1)
        {
             enablePlayButton();

             spinButtonBonus.Show();
             stopLabel.Hide();
             closeButton.Show();
             bonusButtonLabel.Hide();
             priceLabel.Hide();
             useVideoPanel.Hide();
             useGemPanel.Hide();
            
             if(bonus == 0)
             {
                //dau tien choi normal sau do se choi bonus x2
                setReadyToplayBonusButtonWithMoney();
             }
            else if( bonus == 1)
            {
                // Video is offered only while the count kept by SpinButton exists, is below 2, and
                // an ad is ready.
                if (PlayerPrefs.HasKey("VIDEO_FOR_SPINWHEEL_COUNT_KEY") && PlayerPrefs.GetInt("VIDEO_FOR_SPINWHEEL_COUNT_KEY") < 2)
                {
                    if (Advertisement.isReady("defaultVideoAndPictureZone"))
                    {
                        setReadyToplayBonusButtonWithVideo();
                    }
                    else
                    {
                        // A prize named as one of the gem amounts gets the money offer rather than
                        // a gem price.
                        if (CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 20") ||
                            CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 50") ||
                            CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 100"))
                        {
                            setReadyToplayBonusButtonWithMoney();
                        }
                        else
                        {
                            setReadyToplayBonusButtonWithGem();
                        }
                    }

                }
                else
                {

                    if(CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 20") || 
                       CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 50") || 
                       CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 100"))
                    {
                        setReadyToplayBonusButtonWithMoney();
                    }
                    else
                    {
                        setReadyToplayBonusButtonWithGem();
                    }
                }


             }
            else if( bonus == 2)
            {
                if(CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 20") || CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 50") || CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 100"))
                {
                   setReadyToplayBonusButtonWithMoney();
                }
                else
                {
                    setReadyToplayBonusButtonWithGem();
                }

            }
            closeButton.Show();

        }

        // Without tickets, the normal button is dimmed and locked. In the first round, the bonus
        // is still shown as a money offer, replacing the panels set above.
        if (ticketCount < 1)
        {
            spinButtonNormal.IsInteractive = false;
            spinButtonNormal.Opacity = 0.86f;
            if (playTime == 1)
            {
                useGemPanel.Hide();
                useVideoPanel.Hide();
                setReadyToplayBonusButtonWithMoney();
            }

            closeButton.Show();
        }
        else
        {
            enablePlayButton();
        }

        // The next reward is drawn here, before any spin, and Update steers the landing to it.
        setItemReward();
        
    } // end of ready to play method


    private void enablePlayButton()
    {
        spinButtonNormal.Show();
        spinButtonNormal.IsInteractive = true;
        spinButtonNormal.Opacity = 1f;
    }
    
    void setReadyToplayBonusButtonWithVideo()
    {
        useVideoPanel.Show();
        
        // SpinButton.OnClick reads spinType to choose the rewarded-video path.
        spinButtonClass.spinType = 2;

        spinButtonBonus.BackgroundSprite = "bt_bonus";
        
    }

    void setReadyToplayBonusButtonWithGem()
    {
        useGemPanel.Show();

        spinButtonClass.spinType = 1;

        // bonus 1 offers the X2 item and bonus 2 the X3 item, priced from ItemPrice with fixed
        // fallbacks; any other value only shows the panel.
        if( bonus == 1)
        {
            useGemBonusLabel.Text = "X2";

            useGemLabel.Text = Singleton<PlayerInfo>.instance.ItemPrice.ContainsKey("spin_bonus_2")
                ? Singleton<PlayerInfo>.instance.ItemPrice["spin_bonus_2"]
                    .ToString()
                : "10";

            spinButtonBonus.BackgroundSprite = "bt_bonus";
        }
        else if( bonus == 2)
        {
            useGemBonusLabel.Text = "X3";

            useGemLabel.Text = Singleton<PlayerInfo>.instance.ItemPrice.ContainsKey("spin_bonus_3")
                ? Singleton<PlayerInfo>.instance.ItemPrice["spin_bonus_3"]
                    .ToString()
                : "20";
            
            spinButtonBonus.BackgroundSprite = "bt_bonus";

        }

    }

    void setReadyToplayBonusButtonWithMoney()
    {
        bonusButtonLabel.Show();
        priceLabel.Show();

        spinButtonClass.spinType = 0;

        // bonus 0 and 1 both offer X2. When the store gives no local price, a fixed price string
        // is shown instead.
        if( bonus == 1 || bonus == 0)
        {
            bonusButtonLabel.Text = "Bonus X2";

            priceLabel.Text = ProductEngine.getLocalPriceFromModel("spin_bonus_2") == null
                ? "$0.99"
                : ProductEngine.getLocalPriceFromModel("spin_bonus_2");

            spinButtonBonus.BackgroundSprite = "bt_bonus";

        }
        else if( bonus == 2)
        {

            bonusButtonLabel.Text = "Bonus X3";

            priceLabel.Text = ProductEngine.getLocalPriceFromModel("spin_bonus_3") == null
                ? "$1.99"
                : ProductEngine.getLocalPriceFromModel("spin_bonus_3");
            
            spinButtonBonus.BackgroundSprite = "bt_bonus";
        }

    }




    public void playSpin()
    {
        if(canPlay)
        {
            // bonus 1 with a ticket uses a ticket through ItemEngine. A bonus above 1 starts the
            // spin at once with the ticket count unchanged, because SpinButton has already used
            // the bonus item. bonus 1 with no ticket, or bonus 0, does nothing.
            if(ticketCount >= 1 &&  bonus == 1)
            {
                //choi spin hang
                useTicket();
            }
            else if(bonus > 1)
            {
                //choi spin hang va ticket = 0 cho spin bonus
                useItem(string.Empty, ticketCount, null);
            }
        }        
    }
    
    
    public void setItemReward()
    {
        rewardID = GenerateItemId(CommonConfig.SPIN_WHEEL_LIST, CommonConfig.SPIN_WHEEL_RATE);

    }
    
    // Update is called once per frame
    void Update () 
    {

        if(StageEngine.ticketTimer > 0)
        {
            // Hours, minutes and seconds are TimeSpan components, so 3725 seconds shows 01:02:05
            // and whole days are dropped.
            TimeSpan t = TimeSpan.FromSeconds(StageEngine.ticketTimer);

            remainingTimeLabel.Text = t.Hours.ToString("D2") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");

        }
        else
        {
            remainingTimeLabel.Text = "--:--:--";
        }

        //roll wheel sprite
        Vector3 currentRotation = wheelSprite.transform.eulerAngles;
        // The wheel turns every frame by speed; after landing, speed is 0, so the wheel stays
        // still.
        wheelSprite.transform.eulerAngles = new Vector3(currentRotation.x, currentRotation.y, currentRotation.z + speed * Time.deltaTime);
        
        if (firstPlay)
        {
            // Landing begins only after the stop click, with isStop set and isPlaySpin cleared.
            if (!isPlaySpin && isStop)
            {
                // The angle is shifted back by degreeOffset before it is tested against the reward
                // sector.
                if (InBlock(wheelSprite.transform.eulerAngles.z - degreeOffset, rewardID))
                {
                    isStartCooldown = true;
                }


                if (isStartCooldown)
                {
                    speed -= decelerate * Time.deltaTime;
                }

                if (speed < minimumSpeed)
                {
                    // Below the minimum, the wheel creeps at a constant speed until it is inside
                    // the reward sector, then stops there, so the landing matches rewardID.
                    decelerate = 0;
                    if (InBlock(wheelSprite.transform.eulerAngles.z - degreeOffset, rewardID))
                    {
                        speed = 0;
                        firstPlay = false;
                        gameFinish = true;
                        isStartCooldown = false;
                        // Started by name, so renaming WaitDelay breaks this call without a
                        // compile error.
                        StartCoroutine("WaitDelay");
                    }
                }

            }

            if (gameFinish)
            {
                // With no spin running, the arrow does not tick.
                return;
            }

            //rotate arrow
            if (InBlock(wheelSprite.transform.eulerAngles.z, indexArrowMoving) && firstPlay)
            {
                indexArrowMoving = (int)mod(indexArrowMoving + 1, CommonConfig.SPIN_DEGREE_LIST.Length);
                arrowAction.Play();
            }
        }
        

    }

    bool InBlock(float z, int sector)
    {
        // A sector spans from its start angle to the next entry's start, with the last one
        // wrapping to index 0, and the widths are taken mod 360. z must also exceed the start, so
        // an angle at or below it never matches. Example with starts 30 and 75: z = 50 gives 20 <
        // 45, which is inside.
        return z > CommonConfig.SPIN_DEGREE_LIST[sector] && mod(z - CommonConfig.SPIN_DEGREE_LIST[sector], 360) < mod(CommonConfig.SPIN_DEGREE_LIST[(int)mod(sector + 1, CommonConfig.SPIN_DEGREE_LIST.Length)] - CommonConfig.SPIN_DEGREE_LIST[sector], 360);
    }



    float mod(float x, int m)
    {
        // Gives a non-negative remainder for positive m: mod(-3, 8) is 5, where the C# % operator
        // gives -3.
        return (x % m + m) % m;
    }


    /// <summary>
    /// The wheel sprite's tween has ended: a spin still running lands where it is, as Update lands
    /// it.
    /// </summary>
    public void spinComplete()
    {
        if (!gameFinish)
        {
            speed = 0;
            firstPlay = false;
            gameFinish = true;
            isStartCooldown = false;
            StartCoroutine("WaitDelay");
        }
    }

    IEnumerator WaitDelay()
    {
        
        // Keeps the landed wheel in view for 1.5 seconds before the prize popup.
        yield return new WaitForSeconds(1.5f);
        setCongratulationPopUp();
    }
    
    public void setCongratulationPopUp()
    {
        congratulationPanelEvents.setShow(true);

        // rewardID 0 is no prize, 1 to 6 are item sprites from the item atlas, and 7 to 9 are gem
        // packs from the gem shop atlas; higher ids only open the panel.
        if(rewardID == 0)
        {
            itemDisplaySprite.Hide();
            congratulationPanelEvents.setItemName("You got nothing!!");
        }
        else if (rewardID <= 6)
        {
          
            itemDisplaySprite.Atlas = ReplaceAtlasManager.LoadAtlasFromName("atlas_item_dynamic");
            itemDisplaySprite.SpriteName = CommonConfig.SPIN_WHEEL_LIST[rewardID];
            itemDisplaySprite.Size = defaultItemSize;
            
            itemDisplaySprite.Show();
            
            // Shows the multiplier, for example "name x 2" after an X2 spin.
            congratulationPanelEvents.setItemName(CommonConfig.SPIN_WHEEL_DISPLAY[rewardID] + " x " + bonus);

        }
        else if ( rewardID <= 9 )
        {
            //for gem spin
            
            itemDisplaySprite.Atlas = ReplaceAtlasManager.LoadAtlasFromName("atlas_gemshop_dynamic");

            string spriteName = string.Empty;
            if ( CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 20"))
            {
                spriteName = "20-gem";
                itemDisplaySprite.Size = new Vector2(defaultItemSize.x, defaultItemSize.y * 2f/3f);

            }
            else if ( CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 50"))
            {
                spriteName = "55-gem";
                itemDisplaySprite.Size = new Vector2(defaultItemSize.x, defaultItemSize.y * 0.62676054f);

            }
            else if ( CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 100"))
            {
                spriteName = "120-gem";
                itemDisplaySprite.Size = new Vector2(defaultItemSize.x*1.2f, defaultItemSize.y * 1.0969325f);

            }

            itemDisplaySprite.SpriteName = spriteName;
            // The gem offer panel reuses the prize's sprite and size.
            perchaseGemPanelEvents.gemItem.SpriteName = spriteName;
            perchaseGemPanelEvents.gemItem.Size = itemDisplaySprite.Size;

            itemDisplaySprite.Show();
            
            congratulationPanelEvents.setItemName(CommonConfig.SPIN_WHEEL_DISPLAY[rewardID] + " x " + bonus);
            
        }
    }


    public static int GenerateItemId(string[] list_Item, int[] rate_Item)
    {
        // GetInt gives 0 for a missing key. The first spin ever therefore returns the fixed
        // FIRST_SPIN_INDEX and marks the tutorial done, which keeps later setReadyToPlay calls
        // from showing the hand.
        if (PlayerPrefs.GetInt(CommonConfig.TUTORIAL_SPIN_WHEEL_KEY) == 0)
        {
            PlayerPrefs.SetInt(CommonConfig.TUTORIAL_SPIN_WHEEL_KEY, 1);
            PlayerPrefs.Save();
            return CommonConfig.FIRST_SPIN_INDEX;
        }
        else
        {
            // Weighted draw: each index i is repeated rate_Item[i] times and one slot is picked,
            // with Random.Range excluding its upper bound. Weights 2 and 1 give [0, 0, 1], so
            // index 0 wins two times in three. A zero total leaves the array empty, and the lookup
            // then throws.
            int n = 0;
            for (int i = 0; i < list_Item.Length; i++)
                n += rate_Item[i];

            int[] item = new int[n];

            n = 0;
            for (int i = 0; i < list_Item.Length; i++)
            {
                for (int j = 0; j < rate_Item[i]; j++)
                {
                    item[n] = i;
                    n++;
                }

            }
            return item[UnityEngine.Random.Range(0, item.Length)];
        }
    }
    

    public void addItem()
    {

        // With no prize, nothing is granted; the round just closes and the next one is prepared.
        if (rewardID == 0)
        {
            if(bonus >= 3)
            {
                bonus = 0;
            }
            congratulationPanelEvents.setShow(false);

            LoadingManager.HideLoading();

            playTime++ ;
            setReadyToPlay();
            return;
        }
        
        string currency;
        int amount;
        string nameCurrency;

        if (CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 20"))
        {
            currency = "gem";
            amount = 20;
            nameCurrency = "20 gems";


            // Gem prizes also slide in a gem pack offer unless it is already in view.
            if (!perchaseGemPanelEvents.isMoveIn)
            {
                perchaseGemPanelEvents.playMoveIn();
                
                perchaseGemPanelEvents.itemName = "gem_20";
                perchaseGemPanelEvents.gemCount.Text = "20";
                perchaseGemPanelEvents.gemDetail.Text = (ProductEngine.getLocalPriceFromModel("gem_20") == null) ?
                    "$1.99" : ProductEngine.getLocalPriceFromModel("gem_20");
            }
        }
        else if (CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 50"))
        {
            currency = "gem";
            amount = 50;
            nameCurrency = "50 gems";

            if (!perchaseGemPanelEvents.isMoveIn)
            {
                perchaseGemPanelEvents.playMoveIn();
                
                perchaseGemPanelEvents.itemName = "gem_55";
                perchaseGemPanelEvents.gemCount.Text = "55";
                perchaseGemPanelEvents.gemDetail.Text = (ProductEngine.getLocalPriceFromModel("gem_55") == null) ?
                    "$4.99" : ProductEngine.getLocalPriceFromModel("gem_55");
            }
        }
        else if (CommonConfig.SPIN_WHEEL_NAME[rewardID].Contains("gem 100"))
        {
            currency = "gem";
            amount = 100;
            nameCurrency = "100 gems";

            if (!perchaseGemPanelEvents.isMoveIn)
            {
                perchaseGemPanelEvents.playMoveIn();
                
                perchaseGemPanelEvents.itemName =  "gem_120";
                perchaseGemPanelEvents.gemCount.Text = "120";
                perchaseGemPanelEvents.gemDetail.Text = (ProductEngine.getLocalPriceFromModel("gem_120") == null) ?
                    "$9.99" : ProductEngine.getLocalPriceFromModel("gem_120");
            }
        }
        else
        {
            // Any other prize is granted by its configured name, one unit.
            currency = CommonConfig.SPIN_WHEEL_NAME[rewardID];
            nameCurrency = currency;
            amount = 1;
        }

        // amount is 1 only for item prizes, so this event goes out for gem prizes.
        if (TrackController.IS_FUSEBOX_START_SESSION && amount != 1)
            Singleton<TrackController>.instance.sendEvent("Daily Reward_Gem", "Gems Reward", amount + " gems", "Sessions", Singleton<TrackController>.instance.getSessionCount());
        
        LoadingManager.ShowLoading(false);

        // The granted quantity is amount times bonus: 50 gems with bonus 2 give 100. The tracking
        // below runs right after the request, before its result is known.
        Singleton<ItemEngine>.instance.addItem(currency, amount * bonus,
            new ItemEngine.Callback(addItemComplete),
            ItemEngine.ReceiveType.WHEEL_OF_FORTUNE.ToString(),
            ItemEngine.TransactionName.WHEELOFFORTUNE_TICKETS.ToString(),
            ItemEngine.ProductOrigin.WHEELFORTUNE.ToString());

        if (bonus == 2)
        {
            // The stored X2 and X3 counts serve only as the event value.
            PlayerPrefs.SetInt("x2 IAP", !PlayerPrefs.HasKey("x2 IAP") ? 1 : PlayerPrefs.GetInt("x2 IAP") + 1);
			PlayerPrefs.Save();
            Singleton<TrackController>.instance.sendEvent("x2 IAP", 
                                                  "Reward", 
                                                  nameCurrency,
                                                  "x Times bought",
                                                  PlayerPrefs.GetInt("x2 IAP"));
        }
        else if (bonus == 3)
        {
            PlayerPrefs.SetInt("x3 IAP", !PlayerPrefs.HasKey("x3 IAP") ? 1 : PlayerPrefs.GetInt("x3 IAP") + 1);
			PlayerPrefs.Save();
            Singleton<TrackController>.instance.sendEvent("x3 IAP", 
                                           "Reward", 
                                           nameCurrency,
                                           "x Times bought",
                                           PlayerPrefs.GetInt("x3 IAP"));
        }

		Singleton<TrackController>.instance.sendEvent("Gift received",
                                       "Item name",
                                       nameCurrency,
		                              null,
		                              0f);
        
        Singleton<TrackController>.instance.sendEvent("Daily Reward",
                                       "Reward", 
                                       nameCurrency,
                                       "X2 and X3",
                                       (bonus > 1) ? 1 : 0);
    }


    private void addItemComplete(string itemName, int amount, string error = null)
    {
        // A refused grant leaves the prize up, so OK can ask for it again.
        if (!string.IsNullOrEmpty(error))
        {
            LoadingManager.HideLoading();
            return;
        }
        // After an X3 prize, bonus returns to 0, so the next round offers X2 again.
        if (bonus >= 3)
        {
            bonus = 0;
        }

        congratulationPanelEvents.setShow(false);
        LoadingManager.HideLoading();

        // playTime rises before setReadyToPlay, which lays out the later-round buttons from it.
        playTime++;
        setReadyToPlay();
    }


    private void useTicket()
    {

        LoadingManager.ShowLoading(false);

        // The remaining ticket count comes back as useItem's amount.
        Singleton<ItemEngine>.instance.useItem(CommonConfig.ITEM_TICKET_NAME, new ItemEngine.Callback(useItem));
    }


    private void useItem(string itemName, int amount, string error = null)
    {
        LoadingManager.HideLoading();
        // On an error, the wheel stays idle with canPlay still true.
        if (string.IsNullOrEmpty(error))
        {
            
            handTutorial.transform.gameObject.SetActive(false);
            
            // The bonus path passes the current count, so the count stays the same.
            ticketCount = amount;
            
            // These flags start the free spin: canPlay false turns SpinButton's next click into
            // the stop, and gameFinish false enables the arrow ticks and spinComplete.
            gameFinish = false;
            canPlay = false;
            isStop = false;
            isPlaySpin = true;
            
            if (bonus >= 2)
            {
                fruitBonus.Show();
                bonusLabel.Text = "X" + bonus;
            }
            else
            {
                fruitBonus.Hide();
            }


            // Both values are restored because the previous landing zeroed them.
            speed = startSpeed;
            decelerate = startDecelerate;
            
            arrowAction.Length = 0.1f;
            
            spinButtonBonus.Show();

            closeButton.Hide();

            spinButtonNormal.IsInteractive = false;
            spinButtonNormal.Opacity = 0.86f;
            
            stopLabel.Show();
        
            bonusButtonLabel.Hide();
            useVideoPanel.Hide();
            useGemPanel.Hide();
            priceLabel.Hide();
            
            // The bonus button serves as the stop button during this spin.
            spinButtonBonus.BackgroundSprite = "bt_stop";

    
            if (perchaseGemPanelEvents.isMoveIn)
            {
                perchaseGemPanelEvents.playMoveOut();
            }
        }
	}

}
