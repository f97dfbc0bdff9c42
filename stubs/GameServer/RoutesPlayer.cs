// Stand-in for the game server: login, Facebook, Graph, inbox and friend routes.
using System.Text.Json.Nodes;

namespace GameServer;

public partial class Server
{
	void PlayerRoutes()
	{
		On("game/app/guestLogin", r =>
		{
			var p = r.P ?? NewPlayer();
			p.Token ??= Guid.NewGuid().ToString("N");
			return new JsonObject { ["results"] = new JsonObject { ["token"] = p.Token, ["customer_id"] = p.Id } };
		}, needsPlayer: false);

		On("game/app/registerDeviceToken", r =>
		{
			if (r["device_token"] != "") r.P.DeviceToken = r["os"] + ":" + r["device_token"];
			return new JsonObject { ["result"] = r["device_token"] != "" };
		});

		On("game/app/writeReview", r =>
		{
			var items = r.P.Reviewed ? new JsonArray() : GiveAll(r.P, Data["config"]["review_reward"]);
			r.P.Reviewed = true;
			return new JsonObject { ["results"] = new JsonObject { ["item"] = items } };
		});

		On("game/facebook", r => new JsonObject
		{
			["results"] = r.P.FbId == null ? new JsonObject() : new JsonObject
			{
				["fb_profile"] = new JsonObject
				{
					["fb_id"] = r.P.FbId, ["customer_id"] = r.P.Id, ["firstname"] = r.P.First, ["lastname"] = r.P.Last, ["avatar"] = Avatar(r.P),
				},
			},
		});

		On("game/facebook/friends", r => new JsonObject
		{
			["results"] = new JsonArray(Friends(r.P).Select(f => (JsonNode)new JsonObject { ["fb_id"] = f.FbId, ["firstname"] = f.First, ["image"] = Avatar(f) }).ToArray()),
		});

		// A guest that links Facebook keeps its progress when the Facebook player has none yet.
		On("game/facebook/connect", r =>
		{
			var guest = Players.FirstOrDefault(p => !p.Npc && p.Token != null && p.Token == r["guest_token"]);
			var fb = r.P;
			bool fresh = fb.Scores.Count == 0 && fb.Stars.Count == 0;
			if (guest != null && guest != fb && guest.FbId == null && fresh)
			{
				(guest.FbId, guest.First, guest.Last, guest.Country) = (fb.FbId, fb.First, fb.Last, fb.Country);
				guest.Inbox.AddRange(fb.Inbox);
				foreach (var t in tokens.Where(kv => kv.Value == fb).Select(kv => kv.Key).ToList()) tokens[t] = guest;
				Players.Remove(fb);
			}
			return new JsonObject { ["result"] = guest != null };
		});

		On("game/facebook/invite", r =>
		{
			var ids = (r.Body?["friend_list"] as JsonObject)?.Select(kv => Str(kv.Value)) ?? Enumerable.Empty<string>();
			int fresh = ids.Count(id => id != "" && r.P.Invited.Add(id));
			var bag = new JsonObject();
			foreach (var kv in Data["config"]["invite_reward"].AsObject()) bag[kv.Key] = (int)kv.Value * fresh;
			return new JsonObject { ["results"] = new JsonObject { ["item"] = fresh == 0 ? new JsonArray() : GiveAll(r.P, bag) } };
		});

		// FBToken: GET APP_EX_TOKEN + Facebook token; the reply's access_token stands for the same player.
		On("game/facebook/exchangeToken", r =>
		{
			if (r["fb_token"] == "") return new JsonObject { ["error"] = "no fb_token" };
			var p = FbPlayer(r["fb_token"]);
			string token = "srv-" + Guid.NewGuid().ToString("N");
			tokens[token] = p;
			return new JsonObject { ["access_token"] = token };
		}, needsPlayer: false);

		On("graph", Graph);

		On("game/player/level", r => new JsonObject { ["result"] = LevelInfo(r.P.Exp) });

		On("game/player/inbox", r =>
		{
			r.P.Inbox.RemoveAll(m => MessageLeft(m) <= 0);
			var shown = r.P.Inbox.Where(m => m.Status < 2).ToList();
			return new JsonObject
			{
				["result"] = new JsonObject
				{
					["messages"] = new JsonArray(shown.Select(m => (JsonNode)new JsonObject
					{
						["avatar"] = Avatar(m.From), ["message_id"] = m.Id, ["message"] = m.Text, ["detail"] = m.Detail,
						["item_name"] = m.Item, ["amount"] = m.Amount, ["status"] = m.Status, ["sec_left"] = MessageLeft(m),
						["images"] = new JsonArray(Avatar(m.From)),
					}).ToArray()),
					["new_cnt"] = shown.Count(m => m.Status == 0),
				},
			};
		});

		On("game/player/readMessage", r =>
		{
			var m = r.P.Inbox.FirstOrDefault(x => x.Id == r.Int("message_id"));
			if (m != null && m.Status == 0) m.Status = 1;
			return new JsonObject { ["result"] = m != null };
		});

		// message_id is one id or several joined by commas (redeem all).
		On("game/player/redeemReward", r =>
		{
			var ids = r["message_id"].Split(',').Select(s => int.TryParse(s.Trim(), out int v) ? v : 0).ToHashSet();
			var items = new JsonArray();
			var sendBack = new List<string>();
			foreach (var m in r.P.Inbox.Where(x => ids.Contains(x.Id) && x.Status < 2))
			{
				m.Status = 2;
				if (m.Item.StartsWith("unlock_zone_"))
				{
					var helpers = m.From.Helpers.TryGetValue(int.Parse(m.Item[12..]), out var list) ? list : m.From.Helpers[int.Parse(m.Item[12..])] = new();
					if (!helpers.Contains(r.P)) helpers.Add(r.P);
					continue;
				}
				if (m.Item == "" || m.Amount <= 0) continue;
				Give(r.P, m.Item, m.Amount);
				items.Add(Reward(m.Item, m.Amount));
				if (m.Item == "heart" && m.From?.FbId != null) sendBack.Add(m.From.FbId);
			}
			return new JsonObject { ["result"] = new JsonObject { ["item"] = items, ["send_back"] = string.Join(",", sendBack.Distinct()) } };
		});

		On("game/player/sendMessage", r => Send(r, help: false));
		On("game/player/helpRequest", r => Send(r, help: true));

		// ShareEngine.ReportShareLink (field score): a shared link unlocks the next locked ranking tab.
		On("game/facebook/share", r =>
		{
			string item = new[] { "country_rank", "world_rank" }.FirstOrDefault(n => r.P.Item(n) == 0);
			if (item == null) return new JsonObject { ["error"] = 1, ["message"] = "All rankings are already unlocked." };
			Give(r.P, item, 1);
			return new JsonObject { ["error"] = 0, ["message"] = item + " unlocked", ["item"] = new JsonArray(Reward(item, 1)) };
		});
	}

