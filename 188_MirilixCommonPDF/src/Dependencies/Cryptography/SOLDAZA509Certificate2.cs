/*
 * Wraps a platform X509Certificate2 behind IBBX509Certificate2, reading names, validity dates and
 * the thumbprint from it and forwarding export and reset. The inner certificate is created empty,
 * parsed from raw bytes, or taken as given, and is also exposed directly.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Common.PDF.Dependencies.Cryptography
{
	public class SOLDAZA509Certificate2 : IBBX509Certificate2
	{
		private X509Certificate2 m_oX509Certificate2;

		internal SOLDAZA509Certificate2()
		{
			m_oX509Certificate2 = new X509Certificate2();
		}

		internal SOLDAZA509Certificate2(Byte[] rawData)
		{
			m_oX509Certificate2 = new X509Certificate2(rawData);
		}

		public SOLDAZA509Certificate2(X509Certificate2 pX509Certificate2)
		{
			m_oX509Certificate2 = pX509Certificate2;
		}

		public X509Certificate2 X509Certificate2
		{
			get
			{
				return m_oX509Certificate2;
			}
		}

		public String IssuerName
		{
			get
			{
				// Name gives the issuer's distinguished name as a single string; SubjectName does
				// the same for the subject.
				return m_oX509Certificate2.IssuerName.Name;
			}
		}

		public DateTime NotAfter
		{
			get
			{
				return m_oX509Certificate2.NotAfter;
			}
		}

		public DateTime NotBefore
		{
			get
			{
				return m_oX509Certificate2.NotBefore;
			}
		}

		public String SubjectName
		{
			get
			{
				return m_oX509Certificate2.SubjectName.Name;
			}
		}

		public String Thumbprint
		{
			get
			{
				return m_oX509Certificate2.Thumbprint;
			}
		}

		public Byte[] Export(SOLDAZA509ContentType contentType)
		{
			// The content type is cast by number, so SOLDAZA509ContentType values must match those
			// of X509ContentType.
			return m_oX509Certificate2.Export((X509ContentType)contentType);
		}

		public void Reset()
		{
			m_oX509Certificate2.Reset();
		}
	}
}
