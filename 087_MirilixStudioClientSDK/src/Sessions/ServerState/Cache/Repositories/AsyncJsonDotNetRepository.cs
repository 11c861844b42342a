using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    /// <summary>
    /// Keeps one value per key as a JSON file at the path the provider gives for the key. A
    /// value of a derived type keeps its type name in the file, so it reads back as that type; a
    /// dictionary keyed by an object (a markup id ...) is kept as its key/value pairs, so its keys read
    /// back as objects.
    /// </summary>
    public class AsyncJsonDotNetRepository<TKey, TMetadata> : IAsyncRepository<TKey, TMetadata>
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, ContractResolver = new ObjectKeyedDictionaryResolver() };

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

        private class ObjectKeyedDictionaryResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                var dictionary = new[] { objectType }.Concat(objectType.GetInterfaces())
                    .FirstOrDefault(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>));
                var keyType = dictionary?.GetGenericArguments()[0];

                return keyType != null && keyType.IsClass && keyType != typeof(string)
                    ? CreateArrayContract(objectType)
                    : base.CreateContract(objectType);
            }
        }
    }
}
