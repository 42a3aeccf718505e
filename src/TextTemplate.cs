using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Fills the tokens of a name template. A token whose value is missing stays in the text, so a
/// later call with other keys can still fill it.
/// </summary>
internal static class TextTemplate
{
	internal static string Fill(string text, int value, string token)
	{
		return text.Replace(token, value.ToString());
	}

	internal static string Fill(string text, Dictionary<string, object> values, string token, string key)
	{
		return Fill(text, values, token, new string[] { key });
	}

	/// <summary>
	/// Several keys fill one token with their values joined by '/', as in "40/60"; the token is
	/// replaced only when every key has a value.
	/// </summary>
	internal static string Fill(string text, Dictionary<string, object> values, string token, string[] keys)
	{
		if (!keys.All(key => values.ContainsKey(key) && values[key] != null))
		{
			return text;
		}
		return text.Replace(token, string.Join("/", keys.Select(key => values[key].ToString())));
	}
}
