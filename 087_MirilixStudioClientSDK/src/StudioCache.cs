using System;
using System.IO;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The SDK's on-disk cache of sessions, projects and their contents.
    /// </summary>
    public class StudioCache
    {
        /// <summary>
        /// A path provider made from two parts: a root folder and the path of a key below it.
        /// The root is read on every call, so a moved cache root is followed at once.
        /// </summary>
        public class ConstructablePathProvider<TKey> : IPathProvider<TKey>
        {
            private readonly Func<string> getRoot;
            private readonly Func<TKey, string> getSubPath;

            public ConstructablePathProvider(ICacheRootPathProvider rootPathProvider, Func<TKey, string> getSubPath)
                : this(rootPathProvider.GetBasePath, getSubPath)
            {
            }

            /// <summary>
            /// A provider with no root: the path is the key's path alone (a file name to put
            /// under a folder of the caller's).
            /// </summary>
            public ConstructablePathProvider(Func<TKey, string> getSubPath)
                : this(() => string.Empty, getSubPath)
            {
            }

            /// <summary>
            /// A root that gives an empty string leaves the key's path as it is (a bare file
            /// name, for one).
            /// </summary>
            public ConstructablePathProvider(Func<string> getRoot, Func<TKey, string> getSubPath)
            {
                this.getRoot = getRoot;
                this.getSubPath = getSubPath;
            }

            public string GetPath(TKey key)
            {
                return Path.Combine(getRoot(), getSubPath(key));
            }
        }
    }
}
