using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Functions;
using DradeZa.Properties;
using DradeZa.Util;
using System.Collections.Concurrent;
using PathBuilderType = DradeZa.PDFGraphics.PathBuilder;
using System.Drawing;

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
