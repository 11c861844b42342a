/*
 * Computes SHA-384 digests of whole byte arrays through IBBSHA384, returning a new 48-byte hash
 * per call.
 */
using System.Security.Cryptography;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBSHA384 : IBBSHA384, IBBHashAlgorithm
	{
		private SHA384 m_oSHA384;

		internal BBSHA384()
		{
			m_oSHA384 = SHA384.Create();
		}

		public byte[] ComputeHash(byte[] buffer)
		{
			return m_oSHA384.ComputeHash(buffer);
		}
	}
}
