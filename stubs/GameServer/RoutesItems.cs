// Stand-in for the game server: items, hearts, gem conversions, products and orders.
using System.Text.Json.Nodes;

namespace GameServer;

public partial class Server
{
	void ItemRoutes()
	{
		// item_name omitted: every item.
		On("game/item/getItem", r => new JsonObject
		{
			["results"] = new JsonArray(List("items").Where(i => !r.Has("item_name") || Str(i["name"]) == r["item_name"]).Select(i => (JsonNode)new JsonObject
			{
				["name"] = Str(i["name"]), ["description"] = Str(i["description"]), ["amount"] = Amount(r.P, Str(i["name"])), ["type"] = (int)i["type"],
			}).ToArray()),
		});

		On("game/item/getItemStorage", r => new JsonObject
		{
			["results"] = new JsonArray(new JsonObject { ["name"] = r["item_name"] == "" ? "heart" : r["item_name"], ["max_auto_increment"] = Cfg("heart_storage") }),
		});

		On("game/item/renew", r => new JsonObject
		{
			["results"] = new JsonArray(new JsonObject
			{
				["item"] = new JsonObject { ["name"] = "heart", ["amount"] = r.P.Item("heart") }, ["time_left"] = HeartTimeLeft(r.P),
			}),
		});

		On("game/item/getItemConversion", r => new JsonObject
		{
			["results"] = new JsonArray(List("items").Where(i => (int)i["price"] > 0).Select(i => (JsonNode)new JsonObject { ["name"] = Str(i["name"]), ["price"] = (int)i["price"] }).ToArray()),
		});

		On("game/item/convertItem", r =>
		{
			var item = Find("items", "name", r["to_item_name"]);
			string from = r["from_item_name"] == "" ? "gem" : r["from_item_name"];
			if (item == null || (int)item["price"] <= 0 || from != "gem") return new JsonObject { ["error"] = "cannot convert" };
			if (!CanTake(r.P, from, (int)item["price"])) return new JsonObject { ["error"] = "not enough gem" };
			Take(r.P, from, (int)item["price"]);
			Give(r.P, Str(item["name"]), item["convert_amount"] == null ? 1 : (int)item["convert_amount"]);
			return new JsonObject { ["error"] = "", ["result"] = Amounts(r.P, from, Str(item["name"])) };
		});

		On("game/item/addItem", r =>
		{
			if (Find("items", "name", r["item_name"]) == null || r.Int("amount") <= 0) return new JsonObject { ["error"] = "cannot add" };
			Give(r.P, r["item_name"], r.Int("amount"));
			return new JsonObject { ["error"] = "", ["result"] = Amounts(r.P, r["item_name"]) };
		});

		// A form with item_name, or a JSON body {"items":[{"item_name":..,"amount":..}]} used all or nothing.
		On("game/item/useItem", r =>
		{
			var wanted = r.Body?["items"] is JsonArray list
				? list.Select(e => (Str(e["item_name"]), (int)e["amount"])).ToList()
				: new List<(string, int)> { (r["item_name"], 1) };
			var missing = wanted.Where(w => !CanTake(r.P, w.Item1, w.Item2)).Select(w => w.Item1).ToList();
			if (missing.Count == 0) foreach (var w in wanted) Take(r.P, w.Item1, w.Item2);
			string name = wanted.Count > 0 ? wanted[0].Item1 : "";
			return new JsonObject
			{
				["error"] = missing.Count == 0 ? "" : "not enough " + string.Join(",", missing),
				["result"] = new JsonObject { ["name"] = name, ["amount"] = Amount(r.P, name) },
			};
		});

		// Class A, B and C boosters ("class"; getItem's "type" 4 marks the class A ones), most used first; the most used of each class is "popular" (1), the rest "recommend" (2).
		On("game/item/popular", r =>
		{
			var rows = new JsonArray();
			foreach (var (cls, count) in new[] { (1, 3), (2, 1), (3, 1) })
			{
				var top = List("items").Where(i => (int?)i["class"] == cls).OrderByDescending(i => used.GetValueOrDefault(Str(i["name"]))).Take(count).ToList();
				foreach (var i in top)
					rows.Add(new JsonObject
					{
						["item_id"] = Str(i["item_id"]), ["name"] = Str(i["name"]), ["item_type"] = cls,
						["type"] = i == top[0] && used.GetValueOrDefault(Str(i["name"])) > 0 ? 1 : 2,
					});
			}
			return new JsonObject { ["result"] = rows };
		});

		On("game/product", r => new JsonObject
		{
			["results"] = new JsonArray(List("products").Select(p => (JsonNode)new JsonObject
			{
				["product_id"] = Str(p["product_id"]), ["name"] = Str(p["name"]), ["model"] = Str(p["model"]), ["price"] = (double)p["price"],
				["local_price"] = "$" + ((double)p["price"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
				["items"] = new JsonArray(p["items"].AsObject().Select(kv => (JsonNode)Reward(kv.Key, (int)kv.Value)).ToArray()),
			}).ToArray()),
		}, needsPlayer: false);

		On("game/order/checkout", r =>
		{
			if (Find("products", "model", r["model"]) == null) return new JsonObject { ["error"] = "unknown model" };
			var o = new Order { Id = Orders.Count + 1, RequestId = Guid.NewGuid().ToString("N"), Model = r["model"], P = r.P };
			Orders.Add(o);
			return new JsonObject { ["error"] = "", ["order"] = OrderJson(o) };
		});

		// The store's report: {"request_id":..,"source":..,"data":{"orderId":..,"purchaseState":..}}.
		// Only a purchase reported as made (Google's state 0 / PURCHASED) adds the product's items, once.
		On("game/order/callback", r =>
		{
			var o = Orders.FirstOrDefault(x => x.RequestId == r["request_id"] && x.P == r.P);
			if (o == null) return new JsonObject { ["error"] = "unknown order" };
			string state = Str(r.Body?["data"]?["purchaseState"]);
			bool paid = state == "0" || state.Equals("PURCHASED", StringComparison.OrdinalIgnoreCase);
			var items = new JsonArray();
			if (o.Status == 1)
			{
				o.Status = paid ? 2 : 3;
				if (paid) items = GiveAll(r.P, Find("products", "model", o.Model)["items"]);
			}
			return new JsonObject { ["error"] = o.Status == 2 ? "" : "not paid", ["order"] = OrderJson(o), ["item"] = items };
		});
	}

	JsonArray Amounts(Player p, params string[] names) =>
		new(names.Select(n => (JsonNode)new JsonObject { ["name"] = n, ["amount"] = Amount(p, n) }).ToArray());

	static JsonObject OrderJson(Order o) => new() { ["order_id"] = o.Id, ["request_id"] = o.RequestId, ["model"] = o.Model, ["status"] = o.Status };
}
