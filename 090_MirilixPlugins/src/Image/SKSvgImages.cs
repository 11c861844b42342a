using System.Collections.Concurrent;
using System.Reflection;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Plugins.Image
{
    public abstract class SKSvgImages : IImages<SKSvg>
    {
        private readonly ConcurrentDictionary<string, SKSvg> _cache;
        private readonly IResourceLoader _loader;

        /// <summary>
        /// Gets the full name of the image resource. Lets the derived class
        /// handle the specifics required to load the correct image.
        /// </summary>
        /// <param name="name">The partial name of the image resource.</param>
        /// <returns>The fully qualified image name.</returns>
        protected abstract string GetFullName(string name);

        /// <summary>
        /// Initializes a new instance of the <see cref="SKSvgImages"/> class.
        /// </summary>
        public SKSvgImages()
        {
            _cache = new ConcurrentDictionary<string, SKSvg>();
            // Resources are read from the assembly that defines SKSvgImages, not from the derived
            // class's assembly.
            _loader = new EmbeddedResourceLoader(typeof(SKSvgImages).GetTypeInfo().Assembly);
        }

        /// <inheritdoc />
        public virtual void ClearCache()
        {
            _cache.Clear();
        }

        /// <inheritdoc />
        public virtual SKSvg GetImage(string name)
        {
            // Null or empty names yield null without calling GetFullName or touching the cache.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // Cache keys are full names, so two partial names mapping to the same full name share
            // one entry.
            var fullName = GetFullName(name);

            // Check to see if we've already loaded this image.
            if (_cache.TryGetValue(fullName, out SKSvg cached))
            {
                return cached;
            }

            // Load it.
            var image = LoadImage(fullName);

            // If it exists, cache it if it hasn't already been added.
            if (image != null)
            {
                // Two threads may both load the same image; TryAdd keeps the first, and the loser
                // returns its own copy uncached.
                _cache.TryAdd(fullName, image);
            }

            return image;
        }

        /// <summary>
        /// Creates the SVG image from the loaded resource data.
        /// </summary>
        /// <param name="name">The fully qualified name of the resource.</param>
        /// <returns>The SVG image, or <c>null</c> if the resource can't be found.</returns>
        protected virtual SKSvg LoadImage(string name)
        {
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
