/*
 * Wraps a descendant font together with a CID font dictionary and, at construction, reads the
 * dictionary's horizontal widths (W, DW) and vertical metrics (W2, DW2) into per-CID tables,
 * dividing every value by 1000. Width and glyph requests first turn a character code into a CID
 * through the encoding's CMap. When the ToUnicode route is active, the CID goes through the
 * ToUnicode CMap to a character, which the descendant resolves with its Windows routines.
 * Otherwise the CID, optionally remapped through a CIDToGIDMap, goes to the descendant's own glyph
 * lookup. Close and Dispose are passed on to the descendant, and the class also acts as the font
 * encoding by building a Type0Encoding.
 */
namespace DradeZa.Fonts.Type0
{
    using Mirilix.Fonts;
    using DradeZa.Fonts.Type0.CMap;
    using DradeZa.PDFTypes;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Metrics tables are filled once by the constructor and are only read afterwards.
    /// </summary>
    internal class Type0Font : AFont, IFontEncoding
    {
        /// <summary>
        /// Caps the end of range entries in W and W2. For example, a range from 65530 to 70000
        /// fills only CIDs 65530 through 65535.
        /// </summary>
        private const int MaxCID = 65535;

        private Document mDoc;
        private PDFDictionary mCIDFontDict;
        private AFont mDescendantFont;
        /// <summary>
        /// Keys are CIDs and values are widths already divided by 1000. CIDs not present fall back
        /// to mDefaultWidth.
        /// </summary>
        private Dictionary<int, float> mWidthsDict;
        private float mDefaultWidth;
        /// <summary>
        /// Stays null unless the dictionary has a W2 entry, in which case GetDisplacement returns
        /// null for every CID.
        /// </summary>
        private Dictionary<int, VerticalDisplacementItem> mVerticalDisplacement;
        /// <summary>
        /// Holds the two DW2 numbers divided by 1000, or 0.88 and -1.0 when DW2 is absent.
        /// </summary>
        private float[] mDefaultDisplacement;
        private ACMap mToUnicode;
        private CIDSet mCIDSet;
        private CIDToGIDMap mCIDToGIDMap;
        /// <summary>
        /// Starts true and is cleared only when a Subtype name other than CIDFontType2 is found.
        /// GetGlyf consults it before applying mCIDToGIDMap.
        /// </summary>
        private bool mCIDFontType2;
        private bool mEmbedded;
        private bool mUseToUnicode;

        public Type0Font(IFontServiceProvider pServiceProvider, Document pDoc, PDFDictionary pCIDFontDict, AFont pDescendantFont,
            ACMap pToUnicode, CIDSet pCIDSet, bool pEmbedded, bool pForceUseToUnicode) : base(pServiceProvider)
        {
            this.mDoc = pDoc;
            this.mCIDFontDict = pCIDFontDict;
            this.mDescendantFont = pDescendantFont;
            this.mWidthsDict = new Dictionary<int, float>();
            this.mDefaultWidth = 1.0f;
            this.mVerticalDisplacement = null;
            this.mDefaultDisplacement = null;
            this.mCIDToGIDMap = null;
            this.mCIDFontType2 = true; //Per spec. Optional, skip check.
            this.mToUnicode = pToUnicode;
            this.mCIDSet = pCIDSet;
            this.mEmbedded = pEmbedded;
            // The ToUnicode route is taken only when a ToUnicode map exists and the font is either
            // not embedded or the caller forces it. For example, an embedded font with a ToUnicode
            // map that is not forced still uses CIDs.
            this.mUseToUnicode = this.mToUnicode != null && (!this.mEmbedded || pForceUseToUnicode);

            // Must run after the fields above are set, because it reads mDoc and mCIDFontDict and
            // overwrites the default width and displacement.
            ReadStandardFontDescriptorFields();
        }

