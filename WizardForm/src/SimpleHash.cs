using System;
using System.Security.Cryptography;
using System.Text;

namespace WizardForm
{
	/// <summary>
	/// Salted hashes of the credentials kept in a job file.
	/// </summary>
	public class SimpleHash
	{
		/// <summary>
		/// Hashes the text with its salt appended and returns Base64 of the hash bytes followed by
		/// the salt bytes. A null salt means a fresh random salt of 4 to 8 bytes. The algorithm is
		/// named as HashAlgorithm.Create knows it: "SHA512", "SHA384", "SHA256", "SHA1", "MD5".
		/// </summary>
		public static string ComputeHash(string plainText, string hashAlgorithm, byte[] saltBytes)
		{
			RNGCryptoServiceProvider rngRandom = new RNGCryptoServiceProvider();
			if (saltBytes == null)
			{
				byte[] aSize = new byte[1];
				rngRandom.GetBytes(aSize);
				saltBytes = new byte[4 + aSize[0] % 5];
				rngRandom.GetNonZeroBytes(saltBytes);
			}

			HashAlgorithm haHash = HashAlgorithm.Create(hashAlgorithm);
			if (haHash == null)
				throw new ArgumentException("Unknown hash algorithm: " + hashAlgorithm);

			byte[] aText = Encoding.UTF8.GetBytes(plainText);
			byte[] aSalted = new byte[aText.Length + saltBytes.Length];
			aText.CopyTo(aSalted, 0);
			saltBytes.CopyTo(aSalted, aText.Length);
			byte[] aHash = haHash.ComputeHash(aSalted);

			byte[] aResult = new byte[aHash.Length + saltBytes.Length];
			aHash.CopyTo(aResult, 0);
			saltBytes.CopyTo(aResult, aHash.Length);
			return Convert.ToBase64String(aResult);
		}
	}
}
