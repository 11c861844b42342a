/*
 * Keeps the Studio service certificate thumbprint and shows the matching certificate from the
 * local machine's personal store in the standard Windows certificate dialog, or an error box when
 * nothing matches.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Administration.Models
{
    public class CertificateConfigModel
    {
        private string _certificateHash;

        public string CertificateHash
        {
            get { return _certificateHash; }
            set { _certificateHash = value; }
        }

        /// <summary>
        /// Compares thumbprints case-insensitively by lowercasing both sides, so AB12 matches ab12,
        /// and returns the first match or null when none matches; null or empty input returns null
        /// before the store is even opened.
        /// </summary>
        private X509Certificate2 GetCertificate(string thumbPrint)
        {
            X509Certificate2 foundCert = null;

            if (string.IsNullOrEmpty(thumbPrint))
            {
                return foundCert;
            }

            // The store is opened read-only and closed after the search.
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            string selectedValue = thumbPrint.ToLower();
            foreach (X509Certificate2 cert in store.Certificates)
            {
                string hash = cert.GetCertHashString().ToLower();
                if (hash == selectedValue)
                {
                    foundCert = cert;
                    break;
                }
            }
            store.Close();
            return foundCert;
        }

        /// <summary>
        /// The handle is the owner window for the dialog; the early return means the error message
        /// appears only when the lookup gave null.
        /// </summary>
        public void DisplayCertificate(IntPtr handle)
        {
            var certificate = GetCertificate(CertificateHash);
            if (certificate != null)
            {
                X509Certificate2UI.DisplayCertificate(certificate, handle);
                return;
            }

            MessageBox.Show("No certificate is currently assigned for Studio service.", "Studio Certificate", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
