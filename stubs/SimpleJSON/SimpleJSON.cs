// Stand-in for the SimpleJSON library (namespace SimpleJSON): a JSON tree with parse (System.Text.Json) and write.
// A missing key or index reads as a placeholder node that equals null, whose Value is "" and AsInt 0.
// Every value is kept as text, as the library does; numbers, true, false and null are written back bare.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>Parses a JSON text; blank text gives null, malformed text throws.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
				return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass c = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
					return c;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement i in e.EnumerateArray()) a.Add(From(i));
					return a;
				case JsonValueKind.String:
					return new JSONData(e.GetString());
				default:
					return new JSONData(e.GetRawText(), true);
			}
		}
	}

	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { } }
		public virtual string Value { get { return string.Empty; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(string aKey, JSONNode aItem) { }
		public void Add(JSONNode aItem) { Add(null, aItem); }
		public virtual IEnumerator<JSONNode> GetEnumerator() { yield break; }

		public virtual int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				return (int)AsDouble;
			}
		}
		public virtual float AsFloat { get { return (float)AsDouble; } }
		public virtual double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
			}
		}
		public virtual bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b)) return b;
				double d;
				// A numeric text reads as true unless it is zero, so "0" gives false; SimpleJSON
				// has no such step and reads any non-empty text other than true or false as true.
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0;
				return !string.IsNullOrEmpty(Value);
			}
		}
		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		internal virtual bool IsMissing { get { return false; } }
		internal virtual void Write(StringBuilder sb) { }
		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return IsNull(d) ? null : d.Value; }

		static bool IsNull(object o) { return ReferenceEquals(o, null) || (o is JSONNode && ((JSONNode)o).IsMissing); }

		/// <summary>A missing node equals null; a value node equals a string with the same text.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			// A value node equals a string, or another value node, when their texts match;
			// SimpleJSON compares such nodes by reference, so there node == "text" is false even
			// when the text matches.
			return a.Equals(b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			if (IsMissing) return IsNull(obj);
			if (this is JSONData && obj is string) return Value == (string)obj;
			if (this is JSONData && obj is JSONData) return Value == ((JSONData)obj).Value;
			return false;
		}
		public override int GetHashCode() { return this is JSONData ? Value.GetHashCode() : base.GetHashCode(); }

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode n; return aKey != null && items.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items.GetAt(aIndex).Value : new JSONLazyCreator(this, null); }
			set { if (aIndex >= 0 && aIndex < items.Count) items.SetAt(aIndex, value); }
		}
		public override int Count { get { return items.Count; } }
		public override void Add(string aKey, JSONNode aItem)
		{
			items[aKey ?? System.Guid.NewGuid().ToString()] = aItem ?? new JSONData("null", true);
		}
		public override IEnumerator<JSONNode> GetEnumerator() { foreach (KeyValuePair<string, JSONNode> p in items) yield return p.Value; }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> p in items)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, p.Key);
				sb.Append(':');
				p.Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONLazyCreator(this, null); }
			set { if (aIndex >= 0 && aIndex < items.Count) items[aIndex] = value; else Add(value); }
		}
		public override int Count { get { return items.Count; } }
		public override void Add(string aKey, JSONNode aItem) { items.Add(aItem ?? new JSONData("null", true)); }
		public override IEnumerator<JSONNode> GetEnumerator() { return items.GetEnumerator(); }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	public class JSONData : JSONNode
	{
		string data;
		readonly bool bare;

		public JSONData(string aData) { data = aData ?? string.Empty; }
		internal JSONData(string aData, bool aBare) { data = aData; bare = aBare; }

		public override string Value { get { return data; } set { data = value ?? string.Empty; } }
		internal override void Write(StringBuilder sb) { if (bare) sb.Append(data); else WriteString(sb, data); }
	}

	/// <summary>What a missing key or index reads as: equal to null, empty; assigning into it adds it to its parent.</summary>
	internal class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;

		public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

		internal override bool IsMissing { get { return true; } }
		void Set(JSONNode aValue) { if (key == null) parent.Add(aValue); else parent.Add(key, aValue); }

		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { JSONClass c = new JSONClass(); c.Add(aKey, value); Set(c); } }
		public override JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { JSONArray a = new JSONArray(); a.Add(value); Set(a); } }
		public override void Add(string aKey, JSONNode aItem)
		{
			JSONNode n = aKey == null ? (JSONNode)new JSONArray() : new JSONClass();
			n.Add(aKey, aItem);
			Set(n);
		}
	}
}
