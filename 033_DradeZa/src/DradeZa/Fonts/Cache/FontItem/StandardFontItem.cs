/*
 * Describes one of the built-in standard fonts, picked by a Standard14 enumeration value. The
 * constructor stores the value, and construct fills the PostScript, alternate, family and
 * subfamily names plus the style flags, ascent, descent and bounding box from fixed per-font
 * tables. Keywords are built from those fields afterward. LoadAFont later asks Standard14 for the
 * font by the PostScript name chosen here.
 */
using Mirilix.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.TrueType;
using DradeZa.Fonts.Type1.Standard14;

namespace DradeZa.Fonts.Cache.FontItem
{
    /// <summary>
    /// Summary description for StandardPDFFontItem.
    /// </summary>
    public class StandardFontItem : AFontItem
    {
        #region Class members
        /// <summary>
        /// Chooses which branch of construct fills the item, and is exposed read-only through
        /// Standard14Enu.
        /// </summary>
        private Standard14.Standard14Enu m_eStandard14;
        #endregion

        #region Constructors / Cleanup
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pStandard14">A Standard14 Enumeration calue.</param>
        internal StandardFontItem(Standard14.Standard14Enu pStandard14)
        {
            // Must be stored before construct, because the switch there reads this field.
            m_eStandard14 = pStandard14;

            // Fills the names and metrics before BuildKeywords, so that step sees the final
            // values.
            construct();
            this.BuildKeywords();
        }
        #endregion

        #region Properties / Methods / Events

        public Standard14.Standard14Enu Standard14Enu
        {
            get { return m_eStandard14; }
        }

