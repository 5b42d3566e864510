using System.Globalization;

/// <summary>
/// Language names as analytics records carry them.
/// </summary>
public static partial class BILanguageUtils
{
	/// <summary>The two-letter code of a language's English name ("English" gives "en"); "en" for an unknown one.</summary>
	public static string getLanguageAB(string language)
	{
		foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
			if (c.EnglishName == language) return c.TwoLetterISOLanguageName;
		return "en";
	}
}
