// Stand-in for SkiaSharp.Extended.Svg.SKSvg (package not served here): only the members the project calls.
// The SVG is parsed and recorded into an SKPicture by Svg.Skia.
using System;
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        /// <summary>Size of the SVG document (its width and height, or its view box), set by Load.</summary>
        public SKSize CanvasSize { get; private set; }

        /// <summary>The drawing recorded by Load.</summary>
        public SKPicture Picture { get; private set; }

        public SKPicture Load(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var svg = new global::Svg.Skia.SKSvg();
            var picture = svg.Load(stream);
            if (picture == null)
            {
                throw new InvalidDataException("The stream does not hold a valid SVG document.");
            }

            Picture = picture;
            CanvasSize = picture.CullRect.Size;
            return picture;
        }
    }
}
