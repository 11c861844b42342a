using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    /// <summary>
    /// Keeps one value per key as a JSON file at the path the provider gives for the key. A
    /// value of a derived type keeps its type name in the file, so it reads back as that type.
    /// </summary>
    public class AsyncJsonDotNetRepository<TKey, TMetadata> : IAsyncRepository<TKey, TMetadata>
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        private readonly IPathProvider<TKey> pathProvider;
        private readonly IStudioLogger logger;

        public AsyncJsonDotNetRepository(IPathProvider<TKey> pathProvider, IStudioLogger logger = null)
        {
            this.pathProvider = pathProvider;
            this.logger = logger;
        }

        public Task Create(TKey key, TMetadata metadata)
        {
            return Update(key, metadata);
        }

        /// <summary>
        /// The default value when nothing is stored for the key.
        /// </summary>
        public Task<TMetadata> Retrieve(TKey key)
        {
            return Task.Run(() => Read<TMetadata>(pathProvider.GetPath(key)));
        }

        /// <summary>
        /// Replaces the stored value; the folder is made when missing.
        /// </summary>
        public Task Update(TKey key, TMetadata metadata)
        {
            return Task.Run(() => Write(pathProvider.GetPath(key), metadata));
        }

        public Task Delete(TKey key)
        {
            return Task.Run(() =>
            {
                var path = pathProvider.GetPath(key);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            });
        }

        internal static T Read<T>(string path)
        {
            if (!File.Exists(path))
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), Settings);
        }

        internal static void Write<T>(string path, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(value, typeof(T), Settings));
        }
    }
}
