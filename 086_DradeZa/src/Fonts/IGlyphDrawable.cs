using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Fonts
{
    /// <summary>
    /// Defines a glyph that can be drawn given a certain context and transform matrix
    /// </summary>
    internal interface IGlyphDrawable : IGlyph
    {
        /// <summary>
        /// Draws the glyph based on the specified context and transform matrix
        /// </summary>
        /// <param name="pGraphics">graphics to draw to</param>
        /// <param name="pTMOffset">A translation of the glyph origin in Text Matrix space</param>
        /// <param name="pTextMatrix">Text Matrix where Glyph Space -> Text Space = CTM * TM</param>
        /// <param name="pMode">Text Rendering Mode</param>
        /// <param name="pDimParams"> Dimming settings when drawing content </param>
        /// <param name="cancel">Allows the operation to be canceled, or will be default if no cancellation is needed.</param>
        /// <param name="imageCache">The image cache to store the images in.</param>
        /// <remarks>This includes applying the chosen text rendering mode</remarks>
        void Draw(APDFGraphics pGraphics, float pTMOffset, BBMatrix pTextMatrix, int pMode, DimParams pDimParams, CancellationToken cancel, IImageCache imageCache = null);

        /// <summary>
        /// Predicts whether this glyph can be drawn with an aribitrary pattern.
        /// </summary>
        /// <returns>True if the glyph can be filled with a pattern.</returns>
        /// <remarks>This *may* be inaccurate with regard to Tr settings that invoke inner and outer boundaries drawn differently.</remarks>
        bool CanDrawWithPattern();

        /// <summary>
        /// Draw this glyph using a pattern.
        /// </summary>
        /// <param name="pPattern">The pattern to use.</param>
        /// <param name="g">The graphics context.</param>
        /// <param name="cancel">The cancellation source.</param>
        /// <param name="pBaseMatrix">The preceding matrix for modification by all previous text operations.</param>
        /// <param name="pDimParams">Dim parameters to apply if possible.=</param>
        /// <param name="imageCache">The image cache to store the images in.</param>
        void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, CancellationToken cancel, BBMatrix pBaseMatrix, DimParams pDimParams, IImageCache imageCache = null);
    }
}
