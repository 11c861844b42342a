/*
 * Wraps System.Security.Cryptography.X509Certificates.X509Store behind IBBX509Store. Each
 * constructor builds the underlying store from the matching X509Store constructor, and every
 * operation forwards to it. Certificates is the one member with its own state: once set, it
 * replaces the store's live collection for reads. Open has to be called before the add and remove
 * calls or reads of Certificates from the store, and Close or Dispose releases the store.
 */
using System;
using System.Security.Cryptography.X509Certificates;


namespace SelviDex
{
    public class SOLDAZA509Store : IBBX509Store
    {
        /// <summary>
        /// With no arguments, X509Store targets the current user's personal store.
        /// </summary>
        public SOLDAZA509Store()
        {
            X509StoreInstance = new X509Store();
        }

        public SOLDAZA509Store(string storeName)
        {
            X509StoreInstance = new X509Store(storeName);
        }

        /// <summary>
        /// Wraps an existing native store handle rather than opening a store by name.
        /// </summary>
        public SOLDAZA509Store(IntPtr storeHandle)
        {
            X509StoreInstance = new X509Store(storeHandle);
        }

        public SOLDAZA509Store(string storeName, StoreLocation storeLocation)
        {
            X509StoreInstance = new X509Store(storeName, storeLocation);
        }

        public SOLDAZA509Store(StoreName storeName, StoreLocation storeLocation)
        {
            X509StoreInstance = new X509Store(storeName, storeLocation);
        }

        public SOLDAZA509Store(StoreName storeName)
        {
            X509StoreInstance = new X509Store(storeName);
        }

        public SOLDAZA509Store(StoreLocation storeLocation)
        {
            X509StoreInstance = new X509Store(storeLocation);
        }

        public X509Store X509StoreInstance { get; private set; }

        /// <summary>
        /// A collection set through Certificates; it stays null until it is set.
        /// </summary>
        private X509Certificate2Collection _certificates;
        /// <summary>
        /// Reads return the assigned collection if there is one, otherwise the store's own
        /// collection. Assigning null restores the store's collection.
        /// </summary>
        public X509Certificate2Collection Certificates { get { return _certificates ?? X509StoreInstance.Certificates; } set { _certificates = value; } }
        public StoreLocation Location { get { return X509StoreInstance.Location; } }
        public IntPtr StoreHandle { get { return X509StoreInstance.StoreHandle; } }
        public string Name { get { return X509StoreInstance.Name; } }

        public void Open(OpenFlags flags)
        {
            X509StoreInstance.Open(flags);
        }

        /// <summary>
        /// Add, AddRange, Remove and RemoveRange act on the underlying store only. An assigned
        /// Certificates collection is not updated by them.
        /// </summary>
        public void Add(X509Certificate2 certificate)
        {
            X509StoreInstance.Add(certificate);
        }

        public void AddRange(X509Certificate2Collection certificates)
        {
            X509StoreInstance.AddRange(certificates);
        }

        public void Remove(X509Certificate2 certificate)
        {
            X509StoreInstance.Remove(certificate);
        }

        public void RemoveRange(X509Certificate2Collection certificates)
        {
            X509StoreInstance.RemoveRange(certificates);
        }

        public void Close()
        {
            X509StoreInstance.Close();
        }

        public void Dispose()
        {
            X509StoreInstance.Dispose();
        }
    }
}
