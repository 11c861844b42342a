using Mirilix.Core.Utilities.Interop;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Security.Cryptography;

namespace Mirilix.Core.Utilities
{
    public static class CertUtil
    {
        // Key usage bits
        public const byte CERT_DIGITAL_SIGNATURE_KEY_USAGE = 0x80;
        public const byte CERT_NON_REPUDIATION_KEY_USAGE   = 0x40;
        public const byte CERT_KEY_ENCIPHERMENT_KEY_USAGE  = 0x20;
        public const byte CERT_DATA_ENCIPHERMENT_KEY_USAGE = 0x10;
        public const byte CERT_KEY_AGREEMENT_KEY_USAGE     = 0x08;
        public const byte CERT_KEY_CERT_SIGN_KEY_USAGE     = 0x04;
        public const byte CERT_OFFLINE_CRL_SIGN_KEY_USAGE  = 0x02;
        /// <summary>
        /// Holds the same bit value as the offline CRL sign flag.
        /// </summary>
        public const byte CERT_CRL_SIGN_KEY_USAGE          = 0x02;
        public const byte CERT_ENCIPHER_ONLY_KEY_USAGE     = 0x01;

        #region Dll Imports
        [DllImport("BBCertLib.dll", CharSet = CharSet.Unicode)]
        public static extern int CreatePFX(string pDistinguishedName, string pPFXPath, string pPFXPathword, int pKeyLength, byte pKeyUsage);

        [DllImport("BBCertLib.dll", CharSet = CharSet.Unicode)]
        public static extern int CreateWindowsStore(string pDistinguishedName, int pKeyLength, byte pKeyUsage);
        #endregion

        /// <summary>
        /// Create an X509Certificate2 on the device
        /// </summary>
        /// <param name="pDistinguishedName">Name of the subject</param>
        /// <param name="pFriendlyName">Friendly name for the certificate</param>
        /// <param name="pKeyBitLength">Length of the private key</param>
        /// <returns></returns>
        public static X509Certificate2 CreateCertificate(X500DistinguishedName pDistinguishedName, string pFriendlyName, uint pKeyBitLength = 2048)
        {
            IntPtr hProv;
            // A new GUID container name means CRYPT_NEWKEYSET never finds an existing key set. The
            // container persists after the handle is released.
            string szProvName = Guid.NewGuid().ToString();

            // Create new keys
            if (AdvApi32.CryptAcquireContext(out hProv, szProvName, string.Empty, ProviderTypes.PROV_RSA_FULL, CryptAcquireContextFlags.CRYPT_NEWKEYSET))
            {
                IntPtr hKey;

                // Add the key length to upper 16 bits of the flags
                UInt32 flags = (UInt32)GenKeyFlags.CRYPT_EXPORTABLE | (UInt32)(pKeyBitLength << 16);
                if (AdvApi32.CryptGenKey(hProv, AlgorithmTypes.AT_KEYEXCHANGE, flags, out hKey))
                {
                    // Form the CRYPTOAPI_BLOB for the subject name
                    byte[] rawDistName = pDistinguishedName.RawData;
                    // The buffer is pinned so that its address stays valid while
                    // CertCreateSelfSignCertificate reads the blob. It is freed right after that
                    // call.
                    GCHandle gcDistName = GCHandle.Alloc(rawDistName, GCHandleType.Pinned);

                    CRYPT_KEY_PROV_INFO keyProvInfo = new CRYPT_KEY_PROV_INFO
                    {
                        ContainerName = szProvName,
                        KeySpec       = AlgorithmTypes.AT_KEYEXCHANGE,
                        ProviderType  = ProviderTypes.PROV_RSA_FULL
                    };

                    // Validity starts at local midnight today and runs 3650 days, which ignores
                    // leap days.
                    DateTime begin = DateTime.Today;
                    DateTime end   = DateTime.Today.AddDays(365 * 10);

                    CRYPTOAPI_BLOB blob = new CRYPTOAPI_BLOB
                    {
                        cbData = rawDistName.Length,
                        pbData = gcDistName.AddrOfPinnedObject()
                    };

                    IntPtr pCert = Crypt32.CertCreateSelfSignCertificate(hProv, blob, 0, keyProvInfo, IntPtr.Zero, Kernel32.ToSystemTime(begin), Kernel32.ToSystemTime(end), IntPtr.Zero);

                    // The pin can be released at this point because the native context no longer
                    // refers to the caller's name buffer.
                    gcDistName.Free();

                    if (pCert == IntPtr.Zero)
                    {
                        AdvApi32.CryptDestroyKey(hKey);
                        AdvApi32.CryptReleaseContext(hProv, 0);
                        throw new InvalidOperationException();
                    }

                    // Create the managed class
                    X509Certificate2 managedCert = new X509Certificate2(pCert);

                    // Do some clean up
                    managedCert.FriendlyName = pFriendlyName;

                    if (!Crypt32.CertFreeCertificateContext(pCert)) throw new InvalidOperationException();
                    AdvApi32.CryptDestroyKey(hKey);
                    if (!AdvApi32.CryptReleaseContext(hProv, 0))    throw new InvalidOperationException();

                    return managedCert;
                }

                AdvApi32.CryptReleaseContext(hProv, 0);
                throw new InvalidOperationException();
            }

            throw new InvalidOperationException();
        }


