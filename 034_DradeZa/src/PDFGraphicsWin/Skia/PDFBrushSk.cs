/*
 * Wraps a SkiaSharp SKPaint as a solid fill brush for the PDF rendering interface. Every
 * constructor sets the paint to fill rather than stroke. The Color setter keeps the stored BBColor
 * and the paint's colour in step by converting through PDFGraphicsSkUtil.ToSKColor. FillRectangle
 * and FillPath draw on a canvas the caller supplies, using this one shared paint, until Dispose
 * releases it.
 */
using System;
using SkiaSharp;

using Mirilix.Core.Graphics;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.Skia
{
    public class PDFBrushSk : IPDFBrush, IDisposable
    {
        #region variables

        /// <summary>
        /// Holds the value last assigned through Color; the paint's own colour is derived from it
        /// on each assignment.
        /// </summary>
        private BBColor _color;

        // warraper for the native SkiaSharp object.
        private SKPaint _skPaint;

        #endregion

        #region Constructors

        public PDFBrushSk()
        {
            // The paint has to exist before Color is assigned, because the setter writes straight
            // into _skPaint.
            _skPaint = new SKPaint();
            Color = BBColor.Black;
            _skPaint.IsAntialias = true;
            _skPaint.IsStroke = false;
        }

        /// <summary>
        /// The given paint is kept by reference and is disposed by this brush's Dispose. Its colour
        /// is left untouched, so Color returns the default BBColor until it is set.
        /// </summary>
        public PDFBrushSk(SKPaint pPaint)
        {
            _skPaint = pPaint;
            _skPaint.IsAntialias = true;
            _skPaint.IsStroke = false;
        }

        public PDFBrushSk(PDFColors pColor, PDFSmoothingMode pSmoothingMode)
        {
            _skPaint = new SKPaint();
            // Anti-aliasing is on only for AntiAlias; every other smoothing mode turns it off.
            _skPaint.IsAntialias = pSmoothingMode == PDFSmoothingMode.AntiAlias;
            _skPaint.IsStroke = false;

            // Several names share one colour. Window, Control, ControlDark and any value not
            // listed all become black.
            switch (pColor)
            {
                case PDFColors.White:
                    Color = BBColor.White;
                    break;
                case PDFColors.Black:
                case PDFColors.DarkText:
                    Color = BBColor.Black;
                    break;
                case PDFColors.Gray:
                    Color = BBColor.Gray;
                    break;
                case PDFColors.LightGray:
                    Color = BBColor.LightGray;
                    break;
                case PDFColors.DarkGray:
                    Color = BBColor.DarkGray;
                    break;
                case PDFColors.Red:
                case PDFColors.CanNotMovePointDrawColor:
                    Color = BBColor.Red;
                    break;
                case PDFColors.Green:
                    Color = BBColor.Green;
                    break;
                case PDFColors.Blue:
                    Color = BBColor.Blue;
                    break;
                case PDFColors.DarkBlue:
                    Color = BBColor.DarkBlue;
                    break;
                case PDFColors.Cyan:
                    Color = BBColor.Cyan;
                    break;
                case PDFColors.Magenta:
                    Color = BBColor.Magenta;
                    break;
                case PDFColors.Purple:
                    Color = BBColor.Purple;
                    break;
                case PDFColors.Yellow:
                    Color = BBColor.Yellow;
                    break;
                case PDFColors.AliceBlue:
                    Color = BBColor.AliceBlue;
                    break;
                case PDFColors.Transparent:
                    Color = BBColor.Transparent;
                    break;
                case PDFColors.Window:
                case PDFColors.Control:
                case PDFColors.ControlDark:
                    Color = BBColor.Black;
                    break;
                case PDFColors.BB_BLUE10:
                    Color = BBColor.FromArgb(0, 131, 219);
                    break;

                case PDFColors.BB_SELECT:
                case PDFColors.CPEditBrushColor:
                    // Both selection cases take their colour from the GraphicUtil selection
                    // constants rather than from a fixed BBColor.
                    Color = new BBColor(Util.GraphicUtil.SELECT_COLOR.Color);
                    break;
                case PDFColors.BB_SELECT_LIGHT:
                    Color = new BBColor(Util.GraphicUtil.SELECT_COLOR_LIGHT.Color);
                    break;
                case PDFColors.BB_TableForeColor:
                    Color = BBColor.White;
                    break;
                default:
                    Color = BBColor.Black;
                    break;
            }

        }

        public PDFBrushSk(BBColor pColor, PDFSmoothingMode pSmoothingMode)
        {
            _skPaint = new SKPaint();
            _skPaint.IsAntialias = pSmoothingMode == PDFSmoothingMode.AntiAlias;
            _skPaint.IsStroke = false;

            Color = pColor;
        }

        #endregion

        #region internal properties

        public SKPaint Paint => _skPaint;

        #endregion

        #region IPDFBrush implementation

        public BBColor Color
        {
            get => _color;

            set
            {
                _color = value;
                // Each assignment converts the colour and writes it to the paint, so fills drawn
                // afterwards use the new colour.
                _skPaint.Color = PDFGraphicsSkUtil.ToSKColor(_color);
            }
        }

        /// <summary>
        /// Always true, since this brush only ever fills with one flat colour.
        /// </summary>
        public bool IsSolid => true;

        #endregion

        #region internal functions

        internal void FillRectangle(SKCanvas pCanvas, SKRect pRectangle)
        {
            // Draws with the shared paint, so the fill colour and anti-aliasing are whatever the
            // brush holds at call time.
            pCanvas.DrawRect(pRectangle, _skPaint);
        }

        internal void FillPath(SKCanvas pCanvas, SKPath pPath)
        {
            pCanvas.DrawPath(pPath, _skPaint);
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            // The null-conditional call lets Dispose run more than once. After it, _skPaint is
            // null and Paint returns null.
            _skPaint?.Dispose();
            _skPaint = null;
        }

        #endregion
    }
}
