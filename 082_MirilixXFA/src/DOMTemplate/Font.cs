using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using System;
using System.Linq;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Text font settings read from a "font" element. A missing size falls back to 10 pt, a missing
    /// typeface to Courier, and a missing baseline shift to 0.
    /// </summary>
    [DOMXFAName("font")]
    internal class Font : Formatting, IFont
    {
        /// <summary>
        /// Type of fontHorizontalScale: 0 - '50%',
        /// 1 - '60%', 2 - '70%', 3 = '80%', 4 - '90%',
        /// 5 - '100%', 6 - '110%', 7 - '120%', 8 - '150%',
        /// 9 - '200%');
        /// </summary>
        [XFAXMLProperty("fontHorizontalScale")]
        CData fontHorizontalScale;

        /// <summary>
        /// Type of fontVerticalScale: 0 - '50%',
        /// 1 - '60%', 2 - '70%', 3 = '80%', 4 - '90%',
        /// 5 - '100%', 6 - '110%', 7 - '120%', 8 - '150%',
        /// 9 - '200%');
        /// </summary>
        [XFAXMLProperty("fontVerticalScale")]
        CData fontVerticalScale;

        /// <summary>
        /// Type of kerningMode: 0 - 'none',
        /// 1 - 'pair', 2 - 'auto');
        /// </summary>
        [XFAXMLProperty("kerningMode")]
        KerningMode kerningMode;

        /// <summary>
        /// Type of letterSpacing: 0 - '0%',
        /// 1 - '25%', 2 - '50%', 3 = '75%', 4 - '100%',
        /// 5 - '125%');
        /// </summary>
        [XFAXMLProperty("letterSpacing")]
        CData letterSpacing;

        /// <summary>
        /// Type of lineThrough: 0 - 'off',
        /// 1 - 'single', 2 - 'double');
        /// </summary>
        [XFAXMLProperty("lineThrough")]
        LineThrough
            lineThrough;

        /// <summary>
        /// Type of lineThroughPeriod: 0 - 'all',
        /// 1 - 'word');
        /// </summary>
        [XFAXMLProperty("lineThroughPeriod")]
        LineThroughPeriod
            lineThroughPeriod;

        /// <summary>
        /// Type of overline: 0 - 'off',
        /// 1 - 'single', 2 - 'double');
        /// </summary>
        [XFAXMLProperty("overline")]
        LineThrough
            overline;

        /// <summary>
        /// Type of overlinePeriod: 0 - 'all',
        /// 1 - 'word');
        /// </summary>
        [XFAXMLProperty("overlinePeriod")]
        LineThroughPeriod
            overlinePeriod;

        /// <summary>
        /// Type of posture: 0 - 'normal",
        /// 1 - 'italic');
        /// </summary>
        [XFAXMLProperty("posture")]
        Posture
            posture;

        /// <summary>
        /// Type of underline: 0 - 'off',
        /// 1 - 'single', 2 - 'double');
        /// </summary>
        [XFAXMLProperty("underline")]
        LineThrough
            underline;

        /// <summary>
        /// Type of LineThroughPeriod: 0 - 'all',
        /// 1 - 'word');
        /// </summary>
        [XFAXMLProperty("underlinePeriod")]
        LineThroughPeriod
            underlinePeriod;

        /// <summary>
        /// Type of weight: 0 - 'normal",
        /// 1 - 'bold');
        /// </summary>
        [XFAXMLProperty("weight")]
        Weight
            weight;

        /// <summary>
        /// A dom element that describes the font fill values.
        /// </summary>
        [XFAXMLElement("fill")]
        Fill fill;

        /// <summary>
        /// The shift of the glyphs from the designed position.
        /// This does not effect the layout occupied by a text block.
        /// </summary>
        [XFAXMLProperty("baselineShift")]
        Measurement baselineShift = (Measurement)0f;

        /// <summary>
        /// The point size of the text.
        /// </summary>
        [XFAXMLProperty("size")]
        Measurement size = new Measurement(10f, MeasurementUnits.pt);

        /// <summary>
        /// The typeFace to use when rendering the text, default value is courier.
        /// </summary>
        [XFAXMLProperty("typeface")]
        CData typeface = new CData("Courier");

        /// <param name="parent"></param>
        public Font(TemplateElement parent) : base(parent)
        {
        }

        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Font() : this(null)
        {
        }

        /// <summary>
        /// The shift of the glyphs from the designed position.
        /// This does not effect the layout occupied by a text block. Default value is 0 points
        /// </summary>
        public Measurement BaselineShift
        {
            // Read-only view of the parsed value. Falls back to 0 when the attribute is absent.
            get { return baselineShift; }
        }

        /// <summary>
        /// Type of fontHorizontalScale: 0 - '50%',
        /// 1 - '60%', 2 - '70%', 3 = '80%', 4 - '90%',
        /// 5 - '100%', 6 - '110%', 7 - '120%', 8 - '150%',
        /// 9 - '200%');
        /// </summary>
        public CData FontHorizontalScale
        {
            // Null when the attribute is absent, because the field has no initializer.
            get { return fontHorizontalScale; }
        }

        /// <summary>
        /// Type of fontVerticalScale: 0 - '50%',
        /// 1 - '60%', 2 - '70%', 3 = '80%', 4 - '90%',
        /// 5 - '100%', 6 - '110%', 7 - '120%', 8 - '150%',
        /// 9 - '200%');
        /// </summary>
        public CData FontVerticalScale
        {
            get { return fontVerticalScale; }
        }


        /// <summary>
        /// Type of kerningMode: 0 - 'none',
        /// 1 - 'pair', 2 - 'auto');
        /// </summary>
        public KerningMode KerningMode
        {
            get { return kerningMode; }
        }
        /// <summary>
        /// Type of letterSpacing: 0 - '0%',
        /// 1 - '25%', 2 - '50%', 3 = '75%', 4 - '100%',
        /// 5 - '125%');
        /// </summary>
        public CData LetterSpacing
        {
            get { return letterSpacing; }
        }
        /// <summary>
        /// Type of lineThrough: 0 - 'off',
        /// 1 - 'single', 2 - 'double');
        /// </summary>
        public LineThrough LineThrough
        {
            get { return lineThrough; }
        }
        /// <summary>
        /// Type of lineThroughPeriod: 0 - 'all',
        /// 1 - 'word');
        /// </summary>
        public LineThroughPeriod LineThroughPeriod
        {
            get { return lineThroughPeriod; }
        }

        /// <summary>
        /// Type of overline: 0 - 'off',
        /// 1 - 'single', 2 - 'double');
        /// </summary>
        public LineThrough Overline
        {
            get { return overline; }
        }

        /// <summary>
        /// Type of overlinePeriod: 0 - 'all',
        /// 1 - 'word', overlinePeriod of the <see cref="Font"/></summary>
        public LineThroughPeriod OverlinePeriod
        {
            get { return overlinePeriod; }
        }

        /// <summary>
        /// The point size of the text (character height).
        /// </summary>
        public Measurement Size
        {
            // Returns 10 pt unless the XML sets a size.
            get { return size; }
        }

        /// <summary>
        /// Type of posture: 0 - 'normal",
        /// 1 - 'italic');
        /// </summary>
        public Posture Posture
        {
            get { return posture; }
        }

        /// <summary>
        /// The typeFace to use when rendering the text. 
        /// </summary>
        public CData Typeface
        {
            // Returns "Courier" unless the XML sets a typeface.
            get { return typeface; }
        }

        /// <summary>
        /// Type of underline: 0 - 'off',
        /// 1 - 'single', 2 - 'double');
        /// </summary>
        public LineThrough Underline
        {
            get { return underline; }
        }

        /// <summary>
        /// Type of LineThroughPeriod: 0 - 'all',
        /// 1 - 'word');
        /// </summary>
        public LineThroughPeriod UnderlinePeriod
        {
            get { return underlinePeriod; }
        }

        /// <summary>
        /// Type of weight: 0 - 'normal",
        /// 1 - 'bold');
        /// </summary>
        public Weight Weight
        {
            get { return weight; }
        }

        /// <summary>
        /// Dom element. Describes the font fill values.
        /// </summary>
        public Fill Fill
        {
            get { return fill; }
        }

        /// <summary>
        /// The explicit IFont members expose the same fields, so both views always agree.
        /// </summary>
        Measurement IFont.BaselineShift => BaselineShift;
        IFill IFont.Fill => Fill;

        /// <summary>
        /// Converts the stored CData to a plain string for interface callers. The same applies to
        /// the other string members below.
        /// </summary>
        string IFont.FontHorizontalScale => (string)FontHorizontalScale;

        string IFont.FontVerticalScale => (string)FontVerticalScale;

        KerningMode IFont.KerningMode => KerningMode;

        string IFont.LetterSpacing => (string)LetterSpacing;

        LineThrough IFont.LineThrough => LineThrough;

        LineThroughPeriod IFont.LineThroughPeriod => LineThroughPeriod;

        LineThrough IFont.Overline => Overline;

        LineThroughPeriod IFont.OverlinePeriod => OverlinePeriod;

        Posture IFont.Posture => Posture;

        Measurement IFont.Size => Size;

        string IFont.Typeface => (string)Typeface;

        LineThrough IFont.Underline => Underline;

        LineThroughPeriod IFont.UnderlinePeriod => UnderlinePeriod;

        Weight IFont.Weight => Weight;
    }
}
