/*
 * Wraps a platform Aes instance behind IBBAes. Key size, mode and padding are forwarded to it, and
 * each encryptor or decryptor comes back wrapped in a BBCryptoTransform, which BBCryptoStream can
 * unwrap.
 */
using System.Security.Cryptography;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBAes : IBBAes
	{
		private Aes m_oAes;

		public BBAes()
		{
			m_oAes = Aes.Create();
		}

		public int KeySize
		{
			get
			{
				return m_oAes.KeySize;
			}
			set
			{
				m_oAes.KeySize = value;
			}
		}

		/// <summary>
		/// The cast is by number, so BBCipherMode values must equal those of CipherMode; the
		/// Padding property relies on the same match for BBPaddingMode and PaddingMode.
		/// </summary>
		public BBCipherMode Mode
		{
			get
			{
				return (BBCipherMode)m_oAes.Mode;
			}
			set
			{
				m_oAes.Mode = (CipherMode)value;
			}
		}

		public BBPaddingMode Padding
		{
			get
			{
				return (BBPaddingMode)m_oAes.Padding;
			}
			set
			{
				m_oAes.Padding = (PaddingMode)value;
			}
		}

		public IBBCryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new BBCryptoTransform(m_oAes.CreateDecryptor(rgbKey, rgbIV));
		}

		public IBBCryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			return new BBCryptoTransform(m_oAes.CreateEncryptor(rgbKey, rgbIV));
		}
	}
}
