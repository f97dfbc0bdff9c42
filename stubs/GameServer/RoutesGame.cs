// Stand-in for the game server: results, scores and rankings, stages and zones, tutorials,
// achievements (fruits and animals), ads and asset bundles.
using System.Text.Json.Nodes;

namespace GameServer;

public partial class Server
{
	void GameRoutes()
	{
		On("game/player/result", Result);

		On("game/score/getBestScore", r =>
		{
			int mode = r.Int("mode"), stage = r.Int("stage");
			bool weekly = r.Has("weekly");
			return new JsonObject
			{
				["result"] = new JsonObject
				{
					["customer_id"] = r.P.Id, ["best_score"] = Best(r.P, mode, stage, weekly), ["rank"] = FriendRank(r.P, mode, stage, weekly), ["mode"] = mode,
				},
			};
		});

		// The friend just ahead of the given score; no result when nobody is.
		On("game/score/getNextNearestFriendScore", r =>
		{
			var next = Board(r.P, "friend", r.Int("mode"), r.Int("stage"), r.Has("weekly"))
				.Where(x => x.P != r.P && x.Best > r.Int("score")).OrderBy(x => x.Best).ToList();
			var reply = new JsonObject();
			if (next.Count > 0) reply["result"] = Row(next[0].P, next[0].Best, next[0].Rank);
			return reply;
		});

		On("game/score/getRanking", r => new JsonObject
		{
			["time_left"] = (WeekStart.AddDays(7) - Now).TotalSeconds,
			["result"] = new JsonArray(Board(r.P, r["type"], r.Int("mode"), r.Int("stage"), r.Has("weekly")).Select(x => (JsonNode)Row(x.P, x.Best, x.Rank)).ToArray()),
		});

		On("game/score/getFriendStageRanking", r => FriendStages(r, Friends(r.P)));
		On("game/score/getFriendUnlockStage", r => FriendStages(r, Friends(r.P).Where(f => !(r.P.Helpers.GetValueOrDefault(Zone(r["item_name"])) ?? new()).Contains(f))));

		On("game/score/getStuckFriendStage", r => new JsonObject
		{
			["result"] = new JsonArray(Friends(r.P).Where(f => f.StuckSince != null).Select(f => (JsonNode)new JsonObject
			{
				["customer_id"] = f.Id.ToString(), ["fb_id"] = f.FbId, ["name"] = f.Name, ["stage_id"] = CurrentStage(f).ToString(),
				["star"] = f.Stars.Values.Sum().ToString(), ["duration"] = ((int)(Now - f.StuckSince.Value).TotalSeconds).ToString(),
				["image"] = Avatar(f), ["level"] = Str(LevelInfo(f.Exp)["level"]), ["item_name"] = "heart",
			}).ToArray()),
		});

		On("game/stage/getstage", StageList);

		On("game/stage", r =>
		{
			var s = Stage(r.Int("stage_id"));
			if (s == null) return new JsonObject { ["error"] = "unknown stage" };
			// One "stage" entry a star: the score that earns it.
			var bucket = new JsonArray(Enumerable.Range(1, 3).Select(n => (JsonNode)new JsonObject
			{
				["object_name"] = "stage", ["object_value"] = (int)s["stage_id"],
				["condition"] = new JsonObject { ["star"] = n, ["type"] = "score", ["value"] = (int)s["stars"][n - 1], ["direction"] = 1, ["inclusive"] = true },
			}).ToArray());
			foreach (var a in s["achievements"].AsArray()) bucket.Add(Achievement(r.P, Str(a), "achievement"));
			return new JsonObject
			{
				["results"] = new JsonObject
				{
					["stage_info"] = new JsonObject { ["countdown"] = (int)s["countdown"], ["size"] = (int)s["size"], ["stage_id"] = (int)s["stage_id"], ["zone_id"] = (int)s["zone_id"] },
					["isUnlock"] = StageOpen(r.P, s),
					["spawn_info"] = new JsonArray(s["spawn"].AsArray().Select(n => n.DeepClone()).OrderBy(n => (int)n["turn"]).ToArray()),
					["obstacle_info"] = s["obstacle"].DeepClone(),
					["goal_criteria"] = s["goal"].DeepClone(),
					["fail_criteria"] = s["fail"].DeepClone(),
					["stage_reward"] = new JsonArray(bucket),
				},
			};
		});

		On("game/zone/unlock", r =>
		{
			var zone = List("zones").FirstOrDefault(z => (int)z["zone_id"] == r.Int("zone_id"));
			bool open = zone != null && TryUnlock(r.P, zone, pay: true);
			return new JsonObject { ["error"] = open ? "" : "conditions not met", ["result"] = new JsonObject { ["zone_id"] = r.Int("zone_id"), ["hasZone"] = open } };
		});

		On("game/tutorial/getTutorial", r => new JsonObject { ["results"] = Data["tutorials"].DeepClone() }, needsPlayer: false);

		// type_name "tile": the fruits, "monster": the animals, "": every achievement. Logged out: none unlocked.
		On("game/achievement", r => new JsonObject
		{
			["results"] = new JsonArray(List("achievements").Where(a => r["type_name"] == "" || Str(a["type"]) == r["type_name"])
				.Select(a => (JsonNode)Achievement(r.P, Str(a["achievement_id"]), null)).ToArray()),
		}, needsPlayer: false);

		// A fruit's gems, once it is unlocked and not claimed yet.
		On("game/achievement/unlock", r =>
		{
			var a = Find("achievements", "achievement_id", r["achievement_id"]);
			bool can = a != null && r.P.Achievements.Contains(r["achievement_id"]) && r.P.Claimed.Add(r["achievement_id"]);
			var bag = new JsonObject { ["gem"] = a?["gem"] == null ? 0 : (int)a["gem"] };
			return new JsonObject { ["error"] = can ? "" : "not available", ["results"] = new JsonObject { ["item"] = can ? GiveAll(r.P, bag) : new JsonArray() } };
		});

		On("game/advertise", r =>
		{
			var ads = Data["ads"].AsArray();
			return new JsonObject { ["image"] = ads.Count == 0 ? "" : Image(Str(ads[Now.DayOfYear % ads.Count])) };
		}, needsPlayer: false);

		// Bundles of this group version, for the asked language or for all languages; an entry's own "url" is given as it is.
		On("game/asset/download_bundle", r => new JsonObject
		{
			["results"] = new JsonArray(List("bundles").Where(b => b["language"] == null || Str(b["language"]) == r["language"]).Select(b => (JsonNode)new JsonObject
			{
				["url"] = b["url"] != null ? Str(b["url"]) : root + "bundles/" + Str(b["bundle_key"]) + ".unity3d?target=" + Uri.EscapeDataString(r["build_target"]) + "&resolution=" + Uri.EscapeDataString(r["resolution"])
					+ "&compression=" + Uri.EscapeDataString(r["compression"]) + "&group=" + Uri.EscapeDataString(r["group_version"]),
				["version"] = (int)b["version"] + r.Int("group_version"), ["bundle_key"] = Str(b["bundle_key"]),
			}).ToArray()),
		}, needsPlayer: false);
	}

