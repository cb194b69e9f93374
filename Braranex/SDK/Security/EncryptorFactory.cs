using System;
using System.Text;

namespace Braranex.SDK.Security
{
	public enum EncryptionTypes
	{
		XTea = 1
	}

	public interface IEncryptor
	{
		/// <summary>
		/// Encrypts the text with the key and returns the result as printable text.
		/// </summary>
		string Encrypt(string text, string key);
	}

	public static class EncryptorFactory
	{
		public static IEncryptor CreateEncryptor(EncryptionTypes encryptionType)
		{
			switch (encryptionType)
			{
				case EncryptionTypes.XTea: return new XTeaEncryptor();
				default: throw new ArgumentException("Unsupported encryption type");
			}
		}
	}

	/// <summary>
	/// XTEA (64-bit blocks, 128-bit key, 32 cycles) in ECB mode. The key is the UTF-8 text padded
	/// with zeros or cut to 16 bytes; the UTF-8 text is padded to whole blocks PKCS#7-style; the
	/// result is Base64.
	/// </summary>
	public class XTeaEncryptor : IEncryptor
	{
		private const uint DELTA = 0x9E3779B9;
		private const int CYCLES = 32;

		public string Encrypt(string text, string key)
		{
			if (text == null) { throw new ArgumentNullException("text"); }
			if (key == null) { throw new ArgumentNullException("key"); }

			var keyBytes = new byte[16];
			var givenKeyBytes = Encoding.UTF8.GetBytes(key);
			Array.Copy(givenKeyBytes, keyBytes, Math.Min(16, givenKeyBytes.Length));
			var k = new uint[4];
			for (int i = 0; i < 4; i++) { k[i] = BitConverter.ToUInt32(keyBytes, i * 4); }

			var textBytes = Encoding.UTF8.GetBytes(text);
			int padding = 8 - (textBytes.Length % 8);
			var data = new byte[textBytes.Length + padding];
			Array.Copy(textBytes, data, textBytes.Length);
			for (int i = textBytes.Length; i < data.Length; i++) { data[i] = (byte)padding; }

			for (int offset = 0; offset < data.Length; offset += 8)
			{
				uint v0 = BitConverter.ToUInt32(data, offset), v1 = BitConverter.ToUInt32(data, offset + 4), sum = 0;
				for (int i = 0; i < CYCLES; i++)
				{
					v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + k[sum & 3]);
					sum += DELTA;
					v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + k[(sum >> 11) & 3]);
				}
				Array.Copy(BitConverter.GetBytes(v0), 0, data, offset, 4);
				Array.Copy(BitConverter.GetBytes(v1), 0, data, offset + 4, 4);
			}

			return Convert.ToBase64String(data);
		}
	}
}
