using System;
using System.Globalization;
using System.Text.RegularExpressions;

public class TextUtils {
	private static string DATE_FORMAT = "dd.MM.yyyy";

	public static bool IsValidEmail(string email) {
		return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}

	private static bool parse(string text, out DateTime date) {
		return DateTime.TryParseExact(text, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
	}

	// the date of a dd.MM.yyyy text, today when it is no date
	public static DateTime getBirthdateObject(string text) {
		DateTime date;
		return parse(text, out date) ? date : DateTime.Now;
	}

	// a dd.MM.yyyy text as it goes to the server, empty when it is no date
	public static string getBirthdateFormat(string text) {
		DateTime date;
		return parse(text, out date) ? date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture) : string.Empty;
	}

	// milliseconds since 1970 as the server counts them
	public static string getBirthdateFormat(long milliseconds) {
		return new DateTime(1970, 1, 1).AddMilliseconds(milliseconds).ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
	}
}