	static int Zone(string item) => item.StartsWith("unlock_zone_") && int.TryParse(item[12..], out int z) ? z : 0;

	/// <summary>
	/// A game's end: records the score (with the level's bonus), experience, losses, stars and the
	/// stage's first-clear items and animals, and the fruits reached by the highest tile.
	/// </summary>
	JsonNode Result(Req r)
	{
		var p = r.P;
		int mode = r.Int("mode"), stage = r.Int("stage"), score = r.Int("score");
		bool weekly = r.Has("weekly"), saga = r.Has("stage"), won = r["result"] == "1";
		var previous = LevelInfo(p.Exp);
		var before = LevelRow(p.Exp);
		double current = score * (double)before["bonus"];
		p.Scores.Add((mode, stage, (int)current, Now));
		if (r.Has("result") && !won) p.Losses++;
		p.Exp += Math.Max(0, r.Int("exp"));

		var rewards = new JsonObject();
		foreach (var level in List("levels").Where(l => (int)l["level"] > (int)before["level"] && (int)l["exp"] <= p.Exp))
			rewards["level"] = new JsonObject
			{
				["level_id"] = (int)level["level"], ["title"] = Str(level["title"]), ["value"] = (int)level["level"], ["bonus"] = (double)level["bonus"],
				["object_name"] = "level", ["object_value"] = Str(level["level"]), ["attachment"] = new JsonObject { ["item"] = GiveAll(p, level["reward"]) },
			};

		var s = saga ? Stage(stage) : null;
		if (s != null && won)
		{
			int stars = Math.Max(1, s["stars"].AsArray().Count(t => (int)current >= (int)t));
			bool first = !p.Stars.ContainsKey(stage);
			p.Stars[stage] = Math.Max(stars, p.Stars.GetValueOrDefault(stage));
			var animals = new JsonArray();
			foreach (var a in s["achievements"].AsArray().Select(Str).Where(p.Achievements.Add)) animals.Add(Achievement(p, a, "achievement"));
			// The animals only when the clear unlocked some: the end screen shows the unlock popup whenever the key is there.
			var attachment = new JsonObject();
			if (animals.Count > 0) attachment["achievement"] = animals;
			rewards["stage"] = new JsonObject { ["object_name"] = "stage", ["object_value"] = stars, ["attachment"] = attachment };
			if (first && s["reward"] != null) rewards["item"] = GiveAll(p, s["reward"]);
		}
		foreach (var a in List("achievements").Where(a => Str(a["type"]) == "tile" && (int)a["number"] <= r.Int("tile"))) p.Achievements.Add(Str(a["achievement_id"]));

		return new JsonObject
		{
			["results"] = new JsonObject
			{
				["rewards"] = rewards, ["best_score"] = Best(p, mode, stage, weekly), ["current_score"] = current,
				["rank"] = FriendRank(p, mode, stage, weekly), ["level"] = LevelInfo(p.Exp), ["previous_level"] = previous,
				["statistic"] = new JsonObject { ["total_lose"] = p.Losses, ["total_play"] = p.Scores.Count },
			},
		};
	}

