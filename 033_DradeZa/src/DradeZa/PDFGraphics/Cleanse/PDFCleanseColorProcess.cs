/*
 * Groups parsed color commands by the ARGB color they set, records an optional replacement per
 * group, and rewrites the grouped commands. PDFCleanseColorProcess builds a PDFContentCleanseColor
 * parser over a page's or a stamp's content and passes it one dictionary keyed by source color,
 * seeded with an entry for 0xFF000000. Each CleanseColorItem in that dictionary holds a source
 * color and the commands that used it. A caller sets a replacement through SetNewColor,
 * SetNewColorWhiteCheck or SetColorScale, and ToPDFString then rewrites those commands.
 * RunProcessBegin and RunProcess forward to the parser's begin and end steps, and Close forwards
 * to its Close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DradeZa.PDFExecution.PDFExecutionObjects;
using DradeZa.PDFExecution;
using DradeZa.XML;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.XFA.PDF.cs.XFA;
using System.Drawing.Drawing2D;
using DradeZa.Annotations.Cleansing;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// One source color together with every color command that used it, plus the replacement color
    /// chosen for it; the replacement is only written out when m_bHasNewColor is true.
    /// </summary>
    public class CleanseColorItem
    {
        /// <summary>
        /// The commands ToPDFString rewrites; an item with none accepts a new color only if it is
        /// the 0xFF000000 seed entry.
        /// </summary>
        private List<ParseCommandItems.ParseCommandItemColor> m_oRelatedCommands;
        /// <summary>
        /// ARGB value in the layout used by Color.FromArgb: blue in the low byte, then green, red,
        /// and alpha in the high byte.
        /// </summary>
        private int m_iColorSource;
        /// <summary>
        /// -1 while no replacement is set; 0x00FFFFFF (alpha 0) is the marker IsTransparent tests
        /// for.
        /// </summary>
        private int m_iColorDest;
        /// <summary>
        /// Chooses ToPDFString's branch: true writes m_iColorDest, false re-expresses the source
        /// color.
        /// </summary>
        private bool m_bHasNewColor;

        /// <summary>
        /// Used for the seed entry keyed 0xFF000000. Its command list is empty, but because its
        /// source is 0xFF000000 the setters still accept a new color for it.
        /// </summary>
        internal CleanseColorItem()
        {
            m_iColorSource = unchecked((int)0xFF000000);
            m_oRelatedCommands = new List<ParseCommandItems.ParseCommandItemColor>();
            m_iColorDest = -1;
            m_bHasNewColor = false;
        }

        internal CleanseColorItem(ParseCommandItems.ParseCommandItemColor pParseCommandItemColor, int pColor)
        {
            m_iColorSource = pColor;

            m_oRelatedCommands = new List<ParseCommandItems.ParseCommandItemColor>();
            m_oRelatedCommands.Add(pParseCommandItemColor);
            m_iColorDest = -1;
            m_bHasNewColor = false;
        }


        #region Internal Methods

        internal void AddRelatedCommand(ParseCommandItems.ParseCommandItemColor pParseCommandItemColor)
        {
            m_oRelatedCommands.Add(pParseCommandItemColor);
        }

        #endregion

        /// <summary>
        /// A source counts as non-white if any one channel is at or below 252, and then it takes
        /// pColor through SetNewColor. For example, (253,252,253) is replaced, while (253,253,253)
        /// keeps its own color but is still marked as set. Alpha is not tested.
        /// </summary>
        public void SetNewColorWhiteCheck(int pColor)
        {
            Color oColor = SourceColor;

            // The R, G and B tests all use <=, so an exact value of 252 is treated the same on
            // every channel.
            if (oColor.R <= 252 ||
                oColor.G <= 252 ||
                oColor.B <= 252)
            {
                 // SetNewColor can still decline, for example when pColor equals the source
                 // exactly.
                 SetNewColor(pColor);
            }
            else if(m_oRelatedCommands.Count > 0 || m_iColorSource == unchecked((int)0xFF000000)) 
            {
                // The source is white, so the destination stays white.
                // We should make sure that this color item does not get
                // filtered out.

                m_iColorDest = m_iColorSource;
                m_bHasNewColor = true;
            }
        }

        /// <summary>
        /// Does nothing for an item that has no commands unless it is the seed entry. It also does
        /// nothing when pColor equals the source in all four bytes, including alpha, so IsSet stays
        /// false.
        /// </summary>
        public void SetNewColor(int pColor)
        {
            if (m_oRelatedCommands.Count > 0 || m_iColorSource == unchecked((int)0xFF000000))
            {
                if (m_iColorSource != pColor)
                {
                    m_iColorDest = pColor;
                    m_bHasNewColor = true;
                }
            }
        }

        /// <summary>
        /// Maps a byte channel onto PDF's 0 to 1 range. The ends give the exact strings "0" and
        /// "1"; other values get three decimals, e.g. 128 gives 128/255 = 0.50196, written as
        /// "0.502".
        /// </summary>
        private string BitToString(byte pInt)
        {
            switch (pInt)
            {
                case 0:
                    return "0";

                case 255:
                    return "1";
            }

            return ((float)(pInt / 255f)).ToString("N3", PDFUtil.NFI);
        }

        /// <summary>
        /// Returns whether any commands were rewritten. When a replacement is set, every related
        /// command is changed and the result is true. Otherwise only shading items and SCN/scn
        /// commands are rewritten to RGB in their own source color, and the result is true only if
        /// at least one was.
        /// </summary>
        internal bool ToPDFString()
        {
            if (m_bHasNewColor)
            {
                int iNewColor = m_iColorDest;
                // Each right shift by 8 moves the next byte down, so val1 is blue, val2 green,
                // val3 red and val4 alpha. For example, 0xFF336699 gives val1 0x99, val2 0x66,
                // val3 0x33 and val4 0xFF.
                byte val1 = (byte)(iNewColor);
                byte val2 = (byte)(iNewColor >>= 8);
                byte val3 = (byte)(iNewColor >>= 8);
                byte val4 = (byte)(iNewColor >>= 8);

                // Any alpha other than 255 takes this path. No operands are written, and setting
                // the destination to 0x00FFFFFF makes IsTransparent report true afterwards.
                if (val4 != 255)
                {
                    // Since when we rasterize a color with 
                    // an alpha, it does not work out.  We are going 
                    // to make any associated color command transparent.
                    foreach (ParseCommandItems.ParseCommandItemColor oCmdItem in m_oRelatedCommands)
                    {
                        oCmdItem.MakeTransparent();
                    }

                    m_iColorDest = (int)0x00FFFFFF;

                    return true;
                }

                // The same three blocks are shared by every related command; red comes from the
                // third byte and blue from the lowest.
                PDFTypes.PDFBlock R = new PDFTypes.PDFBlock(BitToString(val3));
                PDFTypes.PDFBlock G = new PDFTypes.PDFBlock(BitToString(val2));
                PDFTypes.PDFBlock B = new PDFTypes.PDFBlock(BitToString(val1));

                foreach (ParseCommandItems.ParseCommandItemColor oCmdItem in m_oRelatedCommands)
                {
                    // Shading items get the swap applied to their pattern's two colors instead of
                    // to operands, which match by exact Color equality.
                    if (oCmdItem is ParseCommandItems.ParseCommandItemShadingColors)
                    {
                        (oCmdItem as ParseCommandItems.ParseCommandItemShadingColors).Change(System.Drawing.Color.FromArgb(m_iColorSource), System.Drawing.Color.FromArgb(m_iColorDest));
                    }
                    else
                    {
                        // ChangeToRGB leaves commands with operators outside its list untouched.
                        oCmdItem.ChangeToRGB(R, G, B);
                    }
                }

                return true;
            }
            else // this is just a verity of conversion techniques to put down the best PDF as possible
            {
                // With no replacement, the source color is re-expressed as RGB; its alpha byte is
                // not read here.
                int iColor = m_iColorSource;
                byte val1 = (byte)(iColor);
                byte val2 = (byte)(iColor >>= 8);
                byte val3 = (byte)(iColor >>= 8);

                PDFTypes.PDFBlock R = new PDFTypes.PDFBlock((BitToString(val3)));
                PDFTypes.PDFBlock G = new PDFTypes.PDFBlock((BitToString(val2)));
                PDFTypes.PDFBlock B = new PDFTypes.PDFBlock((BitToString(val1)));

                bool bFilled = false;
                foreach (ParseCommandItems.ParseCommandItemColor oCmdItem in m_oRelatedCommands)
                {
                    // Passing the source color as both from and to leaves the colors unchanged,
                    // but Change still pushes them to the pattern when either one matches. The
                    // item counts as filled either way.
                    if (oCmdItem is ParseCommandItems.ParseCommandItemShadingColors)
                    {
                        (oCmdItem as ParseCommandItems.ParseCommandItemShadingColors).Change(System.Drawing.Color.FromArgb(m_iColorSource), System.Drawing.Color.FromArgb(m_iColorSource));

                        bFilled = true;
                    }
                    else
                    {
                        // Among plain color commands only SCN and scn are converted; G, K, RG, rg
                        // and the rest keep their original operands.
                        switch (oCmdItem.Command)
                        {
                            case 5456718: // SCN
                            case 7562094: // scn
                                oCmdItem.ChangeToRGB(R, G, B);  
                                bFilled = true;
                                break;
                        }
                    }
                }

                return bFilled;
            }
        }

        /// <summary>
        /// Converts the source to a single grey level and maps it through the interpolation to
        /// produce the destination. Unlike SetNewColor, it marks the item as set even when the
        /// result equals the source.
        /// </summary>
        public void SetColorScale(ColorInterpolation pColorInterpolation)
        {
            if (m_oRelatedCommands.Count > 0 || m_iColorSource == unchecked((int)0xFF000000))
            {
                int iSourceColor = m_iColorSource;
                // val1 is blue and val3 red here as well, so red gets the 0.30 weight and blue the
                // 0.11 weight.
                byte val1 = (byte)(iSourceColor);
                byte val2 = (byte)(iSourceColor >>= 8);
                byte val3 = (byte)(iSourceColor >>= 8);

                // Weights sum to 1.0, so the result stays within 0 to 255; for example pure blue
                // gives 0.11 × 255 = 28.
                byte resTotal = (byte)(0.30f * val3 + 0.59f * val2 + 0.11f * val1);

                // The grey level is passed as all three channels.
                m_iColorDest = pColorInterpolation.Interpolate(resTotal, resTotal, resTotal);
                m_bHasNewColor = true;
            }
        }

        #region Public Properties

        public System.Drawing.Color SourceColor
        {
            get { return System.Drawing.Color.FromArgb(m_iColorSource); }
        }

        /// <summary>
        /// Each channel of the destination divided by 255, as strings. While the destination is
        /// still -1, FromArgb yields white, so this returns 1, 1, 1.
        /// </summary>
        public string[] DestColorArr
        {
            get
            {
                System.Drawing.Color col = System.Drawing.Color.FromArgb(m_iColorDest);
                string[] destColor = { (col.R / 255f).ToString(), (col.G / 255f).ToString(), (col.B / 255f).ToString() };

                return destColor;
            }
        }

        public bool IsSet
        {
            get { return m_bHasNewColor; }
        }

        /// <summary>
        /// True after ToPDFString took its alpha path, or if a replacement was set to exactly
        /// 0x00FFFFFF.
        /// </summary>
        public bool IsTransparent
        {
            get { return m_iColorDest == (int)0x00FFFFFF; }
        }

        #endregion

    }

    //*****************************************************************************
    // Class : PDFCleanseColorProcess
    //
    /// <summary>
    /// An Object that sits on top of PDFContentCleanseColor that lets the user replace
    /// colors on a page or in a stamp.
    /// </summary>
    //
    //*****************************************************************************
    public class PDFCleanseColorProcess
    {
        /// <summary>
        /// Walks the content and receives m_oColorDictionary. It stays null when a stamp has no
        /// usable single stream.
        /// </summary>
        private PDFContentCleanseColor m_oParseObject;
        /// <summary>
        /// Keyed by source ARGB color; the same instance is handed to the parser and exposed
        /// through ColorDictionary.
        /// </summary>
        private Dictionary<int, CleanseColorItem> m_oColorDictionary;
        /// <summary>
        /// -1 for stamps; for pages it holds the page's Index.
        /// </summary>
        private int m_iPageIndex;

        /// <summary>
        /// This is the method for construction to pass in a page object.
        /// </summary>
        /// <param name="pPage">the page to run</param>
        internal PDFCleanseColorProcess(Page pPage, int pProgressID)
        {
            // The parser works on the page's fixed contents, with the page serving as both
            // document owner and resource holder.
            this.m_iPageIndex = (pPage != null) ? pPage.Index : -1;
            m_oColorDictionary = new Dictionary<int, CleanseColorItem>();
            // Seeding happens before the parser is built, so the dictionary it receives already
            // contains the 0xFF000000 item.
            m_oColorDictionary.Add(unchecked((int)0xFF000000), new CleanseColorItem());
            this.m_oParseObject = new PDFContentCleanseColor(pPage.Document, pPage, pPage.GetFixedContents(), m_oColorDictionary, pProgressID);
        }

        /// <summary>
        /// Builds a parser only when the stamp returns exactly one non-null stream. Otherwise
        /// m_oParseObject stays null, and the forwarding methods below rely on it being set.
        /// </summary>
        internal PDFCleanseColorProcess(AnnotationBRXStamp pAnnotStamp, int pProgressID)
        {
            this.m_iPageIndex = -1;
            m_oColorDictionary = new Dictionary<int, CleanseColorItem>();
            m_oColorDictionary.Add(unchecked((int)0xFF000000), new CleanseColorItem());

            //pAnnotStamp is also the page object
            List<DradeZa.PDFTypes.PDFStream> oStreams = pAnnotStamp.GetStampStreams();

            if (oStreams != null && oStreams.Count == 1 && oStreams[0] != null)
            {
                // The stream is trimmed first and then wrapped as a FormObject, whose fixed
                // contents are what gets parsed.
                oStreams[0].TrimToLength(pAnnotStamp.Document, false);
                FormObject oFormObject = new FormObject(pAnnotStamp.Document, pAnnotStamp, oStreams[0]);
                m_oParseObject = new PDFContentCleanseColor(pAnnotStamp.Document, oFormObject, oFormObject.GetFixedContents(), m_oColorDictionary, pProgressID);
            }
        }

        #region Internal Methods

        internal bool RunProcessBegin()
        {
            // Starts from an identity transformation matrix.
            return this.m_oParseObject.RunProcessBegin(new Matrix(), true);
        }


        #endregion

        /// <summary>
        /// This is ran to commit the process on the loaded page object.
        /// </summary>
        /// <returns>returns whether the process has finished successfully</returns>
        public bool RunProcess()
        {
            return this.m_oParseObject.RunProcessEnd(true, true);
        }

        public int PageIndex
        {
            get { return m_iPageIndex; }
        }

        /// <summary>
        /// This is the same dictionary object the parser holds, not a copy, so changes to its items
        /// are shared.
        /// </summary>
        public Dictionary<int, CleanseColorItem> ColorDictionary
        {
            get { return m_oColorDictionary; }
        }

        internal void Close()
        {
            m_oParseObject.Close();
        }

        /// <summary>
        /// This and the following image, mask, background and cancel settings are passed to the
        /// parser without change; CancelAll is write-only.
        /// </summary>
        public void SetColorScaleImage(ColorInterpolation pColorInterp, bool pMonchrome)
        {
            this.m_oParseObject.SetColorScaleImage(pColorInterp, pMonchrome);
        }

        public void SetLuminositySaturationImage(float pHue, float pLuminosity, float pSaturation)
        {
            this.m_oParseObject.SetLuminositySaturationImage(pHue, pLuminosity, pSaturation);
        }

        public bool CancelAll
        {
            set { this.m_oParseObject.CancelAll = value; }
        }

        public void SetImageMaskColor(System.Drawing.Color pMaskColor, int pImageMaskTolerance)
        {
            this.m_oParseObject.SetImageMaskColor(pMaskColor, pImageMaskTolerance);
        }

        public void SetBackgrounColor(System.Drawing.Color pBackgroundColor)
        {
            this.m_oParseObject.SetBackgrounColor(pBackgroundColor);
        }
    }
}
