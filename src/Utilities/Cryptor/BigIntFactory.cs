/*
 * Converts between hexadecimal text, little-endian byte arrays and BigInteger values. Create
 * parses hex text that may carry a 0x prefix and an L suffix. ToByteArray and Attach map numbers
 * to and from bytes with the least significant byte first, so each undoes the other.
 */
using System;
using System.Security.Cryptography;
using System.Resources;

namespace Utilities.Cryptor
{
	public class BigIntFactory
	{
		public BigIntFactory ()
		{
		}

		/// <summary>
		/// Create the specified hexInt.
		/// </summary>
		/// <param name="hexInt">Hex int.</param>
		public static BigInteger Create (string hexInt)
		{
			if (hexInt.StartsWith ("0x")) {
				hexInt = hexInt.Substring (2);
			}

			if (hexInt.EndsWith ("L")) {
				hexInt = hexInt.Substring (0, hexInt.Length - 1);
			}

			// Prepends a zero when the first digit isn't one, so "0x1AL" becomes "01A"; if nothing
			// is left after stripping, indexing here throws.
			if (hexInt [0] != '0') {
				hexInt = "0" + hexInt;
			}
		
			return new BigInteger (hexInt, 16);
		}

		/// <summary>
		/// Converts to bytearray.
		/// </summary>
		/// <returns>The bytearray.</returns>
		/// <param name="number">Number.</param>
		public static byte[] ToByteArray (BigInteger number)
		{
			string hval = number.ToString (16);
			if (hval.StartsWith ("0x")) {
				hval = hval.Substring (2);
			}

			if (hval.EndsWith ("L")) {
				hval = hval.Substring (0, hval.Length - 1);
			}

			// Pads to an even digit count so every byte takes exactly two characters; "abc"
			// becomes "0abc" and yields two bytes.
			if ((hval.Length & 1) == 1) {
				hval = "0" + hval;
			}

			int inChars = hval.Length;
			byte[] array = new byte[inChars / 2];
			// Fills the array from its end, so the first (most significant) pair lands last:
			// "1a2b" gives {0x2b, 0x1a}.
			int i = 0, j = array.Length - 1;
			while (i < inChars) {
				string pairOfChars = hval.Substring (i, 2);
				array [j] = (byte)int.Parse (pairOfChars, System.Globalization.NumberStyles.HexNumber);
				i += 2;
				j--;
			}

			return array;
		}

		/// <summary>
		/// Attach the specified stream.
		/// </summary>
		/// <param name="stream">Stream.</param>
		public static BigInteger Attach(byte[] stream)
		{
			string hval = string.Empty;

			for (int i = 0; i < stream.Length; i++) {
				// Prepends each byte's two digits, making stream[0] the least significant byte;
				// {0x2b, 0x1a} gives "1a2b".
				hval = ((int)(stream[i] & 0xFF)).ToString ("x2") + hval;
			}

			return new BigInteger (hval, 16);
		}
	}
}
