/*
 * Holds a platform ICryptoTransform behind IBBCryptoTransform and forwards block size and block
 * transforms to it. The inner transform is exposed internally so BBCryptoStream can pass it to
 * CryptoStream.
 */
using System;
using System.Security.Cryptography;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBCryptoTransform : IBBCryptoTransform
	{
		private ICryptoTransform m_oCryptoTransform;

		internal BBCryptoTransform(ICryptoTransform pCryptoTransform)
		{
			m_oCryptoTransform = pCryptoTransform;
		}

		internal ICryptoTransform CryptoTransform
		{
			get
			{
				return m_oCryptoTransform;
			}
		}

		public Int32 InputBlockSize
		{
			get
			{
				return m_oCryptoTransform.InputBlockSize;
			}
		}

		/// <summary>
		/// Returns the number of bytes written to outputBuffer.
		/// </summary>
		public Int32 TransformBlock(Byte[] inputBuffer, Int32 inputOffset, Int32 inputSize, Byte[] outputBuffer, Int32 outputOffset)
		{
			return m_oCryptoTransform.TransformBlock(inputBuffer, inputOffset, inputSize, outputBuffer, outputOffset);
		}
	}
}