	/// <summary>
	/// A gift (item_name heart) or a help request (item_name unlock_zone_N) to a friend, once per
	/// cooldown. A friend from data.json helps at once; a real player gets it in the inbox.
	/// </summary>
	JsonNode Send(Req r, bool help)
	{
		// The send_back of a redeem-all names every sender, joined by commas: each gets one.
		if (r["fb_id"].Contains(','))
		{
			JsonNode last = null;
			foreach (var id in r["fb_id"].Split(',')) { r.Fields["fb_id"] = id; last = Send(r, help); }
			return last;
		}
		var to = Players.FirstOrDefault(p => p.FbId != null && p.FbId == r["fb_id"] && p != r.P);
		string item = r["item_name"];
		if (to == null) return new JsonObject { ["result"] = false, ["error"] = "unknown friend" };
		if (Cooldown(r.P, to.FbId, item) > 0) return new JsonObject { ["result"] = false, ["error"] = "wait", ["sec_left"] = Cooldown(r.P, to.FbId, item) };
		r.P.Sent[to.FbId + ":" + item] = Now;
		if (help && to.Npc && item.StartsWith("unlock_zone_") && int.TryParse(item[12..], out int zone))
		{
			var helpers = r.P.Helpers.TryGetValue(zone, out var list) ? list : r.P.Helpers[zone] = new();
			if (!helpers.Contains(to)) helpers.Add(to);
			Mail(r.P, to, "", 0, to.First + " helped you unlock zone " + zone);
		}
		else if (!to.Npc)
			Mail(to, r.P, item, help ? 0 : 1, help ? r.P.Name + " asks for your help" : r.P.Name + " sent you a " + item);
		return new JsonObject { ["result"] = true, ["next_send"] = Cfg("send_cooldown_seconds") };
	}

	/// <summary>The Graph calls the Facebook stand-in forwards: route=graph&amp;path=..., access_token.</summary>
	JsonNode Graph(Req r)
	{
		// The query string, any fields parameter included, is cut from path, so "me" below always
		// returns the full set of fields, while the Graph API returns only id and name unless
		// fields are asked for.
		string path = r["path"].Split('?')[0].Trim('/');
		var p = r.P;
		var account = Find("fb_users", "id", p.FbId ?? "");
		if (path == "me")
			return new JsonObject
			{
				["id"] = p.FbId, ["name"] = p.Name, ["first_name"] = p.First, ["last_name"] = p.Last,
				["email"] = Str(account?["email"]), ["gender"] = Str(account?["gender"]), ["birthday"] = Str(account?["birthday"]), ["locale"] = Str(account?["locale"] ?? "en_" + p.Country),
			};
		// Friends(p) is every other player with a Facebook id, and no paging or summary is added,
		// unlike the Graph API, which lists only friends who also use the app and pages the list.
		if (path == "me/friends")
			return new JsonObject { ["data"] = new JsonArray(Friends(p).Select(f => (JsonNode)new JsonObject { ["id"] = f.FbId, ["name"] = f.Name }).ToArray()) };
		if (path == "me/staging_resources")
			return new JsonObject { ["uri"] = Image("staged_" + p.FbId + "_" + nextMessage++) };
		if (path.StartsWith("me/") && r["method"] == "POST")
			return new JsonObject { ["id"] = p.FbId + "_" + nextMessage++ };
		// An unsupported path gets HTTP 200 here, since the graph route is known, and the error
		// carries only a message, while the Graph API answers errors with a 4xx status and also
		// gives type and code.
		return new JsonObject { ["error"] = new JsonObject { ["message"] = "Unsupported path " + path } };
	}
}
