using System.Globalization;
using System.Linq;

/// <summary>
/// Takes the host's UI language (a language name such as "German" or "English_USA") for the
/// texts, the descriptions and the help file.
/// </summary>
internal static class LocalizationSetup
{
	internal static void SetCulture(string language)
	{
		Localizer.Language = language;
		string name = language.Split('_')[0];
		ResourceText.SetCulture(CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => c.EnglishName == name) ?? CultureInfo.InvariantCulture);
	}

	internal static void PrepareHelp(string language)
	{
		SetCulture(language);
		Localizer.prefer_local_lang = language;
	}
}
