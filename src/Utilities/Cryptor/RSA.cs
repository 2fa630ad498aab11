/*
 * Performs RSA with public exponent e, private exponent d and modulus N over BigInteger. Encrypt
 * packs the message bytes little-endian via BigIntFactory.Attach, raises the number to e mod N and
 * returns hex text. Decrypt parses that hex with BigIntFactory.Create, raises it to d mod N and
 * unpacks the bytes again.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Utilities.Cryptor
{
	public class RSA
	{
        private BigInteger e;
        private BigInteger d;
        private BigInteger N;

		public RSA (BigInteger e, BigInteger d, BigInteger N)
		{
			this.e = e;
			this.d = d;
			this.N = N;
		}
			
		public string encrypt (byte[] message)
		{
			byte[] data = new byte[message.Length + 2];
			Array.Copy (message, data, message.Length);
			// The 1 sits just above the message's last byte in the packed number, so trailing zero
			// bytes of the message are kept; the final extra element stays zero.
			data [message.Length] = 1;

			// convert buffer to number
			BigInteger bigInteger = BigIntFactory.Attach (data);

			// perform encryption
			bigInteger = bigInteger.modPow (e, N);

			// convert number to hex
			String hex = bigInteger.ToString (16);
			// Only one leading zero digit is removed; Create adds one back when parsing.
			if (hex [0] == '0') {
				hex = hex.Substring (1);
			}
			return hex;
		}

		public string encrypt (string message, Encoding encoding)
		{
			byte[] bytes = encoding.GetBytes (message);
			return encrypt (bytes);
		}

		public string encrypt (string message)
		{
			return encrypt (message, Encoding.UTF8);
		}

		public byte[] decrypt (string hexInt)
		{
			BigInteger bigInteger = BigIntFactory.Create (hexInt);

			// perform decryption
			bigInteger = bigInteger.modPow (d, N);

			byte[] data = bigInteger.getBytes ();
			// Skips the first byte of getBytes output and reverses the rest to undo encrypt's
			// little-endian packing and its marker byte.
			byte[] message = new byte[data.Length - 1];
			Array.Copy (data, 1, message, 0, message.Length);
			Array.Reverse (message);
			return message;
		}

		public string decrypt (string hexInt, Encoding encoding)
		{
			byte[] data = decrypt (hexInt);
			return encoding.GetString (data, 0, data.Length);
		}
			
	}
}
