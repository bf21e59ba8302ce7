/*
 * Converts between nullable DateTime values and 14-digit "yyyyMMddHHmmss" strings, parsed with the
 * invariant culture. The model classes store times as these strings, and their property setters
 * parse them back through the string overload.
 */
using System;
using System.Globalization;

namespace WD.Model {
	public class Common {
		/// <summary>
		/// Returns an empty string for null or for any year before 2010. The two flags choose the
		/// conversion: with neither set the value becomes local time, with both set it becomes
		/// universal time, and with only one set it is formatted unchanged.
		/// </summary>
		public static string GetDateTime(DateTime? dt, bool utc, bool fromLocalTime = false) {
			if (!dt.HasValue)
				return string.Empty;
			if (dt.Value.Year < 2010)
				return string.Empty;
			DateTime dtTime = dt.Value;

			if (!utc && !fromLocalTime)
				dtTime = dtTime.ToLocalTime();

			if (utc && fromLocalTime)
				dtTime = dtTime.ToUniversalTime();

			return dtTime.ToString("yyyyMMddHHmmss");
		}

		/// <summary>
		/// Returns null for blank text or text that does not match the 14-digit format exactly.
		/// </summary>
		public static DateTime? GetDateTime(string strDateTime, bool utc) {
			DateTime dt = DateTime.MinValue;
			if (String.IsNullOrWhiteSpace(strDateTime))
				return null;

			CultureInfo culture = CultureInfo.InvariantCulture;
			string format = "yyyyMMddHHmmss";
			// With utc set, the text is read as UTC and the result stays in UTC. Otherwise it is
			// read as local time.
			DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;

			if (!utc)
				styles = DateTimeStyles.AssumeLocal;

			if (!DateTime.TryParseExact(strDateTime, format, culture, styles, out dt))
				return null;
			return dt;
		}
	}
}
