/*
 * Computes SHA-512 digests of whole byte arrays through IBBSHA512, returning a new 64-byte hash
 * per call.
 */
using System.Security.Cryptography;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBSHA512 : IBBSHA512, IBBHashAlgorithm
	{
		private SHA512 m_oSHA512;

		internal BBSHA512()
		{
			m_oSHA512 = SHA512.Create();
		}

		public byte[] ComputeHash(byte[] buffer)
		{
			return m_oSHA512.ComputeHash(buffer);
		}
	}
}
