/*
 * A callback that receives a raw pixel pointer, the stride in bytes and the row count.
 */
using System;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public delegate void StripeBitsHandler(IntPtr pData, int pStride, int pHeight);
}
