using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Provides wrapper methods for CryptoAPI (see https://msdn.microsoft.com/en-us/library/windows/desktop/aa380255.aspx)
    /// </summary>
    public static class CertUtil
    {
        /// <summary>
        /// Enables the Certificate to create digital signatures for reasons other than repudiation or certificate signing. This includes a <see cref="CERT_NON_REPUDIATION_KEY_USAGE"/>.
        /// </summary>
        public const byte CERT_DIGITAL_SIGNATURE_KEY_USAGE = 0x80;

        /// <summary>
        /// Enables the certificate to create digital signatures to support signing for legal repudiation.
        /// Key use extension will be set to <see cref="CERT_KEY_ENCIPHERMENT_KEY_USAGE"/> and <see cref="CERT_KEY_ENCIPHERMENT_KEY_USAGE"/> is critical.
        /// </summary>
        /// <remarks>
        /// This extension supersedes <see cref="CERT_DIGITAL_SIGNATURE_KEY_USAGE"/>.  If the certificate has this extension, it will always have the digital signature key use extension.
        /// </remarks>
        public const byte CERT_NON_REPUDIATION_KEY_USAGE = 0x40;

        /// <summary>
        /// Enables the certificate to create key encipherment capabilities.
        /// </summary>
        public const byte CERT_KEY_ENCIPHERMENT_KEY_USAGE = 0x20;

        /// <summary>
        /// Enables the certificate to create data encipherment capabilities.
        /// </summary>
        public const byte CERT_DATA_ENCIPHERMENT_KEY_USAGE = 0x10;

        /// <summary>
        /// Indicates that the certificate's public key is being used to establish a key agreement. Key use extension will be set to <see cref="CERT_KEY_AGREEMENT_KEY_USAGE"/> and <see cref="CERT_KEY_AGREEMENT_KEY_USAGE"/> is critical.
        /// </summary>
        public const byte CERT_KEY_AGREEMENT_KEY_USAGE = 0x8;

        /// <summary>
        /// Enables the certificate to create digital signatures to support signing other certificates.
        /// </summary>
        public const byte CERT_KEY_CERT_SIGN_KEY_USAGE = 0x4;

        /// <summary>
        /// Reserved by CryptoAPI for later implementations.
        /// </summary>
        public const byte CERT_OFFLINE_CRL_SIGN_KEY_USAGE = 0x2;

        /// <summary>
        /// Enables the certificate to create digital signatures that support signing certificate revocation lists (CRLs).
        /// Key use extension will be set to <see cref="CERT_CRL_SIGN_KEY_USAGE"/> and should be set as critical.
        /// </summary>
        public const byte CERT_CRL_SIGN_KEY_USAGE = 0x2;

        /// <summary>
        /// If the <see cref="CERT_KEY_AGREEMENT_KEY_USAGE"/> extension is also present, the certificate's public key is being used for performing encipherment only during key agreement.
        /// </summary>
        public const byte CERT_ENCIPHER_ONLY_KEY_USAGE = 0x1;

        /// <summary>
        /// A wrapper method to create a self-signed certificate and create a .pfx from the created certificate.
        /// </summary>
        /// <param name="pDistinguishedName">A string representing a Distinguished Name (DN).  Attribute values are comma-delimited and enclosed in double-quotes (";).</param>
        /// <param name="pPFXPath">A path indicating where the .pfx should be created.  If an empty string, the .pfx is not created.</param>
        /// <param name="pPFXPathword">The password to use when creating the .pfx.</param>
        /// <param name="pKeyLength">The key length of the RSA public/private key to be generated.</param>
        /// <param name="pKeyUsage">The intended usage for the certificate.</param>
        /// <returns>0 on success, or a system-defined Win32 error code.</returns>
        /// <see cref="CERT_OFFLINE_CRL_SIGN_KEY_USAGE"/>, <see cref="CERT_DIGITAL_SIGNATURE_KEY_USAGE"/>, <see cref="CERT_DATA_ENCIPHERMENT_KEY_USAGE"/>, <see cref="CERT_KEY_AGREEMENT_KEY_USAGE"/>,
        /// <see cref="CERT_KEY_CERT_SIGN_KEY_USAGE"/>, <see cref="CERT_KEY_ENCIPHERMENT_KEY_USAGE"/>, <see cref="CERT_NON_REPUDIATION_KEY_USAGE"/>.
        [DllImport("BBCertLib.dll", CharSet = CharSet.Unicode)]
        public static extern int CreatePFX(string pDistinguishedName, string pPFXPath, string pPFXPathword,
            int pKeyLength, byte pKeyUsage);

        /// <summary>
        /// Creates a self-signed certificate and adds it to a user's Microsoft root store.
        /// </summary>
        /// <param name="pDistinguishedName">A string representing a Distinguished Name (DN).  Attribute values are comma-delimited and enclosed in double-quotes (";).</param>
        /// <param name="pKeyLength">The key length of the RSA public/private key to be generated.</param>
        /// <param name="pKeyUsage">The intended usage for the certificate.</param>
        /// <returns>0 on success, or a system-defined Win32 error code.</returns>
        /// <see cref="CERT_OFFLINE_CRL_SIGN_KEY_USAGE"/>, <see cref="CERT_DIGITAL_SIGNATURE_KEY_USAGE"/>, <see cref="CERT_DATA_ENCIPHERMENT_KEY_USAGE"/>, <see cref="CERT_KEY_AGREEMENT_KEY_USAGE"/>,
        /// <see cref="CERT_KEY_CERT_SIGN_KEY_USAGE"/>, <see cref="CERT_KEY_ENCIPHERMENT_KEY_USAGE"/>, <see cref="CERT_NON_REPUDIATION_KEY_USAGE"/>.
        [DllImport("BBCertLib.dll", CharSet = CharSet.Unicode)]
        public static extern int CreateWindowsStore(string pDistinguishedName, int pKeyLength, byte pKeyUsage);

        /// <summary>
        /// Creates a subject self-signed certificate.
        /// </summary>
        /// <remarks>
        /// The certificates that are created automatically trust themselves.  This means that the private key can only sign certificates that are trusted; however, the private key can sign and verify itself as a subject test.
        /// </remarks>
        /// <param name="pDistinguishedName">The distinguished name (DN) to add to the newly created certificate.</param>
        /// <param name="pFriendlyName">The display name to identify the full certificate by console users.</param>
        /// <param name="pKeyBitLength">The length of the key used in signing the certificate.</param>
        /// <returns>A valid instance of the <see cref="X509Certificate2" /> class.</returns>
        public static X509Certificate2 CreateCertificate(X500DistinguishedName pDistinguishedName, string pFriendlyName, uint pKeyBitLength = 2048u)
        {
            IntPtr hProv;
            // A fresh GUID container name means every certificate gets its own new key set and
            // CRYPT_NEWKEYSET does not collide with an existing one.
            string szKeyContainerName = Guid.NewGuid().ToString();
            if (AdvApi32.CryptAcquireContext(out hProv, szKeyContainerName, String.Empty, ProviderTypes.PROV_RSA_FULL, CryptAcquireContextFlags.CRYPT_NEWKEYSET))
            {
                IntPtr hKeyExchange;
                // The key length goes in the upper 16 bits of the CryptGenKey flags; 2048 gives
                // 2048 << 16 = 0x08000000, combined with CRYPT_EXPORTABLE.
                var dwFlags = Constants.Flags.CRYPT_EXPORTABLE | (pKeyBitLength << 16);
                if (AdvApi32.CryptGenKey(hProv, AlgorithmTypes.AT_KEYEXCHANGE, dwFlags, out hKeyExchange))
                {
                    var bytesDN = pDistinguishedName.RawData;
                    // The encoded name is pinned so its address stays valid while native code
                    // reads it.
                    GCHandle pbDN = GCHandle.Alloc(bytesDN, GCHandleType.Pinned);

                    var pProvInfo = new CRYPT_KEY_PROV_INFO
                    {
                        ContainerName = szKeyContainerName, //The name of the key container to use with signing the certificate
                        KeySpec = AlgorithmTypes.AT_KEYEXCHANGE, //The key specification to retrieve from the container
                        ProviderType = ProviderTypes.PROV_RSA_FULL //The type of provider to use when retrieving from an HCRYPTPROV handle
                    };

                    DateTime today = DateTime.Today;
                    // Ten years is taken as 3650 days, so leap days shorten the validity slightly.
                    DateTime tenYears = DateTime.Today.AddDays(3650);

                    var pbEncoded = new CRYPTOAPI_BLOB()
                    {
                        cbData = bytesDN.Length,
                        pbData = pbDN.AddrOfPinnedObject()
                    };

                    var certContext = Crypt32.CertCreateSelfSignCertificate(hProv, pbEncoded, 0, pProvInfo, IntPtr.Zero,
                        Kernel32.ToSystemTime(today), Kernel32.ToSystemTime(tenYears), IntPtr.Zero);
                    // Freed only after CertCreateSelfSignCertificate, which is the last reader of
                    // the pinned buffer.
                    pbDN.Free();

                    if (certContext == IntPtr.Zero)
                    {
                        AdvApi32.CryptDestroyKey(hKeyExchange);
                        AdvApi32.CryptReleaseContext(hProv, 0);
                        throw new InvalidOperationException();
                    }

                    // The certificate is built from the context before that context is freed
                    // below.
                    var cert = new X509Certificate2(certContext);
                    cert.FriendlyName = pFriendlyName;

                    if (!Crypt32.CertFreeCertificateContext(certContext))
                    {
                        throw new InvalidOperationException();
                    }

                    AdvApi32.CryptDestroyKey(hKeyExchange);
                    if (!AdvApi32.CryptReleaseContext(hProv, 0))
                    {
                        throw new InvalidOperationException();
                    }

                    return cert;
                }
                else
                {
                    AdvApi32.CryptReleaseContext(hProv, 0);
                    throw new InvalidOperationException();
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Installs the certificate into the specified store.
        /// </summary>
        /// <param name="certificate">An instance of the <see cref="X509Certificate2" /> class to install.</param>
        /// <param name="name">An instance of the <see cref="StoreName" /> class to determine where the certificate should be installed.</param>
        /// <param name="location">An instance of the <see cref="StoreLocation" /> class to determine where the certificate should be installed.</param>
        /// <returns>True if successful; false otherwise</returns>
        public static bool InstallCertificate(X509Certificate2 certificate, StoreName name, StoreLocation location)
        {
            try
            {
                //we export and import the certificate to avoid handle acquisitions from the cert, the inital CreateCertificate method always produced key exchange failures for any signing/verification tasks
                X509Store store = new X509Store(name, location);
                try
                {
                    store.Open(OpenFlags.MaxAllowed);
                    // Re-importing from a PFX export gives a certificate that owns its key, stored in
                    // the machine key set and persisted so it outlives this process.
                    X509Certificate2 newCertificate = new X509Certificate2(certificate.Export(X509ContentType.Pfx), (string)null, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                    store.Add(newCertificate);
                }
                finally
                {
                    // store is closed even if Open, Export or Add throws; the failure is reported
                    // only as false.
                    store.Close();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Validate a buffer of 'Legacy XP' encrypted data using it's associated signed certificates.
        /// </summary>
        /// <param name="pData">Encrypted data to be validated.</param>
        /// <param name="pCert">CMS signature blob whose signers are verified against the data.</param>
        /// <returns>The certificates of all signers whose signatures were verified.</returns>
        public static List<X509Certificate2> ValidateAESForXP(Byte[] pData, Byte[] pCert)
        {
            IntPtr dataPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Byte)) * pData.Length);
            Marshal.Copy(pData, 0, dataPtr, pData.Length);

            IntPtr[] contentPtr = { dataPtr };
            int[] contentLength = { pData.Length };

            // A fixed container name is reused across calls; it is created only when opening the
            // existing one fails.
            String pszKeyContainer = "Mirilix Certificate Container";
            IntPtr hProv = IntPtr.Zero;

            if (!AdvApi32.CryptAcquireContext(out hProv, pszKeyContainer, null, ProviderTypes.PROV_RSA_AES,
                    0))
            {
                //attempt to create the new container before failing
                if (
                    !AdvApi32.CryptAcquireContext(out hProv, pszKeyContainer, null, ProviderTypes.PROV_RSA_AES,
                        CryptAcquireContextFlags.CRYPT_NEWKEYSET))
                {
                    int error = Marshal.GetLastWin32Error();
                    Marshal.FreeHGlobal(dataPtr);
                    throw new Win32Exception(error);
                }
            }

            var msgVerify = new Crypt32.CRYPT_VERIFY_MESSAGE_PARA();
            msgVerify.cbSize = Marshal.SizeOf(msgVerify);
            // Message encoding type value, here used for the signature message decoding.
            msgVerify.dwMsgEncodingType = 0x00010001;
            msgVerify.hCryptProv = hProv;
            msgVerify.pfnGetSignerCertificate = IntPtr.Zero;
            msgVerify.pvGetArg = IntPtr.Zero;

            var userCertificates = new List<X509Certificate2>();
            GCHandle pVerifiedCert = GCHandle.Alloc(IntPtr.Zero, GCHandleType.Pinned);

            try
            {
                int i = 0;
                // Signer indexes are tried in order from 0 until verification fails; every signer
                // verified before that is returned.
                while (Crypt32.CryptVerifyDetachedMessageSignature(
                    ref msgVerify, i, pCert, pCert.Length, 1, contentPtr, contentLength, pVerifiedCert.AddrOfPinnedObject()))
                {
                    // The native call writes a certificate context pointer into the pinned slot,
                    // read back through Target.
                    var cert = new X509Certificate2((IntPtr)pVerifiedCert.Target);
                    Crypt32.CertFreeCertificateContext((IntPtr)pVerifiedCert.Target);

                    userCertificates.Add(cert);
                    i++;
                }

                //the loop ends once no signer remains at the requested index, which is reported as CRYPT_E_NO_SIGNER
                var lastError = Marshal.GetLastWin32Error();
                // Any error other than the expected end-of-signers code means a real failure, and
                // it is thrown even if some signers were verified.
                if (lastError != unchecked((int)0x8009200E))
                {
                    throw new Win32Exception(lastError);
                }
            }
            finally
            {
                // Cleanup runs on every path after the context is acquired.
                pVerifiedCert.Free();
                AdvApi32.CryptReleaseContext(hProv, 0);
                Marshal.FreeHGlobal(dataPtr);
            }

            return userCertificates;
        }

    }
}
