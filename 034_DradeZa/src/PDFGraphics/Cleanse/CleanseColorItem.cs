/*
 * Tracks one source color found in a content stream, the parsed color commands that use it and an
 * optional replacement color. The Set methods decide whether and how to replace it. Update then
 * writes the outcome back into every collected command: the new color when a replacement is set,
 * otherwise the source color into fill and stroke color operators and shading items. Colors are
 * packed ints that BBColor.FromArgb reads, with alpha in bits 24-31.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse
{
    public class CleanseColorItem
    {
        /// <summary>
        /// Parsed commands that share this source color; Update rewrites every entry, so adding one
        /// ties it to whatever replacement is chosen later.
        /// </summary>
        private List<ParseCommandItemColor> m_oCmdItemColorList;

        /// <summary>
        /// Packed source color; unchecked((int)0xff000000) equals -16777216, the opaque-black value
        /// the Set methods test.
        /// </summary>
        private int m_oSourceColor;
        /// <summary>
        /// Starts at -1 (all bits set, opaque white) until a Set method stores a replacement;
        /// 0xFFFFFF marks transparency after Update.
        /// </summary>
        private int m_oDestColor;
        private bool m_bDestSet;

        /// <summary>
        /// Builds the opaque-black item with no commands; the Set methods still act on it because
        /// its source equals -16777216.
        /// </summary>
        internal CleanseColorItem()
        {
            this.m_oSourceColor = unchecked((int)0xff000000);
            this.m_oCmdItemColorList = new List<ParseCommandItemColor>();
            this.m_oDestColor = -1;
            this.m_bDestSet = false;
        }

        internal CleanseColorItem(ParseCommandItemColor pParseCommandItemColor, int pColor)
        {
            this.m_oSourceColor = pColor;
            this.m_oCmdItemColorList = new List<ParseCommandItemColor>();
            this.m_oCmdItemColorList.Add(pParseCommandItemColor);
            this.m_oDestColor = -1;
            this.m_bDestSet = false;
        }

        internal void Add(ParseCommandItemColor pParseCommandItemColor)
        {
            this.m_oCmdItemColorList.Add(pParseCommandItemColor);
        }

        /// <summary>
        /// Leaves near-white sources as they are: 253,253,253 is pinned to itself, while
        /// 252,255,255 is recolored through SetNewColor.
        /// </summary>
        public void SetNewColorWhiteCheck(int pColor)
        {
            BBColor sourceColor = this.SourceColor;

            // Only near-white sources are left alone: red, green and blue must all exceed 252 to
            // be skipped.
            if (sourceColor.R <= 252 || sourceColor.G <= 252 || sourceColor.B <= 252)
            {
                this.SetNewColor(pColor);
            }
            else if(m_oCmdItemColorList.Count > 0 || m_oSourceColor == -16777216)
            {
                // Pinning to the source still sets the flag, so Update writes the original color
                // back rather than taking the unchanged branch.
                m_oDestColor = m_oSourceColor;
                m_bDestSet = true;
            }
        }

        /// <summary>
        /// A replacement equal to the source is ignored, so the flag and any earlier destination
        /// stay as they were.
        /// </summary>
        public void SetNewColor(int pColor)
        {
            if (m_oCmdItemColorList.Count > 0 || m_oSourceColor == -16777216)
            {
                if (m_oSourceColor != pColor)
                {
                    m_oDestColor = pColor;
                    m_bDestSet = true;
                }
            }
        }

        /// <summary>
        /// Maps a 0-255 channel to the 0-1 range of PDF color operands, e.g. 128 becomes 128/255,
        /// formatted with three decimals as "0.502".
        /// </summary>
        private string ChannelToString(byte pC)
        {
            switch (pC)
            {
                case 0: return "0";
                case 255: return "1";
                default: return ((float)pC / 255.0f).ToString("N3", PDFUtil.NFI);
            };
        }

        /// <summary>
        /// Returns true whenever a replacement is set; otherwise it returns true only if at least
        /// one shading or SC/sc/SCN/scn command was rewritten.
        /// </summary>
        internal bool Update(IDocumentEditor pEditor)
        {
            if (m_bDestSet)
            {
                // The local named r holds bits 0-7 and goes to the third (blue) stream, while bits
                // 16-23 go to the first, the layout SetColorScale's luma comment uses.
                byte r = (byte)(this.m_oDestColor >> 0);
                byte g = (byte)(this.m_oDestColor >> 8);
                byte b = (byte)(this.m_oDestColor >> 16);
                byte a = (byte)(this.m_oDestColor >> 24);


                // Only a fully opaque replacement is written as a color; any other alpha makes
                // every command transparent.
                if (a == 255)
                {
                    PDFBlockStream oRedStream = new PDFBlockStream(ChannelToString(b));
                    PDFBlockStream oGreenStream = new PDFBlockStream(ChannelToString(g));
                    PDFBlockStream oBlueStream = new PDFBlockStream(ChannelToString(r));

                    foreach (ParseCommandItemColor pi in this.m_oCmdItemColorList)
                    {
                        if (pi is ParseCommandItemShadingColors)
                        {
                            (pi as ParseCommandItemShadingColors).ChangeColor(pEditor, BBColor.FromArgb(this.m_oSourceColor), BBColor.FromArgb(this.m_oDestColor));
                        }
                        else
                        {
                            pi.ChangeColor(oRedStream, oGreenStream, oBlueStream);
                        }
                    }
                }
                else
                {
                    foreach (ParseCommandItemColor pi in this.m_oCmdItemColorList)
                    {
                        pi.MakeTransparent();
                    }

                    // 0xFFFFFF has alpha 0 and is the value IsTransparent checks afterwards.
                    m_oDestColor = 0xFFFFFF;
                }


                return true;
            }
            else
            {
                // With no replacement, the source color is written back as three channel streams
                // in the same channel order.
                byte r = (byte)(this.m_oSourceColor >> 0);
                byte g = (byte)(this.m_oSourceColor >> 8);
                byte b = (byte)(this.m_oSourceColor >> 16);

                PDFBlockStream oRedStream = new PDFBlockStream(ChannelToString(b));
                PDFBlockStream oGreenStream = new PDFBlockStream(ChannelToString(g));
                PDFBlockStream oBlueStream = new PDFBlockStream(ChannelToString(r));

                bool bChange = false;

                foreach (ParseCommandItemColor pi in this.m_oCmdItemColorList)
                {
                    if (pi is ParseCommandItemShadingColors)
                    {
                        (pi as ParseCommandItemShadingColors).ChangeColor(pEditor, BBColor.FromArgb(this.m_oSourceColor), BBColor.FromArgb(this.m_oSourceColor));
                        bChange = true;
                    }
                    else
                    {
                        // Other color operators are left untouched in this branch.
                        switch (pi.Command)
                        {
                            case 0x5343:   // SC
                            case 0x7363:   // sc
                            case 0x53434E: // SCN
                            case 0x73636E: // scn
                                pi.ChangeColor(oRedStream, oGreenStream, oBlueStream);
                                bChange = true;
                                break;
                        }
                    }
                }

                return bChange;
            }
        }

        /// <summary>
        /// Converts the source to one gray level and passes it to the interpolation. For example,
        /// pure red 0xFFFF0000 gives 0.3*255 = 76.5, truncated to 76.
        /// </summary>
        public void SetColorScale(ColorInterpolation pColorInterpolation)
        {
            if (m_oCmdItemColorList.Count > 0 || m_oSourceColor == -16777216)
            {
                int iColor = m_oSourceColor;

                // Luma weights apply 0.3 to red (bits 16-23) and 0.11 to blue (bits 0-7);
                // white gives 0.3*255+0.59*255+0.11*255 = 255.
                byte b = (byte)(0.3f * (byte)((iColor >> 16) & 0xff)
                              + 0.59f * (byte)((iColor >> 8) & 0xff)
                              + 0.11f * (byte)((iColor >> 0) & 0xff));

                m_oDestColor = pColorInterpolation.Interpolate(b, b, b);

                m_bDestSet = true;
            }
        }

        public BBColor SourceColor
        {
            get { return BBColor.FromArgb(m_oSourceColor); }
        }

        public BBColor DestColor
        {
            get { return BBColor.FromArgb(m_oDestColor); }
        }

        /// <summary>
        /// Channels as 0-1 strings using the default ToString format, so 255 gives "1" and 128
        /// gives the full-precision quotient.
        /// </summary>
        public string[] DestColorArr
        {
            get
            {
                BBColor oDestColor = BBColor.FromArgb(m_oDestColor);
                return new string[] { ( (float)oDestColor.R / (float)255).ToString(), ( (float)oDestColor.G / (float)255).ToString(), ( (float)oDestColor.B / (float)255).ToString() };
            }
        }

        public bool IsSet
        {
            get { return m_bDestSet; }
        }

        public bool IsTransparent
        {
            // True only after Update has made the commands transparent, or if a replacement of
            // exactly 0xFFFFFF was stored.
            get { return m_oDestColor == 0xFFFFFF; }
        }

    }
}
