/*
 * Logs on with the given account, domain and password, then impersonates that account on the
 * current thread from construction until disposal. The constructor gets a token, wraps it in a
 * WindowsIdentity and starts impersonation. A failed logon throws InvalidOperationException before
 * any impersonation begins. Dispose or the finalizer undoes the impersonation, then releases the
 * context, identity and token in that order. The disposed flag makes repeated disposal do nothing.
 */
using System;
using System.Security.Principal;
using Mirilix.Studio.Management.Win32Extensions;

namespace Mirilix.Studio.Management
{
    public class WindowsIdentityImpersonation : IDisposable
    {
        private const int LogonTypeInteractive = 2;
        private const int LogonProviderDefault = 0;

        private SafeTokenHandle accessTokenHandle;
        private WindowsIdentity identity;
        private WindowsImpersonationContext context;
        private bool disposed = false;

        public WindowsIdentityImpersonation(string samAccountName, string domainName, string password)
        {
            bool isSuccess = NativeMethods.LogonUser(samAccountName, domainName, password, LogonTypeInteractive, LogonProviderDefault, out this.accessTokenHandle);

            if (!isSuccess)
            {
                throw new InvalidOperationException($"Unable to login as {samAccountName} with the domain: {domainName}.");
            }

            identity = new WindowsIdentity(this.accessTokenHandle.DangerousGetHandle());
            context = identity.Impersonate();
        }

        ~WindowsIdentityImpersonation()
        {
            this.Dispose(false);
        }

        protected bool Disposed
        {
            get { return this.disposed; }
            set { this.disposed = value; }
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed cleanup runs only on an explicit Dispose, while unmanaged cleanup runs on both
        /// paths; the flag is set last.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.Disposed)
            {
                return;
            }

            if (disposing)
            {
                this.DisposeManagedResources();
            }

            this.DisposeUnmanagedResources();

            this.Disposed = true;
        }

        protected virtual void DisposeManagedResources()
        {
        }

        protected virtual void DisposeUnmanagedResources()
        {
            if (this.context != null)
            {
                // Undo runs first, so the thread returns to its own identity before the context,
                // identity and token are released.
                this.context.Undo();
            }

            if (this.context != null)
            {
                this.context.Dispose();
            }

            if (this.identity != null)
            {
                this.identity.Dispose();
            }

            if (this.accessTokenHandle != null)
            {
                this.accessTokenHandle.Dispose();
            }
        }
    }
}
