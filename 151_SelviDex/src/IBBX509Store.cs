/*
 * Wraps an X509 certificate store behind a disposable interface that exposes its location, name,
 * native handle and certificates. It opens with OpenFlags, closes, and adds or removes single
 * certificates or whole collections.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace SelviDex
{
    /// <summary>
    /// I Mirilix X509 Store
    /// </summary>
    public interface IBBX509Store : IDisposable
    {
        X509Certificate2Collection Certificates { get; }

        StoreLocation Location { get; }

        nint StoreHandle { get; }

        string Name { get; }

        void Open(OpenFlags flags);

        void Close();

        void Add(X509Certificate2 certificate);

        void AddRange(X509Certificate2Collection certificates);

        void Remove(X509Certificate2 certificate);

        void RemoveRange(X509Certificate2Collection certificates);
    }
}
