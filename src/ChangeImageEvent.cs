/*
 * On start, announces each achievement reward the player holds. It matches the reward's title
 * against the animal list, shows that animal's sprite and an unlocked message, plays a gift sound
 * and the animal's voice, and reports an achievement when the player is signed in.
 */
using UnityEngine;

public class ChangeImageEvent : MonoBehaviour
{
	private dfSlicedSprite changeImage;
	public dfSlicedSprite animalImage;	
	public dfRichTextLabel detailText;
	private SmartLocalization.LanguageManager languageManager;
	public string animalName;

	void Start ()
	{
		// Each pass overwrites the sprite and the label, so only the last pass stays visible.
		foreach(AchievementReward item in Singleton<PlayerInfo>.instance.rewardDictionary["achievement"])
		{
			// If no title matches, animalName keeps its earlier value (on the first pass, whatever
			// the inspector set), and that name is still shown and played below.
			for(int i = 0; i < CommonConfig.ANIMALS_DICTIONARY.Count; i++){
				if(item.title == CommonConfig.ANIMALS_DICTIONARY[i]){
					animalName = CommonConfig.ANIMALS_DICTIONARY[i];
					animalImage.SpriteName = animalName;
					break;
				}
			}
			// The unlock achievement is reported once per reward while the player is signed in.
			if (GameCenterEngine.isPlayerAuthed) {
				Singletone<GooglePlayManager>.instance.reportAchievementById (CommonConfig.ACHIEVEMENT_UNLOCK_ANIMALS_ANDROID);
			}

			playGiftSound ();
			playAnimalSound(animalName);
			detailText.Text = StageEngine.UppercaseFirst(animalName)+" is Unlocked";
		}
	}
	/// <summary>
	/// Spawns a GameSound prefab instance set up as a self-destroying effect sound for the gift
	/// clip; Play is set after the clip, volume and type.
	/// </summary>
	public void playGiftSound(){
		AudioClip giftSound = BundleManager.LoadAudioClip("gift", "SFX");

		GameObject soundObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
		var gameSound = soundObject.GetComponent<GameSound>();
		gameSound.SoundClip = giftSound;
		gameSound.SoundVolume =  CommonConfig.SOUND_VOLUME;
		gameSound.SoundDestroy = true;
		gameSound.SoundType = CommonConfig.FX_MODE;
		gameSound.Play = true;
	}
	public void playAnimalSound(string animalName){
		// The clip name is the prefix plus the dictionary's entry for the animal, loaded from the
		// monster voice folder.
		AudioClip animalSound = BundleManager.LoadAudioClip("fx-monster-"+CommonConfig.MONSTERS_SOUND_DICTIONARY[animalName], "Voice/Monsters");
		GameObject soundObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
		var gameSound = soundObject.GetComponent<GameSound>();
		gameSound.SoundClip = animalSound;
		// The voice plays one volume step above the shared setting, while the gift sound uses the
		// setting as is.
		gameSound.SoundVolume =  CommonConfig.SOUND_VOLUME+1;
		gameSound.SoundDestroy = true;
		gameSound.SoundType = CommonConfig.FX_MODE;
		gameSound.Play = true;
	}
}
