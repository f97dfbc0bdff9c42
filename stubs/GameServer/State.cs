// Stand-in for the game server's player store: players (guests, Facebook players and the friends
// from data.json) kept in memory, with the rules that items, hearts, levels, scores and zones follow.
using System.Text.Json.Nodes;

namespace GameServer;

public class Player
{
	public int Id;
	public string Token, FbId, First = "", Last = "", Country = "";
	public bool Npc;
	public Dictionary<string, int> Items = new();
	public DateTime HeartClock, UnlimitedUntil, NextTicket;
	public DateTime? StuckSince;
	public int Exp, Losses;
	public List<(int Mode, int Stage, int Score, DateTime At)> Scores = new();
	public Dictionary<int, int> Stars = new();
	public HashSet<int> Zones = new() { 1 };
	public List<Message> Inbox = new();
	public HashSet<string> Achievements = new(), Claimed = new(), Invited = new();
	public Dictionary<string, DateTime> Sent = new();
	public Dictionary<int, List<Player>> Helpers = new();
	public bool Reviewed;
	public string DeviceToken;
	public string Name => (First + " " + Last).Trim();
	public int Item(string name) => Items.TryGetValue(name, out int v) ? v : 0;
}

public class Message
{
	public int Id, Amount, Status;
	public string Item = "", Text = "", Detail = "";
	public Player From;
	public DateTime At;
}

public class Order
{
	public int Id, Status = 1;
	public string RequestId, Model;
	public Player P;
}

public partial class Server
{
	const int Saga = 3;
	public JsonObject Data;
	public readonly List<Player> Players = new();
	public readonly List<Order> Orders = new();
	readonly Dictionary<string, Player> tokens = new();
	readonly Dictionary<string, int> used = new();
	int nextId = 1001, nextMessage = 1;

	int Cfg(string key) => (int)Data["config"][key];
	IEnumerable<JsonObject> List(string key) => Data[key].AsArray().Select(n => n.AsObject());
	JsonObject Find(string list, string key, string value) => List(list).FirstOrDefault(o => o[key]?.ToString() == value);
	static string Str(JsonNode n) => n?.ToString() ?? "";

	/// <summary>The caller: by Facebook (or exchanged) token, else by guest token and customer id.</summary>
	Player Who(Req r)
	{
		if (r["access_token"] != "") return FbPlayer(r["access_token"]);
		return r["token"] == "" ? null : Players.FirstOrDefault(p => !p.Npc && p.Id == r.Int("customer_id") && p.Token == r["token"]);
	}

	/// <summary>The player a Facebook token belongs to; a token seen first makes a new Facebook player.</summary>
	Player FbPlayer(string token)
	{
		if (tokens.TryGetValue(token, out var known)) return known;
		// A token not in fb_users still yields a player here, unlike the Facebook Graph API, which
		// rejects an unknown access token with an OAuthException error.
		var account = Find("fb_users", "access_token", token);
		string fbId = account == null ? (100000000000000L + nextId).ToString() : Str(account["id"]);
		var p = Players.FirstOrDefault(x => x.FbId == fbId) ?? NewPlayer(fbId);
		p.First = account == null ? "Facebook" : Str(account["first_name"]);
		p.Last = account == null ? "User " + p.Id : Str(account["last_name"]);
		if (account != null) p.Country = Str(account["locale"])[^2..];
		return tokens[token] = p;
	}

	/// <summary>A new player; a Facebook player gets its friends' messages, a guest has no friends.</summary>
	Player NewPlayer(string fbId = null)
	{
		var p = new Player { Id = nextId++, FbId = fbId, Country = Str(Data["config"]["country"]), HeartClock = Now, NextTicket = Now };
		foreach (var kv in Data["config"]["start_items"].AsObject()) p.Items[kv.Key] = (int)kv.Value;
		foreach (var m in fbId == null ? Enumerable.Empty<JsonObject>() : List("messages"))
			Mail(p, Players.First(f => f.FbId == Str(m["from"])), Str(m["item_name"]), (int)m["amount"], Str(m["message"]), Str(m["detail"]));
		Players.Add(p);
		return p;
	}

	/// <summary>The friends of data.json become players that rank, send and help like others.</summary>
	void AddFriends()
	{
		foreach (var f in List("friends"))
		{
			var p = new Player { Id = (int)f["customer_id"], FbId = Str(f["fb_id"]), First = Str(f["firstname"]), Last = Str(f["lastname"]), Country = Str(f["country"]), Npc = true };
			p.Exp = (int)List("levels").First(l => (int)l["level"] == (int)f["level"])["exp"];
			foreach (var kv in f["cleared"].AsObject()) p.Stars[int.Parse(kv.Key)] = (int)kv.Value;
			foreach (var kv in f["scores"].AsObject())
			{
				string[] key = kv.Key.Split(':');
				p.Scores.Add((int.Parse(key[0]), key.Length > 1 ? int.Parse(key[1]) : 0, (int)kv.Value, Now));
			}
			if (f["stuck_hours"] != null) p.StuckSince = Now.AddHours(-(int)f["stuck_hours"]);
			Players.Add(p);
		}
	}

