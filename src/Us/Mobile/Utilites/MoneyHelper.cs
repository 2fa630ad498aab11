using System;
using System.Globalization;

namespace Us.Mobile.Utilites
{
	/// <summary>
	/// Money as the UI shows it.
	/// </summary>
	public class MoneyHelper
	{
		private static readonly NumberFormatInfo GROUP_DOT = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };

		/// <summary>
		/// Every digit, grouped by thousands with dots: 1234567 -> "1.234.567", -5000 -> "-5.000".
		/// </summary>
		public static string FormatMoneyNormal (long money)
		{
			return money.ToString ("#,0", GROUP_DOT);
		}

		/// <summary>
		/// Short form with K, M or B and at most two decimals, cut rather than rounded, so the
		/// amount never looks bigger than it is: 950 -> "950", 1500 -> "1.5K", 2000000 -> "2M",
		/// 1234567890 -> "1.23B".
		/// </summary>
		public static string FormatRelativelyWithoutUnit (long money)
		{
			long abs = Math.Abs (money);
			string sign = money < 0 ? "-" : string.Empty;
			if (abs < 1000L) {
				return money.ToString (CultureInfo.InvariantCulture);
			}
			long unit = 1000L;
			string suffix = "K";
			if (abs >= 1000000000L) {
				unit = 1000000000L;
				suffix = "B";
			} else if (abs >= 1000000L) {
				unit = 1000000L;
				suffix = "M";
			}
			long whole = abs / unit;
			long hundredths = (abs % unit) * 100 / unit;
			string text = whole.ToString (CultureInfo.InvariantCulture);
			if (hundredths > 0) {
				text += "." + hundredths.ToString ("00", CultureInfo.InvariantCulture).TrimEnd ('0');
			}
			return sign + text + suffix;
		}
	}
}
