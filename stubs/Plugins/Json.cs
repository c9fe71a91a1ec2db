// Stand-in for the HSMiniJSON plug-in (MiniJSON): Json.Serialize and Deserialize, handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace HSMiniJSON
{
	public static class Json
	{
		// Objects come back as Dictionary<string, object>, arrays as List<object>, whole numbers as long,
		// other numbers as double; text that is not JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		// Dictionaries become objects (keys as text), other collections arrays; numbers, text, bools and null as
		// themselves; anything else as its ToString() text.
		public static string Serialize(object obj)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, obj);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object o)
		{
			if (o == null) w.WriteNullValue();
			else if (o is string s) w.WriteStringValue(s);
			else if (o is bool b) w.WriteBooleanValue(b);
			else if (o is char c) w.WriteStringValue(c.ToString());
			else if (o is IDictionary d)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry e in d)
				{
					w.WritePropertyName(e.Key.ToString());
					Write(w, e.Value);
				}
				w.WriteEndObject();
			}
			else if (o is IEnumerable list)
			{
				w.WriteStartArray();
				foreach (object item in list) Write(w, item);
				w.WriteEndArray();
			}
			else if (o is float f) w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture));
			else if (o is double dbl) w.WriteNumberValue(dbl);
			else if (o is decimal m) w.WriteNumberValue(m);
			else if (o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long) w.WriteNumberValue(System.Convert.ToInt64(o));
			else if (o is ulong u) w.WriteNumberValue(u);
			else w.WriteStringValue(o.ToString());
		}
	}
}
