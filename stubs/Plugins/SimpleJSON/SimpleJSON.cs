// Stand-in for SimpleJSON (the small JSON node library): JSONNode, JSONClass, JSONArray, JSONData
// and JSON.Parse. A missing key gives a node that equals null and that, when a value is set through
// it, creates the path in its parents. Files are JSON text. Only what the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string key] { get => null; set { } }
		public virtual JSONNode this[int index] { get => null; set { } }
		public virtual string Value => "";
		public virtual int Count => 0;
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		internal virtual void Add(string key, JSONNode item) { }
		// A number or true/false, written without quotes.
		internal virtual void SetLiteral(string text) { }

		public virtual JSONNode Remove(string key) => null;

		public int AsInt {
			get => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
			set => SetLiteral(value.ToString(CultureInfo.InvariantCulture));
		}

		public bool AsBool {
			get => bool.TryParse(Value, out bool v) ? v : !string.IsNullOrEmpty(Value);
			set => SetLiteral(value ? "true" : "false");
		}

		public JSONArray AsArray => this as JSONArray;

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal virtual void Write(StringBuilder sb) { }

		public static implicit operator JSONNode(string s) => new JSONData(s);

		// A missing key's node is equal to null.
		public static bool operator ==(JSONNode a, object b) => (b is null && a is JSONLazyCreator) || ReferenceEquals(a, b);
		public static bool operator !=(JSONNode a, object b) => !(a == b);
		public override bool Equals(object obj) => ReferenceEquals(this, obj);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Writes the node as JSON text through ToString, after creating the folder that the path
		/// lies in. SimpleJSON's own SaveToFile writes its binary form through a BinaryWriter, and
		/// its LoadFromFile reads that binary form back. The LoadFromFile below reads only text, so
		/// files from the two cannot be swapped.
		/// </summary>
		public void SaveToFile(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path, ToString());
		}

		public static JSONNode LoadFromFile(string path) => JSON.Parse(File.ReadAllText(path));

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s) {
				switch (c) {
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
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string key) => items.FindIndex(kv => kv.Key == key);

		public override JSONNode this[string key] {
			get { int i = IndexOf(key); return i >= 0 ? items[i].Value : new JSONLazyCreator(this, key); }
			set => Add(key, value);
		}

		public override JSONNode this[int index] {
			get => index >= 0 && index < items.Count ? items[index].Value : new JSONLazyCreator(this, null);
			set {
				if (index >= 0 && index < items.Count) items[index] = new KeyValuePair<string, JSONNode>(items[index].Key, value);
				else Add(null, value);
			}
		}

		public override int Count => items.Count;

		public override IEnumerable<JSONNode> Childs {
			get { foreach (var kv in items) yield return kv.Value; }
		}

		public IEnumerable<KeyValuePair<string, JSONNode>> GetChilds() => items;

		internal override void Add(string key, JSONNode item)
		{
			// A null key becomes the current count as text, so adding to a two-item object uses
			// the key "2". If that key is already present, the existing entry is replaced and
			// nothing is added. SimpleJSON instead stores an item with a null or empty key under a
			// new Guid.
			key ??= items.Count.ToString(CultureInfo.InvariantCulture);
			int i = IndexOf(key);
			if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, item);
			else items.Add(new KeyValuePair<string, JSONNode>(key, item));
		}

		public override JSONNode Remove(string key)
		{
			int i = IndexOf(key);
			if (i < 0) return null;
			JSONNode removed = items[i].Value;
			items.RemoveAt(i);
			return removed;
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < items.Count; i++) {
				if (i > 0) sb.Append(',');
				WriteString(sb, items[i].Key);
				sb.Append(':');
				Write(sb, items[i].Value);
			}
			sb.Append('}');
		}

		internal static void Write(StringBuilder sb, JSONNode node)
		{
			if (node is null) sb.Append("null");
			else node.Write(sb);
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[string key] { get => new JSONLazyCreator(this, null); set => Add(null, value); }

		public override JSONNode this[int index] {
			get => index >= 0 && index < list.Count ? list[index] : new JSONLazyCreator(this, null);
			set {
				if (index >= 0 && index < list.Count) list[index] = value;
				else list.Add(value);
			}
		}

		public override int Count => list.Count;
		public override IEnumerable<JSONNode> Childs => list;
		public IEnumerator<JSONNode> GetEnumerator() => list.GetEnumerator();

		internal override void Add(string key, JSONNode item) => list.Add(item);

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0) sb.Append(',');
				JSONClass.Write(sb, list[i]);
			}
			sb.Append(']');
		}
	}

	public class JSONData : JSONNode
	{
		string value;
		bool literal;

		public JSONData(string value) { this.value = value ?? ""; }
		internal JSONData(string text, bool literal) { value = text; this.literal = literal; }

		public override string Value => value;

		internal override void SetLiteral(string text) { value = text; literal = true; }

		internal override void Write(StringBuilder sb)
		{
			if (literal) sb.Append(value);
			else WriteString(sb, value);
		}
	}

	// The node a missing key or index gives: equal to null, empty, and put into its parent (which
	// may itself be missing) once something is set through it.
	class JSONLazyCreator : JSONNode
	{
		JSONNode parent;
		readonly string key;

		public JSONLazyCreator(JSONNode parent, string key) { this.parent = parent; this.key = key; }

		void Set(JSONNode node)
		{
			if (parent is null) return;
			parent.Add(key, node);
			parent = null;
		}

		public override JSONNode this[string childKey] {
			get => new JSONLazyCreator(this, childKey);
			set { var c = new JSONClass(); c.Add(childKey, value); Set(c); }
		}

		public override JSONNode this[int index] {
			get => new JSONLazyCreator(this, null);
			set { var a = new JSONArray(); a.Add(null, value); Set(a); }
		}

		internal override void Add(string childKey, JSONNode item)
		{
			JSONNode container = childKey == null ? new JSONArray() : new JSONClass();
			container.Add(childKey, item);
			Set(container);
		}

		internal override void SetLiteral(string text) => Set(new JSONData(text, true));

		public override bool Equals(object obj) => obj is null || ReferenceEquals(this, obj);
		public override int GetHashCode() => base.GetHashCode();
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			int pos = 0;
			JSONNode node = ParseValue(text, ref pos);
			SkipSpace(text, ref pos);
			if (pos < text.Length) throw new FormatException("JSON Parse: unexpected text at " + pos);
			return node;
		}

		static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
		}

		static JSONNode ParseValue(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length) throw new FormatException("JSON Parse: unexpected end");
			switch (s[pos]) {
			case '{': {
				var obj = new JSONClass();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
				while (true) {
					SkipSpace(s, ref pos);
					string key = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					obj.Add(key, ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					Expect(s, ref pos, '}');
					return obj;
				}
			}
			case '[': {
				var arr = new JSONArray();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
				while (true) {
					arr.Add(null, ParseValue(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					Expect(s, ref pos, ']');
					return arr;
				}
			}
			case '"':
				return new JSONData(ParseString(s, ref pos));
			default: {
				// numbers, true, false, null: kept as their text
				int start = pos;
				while (pos < s.Length && ",:]} \t\r\n".IndexOf(s[pos]) < 0) pos++;
				if (pos == start) throw new FormatException("JSON Parse: unexpected '" + s[pos] + "' at " + pos);
				return new JSONData(s.Substring(start, pos - start), true);
			}
			}
		}

		static void Expect(string s, ref int pos, char c)
		{
			if (pos >= s.Length || s[pos] != c) throw new FormatException("JSON Parse: expected '" + c + "' at " + pos);
			pos++;
		}

		static string ParseString(string s, ref int pos)
		{
			Expect(s, ref pos, '"');
			var sb = new StringBuilder();
			while (true) {
				if (pos >= s.Length) throw new FormatException("JSON Parse: unterminated string");
				char c = s[pos++];
				if (c == '"') return sb.ToString();
				if (c != '\\') { sb.Append(c); continue; }
				if (pos >= s.Length) throw new FormatException("JSON Parse: unterminated string");
				char e = s[pos++];
				switch (e) {
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					if (pos + 4 > s.Length) throw new FormatException("JSON Parse: bad \\u escape");
					sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				default: sb.Append(e); break; // \" \\ \/
				}
			}
		}
	}
}
