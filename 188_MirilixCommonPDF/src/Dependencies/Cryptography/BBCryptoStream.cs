/*
 * Forwards stream operations to a platform CryptoStream, which applies a BBCryptoTransform to a
 * caller's stream for reading or writing.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBCryptoStream : IBBCryptoStream, IDisposable
	{
		private CryptoStream m_oCryptoStream;

		internal BBCryptoStream(Stream pStream, IBBCryptoTransform pBBCryptoTransform, BBCryptoStreamMode pCryptoStreamMode)
		{
			// Only a BBCryptoTransform works here, because the as-cast yields null for any other
			// IBBCryptoTransform implementation.
			m_oCryptoStream = new CryptoStream(pStream, (pBBCryptoTransform as BBCryptoTransform).CryptoTransform, (CryptoStreamMode)pCryptoStreamMode);
		}

		public void Dispose()
		{
			m_oCryptoStream.Dispose();
		}

		/// <summary>
		/// In write mode, the last padded block reaches the inner stream only here or on Dispose.
		/// </summary>
		public void FlushFinalBlock()
		{
			m_oCryptoStream.FlushFinalBlock();
		}

		public Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
		{
			return m_oCryptoStream.Read(buffer, offset, count);
		}

		public void Write(Byte[] buffer, Int32 offset, Int32 count)
		{
			m_oCryptoStream.Write(buffer, offset, count);
		}
	}
}