        /// <summary>
        /// Shared construct code for constructors
        /// </summary>
        void construct()
        {
            // Each case sets its fields and breaks. No case sets StemV or AverageWidth, and only
            // Symbol and Zapfdingbats set the symbol and Latin flags.
            switch (this.m_eStandard14)
            {

                // An enumeration value with no case returns at once, leaving every name and metric
                // field at whatever it held. Such an item then loads by that unset PostScript
                // name.
                default:
                    return;

                // The four Courier styles share family "Courier", ascent 629 and descent -157, so
                // the distance from descent to ascent is 786. Only the names, the flags and the
                // bounding box differ between them.
                case Standard14.Standard14Enu.Courier:

                    m_sPostscriptName = "Courier";
                    m_sAlternateName = "CourierNew";
                    m_sFamilyName = "Courier";
                    m_sSubFamilyName = "";

                    m_bItalic = false;
                    m_bBold = false;

                    m_fAscent = 629;
                    m_fDescent = -157;

                    m_fBBoxLowerLeftX = -23;
                    m_fBBoxLowerLeftY = -250;
                    m_fBBoxUpperRightX = 715;
                    m_fBBoxUpperRightY = 805;

                    break;

                case Standard14.Standard14Enu.CourierBold:

                    m_sPostscriptName = "Courier-Bold";
                    // Alternate names use the comma form, family name followed by ",Bold",
                    // ",Italic" or ",BoldItalic".
                    m_sAlternateName = "CourierNew,Bold";
                    m_sFamilyName = "Courier";
                    m_sSubFamilyName = "Bold";

                    m_bItalic = false;
                    m_bBold = true;

                    m_fAscent = 629;
                    m_fDescent = -157;

                    m_fBBoxLowerLeftX = -113;
                    m_fBBoxLowerLeftY = -250;
                    m_fBBoxUpperRightX = 749;
                    m_fBBoxUpperRightY = 801;

                    break;

                case Standard14.Standard14Enu.CourierOblique:

                    // Oblique styles set the Italic flag to true, even though the subfamily text
                    // says "Oblique".
                    m_sPostscriptName = "Courier-Oblique";
                    m_sAlternateName = "CourierNew,Italic";
                    m_sFamilyName = "Courier";
                    m_sSubFamilyName = "Oblique";

                    m_bItalic = true;
                    m_bBold = false;

                    m_fAscent = 629;
                    m_fDescent = -157;

                    m_fBBoxLowerLeftX = -27;
                    m_fBBoxLowerLeftY = -250;
                    m_fBBoxUpperRightX = 849;
                    m_fBBoxUpperRightY = 805;

                    break;

                // The combined style sets both flags and uses the subfamily "Bold Oblique".
                case Standard14.Standard14Enu.CourierBoldOblique:


                    m_sPostscriptName = "Courier-BoldOblique";
                    m_sAlternateName = "CourierNew,BoldItalic";
                    m_sFamilyName = "Courier";
                    m_sSubFamilyName = "Bold Oblique";

                    m_bItalic = true;
                    m_bBold = true;

                    m_fAscent = 629;
                    m_fDescent = -157;

                    m_fBBoxLowerLeftX = -57;
                    m_fBBoxLowerLeftY = -250;
                    m_fBBoxUpperRightX = 869;
                    m_fBBoxUpperRightY = 801;

                    break;

                // The Helvetica styles share ascent 718 and descent -207. Their alternate names
                // point to Arial, and the bounding box widens as bold and oblique are added.
                case Standard14.Standard14Enu.Helvetica:

                    m_sPostscriptName = "Helvetica";
                    m_sAlternateName = "Arial";
                    m_sFamilyName = "Helvetica";
                    m_sSubFamilyName = "";

                    m_bItalic = false;
                    m_bBold = false;

                    m_fAscent = 718;
                    m_fDescent = -207;

                    m_fBBoxLowerLeftX = -166;
                    m_fBBoxLowerLeftY = -225;
                    m_fBBoxUpperRightX = 1000;
                    m_fBBoxUpperRightY = 931;

                    break;

                case Standard14.Standard14Enu.HelveticaBold:

                    // Same layout as the plain Helvetica case, with bold set and its own bounding
                    // box.
                    m_sPostscriptName = "Helvetica-Bold";
                    m_sAlternateName = "Arial,Bold";
                    m_sFamilyName = "Helvetica";
                    m_sSubFamilyName = "Bold";

                    m_bItalic = false;
                    m_bBold = true;

                    m_fAscent = 718;
                    m_fDescent = -207;

                    m_fBBoxLowerLeftX = -170;
                    m_fBBoxLowerLeftY = -228;
                    m_fBBoxUpperRightX = 1003;
                    m_fBBoxUpperRightY = 962;

                    break;

                // This style sets italic but not bold, and has a wider box on the right than the
                // plain style.
                case Standard14.Standard14Enu.HelveticaOblique:

                    m_sPostscriptName = "Helvetica-Oblique";
                    m_sAlternateName = "Arial,Italic";
                    m_sFamilyName = "Helvetica";
                    m_sSubFamilyName = "Oblique";

                    m_bItalic = true;
                    m_bBold = false;

                    m_fAscent = 718;
                    m_fDescent = -207;

                    m_fBBoxLowerLeftX = -170;
                    m_fBBoxLowerLeftY = -225;
                    m_fBBoxUpperRightX = 1116;
                    m_fBBoxUpperRightY = 931;

                    break;

                case Standard14.Standard14Enu.HelveticaBoldOblique:


                    // Both flags are true, and the name joins the two style words with no
                    // separator.
                    m_sPostscriptName = "Helvetica-BoldOblique";
                    m_sAlternateName = "Arial,BoldItalic";
                    m_sFamilyName = "Helvetica";
                    m_sSubFamilyName = "Bold Oblique";

                    m_bItalic = true;
                    m_bBold = true;

                    m_fAscent = 718;
                    m_fDescent = -207;

                    m_fBBoxLowerLeftX = -174;
                    m_fBBoxLowerLeftY = -228;
                    m_fBBoxUpperRightX = 1114;
                    m_fBBoxUpperRightY = 962;

                    break;

                // For every Times style, the family name is "Times-Roman" rather than "Times".
                // They all share ascent 683 and descent -217.
                case Standard14.Standard14Enu.Times:

                    m_sPostscriptName = "Times-Roman";
                    m_sAlternateName = "TimesNewRoman";
                    m_sFamilyName = "Times-Roman";
                    m_sSubFamilyName = "";

                    m_bItalic = false;
                    m_bBold = false;

                    m_fAscent = 683;
                    m_fDescent = -217;

                    m_fBBoxLowerLeftX = -168;
                    m_fBBoxLowerLeftY = -218;
                    m_fBBoxUpperRightX = 1000;
                    m_fBBoxUpperRightY = 898;

                    break;

                // Only the name, the bold flag and the top of the bounding box differ from the
                // plain Times case.
                case Standard14.Standard14Enu.TimesBold:

                    m_sPostscriptName = "Times-Bold";
                    m_sAlternateName = "TimesNewRoman,Bold";
                    m_sFamilyName = "Times-Roman";
                    m_sSubFamilyName = "Bold";

                    m_bItalic = false;
                    m_bBold = true;

                    m_fAscent = 683;
                    m_fDescent = -217;

                    m_fBBoxLowerLeftX = -168;
                    m_fBBoxLowerLeftY = -218;
                    m_fBBoxUpperRightX = 1000;
                    m_fBBoxUpperRightY = 935;

                    break;

                case Standard14.Standard14Enu.TimesOblique:

                    // The PostScript name says Italic while the subfamily says Oblique. Both stay
                    // as they are, because LoadAFont looks the font up by this PostScript name.
                    m_sPostscriptName = "Times-Italic";
                    m_sAlternateName = "TimesNewRoman,Italic";
                    m_sFamilyName = "Times-Roman";
                    m_sSubFamilyName = "Oblique";

                    m_bItalic = true;
                    m_bBold = false;

                    m_fAscent = 683;
                    m_fDescent = -217;

                    m_fBBoxLowerLeftX = -169;
                    m_fBBoxLowerLeftY = -217;
                    m_fBBoxUpperRightX = 1010;
                    m_fBBoxUpperRightY = 883;

                    break;

                case Standard14.Standard14Enu.TimesBoldOblique:

                    // The name is "Times-BoldItalic", and both style flags are set.
                    m_sPostscriptName = "Times-BoldItalic";
                    m_sAlternateName = "TimesNewRoman,BoldItalic";
                    m_sFamilyName = "Times-Roman";
                    m_sSubFamilyName = "Bold Oblique";

                    m_bItalic = true;
                    m_bBold = true;

                    m_fAscent = 683;
                    m_fDescent = -217;

                    m_fBBoxLowerLeftX = -200;
                    m_fBBoxLowerLeftY = -218;
                    m_fBBoxUpperRightX = 996;
                    m_fBBoxUpperRightY = 921;

                    break;

                // Has no alternate name, and its bounding box runs from the descent value up to
                // the ascent value.
                case Standard14.Standard14Enu.Symbol:

                    m_sPostscriptName = "Symbol";
                    m_sAlternateName = "";
                    m_sFamilyName = "Symbol";
                    m_sSubFamilyName = "";

                    m_bItalic = false;
                    m_bBold = false;


                    // When dealing with symbolic TruetType fonts always setting the symbolic flag
                    // even when font is not actually symbolic allows for them to be re-encoded 
                    // easily in to the WinAnsi encoding.
                    m_bSymbol = true;
                    // Clearing the Latin flag marks the font as not using a Latin character set.
                    m_bLatin = false;

                    m_fAscent = 1010;
                    m_fDescent = -293;

                    m_fBBoxLowerLeftX = -180;
                    m_fBBoxLowerLeftY = -293;
                    m_fBBoxUpperRightX = 1090;
                    m_fBBoxUpperRightY = 1010;

                    break;

                // Like Symbol, it has empty alternate and subfamily names, forces the symbol flag
                // and clears the Latin flag. Its box is bounded by ascent 820 and descent -143.
                case Standard14.Standard14Enu.Zapfdingbats:

                    m_sPostscriptName = "ZapfDingbats";
                    m_sAlternateName = "";
                    m_sFamilyName = "ZapfDingbats";
                    m_sSubFamilyName = "";

                    m_bItalic = false;
                    m_bBold = false;

                    // When dealing with symbolic TruetType fonts always setting the symbolic flag
                    // even when font is not actually symbolic allows for them to be re-encoded 
                    // easily in to the WinAnsi encoding.
                    m_bSymbol = true;
                    m_bLatin = false;

                    m_fAscent = 820;
                    m_fDescent = -143;

                    m_fBBoxLowerLeftX = -1;
                    m_fBBoxLowerLeftY = -143;
                    m_fBBoxUpperRightX = 981;
                    m_fBBoxUpperRightY = 820;

                    break;

            }

        }

        /// <summary>
        /// The PostScript name from construct is the only key passed on, so renaming a case changes
        /// which standard font is loaded.
        /// </summary>
        protected internal override AFont LoadAFont()
        {
            return Standard14.LoadStandardFont(m_sPostscriptName);
        }

        #endregion
    }

}
