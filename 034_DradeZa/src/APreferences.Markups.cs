/*
 * Stores markup-related preferences as separate keyed values, read and written through the class's
 * Get, Set and Remove helpers. The flatten popup property dictionary is stored as a count key plus
 * three numbered keys per entry. GetFlattenOptions and SetFlattenOptions map each field of a
 * FlattenMarkupOptions object onto its own key, and the overlay font is kept as a compressed hex
 * string of an XML fragment. The remaining members come in pairs: a _Default getter, and a
 * read/write property whose getter passes the same value as its fallback. These pairs cover the
 * export bookmarks path and the OverlayPages and LayerAddPages settings.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Fonts.Cache;
using DradeZa.PrintForms;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace DradeZa
{
    public partial class APreferences : IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        #region Flatten Properties

        /// <summary>
        /// Rebuilds the popup property dictionary from the count key and the numbered slots that
        /// SetFlattenPopupProperties writes. Each slot i holds three values: the key under
        /// KEY_FLATTEN_PROPERTY_KEY + i, the index under KEY_FLATTEN_PROPERTY_INDEX + i, and the
        /// checked flag under KEY_FLATTEN_PROPERTY_CHECKED + i.
        /// </summary>
        public Dictionary<string, FlattenMarkupPopupPropertiyItem> GetFlattenPopupProperties()
        {
            Dictionary<string, FlattenMarkupPopupPropertiyItem> lProperties = new Dictionary<string, FlattenMarkupPopupPropertiyItem>();

            // A fallback of 0 means that when nothing has been saved, the loop does not run and an
            // empty dictionary is returned.
            int lCount = Get(KEY_FLATTEN_PROPERTY_COUNT, 0);
            for (int i = 0; i < lCount; i++)
            {
                string lCountString = i.ToString();

                // The fallbacks of null for the key and -1 for the index are the markers the check
                // below uses to detect a slot that was never written.
                string lKey = Get(KEY_FLATTEN_PROPERTY_KEY + lCountString, (string)null);
                int lIndex = Get(KEY_FLATTEN_PROPERTY_INDEX + lCountString, -1);
                bool lChecked = Get(KEY_FLATTEN_PROPERTY_CHECKED + lCountString, false);

                // Incomplete slots are skipped rather than rejected. For example, with a count of
                // 3 and no index stored for slot 1, only slots 0 and 2 come back, so the result
                // can hold fewer entries than the stored count.
                if (lKey != null && lIndex >= 0)
                {
                    // The indexer is used instead of Add, so a key stored in two slots does not
                    // throw. The later slot's item replaces the earlier one.
                    lProperties[lKey] = new FlattenMarkupPopupPropertiyItem(lIndex, lChecked);
                }

            }

            return lProperties;
        }

        /// <summary>
        /// Writes the dictionary as numbered slots 0 to Count-1 in the order the dictionary
        /// enumerates its keys. The slot number is only a storage position; each item's own Index
        /// is saved separately in its slot.
        /// </summary>
        public void SetFlattenPopupProperties(Dictionary<string, FlattenMarkupPopupPropertiyItem> pProperties)
        {
            int lPrevCount = Get(KEY_FLATTEN_PROPERTY_COUNT, 0);
            // When the new set is smaller, the slots past the new count are removed. For example,
            // going from 5 entries to 3 removes slots 3 and 4, while slots 0 to 2 are overwritten
            // by the loop below. The reader stops at the count anyway, so this only stops orphaned
            // keys from staying in the store.
            if (lPrevCount > pProperties.Count)
            {
                for (int i = pProperties.Count; i < lPrevCount; i++)
                {
                    string lString = i.ToString();
                    Remove(KEY_FLATTEN_PROPERTY_KEY + lString);
                    Remove(KEY_FLATTEN_PROPERTY_INDEX + lString);
                    Remove(KEY_FLATTEN_PROPERTY_CHECKED + lString);
                }
            }

            Set(KEY_FLATTEN_PROPERTY_COUNT, pProperties.Count);
            // The keys are copied into a list so the loop can use a position i for each slot name.
            // Slot numbers therefore follow the dictionary's enumeration order, not the item Index
            // values.
            List<string> lPropertyList = new List<string>(pProperties.Keys);

            for (int i = 0; i < lPropertyList.Count; i++)
            {
                string lCountString = i.ToString();

                string lKey = lPropertyList[i];
                // Each key is looked up twice in the dictionary, once for Index and once for
                // Checked. The key comes from the dictionary's own key list, so the lookup cannot
                // miss.
                int lIndex = pProperties[lKey].Index;
                bool lChecked = pProperties[lKey].Checked;

                Set(KEY_FLATTEN_PROPERTY_KEY + lCountString, lKey);
                Set(KEY_FLATTEN_PROPERTY_INDEX + lCountString, lIndex);
                Set(KEY_FLATTEN_PROPERTY_CHECKED + lCountString, lChecked);
            }

        }

        public bool FlattenPropertyIncludeLayerOption_Default
        {
            // Returns the same false that the property below passes to Get as its fallback. The
            // two values must be changed together.
            get { return false; }
        }

        public bool FlattenPropertyIncludeLayerOption
        {
            get { return Get(KEY_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION, false); }
            set { Set(KEY_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION, value); }
        }

        // area flag to indicate if all the new flatten options for summary popup is to be used.
        public bool FlattenShowPropertiesInPopup_Default
        {
            // Matches the false fallback used by FlattenShowPropertiesInPopup, so an unsaved
            // setting reads the same as the reported default.
            get { return false; }
        }

        public bool FlattenShowPropertiesInPopup
        {
            get { return Get(KEY_FLATTEN_SHOW_PROPERTIES_IN_POPUP, false); }
            set { Set(KEY_FLATTEN_SHOW_PROPERTIES_IN_POPUP, value); }
        }

        // area to hold the default title.
        public string FlattenCaptureSummaryTitle_Default
        {
            // The same constant is the fallback in the getter below, so a title that was never
            // saved reads as this default.
            get { return DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE; }
        }

        public string FlattenCaptureSummaryTitle
        {
            get { return Get(KEY_FLATTEN_CAPTURE_SUMMARY_TITLE, DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE); }
            set { Set(KEY_FLATTEN_CAPTURE_SUMMARY_TITLE, value); }
        }


        /// <summary>
        /// Builds a FlattenMarkupOptions for the given documents and then overrides each field from
        /// storage. Every Get call passes the object's current value as its fallback, so any key
        /// that was never saved keeps the value the constructor chose. Every key read here is
        /// written by SetFlattenOptions, and the two methods must stay in step.
        /// </summary>
        public FlattenMarkupOptions GetFlattenOptions(Documents pDocuments)
        {
            FlattenMarkupOptions lValue = new FlattenMarkupOptions(pDocuments, true);

            lValue.MakeRecoverable = Get(KEY_FLATTEN_ALLOW_ANNOT_RECOVERY, lValue.MakeRecoverable);

            // The markup set is stored as a bool that means "filtered". The fallback is derived
            // from the constructor's choice: true only if the constructor already picked Filtered.
            // A stored or derived true selects Filtered. Anything else selects All, so any other
            // MarkupSet value the constructor set is replaced by All.
            if (Get(KEY_FLATTEN_EXCLUDE_FILTERED_MARKUPS, lValue.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.Filtered))
            {
                lValue.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.Filtered;
            }
            else
            {
                lValue.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.All;
            }

            // Each markup type has one bool key, named after that type, which decides whether
            // markups of that type are flattened.
            lValue.FlattenCircle = Get(KEY_FLATTEN_CIRCLE, lValue.FlattenCircle);
            lValue.FlattenFileAttachment = Get(KEY_FLATTEN_FILE_ATTACHMENT, lValue.FlattenFileAttachment);
            lValue.FlattenFlag = Get(KEY_FLATTEN_FLAG, lValue.FlattenFlag);
            lValue.FlattenFreeText = Get(KEY_FLATTEN_FREE_TEXT, lValue.FlattenFreeText);
            lValue.FlattenBBImage = Get(KEY_FLATTEN_IMAGE, lValue.FlattenBBImage);
            lValue.FlattenInk = Get(KEY_FLATTEN_INK, lValue.FlattenInk);
            lValue.FlattenLine = Get(KEY_FLATTEN_LINE, lValue.FlattenLine);
            lValue.FlattenMeasureArea = Get(KEY_FLATTEN_MEASURE_AREA, lValue.FlattenMeasureArea);
            lValue.FlattenPolygon = Get(KEY_FLATTEN_POLYGON, lValue.FlattenPolygon);
            lValue.FlattenCloud9 = Get(KEY_FLATTEN_CLOUD9, lValue.FlattenCloud9);
            lValue.FlattenPolyLine = Get(KEY_FLATTEN_POLYLINE, lValue.FlattenPolyLine);
            lValue.FlattenSquare = Get(KEY_FLATTEN_SQUARE, lValue.FlattenSquare);
            lValue.FlattenTextNote = Get(KEY_FLATTEN_NOTE, lValue.FlattenTextNote);
            lValue.FlattenGroups = Get(KEY_FLATTEN_GROUPS, lValue.FlattenGroups);
            lValue.FlattenTextStamp = Get(KEY_FLATTEN_TEXTSTAMP, lValue.FlattenTextStamp);
            lValue.FlattenSnapshot = Get(KEY_FLATTEN_SNAPSHOT, lValue.FlattenSnapshot);
            lValue.FlattenTextMarkup = Get(KEY_FLATTEN_TEXTMARKUP, lValue.FlattenTextMarkup);

            lValue.FlattenFormFields = Get(KEY_FLATTEN_FORMFIELDS, lValue.FlattenFormFields);

            lValue.LeaveMarkupsOnLayer = Get(KEY_FLATTEN_LEAVE_MARKUP_ON_LAYER, lValue.LeaveMarkupsOnLayer);
            lValue.OverlayLayerText = Get(KEY_FLATTEN_OVERLAY_LAYER_TEXT, lValue.OverlayLayerText);
            // The font is stored as text, and an empty fallback means nothing was saved. In that
            // case the whole block is skipped and the constructor's OverlayFont is kept.
            String lFlattenFont = Get(KEY_FLATTEN_OVERLAY_FONT, String.Empty);
            if (!String.IsNullOrEmpty(lFlattenFont))
            {
                // The stored string is turned back into bytes, the reverse of
                // StringToZippedHexString in SetFlattenOptions. StreamReader then reads those
                // bytes back into the XML text. The reader is not wrapped in a using block, but
                // the stream it reads from is disposed here.
                using (MemoryStream lStream = new MemoryStream(lFlattenFont.ZippedHexStringToByteArray()))
                {
                    lFlattenFont = new StreamReader(lStream).ReadToEnd();
                }
                // The XML parsed here must have a root element named Font, which is the fragment
                // SetFlattenOptions writes. If the root has another name, lElement is null and the
                // font is left unchanged. XDocument.Parse throws on text that is not well-formed
                // XML.
                XElement lElement = XDocument.Parse(lFlattenFont).Elements("Font").FirstOrDefault();
                if (lElement != null)
                {
                    lValue.OverlayFont = Fonts.Cache.FontItem.AFontItem.FromXML(lElement);
                }
            }
            lValue.OverlayFontSize = Get(KEY_FLATTEN_OVERLAY_FONT_SIZE, lValue.OverlayFontSize);
            // The colour is kept as a single ARGB integer. The fallback converts the constructor's
            // colour to the same form, and BBColor.FromArgb turns the stored integer back into a
            // colour.
            lValue.OverlayFontColor = BBColor.FromArgb(Get(KEY_FLATTEN_OVERLAY_FONT_COLOR, lValue.OverlayFontColor.ToArgb()));
            lValue.OverlayUnderline = Get(KEY_FLATTEN_OVERLAY_FONT_UNDERLINE, lValue.OverlayUnderline);
            lValue.OverlayX = Get(KEY_FLATTEN_OVERLAY_OFFSET_X, lValue.OverlayX);
            lValue.OverlayY = Get(KEY_FLATTEN_OVERLAY_OFFSET_Y, lValue.OverlayY);
            // The anchor position is stored by its enum member name, not its number. Enum.Parse
            // throws ArgumentException if the stored text matches no AnchorPosition member, for
            // example after a member has been renamed.
            lValue.OverlayOrigin = (AnchorPosition)Enum.Parse(typeof(AnchorPosition), Get(KEY_FLATTEN_OVERLAY_OFFSET_ORIGIN, lValue.OverlayOrigin.ToString()));

            lValue.AttachCaptureMediaReport = Get(KEY_FLATTEN_CAPTURE_MEDIA, lValue.AttachCaptureMediaReport);

            return lValue;
        }

        /// <summary>
        /// Writes every field that GetFlattenOptions reads, using the same keys and value types, so
        /// a save followed by a load gives back the same settings. Any key added to one method must
        /// be added to the other.
        /// </summary>
        public void SetFlattenOptions(FlattenMarkupOptions pValue)
        {
            Set(KEY_FLATTEN_ALLOW_ANNOT_RECOVERY, pValue.MakeRecoverable);
            // Saves only whether the set is Filtered. On reload, any value other than Filtered
            // comes back as All.
            Set(KEY_FLATTEN_EXCLUDE_FILTERED_MARKUPS, pValue.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.Filtered);

            Set(KEY_FLATTEN_CIRCLE, pValue.FlattenCircle);
            Set(KEY_FLATTEN_FILE_ATTACHMENT, pValue.FlattenFileAttachment);
            Set(KEY_FLATTEN_FLAG, pValue.FlattenFlag);
            Set(KEY_FLATTEN_FREE_TEXT, pValue.FlattenFreeText);
            Set(KEY_FLATTEN_IMAGE, pValue.FlattenBBImage);
            Set(KEY_FLATTEN_INK, pValue.FlattenInk);
            Set(KEY_FLATTEN_LINE, pValue.FlattenLine);
            Set(KEY_FLATTEN_MEASURE_AREA, pValue.FlattenMeasureArea);
            Set(KEY_FLATTEN_POLYGON, pValue.FlattenPolygon);
            Set(KEY_FLATTEN_CLOUD9, pValue.FlattenCloud9);
            Set(KEY_FLATTEN_POLYLINE, pValue.FlattenPolyLine);
            Set(KEY_FLATTEN_SQUARE, pValue.FlattenSquare);
            Set(KEY_FLATTEN_NOTE, pValue.FlattenTextNote);
            Set(KEY_FLATTEN_GROUPS, pValue.FlattenGroups);
            Set(KEY_FLATTEN_TEXTSTAMP, pValue.FlattenTextStamp);
            Set(KEY_FLATTEN_SNAPSHOT, pValue.FlattenSnapshot);
            Set(KEY_FLATTEN_TEXTMARKUP, pValue.FlattenTextMarkup);

            Set(KEY_FLATTEN_FORMFIELDS, pValue.FlattenFormFields);

            Set(KEY_FLATTEN_LEAVE_MARKUP_ON_LAYER, pValue.LeaveMarkupsOnLayer);
            Set(KEY_FLATTEN_OVERLAY_LAYER_TEXT, pValue.OverlayLayerText);
            // Serialises the overlay font as an XML fragment, <Font> wrapping whatever the font's
            // SaveSettings writes. The parse in GetFlattenOptions looks for this Font root.
            MemoryStream lStream = new MemoryStream();
            XmlWriterSettings lSettings = new XmlWriterSettings();
            lSettings.Encoding = System.Text.Encoding.UTF8;
            // Fragment conformance lets the writer produce a lone element without requiring a full
            // document.
            lSettings.ConformanceLevel = ConformanceLevel.Fragment;
            XmlWriter lWriter = System.Xml.XmlWriter.Create(lStream, lSettings);
            lWriter.WriteStartElement("Font");
            pValue.OverlayFont.SaveSettings(lWriter);
            lWriter.WriteEndElement();
            // Flush pushes the writer's buffered output into the MemoryStream. Without it, the
            // stream could be read before all of the XML has reached it.
            lWriter.Flush();
            // The stream is rewound to the start so it is read from the beginning rather than from
            // the end, where the writer left it.
            lStream.Position = 0;
            String lFont = lStream.StreamToString();
            // The XML text is compressed into a hex string so it can be kept as a single string
            // value. ZippedHexStringToByteArray reverses this when the options are loaded.
            Set(KEY_FLATTEN_OVERLAY_FONT, lFont.StringToZippedHexString());
            Set(KEY_FLATTEN_OVERLAY_FONT_SIZE, pValue.OverlayFontSize);
            // Saved as an ARGB integer to match the BBColor.FromArgb call in GetFlattenOptions.
            Set(KEY_FLATTEN_OVERLAY_FONT_COLOR, pValue.OverlayFontColor.ToArgb());
            Set(KEY_FLATTEN_OVERLAY_FONT_UNDERLINE, pValue.OverlayUnderline);
            Set(KEY_FLATTEN_OVERLAY_OFFSET_X, pValue.OverlayX);
            Set(KEY_FLATTEN_OVERLAY_OFFSET_Y, pValue.OverlayY);
            // The enum's member name is saved so that Enum.Parse in GetFlattenOptions can read it
            // back. The value therefore depends on AnchorPosition names, not on their numbers.
            Set(KEY_FLATTEN_OVERLAY_OFFSET_ORIGIN, pValue.OverlayOrigin.ToString());

            Set(KEY_FLATTEN_CAPTURE_MEDIA, pValue.AttachCaptureMediaReport);
        }

        #endregion

        public string ExportBookmarksOutputPath_Default
        {
            // Returns the same constant that ExportBookmarksOutputPath passes as its fallback, so
            // an unsaved path and the reported default agree.
            get { return DEFAULT_EXPORT_BOOKMARKS_OUTPUT_PATH; }
        }
        /// <summary>
        /// Value to determine if the user has already selected an "Export Bookmarks Destination" folder.
        /// </summary>
        public string ExportBookmarksOutputPath
        {
            // Uses DEFAULT_EXPORT_BOOKMARKS_OUTPUT_PATH as the fallback instead of null, so the
            // default constant is what comes back when no path has been saved.
            get { return Get(KEY_EXPORT_BOOKMARKS_OUTPUT_PATH, DEFAULT_EXPORT_BOOKMARKS_OUTPUT_PATH); }
            set { Set(KEY_EXPORT_BOOKMARKS_OUTPUT_PATH, value); }
        }

        #region OverlayPages

        public string OverlayPagesBatchOutputPath_Default
        {
            // Shares its constant with the getter of OverlayPagesBatchOutputPath, so the two
            // values agree by construction.
            get { return DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH; }
        }

        /// <summary>
        /// Value to determine if the user has already selected an "Overlay Pages Batch Process Destination" folder.
        /// </summary>
        public string OverlayPagesBatchOutputPath
        {
            get { return Get(KEY_OVERLAY_PAGES_BATCH_OUTPUT_PATH, DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH); }
            set { Set(KEY_OVERLAY_PAGES_BATCH_OUTPUT_PATH, value); }
        }

        /// <summary>
        /// Each of the eight OverlayPages colour slots follows the same pattern. The _Default
        /// getter returns a DEFAULT_ constant, and the matching property passes that constant to
        /// Get as its fallback.
        /// </summary>
        public int OverlayPagesColor1_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR1; }
        }

        /// <summary>
        /// Color1 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor1
        {
            // Stored as a plain int under its own key. The setter writes the value without
            // checking it.
            get { return Get(KEY_OVERLAY_PAGES_COLOR1, DEFAULT_OVERLAY_PAGES_COLOR1); }
            set { Set(KEY_OVERLAY_PAGES_COLOR1, value); }
        }

        public int OverlayPagesColor2_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR2; }
        }

        /// <summary>
        /// Color2 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor2
        {
            get { return Get(KEY_OVERLAY_PAGES_COLOR2, DEFAULT_OVERLAY_PAGES_COLOR2); }
            set { Set(KEY_OVERLAY_PAGES_COLOR2, value); }
        }
        public int OverlayPagesColor3_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR3; }
        }

        /// <summary>
        /// Color3 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor3
        {
            get { return Get(KEY_OVERLAY_PAGES_COLOR3, DEFAULT_OVERLAY_PAGES_COLOR3); }
            set { Set(KEY_OVERLAY_PAGES_COLOR3, value); }
        }
        public int OverlayPagesColor4_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR4; }
        }

        /// <summary>
        /// Color4 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor4
        {
            get { return Get(KEY_OVERLAY_PAGES_COLOR4, DEFAULT_OVERLAY_PAGES_COLOR4); }
            set { Set(KEY_OVERLAY_PAGES_COLOR4, value); }
        }
        public int OverlayPagesColor5_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR5; }
        }

        /// <summary>
        /// Color5 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor5
        {
            get { return Get(KEY_OVERLAY_PAGES_COLOR5, DEFAULT_OVERLAY_PAGES_COLOR5); }
            set { Set(KEY_OVERLAY_PAGES_COLOR5, value); }
        }
        public int OverlayPagesColor6_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR6; }
        }

        /// <summary>
        /// Color6 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor6
        {
            get { return Get(KEY_OVERLAY_PAGES_COLOR6, DEFAULT_OVERLAY_PAGES_COLOR6); }
            set { Set(KEY_OVERLAY_PAGES_COLOR6, value); }
        }
        public int OverlayPagesColor7_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR7; }
        }

        /// <summary>
        /// Color7 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor7
        {
            get { return Get(KEY_OVERLAY_PAGES_COLOR7, DEFAULT_OVERLAY_PAGES_COLOR7); }
            set { Set(KEY_OVERLAY_PAGES_COLOR7, value); }
        }
        public int OverlayPagesColor8_Default
        {
            get { return DEFAULT_OVERLAY_PAGES_COLOR8; }
        }

        /// <summary>
        /// Color8 value for OverlayPages
        /// </summary>
        public int OverlayPagesColor8
        {
            get { return Get(KEY_OVERLAY_PAGES_COLOR8, DEFAULT_OVERLAY_PAGES_COLOR8); }
            set { Set(KEY_OVERLAY_PAGES_COLOR8, value); }
        }

        public int OverlayPagesPageRangeType_Default
        {
            // The literal 2 is repeated as the getter's fallback below. Both occurrences must be
            // changed together for the reported default and an unsaved value to agree.
            get { return 2; }
        }

        public int OverlayPagesPageRangeType
        {
            // The page range type is stored as a bare int, and the meaning of each number is
            // decided wherever this setting is used.
            get { return Get(KEY_OVERLAY_PAGES_PAGE_RANGE_TYPE, 2); }
            set { Set(KEY_OVERLAY_PAGES_PAGE_RANGE_TYPE, value); }
        }

        public int OverlayPagesLayerNameType_Default
        {
            // Returns 0, the same literal the getter below passes as its fallback.
            get { return 0; }
        }

        public int OverlayPagesLayerNameType
        {
            get { return Get(KEY_OVERLAY_PAGES_LAYER_NAME_TYPE, 0); }
            set { Set(KEY_OVERLAY_PAGES_LAYER_NAME_TYPE, value); }
        }
        public int OverlayPagesBackgroundColor_Default
        {
            // Shares DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR with the getter's fallback.
            get { return DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR; }
        }
        public int OverlayPagesBackgroundColor
        {
            get { return Get(KEY_OVERLAY_PAGES_BACKGROUND_COLOR, DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR); }
            set { Set(KEY_OVERLAY_PAGES_BACKGROUND_COLOR, value); }
        }
        public GraphicsUtil.BlendModeEnum OverlayPagesBlendMode_Default
        {
            // OverlayPages defaults to Multiply, while LayerAddPages further down defaults to
            // Normal.
            get { return GraphicsUtil.BlendModeEnum.Multiply; }
        }
        /// <summary>
        /// BlendMode value for OverlayPages
        /// </summary>
        public GraphicsUtil.BlendModeEnum OverlayPagesBlendMode
        {
            // The blend mode is stored as its underlying int and cast back when read. Saved values
            // therefore depend on the numbers of the BlendModeEnum members, and renumbering those
            // members changes what a stored setting means.
            get { return (GraphicsUtil.BlendModeEnum)Get(KEY_OVERLAY_PAGES_BLENDMODE, (int)GraphicsUtil.BlendModeEnum.Multiply); }
            set { Set(KEY_OVERLAY_PAGES_BLENDMODE, (int)value); }
        }
        public float OverlayPagesDefaultOpacity_Default
        {
            // A full opacity of 1.0f is the default, and the getter below uses the same value as
            // its fallback.
            get { return 1.0f; }
        }
        /// <summary>
        /// DefaultOpacity value for OverlayPages
        /// </summary>
        public float OverlayPagesDefaultOpacity
        {
            get { return Get(KEY_OVERLAY_PAGES_OPACITY, 1.0f); }
            set { Set(KEY_OVERLAY_PAGES_OPACITY, value); }
        }
        public float OverlayPagesRotation_Default
        {
            // The int literal 0 converts implicitly to the float return type.
            get { return 0; }
        }

        public float OverlayPagesRotation
        {
            // The f suffix makes the fallback a float, so Get is called with a float fallback
            // rather than an int one.
            get { return Get(KEY_OVERLAY_PAGES_ROTATION, 0f); }
            set { Set(KEY_OVERLAY_PAGES_ROTATION, value); }
        }
        public float OverlayPagesScale_Default
        {
            // A scale of 1.0f leaves the overlay at its normal size, and the getter uses the same
            // fallback.
            get { return 1.0f; }
        }

        public float OverlayPagesScale
        {
            get { return Get(KEY_OVERLAY_PAGES_SCALE, 1.0f); }
            set { Set(KEY_OVERLAY_PAGES_SCALE, value); }
        }

        public bool OverlayPagesScaleAdjustment_Default
        {
            // Matches the false fallback used by OverlayPagesScaleAdjustment.
            get { return false; }
        }

        public bool OverlayPagesScaleAdjustment
        {
            get { return Get(KEY_OVERLAY_PAGES_SCALE_ADJUSTMENT, false); }
            set { Set(KEY_OVERLAY_PAGES_SCALE_ADJUSTMENT, value); }
        }

        public float OverlayPagesOffsetX_Default
        {
            // Matches the 0f fallback used by OverlayPagesOffsetX.
            get { return 0; }
        }

        public float OverlayPagesOffsetX
        {
            // The offset is stored as a float. The unit it is measured in comes from a separate
            // setting, OverlayPagesOffsetUnits.
            get { return Get(KEY_OVERLAY_PAGES_OFFSET_X, 0f); }
            set { Set(KEY_OVERLAY_PAGES_OFFSET_X, value); }
        }
        public float OverlayPagesOffsetY_Default
        {
            // Matches the 0f fallback used by OverlayPagesOffsetY.
            get { return 0; }
        }

        public float OverlayPagesOffsetY
        {
            get { return Get(KEY_OVERLAY_PAGES_OFFSET_Y, 0f); }
            set { Set(KEY_OVERLAY_PAGES_OFFSET_Y, value); }
        }
        public int OverlayPagesOffsetUnits_Default
        {
            // Returns 0, the same fallback that OverlayPagesOffsetUnits passes to Get.
            get { return 0; }
        }

        public int OverlayPagesOffsetUnits
        {
            get { return Get(KEY_OVERLAY_PAGES_OFFSET_UNITS, 0); }
            set { Set(KEY_OVERLAY_PAGES_OFFSET_UNITS, value); }
        }
        public int OverlayPagesScaleRelative_Default
        {
            // Returns 1, the same fallback that OverlayPagesScaleRelative passes to Get.
            get { return 1; }
        }

        public int OverlayPagesScaleRelative
        {
            get { return Get(KEY_OVERLAY_PAGES_SCALE_RELATIVE, 1); }
            set { Set(KEY_OVERLAY_PAGES_SCALE_RELATIVE, value); }
        }
        public int OverlayPagesOffsetXFrom_Default
        {
            // Returns 1, the fallback used by OverlayPagesOffsetXFrom. The Y counterpart below
            // uses the same value.
            get { return 1; }
        }

        public int OverlayPagesOffsetXFrom
        {
            get { return Get(KEY_OVERLAY_PAGES_OFFSET_X_FROM, 1); }
            set { Set(KEY_OVERLAY_PAGES_OFFSET_X_FROM, value); }
        }
        public int OverlayPagesOffsetYFrom_Default
        {
            // Returns 1, the same fallback as the getter of OverlayPagesOffsetYFrom.
            get { return 1; }
        }

        public int OverlayPagesOffsetYFrom
        {
            get { return Get(KEY_OVERLAY_PAGES_OFFSET_Y_FROM, 1); }
            set { Set(KEY_OVERLAY_PAGES_OFFSET_Y_FROM, value); }
        }

        public bool OverlayPagesIncludeFlattenedMarkups_Default
        {
            // Matches the false fallback that OverlayPagesIncludeFlattenedMarkups passes to Get.
            get { return false; }
        }

        public bool OverlayPagesIncludeFlattenedMarkups
        {
            get { return Get(KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS, false); }
            set { Set(KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS, value); }
        }
        public bool OverlayPagesAdvancedColorShading_Default
        {
            // This is the only OverlayPages bool that defaults to true, and the getter below
            // passes true to match.
            get { return true; }
        }

        public bool OverlayPagesAdvancedColorShading
        {
            get { return Get(KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING, true); }
            set { Set(KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING, value); }
        }

        #endregion  //OverlayPages

        #region LayerAddPages

        public int LayerAddPagesColor1_Default
        {
            // The LayerAddPages settings repeat the OverlayPages pattern under their own keys and
            // DEFAULT_LAYER_ADD_PAGES constants, so the two groups are stored independently.
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR1; }
        }

        /// <summary>
        /// Color1 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor1
        {
            // Stored as a plain int and returned as it is. Each of the eight colour slots has its
            // own key.
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR1, DEFAULT_LAYER_ADD_PAGES_COLOR1); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR1, value); }
        }

        public int LayerAddPagesColor2_Default
        {
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR2; }
        }

        /// <summary>
        /// Color2 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor2
        {
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR2, DEFAULT_LAYER_ADD_PAGES_COLOR2); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR2, value); }
        }
        public int LayerAddPagesColor3_Default
        {
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR3; }
        }

        /// <summary>
        /// Color3 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor3
        {
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR3, DEFAULT_LAYER_ADD_PAGES_COLOR3); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR3, value); }
        }
        public int LayerAddPagesColor4_Default
        {
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR4; }
        }

        /// <summary>
        /// Color4 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor4
        {
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR4, DEFAULT_LAYER_ADD_PAGES_COLOR4); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR4, value); }
        }
        public int LayerAddPagesColor5_Default
        {
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR5; }
        }

        /// <summary>
        /// Color5 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor5
        {
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR5, DEFAULT_LAYER_ADD_PAGES_COLOR5); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR5, value); }
        }
        public int LayerAddPagesColor6_Default
        {
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR6; }
        }

        /// <summary>
        /// Color6 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor6
        {
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR6, DEFAULT_LAYER_ADD_PAGES_COLOR6); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR6, value); }
        }
        public int LayerAddPagesColor7_Default
        {
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR7; }
        }

        /// <summary>
        /// Color7 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor7
        {
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR7, DEFAULT_LAYER_ADD_PAGES_COLOR7); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR7, value); }
        }
        public int LayerAddPagesColor8_Default
        {
            get { return DEFAULT_LAYER_ADD_PAGES_COLOR8; }
        }

        /// <summary>
        /// Color8 value for LayerAddPages
        /// </summary>
        public int LayerAddPagesColor8
        {
            get { return Get(KEY_LAYER_ADD_PAGES_COLOR8, DEFAULT_LAYER_ADD_PAGES_COLOR8); }
            set { Set(KEY_LAYER_ADD_PAGES_COLOR8, value); }
        }

        public int LayerAddPagesPageRangeType_Default
        {
            // The literal 2 is repeated in the getter's fallback below, in the same way as the
            // OverlayPages page range type.
            get { return 2; }
        }

        public int LayerAddPagesPageRangeType
        {
            get { return Get(KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE, 2); }
            set { Set(KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE, value); }
        }

        public int LayerAddPagesLayerNameType_Default
        {
            // Returns 0, the same fallback that LayerAddPagesLayerNameType passes to Get.
            get { return 0; }
        }

        public int LayerAddPagesLayerNameType
        {
            get { return Get(KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE, 0); }
            set { Set(KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE, value); }
        }
        public int LayerAddPagesBackgroundColor_Default
        {
            // Shares DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR with the getter's fallback.
            get { return DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR; }
        }
        public int LayerAddPagesBackgroundColor
        {
            get { return Get(KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR, DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR); }
            set { Set(KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR, value); }
        }
        public GraphicsUtil.BlendModeEnum LayerAddPagesBlendMode_Default
        {
            // Normal here, unlike the Multiply default of OverlayPages. The getter below uses the
            // same member as its fallback.
            get { return GraphicsUtil.BlendModeEnum.Normal; }
        }
        /// <summary>
        /// BlendMode value for LayerAddPages
        /// </summary>
        public GraphicsUtil.BlendModeEnum LayerAddPagesBlendMode
        {
            // Stored as the enum's underlying int, like the OverlayPages blend mode.
            get { return (GraphicsUtil.BlendModeEnum)Get(KEY_LAYER_ADD_PAGES_BLENDMODE, (int)GraphicsUtil.BlendModeEnum.Normal); }
            set { Set(KEY_LAYER_ADD_PAGES_BLENDMODE, (int)value); }
        }
        public float LayerAddPagesDefaultOpacity_Default
        {
            // Full opacity is the default, and the getter's fallback matches it.
            get { return 1.0f; }
        }
        /// <summary>
        /// DefaultOpacity value for LayerAddPages
        /// </summary>
        public float LayerAddPagesDefaultOpacity
        {
            get { return Get(KEY_LAYER_ADD_PAGES_OPACITY, 1.0f); }
            set { Set(KEY_LAYER_ADD_PAGES_OPACITY, value); }
        }
        public bool LayerAddPagesIncludeFlattenedMarkups_Default
        {
            // Matches the false fallback used by LayerAddPagesIncludeFlattenedMarkups.
            get { return false; }
        }

        public bool LayerAddPagesIncludeFlattenedMarkups
        {
            get { return Get(KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS, false); }
            set { Set(KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS, value); }
        }

        public float LayerAddPagesRotation_Default
        {
            // The int literal 0 converts implicitly to float and matches the getter's 0f fallback.
            get { return 0; }
        }

        public float LayerAddPagesRotation
        {
            get { return Get(KEY_LAYER_ADD_PAGES_ROTATION, 0f); }
            set { Set(KEY_LAYER_ADD_PAGES_ROTATION, value); }
        }
        public float LayerAddPagesScale_Default
        {
            // A scale of 1.0f is the default, and the getter uses the same value.
            get { return 1.0f; }
        }

        public float LayerAddPagesScale
        {
            get { return Get(KEY_LAYER_ADD_PAGES_SCALE, 1.0f); }
            set { Set(KEY_LAYER_ADD_PAGES_SCALE, value); }
        }

        public bool LayerAddPagesScaleAdjustment_Default
        {
            // Matches the false fallback used by LayerAddPagesScaleAdjustment.
            get { return false; }
        }

        public bool LayerAddPagesScaleAdjustment
        {
            get { return Get(KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT, false); }
            set { Set(KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT, value); }
        }

        public float LayerAddPagesOffsetX_Default
        {
            // Matches the 0f fallback used by LayerAddPagesOffsetX.
            get { return 0; }
        }

        public float LayerAddPagesOffsetX
        {
            get { return Get(KEY_LAYER_ADD_PAGES_OFFSET_X, 0f); }
            set { Set(KEY_LAYER_ADD_PAGES_OFFSET_X, value); }
        }
        public float LayerAddPagesOffsetY_Default
        {
            // Matches the 0f fallback used by LayerAddPagesOffsetY.
            get { return 0; }
        }

        public float LayerAddPagesOffsetY
        {
            get { return Get(KEY_LAYER_ADD_PAGES_OFFSET_Y, 0f); }
            set { Set(KEY_LAYER_ADD_PAGES_OFFSET_Y, value); }
        }
        public int LayerAddPagesOffsetUnits_Default
        {
            // Returns 0, the same fallback that LayerAddPagesOffsetUnits passes to Get.
            get { return 0; }
        }

        public int LayerAddPagesOffsetUnits
        {
            get { return Get(KEY_LAYER_ADD_PAGES_OFFSET_UNITS, 0); }
            set { Set(KEY_LAYER_ADD_PAGES_OFFSET_UNITS, value); }
        }
        public int LayerAddPagesScaleRelative_Default
        {
            // Returns 1, the same fallback that LayerAddPagesScaleRelative passes to Get.
            get { return 1; }
        }

        public int LayerAddPagesScaleRelative
        {
            get { return Get(KEY_LAYER_ADD_PAGES_SCALE_RELATIVE, 1); }
            set { Set(KEY_LAYER_ADD_PAGES_SCALE_RELATIVE, value); }
        }
        public int LayerAddPagesOffsetXFrom_Default
        {
            // Returns 1, the same default that OverlayPagesOffsetXFrom_Default reports.
            get { return 1; }
        }
        #endregion  //LayerAddPages

    }
}