	IEnumerable<Player> Friends(Player p) => Players.Where(o => p.FbId != null && o != p && o.FbId != null);

	string Avatar(Player p) => p?.FbId == null ? "" : Image("avatar_" + p.FbId);

	// ---- items ----

	int Amount(Player p, string name) => name == "unlimited_heart" ? (p.UnlimitedUntil > Now ? 1 : 0) : p.Item(name);

	void Give(Player p, string name, int n)
	{
		if (name == "unlimited_heart") p.UnlimitedUntil = (p.UnlimitedUntil > Now ? p.UnlimitedUntil : Now).AddMinutes(n * Cfg("unlimited_heart_minutes"));
		else p.Items[name] = p.Item(name) + n;
	}

	/// <summary>Hearts are not spent while unlimited hearts last.</summary>
	bool CanTake(Player p, string name, int n) => name == "heart" && Amount(p, "unlimited_heart") > 0 || Amount(p, name) >= n;

	void Take(Player p, string name, int n)
	{
		if (name == "heart" && Amount(p, "unlimited_heart") > 0) return;
		p.Items[name] = p.Item(name) - n;
		used[name] = used.GetValueOrDefault(name) + n;
	}

	/// <summary>Hearts refill one per heart_refill_seconds up to the storage.</summary>
	void Refill(Player p)
	{
		int max = Cfg("heart_storage"), step = Cfg("heart_refill_seconds");
		if (p.Item("heart") >= max) { p.HeartClock = Now; return; }
		int n = (int)((Now - p.HeartClock).TotalSeconds / step);
		if (n <= 0) return;
		p.Items["heart"] = Math.Min(max, p.Item("heart") + n);
		p.HeartClock = p.Item("heart") >= max ? Now : p.HeartClock.AddSeconds(n * step);
	}

	double HeartTimeLeft(Player p) => p.Item("heart") >= Cfg("heart_storage") ? 0 : Cfg("heart_refill_seconds") - (Now - p.HeartClock).TotalSeconds;

	/// <summary>A reward entry as ItemEngine.getItemRewardList reads it.</summary>
	JsonObject Reward(string name, int amount)
	{
		var item = Find("items", "name", name);
		return new JsonObject
		{
			["item_id"] = item == null ? 0 : (int)item["item_id"], ["name"] = name, ["type"] = item == null ? "0" : Str(item["type"]),
			["object_name"] = name, ["object_value"] = amount.ToString(), ["image"] = "item-" + name, ["amount"] = amount,
		};
	}

	/// <summary>Gives every item of a bag like {"gem":5} and returns the reward entries.</summary>
	JsonArray GiveAll(Player p, JsonNode bag)
	{
		var list = new JsonArray();
		foreach (var kv in bag?.AsObject() ?? new JsonObject())
		{
			Give(p, kv.Key, (int)kv.Value);
			list.Add(Reward(kv.Key, (int)kv.Value));
		}
		return list;
	}

	// ---- levels and scores ----

	JsonObject LevelRow(int exp) => List("levels").Last(l => (int)l["exp"] <= exp);

	JsonObject LevelInfo(int exp)
	{
		var row = LevelRow(exp);
		var next = List("levels").FirstOrDefault(l => (int)l["exp"] > exp);
		int from = (int)row["exp"], span = next == null ? 0 : (int)next["exp"] - from;
		return new JsonObject
		{
			["level"] = (int)row["level"], ["exp"] = exp - from, ["next"] = span,
			["percentage"] = span == 0 ? 100 : (exp - from) * 100.0 / span, ["bonus"] = (double)row["bonus"],
		};
	}

	DateTime WeekStart => Now.Date.AddDays(-(((int)Now.DayOfWeek + 6) % 7));

	/// <summary>Best score in a mode and stage (this week's if weekly); saga stage 0 sums all stages.</summary>
	int Best(Player p, int mode, int stage, bool weekly)
	{
		var s = p.Scores.Where(x => x.Mode == mode && (!weekly || p.Npc || x.At >= WeekStart)).ToList();
		if (mode == Saga && stage == 0) return s.GroupBy(x => x.Stage).Sum(g => g.Max(x => x.Score));
		return s.Where(x => x.Stage == stage).Select(x => x.Score).DefaultIfEmpty().Max();
	}

