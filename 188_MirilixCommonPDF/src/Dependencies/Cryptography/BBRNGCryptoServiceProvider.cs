/*
 * Fills caller-supplied byte arrays with cryptographically strong random bytes from the platform
 * generator; the array length sets how many bytes are drawn.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBRNGCryptoServiceProvider : IBBRNGCryptoServiceProvider
	{
		private RNGCryptoServiceProvider m_oRNGCryptoServiceProvider;

		internal BBRNGCryptoServiceProvider()
		{
			m_oRNGCryptoServiceProvider = new RNGCryptoServiceProvider();
		}

		public void GetBytes(Byte[] data)
		{
			m_oRNGCryptoServiceProvider.GetBytes(data);
		}
	}
}
