using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Small JSON writer and reader for the save data: one flat object of numbers under plain keys.
/// Decoding gives the object as a Hashtable and every number as double, and returns null when the
/// text is not such an object.
/// </summary>
public static class JSON
{
	public static string JsonEncode(object json)
	{
		StringBuilder sb = new StringBuilder("{");
		foreach (DictionaryEntry e in (IDictionary)json)
		{
			if (sb.Length > 1)
				sb.Append(',');
			sb.Append('"').Append(e.Key).Append("\":");
			sb.Append(System.Convert.ToString(e.Value, CultureInfo.InvariantCulture));
		}
		return sb.Append('}').ToString();
	}

	public static object JsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			int i = 0;
			Hashtable table = new Hashtable();
			Expect(json, ref i, '{');
			if (!Accept(json, ref i, '}'))
			{
				do
				{
					Expect(json, ref i, '"');
					int start = i;
					i = json.IndexOf('"', i);
					if (i < 0)
						return null;
					string key = json.Substring(start, i++ - start);
					Expect(json, ref i, ':');
					Skip(json, ref i);
					start = i;
					while (i < json.Length && "+-0123456789.eE".IndexOf(json[i]) >= 0)
						i++;
					table[key] = double.Parse(json.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
				} while (Accept(json, ref i, ','));
				Expect(json, ref i, '}');
			}
			Skip(json, ref i);
			return i == json.Length ? table : null;
		}
		catch (System.FormatException)
		{
			return null;
		}
	}

	static void Skip(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
			i++;
	}

	static bool Accept(string s, ref int i, char c)
	{
		Skip(s, ref i);
		if (i >= s.Length || s[i] != c)
			return false;
		i++;
		return true;
	}

	static void Expect(string s, ref int i, char c)
	{
		if (!Accept(s, ref i, c))
			throw new System.FormatException();
	}
}
