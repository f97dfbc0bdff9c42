using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's own engines talk to the server stand-in through ServerEngine and change its state.</summary>
public class ServerTests
{
	[Fact]
	public void GuestLoginItemUseAndGameResultChangeThePlayersState()
	{
		var host = Harness.Start();
		try
		{
			bool? loggedIn = null;
			Singleton<GuestConnect>.instance.Login(ok => loggedIn = ok);
			EngineHost.Wait(1f);
			Assert.True(loggedIn);
			var player = host.Server.Players.Single(p => p.Id == GuestConnect.CustomerId);

			int undo = player.Item("undo");
			string used = null;
			Singleton<ItemEngine>.instance.useItem("undo", (name, amount, error) => used = name + " " + amount + " " + error);
			EngineHost.Wait(1f);
			Assert.Equal(undo - 1, player.Item("undo"));
			Assert.Equal("undo " + (undo - 1) + " ", used);

			new GameObject("Score").AddComponent<ScoreManager>().addScore(1, 1234, 30f, 40, 128, null, null, false);
			EngineHost.Wait(1f);
			Assert.Contains(player.Scores, s => s.Mode == 1 && s.Score == 1234);
		}
		finally { host.Stop(); }
	}
}
