/*
 * Tracks Game Center sign-in and mirrors achievement progress into PlayerPrefs.
 * playerAuthenticated is an event handler that sets the static flag and saves a login marker.
 * checkAchievement does nothing until that flag is set. After that, it copies each listed
 * achievement's progress into PlayerPrefs under its config ID.
 */
using UnityEngine;

public class GameCenterEngine : MonoBehaviour {
	public static bool isPlayerAuthed = false;
	
	public static void playerAuthenticated (CEvent e)
	{
		isPlayerAuthed = true;
		// The stored value 1 marks that a Game Center login happened; this class never clears it.
		PlayerPrefs.SetInt("GameCenter_Login", 1);
		PlayerPrefs.Save();
	}

	public static void checkAchievement()
	{
		if (isPlayerAuthed) 
		{
			// Progress is cast to int, which drops any fraction, for example 62.7 becomes 62. Each
			// write is saved immediately.
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_SUMMON_GRAPE, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_SUMMON_GRAPE));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_SUMMON_BUDDHA, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_SUMMON_BUDDHA));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_SUMMON_FIRE, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_SUMMON_FIRE));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_SUMMON_RUBY, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_SUMMON_RUBY));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_SUMMON_PIRATE, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_SUMMON_PIRATE));
			PlayerPrefs.Save();

			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_SCORE_100000, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_SCORE_100000));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_STAGE_20, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_STAGE_20));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_STAGE_40, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_STAGE_40));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_STAGE_60, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_STAGE_60));
			PlayerPrefs.Save();
			PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_UNLOCK_ANIMALS, (int)GameCenterManager.getAchievementProgress(CommonConfig.ACHIEVEMENT_UNLOCK_ANIMALS));
			PlayerPrefs.Save();
		}
	}
}
