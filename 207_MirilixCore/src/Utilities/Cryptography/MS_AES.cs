using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Core.Utilities.Cryptography
{
	public class MS_AES
	{
		private static byte[] salt = System.Text.Encoding.ASCII.GetBytes("/202011/10366194#10366194");

		public static byte[] EncryptAES(byte[] plainText, string keyEncryption)
		{
			if (plainText == null || plainText.Length <= 0)
			{
				throw new ArgumentNullException("plainText");
			}
			if (string.IsNullOrEmpty(keyEncryption))
			{
				throw new ArgumentNullException("keyEncryption");
			}
			byte[] encryptedText = null; // Assume error until proven otherwise
			RijndaelManaged aesAlg = null; // RijndaelManaged object used to encrypt the data.
			try
			{
				Rfc2898DeriveBytes cryptoKey = new Rfc2898DeriveBytes(keyEncryption, salt);
				aesAlg = new RijndaelManaged();
				aesAlg.Key = cryptoKey.GetBytes(aesAlg.KeySize / 8);
				cryptoKey.Dispose();
				ICryptoTransform encrpytor = aesAlg.CreateEncryptor (aesAlg.Key, aesAlg.IV);


				MemoryStream outputMemStream = null;
				using (outputMemStream = new MemoryStream())
				{

					// Write the algorithm's initialization vector - IV - to the stream.  
					//  The init vector is prepended to the start of the cipher data
					//  so that it can be written out whole as a byte array
					outputMemStream.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, 4);
					outputMemStream.Write(aesAlg.IV, 0, aesAlg.IV.Length);

					// Create the streams used for encryption. 
					using (CryptoStream cs = new CryptoStream(outputMemStream, encrpytor, CryptoStreamMode.Write))
					{
						// Write all data to the stream.
						using (BinaryWriter encryptWriter = new BinaryWriter(cs))
						{
							encryptWriter.Write(plainText);
						}
					}

					// Return the encrypted bytes from the memory stream. 
					encryptedText = outputMemStream.ToArray();

				}

			}
			finally
			{
				// Clear the RijndaelManaged object.
				if (aesAlg != null)
				{
					aesAlg.Clear();
				}
			}
			return encryptedText;
		}

		public static byte[] DecryptAES(byte[] cipherText, string keyEncyptedWith)
		{
			if (cipherText == null || cipherText.Length <= 0)
			{
				throw new ArgumentNullException("cipherText");
			}
			if (string.IsNullOrEmpty(keyEncyptedWith))
			{
				throw new ArgumentNullException("keyEncyptedWith");
			}
			RijndaelManaged aesAlg = null; // RijndaelManaged object used to decrypt the data.
			byte[] decryptedText = null;
			try
			{
				Rfc2898DeriveBytes cryptoKey = new Rfc2898DeriveBytes(keyEncyptedWith, salt);
				// cipher text has the IV prepended to it, so we need to open a memory stream on it to de-prepend
				using (MemoryStream inputMemStream = new MemoryStream(cipherText))
				{
					aesAlg = new RijndaelManaged();
					aesAlg.Key = cryptoKey.GetBytes(aesAlg.KeySize / 8);
					cryptoKey.Dispose();

					aesAlg.IV = ReadByteArray(inputMemStream);
					// padding matches the PKCS7 padding used when encrypting
					aesAlg.Padding = PaddingMode.PKCS7;
					// Create a decrytor
					ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

					decryptedText = new byte[inputMemStream.Length];
					using (CryptoStream cs = new CryptoStream(inputMemStream, decryptor, CryptoStreamMode.Read))
					{
						using (BinaryReader decryptReader = new BinaryReader(cs))
						{
							int total = 0;
							int read;
							while ((read = decryptReader.Read(decryptedText, total, decryptedText.Length - total)) > 0)
							{
								total += read;
							}
							Array.Resize(ref decryptedText, total);
						}
					}
				}

			} 
			finally
			{
				// Clear the RijndaelManaged object.
				if (aesAlg != null)
				{
					aesAlg.Clear();
				}
			}
			return decryptedText;
		}

		// we prepend the length of the IV to the start of the cipher text, which is why 
		//  we should read before decrypting
		private static byte[] ReadByteArray(Stream s)
		{
			byte[] rawLength = new byte[sizeof(int)];
			if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
			{
				throw new SystemException("Stream did not contain properly formatted byte array");
			}

			byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
			if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
			{
				throw new SystemException("Did not read byte array properly");
			}

			return buffer;
		}

	}
}
