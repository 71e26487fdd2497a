using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Small JSON writer and reader for the save data. Decoding gives objects as Hashtable, arrays as
/// ArrayList and every number as double, and returns null when the text is not valid JSON.
/// </summary>
public static class JSON
{
	public static string JsonEncode(object json)
	{
		StringBuilder sb = new StringBuilder();
		Write(json, sb);
		return sb.ToString();
	}

	public static object JsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			int i = 0;
			object value = Parse(json, ref i);
			Skip(json, ref i);
			return i == json.Length ? value : null;
		}
		catch (System.FormatException)
		{
			return null;
		}
	}

	static void Write(object value, StringBuilder sb)
	{
		if (value == null)
			sb.Append("null");
		else if (value is string || value is char)
			WriteString(value.ToString(), sb);
		else if (value is bool)
			sb.Append((bool)value ? "true" : "false");
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry e in (IDictionary)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(e.Key.ToString(), sb);
				sb.Append(':');
				Write(e.Value, sb);
			}
			sb.Append('}');
		}
		else if (value is IEnumerable)
		{
			sb.Append('[');
			bool first = true;
			foreach (object o in (IEnumerable)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				Write(o, sb);
			}
			sb.Append(']');
		}
		else
			sb.Append(System.Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
	}

	static void WriteString(string s, StringBuilder sb)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			int k = "\"\\\b\f\n\r\t".IndexOf(c);
			if (k >= 0)
				sb.Append('\\').Append("\"\\bfnrt"[k]);
			else if (c < ' ')
				sb.Append("\\u").Append(((int)c).ToString("x4"));
			else
				sb.Append(c);
		}
		sb.Append('"');
	}

	static object Parse(string s, ref int i)
	{
		Skip(s, ref i);
		char c = At(s, i);
		if (c == '{' || c == '[')
		{
			char close = c == '{' ? '}' : ']';
			Hashtable table = new Hashtable();
			ArrayList list = new ArrayList();
			i++;
			Skip(s, ref i);
			if (!Accept(s, ref i, close))
			{
				do
				{
					if (c == '{')
					{
						Skip(s, ref i);
						if (At(s, i) != '"')
							throw new System.FormatException();
						string key = ParseString(s, ref i);
						Skip(s, ref i);
						Expect(s, ref i, ':');
						table[key] = Parse(s, ref i);
					}
					else
						list.Add(Parse(s, ref i));
					Skip(s, ref i);
				} while (Accept(s, ref i, ','));
				Expect(s, ref i, close);
			}
			return c == '{' ? (object)table : list;
		}
		if (c == '"')
			return ParseString(s, ref i);
		if (Word(s, ref i, "true"))
			return true;
		if (Word(s, ref i, "false"))
			return false;
		if (Word(s, ref i, "null"))
			return null;
		int start = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
			i++;
		return double.Parse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static string ParseString(string s, ref int i)
	{
		StringBuilder sb = new StringBuilder();
		i++;
		for (char c = At(s, i++); c != '"'; c = At(s, i++))
		{
			if (c < ' ')
				throw new System.FormatException();
			if (c == '\\')
			{
				c = At(s, i++);
				int k = "\"\\/bfnrt".IndexOf(c);
				if (c == 'u' && i + 4 <= s.Length)
				{
					c = (char)int.Parse(s.Substring(i, 4), NumberStyles.AllowHexSpecifier);
					i += 4;
				}
				else if (k >= 0)
					c = "\"\\/\b\f\n\r\t"[k];
				else
					throw new System.FormatException();
			}
			sb.Append(c);
		}
		return sb.ToString();
	}

	static char At(string s, int i)
	{
		return i < s.Length ? s[i] : '\0';
	}

	static void Skip(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
			i++;
	}

	static bool Accept(string s, ref int i, char c)
	{
		if (At(s, i) != c)
			return false;
		i++;
		return true;
	}

	static void Expect(string s, ref int i, char c)
	{
		if (!Accept(s, ref i, c))
			throw new System.FormatException();
	}

	static bool Word(string s, ref int i, string word)
	{
		if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
			return false;
		i += word.Length;
		return true;
	}
}