	/// <summary>Ranked rows among friend / country / world players ("me": the world rows around me).</summary>
	List<(Player P, int Best, int Rank)> Board(Player me, string type, int mode, int stage, bool weekly)
	{
		var who = type == "friend" ? Friends(me).Append(me) : type == "country" ? Players.Where(o => o.Country == me.Country) : Players;
		var rows = who.Select(o => (P: o, Best: Best(o, mode, stage, weekly))).Where(x => x.Best > 0 || x.P == me)
			.OrderByDescending(x => x.Best).ThenBy(x => x.P.Id).Select((x, i) => (x.P, x.Best, i + 1)).ToList();
		if (type != "me") return rows;
		int mine = rows.First(x => x.Item1 == me).Item3;
		return rows.Where(x => Math.Abs(x.Item3 - mine) <= 2).ToList();
	}

	int FriendRank(Player p, int mode, int stage, bool weekly)
	{
		var row = Board(p, "friend", mode, stage, weekly).First(x => x.P == p);
		return row.Best > 0 ? row.Rank : 0;
	}

	JsonObject Row(Player p, int best, int rank) => new()
	{
		["customer_id"] = p.Id, ["fb_id"] = p.FbId ?? "", ["name"] = p.Name, ["image"] = Avatar(p), ["best_score"] = best, ["rank"] = rank,
	};

	// ---- stages and zones ----

	JsonObject Stage(int id) => List("stages").FirstOrDefault(s => (int)s["stage_id"] == id);

	/// <summary>The first stage not cleared yet.</summary>
	int CurrentStage(Player p) => List("stages").Select(s => (int)s["stage_id"]).Where(id => !p.Stars.ContainsKey(id)).DefaultIfEmpty(0).First();

	bool StageOpen(Player p, JsonObject s)
	{
		int id = (int)s["stage_id"];
		var earlier = List("stages").TakeWhile(x => (int)x["stage_id"] != id).LastOrDefault();
		return p.Zones.Contains((int)s["zone_id"]) && (earlier == null || p.Stars.ContainsKey((int)earlier["stage_id"]));
	}

	int ZoneStars(Player p, int zone) => List("stages").Where(s => (int)s["zone_id"] == zone).Sum(s => p.Stars.GetValueOrDefault((int)s["stage_id"]));

	/// <summary>One unlock condition of a zone, as the map reads it: {isComplete, unlock[]}.</summary>
	JsonObject Condition(Player p, int zone, JsonObject c)
	{
		string type = Str(c["type"]), name = Str(c["name"]);
		var unlock = new JsonArray();
		bool done;
		JsonObject Part(string image, string label, int star, int of) => new() { ["image"] = image, ["type"] = type, ["name"] = label, ["star"] = star, ["ofStar"] = of };
		switch (type)
		{
			case "stage":
				int have = ZoneStars(p, zone - 1);
				done = have >= (int)c["star"];
				unlock.Add(Part("star", "star", have, (int)c["star"]));
				break;
			case "message":
				var helpers = p.Helpers.GetValueOrDefault(zone) ?? new List<Player>();
				done = helpers.Count >= (int)c["count"];
				foreach (var h in helpers) unlock.Add(Part(Avatar(h), h.Name, 1, 1));
				break;
			case "achievement":
				var a = Find("achievements", "achievement_id", name);
				done = p.Achievements.Contains(name);
				unlock.Add(Part(Str(a["image"]), Str(a["title"]), done ? 1 : 0, 1));
				break;
			default:
				done = Amount(p, name) >= (int)c["amount"];
				unlock.Add(Part("item-" + name, name, Math.Min(Amount(p, name), (int)c["amount"]), (int)c["amount"]));
				break;
		}
		return new JsonObject { ["isComplete"] = done, ["unlock"] = unlock };
	}

	/// <summary>
	/// A zone opens when every condition of one of its groups holds. Groups that cost items open
	/// only on request (pay), and then take the items.
	/// </summary>
	bool TryUnlock(Player p, JsonObject zone, bool pay)
	{
		int id = (int)zone["zone_id"];
		if (p.Zones.Contains(id)) return true;
		foreach (var group in zone["condition"].AsArray().Select(g => g.AsArray().Select(c => c.AsObject()).ToList()))
		{
			bool costs = group.Any(c => Str(c["type"]) == "item");
			if ((costs && !pay) || !group.All(c => (bool)Condition(p, id, c)["isComplete"])) continue;
			foreach (var c in group.Where(c => Str(c["type"]) == "item")) Take(p, Str(c["name"]), (int)c["amount"]);
			return p.Zones.Add(id);
		}
		return false;
	}

	// ---- messages ----

	void Mail(Player to, Player from, string item, int amount, string text, string detail = "")
	{
		to.Inbox.Add(new Message { Id = nextMessage++, From = from, Item = item, Amount = amount, Text = text, Detail = detail, At = Now });
	}

	double MessageLeft(Message m) => Cfg("message_days") * 86400.0 - (Now - m.At).TotalSeconds;

	double Cooldown(Player p, string fbId, string item) =>
		p.Sent.TryGetValue(fbId + ":" + item, out var at) ? Math.Max(0, Cfg("send_cooldown_seconds") - (Now - at).TotalSeconds) : 0;
}
