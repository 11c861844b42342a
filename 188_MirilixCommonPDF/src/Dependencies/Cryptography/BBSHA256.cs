/*
 * Computes SHA-256 digests of whole byte arrays through IBBSHA256, returning a new 32-byte hash
 * per call.
 */
using System.Security.Cryptography;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBSHA256 : IBBSHA256, IBBHashAlgorithm
	{
		private SHA256 m_oSHA256;

		internal BBSHA256()
		{
			m_oSHA256 = new SHA256Managed();
		}

		public byte[] ComputeHash(byte[] buffer)
		{
			return m_oSHA256.ComputeHash(buffer);
		}
	}
}
