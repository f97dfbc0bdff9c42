/*
 * Drives the game through the host's text commands to check the fruit list. Fruits reached in play
 * are listed unlocked, and each one's gems can be claimed only once. The claim-gem tutorial lets
 * the player pick only its own fruit and clears its flags after the claim. The unlock popup names
 * the animal taken from the reward table. Each test starts a fresh host and stops it in finally,
 * so the game's static state does not carry into the next test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FruitsTests
{
	/// <summary>A new player past the language choice, logged in as a guest on the main screen.</summary>
	static GameHost Guest()
	{
		var host = Harness.Start();
		host.Run("tap English");
		host.Run("wait 3");
		host.Run("tap Guest");
		return host;
	}

	/// <summary>
	/// Reads the balance from the server's record of the guest, so it counts only claims the server
	/// accepted, not what a label shows.
	/// </summary>
	static int Gems(GameHost host) { return host.Server.Players.Find(p => p.Id == GuestConnect.CustomerId).Item("gem"); }

	[Fact]
	public void FruitMadeInPlayIsListedUnlockedAndItsGemsAreClaimedOnce()
	{
		var host = Guest();
		try
		{
			var plain = host.Run("tap Fruits");
			Assert.Contains("sprite Monne (dark)", plain);
			Assert.DoesNotContain("LockEffect", plain);
			host.Run("tap CloseButtonFruitList");
			host.Run("tap Endless");
			host.Run("tap Start");
			// Cycles through five directions until the board reports "(ended)"; the 800-swipe cap
			// keeps a game that never ends from hanging the test.
			for (int i = 0; i < 800 && !GameHost.Board().Contains("(ended)"); i++)
				host.Run("swipe " + new[] { "left", "down", "right", "down", "up" }[i % 5]);
			host.Run("wait 3");
			host.Run("tap Home");

			var list = host.Run("tap Fruits");
			var fruit = FruitListEngine.fruitList.Last(f => f.hasUnlock);
			Assert.True(int.Parse(fruit.number) >= 8);
			// The newline right after the title tells the unlocked entry apart from the "(dark)"
			// form of a locked one.
			Assert.Contains("sprite " + fruit.title + "\n", list);
			Assert.Contains("sprite " + FruitListEngine.fruitList.First(f => !f.hasUnlock).title + " (dark)", list);

			// Read before the claim, so the balance must rise by exactly the fruit's gem value.
			int before = Gems(host);
			Assert.Contains("DiamondLabel \"+" + fruit.gem + "\"", host.Run("tap " + fruit.title));
			Assert.Contains("You got " + fruit.gem + " gems", host.Run("tap FreeButton"));
			Assert.Equal(before + int.Parse(fruit.gem), Gems(host));

			// The wait lets the claim popup close; the second claim must leave the balance
			// unchanged.
			host.Run("wait 1");
			Assert.Contains("FreeButton [] (disabled)", host.Run("tap " + fruit.title));
			host.Run("tap FreeButton");
			Assert.Equal(before + int.Parse(fruit.gem), Gems(host));
		}
		finally { host.Stop(); }
	}

	/// <summary>After stage 3 is won and the next stage chosen, the map points at the fruit list and only fruit 64 may be picked.</summary>
	[Fact]
	public void ClaimGemTutorialLeadsToFruit64AndEndsWithItsClaim()
	{
		var host = Guest();
		try
		{
			// The achievement on the server marks fruit 64 as unlocked, and the two flags below
			// put the map into the claim tutorial.
			host.Server.Players.Find(p => p.Id == GuestConnect.CustomerId).Achievements.Add("fruit_64");
			PlayerPrefs.SetInt("TUTORIAL_CLAIM_GEM", 1);
			Tutorial_ETC_Sagamap.tutorialFruitListType = 2;
			Assert.Contains("+ FruitListHit/tutorialHand", host.Run("scene Map"));

			var list = host.Run("tap Fruits");
			Assert.Contains("CloseButtonFruitList [] (disabled)", list);
			Assert.Contains("LockEffect sprite", list);
			// A locked pick opens no detail while the tutorial runs.
			Assert.DoesNotContain("Popup_FruitDetail", host.Run("tap Monne"));
			var detail = host.Run("tap A-Corn");
			Assert.Contains("CloseButtonDialog [] (disabled)", detail);
			Assert.Contains("_pointer sprite", detail);

			int before = Gems(host);
			host.Run("tap FreeButton");
			// The claim pays 3 gems, closes the fruit list and clears the tutorial flags, with
			// GET_CLAIM_GEM set to 1.
			Assert.Equal(before + 3, Gems(host));
			Assert.Null(GameObject.FindGameObjectWithTag("PopupFruitList"));
			Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL_CLAIM_GEM"));
			Assert.Equal(1, PlayerPrefs.GetInt("GET_CLAIM_GEM"));
			Assert.Equal(0, Tutorial_ETC_Sagamap.tutorialFruitListType);
		}
		finally { host.Stop(); }
	}

	/// <summary>Animal 18's name is the key of the sound table, so its unlock popup names it.</summary>
	[Fact]
	public void UnlockAnimalPopupNamesEachUnlockedAnimal()
	{
		var host = Harness.Start();
		try
		{
			// No login is needed: the reward table is filled directly, and the popup takes the
			// animal's name from it.
			Singleton<PlayerInfo>.instance.rewardDictionary["achievement"] = new System.Collections.Generic.List<Reward> {
				new AchievementReward("achievement", "animal_beatsybetzy", "animal_beatsybetzy", "beatsybetzy", "", "beatsybetzy") };
			Object.Instantiate(BundleManager.LoadPrefab("Popup_UnlockAnimal_Prefab", "CommonPopup"));
			// One second lets the new popup read the reward and draw its image and label.
			var shown = host.Run("wait 1");
			Assert.Contains("animalImage sprite beatsybetzy", shown);
			Assert.Contains("\"Beatsybetzy is Unlocked\"", shown);
		}
		finally { host.Stop(); }
	}
}
