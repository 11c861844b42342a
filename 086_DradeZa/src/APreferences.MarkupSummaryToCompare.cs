using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using System.Text;

using DradeZa.Dependencies;
using DradeZa.Util;

using Mirilix.Types.Core.Interfaces;

using Mirilix.Core.Graphics;
using Mirilix.Fonts;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, Mirilix.Types.Core.Interfaces.IFlagSettings, Mirilix.Types.Core.Interfaces.IBatchSignSettings, Mirilix.Types.Core.Interfaces.IDimmerSettings, Mirilix.Types.Core.Interfaces.IAnnotationSettings, Mirilix.Types.Core.Interfaces.ICompareReportSettings, Mirilix.Types.Core.Interfaces.IMeasurementSettings, Mirilix.Types.Core.Interfaces.IStudioSettings, Mirilix.Types.Core.Interfaces.ILastUsedScaleSettings
    {

        /// <summary>
        /// Each setting below reads and writes through Get and Set under its own key, passing a
        /// literal or constant as the fallback value. Where a matching _Default property exists, it
        /// returns that same fallback, so the two must be changed together or a reset will disagree
        /// with a fresh read.
        /// </summary>
        public bool MarkupSummaryCreateHyperlinks
        {
            get { return Get(KEY_MARKUP_SUMMARY_CREATE_HYPERLINKS, false); }
            set { Set(KEY_MARKUP_SUMMARY_CREATE_HYPERLINKS, value); }
        }

        /// <summary>
        /// Must stay equal to the fallback passed to Get in MarkupSummaryIncludePageContent.
        /// </summary>
        public bool MarkupSummaryIncludePageContent_Default { get { return true; } }
        public bool MarkupSummaryIncludePageContent
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT, true); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT, value); }
        }

        /// <summary>
        /// Must stay equal to the 0.25f fallback in MarkupSummaryContentPadding.
        /// </summary>
        public float MarkupSummaryContentPadding_Default { get { return 0.25f; } }
        public float MarkupSummaryContentPadding
        {
            get { return Get(KEY_MARKUP_SUMMARY_CONTENT_PADDING, 0.25f); }
            set { Set(KEY_MARKUP_SUMMARY_CONTENT_PADDING, value); }
        }

        public bool MarkupSummaryIncludeTotals_Default { get { return true; } }
        public bool MarkupSummaryIncludeTotals
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS, true); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS, value); }
        }

        public int MarkupSummaryStyle_Default { get { return 0; } }
        public int MarkupSummaryStyle
        {
            get { return Get(KEY_MARKUP_SUMMARY_STYLE, 0); }
            set { Set(KEY_MARKUP_SUMMARY_STYLE, value); }
        }

        public int MarkupSummaryIncludeTotalsStyle_Default { get { return 0; } }
        public int MarkupSummaryIncludeTotalsStyle
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE, 0); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE, value); }
        }

        public int XMLSummaryIncludeTotals
        {
            get { return Get(KEY_XML_SUMMARY_INCLUDE_TOTALS, 0); }
            set { Set(KEY_XML_SUMMARY_INCLUDE_TOTALS, value); }
        }
        public int MarkupSummaryPreviewSize_Default { get { return 0; } }
        public int MarkupSummaryPreviewSize
        {
            get { return Get(KEY_MARKUP_SUMMARY_PREVIEW_SIZE, 0); }
            set { Set(KEY_MARKUP_SUMMARY_PREVIEW_SIZE, value); }
        }

        /// <summary>
        /// The getter and this default both use DEFAULT_MARKUP_SUMMARY_PAGE_SIZE, so changing the
        /// constant moves both together.
        /// </summary>
#if REPEATED_DECLARATION // repeats P MarkupSummaryPageSize_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int MarkupSummaryPageSize_Default { get { return DEFAULT_MARKUP_SUMMARY_PAGE_SIZE; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryPageSize kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int MarkupSummaryPageSize
        {
            get { return Get(KEY_MARKUP_SUMMARY_PAGE_SIZE, DEFAULT_MARKUP_SUMMARY_PAGE_SIZE); }
            set { Set(KEY_MARKUP_SUMMARY_PAGE_SIZE, value); }
        }
