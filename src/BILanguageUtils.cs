using System.Collections.Generic;

/// <summary>
/// Language names, as the device gives them, and their two-letter codes.
/// </summary>
public static class BILanguageUtils
{
	static readonly Dictionary<string, string> s_languageAB = new Dictionary<string, string>
	{
		{ "Afrikaans", "af" }, { "Arabic", "ar" }, { "Basque", "eu" }, { "Belarusian", "be" }, { "Bulgarian", "bg" },
		{ "Catalan", "ca" }, { "Chinese", "zh" }, { "ChineseSimplified", "zh" }, { "ChineseTraditional", "zh" },
		{ "Czech", "cs" }, { "Danish", "da" }, { "Dutch", "nl" }, { "English", "en" }, { "Estonian", "et" },
		{ "Faroese", "fo" }, { "Finnish", "fi" }, { "French", "fr" }, { "German", "de" }, { "Greek", "el" },
		{ "Hebrew", "he" }, { "Hungarian", "hu" }, { "Icelandic", "is" }, { "Indonesian", "id" }, { "Italian", "it" },
		{ "Japanese", "ja" }, { "Korean", "ko" }, { "Latvian", "lv" }, { "Lithuanian", "lt" }, { "Norwegian", "no" },
		{ "Polish", "pl" }, { "Portuguese", "pt" }, { "Romanian", "ro" }, { "Russian", "ru" }, { "SerboCroatian", "sh" },
		{ "Slovak", "sk" }, { "Slovenian", "sl" }, { "Spanish", "es" }, { "Swedish", "sv" }, { "Thai", "th" },
		{ "Turkish", "tr" }, { "Ukrainian", "uk" }, { "Vietnamese", "vi" },
	};

	/// <summary>
	/// The two-letter code of a language name, for example "English" gives "en"; an unknown name
	/// gives an empty string.
	/// </summary>
	public static string getLanguageAB(string language)
	{
		string code;
		return s_languageAB.TryGetValue(language, out code) ? code : string.Empty;
	}

	/// <summary>The two-letter code of a language name, as the server's rank lists take it.</summary>
	public static string getLanguageCode(string language)
	{
		return getLanguageAB(language);
	}

	/// <summary>
	/// The country of a locale the server gives, lower case, as the country sprites are named:
	/// "en_US" gives "us"; a locale without a country gives itself.
	/// </summary>
	public static string getLanguageCodeByBack(string locale)
	{
		string[] parts = locale.Split('_');
		return parts[parts.Length - 1].ToLower();
	}
}
