using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using SkiaSharp;
using System;

namespace DradeZa.PDFGraphicsWin.Skia
{
    /// <summary>
    /// Provides an implementation of IBBFont for the Skia graphics engine
    /// </summary>
    public class BBFontSk : IBBFont, IDisposable
    {
        SKTypeface _skTypeface;
        bool _bold;
        string _fontFamilyName;
        bool _italic;

        /// <summary>
        /// Creates a new instance of BBFontSk
        /// </summary>
        /// <param name="pFontFamilyName">The font family name</param>
        /// <param name="pFontSize">The initial font size</param>
        public BBFontSk(string pFontFamilyName, float pFontSize)
        {
            _fontFamilyName = pFontFamilyName;
            Size = pFontSize;
            // This constructor always starts upright and normal weight, whatever Bold or Italic
            // are set to later.
            _skTypeface = SKTypeface.FromFamilyName(pFontFamilyName);
        }

        /// <summary>
        /// Creates a new BBFontSk instance from an existing one.
        /// </summary>
        /// <param name="copy"><see cref="BBFontSk"/> instance to copy from.</param>
        /// <param name="pFontSize">The new font size.</param>
        public BBFontSk(BBFontSk copy, float pFontSize)
        {
            _fontFamilyName = copy._fontFamilyName;
            Size = pFontSize;
            _bold = copy.Bold;
            _italic = copy.Italic;
            Strikethrough = copy.Strikethrough;
            Underline = copy.Underline;

            // The style of the copy is rebuilt from its Bold and Italic flags; the typeface object
            // of the copy is not shared.
            if (_bold && _italic)
            {
                _skTypeface = SKTypeface.FromFamilyName(_fontFamilyName, SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Italic);
            }
            else if (_bold)
            {
                _skTypeface = SKTypeface.FromFamilyName(_fontFamilyName, SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
            }
            else if (_italic)
            {
                _skTypeface = SKTypeface.FromFamilyName(_fontFamilyName, SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Italic);
            }
            else _skTypeface = SKTypeface.FromFamilyName(_fontFamilyName);
        }

        /// <inheritdoc />
        public bool Bold
        {
            get { return _bold; }
            set
            {
                _bold = value;
                // Dispose only frees the current typeface, so this object stays usable once a new
                // one is assigned below.
                Dispose();
                _skTypeface = CreateStyledTypeface();
            }
        }

        /// <inheritdoc />
        public bool Italic
        {
            get { return _italic; }
            set
            {
                _italic = value;
                Dispose();
                _skTypeface = CreateStyledTypeface();
            }
        }

        /// <inheritdoc />
        public string Name
        {
            get { return _fontFamilyName; }
            set
            {
                _fontFamilyName = value;
                Dispose();
                // Renaming the family rebuilds the typeface with the current Bold and Italic flags.
                _skTypeface = CreateStyledTypeface();
            }
        }

        /// <summary>
        /// Creates a typeface of the current family with the current Bold and Italic flags.
        /// </summary>
        private SKTypeface CreateStyledTypeface()
        {
            return SKTypeface.FromFamilyName(_fontFamilyName, _bold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, _italic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
        }

        /// <inheritdoc />
        public float Size { get; set; }

        public bool Strikethrough { get; set; }

        public bool Underline { get; set; }

        public IBBFont Clone(float pSize)
        {
            return new BBFontSk(this, pSize);
        }

        /// <summary>
        /// Sets the properties on an SKPaint to match this font
        /// </summary>
        /// <param name="pPaint">The SKPaint instance</param>
        public void SetPaintProperties(SKPaint pPaint)
        {
            // A fresh typeface is created for the paint, so the paint never holds this font's own
            // typeface, and disposing one does not affect the other.
            pPaint.Typeface?.Dispose();
            pPaint.Typeface = SKTypeface.FromFamilyName(_fontFamilyName, _skTypeface.FontWeight, _skTypeface.FontWidth, _skTypeface.FontSlant);

            //Uh oh, currently the Paint API can not provide us with the option of Stirkethrough or Underline text.
            if (Strikethrough || Underline)
            {
                PDFUtil.Report.Debug("Strikethrough and Underline text is not supported in Skia's Paint API.");
            }

            // Underline and strikethrough are only logged; the paint gets typeface and size alone.
            pPaint.TextSize = Size;
        }

        public BBSizeF MeasureText(string pText)
        {
            using (SKPaint measureTextPaint = new SKPaint())
            {
                // This paint borrows the font's typeface; disposing the paint is assumed here to
                // leave the typeface alone.
                measureTextPaint.Typeface = _skTypeface;
                measureTextPaint.TextSize = Size;

                //Uh oh, currently the Paint API can not provide us with the option of Stirkethrough or Underline text.
                if (Strikethrough || Underline)
                {
                    PDFUtil.Report.Debug("Strikethrough and Underline text is not supported in Skia's Paint API.");
                }

                SKRect textBounds = new SKRect();
                measureTextPaint.MeasureText(pText, ref textBounds);
                // These are the ink bounds of the glyphs, so leading and trailing spaces add
                // nothing and an empty string gives 0 x 0.
                return new BBSizeF(textBounds.Width, textBounds.Height);
            }
        }

        public void Dispose()
        {
            _skTypeface?.Dispose();
        }
    }
}
