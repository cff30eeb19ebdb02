// Stands in for the device locale plugin: the language of the machine's culture.
using System.Globalization;

public static class LocalizationHelper {
	public static string GetDefaultLanguageCode() {
		CultureInfo culture = CultureInfo.CurrentUICulture;
		string lang = culture.TwoLetterISOLanguageName;
		if (lang == "iv") {
			return null;
		}
		if (lang == "zh" && (culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") || culture.Name.EndsWith("MO"))) {
			return "zh_TW";
		}
		return lang;
	}
}
