// Stand-in for the game's own web server: a small HTTP server on 127.0.0.1 that answers every
// route the game posts ("index.php?route=game/..."), the Facebook Graph calls the Facebook
// stand-in forwards ("route=graph&path=..."), and the image and bundle URLs it hands out.
// State per player is kept in memory (State.cs); stages, items and friends come from data.json.
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace GameServer;

/// <summary>One request: the route, its fields (query, form or JSON body) and the caller.</summary>
public class Req
{
	public string Route = "";
	public NameValueCollection Fields = new();
	public JsonObject Body;
	public Player P;

	public string this[string key] => Fields[key] ?? "";
	public bool Has(string key) => Fields[key] != null;
	public int Int(string key, int fallback = 0) => int.TryParse(this[key], out int v) ? v : fallback;
}

public partial class Server
{
	HttpListener listener;
	Thread loop;
	TimeSpan offset;
	string root;
	readonly Dictionary<string, Func<Req, JsonNode>> routes = new();
	static readonly System.Text.Json.JsonSerializerOptions Plain = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>The server's clock; tests may move it forward (hearts refill, tickets, cooldowns).</summary>
	public DateTime Now { get => DateTime.UtcNow + offset; set => offset = value - DateTime.UtcNow; }

	public Server()
	{
		Data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();
		AddFriends();
		PlayerRoutes();
		ItemRoutes();
		GameRoutes();
	}

	/// <summary>Binds 127.0.0.1 on a free port; returns the base URL that "route=game/..." is appended to.</summary>
	public string Start()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		root = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(root);
		listener.Start();
		loop = new Thread(Serve) { IsBackground = true };
		loop.Start();
		return root + "index.php?";
	}

	public void Stop()
	{
		listener?.Close();
		listener = null;
	}

	void Serve()
	{
		while (listener != null && listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			try { Handle(ctx); }
			catch (Exception e) { Reply(ctx, 500, Encoding.UTF8.GetBytes(new JsonObject { ["error"] = e.Message }.ToJsonString()), "application/json"); }
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		if (path.StartsWith("/images/")) { Reply(ctx, 200, Png(path), "image/png"); return; }
		if (path.StartsWith("/bundles/"))
		{
			var bundle = new JsonObject { ["bundle_key"] = Path.GetFileNameWithoutExtension(path), ["query"] = ctx.Request.Url.Query };
			Reply(ctx, 200, Encoding.UTF8.GetBytes(bundle.ToJsonString()), "application/octet-stream");
			return;
		}
		var r = Parse(ctx.Request);
		JsonNode reply;
		int status = 200;
		lock (this)
		{
			if (routes.TryGetValue(r.Route, out var handler)) reply = handler(r);
			else { status = 404; reply = new JsonObject { ["error"] = "unknown route " + r.Route }; }
		}
		Reply(ctx, status, Encoding.UTF8.GetBytes(reply.ToJsonString(Plain)), "application/json");
	}

	static Req Parse(HttpListenerRequest request)
	{
		var r = new Req { Fields = HttpUtility.ParseQueryString(request.Url.Query) };
		string body;
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
		if (body.TrimStart().StartsWith("{"))
		{
			r.Body = JsonNode.Parse(body).AsObject();
			foreach (var kv in r.Body)
				if (kv.Value is JsonValue v) r.Fields.Add(kv.Key, v.TryGetValue(out string s) ? s : v.ToJsonString());
		}
		else r.Fields.Add(HttpUtility.ParseQueryString(body));
		r.Route = r["route"];
		return r;
	}

	static void Reply(HttpListenerContext ctx, int status, byte[] bytes, string type)
	{
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes);
		ctx.Response.Close();
	}

	/// <summary>Adds a route for a known player: others get {"error":"not_logged_in"}.</summary>
	void On(string route, Func<Req, JsonNode> handler, bool needsPlayer = true)
	{
		routes[route] = r =>
		{
			r.P = Who(r);
			if (needsPlayer && r.P == null) return new JsonObject { ["error"] = "not_logged_in" };
			if (r.P != null) Refill(r.P);
			return handler(r);
		};
	}

	/// <summary>URL of an image the server serves (avatars, ads, staged photos).</summary>
	public string Image(string name) => root + "images/" + Uri.EscapeDataString(name) + ".png";

	/// <summary>A 1x1 PNG whose colour comes from the image name.</summary>
	static byte[] Png(string name)
	{
		int h = name.Aggregate(17, (a, c) => a * 31 + c);
		byte[] raw = { 0, (byte)h, (byte)(h >> 8), (byte)(h >> 16) };
		byte[] idat;
		using (var ms = new MemoryStream())
		{
			using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Fastest)) z.Write(raw);
			idat = ms.ToArray();
		}
		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
		Chunk(png, "IDAT", idat);
		Chunk(png, "IEND", Array.Empty<byte>());
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte b in body)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
		}
		void Be(uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		Be((uint)data.Length);
		s.Write(body);
		Be(~crc);
	}
}
