/*
 * Reads certificates from one Windows certificate store, by default the local machine's personal
 * store, and also serves as an equality comparer that treats certificates with the same thumbprint
 * as equal. GetCertificates opens the store read-only, copies its contents into a new list and
 * closes the store before returning, so callers get a snapshot that later store changes do not
 * alter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Mirilix.Studio.Installer.CustomBA.Model
{
    public class X509CertificateRepository : IEqualityComparer<X509Certificate2>
    {
        private readonly StoreName storeName;
        private readonly StoreLocation storeLocation;

        public X509CertificateRepository()
            : this(StoreName.My, StoreLocation.LocalMachine)
        {            
        }

        public X509CertificateRepository(StoreName storeName, StoreLocation storeLocation)
        {
            this.storeName = storeName;
            this.storeLocation = storeLocation;
        }

        public IEnumerable<X509Certificate2> GetCertificates()
        {
            List<X509Certificate2> list = new List<X509Certificate2>();

            X509Store store = new X509Store(this.storeName, this.storeLocation);
            // The finally block closes the store even when Open or the copy throws.
            try
            {
                store.Open(OpenFlags.ReadOnly);                    
                list.AddRange(store.Certificates.OfType<X509Certificate2>());
            }
            finally
            {
                store.Close();
            }
            
            return list;
        }

        public Boolean Equals(X509Certificate2 x, X509Certificate2 y)
        {
            return x.Thumbprint == y.Thumbprint;
        }

        public Int32 GetHashCode(X509Certificate2 obj)
        {
            return obj.Thumbprint.GetHashCode();
        }
    }
}
