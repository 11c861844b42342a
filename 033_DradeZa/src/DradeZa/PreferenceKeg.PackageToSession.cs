/*
 * Exposes application preferences as static properties and get/set method pairs on the partial
 * PreferenceKeg class. Each value lives under a fixed string key: getters pass that key and a
 * fallback to the typed readers oud, oub, ouf and os, and setters pass the key and new value to
 * ous or oss. Most settings pair a read-only _Default property with a stored property that falls
 * back to it, so the default stays reachable after a value has been stored. Flatten options and
 * flatten popup properties go further: they spread one object or dictionary over many keys, and
 * the font is stored as zipped hex-encoded XML. The only cross-key rule is that each getter and
 * its setter must use the same key string, character for character.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Utilities;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Fonts.Cache;
using Mirilix.Utilities.Redline;
using System.Xml;
using System.IO;
using Mirilix.Fonts;
using System.Drawing;

namespace DradeZa
{
    public static partial class PreferenceKeg
    {
        #region Package Settings

        /// <summary>
        /// Row size for the package view under Package.RowSize, with a literal fallback of 1 rather
        /// than a separate _Default property; the setter hands the value straight to ous, so this
        /// property applies no range check of its own.
        /// </summary>
        public static int PackageRowSize
        {
            get
            {
                // The fallback is used only while no value is stored for the key, so changing this
                // literal does not affect users who already saved a row size.
                int lDefault = 1;
                int lValue = oud(@"Package.RowSize", lDefault);
                return lValue;
            }
            set { ous(@"Package.RowSize", value); }
        }

        /// <summary>
        /// Width 54 for package column 0, exposed apart from PackageColumn0Width so a caller can
        /// restore the column to its starting width even after a width has been stored.
        /// </summary>
        public static int PackageColumn0Width_Default
        {
            get { return 54; }
        }

        /// <summary>
        /// Returns the width stored under Package.Column0Width, or PackageColumn0Width_Default (54)
        /// while nothing is stored; each column from 0 to 4 follows this same pattern with its own
        /// key.
        /// </summary>
        public static int PackageColumn0Width
        {
            get
            {
                int lDefault = PackageColumn0Width_Default;
                // The key string here must match the one in the setter below; if only one side
                // were renamed, saved widths would stop being read back and the default would
                // reappear.
                int lValue = oud(@"Package.Column0Width", lDefault);
                return lValue;
            }
            set { ous(@"Package.Column0Width", value); }
        }


        /// <summary>
        /// Width 420 for column 1, the widest of the five package column defaults.
        /// </summary>
        public static int PackageColumn1Width_Default
        {
            get { return 420; }
        }


        /// <summary>
        /// Column 1 width under Package.Column1Width, falling back to 420.
        /// </summary>
        public static int PackageColumn1Width
        {
            get
            {
                int lDefault = PackageColumn1Width_Default;
                int lValue = oud(@"Package.Column1Width", lDefault);
                return lValue;
            }
            set { ous(@"Package.Column1Width", value); }
        }

        /// <summary>
        /// Width 200 for column 2; column 4 uses the same figure.
        /// </summary>
        public static int PackageColumn2Width_Default
        {
            get { return 200; }
        }

        /// <summary>
        /// Column 2 width under Package.Column2Width, falling back to 200.
        /// </summary>
        public static int PackageColumn2Width
        {
            get
            {
                int lDefault = PackageColumn2Width_Default;
                int lValue = oud(@"Package.Column2Width", lDefault);
                return lValue;
            }
            set { ous(@"Package.Column2Width", value); }
        }

        /// <summary>
        /// Width 100 for column 3, the narrowest default after column 0.
        /// </summary>
        public static int PackageColumn3Width_Default
        {
            get { return 100; }
        }

        /// <summary>
        /// Column 3 width under Package.Column3Width, falling back to 100.
        /// </summary>
        public static int PackageColumn3Width
        {
            get
            {
                int lDefault = PackageColumn3Width_Default;
                int lValue = oud(@"Package.Column3Width", lDefault);
                return lValue;
            }
            set { ous(@"Package.Column3Width", value); }
        }

        /// <summary>
        /// Width 200 for column 4.
        /// </summary>
        public static int PackageColumn4Width_Default
        {
            get { return 200; }
        }

        /// <summary>
        /// Column 4 width under Package.Column4Width, falling back to 200.
        /// </summary>
        public static int PackageColumn4Width
        {
            get
            {
                int lDefault = PackageColumn4Width_Default;
                int lValue = oud(@"Package.Column4Width", lDefault);
                return lValue;
            }
            set { ous(@"Package.Column4Width", value); }
        }

        #endregion

        #region MeltMarkup Settings

        #region Flatten Popup Property Stuff

        /// <summary>
        /// Rebuilds the popup property dictionary from indexed keys: PropertyCount gives N, and for
        /// each i from 0 to N-1 the name, index and checked flag are read from PropertyKey{i},
        /// PropertyIndex{i} and PropertyChecked{i}, the layout that SetFlattenPopupProperties
        /// writes.
        /// </summary>
        public static Dictionary<string, MeltMarkupPopupPropertiyItem> GetFlattenPopupProperties()
        {
            Dictionary<string, MeltMarkupPopupPropertiyItem> lRet = new Dictionary<string, MeltMarkupPopupPropertiyItem>();
            // With no stored count the fallback 0 skips the loop, so a fresh profile yields an
            // empty dictionary rather than null.
            int lCount = oud(@"FlattenMarkups.PropertyCount", 0);
            for (int lIndex = 0; lIndex < lCount; ++lIndex)
            {
                string lKeyIndex = lIndex.ToString();
                string lKey = os(@"FlattenMarkups.PropertyKey" + lKeyIndex, null);
                // The -1 fallback marks a missing index, so the check below can tell it apart from
                // any stored index, all of which are zero or above.
                int lIdx = oud(@"FlattenMarkups.PropertyIndex" + lKeyIndex, -1);
                bool lChecked = oub(@"FlattenMarkups.PropertyChecked" + lKeyIndex, false);
                // An entry is kept only when both its name and a non-negative index are present.
                // For example, with count 3 where PropertyKey1 is missing, only entries 0 and 2
                // are returned. The checked flag has no such test and falls back to false.
                if ((lKey != null) && (lIdx >= 0))
                {
                    // The indexer assigns instead of calling Add, so if two stored slots carry the
                    // same name the later slot silently replaces the earlier one rather than
                    // throwing.
                    lRet[lKey] = new MeltMarkupPopupPropertiyItem(lIdx, lChecked);
                }
            }
            return lRet;
        }

        /// <summary>
        /// Writes the dictionary back in the indexed layout GetFlattenPopupProperties reads. Stored
        /// slots at or above the new count are first passed to osu, then the new count and one slot
        /// per entry are written. pProperties must not be null, since its Count is read at once.
        /// </summary>
        public static void SetFlattenPopupProperties(Dictionary<string, MeltMarkupPopupPropertiyItem> pProperties)
        {
            int lCount = oud(@"FlattenMarkups.PropertyCount", 0);
            // Slots below the new count are overwritten by the loop further down, but higher slots
            // would not be touched. For example, with 5 stored and 3 new, slots 3 and 4 go to osu,
            // and slots 0 to 2 are rewritten.
            if (lCount > pProperties.Count)
            {
                for (int lIndex = pProperties.Count; lIndex < lCount; ++lIndex)
                {
                    string lKeyIndex = lIndex.ToString();
                    osu(@"FlattenMarkups.PropertyKey" + lKeyIndex);
                    osu(@"FlattenMarkups.PropertyIndex" + lKeyIndex);
                    osu(@"FlattenMarkups.PropertyChecked" + lKeyIndex);
                }
            }
            // The count is written before the entries; the getter loops only up to this number, so
            // it alone decides how many slots are read back.
            ous(@"FlattenMarkups.PropertyCount", pProperties.Count);
            // The keys are copied into a list so each can get a numeric slot. Slot order follows
            // the dictionary's enumeration, so one name may land in a different slot than on a
            // previous save, which is harmless because slots are only read as a set.
            List<string> lList = new List<string>(pProperties.Keys);
            for (int lIndex = 0; lIndex < lList.Count; ++lIndex)
            {
                string lKeyIndex = lIndex.ToString();
                string lKey = lList[lIndex];
                // Both fields are read from the same item; the index goes to PropertyIndex{i} and
                // the flag to PropertyChecked{i}, so a reload rebuilds an equal item for each key.
                int lIdx = pProperties[lKey].Index;
                bool lChk = pProperties[lKey].Checked;
                oss(@"FlattenMarkups.PropertyKey" + lKeyIndex, lKey);
                ous(@"FlattenMarkups.PropertyIndex" + lKeyIndex, lIdx);
                ous(@"FlattenMarkups.PropertyChecked" + lKeyIndex, lChk);
            }
        }

        /// <summary>
        /// False, so the layer option is off until a value is saved under
        /// FlattenMarkups.PropertyIncludeLayerOption.
        /// </summary>
        public static bool FlattenPropertyIncludeLayerOption_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Shares the FlattenMarkups key prefix with the popup properties but is a single bool, not
        /// part of the indexed slots.
        /// </summary>
        public static bool FlattenPropertyIncludeLayerOption
        {
            get
            {
                bool lDefault = FlattenPropertyIncludeLayerOption_Default;
                bool lValue = oub(@"FlattenMarkups.PropertyIncludeLayerOption", lDefault);
                return lValue;
            }
            set { ous(@"FlattenMarkups.PropertyIncludeLayerOption", value); }
        }

        /// <summary>
        /// False, so properties are hidden in the popup until true is stored.
        /// </summary>
        public static bool FlattenShowPropertiesInPopup_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Read and written under FlattenMarkups.ShowPropertiesInPopup, using the same bool reader
        /// and writer as the other flags in this section.
        /// </summary>
        public static bool FlattenShowPropertiesInPopup
        {
            get
            {
                bool lDefault = FlattenShowPropertiesInPopup_Default;
                bool lValue = oub(@"FlattenMarkups.ShowPropertiesInPopup", lDefault);
                return lValue;
            }
            set { ous(@"FlattenMarkups.ShowPropertiesInPopup", value); }
        }

        #endregion

        #region MeltMarkup options

        /// <summary>
        /// Builds flatten options by starting from a fresh MeltMarkupOptions and replacing each
        /// field with its stored value. Every read passes the field's current value as the
        /// fallback, so any key never saved leaves the constructor's choice in place. The method
        /// can throw on a malformed stored font or an unknown origin name.
        /// </summary>
        public static MeltMarkupOptions GetFlattenOptions(Documents pDocuments)
        {
            // The constructor's settings for this documents object are the effective defaults for
            // every field read below.
            MeltMarkupOptions lRet = new MeltMarkupOptions(pDocuments, true);
            lRet.MakeRecoverable = oub(@"FlattenMarkups.AllowAnnotRecovery", lRet.MakeRecoverable);
            // The stored bool means "only filtered markups". Its fallback is whether the
            // constructor chose Filtered, and the result maps true to Filtered and false to All,
            // so any other MarkupSet value the constructor chose is replaced by one of these two.
            bool lExclude = oub(@"FlattenMarkups.ExcludeFilteredMarkups", lRet.MarkupSet == MeltMarkupOptions.MarkupSetEnum.Filtered);
            if (lExclude) lRet.MarkupSet = MeltMarkupOptions.MarkupSetEnum.Filtered;
            else lRet.MarkupSet = MeltMarkupOptions.MarkupSetEnum.All;
            // Each key here must match its twin in SetFlattenOptions exactly as spelled, including
            // any unusual spelling; changing one side only would make that flag fall back to the
            // constructor value on every load.
            lRet.FlattenCircle = oub(@"FlattenMarkups.FlattenCirlce", lRet.FlattenCircle);
            lRet.FlattenFileAttachment = oub(@"FlattenMarkups.FlattenFileAttachment", lRet.FlattenFileAttachment);
            lRet.FlattenFlag = oub(@"FlattenMarkups.FlattenFlag", lRet.FlattenFlag);
            lRet.FlattenFreeText = oub(@"FlattenMarkups.FlattenFreeText", lRet.FlattenFreeText);
            lRet.FlattenBBImage = oub(@"FlattenMarkups.FlattenImage", lRet.FlattenBBImage);
            lRet.FlattenInk = oub(@"FlattenMarkups.FlattenInk", lRet.FlattenInk);
            lRet.FlattenLine = oub(@"FlattenMarkups.FlattenLine", lRet.FlattenLine);
            // The key for FlattenMeasureArea drops the Flatten prefix the neighbouring keys use;
            // it is still the same key SetFlattenOptions writes.
            lRet.FlattenMeasureArea = oub(@"FlattenMarkups.MeasureArea", lRet.FlattenMeasureArea);
            lRet.FlattenPolygon = oub(@"FlattenMarkups.FlattenPolygon", lRet.FlattenPolygon);
            lRet.FlattenPolyLine = oub(@"FlattenMarkups.FlattenPolyline", lRet.FlattenPolyLine);
            lRet.FlattenSquare = oub(@"FlattenMarkups.FlattenSquare", lRet.FlattenSquare);
            lRet.FlattenTextNote = oub(@"FlattenMarkups.FlattenNote", lRet.FlattenTextNote);
            lRet.FlattenGroups = oub(@"FlattenMarkups.FlattenGroups", lRet.FlattenGroups);
            lRet.FlattenTextStamp = oub(@"FlattenMarkups.FlattenTextStamp", lRet.FlattenTextStamp);
            lRet.FlattenSnapshot = oub(@"FlattenMarkups.FlattenSnapshot", lRet.FlattenSnapshot);
            lRet.FlattenTextMarkup = oub(@"FlattenMarkups.FlattenTextMarkup", lRet.FlattenTextMarkup);
            lRet.FlattenFormFields = oub(@"FlattenMarkups.FlattenFormFields", lRet.FlattenFormFields);
            lRet.LeaveMarkupsOnLayer = oub(@"FlattenMarkups.LeaveMarkupsOnLayer", lRet.LeaveMarkupsOnLayer);
            lRet.OverlayLayerText = oub(@"FlattenMarkups.OverlayLayerText", lRet.OverlayLayerText);

            // An empty fallback means no font has been saved; in that case OverlayFont keeps
            // whatever the constructor assigned.
            string lFontXml = os(@"FlattenMarkups.OverlayFont", string.Empty);
            if (!string.IsNullOrEmpty(lFontXml))
            {
                // Reverses the save path: the hex text is turned back into bytes by PDFUtil, which
                // are read through a StreamReader as text to recover the XML that
                // SetFlattenOptions produced.
                byte[] lFontZipped = PDFUtil.ZippedHexStringToByteArray(lFontXml);
                MemoryStream lStream = new MemoryStream(lFontZipped);
                StreamReader lReader = new StreamReader(lStream);
                lFontXml = lReader.ReadToEnd();
                lStream.Close();

                XmlDocument lDoc = new XmlDocument();
                // LoadXml throws XmlException if the decoded text is not well-formed, and nothing
                // here catches it, so a damaged stored font makes the whole call fail.
                lDoc.LoadXml(lFontXml);
                // Without a namespace manager this path selects the root element named Font, which
                // is exactly the wrapper element SetFlattenOptions writes around the font
                // settings.
                XmlNode lNode = lDoc.SelectSingleNode(@"Font");
                // FromXML receives the documents object as well as the node, so the rebuilt font
                // is tied to the same documents the options were built for.
                if (lNode != null) lRet.OverlayFont = Fonts.Cache.FontItem.AFontItem.FromXML(pDocuments, lNode);
            }
            lRet.OverlayFontSize = ouf(@"FlattenMarkups.OverlayFontSize", lRet.OverlayFontSize);
            // The color is stored as a single ARGB int; the fallback is the constructor color's
            // ToArgb, so Color.FromArgb rebuilds the same color when nothing is saved.
            lRet.OverlayFontColor = Color.FromArgb(oud(@"FlattenMarkups.OverlayFontColor", lRet.OverlayFontColor.ToArgb()));
            lRet.OverlayUnderline = oub(@"FlattenMarkups.OverlayFontUnderline", lRet.OverlayUnderline);
            // The overlay offsets are floats read with the same fallback rule as the bools above.
            lRet.OverlayX = ouf(@"FlattenMarkups.OverlayOffsetX", lRet.OverlayX);
            lRet.OverlayY = ouf(@"FlattenMarkups.OverlayOffsetY", lRet.OverlayY);
            // The origin is stored as the enum member's name. Enum.Parse matches case-sensitively
            // and throws ArgumentException for a name that is not a member, while the fallback,
            // the constructor's value as a string, always parses.
            lRet.OverlayOrigin = (AnnotationBRXStamp.StampOriginEnum)Enum.Parse(typeof(AnnotationBRXStamp.StampOriginEnum), os(@"FlattenMarkups.OverlayOrigin", lRet.OverlayOrigin.ToString()));
            return lRet;
        }

        /// <summary>
        /// Saves every field GetFlattenOptions reads, under the same keys. The only lossy step is
        /// MarkupSet, stored as a single "is Filtered" bool, so any other member is saved as false
        /// and loads back as All.
        /// </summary>
        public static void SetFlattenOptions(MeltMarkupOptions pValue)
        {
            ous(@"FlattenMarkups.AllowAnnotRecovery", pValue.MakeRecoverable);
            // Stores the comparison, not the enum itself, which is why GetFlattenOptions can only
            // rebuild Filtered or All.
            ous(@"FlattenMarkups.ExcludeFilteredMarkups", pValue.MarkupSet == MeltMarkupOptions.MarkupSetEnum.Filtered);
            ous(@"FlattenMarkups.FlattenCirlce", pValue.FlattenCircle);
            ous(@"FlattenMarkups.FlattenFileAttachment", pValue.FlattenFileAttachment);
            ous(@"FlattenMarkups.FlattenFlag", pValue.FlattenFlag);
            ous(@"FlattenMarkups.FlattenFreeText", pValue.FlattenFreeText);
            ous(@"FlattenMarkups.FlattenImage", pValue.FlattenBBImage);
            ous(@"FlattenMarkups.FlattenInk", pValue.FlattenInk);
            ous(@"FlattenMarkups.FlattenLine", pValue.FlattenLine);
            ous(@"FlattenMarkups.MeasureArea", pValue.FlattenMeasureArea);
            ous(@"FlattenMarkups.FlattenPolygon", pValue.FlattenPolygon);
            ous(@"FlattenMarkups.FlattenPolyline", pValue.FlattenPolyLine);
            ous(@"FlattenMarkups.FlattenSquare", pValue.FlattenSquare);
            ous(@"FlattenMarkups.FlattenNote", pValue.FlattenTextNote);
            ous(@"FlattenMarkups.FlattenGroups", pValue.FlattenGroups);
            ous(@"FlattenMarkups.FlattenTextStamp", pValue.FlattenTextStamp);
            ous(@"FlattenMarkups.FlattenSnapshot", pValue.FlattenSnapshot);
            ous(@"FlattenMarkups.FlattenTextMarkup", pValue.FlattenTextMarkup);
            ous(@"FlattenMarkups.FlattenFormFields", pValue.FlattenFormFields);
            ous(@"FlattenMarkups.LeaveMarkupsOnLayer", pValue.LeaveMarkupsOnLayer);
            ous(@"FlattenMarkups.OverlayLayerText", pValue.OverlayLayerText);
            // The font is serialized to XML in memory: an XmlTextWriter on a MemoryStream writes a
            // Font element and lets the font write its own settings inside it.
            MemoryStream lStream = new MemoryStream();
            var lWriter = new XmlTextWriter(lStream, Encoding.UTF8);
            lWriter.WriteStartElement(@"Font");
            // OverlayFont must be non-null here; a null font raises NullReferenceException after
            // the earlier flags have already been written, leaving them saved while the font and
            // later fields are not.
            pValue.OverlayFont.SaveSettings(lWriter);
            lWriter.WriteEndElement();
            // Flush is needed because the writer buffers; without it the stream could still be
            // empty or partial when it is read back below.
            lWriter.Flush();
            // Rewinds to the start so the whole document is read; after writing, the position sits
            // at the end and a read would return nothing.
            lStream.Position = 0;
            string lFont = PDFUtil.StreamToString(lStream);
            // The XML text is zipped and hex-encoded before storing; GetFlattenOptions reverses
            // this with ZippedHexStringToByteArray.
            oss(@"FlattenMarkups.OverlayFont", PDFUtil.StringToZippedHexString(lFont));
            ous(@"FlattenMarkups.OverlayFontSize", pValue.OverlayFontSize);
            ous(@"FlattenMarkups.OverlayFontColor", pValue.OverlayFontColor.ToArgb());
            ous(@"FlattenMarkups.OverlayFontUnderline", pValue.OverlayUnderline);
            ous(@"FlattenMarkups.OverlayOffsetX", pValue.OverlayX);
            ous(@"FlattenMarkups.OverlayOffsetY", pValue.OverlayY);
            // ToString gives the member name, the form Enum.Parse in GetFlattenOptions expects
            // when reading it back.
            oss(@"FlattenMarkups.OverlayOrigin", pValue.OverlayOrigin.ToString());
        }

        #endregion

        #region Overlay pages Options Settings
        /// <summary>
        /// Fallback for the first overlay page color, taken from hla.
        /// </summary>
        public static int OverlayPagesColor1_Default
        {
            get { return hla; }
        }

        /// <summary>
        /// The first of eight overlay colors, each under OverlayPages.ColorN with its own _Default.
        /// The int passes through unchanged in both directions, so this property does not decide
        /// how it maps to a color.
        /// </summary>
        public static int OverlayPagesColor1
        {
            get
            {
                int lDefault = OverlayPagesColor1_Default;
                int lValue = oud(@"OverlayPages.Color1", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color1", value); }
        }

        /// <summary>
        /// Fallback for the second overlay color; each ColorN default is taken from its own field.
        /// </summary>
        public static int OverlayPagesColor2_Default
        {
            get { return ᐎ; }
        }

        /// <summary>
        /// Second overlay color under OverlayPages.Color2, same pattern as Color1.
        /// </summary>
        public static int OverlayPagesColor2
        {
            get
            {
                int lDefault = OverlayPagesColor2_Default;
                int lValue = oud(@"OverlayPages.Color2", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color2", value); }
        }

        public static int OverlayPagesColor3_Default
        {
            get { return ᐏ; }
        }

        /// <summary>
        /// Third overlay color under OverlayPages.Color3.
        /// </summary>
        public static int OverlayPagesColor3
        {
            get
            {
                int lDefault = OverlayPagesColor3_Default;
                int lValue = oud(@"OverlayPages.Color3", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color3", value); }
        }

        public static int OverlayPagesColor4_Default
        {
            get { return ᐐ; }
        }

        /// <summary>
        /// Fourth overlay color under OverlayPages.Color4.
        /// </summary>
        public static int OverlayPagesColor4
        {
            get
            {
                int lDefault = OverlayPagesColor4_Default;
                int lValue = oud(@"OverlayPages.Color4", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color4", value); }
        }

        public static int OverlayPagesColor5_Default
        {
            get { return ᐑ; }
        }

        /// <summary>
        /// Fifth overlay color under OverlayPages.Color5.
        /// </summary>
        public static int OverlayPagesColor5
        {
            get
            {
                int lDefault = OverlayPagesColor5_Default;
                int lValue = oud(@"OverlayPages.Color5", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color5", value); }
        }

        public static int OverlayPagesColor6_Default
        {
            get { return ᐒ; }
        }

        /// <summary>
        /// Sixth overlay color under OverlayPages.Color6.
        /// </summary>
        public static int OverlayPagesColor6
        {
            get
            {
                int lDefault = OverlayPagesColor6_Default;
                int lValue = oud(@"OverlayPages.Color6", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color6", value); }
        }

        public static int OverlayPagesColor7_Default
        {
            get { return ᐓ; }
        }

        /// <summary>
        /// Seventh overlay color under OverlayPages.Color7.
        /// </summary>
        public static int OverlayPagesColor7
        {
            get
            {
                int lDefault = OverlayPagesColor7_Default;
                int lValue = oud(@"OverlayPages.Color7", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color7", value); }
        }

        public static int OverlayPagesColor8_Default
        {
            get { return ᐔ; }
        }

        /// <summary>
        /// Eighth and last overlay color under OverlayPages.Color8; there are no keys past Color8.
        /// </summary>
        public static int OverlayPagesColor8
        {
            get
            {
                int lDefault = OverlayPagesColor8_Default;
                int lValue = oud(@"OverlayPages.Color8", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Color8", value); }
        }

        /// <summary>
        /// Page range choice 2 by default, stored as a plain int; the same default is used for
        /// adding layer pages.
        /// </summary>
        public static int OverlayPagesPageRangeType_Default
        {
            get { return 2; }
        }

        /// <summary>
        /// Kept as an int rather than an enum, so any stored number is returned as is, with no
        /// check that it names a valid choice.
        /// </summary>
        public static int OverlayPagesPageRangeType
        {
            get
            {
                int lDefault = OverlayPagesPageRangeType_Default;
                int lValue = oud(@"OverlayPages.PageRangeType", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.PageRangeType", value); }
        }

        /// <summary>
        /// Layer naming choice 0 by default.
        /// </summary>
        public static int OverlayPagesLayerNameType_Default
        {
            get { return 0; }
        }

        public static int OverlayPagesLayerNameType
        {
            get
            {
                int lDefault = OverlayPagesLayerNameType_Default;
                int lValue = oud(@"OverlayPages.LayerNameType", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.LayerNameType", value); }
        }

        /// <summary>
        /// Fallback for the overlay background color, taken from ᐕ and separate from the eight
        /// ColorN values.
        /// </summary>
        public static int OverlayPagesBackgroundColor_Default
        {
            get { return ᐕ; }
        }

        /// <summary>
        /// Background color under OverlayPages.BackgroundColor, stored as an int like the other
        /// colors.
        /// </summary>
        public static int OverlayPagesBackgroundColor
        {
            get
            {
                int lDefault = OverlayPagesBackgroundColor_Default;
                int lValue = oud(@"OverlayPages.BackgroundColor", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.BackgroundColor", value); }
        }

        /// <summary>
        /// Multiply for overlays; the layer-adding settings below default to Normal instead.
        /// </summary>
        public static BlendModeEnum OverlayPagesBlendMode_Default
        {
            get { return BlendModeEnum.Multiply; }
        }

        /// <summary>
        /// The blend mode is stored as its underlying int and cast back on read. The cast does not
        /// check the number, so a stored value with no matching member still comes back as a
        /// BlendModeEnum.
        /// </summary>
        public static BlendModeEnum OverlayPagesBlendMode
        {
            get
            {
                BlendModeEnum lDefault = OverlayPagesBlendMode_Default;
                BlendModeEnum lValue = (BlendModeEnum)oud(@"OverlayPages.BlendMode", (int)lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.BlendMode", (int)value); }
        }

        /// <summary>
        /// Full opacity, 1.0, by default.
        /// </summary>
        public static float OverlayPagesDefaultOpacity_Default
        {
            get { return 1.0f; }
        }

        /// <summary>
        /// The key is OverlayPages.Opacity, without the Default word in the property name; the
        /// getter and setter agree on it.
        /// </summary>
        public static float OverlayPagesDefaultOpacity
        {
            get
            {
                float lDefault = OverlayPagesDefaultOpacity_Default;
                float lValue = ouf(@"OverlayPages.Opacity", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Opacity", value); }
        }

        /// <summary>
        /// No rotation, 0.0, by default.
        /// </summary>
        public static float OverlayPagesRotation_Default
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// Stored as a float under OverlayPages.Rotation; this property applies no unit conversion
        /// or normalization.
        /// </summary>
        public static float OverlayPagesRotation
        {
            get
            {
                float lDefault = OverlayPagesRotation_Default;
                float lValue = ouf(@"OverlayPages.Rotation", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Rotation", value); }
        }

        /// <summary>
        /// Scale 1.0, meaning unchanged size, by default.
        /// </summary>
        public static float OverlayPagesScale_Default
        {
            get { return 1.0f; }
        }

        /// <summary>
        /// Overlay scale factor under OverlayPages.Scale.
        /// </summary>
        public static float OverlayPagesScale
        {
            get
            {
                float lDefault = OverlayPagesScale_Default;
                float lValue = ouf(@"OverlayPages.Scale", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.Scale", value); }
        }

        /// <summary>
        /// Scale adjustment is off by default.
        /// </summary>
        public static bool OverlayPagesScaleAdjustment_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Bool flag under OverlayPages.ScaleAdjustment, stored alongside the float Scale.
        /// </summary>
        public static bool OverlayPagesScaleAdjustment
        {
            get
            {
                bool lDefault = OverlayPagesScaleAdjustment_Default;
                bool lValue = oub(@"OverlayPages.ScaleAdjustment", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.ScaleAdjustment", value); }
        }

        /// <summary>
        /// Horizontal offset 0.0 by default; the vertical offset has the same default.
        /// </summary>
        public static float OverlayPagesOffsetX_Default
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// Horizontal offset under OverlayPages.OffsetX; how it is measured is given by
        /// OverlayPagesOffsetUnits, stored separately.
        /// </summary>
        public static float OverlayPagesOffsetX
        {
            get
            {
                float lDefault = OverlayPagesOffsetX_Default;
                float lValue = ouf(@"OverlayPages.OffsetX", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.OffsetX", value); }
        }

        public static float OverlayPagesOffsetY_Default
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// Vertical offset under OverlayPages.OffsetY.
        /// </summary>
        public static float OverlayPagesOffsetY
        {
            get
            {
                float lDefault = OverlayPagesOffsetY_Default;
                float lValue = ouf(@"OverlayPages.OffsetY", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.OffsetY", value); }
        }

        /// <summary>
        /// Offset units choice 0 by default.
        /// </summary>
        public static int OverlayPagesOffsetUnits_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Unit choice for both offsets, kept as an int under OverlayPages.OffsetUnits.
        /// </summary>
        public static int OverlayPagesOffsetUnits
        {
            get
            {
                int lDefault = OverlayPagesOffsetUnits_Default;
                int lValue = oud(@"OverlayPages.OffsetUnits", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.OffsetUnits", value); }
        }

        /// <summary>
        /// Choice 1 by default, as are both OffsetFrom settings below.
        /// </summary>
        public static int OverlayPagesScaleRelative_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Int choice under OverlayPages.ScaleRelative, paired with Scale.
        /// </summary>
        public static int OverlayPagesScaleRelative
        {
            get
            {
                int lDefault = OverlayPagesScaleRelative_Default;
                int lValue = oud(@"OverlayPages.ScaleRelative", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.ScaleRelative", value); }
        }

        public static int OverlayPagesOffsetXFrom_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Reference choice for the horizontal offset, under OverlayPages.OffsetXFrom, with default
        /// 1.
        /// </summary>
        public static int OverlayPagesOffsetXFrom
        {
            get
            {
                int lDefault = OverlayPagesOffsetXFrom_Default;
                int lValue = oud(@"OverlayPages.OffsetXFrom", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.OffsetXFrom", value); }
        }

        public static int OverlayPagesOffsetYFrom_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Reference choice for the vertical offset, under OverlayPages.OffsetYFrom, with default
        /// 1.
        /// </summary>
        public static int OverlayPagesOffsetYFrom
        {
            get
            {
                int lDefault = OverlayPagesOffsetYFrom_Default;
                int lValue = oud(@"OverlayPages.OffsetYFrom", lDefault);
                return lValue;
            }
            set { ous(@"OverlayPages.OffsetYFrom", value); }
        }
        #endregion

        #region Add Layers Options Settings
        /// <summary>
        /// Fallback for the first layer-adding color; the LayerAddPages section mirrors the overlay
        /// section with its own keys and default fields.
        /// </summary>
        public static int LayerAddPagesColor1_Default
        {
            get { return ᐖ; }
        }

        /// <summary>
        /// First of eight colors for adding layers, under LayerAddPages.ColorN; these are separate
        /// from the overlay colors, so changing one set leaves the other as it is.
        /// </summary>
        public static int LayerAddPagesColor1
        {
            get
            {
                int lDefault = LayerAddPagesColor1_Default;
                int lValue = oud(@"LayerAddPages.Color1", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color1", value); }
        }

        public static int LayerAddPagesColor2_Default
        {
            get { return ᐗ; }
        }

        /// <summary>
        /// Second layer-adding color under LayerAddPages.Color2.
        /// </summary>
        public static int LayerAddPagesColor2
        {
            get
            {
                int lDefault = LayerAddPagesColor2_Default;
                int lValue = oud(@"LayerAddPages.Color2", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color2", value); }
        }

        public static int LayerAddPagesColor3_Default
        {
            get { return ᐘ; }
        }

        /// <summary>
        /// Third layer-adding color under LayerAddPages.Color3.
        /// </summary>
        public static int LayerAddPagesColor3
        {
            get
            {
                int lDefault = LayerAddPagesColor3_Default;
                int lValue = oud(@"LayerAddPages.Color3", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color3", value); }
        }

        public static int LayerAddPagesColor4_Default
        {
            get { return ᐙ; }
        }

        /// <summary>
        /// Fourth layer-adding color under LayerAddPages.Color4.
        /// </summary>
        public static int LayerAddPagesColor4
        {
            get
            {
                int lDefault = LayerAddPagesColor4_Default;
                int lValue = oud(@"LayerAddPages.Color4", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color4", value); }
        }

        public static int LayerAddPagesColor5_Default
        {
            get { return ᐚ; }
        }

        /// <summary>
        /// Fifth layer-adding color under LayerAddPages.Color5.
        /// </summary>
        public static int LayerAddPagesColor5
        {
            get
            {
                int lDefault = LayerAddPagesColor5_Default;
                int lValue = oud(@"LayerAddPages.Color5", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color5", value); }
        }

        public static int LayerAddPagesColor6_Default
        {
            get { return ᐛ; }
        }

        /// <summary>
        /// Sixth layer-adding color under LayerAddPages.Color6.
        /// </summary>
        public static int LayerAddPagesColor6
        {
            get
            {
                int lDefault = LayerAddPagesColor6_Default;
                int lValue = oud(@"LayerAddPages.Color6", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color6", value); }
        }

        public static int LayerAddPagesColor7_Default
        {
            get { return ᐜ; }
        }

        /// <summary>
        /// Seventh layer-adding color under LayerAddPages.Color7.
        /// </summary>
        public static int LayerAddPagesColor7
        {
            get
            {
                int lDefault = LayerAddPagesColor7_Default;
                int lValue = oud(@"LayerAddPages.Color7", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color7", value); }
        }

        public static int LayerAddPagesColor8_Default
        {
            get { return ᐝ; }
        }

        /// <summary>
        /// Eighth layer-adding color under LayerAddPages.Color8.
        /// </summary>
        public static int LayerAddPagesColor8
        {
            get
            {
                int lDefault = LayerAddPagesColor8_Default;
                int lValue = oud(@"LayerAddPages.Color8", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Color8", value); }
        }

        /// <summary>
        /// Page range choice 2, the same default as for overlays.
        /// </summary>
        public static int LayerAddPagesPageRangeType_Default
        {
            get { return 2; }
        }

        public static int LayerAddPagesPageRangeType
        {
            get
            {
                int lDefault = LayerAddPagesPageRangeType_Default;
                int lValue = oud(@"LayerAddPages.PageRangeType", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.PageRangeType", value); }
        }

        public static int LayerAddPagesLayerNameType_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Layer naming choice under LayerAddPages.LayerNameType, default 0.
        /// </summary>
        public static int LayerAddPagesLayerNameType
        {
            get
            {
                int lDefault = LayerAddPagesLayerNameType_Default;
                int lValue = oud(@"LayerAddPages.LayerNameType", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.LayerNameType", value); }
        }

        public static int LayerAddPagesBackgroundColor_Default
        {
            get { return ᐞ; }
        }

        /// <summary>
        /// Background color for adding layers under LayerAddPages.BackgroundColor.
        /// </summary>
        public static int LayerAddPagesBackgroundColor
        {
            get
            {
                int lDefault = LayerAddPagesBackgroundColor_Default;
                int lValue = oud(@"LayerAddPages.BackgroundColor", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.BackgroundColor", value); }
        }

        /// <summary>
        /// Normal, unlike the Multiply default for overlays.
        /// </summary>
        public static BlendModeEnum LayerAddPagesBlendMode_Default
        {
            get { return BlendModeEnum.Normal; }
        }

        public static BlendModeEnum LayerAddPagesBlendMode
        {
            get
            {
                BlendModeEnum lDefault = LayerAddPagesBlendMode_Default;
                // Same int round-trip as the overlay blend mode: the enum is cast to int for
                // storage and back on read, without validation.
                BlendModeEnum lValue = (BlendModeEnum)oud(@"LayerAddPages.BlendMode", (int)lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.BlendMode", (int)value); }
        }

        public static float LayerAddPagesDefaultOpacity_Default
        {
            get { return 1.0f; }
        }

        /// <summary>
        /// Opacity under LayerAddPages.Opacity, default 1.0.
        /// </summary>
        public static float LayerAddPagesDefaultOpacity
        {
            get
            {
                float lDefault = LayerAddPagesDefaultOpacity_Default;
                float lValue = ouf(@"LayerAddPages.Opacity", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Opacity", value); }
        }

        public static float LayerAddPagesRotation_Default
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// Rotation under LayerAddPages.Rotation, default 0.0.
        /// </summary>
        public static float LayerAddPagesRotation
        {
            get
            {
                float lDefault = LayerAddPagesRotation_Default;
                float lValue = ouf(@"LayerAddPages.Rotation", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Rotation", value); }
        }

        public static float LayerAddPagesScale_Default
        {
            get { return 1.0f; }
        }

        /// <summary>
        /// Scale factor under LayerAddPages.Scale, default 1.0.
        /// </summary>
        public static float LayerAddPagesScale
        {
            get
            {
                float lDefault = LayerAddPagesScale_Default;
                float lValue = ouf(@"LayerAddPages.Scale", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.Scale", value); }
        }

        public static bool LayerAddPagesScaleAdjustment_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Scale adjustment flag under LayerAddPages.ScaleAdjustment, off by default.
        /// </summary>
        public static bool LayerAddPagesScaleAdjustment
        {
            get
            {
                bool lDefault = LayerAddPagesScaleAdjustment_Default;
                bool lValue = oub(@"LayerAddPages.ScaleAdjustment", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.ScaleAdjustment", value); }
        }

        public static float LayerAddPagesOffsetX_Default
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// Horizontal offset under LayerAddPages.OffsetX; its units come from
        /// LayerAddPagesOffsetUnits.
        /// </summary>
        public static float LayerAddPagesOffsetX
        {
            get
            {
                float lDefault = LayerAddPagesOffsetX_Default;
                float lValue = ouf(@"LayerAddPages.OffsetX", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.OffsetX", value); }
        }

        public static float LayerAddPagesOffsetY_Default
        {
            get { return 0.0f; }
        }

        /// <summary>
        /// Vertical offset under LayerAddPages.OffsetY.
        /// </summary>
        public static float LayerAddPagesOffsetY
        {
            get
            {
                float lDefault = LayerAddPagesOffsetY_Default;
                float lValue = ouf(@"LayerAddPages.OffsetY", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.OffsetY", value); }
        }

        public static int LayerAddPagesOffsetUnits_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Offset unit choice under LayerAddPages.OffsetUnits, default 0.
        /// </summary>
        public static int LayerAddPagesOffsetUnits
        {
            get
            {
                int lDefault = LayerAddPagesOffsetUnits_Default;
                int lValue = oud(@"LayerAddPages.OffsetUnits", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.OffsetUnits", value); }
        }

        public static int LayerAddPagesScaleRelative_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Scale reference choice under LayerAddPages.ScaleRelative, default 1.
        /// </summary>
        public static int LayerAddPagesScaleRelative
        {
            get
            {
                int lDefault = LayerAddPagesScaleRelative_Default;
                int lValue = oud(@"LayerAddPages.ScaleRelative", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.ScaleRelative", value); }
        }

        public static int LayerAddPagesOffsetXFrom_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Horizontal offset reference under LayerAddPages.OffsetXFrom, default 1.
        /// </summary>
        public static int LayerAddPagesOffsetXFrom
        {
            get
            {
                int lDefault = LayerAddPagesOffsetXFrom_Default;
                int lValue = oud(@"LayerAddPages.OffsetXFrom", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.OffsetXFrom", value); }
        }

        public static int LayerAddPagesOffsetYFrom_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Vertical offset reference under LayerAddPages.OffsetYFrom, default 1.
        /// </summary>
        public static int LayerAddPagesOffsetYFrom
        {
            get
            {
                int lDefault = LayerAddPagesOffsetYFrom_Default;
                int lValue = oud(@"LayerAddPages.OffsetYFrom", lDefault);
                return lValue;
            }
            set { ous(@"LayerAddPages.OffsetYFrom", value); }
        }
        #endregion

        #endregion

        #region Page Set Settings

        /// <summary>
        /// True, so the document label shows until false is saved under PageSet.ShowDocumentLabel.
        /// </summary>
        public static bool PageSetShowDocumentLabel_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if the PageSetControl will show the document label.
        /// </summary>
        public static bool PageSetShowDocumentLabel
        {
            get
            {
                // Passes the _Default property straight in as the fallback instead of copying it
                // to a local first; it reads the same as the earlier sections.
                bool lValue = oub(@"PageSet.ShowDocumentLabel", PageSetShowDocumentLabel_Default);
                return lValue;
            }
            set { ous(@"PageSet.ShowDocumentLabel", value); }
        }

        /// <summary>
        /// True, so the page label shows by default.
        /// </summary>
        public static bool PageSetShowPageLabel_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if the PageSetControl will show the page label.
        /// </summary>
        public static bool PageSetShowPageLabel
        {
            get
            {
                bool lValue = oub(@"PageSet.ShowPageLabel", PageSetShowPageLabel_Default);
                return lValue;
            }
            set { ous(@"PageSet.ShowPageLabel", value); }
        }

        /// <summary>
        /// True, so new addendums use relative paths unless false is saved.
        /// </summary>
        public static bool PageSetDefaultUseRelativePaths_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Determines the use relative paths setting for new PageSet Addendums.
        /// </summary>
        public static bool PageSetDefaultUseRelativePaths
        {
            get
            {
                bool lValue = oub(@"PageSet.DefaultUseRelativePaths", PageSetDefaultUseRelativePaths_Default);
                return lValue;
            }
            set { ous(@"PageSet.DefaultUseRelativePaths", value); }
        }

        /// <summary>
        /// Index 0, the first AddendumField entry, is the default sort field.
        /// </summary>
        public static int PageSetDefaultSortBy_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Determines the default sort field for new PageSet Addendums.
        /// The sort field is the index of the field in the AddendumField enumerable.
        /// </summary>
        public static int PageSetDefaultSortBy
        {
            get
            {
                // Returned as a raw int; a stored index beyond the enumerable's range is not
                // rejected here.
                int lValue = oud(@"PageSet.DefaultSortBy", PageSetDefaultSortBy_Default);
                return lValue;
            }
            set { ous(@"PageSet.DefaultSortBy", value); }
        }

        /// <summary>
        /// Index 1 into SortOrder by default.
        /// </summary>
        public static int PageSetDefaultSortOrder_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Determines the default sort direction for new PageSet Addendums.
        /// The sort direction is the index of the field in the SortOrder enumerable.
        /// </summary>
        public static int PageSetDefaultSortOrder
        {
            get
            {
                int lValue = oud(@"PageSet.DefaultSortOrder", PageSetDefaultSortOrder_Default);
                return lValue;
            }
            set { ous(@"PageSet.DefaultSortOrder", value); }
        }

        /// <summary>
        /// Index 1 into AddendumField by default, unlike the sort field, which defaults to index 0.
        /// </summary>
        public static int PageSetDefaultAddendumField_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Determines the default token field for new PageSet Addendums.
        /// The token field index is the index of the field in the AddendumField enumerable.
        /// </summary>
        public static int PageSetDefaultAddendumField
        {
            get
            {
                int lValue = oud(@"PageSet.DefaultAddendumField", PageSetDefaultAddendumField_Default);
                return lValue;
            }
            set { ous(@"PageSet.DefaultAddendumField", value); }
        }

        /// <summary>
        /// Empty by default, so no addendum key is preset.
        /// </summary>
        public static string PageSetDefaultAddendumKey_Default
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Default addendum key, read with os and written with oss as a string under
        /// PageSet.DefaultAddendumKey, unlike the index-based PageSet settings around it.
        /// </summary>
        public static string PageSetDefaultAddendumKey
        {
            get
            {
                string lValue = os(@"PageSet.DefaultAddendumKey", PageSetDefaultAddendumKey_Default);
                return lValue;
            }
            set { oss(@"PageSet.DefaultAddendumKey", value); }
        }

        /// <summary>
        /// Index 3 into PreviousRevisionAction by default.
        /// </summary>
        public static int PageSetDefaultPreviousRevisionAction_Default
        {
            get { return 3; }
        }

        /// <summary>
        /// Determines the default previous revision action for new PageSet Addendums.
        /// The previous revision action index is the index of the field in the PreviousRevisionAction enumerable.
        /// </summary>
        public static int PageSetDefaultPreviousRevisionAction
        {
            get
            {
                int lValue = oud(@"PageSet.DefaultPreviousRevisionAction", PageSetDefaultPreviousRevisionAction_Default);
                return lValue;
            }
            set { ous(@"PageSet.DefaultPreviousRevisionAction", value); }
        }

        /// <summary>
        /// Index 2 into AddendumAction by default.
        /// </summary>
        public static int PageSetDefaultAddendumAction_Default
        {
            get { return 2; }
        }

        /// <summary>
        /// Determines the default addendum action for new PageSet Addendums.
        /// The addendum action index is the index of the field in the AddendumAction enumerable.
        /// </summary>
        public static int PageSetDefaultAddendumAction
        {
            get
            {
                int lValue = oud(@"PageSet.DefaultAddendumAction", PageSetDefaultAddendumAction_Default);
                return lValue;
            }
            set { ous(@"PageSet.DefaultAddendumAction", value); }
        }

        /// <summary>
        /// Index 0 into ActionOption by default for opening documents.
        /// </summary>
        public static int PageSetOpenDocumentOption_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Determines the action when opening documents from Addendums.
        /// The option index is the index of the field in the ActionOption enumerable.
        /// </summary>
        public static int PageSetOpenDocumentOption
        {
            get
            {
                int lValue = oud(@"PageSet.OpenDocumentOption", PageSetOpenDocumentOption_Default);
                return lValue;
            }
            set { ous(@"PageSet.OpenDocumentOption", value); }
        }

        /// <summary>
        /// Index 0 into ActionOption by default for editing, the same default as for opening,
        /// though stored under its own key.
        /// </summary>
        public static int PageSetOpenDocumentEditOption_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Determines the action when editing documents from Addendums.
        /// The option index is the index of the field in the ActionOption enumerable.
        /// </summary>
        public static int PageSetOpenDocumentEditOption
        {
            get
            {
                int lValue = oud(@"PageSet.OpenDocumentEditOption", PageSetOpenDocumentEditOption_Default);
                return lValue;
            }
            set { ous(@"PageSet.OpenDocumentEditOption", value); }
        }

        /// <summary>
        /// Thumbnails are on by default.
        /// </summary>
        public static bool PageSetShowPageThumbnail_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if the PageSetForm will show page thumbnails when generating an Addendum outline.
        /// </summary>
        public static bool PageSetShowPageThumbnail
        {
            get
            {
                bool lValue = oub(@"PageSet.ShowPageThumbnail", PageSetShowPageThumbnail_Default);
                return lValue;
            }
            set { ous(@"PageSet.ShowPageThumbnail", value); }
        }

        /// <summary>
        /// Batch check-in is on by default.
        /// </summary>
        public static bool PageSetEnableBatchCheckin_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if the PageSetControl's Outline will automatically batch check in all changes.
        /// </summary>
        public static bool PageSetEnableBatchCheckin
        {
            get
            {
                bool lValue = oub(@"PageSet.EnableBatchCheckin", PageSetEnableBatchCheckin_Default);
                return lValue;
            }
            set { ous(@"PageSet.EnableBatchCheckin", value); }
        }

        #endregion

        #region Studio User Settings

        /// <summary>
        /// Returns the DEFAULT_STUDIO_URL constant, so the built-in address is used until one is
        /// saved.
        /// </summary>
        public static string StudioURL_Default
        {
            get { return DEFAULT_STUDIO_URL; }
        }

        /// <summary>
        /// Getter and setter share the KEY_STUDIO_URL constant, so the key cannot drift between
        /// them the way a repeated string literal could.
        /// </summary>
        public static string StudioURL
        {
            get
            {
                string lValue = os(KEY_STUDIO_URL, (StudioURL_Default));
                return lValue;
            }
            set
            {
                oss(KEY_STUDIO_URL, value);
            }
        }

        /// <summary>
        /// True by default.
        /// </summary>
        public static bool StudioToolbarIntegrationOnly_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Stored as a bool under KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY.
        /// </summary>
        public static bool StudioToolbarIntegrationOnly
        {
            get
            {
                bool lValue = oub(KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, (StudioToolbarIntegrationOnly_Default));
                return lValue;
            }
            set
            {
                ous(KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, value);
            }
        }

        /// <summary>
        /// Empty by default, meaning no email is stored.
        /// </summary>
        public static string SessionUserEmail_Default
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Session email under KEY_SESSION_USER_EMAIL, stored as a plain string through oss.
        /// </summary>
        public static string SessionUserEmail
        {
            get
            {
                string lValue = os(KEY_SESSION_USER_EMAIL, SessionUserEmail_Default);
                return lValue;
            }
            set
            {                
                oss(KEY_SESSION_USER_EMAIL, value);
            }
        }

        /// <summary>
        /// Returns UserName, evaluated on every read of SessionUserName that finds nothing stored,
        /// so the fallback follows UserName's current value rather than a value fixed at startup.
        /// </summary>
        public static string SessionUserName_Default
        {
            get { return UserName; }
        }

        /// <summary>
        /// Session user name under KEY_SESSION_USER_NAME; once a name is saved, UserName no longer
        /// affects the result.
        /// </summary>
        public static string SessionUserName
        {
            get
            {
                string lValue = os(KEY_SESSION_USER_NAME, (SessionUserName_Default));
                return lValue;
            }
            set
            {
                oss(KEY_SESSION_USER_NAME, value);
            }
        }

        public static string SessionUserPassword_Default
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Yields the stored password only when SessionRememberPassword is true; otherwise it
        /// yields an empty string without reading the stored value.
        /// </summary>
        public static string SessionUserPassword
        {
            get
            {
                try
                {
                    // The stored text goes through DecodePassword before being returned; the
                    // matching EncodePassword call is in the setter.
                    if (SessionRememberPassword) return DecodePassword(os(KEY_SESSION_USER_PASSWORD, string.Empty));
                }
                catch { }
                // Reached when remembering is off or when reading or decoding throws, since the
                // empty catch swallows every exception; callers therefore cannot tell a missing
                // password from a failed decode.
                return string.Empty;
            }
            set
            {
                // SessionRememberPassword must be set before this setter runs, because it is
                // checked at write time: with remembering off, the encoding of an empty string
                // overwrites any previously stored password instead of the given value.
                if (SessionRememberPassword) oss(KEY_SESSION_USER_PASSWORD, EncodePassword(value));
                else oss(KEY_SESSION_USER_PASSWORD, EncodePassword(string.Empty));
            }
        }

        /// <summary>
        /// True by default.
        /// </summary>
        public static bool SessionAttendeeSave_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Attendee save flag under KEY_SESSION_ATTENDEE_SAVE.
        /// </summary>
        public static bool SessionAttendeeSave
        {
            get
            {
                bool lValue = oub(KEY_SESSION_ATTENDEE_SAVE, SessionAttendeeSave_Default);
                return lValue;
            }
            set
            {
                ous(KEY_SESSION_ATTENDEE_SAVE, value);
            }
        }

        /// <summary>
        /// True by default.
        /// </summary>
        public static bool SessionAttendeePrint_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Attendee print flag under KEY_SESSION_ATTENDEE_PRINT, read and written like
        /// SessionAttendeeSave.
        /// </summary>
        public static bool SessionAttendeePrint
        {
            get
            {
                bool lValue = oub(KEY_SESSION_ATTENDEE_PRINT, SessionAttendeePrint_Default);
                return lValue;
            }
            set
            {
                ous(KEY_SESSION_ATTENDEE_PRINT, value);
            }
        }
        #endregion
    }
}
