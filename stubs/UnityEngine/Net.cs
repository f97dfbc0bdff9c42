// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over HttpClient.
// The request completes synchronously when the WWW is made; a failure sets error, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		/// <summary>
		/// Unity sends binary data as a multipart file part; this stub Base64-encodes the bytes
		/// into an ordinary URL-encoded field and drops the file name.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddField(fieldName, Convert.ToBase64String(contents ?? new byte[0])); }
		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in fields) sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		byte[] data;
		AssetBundle bundle;
		public string url { get; private set; }
		public string error { get; private set; }
		public float progress { get { return 1f; } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) { data = File.ReadAllBytes(new Uri(url).LocalPath); return; }
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
						if (h.Key != "Content-Type" && !req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var resp = client.Send(req))
				using (var ms = new MemoryStream())
				{
					resp.Content.ReadAsStream().CopyTo(ms);
					data = ms.ToArray();
					foreach (var h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					foreach (var h in resp.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e is System.Threading.Tasks.TaskCanceledException ? "Request timeout" : e.Message; }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
		public Texture2D texture
		{
			get { var t = new Texture2D(1, 1) { name = Path.GetFileName(url) }; t.LoadImage(data); return t; }
		}
		public AssetBundle assetBundle
		{
			get { if (error == null && bundle == null) bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath) }; return bundle; }
		}
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}
