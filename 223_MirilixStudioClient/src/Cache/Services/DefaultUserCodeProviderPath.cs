using System;
using System.IO;

namespace Mirilix.Studio.Client.Cache.Services
{
    /// <summary>
    /// The path of the single mapping file that all user codes share.
    /// </summary>
    public class DefaultUserCodeProviderPath : IPathProvider
    {
        private string GetBasePath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = System.IO.Path.Combine(path, "Mirilix");
            
            return path;
        }

        /// <summary>
        /// Gets path for the user handle mapping location.
        /// </summary>
        /// <returns>User code mappings</returns>
        public string GetPath()
        {
            string path = GetBasePath();

            // Created before the path is returned, so writers that use FileMode.Create find the
            // parent folder.
            Directory.CreateDirectory(path);

            //  Mapping Path
            path = Path.Combine(path, "mapping.xml");

            return path;
        }
    }
}
