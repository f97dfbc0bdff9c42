/*
 * Shows the player's hearts in saga mode as a row of heart sprites across a sub-panel, plus a
 * countdown label until the next heart. setHeart starts the flow. If no heart_storage capacity is
 * saved, it fetches the capacity, saves it and lays out the row again. Otherwise it asks
 * HeartEngine for the count and the time left. retrieveHeartCallBack fills the row and arms the
 * timer, Update counts down each frame and asks again at zero, and isReload keeps Update idle
 * while a request is pending.
 */
using UnityEngine;

public class HeartPanel : MonoBehaviour {
	private dfPanel _panel;

	public dfPanel subHeartPanel;
	public dfLabel timeLabel;
    
	public dfSlicedSprite heartMove;
    public dfSlicedSprite bgTimer;
    public static bool shouldShowPackage = false;
	public static int heartStorage = 5;
    public dfSlicedSprite[] heartArray;

	private bool isReload;
    private float timer;

	// Use this for initialization
	
    public void Awake() {
		this._panel = this.GetComponent<dfPanel>();
		if(GamePlay.mode == CommonConfig.SAGA_MODE){
			this._panel.IsVisible = true;
			initHeartArray();
		} else {
			this._panel.IsVisible = false;
		}
		// Starts idle so Update does nothing until a heart reply arms the timer.
		isReload = true;
	}

    // Update is called once per frame
    public void Update() {
		if (timer <= 0 && !isReload) {
			// Set before the request so it is made once, not every frame until the reply arrives.
			isReload = true;
			Singleton<HeartEngine>.instance.retrieveHeart(new HeartEngine.CallbackComplete (retrieveHeartCallBack));
		} else if (!isReload) {
			timer -= Time.deltaTime;
				
			System.TimeSpan ts = System.TimeSpan.FromSeconds(timer);
			// Pads single-digit seconds: 65 seconds left shows 1:05, and 75 shows 1:15.
			if( ts.Seconds.ToString().Length >1) {
				timeLabel.Text = ts.Minutes + ":" + ts.Seconds;
			} else {
				timeLabel.Text =  ts.Minutes + ":0" + ts.Seconds;
			}
		}

	}

	private void retrieveHeartCallBack(float time_left) {
		int heartCount = Singleton<HeartEngine>.instance.HeartCount;
        this.setHeartAvailable(heartCount);
        if (heartCount <= 0)
            HeartPanel.shouldShowPackage = true;
		timer = time_left; 
		// Zero time left leaves the timer idle and shows FULL at capacity or the surplus, e.g. +2
		// for 7 hearts with capacity 5.
		if (timer == 0) {
			isReload = true;
			if((heartCount - HeartPanel.heartStorage)==0){
				timeLabel.Text = "FULL";
			} else {
				timeLabel.Text = "+" + (heartCount - HeartPanel.heartStorage);
			}
		} else {
			isReload = false;
		}

		if (ItemEngine.oldItemDialog != null) {
			Destroy (ItemEngine.oldItemDialog);
		}
	}

    // heart initialization
    private void initHeartArray() {
    	if(PlayerPrefs.HasKey("heart_storage")){
    		HeartPanel.heartStorage = PlayerPrefs.GetInt("heart_storage");	
    	}
		this.heartArray = this.subHeartPanel.GetComponentsInChildren<dfSlicedSprite>();
		// Spaces hearts evenly from the first sprite's position: a 300-wide panel, 50-wide hearts
		// and capacity 5 give a gap of 50, so x offsets are 0, 50, 100, 150, 200.
		float posX = this.heartArray[0].RelativePosition.x, posY =  this.heartArray[0].RelativePosition.y, gap = (this.subHeartPanel.Width - this.heartArray[0].Width) / HeartPanel.heartStorage;
        int count = 0;
        foreach (dfSlicedSprite heart in this.heartArray) {
            // ZOrder falls along the row; with capacity 5 it runs 4, 3, 2, 1, 0, and sprites
            // beyond capacity are hidden.
            heart.ZOrder = HeartPanel.heartStorage - count - 1;

            heart.IsVisible = count < HeartPanel.heartStorage;

            heart.RelativePosition = new Vector3(posX + gap * count++, posY);
        }
    }

    // when initialized stage, heart is getting ready for display 
    public void setHeart() {

        if (!PlayerPrefs.HasKey("heart_storage")) {
            Singleton<ItemEngine>.instance.getItemStorage("heart", new ItemEngine.StorageCallback(HeartStorageCallbackMethod));
            return;
        }

		if (Singleton<HeartEngine>.instance.HasUnlimitedHeart) {
			setHeartAvailable(HeartPanel.heartStorage);
			this.bgTimer.IsVisible = false;
			if (ItemEngine.oldItemDialog != null) {
				Destroy (ItemEngine.oldItemDialog);
			}
		} else {
			Singleton<HeartEngine>.instance.retrieveHeart(new HeartEngine.CallbackComplete (retrieveHeartCallBack));
		}
    }

    /// <summary>
    /// The label changes only at or over capacity. The count is then capped, so 3 of 5 shows three
    /// filled and two empty sprites. heartArray needs at least heartStorage entries.
    /// </summary>
    public void setHeartAvailable(int count) {
        if ((count - heartStorage) == 0) {
            timeLabel.Text = "FULL";
        } else if ((count - heartStorage) > 0) {
            timeLabel.Text = "+" + (count - heartStorage);
        }
		if (count > heartStorage) {
			count = heartStorage;
		}
        for(int i = 0; i < heartStorage; i++) {
            if (count > i) {
                heartArray[i].SpriteName = "item-heart";
            } else {
                heartArray[i].SpriteName = "item-noheart";
            }
        }
    }

    public void HeartStorageCallbackMethod(string itemName, int maxStorage) {
        // For itemName heart this writes the heart_storage key that setHeart checks, so the next
        // setHeart call goes on to the heart request.
        PlayerPrefs.SetInt(itemName + "_storage", maxStorage);
        PlayerPrefs.Save();
        if (GamePlay.mode == CommonConfig.SAGA_MODE) {
            initHeartArray();
            setHeart();
        } else {
            Singleton<HeartEngine>.instance.retrieveHeart(new HeartEngine.CallbackComplete(retrieveHeartCallBack));
        }
    }
}