	/// <summary>Friends to send an item to (item_name) with their stage, stars, level and cooldown.</summary>
	JsonNode FriendStages(Req r, IEnumerable<Player> friends) => new JsonObject
	{
		["next_send"] = Cfg("send_cooldown_seconds"),
		["result"] = new JsonArray(friends.Select(f => (JsonNode)new JsonObject
		{
			["fb_id"] = f.FbId, ["name"] = f.Name, ["stage_id"] = CurrentStage(f), ["star"] = f.Stars.Values.Sum(), ["image"] = Avatar(f),
			["sec_left"] = (int)Cooldown(r.P, f.FbId, r["item_name"]), ["level"] = (int)LevelInfo(f.Exp)["level"],
		}).ToArray()),
	};

	/// <summary>An achievement as the callers read it; the player may be null (logged out).</summary>
	JsonObject Achievement(Player p, string id, string objectName)
	{
		var a = Find("achievements", "achievement_id", id);
		var o = new JsonObject
		{
			["achievement_id"] = id, ["title"] = Str(a["title"]), ["description"] = Str(a["description"]), ["image"] = Str(a["image"]),
			["hasUnlock"] = p != null && p.Achievements.Contains(id), ["getReward"] = p != null && p.Claimed.Contains(id),
			["optional"] = new JsonObject { ["number"] = Str(a["number"]), ["gem"] = Str(a["gem"]) },
		};
		if (objectName != null) { o["object_name"] = objectName; o["object_value"] = id; }
		return o;
	}

	/// <summary>The saga map: stages with stars and friends there, the daily ticket, zones with their conditions.</summary>
	JsonNode StageList(Req r)
	{
		var p = r.P;
		foreach (var z in List("zones")) TryUnlock(p, z, pay: false);
		var tickets = new JsonArray();
		if (Now >= p.NextTicket)
		{
			tickets = GiveAll(p, new JsonObject { ["ticket"] = 1 });
			p.NextTicket = Now.AddSeconds(Cfg("ticket_every_seconds"));
		}
		JsonObject Friend(Player f) => new() { ["customer_id"] = f.Id, ["fb_id"] = f.FbId, ["firstname"] = f.First, ["lastname"] = f.Last, ["image"] = Avatar(f) };
		return new JsonObject
		{
			["results"] = new JsonObject
			{
				["stages"] = new JsonArray(List("stages").Select(s => (JsonNode)new JsonObject
				{
					["stage_id"] = (int)s["stage_id"], ["zone_id"] = (int)s["zone_id"], ["description"] = Str(s["description"]),
					["star"] = p.Stars.GetValueOrDefault((int)s["stage_id"]), ["hasStage"] = p.Stars.ContainsKey((int)s["stage_id"]),
					["friends"] = new JsonArray(Friends(p).Where(f => CurrentStage(f) == (int)s["stage_id"]).Select(f => (JsonNode)Friend(f)).ToArray()),
				}).ToArray()),
				["item"] = new JsonObject { ["time_left"] = (p.NextTicket - Now).TotalSeconds, ["item"] = tickets },
				["zone"] = new JsonArray(List("zones").Select(z => (JsonNode)new JsonObject
				{
					["zone_id"] = (int)z["zone_id"], ["description"] = Str(z["description"]), ["hasZone"] = p.Zones.Contains((int)z["zone_id"]),
					["stages"] = List("stages").Count(s => (int)s["zone_id"] == (int)z["zone_id"]),
					["condition"] = new JsonArray(z["condition"].AsArray().Select(g => (JsonNode)new JsonArray(g.AsArray().Select(c => (JsonNode)Condition(p, (int)z["zone_id"], c.AsObject())).ToArray())).ToArray()),
				}).ToArray()),
			},
		};
	}
}
