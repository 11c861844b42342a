using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Web.Administration;

namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    /// Update the certificate of a website by name
    /// </summary>
    public class UpdateWebsiteCertificateCommand : ICommand
    {
        /// <summary>
        /// String name of site
        /// </summary>
        private string _siteName;

        /// <summary>
        /// Hex string of the certificate hash
        /// </summary>
        private string _certificateHash;

        /// <summary>
        /// Convert a hex string to a .NET byte array. 
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private static byte[] StrToByteArray(string hexString)
        {
            // Reads the hex string two characters per byte, e.g. "0AFF" gives bytes 0x0A and 0xFF.
            // An odd length makes the last Substring throw, and a non-hex pair makes
            // Convert.ToByte throw.
            var Index = 0;            
            var Record = new System.Collections.Generic.List<byte>();             
            while (Index < hexString.Length)
            {
                var HexOctet = hexString.Substring(Index, 2);
                Record.Add(Convert.ToByte(HexOctet, 16));
                Index += 2;
            }
            return Record.ToArray();
        }

        /// <summary>
        /// Must name an existing site; Execute reads its bindings without checking the lookup
        /// result.
        /// </summary>
        public string SiteName
        {
            get { return _siteName; }
            set { _siteName = value; }
        }

        /// <summary>
        /// Hex text of the certificate hash, two characters per byte, converted only when a port
        /// 443 HTTPS binding is found.
        /// </summary>
        public string CertificateHash
        {
            get { return _certificateHash; }
            set { _certificateHash = value; }
        }

        /// <summary>
        /// Update the website certificate
        /// </summary>
        public string ExecuteDescription
        {
            // Shown before the update, whether or not any binding is changed.
            get 
            {
                return string.Format("Updating '{0}' web site certificate.", SiteName);
            }
        }

        /// <summary>
        /// No undo description
        /// </summary>
        public string UnExecuteDescription
        {
            // Null signals there is no undo step; UnExecute does nothing.
            get 
            {
                // Can't undo
                return null;
            }
        }
        /// <summary>
        /// Update the website certificate
        /// </summary>
        public void Execute()
        {
            // Check running servers
            using (var iisManager = new ServerManager())
            {
                // Setup self signed cert
                var site = iisManager.Sites[SiteName];

                // The first HTTPS binding on port 443 gets the hash; if HTTPS bindings exist but
                // none is on port 443, the command throws before committing. With no HTTPS binding
                // nothing changes.
                var foundHttps = false;
                var updated = false;
                foreach (var hBinding in site.Bindings)
                {
                    // Cehck for https           
                    if (hBinding.Protocol.ToLower() == "https")
                    {
                        foundHttps = true;
                        // Confirm correct port
                        if (hBinding.EndPoint.Port == 443)
                        {
                            // Setting the hash here is written to configuration only by
                            // CommitChanges below.
                            hBinding.CertificateHash = StrToByteArray(CertificateHash);
                            updated = true;
                            // Stops after the first match, so later HTTPS bindings keep their
                            // certificate.
                            break;
                        }
                    }
                }

                if (foundHttps && !updated)
                    throw new InvalidOperationException("Invoked with incomplete data. Defined HTTPS binding with port 443. Failed to locate this binding in Website Default bindings.");

                // Commits even when no binding matched, which then writes nothing new.
                iisManager.CommitChanges();
            }
        }

        /// <summary>
        /// Undo the operation
        /// </summary>
        public void UnExecute()
        {
        }

    }
}
