using System.Collections;
using System.Resources;

/// <summary>
/// Translates the add-in's texts into the host's language through the ResourceText tables; a
/// text with no entry stays as it is.
/// </summary>
internal static class Localizer
{
	/// <summary>
	/// The host's language, set by LocalizationSetup: the language of the templates and the
	/// preferred group of descriptions.
	/// </summary>
	internal static string Language = string.Empty;

	/// <summary>
	/// Language part of the help file name, set by LocalizationSetup.PrepareHelp.
	/// </summary>
	internal static string prefer_local_lang = string.Empty;

	internal static string Translate(string key, string group = null)
	{
		if (string.IsNullOrEmpty(key))
		{
			return key;
		}
		return ResourceText.ResourceManager().GetString(key, ResourceText.GetCulture()) ?? key;
	}

	/// <summary>
	/// The key whose translation is the given text, or the text itself.
	/// </summary>
	internal static string FindKey(string text)
	{
		ResourceSet set = ResourceText.ResourceManager().GetResourceSet(ResourceText.GetCulture() ?? System.Globalization.CultureInfo.CurrentUICulture, true, true);
		foreach (DictionaryEntry entry in set)
		{
			if (Equals(entry.Value, text))
			{
				return (string)entry.Key;
			}
		}
		return text;
	}
}
