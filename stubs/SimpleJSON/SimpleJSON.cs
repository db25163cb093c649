// Replacement for SimpleJSON (JSON.Parse, JSONNode, JSONArray): parses for real, handing on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (var document = JsonDocument.Parse(aJSON))
				return new JSONNode(document.RootElement.Clone());
		}
	}

	public class JSONNode
	{
		internal readonly JsonElement element;

		internal JSONNode(JsonElement element) { this.element = element; }

		/// <summary>The member of that name; a missing one reads as empty, as in SimpleJSON.</summary>
		public JSONNode this[string aKey]
		{
			get
			{
				return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out var member) ? new JSONNode(member) : new JSONNode(default(JsonElement));
			}
		}

		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.String: return element.GetString();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False: return element.GetRawText();
					default: return string.Empty;
				}
			}
		}

		public int AsInt { get { return double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? (int)d : 0; } }

		public JSONArray AsArray { get { return element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : null; } }

		public static implicit operator string(JSONNode d) { return d?.Value; }
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		internal JSONArray(JsonElement element) : base(element) { }

		public IEnumerator<JSONNode> GetEnumerator()
		{
			foreach (var item in element.EnumerateArray())
				yield return new JSONNode(item);
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
