/*
 * Wraps a SafeRegistryHandle behind ISafeRegistryHandle, and every member forwards to the wrapped
 * handle. Dispose and Close both release the handle.
 */
using Microsoft.Win32.SafeHandles;


namespace SelviDex
{
    public class SafeRegistryHandleWrap : ISafeRegistryHandle
    {
        public SafeRegistryHandleWrap(SafeRegistryHandle safeRegistryHandle)
        {
            // The handle is stored as given, with no null check, and each member uses it directly.
            SafeRegistryHandleInstance = safeRegistryHandle;
        }

        public void Dispose()
        {
            SafeRegistryHandleInstance.Dispose();
        }

        public bool IsClosed
        {
            get { return SafeRegistryHandleInstance.IsClosed; }
        }

        public bool IsInvalid
        {
            get { return SafeRegistryHandleInstance.IsInvalid; }
        }

        public void Close()
        {
            SafeRegistryHandleInstance.Close();
        }

        /// <summary>
        /// Marks the handle invalid without releasing it, so a later Close or Dispose will not free
        /// the registry handle.
        /// </summary>
        public void SetHandleAsInvalid()
        {
            SafeRegistryHandleInstance.SetHandleAsInvalid();
        }

        public SafeRegistryHandle SafeRegistryHandleInstance { get; private set; }
    }
}
