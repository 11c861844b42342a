/*
 * Wraps a font taken from a PDF document so the cache can treat it like any other font item. The
 * constructor copies names, style flags, bounding box and metrics out of the PDFFont and then
 * builds keywords. Encoding, width, glyph and byte-length queries pass straight through to the
 * wrapped PDFFont. MatchWeight and MatchStyle let the cache test the item against a requested
 * weight and style.
 */
using System;

using Mirilix.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.TrueType;

namespace DradeZa.Fonts.Cache.FontItem
{
    /// <summary>
    /// Summary description for PDFFontItem.
    /// </summary>
    public class PDFFontItem : AFontItem
    {
        #region Class members
        /// <summary>
        /// The wrapped font. Every forwarding member and LoadAFont read from it, so it must be set
        /// before construct runs.
        /// </summary>
        private PDFFont m_oPDFFont;
        #endregion

        #region Constructors / Cleanup
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pFont">A PDFFont object.</param>
        internal PDFFontItem(PDFFont pFont)
        {
            // Assigned before construct, because construct reads every value through this field.
            m_oPDFFont = pFont;
            construct();
            // Runs after construct, so the name and style fields are already filled when it
            // executes.
            this.BuildKeywords();
        }

        /// <summary>
        /// Shared construct code for constructors
        /// </summary>
        void construct()
        {
            m_sPostscriptName = m_oPDFFont.PostScriptName;
            m_sAlternateName = "";
            m_sFamilyName = m_oPDFFont.FontFamily;
            m_sSubFamilyName = "";

            // Bold is inferred from the PostScript name, not from a flag. A null name leaves bold
            // false and the subfamily empty.
            m_bBold = false;
            if (m_sPostscriptName != null)
            {
                // A case-insensitive substring test. "Arial-BoldItalic" sets bold and builds the
                // subfamily "bold italic", while "Arial-Bold" gives "bold " with a trailing space.
                if (m_sPostscriptName.IndexOf("bold", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    m_bBold = true;
                    m_sSubFamilyName += "bold ";
                }
                // Finding "italic" in the name only affects the subfamily text. The Italic
                // property comes from ItalicFlag on the next step.
                if (m_sPostscriptName.IndexOf("italic", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    m_sSubFamilyName += "italic";
                }
            }
            m_bItalic = m_oPDFFont.ItalicFlag;
            // The cast drops any fractional part; for example, 87.6 becomes 87.
            m_iStemV = (int)m_oPDFFont.StemV;

            m_fBBoxLowerLeftX = m_oPDFFont.BBoxLowerLeftX;
            m_fBBoxLowerLeftY = m_oPDFFont.BBoxLowerLeftY;
            m_fBBoxUpperRightX = m_oPDFFont.BBoxUpperRightX;
            m_fBBoxUpperRightY = m_oPDFFont.BBoxUpperRightY;

            m_fAscent = m_oPDFFont.Ascent;
            m_fDescent = m_oPDFFont.Descent;
            m_bSymbol = m_oPDFFont.SymbolicFlag;

            m_fAverageWidth = m_oPDFFont.AverageWidth;
        }
        #endregion
        #region Properties / Methods / Events

        public string EncodeStringForContentStream(string pText)
        {
            return m_oPDFFont.EncodeStringForContentStream(pText);
        }

        internal PDFFont PDFFont
        {
            get { return m_oPDFFont; }
        }

        public string ResourceName
        {
            get
            {
                return m_oPDFFont.ResourceName;
            }
        }
        public override WritingModeEnum WritingMode
        {
            get
            {
                return m_oPDFFont.WritingMode;
            }
        }

        /// <summary>
        /// This member, like the other overrides nearby, returns the wrapped PDFFont's answer
        /// unchanged.
        /// </summary>
        public override string GetUnicode(int pCode)
        {
            return m_oPDFFont.GetUnicode(pCode);
        }

        public override int EncodeUnicode(char pChar)
        {
            return m_oPDFFont.EncodeUnicode(pChar);
        }

        public override float GetWidth(int pCode)
        {
            return m_oPDFFont.GetWidth(pCode);
        }

        internal override Mirilix.Fonts.IGlyph GetGlyf(int pCode)
        {
            return m_oPDFFont.GetGlyf(pCode);
        }

        internal override PDFFont.FontByteStyleEnu ByteStyle
        {
            get { return m_oPDFFont.ByteStyle; }
        }

        /// <summary>
        /// Test if the byte sequence is valid
        /// </summary>
        /// <param name="pCode"></param>
        /// <param name="pLength"></param>
        /// <returns></returns>
        internal override bool TestVariableByteCode(int pCode, int pLength)
        {
            return m_oPDFFont.TestVariableByteCode(pCode, pLength);
        }

        protected internal override AFont LoadAFont()
        {
            // Returns the font object the PDFFont already holds, rather than loading one by name.
            return m_oPDFFont.AFont;
        }

        /// <summary>
        /// Returns true when font is compatible with specified weight
        /// </summary>
        /// <param name="pWeight">Normal/Bold</param>
        /// <returns></returns>
        internal override bool MatchWeight(string pWeight)
        {
            // Each side of the comparison is expanded into a set of numeric strings, and the two
            // sets are tested for any common entry. "normal" expands to 250, 300 and 400, "bold"
            // expands to 700, and any other value stands for itself. For example, a font weight of
            // "400" asked for "Normal" becomes {"400"} against {"250","300","400"}, which is a
            // match. A request for "600" only matches a font weight of exactly "600".
            string value;

            value = m_oPDFFont.FontWeight.ToString();

            // The request is lowercased so that "Bold" and "BOLD" hit the switch. pWeight must not
            // be null here.
            pWeight = pWeight.ToLower();

            string[] pdfStringWeights = null;

            switch (value)
            {
                case "normal":
                    //Normally comes from a FontDescriptor dictionary
                    pdfStringWeights = new string[] { "250", "300", "400" };
                    break;

                case "bold":
                    //Normally comes from a FontDescriptor dictionary
                    pdfStringWeights = new string[] { "700" };
                    break;
            }

            if (pdfStringWeights == null)
                pdfStringWeights = new string[] { value };

            string[] requestedStringWeights = null;

            switch (pWeight)
            {
                case "normal":
                    requestedStringWeights = new string[] { "250", "300", "400" };
                    break;

                case "bold":
                    requestedStringWeights = new string[] { "700" };
                    break;
            }

            if (requestedStringWeights == null)
                requestedStringWeights = new string[] { pWeight };

            foreach (string pdfWeight in pdfStringWeights)
            {
                foreach (string requestedWeight in requestedStringWeights)
                {
                    // Ordinal, case-sensitive string equality; the first shared entry ends the
                    // search with true.
                    if (pdfWeight.Equals(requestedWeight))
                        return true;
                }
            }
            return false;
        }

        internal override bool MatchStyle(string pStyle)
        {
            // Only the exact lowercase string "italic" counts as a request for italic. "Italic",
            // "oblique" or null all ask for non-italic, and the result is true when that matches
            // the Italic property.
            bool wantItalic = (pStyle == "italic");
            return (wantItalic == this.Italic);
        }
        
        #endregion

    }

}
