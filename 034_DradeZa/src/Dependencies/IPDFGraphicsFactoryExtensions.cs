using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.App;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.IFigures;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.TileManager;
using DradeZa.PDFNative;
using DradeZa.PDFRenderer;
using DradeZa.PDFSigning;
using DradeZa.PDFTools.PDFSigning;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.ColorSpace;
using DradeZa.PDFTypes.Fonts;
using DradeZa.PDFTypes.Functions;
using DradeZa.PDFTypes.Functions.Types;
using DradeZa.Properties;
using DradeZa.Util;
using BBPDFTools = DradeZa.PDFTools;
using System.Collections.Concurrent;
using PathBuilderType = DradeZa.PDFGraphics.PathBuilder;
using BBTransform = Mirilix.Core.Graphics.BBTransform;
using DradeZa.PDFNative.Redline.Extraction;
using DradeZa.PDFTools;
using System.Drawing;
using DradeZa.XFA;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.Extensions;
using DradeZa.PDFTools.QRCode;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Extension helpers for graphics factories.
    /// </summary>
    public static class IPDFGraphicsFactoryExtensions
    {
        /// <summary>
        /// The key is the runtime type's full name, so every instance of the same factory class
        /// gives the same key. For example, the GDI factory gives
        /// "DradeZa.Dependencies.PDFGraphicsFactoryGDI".
        /// </summary>
        public static string GetStringKey(this IPDFGraphicsFactory factory)
        {
            return factory.GetType().ToString();
        }

    }
}
