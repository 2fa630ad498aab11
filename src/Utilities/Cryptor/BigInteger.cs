using System;
using System.Globalization;

namespace Utilities.Cryptor
{
	/// <summary>
	/// A non-negative big integer for RSA, handing its work on to System.Numerics.BigInteger.
	/// </summary>
	public class BigInteger
	{
		private readonly System.Numerics.BigInteger value;

		private BigInteger (System.Numerics.BigInteger value)
		{
			this.value = value;
		}

		/// <summary>
		/// Parses an unsigned number written in base 16 or 10.
		/// </summary>
		public BigInteger (string number, int radix)
		{
			if (radix == 16) {
				value = System.Numerics.BigInteger.Parse ("0" + number, NumberStyles.AllowHexSpecifier);
			} else if (radix == 10) {
				value = System.Numerics.BigInteger.Parse (number, CultureInfo.InvariantCulture);
			} else {
				throw new ArgumentException ("Unsupported radix " + radix);
			}
		}

		public BigInteger modPow (BigInteger exp, BigInteger n)
		{
			return new BigInteger (System.Numerics.BigInteger.ModPow (value, exp.value, n.value));
		}

		/// <summary>
		/// The magnitude, most significant byte first, with no leading zero bytes.
		/// </summary>
		public byte[] getBytes ()
		{
			return value.ToByteArray (true, true);
		}

		/// <summary>
		/// Upper-case hex (radix 16) or decimal, with no leading zeros.
		/// </summary>
		public string ToString (int radix)
		{
			if (radix != 16) {
				return value.ToString (CultureInfo.InvariantCulture);
			}
			string hex = value.ToString ("X");
			hex = hex.TrimStart ('0');
			return hex.Length == 0 ? "0" : hex;
		}
	}
}
