/*
 * Creates this namespace's platform-backed cryptography wrappers behind their DradeZa interfaces.
 * This gives callers outside the assembly access to types whose constructors are internal. Each
 * call returns a new instance with no shared state.
 */
using System.IO;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class BBCryptographyFactory : IBBCryptographyFactory
	{
		public BBCryptographyFactory()
		{

		}

		public IBBAes CreateBBAes()
		{
			return new BBAes();
		}

		public IBBCryptoStream CreateBBCryptoStream(Stream pStream, IBBCryptoTransform pBBCryptoTransform, BBCryptoStreamMode pCryptoStreamMode)
		{
			return new BBCryptoStream(pStream, pBBCryptoTransform, pCryptoStreamMode);
		}

		public IBBSHA256 CreateBBSHA256()
		{
			return new BBSHA256();
		}

		public IBBSHA384 CreateBBSHA384()
		{
			return new BBSHA384();
		}

		public IBBSHA512 CreateBBSHA512()
		{
			return new BBSHA512();
		}

		public IBBX509Certificate2 CreateSOLDAZA509Certificate2()
		{
			return new SOLDAZA509Certificate2();
		}

		/// <summary>
		/// X509Certificate2 parses the raw bytes and throws on data it cannot read as a
		/// certificate.
		/// </summary>
		public IBBX509Certificate2 CreateSOLDAZA509Certificate2(byte[] rawData)
		{
			return new SOLDAZA509Certificate2(rawData);
		}

		public IBBRNGCryptoServiceProvider CreateBBRNGCryptoServiceProvider()
		{
			return new BBRNGCryptoServiceProvider();
		}
	}
}
