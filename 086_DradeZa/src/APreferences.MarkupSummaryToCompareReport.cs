using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeZa
{
    /// <summary>
    /// Manages persistent application preferences.
    /// </summary>
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
    {
        #region Properties
        #region Markup Summary Properties

        /// <summary>
        /// The default value for MarkupSummaryPageSize.
        /// </summary>
        public int MarkupSummaryPageSize_Default { get { return DEFAULT_MARKUP_SUMMARY_PAGE_SIZE; } }

        /// <summary>
        /// Page size for the report.
        /// </summary>
        public int MarkupSummaryPageSize
        {
            // The getter and the _Default property share one constant, so they cannot drift apart.
            get { return this.Get<int>(KEY_MARKUP_SUMMARY_PAGE_SIZE, DEFAULT_MARKUP_SUMMARY_PAGE_SIZE); }
            set { this.Set(KEY_MARKUP_SUMMARY_PAGE_SIZE, value); }
        }

        /// <summary>
        /// Sets out width and height variables based on the file's page size and orientation
        /// </summary>
        /// <param name="pWidth">The width of the desired page size</param>
        /// <param name="pHeight">The height of the desired page size</param>
        public void GetReportPageDimensions(out float pWidth, out float pHeight)
        {
            // Only an exact LANDSCAPE value gives landscape. Any other stored orientation value is
            // treated as portrait.
            GetReportPageDimensions(MarkupSummaryPageSize, MarkupSummaryOrientation == (int)(ReportOrientationEnu.LANDSCAPE), out pWidth, out pHeight);
        }

        /// <summary>
        /// Sets out width and height variables based on the file's page size and orientation
        /// </summary>
        /// <param name="pPageSize">Report Page Size</param>
        /// <param name="pLandscape">Page Orientation</param>
        /// <param name="pWidth">The width of the desired page size</param>
        /// <param name="pHeight">The height of the desired page size</param>
        public void GetReportPageDimensions(int pPageSize, bool pLandscape, out float pWidth, out float pHeight)
        {
            // Any page size not listed below, including unknown or out-of-range stored values,
            // falls through to Letter, so callers always get dimensions back.
            switch (pPageSize)
            {
                case (int)MarkupReportPageSizeEnu.PSIZE_LETTER:
                default:
                    // Sizes are in PostScript points at 72 per inch. For example, Letter is 8.5 x
                    // 72 = 612 by 11 x 72 = 792.
                    pWidth = 612; // 8.5 * 72.0
                    pHeight = 792; // 11 * 72.0
                    break;

                case (int)MarkupReportPageSizeEnu.PSIZE_TABLOID:
                    pWidth = 792; // 11 * 72.0
                    pHeight = 1224; // 17 * 72.0
                    break;

                case (int)MarkupReportPageSizeEnu.PSIZE_LEGAL:
                    pWidth = 612; // 8.5 * 72.0
                    pHeight = 1008; // 14 * 72.0
                    break;

                case (int)MarkupReportPageSizeEnu.PSIZE_EXECUTIVE:
                    pWidth = 522;  // 7.25 * 72.0
                    pHeight = 756; // 10.5 * 72.0
                    break;

                case (int)MarkupReportPageSizeEnu.PSIZE_A4:
                    // A4 is 21 cm / 2.54 x 72 = 595.28 points, which is stored here as a whole
                    // number.
                    pWidth = 595;//21/2.54*72;//'595' PS points (CGGeometry.h)
                    pHeight = 842; //29.7/2.54*72;//'842' PS points (CGGeometry.h)
                    break;

                case (int)MarkupReportPageSizeEnu.PSIZE_A3:
                    pWidth = 842;//29.7/2.54*72;//'842' PS points (CGGeometry.h)
                    pHeight = 1191;//42/2.54*72;//'1191' PS points (CGGeometry.h)
                    break;
            }

            // The table above holds portrait sizes only; landscape is produced by swapping them
            // afterwards. For example, A4 landscape comes out as 842 x 595.
            if (pLandscape)
            {
                float temp = pWidth;
                pWidth = pHeight;
                pHeight = temp;
            }
        }

        /// <summary>
        /// The default value for MarkupSummaryOrientation.
        /// </summary>
        public int MarkupSummaryOrientation_Default { get { return (int)(ReportOrientationEnu.PORTRAIT); } }

        /// <summary>
        /// Page orientation for the report.
        /// </summary>
        public int MarkupSummaryOrientation
        {
            // The fallback literal must stay equal to MarkupSummaryOrientation_Default, because
            // the getter does not read that property.
            get { return this.Get<int>(KEY_MARKUP_SUMMARY_ORIENTATION, (int)(ReportOrientationEnu.PORTRAIT)); }
            set { this.Set(KEY_MARKUP_SUMMARY_ORIENTATION, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryOpenFile.
        /// </summary>
        public bool MarkupSummaryOpenFile_Default { get { return true; } }

        /// <summary>
        /// True if the report should be automatically opened upon creation.
        /// </summary>
        public bool MarkupSummaryOpenFile
        {
            // The fallback literal repeats MarkupSummaryOpenFile_Default and must be kept equal to
            // it by hand. The same applies to the other markup summary getters below.
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_OPENFILE, true); }
            set { this.Set(KEY_MARKUP_SUMMARY_OPENFILE, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryIncludeColHeaders.
        /// </summary>
        public bool MarkupSummaryIncludeColHeaders_Default { get { return true; } }

        /// <summary>
        /// True if the report should include column header row in output.
        /// </summary>
        public bool MarkupSummaryIncludeColHeaders
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS, true); }
            set { this.Set(KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryIncludeIDColumns.
        /// </summary>
        public bool MarkupSummaryIncludeIDColumns_Default { get { return false; } }

        /// <summary>
        /// True if the report should include ID columns in output.
        /// </summary>
        public bool MarkupSummaryIncludeIDColumns
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryIncludeMeasurementUnits.
        /// </summary>
        public bool MarkupSummaryIncludeMeasurementUnits_Default { get { return false; } }

        /// <summary>
        /// True if the report should include measurement units in output.
        /// </summary>
        public bool MarkupSummaryIncludeMeasurementUnits
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryIncludeCaptureMediaAddendum.
        /// </summary>
        public bool MarkupSummaryIncludeCaptureMediaAddendum_Default { get { return false; } }

        /// <summary>
        /// True if the report should include capture media addendum.
        /// </summary>
        public bool MarkupSummaryIncludeCatpureMediaAddendum
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryAttachMediaAsLinked.
        /// </summary>
        public bool MarkupSummaryAttachMediaAsLinked_Default { get { return false; } }

        /// <summary>
        /// True if the report media should be attached as linked.
        /// </summary>
        public bool MarkupSummaryAttachMediaAsLinked
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED, value); }
        }

        /// <summary>
        /// The default value for MarkupSummarySaveLocation.
        /// </summary>
        public string MarkupSummarySaveLocation_Default { get { return ""; } }

        /// <summary>
        /// Location to write output
        /// </summary>
        public string MarkupSummarySaveLocation
        {
            // An empty string means no location has been chosen yet. The value is not validated
            // here.
            get { return this.Get<string>(KEY_MARKUP_SUMMARY_SAVE_LOCATION, ""); }
            set { this.Set(KEY_MARKUP_SUMMARY_SAVE_LOCATION, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryReplaceExisting.
        /// </summary>
        public bool MarkupSummaryReplaceExisting_Default { get { return false; } }

        /// <summary>
        /// True if the new output should replace existing output file.
        /// </summary>
        public bool MarkupSummaryReplaceExisting
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_REPLACE_EXISTING, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_REPLACE_EXISTING, value); }
        }

        /// <summary>
        /// The default value for MarkupSummarySplitReport.
        /// </summary>
        public bool MarkupSummarySplitReport_Default { get { return false; } }

        /// <summary>
        /// True if the report should be generated as seprate comment and page file.
        /// </summary>
        public bool MarkupSummarySplitReport
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_SPLIT_REPORT, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_SPLIT_REPORT, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryAppendDateToTitle.
        /// </summary>
        public bool MarkupSummaryAppendDateToTitle_Default { get { return false; } }

        /// <summary>
        /// True if the date should be appended to the title.
        /// </summary>
        public bool MarkupSummaryAppendDateToTitle
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_APPEND_DATE, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_APPEND_DATE, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryExportFormat.
        /// </summary>
        public int MarkupSummaryExportFormat_Default { get { return (int)(MarkupReportTypeEnu.TYPE_REPORT_MARKUPS_IN_PLACE); } }

        /// <summary>
        /// The type of output to generate (Standard, Page Markup, or Markups list).
        /// </summary>
        public int MarkupSummaryExportFormat
        {
            get { return this.Get<int>(KEY_MARKUP_SUMMARY_EXPORT_FORMAT, (int)(MarkupReportTypeEnu.TYPE_REPORT_MARKUPS_IN_PLACE)); }
            set { this.Set(KEY_MARKUP_SUMMARY_EXPORT_FORMAT, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryTemplate.
        /// </summary>
        public string MarkupSummaryTemplate_Default { get { return ""; } }

        /// <summary>
        /// Gets the Column/Layout template
        /// </summary>
        public string MarkupSummaryTemplate
        {
            get { return this.Get<string>(KEY_MARKUP_SUMMARY_TEMPLATE, ""); }
            set { this.Set(KEY_MARKUP_SUMMARY_TEMPLATE, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryInsertPageBreak.
        /// </summary>
        public bool MarkupSummaryInsertPageBreak_Default { get { return false; } }

        /// <summary>
        /// If true, page breaks will be inserted in two CSV reports.
        /// </summary>
        public bool MarkupSummaryInsertPageBreak
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_PAGE_BREAK, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_PAGE_BREAK, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryInsertPageBreakPer.
        /// </summary>
        public string MarkupSummaryInsertPageBreakPer_Default { get { return ""; } }

        /// <summary>
        /// Page Break Per
        /// </summary>
        public string MarkupSummaryInsertPageBreakPer
        {
            get { return this.Get<string>(KEY_MARKUP_SUMMARY_PAGE_BREAK_PER, ""); }
            set { this.Set(KEY_MARKUP_SUMMARY_PAGE_BREAK_PER, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryIncludeSpaces.
        /// </summary>
        public bool MarkupSummaryIncludeSpaces_Default { get { return false; } }

        /// <summary>
        /// True if replace spaces with underscores.
        /// </summary>
        public bool MarkupSummaryIncludeSpaces
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_SPACES, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_SPACES, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryShowEmptyColumns.
        /// </summary>
        public bool MarkupSummaryShowEmptyColumns_Default { get { return false; } }

        /// <summary>
        /// True if shows empty columns in output.
        /// </summary>
        public bool MarkupSummaryShowEmptyColumns
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryShowUnselectedColumns.
        /// </summary>
        public bool MarkupSummaryShowUnselectedColumns_Default { get { return false; } }

        /// <summary>
        /// True if shows unselected columns in output.
        /// </summary>
        public bool MarkupSummaryShowUnselectedColumns
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryIncludeUnits.
        /// </summary>
        public bool MarkupSummaryIncludeUnits_Default { get { return true; } }

        /// <summary>
        /// True if include units in output.
        /// </summary>
        public bool MarkupSummaryIncludeUnits
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_INCLUDE_UNITS, true); }
            set { this.Set(KEY_MARKUP_SUMMARY_INCLUDE_UNITS, value); }
        }

        /// <summary>
        /// The default value for MarkupSummaryCanXMLSummaryToBBCloud.
        /// </summary>
        public bool MarkupSummaryCanXMLSummaryToBBCloud_Default { get { return false; } }

        /// <summary>
        /// True if can send xml summary to BBCloud.
        /// </summary>
        public bool MarkupSummaryCanXMLSummaryToBBCloud
        {
            get { return this.Get<bool>(KEY_MARKUP_SUMMARY_CAN_XML_SUMMARY_TO_BBCLOUD, false); }
            set { this.Set(KEY_MARKUP_SUMMARY_CAN_XML_SUMMARY_TO_BBCLOUD, value); }
        }
        #endregion

        #region Sign and Seal Properties

        /// <summary>
        /// True if signature should be added to the PDF
        /// </summary>
        public bool SignSealAddSignature
        {
            get { return this.Get<bool>(KEY_SIGN_SEAL_ADD_SIGNATURE, false); }
            set { this.Set(KEY_SIGN_SEAL_ADD_SIGNATURE, value); }
        }

        /// <summary>
        /// Size of the signature
        /// </summary>
#if REPEATED_DECLARATION // repeats P SignSealSignatureSize kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompare.cs
        public BBSize SignSealSignatureSize
        {
            get
            {
                int width = this.Get<int>(KEY_SIGN_SEAL_SIGNATURE_WIDTH, DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH);
                // A stored width of zero or less is replaced with the default on read, so callers
                // never get a non-positive size. The setter stores whatever it is given.
                if (width <= 0)
                    width = DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH;
                int height = this.Get<int>(KEY_SIGN_SEAL_SIGNATURE_HEIGHT, DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT);
                if (height <= 0)
                    height = DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT;
                return new BBSize(width, height);
            }
            set
            {
                // Width and height are saved under separate keys. Each one falls back to its own
                // default on its own, so a size of 0 x 50 reads back as the default width x 50.
                this.Set(KEY_SIGN_SEAL_SIGNATURE_WIDTH, value.Width);
                this.Set(KEY_SIGN_SEAL_SIGNATURE_HEIGHT, value.Height);
            }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// ID of the Digital Certificate
        /// </summary>
        public String SignSealDigitalID
        {
            get { return this.Get<string>(KEY_SIGN_SEAL_DIGITAL_ID, ""); }
            set { this.Set(KEY_SIGN_SEAL_DIGITAL_ID, value); }
        }

        /// <summary>
        /// The Digital Certificate type
        /// </summary>
        public Int32 SignSealDigitalIDType
        {
            get { return this.Get<Int32>(KEY_SIGN_SEAL_DIGITAL_ID_TYPE, 0); }
            set { this.Set(KEY_SIGN_SEAL_DIGITAL_ID_TYPE, value); }
        }

        /// <summary>
        /// Digital signature type (approval or certification)
        /// </summary>
        public Int32 SignSealDigitalSignatureType
        {
            get { return this.Get<Int32>(KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE, 0); }
            set { this.Set(KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE, value); }
        }

        /// <summary>
        /// Reason to embed in the field.
        /// </summary>
        public string SignSealReason
        {
            get { return this.Get<string>(KEY_SIGN_SEAL_REASON, ""); }
            set { this.Set(KEY_SIGN_SEAL_REASON, value); }
        }

        /// <summary>
        /// Location of signature to embed in the field.
        /// </summary>
        public string SignSealLocation
        {
            get { return this.Get<string>(KEY_SIGN_SEAL_LOCATION, ""); }
            set { this.Set(KEY_SIGN_SEAL_LOCATION, value); }
        }

        /// <summary>
        /// Contact info of signer to embed in the field.
        /// </summary>
        public string SignSealContactInfo
        {
            get { return this.Get<string>(KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO, ""); }
            set { this.Set(KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO, value); }
        }

        /// <summary>
        /// AP Stream form that is to be used to display this signature appearance.
        /// </summary>
        public string SignSealAppearance
        {
            get { return this.Get<string>(KEY_SIGN_SEAL_DIGITAL_APPEARANCE, ""); }
            set { this.Set(KEY_SIGN_SEAL_DIGITAL_APPEARANCE, value); }
        }

        /// <summary>
        /// Path and Name of the Seal File containing X9.73 message for validation purposes
        /// This will be embedded in place of the Appearance field for a signature if 'Brand as Seal' is enabled
        /// </summary>
        public string SignSealSealLocation
        {
            get { return this.Get<string>(KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION, ""); }
            set { this.Set(KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION, value); }
        }

        /// <summary>
        /// Path and Filename of Seal to Brand on Signature (only used if 'Brand as Seal' is selected)
        /// </summary>
        public string SignSealSealPath
        {
            get { return this.Get<string>(KEY_SIGN_SEAL_DIGITAL_SEAL_PATH, ""); }
            set { this.Set(KEY_SIGN_SEAL_DIGITAL_SEAL_PATH, value); }
        }

        public bool SignSealAllowSealRecovery
        {
            // The key is a literal string. Changing it orphans values already saved under this
            // key.
            get { return this.Get<bool>("SignSeal.AllowSealRecovery", true); }
            set { this.Set("SignSeal.AllowSealRecovery", value); }
        }

        public bool SignSealFlattenSeal
        {
            get { return this.Get<bool>(KEY_SIGN_SEAL_FLATTEN_SEAL, false); }
            set { this.Set(KEY_SIGN_SEAL_FLATTEN_SEAL, value); }
        }

        public bool SignSealAllowMarkupRecoveryDate
        {
            get { return this.Get<bool>("SignSeal.AllowMarkupRecoveryDate", true); }
            set { this.Set("SignSeal.AllowMarkupRecoveryDate", value); }
        }

        public bool SignSealFlattenDate
        {
            get { return this.Get<bool>(KEY_SIGN_SEAL_FLATTEN_DATE, false); }
            set { this.Set(KEY_SIGN_SEAL_FLATTEN_DATE, value); }
        }

        /// <summary>
        /// If true signature should be datestamped
        /// </summary>
        public bool SignSealAddDate
        {
            get { return this.Get<bool>(KEY_SIGN_SEAL_ADD_DATE, false); }
            set { this.Set(KEY_SIGN_SEAL_ADD_DATE, value); }
        }

        /// <summary>
        /// Gets the default date format for sign and seal, based on the language
        /// </summary>
        /// <returns>The date format first tested for by SignSealDateFormat</returns>
        public string GetDefaultSignSealDateFormat()
        {
            // This follows the current UI language's culture rather than the OS culture, and it is
            // evaluated on every call.
            return Mirilix.Core.Utilities.LocalizationUtil.CurrentLanguage.CultureInfo.DateTimeFormat.ShortDatePattern;
        }

        /// <summary>
        /// The datestamping format
        /// </summary>
        public string SignSealDateFormat
        {
            // The language-based default is not stored. Until a format is set, the returned format
            // changes whenever the current language changes.
            get { return this.Get<string>(KEY_SIGN_SEAL_DATE_FORMAT, GetDefaultSignSealDateFormat()); }
            set { this.Set(KEY_SIGN_SEAL_DATE_FORMAT, value); }
        }

        /// <summary>
        /// Gets the default font family for sign and seal, based on the language
        /// </summary>
        /// <returns>The font family first tested for from SignSealFontFamily</returns>
#if REPEATED_DECLARATION // repeats M GetDefaultSignSealFontFamily() kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompare.cs
        public string GetDefaultSignSealFontFamily()
        {
            try
            {
                string[] fonts;
                // The match is on the exact English culture name. A culture name that includes a
                // region, such as "Japanese (Japan)", does not match and falls to the Helvetica
                // default.
                switch (Mirilix.Core.Utilities.LocalizationUtil.CurrentLanguage.CultureInfo.EnglishName)
                {
                    case "Japanese":
                        // An empty font list or a failed lookup both give Helvetica, so this never
                        // returns null.
                        if (PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetDefaultsForLanguage(FontLanguageEnu.Japanese, false, false, out fonts))
                            return fonts.FirstOrDefault() ?? "Helvetica";
                        else
                            return "Helvetica";
                    case "Chinese":
                        if (PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetDefaultsForLanguage(FontLanguageEnu.SimplifiedChinese, false, false, out fonts))
                            return fonts.FirstOrDefault() ?? "Helvetica";
                        else
                            return "Helvetica";
                    case "Korean":
                        if (PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetDefaultsForLanguage(FontLanguageEnu.Korean, false, false, out fonts))
                            return fonts.FirstOrDefault() ?? "Helvetica";
                        else
                            return "Helvetica";
                    default:
                        //Any other language will revert to the standard
                        return "Helvetica"; 
                }
            }
            catch (Exception ex)
            {
                // Any failure while querying the font provider is reported and swallowed. This
                // lets the SignSealFontFamily getter still return a usable family.
                PDFUtil.Report.Err(ex);
                return "Helvetica";
            }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Font family to be used in the signature stamp
        /// </summary>
#if REPEATED_DECLARATION // repeats P SignSealFontFamily kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompare.cs
        public string SignSealFontFamily
        {
            // The default is computed before the lookup on every read, even when a value is
            // stored, so the font provider is queried each time.
            get { return this.Get<string>(KEY_SIGN_SEAL_FONT_FAMILY, GetDefaultSignSealFontFamily()); }
            set { this.Set(KEY_SIGN_SEAL_FONT_FAMILY, value); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Position (top, left, right, or bottom of the signature stamp)
        /// </summary>
        public Int32 SignSealSignaturePlacement
        {
            get { return this.Get<Int32>(KEY_SIGN_SEAL_SIGNATURE_PLACEMENT, 0); }
            set { this.Set(KEY_SIGN_SEAL_SIGNATURE_PLACEMENT, value); }
        }

        /// <summary>
        /// Size of the font in points, from GraphicsConstants.FONT_SIZE_PTS
        /// </summary>
#if REPEATED_DECLARATION // repeats P SignSealFontSize kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompare.cs
        public float SignSealFontSize
        {
            get { return this.Get<float>(KEY_SIGN_SEAL_FONT_SIZE, DEFAULT_KEY_SIGN_SEAL_FONT_SIZE); }
            set { this.Set(KEY_SIGN_SEAL_FONT_SIZE, value); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Color of the date text
        /// </summary>
#if REPEATED_DECLARATION // repeats P SignSealDateColor kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompare.cs
        public BBColor SignSealDateColor
        {
            // The color is persisted as a packed ARGB integer and defaults to black when the key
            // is absent.
            get { return BBColor.FromArgb(this.Get<Int32>(KEY_SIGN_SEAL_DATE_COLOR, BBColor.BLACK.ToArgb())); }
            set { this.Set(KEY_SIGN_SEAL_DATE_COLOR, value.ToArgb()); }
        }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// Position (top, left, right, or bottom) of the date stamp
        /// </summary>
        public Int32 SignSealDatePlacement
        {
            get { return this.Get<Int32>(KEY_SIGN_SEAL_DATE_PLACEMENT, 0); }
            set { this.Set(KEY_SIGN_SEAL_DATE_PLACEMENT, value); }
        }

        /// <summary>
        /// List of form fields questioned for signing
        /// </summary>
        public List<string> SignSealExistingDateFields
        {
            get
            {
                // split with no options still returns at least an empty array
                string dateFields = this.Get<string>(KEY_SIGN_SEAL_EXISTING_DATES, "");

                List<string> items = new List<string>();
                // Empty segments are dropped. For example, "a;;b;" reads as [a, b], and an empty
                // or unset value reads as an empty list.
                string[] fields = dateFields.Split(';');
                foreach (string @field in fields)
                {
                    if (string.IsNullOrEmpty(@field))
                        continue;
                    // Entries are returned in their stored order, and duplicates are kept.
                    items.Add(@field);
                }
                return items;
            }
            set
            {
                //String.Join broke as we use an .NET3.5 CLR
                StringBuilder fields = new StringBuilder();
                foreach (string @field in value)
                {
                    // The separator goes only between entries, so ["a", "b"] is saved as "a;b". A
                    // field that itself contains ';' reads back as two entries.
                    if (fields.Length > 0)
                        fields.Append(";");
                    fields.Append(@field);
                }
                // The whole list replaces the stored value. An empty list stores "", which reads
                // back as an empty list.
                this.Set(KEY_SIGN_SEAL_EXISTING_DATES, fields.ToString());
            }
        }


        #endregion

        #region Compare Properties

        public string CompareConfigName_Default { get { return ""; } }

        public string CompareConfigName
        {
            get { return this.Get<string>(KEY_COMPARE_CONFIG_NAME, ""); }
            set { this.Set(KEY_COMPARE_CONFIG_NAME, value); }
        }

        public bool CompareSettingsModified_Default { get { return false; } }

        public bool CompareSettingsModified
        {
            get { return this.Get<bool>(KEY_COMPARE_SETTINGS_MODIFIED, false); }
            set { this.Set(KEY_COMPARE_SETTINGS_MODIFIED, value); }
        }

        /// <summary>
        /// The value is in inches, so 0.25 means a quarter-inch grid.
        /// </summary>
        public float CompareGrid_Default { get { return (float)0.25; } }

        /// <summary>
        /// The inch resolution to render page from save settings
        /// </summary>
        public float CompareGrid
        {
            // The getter falls back to the _Default property, so changing that property changes
            // the value used for unset keys.
            get { return this.Get<float>(KEY_COMPARE_GRID, CompareGrid_Default); }
            set { this.Set(KEY_COMPARE_GRID, value); }
        }

        public int CompareSensitivity_Default { get { return DEFAULT_COMPARE_SENSITIVITY; } }

        /// <summary>
        /// The punishment for difference per percentage of page
        /// </summary>
        public int CompareSensitivity
        {
            get { return this.Get<int>(KEY_COMPARE_SENSITIVITY, CompareSensitivity_Default); }
            set { this.Set(KEY_COMPARE_SENSITIVITY, value); }
        }

        /// <summary>
        /// The value is a percentage.
        /// </summary>
        public int CompareBoundSensitivity_Default { get { return 10; } }

        /// <summary>
        /// Bound sensitivity percent low enough to mine markups for compare text
        /// </summary>
        public int CompareBoundSensitivity
        {
            get { return this.Get<int>(KEY_COMPARE_BOUND_SENSITIVITY, CompareBoundSensitivity_Default); }
            set { this.Set(KEY_COMPARE_BOUND_SENSITIVITY, value); }
        }

        public int CompareDensity_Default { get { return 2; } }

        /// <summary>
        /// How many bands per interesting found change
        /// </summary>
        public int CompareDensity
        {
            get { return this.Get<int>(KEY_COMPARE_DENSITY, CompareDensity_Default); }
            set { this.Set(KEY_COMPARE_DENSITY, value); }
        }

        public bool CompareAutoAlign_Default { get { return false; } }
        
        /// <summary>
        /// Will we attempt to align the images?
        /// </summary>
        public bool CompareAutoAlign
        {
            get { return this.Get<bool>(KEY_COMPARE_AUTO_ALIGN, false); }
            set { this.Set(KEY_COMPARE_AUTO_ALIGN, value); }
        }

        public float CompareOffsetX_Default { get { return 0f; } }

        /// <summary>
        /// Number of inches the overlay image should be moved on the x-axis before comparing each page
        /// </summary>
        public float CompareOffsetX
        {
            get { return this.Get<float>(KEY_COMPARE_OFFSET_X, CompareOffsetX_Default); }
            set { this.Set(KEY_COMPARE_OFFSET_X, value); }
        }

        public float CompareOffsetY_Default { get { return 0f; } }

        /// <summary>
        /// Number of inches the overlay image should be moved on the y-axis before comparing each page
        /// </summary>
        public float CompareOffsetY
        {
            get { return this.Get<float>(KEY_COMPARE_OFFSET_Y, CompareOffsetY_Default); }
            set { this.Set(KEY_COMPARE_OFFSET_Y, value); }
        }

        public int CompareType_Default { get { return 0; } }

        /// <summary>
        /// Type of comparison that will take place
        /// </summary>
        public int ComparePresetIndex
        {
            // The value is stored under the compare-type key and defaults to CompareType_Default.
            // Renaming the key would lose saved preset selections.
            get { return this.Get<int>(KEY_COMPARE_TYPE, CompareType_Default); }
            set { this.Set(KEY_COMPARE_TYPE, value); }
        }

        public int CompareProximityRange_Default { get { return 1; } }

        /// <summary>
        /// Pixels to expand a changed bound when determining proximity to other bounds
        /// </summary>
        public int CompareProximityRange
        {
            get { return this.Get<int>(KEY_COMPARE_PROXIMITY_RANGE, CompareProximityRange_Default); }
            set { this.Set(KEY_COMPARE_PROXIMITY_RANGE, value); }
        }

        public int CompareRenderDPI_Default { get { return DEFAULT_COMPARE_RENDER_DPI; } }

        /// <summary>
        /// The dpi resolution to render page from save settings
        /// </summary>
        public int CompareRenderDPI
        {
            get { return this.Get<int>(KEY_COMPARE_RENDER_DPI, CompareRenderDPI_Default); }
            set { this.Set(KEY_COMPARE_RENDER_DPI, value); }
        }

        public bool CompareIncludeFlattenedMarkups_Default { get { return false; } }
        
        /// <summary>
        /// True if flattened markups should be included when comparing documents.
        /// </summary>
        public bool CompareIncludeFlattenedMarkups
        {
            get { return this.Get<bool>(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS, CompareIncludeFlattenedMarkups_Default); }
            set { this.Set(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS, value); }
        }

        public bool CompareRenderMarkups_Default { get { return false; } }

        /// <summary>
        /// True if the difference bound renders are saved.
        /// </summary>
        public bool CompareRenderMarkups
        {
            get { return this.Get<bool>(KEY_COMPARE_RENDER_MARKUPS, CompareRenderMarkups_Default); }
            set { this.Set(KEY_COMPARE_RENDER_MARKUPS, value); }
        }

        public float CompareMarginIgnore_Default { get { return DEFAULT_COMPARE_MARGIN_IGNORE; } }

        /// <summary>
        /// Sides will be trimmed off until this percentage of the page is kept in the compare
        /// </summary>
        public float CompareMarginIgnore
        {
            get { return this.Get<float>(KEY_COMPARE_MARGIN_IGNORE, CompareMarginIgnore_Default); }
            set { this.Set(KEY_COMPARE_MARGIN_IGNORE, value); }
        }

        public Int32 CompareMarkupColor_Default { get { return DEFAULT_COMPARE_MARKUP_COLOR; } }

        /// <summary>
        /// The color used for stroke when writing out compare markups
        /// </summary>
        public Int32 CompareMarkupColor
        {
            get { return this.Get<Int32>(KEY_COMPARE_MARKUP_COLOR, CompareMarkupColor_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_COLOR, value); }
        }

        public Int32 CompareMarkupFillColor_Default { get { return DEFAULT_COMPARE_MARKUP_FILL_COLOR; } }

        /// <summary>
        /// The color used for fill when writing out compare markups
        /// </summary>
        public Int32 CompareMarkupFillColor
        {
            get { return this.Get<Int32>(KEY_COMPARE_MARKUP_FILL_COLOR, CompareMarkupFillColor_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_FILL_COLOR, value); }
        }

        /// <summary>
        /// The opacity values are percentages, 0 to 100. The default fill is 40% and the default
        /// line is 100%.
        /// </summary>
        public Int32 CompareMarkupFillOpacity_Default { get { return 40; } }

        /// <summary>
        /// The opacity of the fill if compare markup fill is true
        /// </summary>
        public Int32 CompareMarkupFillOpacity
        {
            get { return this.Get<Int32>(KEY_COMPARE_MARKUP_FILL_OPACITY, CompareMarkupFillOpacity_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_FILL_OPACITY, value); }
        }

        public Int32 CompareMarkupLineOpacity_Default { get { return 100; } }
        
        /// <summary>
        /// The opacity of the line if compare markup fill is true
        /// </summary>
        public Int32 CompareMarkupLineOpacity
        {
            get { return this.Get<Int32>(KEY_COMPARE_MARKUP_LINE_OPACITY, CompareMarkupLineOpacity_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_LINE_OPACITY, value); }
        }

        public float CompareMarkupWidth_Default { get { return 1; } }
        
        /// <summary>
        /// The width of the line used when creating compare markups
        /// </summary>
        public float CompareMarkupWidth
        {
            get { return this.Get<float>(KEY_COMPARE_MARKUP_WIDTH, CompareMarkupWidth_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_WIDTH, value); }
        }

        public bool CompareMarkupCloud_Default { get { return true; } }

        /// <summary>
        /// True if compare markups should look as clouds
        /// </summary>
        public bool CompareMarkupCloud
        {
            get { return this.Get<bool>(KEY_COMPARE_MARKUP_CLOUD, CompareMarkupCloud_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_CLOUD, value); }
        }

        public bool CompareMarkupLock_Default { get { return true; } }

        public bool CompareMarkupLock
        {
            get { return this.Get<bool>(KEY_COMPARE_MARKUP_LOCK, CompareMarkupLock_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_LOCK, value); }
        }

        public string CompareMarkupSubject_Default { get { return DEFAULT_COMPARE_MARKUP_SUBJECT; } }

        public string CompareMarkupSubject
        {
            get { return this.Get<string>(KEY_COMPARE_MARKUP_SUBJECT, CompareMarkupSubject_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_SUBJECT, value); }
        }

        public Int32 CompareMarkupApply_Default { get { return (int)CompareMarkupBindEnu.COMPARE_MARKUP_BIND_BOTH; } }

        public Int32 CompareMarkupApply
        {
            get { return this.Get<Int32>(KEY_COMPARE_MARKUP_APPLY, CompareMarkupApply_Default); }
            set { this.Set(KEY_COMPARE_MARKUP_APPLY, value); }
        }

        public Int32 CompareBatchMarkupApply_Default { get { return (int)CompareMarkupBindEnu.COMPARE_MARKUP_BIND_FIRST; } }

        public Int32 CompareBatchMarkupApply
        {
            get { return this.Get<Int32>(KEY_COMPARE_BATCH_MARKUP_APPLY, CompareBatchMarkupApply_Default); }
            set { this.Set(KEY_COMPARE_BATCH_MARKUP_APPLY, value); }
        }

        public bool CompareUseCustomSavePath_Default { get { return false; } }

        /// <summary>
        /// True if batch compare should use user supplied folder for export
        /// </summary>
        public bool CompareUseCustomSavePath
        {
            get { return this.Get<bool>(KEY_COMPARE_USE_CUSTOM_SAVE_PATH, CompareUseCustomSavePath_Default); }
            set { this.Set(KEY_COMPARE_USE_CUSTOM_SAVE_PATH, value); }
        }

        public string CompareCustomSavePath_Default { get { return ""; } }

        /// <summary>
        /// When this value is empty, batch compare should use the default location has saved by the application
        /// </summary>
        public string CompareCustomSavePath
        {
            // The value is returned as saved and is not checked for existence here.
            get { return this.Get<string>(KEY_COMPARE_CUSTOM_SAVE_PATH, CompareCustomSavePath_Default); }
            set { this.Set(KEY_COMPARE_CUSTOM_SAVE_PATH, value); }
        }

        public string CompareFileSuffix_Default { get { return DEFAULT_COMPARE_FILE_SUFFIX; } }

        /// <summary>
        /// appended to the save file location, if empty "_compare" is the default suffix
        /// </summary>
        public string CompareFileSuffix
        {
            // An empty stored suffix is returned as is. Substituting a suffix for an empty value
            // is left to the caller.
            get { return this.Get<string>(KEY_COMPARE_FILE_SUFFIX, CompareFileSuffix_Default); }
            set { this.Set(KEY_COMPARE_FILE_SUFFIX, value); }
        }

        public bool CompareStorePNG_Default { get { return false; } }

        /// <summary>
        /// If true, when compare completes a set of PNGs rendered of original and difference
        /// </summary>
        public bool CompareStorePNG
        {
            get { return this.Get<bool>(KEY_COMPARE_STORE_PNG, CompareStorePNG_Default); }
            set { this.Set(KEY_COMPARE_STORE_PNG, value); }
        }

        public float CompareHollowThreshold_Default { get { return DEFAULT_COMPARE_HOLLOW_THRESHOLD; } }

        /// <summary>
        /// percentage a bounding box must be full of content at any point during scaling to qualify as interesting
        /// </summary>
        public float CompareHollowThreshold
        {
            get { return this.Get<float>(KEY_COMPARE_HOLLOW_THRESHOLD, CompareHollowThreshold_Default); }
            set { this.Set(KEY_COMPARE_HOLLOW_THRESHOLD, value); }
        }

        public bool CompareSplitScreen_Default { get { return true; } }

        /// <summary>
        /// true if after markups are generated the main window should switch to show the markups
        /// </summary>
        public bool CompareSplitScreen
        {
            get { return this.Get<bool>(KEY_COMPARE_SPLIT_SCREEN, CompareSplitScreen_Default); }
            set { this.Set(KEY_COMPARE_SPLIT_SCREEN, value); }
        }

#if REPEATED_DECLARATION // repeats P CompareForceDimmer_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareForceDimmer_Default { get { return false; } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// true if application should switch to dimmer screen mode  after generating a compare
        /// </summary>
        public bool CompareForceDimmer
        {
            get { return this.Get<bool>(KEY_COMPARE_FORCE_DIMMER, CompareForceDimmer_Default); }
            set { this.Set(KEY_COMPARE_FORCE_DIMMER, value); }
        }

       /// <summary>
        /// The default value for CompareReportEnabled.
       /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportEnabled_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareReportEnabled_Default { get { return false; } }
#endif // REPEATED_DECLARATION

       /// <summary>
       /// True if the compare report is enabled
       /// </summary>
        public bool CompareReportEnabled
        {
            get { return this.Get<bool>(KEY_COMPARE_REPORT_ENABLED, CompareReportEnabled_Default); }
            set { this.Set(KEY_COMPARE_REPORT_ENABLED, value); }
        }

       /// <summary>
       /// The default value for CompareReportType
       /// </summary>
        public int CompareReportType_Default { get { return (int)(CompareMarkupReportWriteTypeEnu.TYPE_STANDARD); } }

       /// <summary>
       /// Determines the report type
       /// </summary>
        public int CompareReportType
        {
            get { return this.Get<int>(KEY_COMPARE_REPORT_TYPE, CompareReportType_Default); }
            set { this.Set(KEY_COMPARE_REPORT_TYPE, value); }
        }

        /// <summary>
        /// The default value for CompareReportOpenFile
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportOpenFile_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareReportOpenFile_Default { get { return true; } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// True if we should open the compare report file upon creation
        /// </summary>
        public bool CompareReportOpenFile
        {
            // The storage key names differ from the property names. Saved values depend on the
            // keys, not on the properties.
            get { return this.Get<bool>(KEY_COMPARE_OPEN_FILE, CompareReportOpenFile_Default); }
            set { this.Set(KEY_COMPARE_OPEN_FILE, value); }
        }

        /// <summary>
        /// The default value for CompareReportUseHeaders
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportUseHeaders_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareReportUseHeaders_Default { get { return true; } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// True if compare report should include column header row in output
        /// </summary>
        public bool CompareReportUseHeaders
        {
            get { return this.Get<bool>(KEY_COMPARE_USE_HEADERS, CompareReportUseHeaders_Default); }
            set { this.Set(KEY_COMPARE_USE_HEADERS, value); }
        }

        /// <summary>
        /// The default value for CompareReportFilename
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportFilename_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public string CompareReportFilename_Default { get { return ""; } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// The file name for the compare report
        /// </summary>
        public string CompareReportFilename
        {
            // An empty default means no file name has been chosen yet.
            get { return this.Get<string>(KEY_COMPARE_REPORT_FILENAME, CompareReportFilename_Default);}
            set { this.Set(KEY_COMPARE_REPORT_FILENAME, value); }
        }

        /// <summary>
        /// The default value for CompareReportCreateHyperlinks
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportCreateHyperlinks_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareReportCreateHyperlinks_Default { get { return true; } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// True if compare report should create hyperlinks to compared pages
        /// </summary>
        public bool CompareReportCreateHyperlinks
        {
            get { return this.Get<bool>(KEY_COMPARE_CREATE_HYPERLINKS, CompareReportCreateHyperlinks_Default); }
            set { this.Set(KEY_COMPARE_CREATE_HYPERLINKS, value); }
        }

        /// <summary>
        /// The default value for CompareReportCreateTimestamps
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportCreateTimestamps_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareReportCreateTimestamps_Default { get { return false; } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// True if compare report should create the timestamps for compared pages
        /// </summary>
        public bool CompareReportCreateTimestamps
        {
            get { return this.Get<bool>(KEY_COMPARE_CREATE_TIMESTAMPS, CompareReportCreateTimestamps_Default); }
            set { this.Set(KEY_COMPARE_CREATE_TIMESTAMPS, value); }
        }

        /// <summary>
        /// The default value for CompareReportCreateDatestamps
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportCreateDatestamps_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareReportCreateDatestamps_Default { get { return true; } }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// True if compare report should create the datestamps for compared pages
        /// </summary>
        public bool CompareReportCreateDatestamps
        {
            get { return this.Get<bool>(KEY_COMPARE_CREATE_DATESTAMPS, CompareReportCreateDatestamps_Default); }
            set { this.Set(KEY_COMPARE_CREATE_DATESTAMPS, value); }
        }

        /// <summary>
        /// The default value for CompareReportAutoSave
        /// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportAutoSave_Default kept in 086_DradeZa/src/APreferences.CompareReportToOverlayPages.cs
        public bool CompareReportAutoSave_Default { get { return true; } }
#endif // REPEATED_DECLARATION

        #endregion
        #endregion
    }
}
