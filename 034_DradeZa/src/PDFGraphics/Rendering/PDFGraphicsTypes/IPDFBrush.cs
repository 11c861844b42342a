/*
 * A disposable brush that reports whether it is solid and has a settable colour.
 */
using System;

using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IPDFBrush : IDisposable
    {
        bool IsSolid { get; }
        BBColor Color { get; set; }
    }
}
