/*
 * Wraps an SKPaint as a fill brush. Every constructor puts the paint in fill (non-stroke) mode,
 * and the Color setter keeps the BBColor field and the paint's color in step by converting through
 * PDFGraphicsSkUtil.ToSKColor. FillRectangle and FillPath draw with that paint onto an SKCanvas
 * the caller supplies, and Dispose releases the paint.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using SkiaSharp;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    public class PDFBrushSk : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush, IDisposable
    {
        /// <summary>
        /// Starts black and antialiased. Color is assigned after the paint is created because its
        /// setter writes into _skPaint.
        /// </summary>
        public PDFBrushSk()
        {
            _skPaint = new SKPaint();
            Color = BBColor.Black;

            _skPaint.IsAntialias = true;
            _skPaint.IsStroke = false;
        }

        /// <summary>
        /// Takes over pPaint, so Dispose on this brush also disposes it. Antialiasing and fill mode
        /// are forced on, and the paint's existing color is kept. Color is not assigned here, so
        /// the Color getter returns the field's default value until the setter runs.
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

            // Only PDFSmoothingMode.AntiAlias turns antialiasing on; any other mode draws without
            // it.
            _skPaint.IsAntialias = pSmoothingMode == PDFSmoothingMode.AntiAlias;
            _skPaint.IsStroke = false;

            // Maps the named color to a BBColor. Values not listed fall back to black, and
            // Background gives the same white as White.
            switch (pColor)
            {
                case PDFColors.Black:
                    Color = BBColor.Black;
                    break;
                case PDFColors.White:
                    Color = BBColor.White;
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
                case PDFColors.Yellow:
                    Color = BBColor.Yellow;
                    break;
                case PDFColors.VisioArea:
                    Color = BBColor.AliceBlue;
                    break;
                case PDFColors.Transparent:
                    Color = BBColor.Transparent;
                    break;
                case PDFColors.Blue2:
                    Color = BBColor.FromArgb(0, 131, 219);
                    break;
                case PDFColors.Select:
                    Color = new BBColor(DradeZa.Util.GraphicUtil.SELECT_COLOR.Color);
                    break;
                case PDFColors.SelectLight:
                    Color = new BBColor(DradeZa.Util.GraphicUtil.SELECT_COLOR_LIGHT.Color);
                    break;
                case PDFColors.Background:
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

        public SKPaint Paint
        {
            get
            {
                return _skPaint;
            }
        }

        /// <summary>
        /// The setter converts the color once, so reading Paint after setting Color gives a paint
        /// that already holds that color. Assigning Paint.Color directly leaves this field
        /// unchanged.
        /// </summary>
        public BBColor Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                _skPaint.Color = PDFGraphicsSkUtil.ToSKColor(_color);
            }
        }

        public bool IsSolid
        {
            get
            {
                return true;
            }
        }

        internal void FillRectangle(SKCanvas pCanvas, SKRect pRectangle)
        {
            pCanvas.DrawRect(pRectangle, _skPaint);
        }

        internal void FillPath(SKCanvas pCanvas, SKPath pPath)
        {
            pCanvas.DrawPath(pPath, _skPaint);
        }

        /// <summary>
        /// _skPaint is set to null after disposing, so a second call does nothing. Members other
        /// than Dispose read _skPaint directly, so they are only for use before Dispose.
        /// </summary>
        public void Dispose()
        {
            if (_skPaint != null)
            {
                _skPaint.Dispose();
                _skPaint = null;
            }
        }

        private BBColor _color;
        private SKPaint _skPaint;
        private float _width;
        private BBColor pColor;
    }
}