        /// <summary>
        /// Install an X509Certificate2 into the Windows trusted certificate store.
        /// </summary>
        /// <param name="certificate">Certificate to install.</param>
        /// <param name="name">Name of store, eg. StoreName.My.</param>
        /// <param name="location">Store location, eg. StoreLocation.LocalMachine.</param>
        /// <returns>True if certificate was successfully installed, False otherwise.</returns>
        public static bool InstallCertificate(X509Certificate2 certificate, StoreName name, StoreLocation location)
        {
            try
            {
                X509Store store = new X509Store(name, location);
                // MaxAllowed opens the store with the highest access the caller is granted. Any
                // failure, such as lacking rights to LocalMachine, makes the method return false.
                try
                {
                    store.Open(OpenFlags.MaxAllowed);

                    // A PFX round trip with a null password re-imports the key into a persisted
                    // machine key set, so the private key stays with the stored certificate.
                    var importedCertificate = new X509Certificate2(certificate.Export(X509ContentType.Pfx, (string)null),
                                           (string)null,
                                           X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

                    store.Add(importedCertificate);
                }
                finally
                {
                    store.Close();
                }

                return true;
            }
            catch
            {
                // On some OS's we are unable to install certificates into the store.
                return false;
            }
        }


        /// <summary>
        /// Verifies a detached message signature over the data using an AES cryptographic provider
        /// </summary>
        /// <param name="pData">The bytes to validate the certificate signature against</param>
        /// <param name="pCert">The encoded signed message holding the signature for the data bytes</param>
        /// <returns>The certificates of the signers of the message</returns>
        public static List<X509Certificate2> ValidateAESForXP(byte[] pData, byte[] pCert)
        {
            // Constructing the array of handles to pass to CryptVerifyDetachedMessageSignature and populating it with the data
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * pData.Length);
            Marshal.Copy(pData, 0, unmanagedPointer, pData.Length);

            IntPtr[] rgpbToBeSigned = new IntPtr[] { unmanagedPointer };

            // Constructing the array of sizes to pass to CryptVerifyDetachedMessageSignature and populating it with the sizes of the data
            var rgcbToBeSigned = new int[] { pData.Length };

            // The method reuses the named container when it exists and creates it only if opening
            // it fails.
            string providerName = "Mirilix Certificate Container";

            // So we need to create a handle to a cryptographic service provider. The result is the handle cryptSvcProvHandle.
            IntPtr cryptSvcProvHandle = IntPtr.Zero;
            if (!AdvApi32.CryptAcquireContext(
                out cryptSvcProvHandle, providerName, null, ProviderTypes.PROV_RSA_AES, 0))
            {
                // Cryptographic Service Provider wasn't created, for various reasons. Lets create a new one.
                if (!AdvApi32.CryptAcquireContext(
                    out cryptSvcProvHandle, providerName, null, ProviderTypes.PROV_RSA_AES, CryptAcquireContextFlags.CRYPT_NEWKEYSET))
                {
                    int error = Marshal.GetLastWin32Error();
                    Marshal.FreeHGlobal(unmanagedPointer);
                    throw new Win32Exception(error);
                }
            }

            Crypt32.CRYPT_VERIFY_MESSAGE_PARA cryptVerifyMessagePara = new Crypt32.CRYPT_VERIFY_MESSAGE_PARA();
            cryptVerifyMessagePara.cbSize                                  = Marshal.SizeOf<Crypt32.CRYPT_VERIFY_MESSAGE_PARA>(cryptVerifyMessagePara);
            cryptVerifyMessagePara.dwMsgEncodingType                       = (uint)( EncodingTypes.PKCS_7_ASN_ENCODING | EncodingTypes.X509_ASN_ENCODING );
            cryptVerifyMessagePara.hCryptProv                              = cryptSvcProvHandle;
            cryptVerifyMessagePara.pfnGetSignerCertificate                 = IntPtr.Zero;
            cryptVerifyMessagePara.pvGetArg                                = IntPtr.Zero;

            List<X509Certificate2> managedCerts = new List<X509Certificate2>();

            // A pinned IntPtr slot receives the signer certificate context that each verify call
            // returns through this address.
            GCHandle handle = GCHandle.Alloc(IntPtr.Zero, GCHandleType.Pinned);
            try
            {
                int i = 0;
                // Signer indexes start at 0 and count up until the API reports an error. One
                // specific code ends the loop normally and every other code throws.
                while (true)
                {
                    if (!Crypt32.CryptVerifyDetachedMessageSignature(
                        ref cryptVerifyMessagePara,
                        i,
                        pCert, pCert.Length, 1, rgpbToBeSigned, rgcbToBeSigned, handle.AddrOfPinnedObject()))
                    {
                        int error = Marshal.GetLastWin32Error();
                        if (error == -2146885618) break;
                        throw new Win32Exception(error);
                    }

                    // Create a new X509Certificate2 and add to the managed list
                    X509Certificate2 tempCert = new X509Certificate2((IntPtr)handle.Target);

                    // The managed certificate is built from the context before the native context
                    // is freed here.
                    Crypt32.CertFreeCertificateContext((IntPtr)handle.Target);
                    managedCerts.Add(tempCert);

                    i++;
                }


            }
            finally
            {
                // These run on both break and throw, so the pin, the provider handle and the
                // copied data are always released.
                handle.Free();
                AdvApi32.CryptReleaseContext(cryptSvcProvHandle, 0);
                Marshal.FreeHGlobal(unmanagedPointer);
            }

            return managedCerts;
        }
    }
}
