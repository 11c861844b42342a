using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using ICSharpCode.SharpZipLib.Zip;

using SelviDex;

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Class for RootCertificates.
    /// </summary>
    public static class RootCertificates
    {
        #region Public Methods

        /// <summary>
        /// Installs the root and CA certificates.
        /// </summary>
        public static void Install()
        {
            // Any failure while reading a bundle or adding a certificate is logged and swallowed,
            // so callers never see an exception from this method.
            try
            {
                AdminManager.log.Begin("RootCertificates.Install");

                // Roots go in before intermediates, so each intermediate's issuer is already
                // present in the machine store when it is added.
                Install(StoreName.Root, Admin.Library.Properties.Resources.CA_Root);
                Install(StoreName.CertificateAuthority, Admin.Library.Properties.Resources.CA_Intermediate);
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

        /// <summary>
        /// Occurs when the plugin requires an x509Store.
        /// </summary>
        public static event Func<StoreName, StoreLocation, IBBX509Store> OnX509StoreRequired;

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the specified X509 store.
        /// </summary>
        /// <param name = "pStore">The store.</param>
        /// <param name = "storeLocation">The store location.</param>
        /// <returns>The IBBX509Store object.</returns>
        private static IBBX509Store GetX509Store(StoreName pStore, StoreLocation storeLocation)
        {
            try
            {
                // With no subscriber this returns null, and a handler that throws is also treated
                // as null; either way the caller falls back to the default store.
                return OnX509StoreRequired?.Invoke(pStore, storeLocation);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Imports the specified certificate.
        /// </summary>
        /// <param name="pStore">The location to install the certificate.</param>
        /// <param name="pZip">The location and name of the certificate file to install.</param>
        private static void Install(StoreName pStore, Byte[] pZip)
        {
            MemoryStream ms = new MemoryStream(pZip);
            ZipInputStream zip = new ZipInputStream(ms);

            // Get any certificates from the zip.
            List<Byte[]> certificates = new List<Byte[]>();
            ZipEntry entry;
            // Every entry in the bundle is read in full and treated as a certificate, whatever its
            // name.
            while ((entry = zip.GetNextEntry()) != null)
            {
                MemoryStream msOut = new MemoryStream();
                Int32 size = 4096;
                Byte[] data = new Byte[size];

                // Copies in 4096-byte chunks until Read returns 0, the end of the current entry.
                while ((size = zip.Read(data, 0, data.Length)) > 0)
                {
                    msOut.Write(data, 0, size);
                }

                certificates.Add(msOut.ToArray());
            }
            zip.Close();

            // Attempt to install the certificate.
            IBBX509Store store = GetX509Store(pStore, StoreLocation.LocalMachine) ?? new SOLDAZA509Store(pStore, StoreLocation.LocalMachine);
            try
            {
                // Opening for write on the LocalMachine store needs administrator rights; a
                // failure here goes to the caller's catch.
                store.Open(OpenFlags.ReadWrite);
                foreach (Byte[] cert in certificates)
                {
                    // One unparsable entry throws and stops the loop, so any certificates after it
                    // are not added.
                    X509Certificate2 certificate = new X509Certificate2(cert);
                    try
                    {
                        store.Add(certificate);
                    }
                    finally
                    {
                        certificate.Reset();
                    }
                }
            }
            finally
            {
                store.Close();
            }
        }

        #endregion
    }
}