#endif // REPEATED_DECLARATION
        /// <summary>
        /// Only an orientation value of exactly 1 counts as landscape. Any other stored value,
        /// including out-of-range ones, gives portrait.
        /// </summary>
#if REPEATED_DECLARATION // repeats M GetReportPageDimensions(ref float,ref float) kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public void GetReportPageDimensions(out float pWidth, out float pHeight)
        {
            GetReportPageDimensions(MarkupSummaryPageSize, MarkupSummaryOrientation == 1, out pWidth, out pHeight);
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Returns the report page dimensions for the selected page size.  The width and height
        /// are swapped if pLandscape is true.
        /// <param name="pWidth">This variable is set to the width of the page selected</param>
        /// <param name="pHeight">This variable is set to the height of the page selected</param>
        /// <param name="pPageSize">The page size to return the dimensions for</param>
        /// <param name="pLandscape">True if the page should be rendered in landscape mode, false otherwise</param>
        /// </summary>
#if REPEATED_DECLARATION // repeats M GetReportPageDimensions(int,bool,ref float,ref float) kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public void GetReportPageDimensions(int pPageSize, bool pLandscape, out float pWidth, out float pHeight)
        {
            // Set the page dimensions
            switch (pPageSize)
            {
                // Each case sets the portrait width and height in the same units. The index is the
                // stored MarkupSummaryPageSize value, so reordering or renumbering these cases
                // changes the page of every saved preference.
                case 0:
                    pWidth = 612;
                    pHeight = 792;
                    break;

                case 1:
                    pWidth = 792;
                    pHeight = 1224;
                    break;

                case 2:
                    pWidth = 612;
                    pHeight = 1008;
                    break;

                case 3:
                    pWidth = 522;
                    pHeight = 756;
                    break;

                case 4:
                    pWidth = 595;
                    pHeight = 842;
                    break;

                case 5:
                    pWidth = 842;
                    pHeight = 1191;
                    break;

                // Any unknown index, including negative or stale stored values, gets the same
                // dimensions as case 0, so callers always receive a usable page and never an
                // exception.
                default:
                    pWidth = 612;
                    pHeight = 792;
                    break;
            }

            // Landscape only swaps the two values. For example, size 4 in landscape gives a width
            // of 842 and a height of 595.
            if (pLandscape)
            {
                // The page is landscape, swap the width and height
                float temp = pWidth;
                pWidth = pHeight;
                pHeight = temp;
            }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Read by the parameterless GetReportPageDimensions, where 1 means landscape.
        /// </summary>
#if REPEATED_DECLARATION // repeats P MarkupSummaryOrientation_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int MarkupSummaryOrientation_Default { get { return 0; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryOrientation kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int MarkupSummaryOrientation
        {
            get { return Get(KEY_MARKUP_SUMMARY_ORIENTATION, 0); }
            set { Set(KEY_MARKUP_SUMMARY_ORIENTATION, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryOpenFile_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryOpenFile_Default { get { return true; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryOpenFile kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryOpenFile
        {
            get { return Get(KEY_MARKUP_SUMMARY_OPENFILE, true); }
            set { Set(KEY_MARKUP_SUMMARY_OPENFILE, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeColHeaders_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeColHeaders_Default { get { return true; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeColHeaders kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeColHeaders
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS, true); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeIDColumns_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeIDColumns_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeIDColumns kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeIDColumns
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS, false); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeMeasurementUnits_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeMeasurementUnits_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeMeasurementUnits kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeMeasurementUnits
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS, false); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeCaptureMediaAddendum_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeCaptureMediaAddendum_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeCatpureMediaAddendum kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeCatpureMediaAddendum
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM, false); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryAttachMediaAsLinked_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryAttachMediaAsLinked_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryAttachMediaAsLinked kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryAttachMediaAsLinked
        {
            get { return Get(KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED, false); }
            set { Set(KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummarySaveLocation_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string MarkupSummarySaveLocation_Default { get { return ""; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummarySaveLocation kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string MarkupSummarySaveLocation
        {
            get { return Get(KEY_MARKUP_SUMMARY_SAVE_LOCATION, ""); }
            set { Set(KEY_MARKUP_SUMMARY_SAVE_LOCATION, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryReplaceExisting_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryReplaceExisting_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryReplaceExisting kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryReplaceExisting
        {
            get { return Get(KEY_MARKUP_SUMMARY_REPLACE_EXISTING, false); }
            set { Set(KEY_MARKUP_SUMMARY_REPLACE_EXISTING, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummarySplitReport_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummarySplitReport_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummarySplitReport kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummarySplitReport
        {
            get { return Get(KEY_MARKUP_SUMMARY_SPLIT_REPORT, false); }
            set { Set(KEY_MARKUP_SUMMARY_SPLIT_REPORT, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryAppendDateToTitle_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryAppendDateToTitle_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryAppendDateToTitle kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryAppendDateToTitle
        {
            get { return Get(KEY_MARKUP_SUMMARY_APPEND_DATE, false); }
            set { Set(KEY_MARKUP_SUMMARY_APPEND_DATE, value); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Must stay equal to the fallback of 2 in MarkupSummaryExportFormat.
        /// </summary>
#if REPEATED_DECLARATION // repeats P MarkupSummaryExportFormat_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int MarkupSummaryExportFormat_Default { get { return 2; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryExportFormat kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int MarkupSummaryExportFormat
        {
            get { return Get(KEY_MARKUP_SUMMARY_EXPORT_FORMAT, 2); }
            set { Set(KEY_MARKUP_SUMMARY_EXPORT_FORMAT, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryTemplate_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string MarkupSummaryTemplate_Default { get { return ""; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryTemplate kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string MarkupSummaryTemplate
        {
            get { return Get(KEY_MARKUP_SUMMARY_TEMPLATE, ""); }
            set { Set(KEY_MARKUP_SUMMARY_TEMPLATE, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryInsertPageBreak_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryInsertPageBreak_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryInsertPageBreak kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryInsertPageBreak
        {
            get { return Get(KEY_MARKUP_SUMMARY_PAGE_BREAK, false); }
            set { Set(KEY_MARKUP_SUMMARY_PAGE_BREAK, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryInsertPageBreakPer_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string MarkupSummaryInsertPageBreakPer_Default { get { return ""; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryInsertPageBreakPer kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string MarkupSummaryInsertPageBreakPer
        {
            get { return Get(KEY_MARKUP_SUMMARY_PAGE_BREAK_PER, ""); }
            set { Set(KEY_MARKUP_SUMMARY_PAGE_BREAK_PER, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeSpaces_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeSpaces_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeSpaces kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeSpaces
        {
            get { return Get(KEY_MARKUP_SUMMARY_SPACES, false); }
            set { Set(KEY_MARKUP_SUMMARY_SPACES, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryShowEmptyColumns_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryShowEmptyColumns_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryShowEmptyColumns kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryShowEmptyColumns
        {
            get { return Get(KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS, false); }
            set { Set(KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryShowUnselectedColumns_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryShowUnselectedColumns_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryShowUnselectedColumns kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryShowUnselectedColumns
        {
            get { return Get(KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS, false); }
            set { Set(KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeUnits_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeUnits_Default { get { return true; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryIncludeUnits kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryIncludeUnits
        {
            get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_UNITS, true); }
            set { Set(KEY_MARKUP_SUMMARY_INCLUDE_UNITS, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P MarkupSummaryCanXMLSummaryToBBCloud_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryCanXMLSummaryToBBCloud_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P MarkupSummaryCanXMLSummaryToBBCloud kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool MarkupSummaryCanXMLSummaryToBBCloud
        {
            get { return Get(KEY_MARKUP_SUMMARY_CAN_XML_SUMMARY_TO_BBCLOUD, false); }
            set { Set(KEY_MARKUP_SUMMARY_CAN_XML_SUMMARY_TO_BBCLOUD, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealAddSignature kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool SignSealAddSignature
        {
            get { return Get(KEY_SIGN_SEAL_ADD_SIGNATURE, false); }
            set { Set(KEY_SIGN_SEAL_ADD_SIGNATURE, value); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Width and height are stored under separate keys and read back independently.
        /// </summary>
        public Mirilix.Core.Graphics.BBSize SignSealSignatureSize
        {
            get
            {
                int width = Get(KEY_SIGN_SEAL_SIGNATURE_WIDTH, DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH);
                // A stored zero or negative width falls back to the default width on its own; the
                // height is not affected.
                if (width <= 0)
                    width = DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH;

                int height = Get(KEY_SIGN_SEAL_SIGNATURE_HEIGHT, DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT);
                // The height is checked separately, so a size stored as 0 by 50 reads back as the
                // default width by 50.
                if (height <= 0)
                    height = DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT;

                return new BBSize(width, height);
            }
            // The setter stores the values unchecked. A non-positive dimension is written as given
            // and only replaced when read.
            set
            {
                Set(KEY_SIGN_SEAL_SIGNATURE_WIDTH, value.Width);
                Set(KEY_SIGN_SEAL_SIGNATURE_HEIGHT, value.Height);
            }
        }

#if REPEATED_DECLARATION // repeats P SignSealDigitalID kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealDigitalID
        {
            get { return Get(KEY_SIGN_SEAL_DIGITAL_ID, ""); }
            set { Set(KEY_SIGN_SEAL_DIGITAL_ID, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealDigitalIDType kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int SignSealDigitalIDType
        {
            get { return Get(KEY_SIGN_SEAL_DIGITAL_ID_TYPE, 0); }
            set { Set(KEY_SIGN_SEAL_DIGITAL_ID_TYPE, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealDigitalSignatureType kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int SignSealDigitalSignatureType
        {
            get { return Get(KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE, 0); }
            set { Set(KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealReason kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealReason
        {
            get { return Get(KEY_SIGN_SEAL_REASON, ""); }
            set { Set(KEY_SIGN_SEAL_REASON, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealLocation kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealLocation
        {
            get { return Get(KEY_SIGN_SEAL_LOCATION, ""); }
            set { Set(KEY_SIGN_SEAL_LOCATION, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealContactInfo kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealContactInfo
        {
            get { return Get(KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO, ""); }
            set { Set(KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealAppearance kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealAppearance
        {
            get { return Get(KEY_SIGN_SEAL_DIGITAL_APPEARANCE, ""); }
            set { Set(KEY_SIGN_SEAL_DIGITAL_APPEARANCE, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealSealLocation kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealSealLocation
        {
            get { return Get(KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION, ""); }
            set { Set(KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealSealPath kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealSealPath
        {
            get { return Get(KEY_SIGN_SEAL_DIGITAL_SEAL_PATH, ""); }
            set { Set(KEY_SIGN_SEAL_DIGITAL_SEAL_PATH, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealAllowSealRecovery kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool SignSealAllowSealRecovery
        {
            get { return Get("SignSeal.AllowSealRecovery", true); }
            set { Set("SignSeal.AllowSealRecovery", value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealFlattenSeal kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool SignSealFlattenSeal
        {
            get { return Get(KEY_SIGN_SEAL_FLATTEN_SEAL, false); }
            set { Set(KEY_SIGN_SEAL_FLATTEN_SEAL, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealAllowMarkupRecoveryDate kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool SignSealAllowMarkupRecoveryDate
        {
            get { return Get("SignSeal.AllowMarkupRecoveryDate", true); }
            set { Set("SignSeal.AllowMarkupRecoveryDate", value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealFlattenDate kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool SignSealFlattenDate
        {
            get { return Get(KEY_SIGN_SEAL_FLATTEN_DATE, false); }
            set { Set(KEY_SIGN_SEAL_FLATTEN_DATE, value); }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealAddDate kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool SignSealAddDate
        {
            get { return Get(KEY_SIGN_SEAL_ADD_DATE, false); }
            set { Set(KEY_SIGN_SEAL_ADD_DATE, value); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Follows the current application language at the time of the call, not the culture in
        /// effect when the setting was first saved.
        /// </summary>
#if REPEATED_DECLARATION // repeats M GetDefaultSignSealDateFormat() kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string GetDefaultSignSealDateFormat()
        {
            return LocalizationUtil.CurrentLanguage.CultureInfo.DateTimeFormat.ShortDatePattern;
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SignSealDateFormat kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string SignSealDateFormat
        {
            // The fallback is evaluated before Get runs, so the culture lookup happens on every
            // read, even when a format is stored.
            get { return Get(KEY_SIGN_SEAL_DATE_FORMAT, GetDefaultSignSealDateFormat()); }
            set { Set(KEY_SIGN_SEAL_DATE_FORMAT, value); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Gets the default font to use for sign and seal text based upon current culture.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultSignSealFontFamily()
        {
            // Every path returns a font name, so reading SignSealFontFamily cannot fail because of
            // the font service.
            try
            {
                // Only an exact, case-sensitive match of the culture's English name selects a
                // language-specific font. Any other name falls through to the default.
                switch (LocalizationUtil.CurrentLanguage.CultureInfo.EnglishName)
                {
                    case "Japanese":
                        {
                            string[] families;
                            // When the provider reports no defaults for the language, the result
                            // is Helvetica rather than an empty name.
                            if (!PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetDefaultsForLanguage(FontLanguageEnu.Japanese, false, false, out families))
                                return "Helvetica";
                            // An empty array, or a null first entry, also yields Helvetica.
                            return families.FirstOrDefault() ?? "Helvetica";
                        }

                    case "Chinese":
                        {
                            string[] families;
                            if (!PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetDefaultsForLanguage(FontLanguageEnu.ChineseSimplified, false, false, out families))
                                return "Helvetica";
                            return families.FirstOrDefault() ?? "Helvetica";
                        }

                    case "Korean":
                        {
                            string[] families;
                            if (!PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetDefaultsForLanguage(FontLanguageEnu.Korean, false, false, out families))
                                return "Helvetica";
                            return families.FirstOrDefault() ?? "Helvetica";
                        }

                    default:
                        return "Helvetica";
                }
            }
            catch (Exception ex)
            {
                // The error is reported and then swallowed, so the caller gets Helvetica instead
                // of an exception.
                PDFUtil.Report.Err(ex);
                return "Helvetica";
            }
        }

        public string SignSealFontFamily
        {
            // GetDefaultSignSealFontFamily runs on every read because the fallback is evaluated
            // eagerly. A font service error is then reported on each read, even when a family is
            // already stored.
            get { return Get(KEY_SIGN_SEAL_FONT_FAMILY, GetDefaultSignSealFontFamily()); }
            set { Set(KEY_SIGN_SEAL_FONT_FAMILY, value); }
        }

#if REPEATED_DECLARATION // repeats P SignSealSignaturePlacement kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int SignSealSignaturePlacement
        {
            get { return Get(KEY_SIGN_SEAL_SIGNATURE_PLACEMENT, 0); }
            set { Set(KEY_SIGN_SEAL_SIGNATURE_PLACEMENT, value); }
        }
#endif // REPEATED_DECLARATION

        public float SignSealFontSize
        {
            // The default comes from DEFAULT_KEY_SIGN_SEAL_FONT_SIZE and has no matching _Default
            // property.
            get { return Get(KEY_SIGN_SEAL_FONT_SIZE, DEFAULT_KEY_SIGN_SEAL_FONT_SIZE); }
            set { Set(KEY_SIGN_SEAL_FONT_SIZE, value); }
        }

        public BBColor SignSealDateColor
        {
            // The color is stored as its ARGB integer. The unchecked cast is required because
            // 0xFF000000 is larger than int.MaxValue as an unsigned literal.
            get { return BBColor.FromArgb(Get(KEY_SIGN_SEAL_DATE_COLOR, unchecked((int)0xFF000000))); }
            // Uses the same integer form that the getter decodes, so a color survives a save and
            // reload.
            set { Set(KEY_SIGN_SEAL_DATE_COLOR, value.ToArgb()); }
        }

#if REPEATED_DECLARATION // repeats P SignSealDatePlacement kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int SignSealDatePlacement
        {
            get { return Get(KEY_SIGN_SEAL_DATE_PLACEMENT, 0); }
            set { Set(KEY_SIGN_SEAL_DATE_PLACEMENT, value); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// The field names are stored as one semicolon-joined string. Each read builds a new list,
        /// so changes to the returned list are not saved until the list is assigned back.
        /// </summary>
#if REPEATED_DECLARATION // repeats P SignSealExistingDateFields kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public List<string> SignSealExistingDateFields
        {
            get
            {
                string signSealExistingDateFields = Get(KEY_SIGN_SEAL_EXISTING_DATES, "");
                List<string> fields = new List<string>();

                // An empty stored string splits into a single empty entry, which the check below
                // drops, so the result is an empty list.
                var f = signSealExistingDateFields.Split(new char[] { ';' });
                foreach (string s in f)
                {
                    // Empty entries are dropped, so the list read back can be shorter than the
                    // list saved. For example, saving "A", "" and "B" stores "A;;B" and reads back
                    // "A" and "B".
                    if (!String.IsNullOrEmpty(s))
                        fields.Add(s);
                }
                return fields;
            }
            set
            {
                // Names are joined without escaping, so a name that contains ';' reads back as two
                // separate entries.
                StringBuilder fields = new StringBuilder();
                foreach (string s in value)
                {
                    // The separator goes only between entries, so a single name is stored exactly
                    // as given, and an empty list stores an empty string.
                    if (fields.Length > 0)
                        fields.Append(";");
                    fields.Append(s);
                }
                Set(KEY_SIGN_SEAL_EXISTING_DATES, fields.ToString());
            }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// From here on, each compare setting keeps its default next to it, and each default must
        /// match the fallback on the line below.
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareConfigName_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareConfigName_Default { get { return ""; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareConfigName kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareConfigName { get { return Get(KEY_COMPARE_CONFIG_NAME, ""); } set { Set(KEY_COMPARE_CONFIG_NAME, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareSettingsModified_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareSettingsModified_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareSettingsModified kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareSettingsModified { get { return Get(KEY_COMPARE_SETTINGS_MODIFIED, false); } set { Set(KEY_COMPARE_SETTINGS_MODIFIED, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareGrid_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareGrid_Default { get { return 0.25f; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareGrid kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareGrid { get { return Get(KEY_COMPARE_GRID, 0.25f); } set { Set(KEY_COMPARE_GRID, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareSensitivity_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareSensitivity_Default { get { return DEFAULT_COMPARE_SENSITIVITY; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareSensitivity kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareSensitivity { get { return Get(KEY_COMPARE_SENSITIVITY, DEFAULT_COMPARE_SENSITIVITY); } set { Set(KEY_COMPARE_SENSITIVITY, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareBoundSensitivity_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareBoundSensitivity_Default { get { return 10; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareBoundSensitivity kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareBoundSensitivity { get { return Get(KEY_COMPARE_BOUND_SENSITIVITY, 10); } set { Set(KEY_COMPARE_BOUND_SENSITIVITY, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareDensity_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareDensity_Default { get { return 2; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareDensity kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareDensity { get { return Get(KEY_COMPARE_DENSITY, 2); } set { Set(KEY_COMPARE_DENSITY, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareAutoAlign_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareAutoAlign_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareAutoAlign kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareAutoAlign { get { return Get(KEY_COMPARE_AUTO_ALIGN, false); } set { Set(KEY_COMPARE_AUTO_ALIGN, value); } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// The integer literal 0 converts implicitly to the float 0f used by CompareOffsetX.
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareOffsetX_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareOffsetX_Default { get { return 0; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareOffsetX kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareOffsetX { get { return Get(KEY_COMPARE_OFFSET_X, 0f); } set { Set(KEY_COMPARE_OFFSET_X, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareOffsetY_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareOffsetY_Default { get { return 0; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareOffsetY kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareOffsetY { get { return Get(KEY_COMPARE_OFFSET_Y, 0f); } set { Set(KEY_COMPARE_OFFSET_Y, value); } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Pairs with ComparePresetIndex, which reads KEY_COMPARE_TYPE with the same fallback of 0.
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareType_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareType_Default { get { return 0; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P ComparePresetIndex kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int ComparePresetIndex { get { return Get(KEY_COMPARE_TYPE, 0); } set { Set(KEY_COMPARE_TYPE, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareProximityRange_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareProximityRange_Default { get { return 1; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareProximityRange kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareProximityRange { get { return Get(KEY_COMPARE_PROXIMITY_RANGE, 1); } set { Set(KEY_COMPARE_PROXIMITY_RANGE, value); } }
#endif // REPEATED_DECLARATION
        /// <summary>
        /// The getter and this default share DEFAULT_COMPARE_RENDER_DPI.
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareRenderDPI_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareRenderDPI_Default { get { return DEFAULT_COMPARE_RENDER_DPI; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareRenderDPI kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareRenderDPI { get { return Get(KEY_COMPARE_RENDER_DPI, DEFAULT_COMPARE_RENDER_DPI); } set { Set(KEY_COMPARE_RENDER_DPI, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareIncludeFlattenedMarkups_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareIncludeFlattenedMarkups_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareIncludeFlattenedMarkups kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareIncludeFlattenedMarkups { get { return Get(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS, false); } set { Set(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareRenderMarkups_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareRenderMarkups_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareRenderMarkups kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareRenderMarkups { get { return Get(KEY_COMPARE_RENDER_MARKUPS, false); } set { Set(KEY_COMPARE_RENDER_MARKUPS, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarginIgnore_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareMarginIgnore_Default { get { return DEFAULT_COMPARE_MARGIN_IGNORE; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarginIgnore kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareMarginIgnore { get { return Get(KEY_COMPARE_MARGIN_IGNORE, DEFAULT_COMPARE_MARGIN_IGNORE); } set { Set(KEY_COMPARE_MARGIN_IGNORE, value); } }
#endif // REPEATED_DECLARATION

        public float AutoAlignMinItemSize_Default { get { return 9; } }
        public float AutoAlignMinItemSize { get { return Get(KEY_AUTO_ALIGN_MIN_ITEM_SIZE, 9f); } set { Set(KEY_AUTO_ALIGN_MIN_ITEM_SIZE, value); } }

        /// <summary>
        /// The stored value is a plain integer. Callers read it as a color, and this class does no
        /// conversion.
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareMarkupColor_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupColor_Default { get { return DEFAULT_COMPARE_MARKUP_COLOR; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupColor kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupColor { get { return Get(KEY_COMPARE_MARKUP_COLOR, DEFAULT_COMPARE_MARKUP_COLOR); } set { Set(KEY_COMPARE_MARKUP_COLOR, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarkupFillColor_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupFillColor_Default { get { return DEFAULT_COMPARE_MARKUP_FILL_COLOR; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupFillColor kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupFillColor { get { return Get(KEY_COMPARE_MARKUP_FILL_COLOR, DEFAULT_COMPARE_MARKUP_FILL_COLOR); } set { Set(KEY_COMPARE_MARKUP_FILL_COLOR, value); } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// The fill and line opacities are stored separately, with defaults of 40 and 100, and each
        /// must match its own getter.
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareMarkupFillOpacity_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupFillOpacity_Default { get { return 40; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupFillOpacity kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupFillOpacity { get { return Get(KEY_COMPARE_MARKUP_FILL_OPACITY, 40); } set { Set(KEY_COMPARE_MARKUP_FILL_OPACITY, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarkupLineOpacity_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupLineOpacity_Default { get { return 100; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupLineOpacity kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupLineOpacity { get { return Get(KEY_COMPARE_MARKUP_LINE_OPACITY, 100); } set { Set(KEY_COMPARE_MARKUP_LINE_OPACITY, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarkupWidth_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareMarkupWidth_Default { get { return 1; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupWidth kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareMarkupWidth { get { return Get(KEY_COMPARE_MARKUP_WIDTH, 1f); } set { Set(KEY_COMPARE_MARKUP_WIDTH, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarkupCloud_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareMarkupCloud_Default { get { return true; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupCloud kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareMarkupCloud { get { return Get(KEY_COMPARE_MARKUP_CLOUD, true); } set { Set(KEY_COMPARE_MARKUP_CLOUD, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarkupLock_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareMarkupLock_Default { get { return true; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupLock kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareMarkupLock { get { return Get(KEY_COMPARE_MARKUP_LOCK, true); } set { Set(KEY_COMPARE_MARKUP_LOCK, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarkupSubject_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareMarkupSubject_Default { get { return DEFAULT_COMPARE_MARKUP_SUBJECT; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupSubject kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareMarkupSubject { get { return Get(KEY_COMPARE_MARKUP_SUBJECT, DEFAULT_COMPARE_MARKUP_SUBJECT); } set { Set(KEY_COMPARE_MARKUP_SUBJECT, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareMarkupApply_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupApply_Default { get { return 1; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareMarkupApply kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareMarkupApply { get { return Get(KEY_COMPARE_MARKUP_APPLY, 1); } set { Set(KEY_COMPARE_MARKUP_APPLY, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareBatchMarkupApply_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareBatchMarkupApply_Default { get { return 0; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareBatchMarkupApply kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public int CompareBatchMarkupApply { get { return Get(KEY_COMPARE_BATCH_MARKUP_APPLY, 0); } set { Set(KEY_COMPARE_BATCH_MARKUP_APPLY, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareUseCustomSavePath_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareUseCustomSavePath_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareUseCustomSavePath kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareUseCustomSavePath { get { return Get(KEY_COMPARE_USE_CUSTOM_SAVE_PATH, false); } set { Set(KEY_COMPARE_USE_CUSTOM_SAVE_PATH, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareCustomSavePath_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareCustomSavePath_Default { get { return ""; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareCustomSavePath kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareCustomSavePath { get { return Get(KEY_COMPARE_CUSTOM_SAVE_PATH, ""); } set { Set(KEY_COMPARE_CUSTOM_SAVE_PATH, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareFileSuffix_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareFileSuffix_Default { get { return DEFAULT_COMPARE_FILE_SUFFIX; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareFileSuffix kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public string CompareFileSuffix { get { return Get(KEY_COMPARE_FILE_SUFFIX, DEFAULT_COMPARE_FILE_SUFFIX); } set { Set(KEY_COMPARE_FILE_SUFFIX, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareStorePNG_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareStorePNG_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareStorePNG kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareStorePNG { get { return Get(KEY_COMPARE_STORE_PNG, false); } set { Set(KEY_COMPARE_STORE_PNG, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareHollowThreshold_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareHollowThreshold_Default { get { return DEFAULT_COMPARE_HOLLOW_THRESHOLD; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CompareHollowThreshold kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public float CompareHollowThreshold { get { return Get(KEY_COMPARE_HOLLOW_THRESHOLD, DEFAULT_COMPARE_HOLLOW_THRESHOLD); } set { Set(KEY_COMPARE_HOLLOW_THRESHOLD, value); } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareSplitScreen_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
        public bool CompareSplitScreen_Default { get { return true; } }
#endif // REPEATED_DECLARATION
    }
}
