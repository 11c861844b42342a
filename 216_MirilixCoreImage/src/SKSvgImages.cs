using SkiaSharp.Extended.Svg;
using System.Collections.Concurrent;
using System.Reflection;

namespace Mirilix.Core.Image
{
    /// <summary>
    /// Provides base <see cref="SKSvg"/> loading implementations.
    /// </summary>
    public abstract class SKSvgImages : IImages<SKSvg>
    {
        /// <summary>
        /// Keyed by the themed name, so light and dark variants of the same icon are cached
        /// separately.
        /// </summary>
        private readonly ConcurrentDictionary<string, SKSvg> _cache;
        private readonly IResourceLoader _loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="SKSvgImages"/> class for embedded resources.
        /// </summary>
        public SKSvgImages()
        {
            _cache = new ConcurrentDictionary<string, SKSvg>();
            // Resources are always read from the assembly holding this base class, even for
            // subclasses defined elsewhere.
            _loader = new EmbeddedResourceLoader(typeof(SKSvgImages).GetTypeInfo().Assembly);
        }

        /// <summary>
        /// Removes all keys and values from the cache.
        /// </summary>
        public virtual void ClearCache()
        {
            _cache.Clear();
        }

        /// <inheritdoc/>
        public virtual SKSvg GetImage(string name)
        {
            // Null or empty names short-circuit to null; neither the loader nor the cache sees
            // them.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var fullName = GetFullName(name);
            // Concurrent callers may both miss here and each load the image; TryAdd keeps the
            // first one and the other caller still gets its own copy.
            if (_cache.TryGetValue(fullName, out var cachedImage))
            {
                return cachedImage;
            }

            var svg = LoadImage(fullName);
            // Misses are not cached, so a missing resource is looked up again on every request.
            if (svg != null)
            {
                _cache.TryAdd(fullName, svg);
            }

            return svg;
        }

        /// <summary>
        /// Transform image name into a theme image name.
        /// </summary>
        /// <param name="name">Image name.</param>
        /// <returns>A full themed image name.</returns>
        protected abstract string GetFullName(string name);

        /// <summary>
        /// Load image by name using the IResourceLoader.
        /// </summary>
        /// <param name="name">Image resource path.</param>
        /// <returns>An image.</returns>
        protected virtual SKSvg LoadImage(string name)
        {
            // The stream is disposed after parsing; the loaded picture does not keep it.
            using (var stream = _loader.GetStream(name))
            {
                if (stream != null)
                {
                    var svg = new SKSvg();
                    svg.Load(stream);
                    return svg;
                }
            }

            return null;
        }
    }
}
