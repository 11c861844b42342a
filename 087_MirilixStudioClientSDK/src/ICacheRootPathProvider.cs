/*
 * Contract that returns a base path string for cache storage.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public interface ICacheRootPathProvider
    {
        String GetBasePath();
    }
}
