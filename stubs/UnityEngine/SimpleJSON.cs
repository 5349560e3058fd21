// Stand-in for the SimpleJSON plug-in: JSON.Parse, JSONNode and JSONArray as the scripts read them;
// System.Text.Json does the parsing. A missing key gives a node that equals null.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) {
			return new JSONNode { element = JsonDocument.Parse(text).RootElement };
		}
	}

	public class JSONNode
	{
		internal JsonElement? element;

		JSONNode child(JsonElement? e) {
			return new JSONNode { element = e };
		}

		JsonValueKind kind { get { return element.HasValue ? element.Value.ValueKind : JsonValueKind.Undefined; } }

		public JSONNode this[string key] {
			get {
				JsonElement value;
				return child(kind == JsonValueKind.Object && element.Value.TryGetProperty(key, out value) ? value : (JsonElement?)null);
			}
		}

		/// <summary>
		/// A number index on an object gives a null-equal node in this stub, where SimpleJSON's
		/// JSONObject gives the value at that position.
		/// </summary>
		public JSONNode this[int index] { get { return child(index < Count ? element.Value[index] : (JsonElement?)null); } }

		public int Count { get { return kind == JsonValueKind.Array ? element.Value.GetArrayLength() : 0; } }

		public string Value {
			get {
				if (kind == JsonValueKind.Undefined || kind == JsonValueKind.Null)
					return null;
				// An object or array gives its raw JSON text here, unlike SimpleJSON, whose base
				// Value gives an empty string.
				return kind == JsonValueKind.String ? element.Value.GetString() : element.Value.GetRawText();
			}
		}

		public int AsInt {
			get {
				int value;
				return int.TryParse(Value, out value) ? value : 0;
			}
		}

		public JSONNode AsObject { get { return kind == JsonValueKind.Object ? this : null; } }

		public JSONArray AsArray { get { return kind == JsonValueKind.Array ? new JSONArray { element = element } : null; } }

		public static implicit operator string(JSONNode node) {
			return (object)node == null ? null : node.Value;
		}

		public static bool operator ==(JSONNode node, object other) {
			if (other == null)
				return (object)node == null || node.kind == JsonValueKind.Undefined || node.kind == JsonValueKind.Null;
			return ReferenceEquals(node, other);
		}

		public static bool operator !=(JSONNode node, object other) {
			return !(node == other);
		}

		public override bool Equals(object other) {
			return this == other;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public class JSONArray : JSONNode
	{
	}
}
