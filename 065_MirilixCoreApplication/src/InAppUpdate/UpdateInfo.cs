/*
 * Immutable description of one available update, holding its version, download URL, size in bytes,
 * expected hash, product name and release note. Json.NET fills it through the marked constructor.
 */
using Newtonsoft.Json;

namespace Mirilix.Core.Application.InAppUpdate
{
    public class UpdateInfo
    {
        /// <summary>
        /// Missing JSON values take the parameter defaults, so absent fields are null and an absent
        /// size is 0.
        /// </summary>
        [JsonConstructor]
        public UpdateInfo(string version = null, string url = null, int fileSize = 0, string hash = null, string productName = null, string releaseNote = null)
        {
            Version = version;
            Url = url;
            FileSize = fileSize;
            Hash = hash;
            ProductName = productName;
            ReleaseNote = releaseNote;
        }

        public string Version { get; }

        public string Url { get; }

        public int FileSize { get; }

        public string Hash { get; }

        public string ProductName { get; }

        public string ReleaseNote { get; }
    }
}
