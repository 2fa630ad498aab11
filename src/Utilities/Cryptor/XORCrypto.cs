/*
 * Applies a chained XOR cipher: each output byte is the previous output byte XORed with the data
 * byte and the repeating key byte. Decryption reverses this with the previous ciphertext byte.
 * String keys are turned into bytes with ASCII, and string data with the given encoding or UTF-8.
 * With key {5} and data {1, 2}, encryption gives {4, 3} and decryption restores {1, 2}.
 */
using System.Text;
namespace Utilities.Cryptor
{
	public class XORCrypto
	{		
		public XORCrypto ()
		{
		}
		
		public static byte[] xor_encrypt (byte[] key, byte[] data)
		{
			byte[] encrypted = new byte[data.Length];
			int key_length = key.Length;
			int prev_byte = 0;
			for (int i = 0; i<data.Length; i++) 
			{
				// The key repeats over the data; an empty key makes this modulo throw as soon as
				// data is non-empty.
				int key_pos = i % key_length;
				// prev_byte carries the last ciphertext byte, starting at 0: 0^1^5 = 4, then 4^2^5
				// = 3.
				prev_byte = prev_byte ^ data [i] ^ key [key_pos];
				encrypted [i] = (byte)prev_byte;
			}
			return encrypted;
		}
		
		public static byte[] xor_encrypt (string key, byte[] data)
		{
			// Encoding.ASCII turns characters outside ASCII into '?', so such keys lose
			// information.
			byte[] ascii_key = Encoding.ASCII.GetBytes (key);
			return xor_encrypt (ascii_key, data);
		}
		
		public static byte[] xor_encrypt (string key, string data, Encoding encoding)
		{
			byte[] ascii_key = Encoding.ASCII.GetBytes (key);
			byte[] encoded_data = encoding.GetBytes (data);
			return xor_encrypt (ascii_key, encoded_data);
		}
		
		public static byte[] xor_encrypt (string key, string data)
		{
			return xor_encrypt (key, data, Encoding.UTF8);
		}
		
		public static byte[] xor_decrypt (byte[] key, byte[] data)
		{
			byte[] decrypted = new byte[data.Length];
			int key_length = key.Length;
			int prev_byte = 0;
			int prev_prev_byte = 0;
			for (int i = 0; i<data.Length; i++) 
			{
				// Keeps the previous ciphertext byte, 0 for the first, to cancel the chaining:
				// 0^4^5 = 1, then 4^3^5 = 2.
				prev_prev_byte = prev_byte;
				prev_byte = data [i];
				int key_pos = i % key_length;
				int decoded_p = prev_prev_byte ^ data [i] ^ key [key_pos];
				decrypted [i] = (byte)decoded_p;
			}
			return decrypted;
		}
		
		public static byte[] xor_decrypt (string key, byte[] data)
		{
			byte[] ascii_key = Encoding.ASCII.GetBytes (key);
			return xor_decrypt (ascii_key, data);
		}
		
		public static byte[] xor_decrypt (string key, string data, Encoding encoding)
		{
			byte[] ascii_key = Encoding.ASCII.GetBytes (key);
			byte[] encoded_data = encoding.GetBytes (data);
			return xor_decrypt (ascii_key, encoded_data);
		}
		
		public static byte[] xor_decrypt (string key, string data)
		{
			return xor_decrypt (key, data, Encoding.UTF8);
		}
	}
}
