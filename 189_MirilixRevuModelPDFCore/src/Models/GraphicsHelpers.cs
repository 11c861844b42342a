/*
 * Extension helpers that recover the wrapped APDFGraphics from an IGraphicsContext and map stroke
 * flags onto PDF smoothing modes.
 */
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
    public static class IGraphicsContextExtensions
    {
        public static APDFGraphics ToPDFGraphics(this IGraphicsContext graphics)
        {
            // Works only for a GraphicsContext; any other implementation, or null, makes the as
            // cast yield null and this member access throw.
            return (graphics as GraphicsContext).PDFGraphics;
        }
    }

    public static class StrokeFlagsExtensions
    {
        /// <summary>
        /// AntiAliased antialiases everything; without it nothing is antialiased.
        /// </summary>
        public static PDFSmoothingMode ToSmoothingMode(this StrokeFlags flags)
        {
            return flags.HasFlag(StrokeFlags.AntiAliased) ? PDFSmoothingMode.AntiAlias : PDFSmoothingMode.None;
        }
    }   
}
