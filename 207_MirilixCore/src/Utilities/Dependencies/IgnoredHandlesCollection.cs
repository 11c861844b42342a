/*
 * Keeps the set of native handles that AUtilitiesFactory exposes through GetIgnoredHandles; every
 * operation locks the set, so callers on different threads run one at a time.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Dependencies
{
    public class IgnoredHandlesCollection : IIgnoredHandlesCollection
    {
        private readonly HashSet<IntPtr> _ignoredHandles = new HashSet<IntPtr>();

        /// <summary>
        /// Adding a handle that is already present, or removing one that is absent, leaves the set
        /// unchanged.
        /// </summary>
        public void Add(IntPtr handle)
        {
            lock (_ignoredHandles)
                _ignoredHandles.Add(handle);
        }

        public void Remove(IntPtr handle)
        {
            lock (_ignoredHandles)
                _ignoredHandles.Remove(handle);
        }

        public bool Contains(IntPtr handle)
        {
            lock (_ignoredHandles)
                return _ignoredHandles.Contains(handle);
        }
    }
}
