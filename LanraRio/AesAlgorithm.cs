using System;
using System.Security.Cryptography;
using System.Text;

namespace LanraRio
{
	/// <summary>
	/// Encrypts the saved password with AES under the app's own fixed key, so it is not stored as
	/// plain text in the shared preferences.
	/// </summary>
	public static class AesAlgorithm
	{
		static readonly byte[] key = Encoding.UTF8.GetBytes("LanraRio saved password key 2014");
		static readonly byte[] iv = Encoding.UTF8.GetBytes("LanraRio IV 0001");
		
		public static string EncryptStringToBase64String (string plainText)
		{
			using (var aes = Aes.Create())
			using (var encryptor = aes.CreateEncryptor(key, iv))
			{
				var plainBytes = Encoding.UTF8.GetBytes(plainText);
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length));
			}
		}
		
		/// <summary>
		/// Throws FormatException for text that is not Base64, and CryptographicException when the
		/// data does not decrypt to valid padding under this key.
		/// </summary>
		public static string DecryptStringFromBase64String (string cipherText)
		{
			using (var aes = Aes.Create())
			using (var decryptor = aes.CreateDecryptor(key, iv))
			{
				var cipherBytes = Convert.FromBase64String(cipherText);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
			}
		}
	}
}
