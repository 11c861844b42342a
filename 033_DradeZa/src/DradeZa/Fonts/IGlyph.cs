/*
 * Contract for a glyph that draws onto PDF graphics with a text matrix and offset, and can be
 * cloned and disposed.
 */
using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics;

namespace DradeZa.Fonts
{
    interface IGlyph
    {
        void Draw(APDFGraphics g, PDFReactorState pPDFReactorState, float pTMOffset, Matrix pTextMatrix, int pMode, bool pDim);
        IGlyph Clone();
        void Dispose();
        bool CenterGlyph { get; }
    }
}
