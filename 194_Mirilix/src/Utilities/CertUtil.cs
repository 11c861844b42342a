/*
 * Creates and installs self-signed certificates through the native CryptoAPI, and collects every
 * signer of a detached PKCS#7 signature. CreateCertificate builds a new RSA key in a fresh key
 * container, then self-signs a certificate for it. InstallCertificate can then place that
 * certificate, with its private key, in a chosen X509 store. ValidateAESForXP stands alone: it
 * checks a signature against data using an AES-capable provider.
 */
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities.Interop; using KeyFlags = Mirilix.Core.Utilities.Interop.Constants.Flags;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Utilities
{
    public static class CertUtil
    {
        /// <summary>
        /// Bit values for the first byte of the X.509 key usage extension, passed as pKeyUsage to
        /// the native imports below.
        /// </summary>
        public const byte CERT_DIGITAL_SIGNATURE_KEY_USAGE = 0x80;
        public const byte CERT_NON_REPUDIATION_KEY_USAGE = 0x40;
        public const byte CERT_KEY_ENCIPHERMENT_KEY_USAGE = 0x20;
        public const byte CERT_DATA_ENCIPHERMENT_KEY_USAGE = 0x10;
        public const byte CERT_KEY_AGREEMENT_KEY_USAGE = 0x08;
        public const byte CERT_KEY_CERT_SIGN_KEY_USAGE = 0x04;
        public const byte CERT_OFFLINE_CRL_SIGN_KEY_USAGE = 0x02;
        public const byte CERT_CRL_SIGN_KEY_USAGE = 0x02;
        public const byte CERT_ENCIPHER_ONLY_KEY_USAGE = 0x01;

        /// <summary>
        /// HRESULT that CryptVerifyDetachedMessageSignature reports once the signer index passes
        /// the last signer; ValidateAESForXP treats it as the normal end of its loop, not as an
        /// error.
        /// </summary>
        private const uint CRYPT_E_NO_SIGNER = 0x8009200E;

        [DllImport("BBCertLib.dll", CharSet = CharSet.Unicode)]
        public static extern int CreatePFX(string pDistinguishedName, string pPFXPath, string pPFXPathword, int pKeyLength, byte pKeyUsage);

        [DllImport("BBCertLib.dll", CharSet = CharSet.Unicode)]
        public static extern int CreateWindowsStore(string pDistinguishedName, int pKeyLength, byte pKeyUsage);

        /// <summary>
        /// Returns a certificate valid from today's midnight for 3650 days, signed by its own new
        /// key; any CryptoAPI failure raises InvalidOperationException with no message.
        /// </summary>
        public static X509Certificate2 CreateCertificate(X500DistinguishedName pDistinguishedName, string pFriendlyName, uint pKeyBitLength = 2048)
        {

            IntPtr hCryptProv;
            // A new GUID as the container name means CRYPT_NEWKEYSET always asks for a container
            // that does not yet exist.
            string KeyName = Guid.NewGuid().ToString();
            if (!AdvApi32.CryptAcquireContext(out hCryptProv, KeyName, string.Empty, ProviderTypes.PROV_RSA_FULL, CryptAcquireContextFlags.CRYPT_NEWKEYSET))
            {
                throw new InvalidOperationException();
            }

            IntPtr hCryptKey;
            // CryptGenKey takes the key length in the upper 16 bits of its flags; for 2048 this
            // adds 2048 << 16 = 0x08000000 to CRYPT_EXPORTABLE.
            uint algFlags = (uint)KeyFlags.CRYPT_EXPORTABLE | (pKeyBitLength << 16);
            if (!AdvApi32.CryptGenKey(hCryptProv, AlgorithmTypes.AT_KEYEXCHANGE, algFlags, out hCryptKey))
            {
                AdvApi32.CryptReleaseContext(hCryptProv, 0);
                throw new InvalidOperationException();
            }

            byte[] asnEncode = pDistinguishedName.RawData;
            // The subject name bytes are pinned so their address can go into the CRYPTOAPI_BLOB;
            // the handle is freed straight after the native call, whether or not it succeeds.
            GCHandle handle = GCHandle.Alloc(asnEncode, GCHandleType.Pinned);

            var provInfo = new CRYPT_KEY_PROV_INFO
            {
                ContainerName = KeyName,
                KeySpec = AlgorithmTypes.AT_KEYEXCHANGE,
                ProviderType = ProviderTypes.PROV_RSA_FULL,
            };

            DateTime start = DateTime.Today;
            DateTime end = DateTime.Today.AddDays(3650); // expire in 10 years!

            var subjectName = new CRYPTOAPI_BLOB
            {
                cbData = asnEncode.Length,
                pbData = handle.AddrOfPinnedObject()
            };

            // The provider and the key info name the same container and key spec, so the
            // certificate is signed by, and linked to, the key made above.
            IntPtr ptrCert = Crypt32.CertCreateSelfSignCertificate(hCryptProv, subjectName, 0, provInfo, IntPtr.Zero, Kernel32.ToSystemTime(start), Kernel32.ToSystemTime(end), IntPtr.Zero);
            handle.Free();

            if (ptrCert == IntPtr.Zero)
            {
                AdvApi32.CryptDestroyKey(hCryptKey);
                AdvApi32.CryptReleaseContext(hCryptProv, 0);
                throw new InvalidOperationException();
            }

            // The managed certificate is built before ptrCert is freed and takes the friendly
            // name; the native context is released afterwards.
            var cert = new X509Certificate2(ptrCert);
            cert.FriendlyName = pFriendlyName; // stuff in our friendly name.

            if (Crypt32.CertFreeCertificateContext(ptrCert) == false)
            {
                throw new InvalidOperationException();
            }

            AdvApi32.CryptDestroyKey(hCryptKey);
            if (AdvApi32.CryptReleaseContext(hCryptProv, 0) == false)
            {
                throw new InvalidOperationException();
            }

            return cert;
        }

        /// <summary>
        /// Returns false on any exception, including a store that cannot be opened or an add that
        /// is refused.
        /// </summary>
        public static bool InstallCertificate(X509Certificate2 certificate, StoreName name, StoreLocation location)
        {
            try
            {
                X509Store store = new X509Store(name, location);
                try
                {
                    store.Open(OpenFlags.MaxAllowed);

                    // Exporting to PFX and importing again with MachineKeySet and PersistKeySet
                    // stores the private key in the machine key set, so the key stays with the
                    // certificate in the store.
                    byte[] certBytes = certificate.Export(X509ContentType.Pfx);
                    X509Certificate2 newCert = new X509Certificate2(certBytes, (string)null, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                    store.Add(newCert);
                }
                finally
                {
                    store.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// pCert holds the detached signature and pData the signed content; the result lists one
        /// certificate for each signer, in index order, and is empty when the signature has no
        /// signer.
        /// </summary>
        public static System.Collections.Generic.List<X509Certificate2> ValidateAESForXP(byte[] pData, byte[] pCert)
        {
            // test AES

            IntPtr pUS32 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * pData.Length);
            // The data is copied to unmanaged memory because the API takes an array of pointers to
            // the message parts; here there is a single part.
            Marshal.Copy(pData, 0, pUS32, pData.Length);
            IntPtr[] pMessage = new IntPtr[] { pUS32 };
            int[] pMessageSize = new int[] { pData.Length };

            string pContainer = "Default Persist Container";
            IntPtr pHandle = IntPtr.Zero;

            // The named container is opened first and created only if opening fails; if both fail,
            // the unmanaged copy is freed before the Win32 error is thrown.
            bool success = AdvApi32.CryptAcquireContext(out pHandle, pContainer, null, ProviderTypes.PROV_RSA_AES, 0);

            if (!success)
            {
                success = AdvApi32.CryptAcquireContext(out pHandle, pContainer, null, ProviderTypes.PROV_RSA_AES, CryptAcquireContextFlags.CRYPT_NEWKEYSET);
                if (!success)
                {
                    int error = Marshal.GetLastWin32Error();
                    Marshal.FreeHGlobal(pUS32);
                    Win32Exception w32ex = new Win32Exception(error);
                    throw w32ex;
                }
            }

            // Set up parameters
            Crypt32.CRYPT_VERIFY_MESSAGE_PARA pParams = new Crypt32.CRYPT_VERIFY_MESSAGE_PARA();
            pParams.cbSize = Marshal.SizeOf(pParams);
            pParams.dwMsgEncodingType = Crypt32.X509_ASN_ENCODING | Crypt32.PKCS_7_ASN_ENCODING;
            pParams.hCryptProv = pHandle;
            pParams.pfnGetSignerCertificate = IntPtr.Zero;
            pParams.pvGetArg = IntPtr.Zero;
            System.Collections.Generic.List<X509Certificate2> certs = new System.Collections.Generic.List<X509Certificate2>();
            // A pinned boxed IntPtr gives the native call a fixed address to write the signer's
            // certificate context to; Target reads that pointer back.
            GCHandle pSignerCertHand = GCHandle.Alloc(IntPtr.Zero, GCHandleType.Pinned);
            try
            {
                int signerCount = 0;
                while (true)
                {
                    // Signer indices are tried 0, 1, 2 and onward; with two signers, index 2 fails
                    // with CRYPT_E_NO_SIGNER and the loop ends after two certificates.
                    if (!Crypt32.CryptVerifyDetachedMessageSignature(
                            ref pParams,
                            signerCount,
                            pCert,
                            pCert.Length,
                            1,
                            pMessage,
                            pMessageSize,
                            pSignerCertHand.AddrOfPinnedObject()))
                    {
                        int error = Marshal.GetLastWin32Error();
                        if ((uint)error == CRYPT_E_NO_SIGNER)
                        {
                            break;
                        }
                        else
                        {
                            Win32Exception w32ex = new Win32Exception(error);
                            throw w32ex;
                        }
                    }
                    // The context is wrapped before it is freed, so the list holds the managed
                    // certificates.
                    X509Certificate2 cert = new X509Certificate2((IntPtr)pSignerCertHand.Target);

                    Crypt32.CertFreeCertificateContext((IntPtr)pSignerCertHand.Target);
                    certs.Add(cert);

                    signerCount++;
                }
            }
            finally
            {
                // Runs on success and on any thrown error, releasing the pinned handle, the
                // provider context and the unmanaged message copy.
                pSignerCertHand.Free();

                AdvApi32.CryptReleaseContext(pHandle, 0);

                Marshal.FreeHGlobal(pUS32);
            }

            return certs;
        }
    }
}
