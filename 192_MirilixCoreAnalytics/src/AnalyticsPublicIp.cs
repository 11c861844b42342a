/*
 * Supplies the user's public IPv4 address with its last octet zeroed, preferring a value cached on
 * disk over a web lookup. GetAnonymizedIp asks the cache first. A miss, or an entry older than 30
 * days, triggers PublicIpFetcher, and the fetched address is cut to three octets, written to the
 * cache file and returned with ".0" appended. If the lookup fails, an expired cached value is
 * still returned. Errors while fetching, reading or writing are caught and turned into empty
 * results.
 */
using System.IO;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Analytics
{
    public class AnalyticsPublicIp
    {
        private readonly IPublicIpCache _cache;
        private readonly IPublicIpFetcher _ipFetcher;
        private readonly IDirectorySource _directory;
        private readonly IFileSourceFactory _fileSourceFactory;

        public AnalyticsPublicIp(IDirectorySource directory, IFileSourceFactory fileSourceFactory)
        {
            _cache = new PublicIpCache(directory, fileSourceFactory);
            _ipFetcher = new PublicIpFetcher();
            _directory = directory;
            _fileSourceFactory = fileSourceFactory;
        }

        /// <summary>
        /// Takes both collaborators as given; either may be null, and the null-conditional calls
        /// below then yield empty strings.
        /// </summary>
        public AnalyticsPublicIp(IPublicIpCache cache, IPublicIpFetcher fetcher)
        {
            _cache = cache;
            _ipFetcher = fetcher;
        }

        public string GetIp()
        {
            // Returns the non-anonymized public ip address.
            return _ipFetcher?.GetPublicIp() ?? "";
        }

        /// <summary>
        /// Returns the anonymized Public IP address of the user. The last octet is replaced with "0". <br/>
        /// ie. the full address "203.0.113.25" becomes the anonymized "203.0.113.0"
        /// </summary>
        /// <returns></returns>
        public string GetAnonymizedIp()
        {
            string anonymizedIp = "";
            // success stays null when there is no cache, and the ?? false in the next line treats
            // that as a miss.
            bool? success = _cache?.ReadCachedIp(out anonymizedIp);
            if (success ?? false)
            {
                return anonymizedIp;
            }

            string externalIp = GetIp();

            if (string.IsNullOrEmpty(externalIp))
            {
                // ReadCachedIp sets anonymizedIp even for an expired entry, so a failed lookup
                // still returns that stale value.
                return string.IsNullOrEmpty(anonymizedIp)
                    ? ""
                    : anonymizedIp;
            }

            return _cache?.WriteCachedIp(externalIp) ?? "";
        }
    }

    public class PublicIpFetcher : IPublicIpFetcher
    {
        private const string Ipserviceurl = "https://util.example/getip";
        public string GetPublicIp()
        {
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    // Blocks on the async call; any network or timeout error lands in the catch
                    // and gives "".
                    Task<string> response = client.GetStringAsync(Ipserviceurl);
                    response.Wait();
                    if (!string.IsNullOrEmpty(response.Result))
                    {
                        var temp = response.Result.Split(':');
                        if (temp.Length == 2)
                        {
                            return temp[1].Trim('{', '}', '\"');
                        }
                    }
                }
                catch
                {
                    return "";
                }
            }
            return "";
        }
    }

    public class PublicIpCache : IPublicIpCache
    {
        private const string Cachefilename = "AnalyticsLocationAddress.dat";
        private readonly IFileSourceFactory _fileFactory;
        private readonly string _cacheFilePath;

        public PublicIpCache(IDirectorySource directory, IFileSourceFactory fileFactory)
        {
            _fileFactory = fileFactory;
            // Creates the cache directory if it is missing, so later writes to the cache file have
            // a folder to go into.
            if (!directory.Exists())
            {
                directory.CreateDirectory();
            }
            _cacheFilePath = System.IO.Path.Combine(directory.DirectoryPath, Cachefilename);
        }

        public PublicIpCache(string cachePath, IFileSourceFactory fileFactory)
        {
            _fileFactory = fileFactory;
            _cacheFilePath = cachePath;
        }

        public bool ReadCachedIp(out string ip)
        {
            ip = "";
            IFileSource file = _fileFactory.Create(_cacheFilePath, false);
            try
            {
                if (file.FileExists())
                {
                    // The file holds only three octets, so ".0" is appended on read; ip is set
                    // even when the age check then fails.
                    ip = file.ReadAllText() + ".0";
                    // Creation time is used for the age check; writing the cache resets it, so the
                    // entry expires 30 days after it was last written.
                    if ((DateTime.Now - file.GetCreationTime()).TotalDays < 30)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // Any file error is reported as a miss with an empty address.
                ip = "";
                return false;
            }
            return false;
        }

        //Only write the 3 octets out to a file.
        //Data retrieved has a final '.0' appended. (203.0.113.0) 
        public string WriteCachedIp(string ip)
        {
            string anon = "";
            try
            {
                using (StreamWriter writer = _fileFactory.Create(_cacheFilePath, false).CreateStreamWriter())
                {
                    //See if this is getting the first 3 octets

                    var octets = ip.Split('.');
                    // Text with fewer than three dot-separated parts, such as an IPv6 address,
                    // writes nothing and returns "".
                    if (octets.Length >= 3)
                    {
                        writer.Write(octets[0] + "." + octets[1] + "." + octets[2]);
                        anon = octets[0] + "." + octets[1] + "." + octets[2] + ".0";
                    }
                }
                // Resets the creation time to now, because ReadCachedIp measures the 30-day age
                // from it.
                _fileFactory.Create(_cacheFilePath, false).SetCreationTime(DateTime.Now);
            }
            catch
            {
                // If writing the file fails, the caller still gets the anonymized address, but
                // nothing is cached.
                var parts = ip.Split('.');
                if (parts.Length >= 3)
                {
                    anon = parts[0] + "." + parts[1] + "." + parts[2] + ".0";
                }
            }
            return anon;
        }
    }
}
