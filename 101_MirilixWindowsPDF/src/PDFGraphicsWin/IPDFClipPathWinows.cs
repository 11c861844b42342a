/*
 * Extends IPDFClipPath with disposal and four set operations on the clip region: Complement,
 * Exclude, Union and Xor. Each operation accepts a graphics path, a rectangle or another clip
 * path.
 */
using System;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin
{
    /// <summary>
    /// Because the interface inherits IDisposable, every implementer must provide Dispose.
    /// </summary>
    public interface IPDFClipPathWinows : IPDFClipPath, IDisposable
    {
        //New Methods
        void Complement(IPDFGraphicsPath path);
        void Complement(BBRectangleF rect);
        void Complement(IPDFClipPath pPath);
        void Exclude(IPDFGraphicsPath path);
        void Exclude(BBRectangleF rect);
        void Exclude(IPDFClipPath pPath);
        void Union(IPDFGraphicsPath path);
        void Union(BBRectangleF rect);
        void Union(IPDFClipPath pPath);
        void Xor(IPDFGraphicsPath path);
        void Xor(BBRectangleF rect);
        void Xor(IPDFClipPath pPath);
    }
}