        private void ReadStandardFontDescriptorFields()
        {
            PDFObject cidToGIDMap = this.mCIDFontDict["CIDToGIDMap"];
            if (cidToGIDMap != null)
            {
                // The entry is handed over unresolved, together with the document, to the
                // CIDToGIDMap constructor.
                this.mCIDToGIDMap = new CIDToGIDMap(this.mDoc, cidToGIDMap);
            }

            PDFName cidSubtype = this.mDoc.ResolveReference(this.mCIDFontDict["Subtype"]) as PDFName;
            // If Subtype is missing or is not a name, the font is still treated as CIDFontType2.
            if (cidSubtype != null)
            {
                this.mCIDFontType2 = cidSubtype.Value == "CIDFontType2";
            }

            PDFObject dw = this.mDoc.ResolveReference(this.mCIDFontDict["DW"]);
            if (dw != null)
            {
                // For example, DW 500 gives a default width of 0.5.
                this.mDefaultWidth = (dw as PDFNumber).ValueFloat / 1000;
            }

            PDFObject w = this.mDoc.ResolveReference(this.mCIDFontDict["W"]);
            if (w != null)
            {
                PDFArray wArray = w as PDFArray;

                // W holds two kinds of entries: "c [w1 w2 ...]", which gives consecutive CIDs from
                // c, and "c c2 w", which gives w to every CID from c to c2. Index i advances by
                // two or three accordingly.
                int i = 0;
                while (i < wArray.Length)
                {
                    int c = (this.mDoc.ResolveReference(wArray[i++]) as PDFNumber).ValueInt;
                    w = this.mDoc.ResolveReference(wArray[i++]);
                    if (w is PDFArray)
                    {
                        PDFArray wSubArray = w as PDFArray;

                        for (int j = 0; j < wSubArray.Length; j++)
                        {
                            // For example, "10 [500 600]" sets CID 10 to 0.5 and CID 11 to 0.6. A
                            // later entry overwrites an earlier one for the same CID.
                            this.mWidthsDict[c++] = (this.mDoc.ResolveReference(wSubArray[j]) as PDFNumber).ValueFloat / 1000;
                        }
                    }
                    else
                    {
                        int c2 = (w as PDFNumber).ValueInt;
                        float width = (this.mDoc.ResolveReference(wArray[i++]) as PDFNumber).ValueFloat / 1000;

                        // For example, "5 7 250" sets CIDs 5, 6 and 7 to 0.25. A negative start is
                        // raised to 0, and a start above the end sets nothing.
                        int last = Math.Min(c2, MaxCID);
                        for (int c_temp = Math.Max(c, 0); c_temp <= last; c_temp++)
                        {
                            this.mWidthsDict[c_temp] = width;
                        }
                    }
                }
            }

            w = this.mDoc.ResolveReference(this.mCIDFontDict["DW2"]);
            // Always allocated, so DefaultDisplacement is never null once construction ends.
            this.mDefaultDisplacement = new float[2];
            if (w != null)
            {
                PDFArray dwArray = w as PDFArray;
                this.mDefaultDisplacement[0] = (this.mDoc.ResolveReference(dwArray[0]) as PDFNumber).ValueFloat / 1000;
                this.mDefaultDisplacement[1] = (this.mDoc.ResolveReference(dwArray[1]) as PDFNumber).ValueFloat / 1000;
            }
            else
            {
                this.mDefaultDisplacement[0] = 880 / 1000f;
                this.mDefaultDisplacement[1] = -1000 / 1000f;
            }

            w = this.mDoc.ResolveReference(this.mCIDFontDict["W2"]);
            if (w != null)
            {
                this.mVerticalDisplacement = new Dictionary<int, VerticalDisplacementItem>();
                PDFArray w2Array = w as PDFArray;

                int i = 0;
                // W2 uses the same two entry forms as W, but each value is a triple of
                // displacement, position x and position y.
                while (i < w2Array.Length)
                {
                    int c = (this.mDoc.ResolveReference(w2Array[i++]) as PDFNumber).ValueInt;
                    w = this.mDoc.ResolveReference(w2Array[i++]);
                    if (w is PDFArray)
                    {
                        PDFArray w2SubArray = w as PDFArray;

                        // The sub-array is read three numbers at a time, and c moves on by one CID
                        // per triple. For example, "20 [-1000 500 880]" sets only CID 20.
                        for (int j = 0; j < w2SubArray.Length; j += 3)
                        {
                            float displacement = (this.mDoc.ResolveReference(w2SubArray[j]) as PDFNumber).ValueFloat / 1000;
                            float posX = (this.mDoc.ResolveReference(w2SubArray[j + 1]) as PDFNumber).ValueFloat / 1000;
                            float posY = (this.mDoc.ResolveReference(w2SubArray[j + 2]) as PDFNumber).ValueFloat / 1000;
                            VerticalDisplacementItem item = new VerticalDisplacementItem();
                            item.Displacement = displacement;
                            item.PositionX = posX;
                            item.PositionY = posY;
                            this.mVerticalDisplacement[c++] = item;
                        }
                    }
                    else
                    {
                        int c2 = (w as PDFNumber).ValueInt;
                        float displacement = (this.mDoc.ResolveReference(w2Array[i++]) as PDFNumber).ValueFloat / 1000;
                        float posX = (this.mDoc.ResolveReference(w2Array[i++]) as PDFNumber).ValueFloat / 1000;
                        float posY = (this.mDoc.ResolveReference(w2Array[i++]) as PDFNumber).ValueFloat / 1000;
                        VerticalDisplacementItem item = new VerticalDisplacementItem();
                        item.Displacement = displacement;
                        item.PositionX = posX;
                        item.PositionY = posY;

                        int last = Math.Min(c2, MaxCID);
                        for (int c_temp = Math.Max(c, 0); c_temp <= last; c_temp++)
                        {
                            // One item instance is shared by every CID in the range.
                            this.mVerticalDisplacement[c_temp] = item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats pCode as a CID and returns its W width, or the default width when it is not
        /// listed.
        /// </summary>
        public override float GetWidth(int pCode)
        {
            if (this.mWidthsDict.ContainsKey(pCode))
            {
                return this.mWidthsDict[pCode];
            }

            return this.mDefaultWidth;
        }

        public AFont DescendantFont
        {
            get { return this.mDescendantFont; }
        }

        public float[] DefaultDisplacement
        {
            get { return this.mDefaultDisplacement; }
        }

        public VerticalDisplacementItem GetDisplacement(int pCode)
        {
            // Returns null when there is no W2 table or the CID is not in it.
            if (this.mVerticalDisplacement != null && this.mVerticalDisplacement.ContainsKey(pCode))
            {
                return this.mVerticalDisplacement[pCode];
            }

            return null;
        }

        public override float GetWidth(IEncoding pEncoding, int pCode)
        {
            Type0Encoding encoding = pEncoding as Type0Encoding;
            // The encoding's CMap turns the character code into a CID before either width route is
            // taken.
            int cid = encoding.CMap.LookupCID(pCode);
            if (this.mUseToUnicode)
            {
                if (this.mToUnicode != null)
                {
                    int c = pCode;
                    // The lookup is by CID. When it yields nothing, the raw character code pCode
                    // is passed to the descendant instead.
                    string unicodeChar = this.mToUnicode.LookupChar(cid);
                    if (!string.IsNullOrEmpty(unicodeChar))
                    {
                        //It's supposed to be a single char, but some PDFs fake it by returning a string with more than 1 char. Safeguard.
                        c = unicodeChar[0];
                    }

                    // On this route the width comes from the descendant font by character, not
                    // from the W table.
                    return this.mDescendantFont.GetWidthFromWindows(c);
                }

                return this.mDefaultWidth;
            }

            // Without ToUnicode, the width comes from the W table via the CID.
            return GetWidth(cid);
        }

        public override IGlyph GetGlyfFromWindows(int pCode)
        {
            // Passes the code straight to the descendant font, with no CMap or ToUnicode step.
            return this.mDescendantFont.GetGlyfFromWindows(pCode);
        }

        public override IGlyph GetGlyf(int pCode, bool pCID = false, float pDesiredWidth = 0)
        {
            // Always throws, so glyphs must be requested through the overload that takes an
            // encoding.
            throw new Exception("Not supported");
        }

        public override IGlyph GetGlyf(IEncoding pEncoding, int pCode, bool pCID = true, float pDesiredWidth = 0)
        {
            Type0Encoding encoding = pEncoding as Type0Encoding;
            int cid = encoding.CMap.LookupCID(pCode);            
            if (this.mUseToUnicode)
            { //Look up character in the ToUnicode CMap and use windows routine.
                if (this.mToUnicode != null)
                {
                    int c = pCode;
                    string unicodeChar = this.mToUnicode.LookupChar(cid);
                    if (string.IsNullOrEmpty(unicodeChar))
                    {
                        // Reported silently, after which the raw code pCode is used as the
                        // character.
                        DradeZa.Util.PDFUtil.Report.MsgSilent("CID not found in ToUnicode");
                    }
                    else
                    {
                        //It's supposed to be a single char, but some PDFs fake it by returning a string with more than 1 char. Safeguard.
                        c = unicodeChar[0];
                    }

                    return this.mDescendantFont.GetGlyfFromWindows(c);
                }

                return null;
            }

            // Without a usable CIDToGIDMap, the CID itself is passed to the descendant as the
            // glyph code.
            int newCode = cid;

            // The map is applied only when the descendant supports CIDToGID and the font is
            // CIDFontType2. Other subtypes keep the CID and emit a silent report.
            if (this.mCIDToGIDMap != null && this.mDescendantFont.SupportsCIDToGID)
            {
                if (this.mCIDFontType2)
                {
                    newCode = this.mCIDToGIDMap.Lookup(cid);
                }
                else
                {
                    DradeZa.Util.PDFUtil.Report.MsgSilent("Type0Font: Skipping CIDToGID");
                }
            }

            // Passing true marks newCode as a CID or GID rather than a character code.
            return this.mDescendantFont.GetGlyf(newCode, true, 0);
        }

        public override void Close()
        {
            // Only the descendant holds resources to release, and Dispose below forwards the same
            // way.
            this.mDescendantFont.Close();
        }

        public override float AdjustWidth(float pWidth)
        {
            // Converts glyph-space widths to text space. For example, 600 becomes 0.6.
            return pWidth / 1000;
        }

        public AEncoding BuildEncoding(Document pDoc, PDFFont pPDFFont)
        {
            // The Type0Encoding built here supplies the CMap that GetWidth and GetGlyf cast to and
            // use for code-to-CID lookup.
            return new Type0Encoding(pDoc, pPDFFont);
        }

        public override IFontMatchItem GetFontMatchItem(
            string pFileName,
            DateTime pTimeStamp)
        {
            // No match item is produced for this font type.
            return null;
        }

        public override void Dispose()
        {
            this.mDescendantFont.Dispose();
        }

        public bool LookupInCIDSet(int pCID)
        {
            // With no CIDSet, every CID is reported as absent.
            if (this.mCIDSet == null)
            {
                return false;
            }
            else
            {
                return this.mCIDSet.Lookup(pCID);
            }
        }
        
        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses",
            Justification = "Referred to by mVerticalDisplacement.")]
        internal class VerticalDisplacementItem
        {
            public float Displacement;
            public float PositionX;
            public float PositionY;
        }
    }
}
