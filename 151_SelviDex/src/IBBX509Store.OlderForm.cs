/*
 * Mirrors X509Store behind an interface: Open takes OpenFlags, Certificates exposes the
 * collection, Add and Remove variants change the contents, and IDisposable allows using.
 */
using System;
using System.Security.Cryptography.X509Certificates;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IBBX509Store : IDisposable
	{
		X509Certificate2Collection Certificates { get; }

		StoreLocation Location { get; }

		IntPtr StoreHandle { get; }

		string Name { get; }

		void Open(OpenFlags flags);

		void Close();

		void Add(X509Certificate2 certificate);

		void AddRange(X509Certificate2Collection certificates);

		void Remove(X509Certificate2 certificate);

		void RemoveRange(X509Certificate2Collection certificates);
	}
#pragma warning restore CS1591
}
