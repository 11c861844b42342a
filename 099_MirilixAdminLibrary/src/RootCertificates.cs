/*
 * Unpacks zip archives embedded as resources and adds every certificate they contain to
 * LocalMachine stores: root entries go to Root, intermediate ones to CertificateAuthority. The
 * public Install logs begin and end around both calls and logs any exception instead of
 * rethrowing, so a failure in the first archive skips the second.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System;

namespace Mirilix.Admin.Library
{
	public  static class RootCertificates
	{
		#region Implementation

		public static void Install ()
		{
			try
			{
				AdminManager.log.Begin("RootCertificates.Install");

				Install ( StoreName.Root,                Properties.Resources.CA_Root );
				Install ( StoreName.CertificateAuthority, Properties.Resources.CA_Intermediate );
			}
			catch ( Exception e )
			{
				AdminManager.log.Err(null, null, e);
			}
			finally
			{
				AdminManager.log.End(null);
			}
		}

		#endregion


		#region Private

		private static void Install ( StoreName pStore, byte [] pZip )
		{
			MemoryStream m = new MemoryStream ( pZip );

			ZipInputStream z = new ZipInputStream ( m );

			List <byte[]> all = new List <byte []> ();

			ZipEntry ze;

			while ( ( ze = z.GetNextEntry () ) != null )
			{
				MemoryStream cm = new MemoryStream ();

				int size = 4096;

				byte [] data = new byte [ size ];

				// Each entry is read in 4096-byte chunks until Read returns zero, so an entry of
				// any size becomes one byte array.
				while ( true )
				{
					size = z.Read ( data, 0, data.Length );

					if ( size <= 0 ) break;

					cm.Write ( data, 0, size );
				}

				all.Add ( cm.ToArray () );
			}

			z.Close ();

			X509Store store = new X509Store ( pStore, StoreLocation.LocalMachine );

			try
			{
				store.Open ( OpenFlags.ReadWrite );

				foreach ( byte [] cert in all )
				{
					X509Certificate2 certificate = new X509Certificate2 ( cert );

					try
					{
						store.Add ( certificate );
					}
					finally
					{
						// Reset releases the certificate's resources whether or not Add succeeded.
						certificate.Reset ();
					}
				}
			}
			finally
			{
				store.Close ();
			}
		}

		#endregion
	}
}
