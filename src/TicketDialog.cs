/*
 * On Start, the ticket reward dialog shows the loading screen while the ticket item is retrieved,
 * and the callback hides it whatever the result. SetTicketText fills the localized bonus text and
 * the X-count label and reports the amount to tracking. OnTweenCompleted shows a hand tutorial,
 * with the button disabled, only the first time, and records that with a saved key.
 */
using UnityEngine;
using SmartLocalization;

public class TicketDialog : MonoBehaviour {
	
	public dfLabel ticketTextChange;
	public dfLabel bonusDetailText;
	private LanguageManager languageManager;
	

	public dfSlicedSprite handTutorial;
	public dfButton disableButton;
	
	
	private void Awake(){
		

	}
	
	private void Start(){
        LoadingManager.ShowLoading(false);
		Singleton<ItemEngine>.instance.retrieveItem(CommonConfig.ITEM_TICKET_NAME, RetrieveItemCallback);
	}
	
	/// <summary>
	/// Switches the localization manager to the player's saved language before reading the text.
	/// </summary>
	public void SetTicketText(int ticketValue){
		languageManager = LanguageManager.Instance;
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);

		bonusDetailText.Text = languageManager.GetTextValue("Bonus_Popup_Ticket");
		
		ticketTextChange.Text = "X"+ ticketValue;
		// The same amount goes out under two event categories.
		Singleton<TrackController>.instance.sendEvent("Tickets", "Number of tickets", ticketValue.ToString(),null);
		Singleton<TrackController>.instance.sendEvent("Tickets received", "Number of tickets", ticketValue.ToString(), null);
		
		if (Config.DELTA_DNA_EVENT)
        {
            // Level falls back to 0 when the player info has no level entry.
            int level = 0;
            if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
            {
                level = Singleton<PlayerInfo>.instance.LevelInfo["level"];
            }
            // DeltaDNA itemCollected event: the wheel reward of ticketValue tickets, nested under
            // a reward parameter.
            DeltaDNA.EventBuilder e = new DeltaDNA.EventBuilder()
                .AddParam("userLevel", level)//cấp độ người chơi.
                .AddParam("clientVersion", BundleVersionBindings.BundleVersion)//version của game
                .AddParam("reward", new DeltaDNA.EventBuilder()
                    .AddParam("rewardProducts", new DeltaDNA.ProductBuilder().AddItem("TICKET", "TICKETS", ticketValue))
                    .AddParam("rewardName","WHEEL_OF_FORTUNE")
                );
                
            Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("itemCollected", e);
            
        }
		

	}
	
	/// <summary>
	/// Ignores the name, amount and error; its only effect is hiding the loading screen.
	/// </summary>
	public void RetrieveItemCallback(string itemName, int amount, string error = null)
    {	
		LoadingManager.HideLoading();
	}
	
	public void OnTweenCompleted(){
		if (PlayerPrefs.HasKey(CommonConfig.TUTORIAL_TICKET_KEY))
		{
			disableButton.IsEnabled = true;
			handTutorial.transform.gameObject.SetActive(false);
		}else{
			PlayerPrefs.SetInt(CommonConfig.TUTORIAL_TICKET_KEY, 1);
			PlayerPrefs.Save();
			disableButton.IsEnabled = false;
			handTutorial.transform.gameObject.SetActive(true);
		}
	}
	
	
}
