using Xunit;
using UnityEngine;

/// <summary>The store: gem packs, the discount bundle and the paid ranking tabs through the billing stand-in.</summary>
public class StoreTests
{
	/// <summary>A new player launched from the boot scene and logged in as a guest.</summary>
	static GameHost Launch()
	{
		var host = Harness.Start();
		host.Run("tap English");
		host.Run("wait 2");
		// Prices the prefabs' defaults don't hold: the labels show them only from the server's product list.
		foreach (var product in host.Server.Data["products"].AsArray()) product["price"] = (double)product["price"] + 1;
		host.Run("tap Guest");
		host.Run("wait 1");
		return host;
	}

	/// <summary>The player the game's requests speak for: the Facebook one once logged in with it, else the guest.</summary>
	static GameServer.Player Me(GameHost host) { return host.Server.Players.Find(p => FB.IsLoggedIn ? p.FbId == FB.UserId : p.Id == GuestConnect.CustomerId); }

	static string Open(GameHost host, string popup)
	{
		Object.Instantiate(BundleManager.LoadPrefab(popup, "CommonPopup"));
		return host.Run("wait 1");
	}

	static bool Loading() { return LoadingManager.loadingManager != null && LoadingManager.loadingManager.activeSelf; }

	[Fact]
	public void GemShopFromTheHeartShop_UnpaidAddsNothing_PaidAddsGemsOnce()
	{
		var host = Launch();
		try
		{
			foreach (var line in new[] { "tap Saga", "wait 2", "tap Stage1/UIInnerStage(Clone)/StageButton", "wait 1", "tap btnBuyHeart" }) host.Run(line);
			// Unlimited hearts cost 30 gems; a new player has 20.
			string shop = host.Run("tap BgHeart2Events");
			Assert.Contains("gem_20/price \"$2.99\"", shop);
			Assert.Contains("gem_55/price \"$5.99\"", shop);
			Assert.Contains("gem_120/lbGem \"120\"", shop);

			Assert.Contains("[billing] store.gem_20: Purchase not paid.", host.Run("tap gem_20"));
			Assert.Equal(20, Me(host).Item("gem"));
			Assert.Equal(1, host.Server.Orders[0].Status);
			Assert.False(Loading());

			AndroidInAppPurchaseManager.SetPaidForTest(true);
			host.Run("tap gem_55");
			host.Run("wait 2");
			Assert.Equal(75, Me(host).Item("gem"));
			Assert.Equal(2, host.Server.Orders[1].Status);
			Assert.Equal(75, Singleton<PlayerInfo>.instance.PlayerItem["gem"]);
			Assert.False(Loading());
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void DiscountBundle_NamesPopularItems_PaidBuyAddsThemAndCloses()
	{
		var host = Launch();
		try
		{
			string popup = Open(host, "Popup_DiscountBundle_Prefab");
			Assert.Contains("itemNameLabel \"Undo + Smash + Swap + X2 + Expx2\"", popup);
			Assert.Contains("DiscountPrice \"$3.99\"", popup);

			host.Run("tap ButtonBuyDiscount");
			Assert.Equal(1, Me(host).Item("undo"));
			Assert.NotNull(GameHost.Find("ButtonBuyDiscount"));

			AndroidInAppPurchaseManager.SetPaidForTest(true);
			string bought = host.Run("tap ButtonBuyDiscount");
			Assert.Equal(2, Me(host).Item("undo"));
			Assert.Equal(1, Me(host).Item("expx2"));
			Assert.Contains("- Popup_DiscountBundle_Prefab(Clone)/ContainerDiscountEvents", bought);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void PaidRankingTab_StaysLockedUnpaid_OpensWhenPaid()
	{
		var host = Launch();
		try
		{
			host.Run("tap Ranking");
			host.Run("tap Country");
			var country = System.Array.Find(Object.FindObjectsOfType<RankingButton>(), b => b.rankingType == 2);
			var locked = country.GetComponentInChildren<PaymentRanking>().transform.parent.GetComponent<dfPanel>();
			host.Run("tap Buy");
			Assert.Equal(0, Me(host).Item("country_rank"));
			Assert.True(locked.IsVisible);
			Assert.False(country.isAccessible);

			AndroidInAppPurchaseManager.SetPaidForTest(true);
			host.Run("tap Buy");
			Assert.Equal(1, Me(host).Item("country_rank"));
			Assert.False(locked.IsVisible);
			Assert.True(country.isAccessible);
			Assert.Equal(2, RankingEngine.rankingType);
		}
		finally { host.Stop(); }
	}
}
