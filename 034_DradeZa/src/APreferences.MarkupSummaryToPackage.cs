/*
 * Exposes the stored preferences for markup summaries, signature and seal stamping, document
 * comparison, redaction, signing and package column layout as typed properties. Every getter reads
 * a keyed value through Get, passing a fallback that is returned when nothing is stored, and every
 * setter writes the new value back through Set under the same key. In the compare, redaction, sign
 * and package regions, each setting except CompareReportSaveFolder has a matching _Default
 * property that returns the same literal or constant its getter passes as the fallback. A few
 * properties translate between types on the way in and out: the signature size is split across two
 * int keys, the date color is kept as an ARGB int, and the list of existing date fields is kept as
 * one semicolon-joined string.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.IO;
using Mirilix.Types.Core.Interfaces;
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;

namespace DradeZa
{
	/// <summary>
	/// Provides access to setting values
	/// </summary>
	public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
	{
		#region Markup Summary

		/// <summary>
		/// Falls back to true, so units are included until a false value has been stored under this
		/// key.
		/// </summary>
		public bool MarkupSummaryIncludeUnits
		{
			get { return Get(KEY_MARKUP_SUMMARY_INCLUDE_UNITS, true); }
			set { Set(KEY_MARKUP_SUMMARY_INCLUDE_UNITS, value); }
		}

		#endregion

		#region Add Digital Signature/ Stamp
		/// <summary>
		/// Returns the same fallback that the SignSealSaveLocation getter below passes to Get, so
		/// the two stay interchangeable when deciding whether the value was ever changed.
		/// </summary>
		public string SignSealSaveLocation_Default { get { return ""; } }
		public string SignSealSaveLocation
		{
			get { return Get(KEY_SIGN_SEAL_SAVE_LOCATION, ""); }
			set { Set(KEY_SIGN_SEAL_SAVE_LOCATION, value); }
		}

		/// <summary>
		/// Falls back to false, so a signature is not added unless the setting has been stored as
		/// true.
		/// </summary>
		public bool SignSealAddSignature
		{
			get { return Get(KEY_SIGN_SEAL_ADD_SIGNATURE, false); }
			set { Set(KEY_SIGN_SEAL_ADD_SIGNATURE, value); }
		}

		/// <summary>
		/// Stored as two independent int keys rather than one composite value, so width and height
		/// can be read, written or reset separately by anything using those keys directly.
		/// </summary>
		public BBSize SignSealSignatureSize
		{
			get
			{
				int width = Get(KEY_SIGN_SEAL_SIGNATURE_WIDTH, DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH);
				// Any stored width of zero or less is replaced by the default constant on read.
				// For example, a stored width of 0 with a stored height of 40 yields a size of
				// DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH by 40.
				width = width > 0 ? width : DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH;

				int height = Get(KEY_SIGN_SEAL_SIGNATURE_HEIGHT, DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT);
				// Height gets the same treatment as width, independently, so one bad dimension
				// never discards the other, valid one.
				height = height > 0 ? height : DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT;
				return new BBSize(width, height);
			}
			// Writes Width and Height as given, with no positivity check; a zero or negative
			// dimension is persisted as is and only replaced by its default the next time the
			// getter runs.
			set
			{
				Set(KEY_SIGN_SEAL_SIGNATURE_WIDTH, value.Width);
				Set(KEY_SIGN_SEAL_SIGNATURE_HEIGHT, value.Height);
			}
		}
		public string SignSealDigitalID
		{
			get { return Get(KEY_SIGN_SEAL_DIGITAL_ID, ""); }
			set { Set(KEY_SIGN_SEAL_DIGITAL_ID, value); }
		}

		/// <summary>
		/// Kept as a plain int with fallback 0; no range or enum check is applied here, so any
		/// integer written is returned unchanged on the next read.
		/// </summary>
		public int SignSealDigitalIDType
		{
			get { return Get(KEY_SIGN_SEAL_DIGITAL_ID_TYPE, 0); }
			set { Set(KEY_SIGN_SEAL_DIGITAL_ID_TYPE, value); }
		}

		/// <summary>
		/// Like SignSealDigitalIDType, an unchecked int with fallback 0.
		/// </summary>
		public int SignSealDigitalSignatureType
		{
			get { return Get(KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE, 0); }
			set { Set(KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE, value); }
		}

		public string SignSealReason
		{
			get { return Get(KEY_SIGN_SEAL_REASON, ""); }
			set { Set(KEY_SIGN_SEAL_REASON, value); }
		}

		public string SignSealLocation
		{
			get { return Get(KEY_SIGN_SEAL_LOCATION, ""); }
			set { Set(KEY_SIGN_SEAL_LOCATION, value); }
		}

		public string SignSealContactInfo
		{
			get { return Get(KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO, ""); }
			set { Set(KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO, value); }
		}

		/// <summary>
		/// All the SignSeal string settings fall back to an empty string rather than null, unlike
		/// the Sign region further down.
		/// </summary>
		public string SignSealAppearance
		{
			get { return Get(KEY_SIGN_SEAL_DIGITAL_APPEARANCE, ""); }
			set { Set(KEY_SIGN_SEAL_DIGITAL_APPEARANCE, value); }
		}

		public string SignSealSealLocation
		{
			get { return Get(KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION, ""); }
			set { Set(KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION, value); }
		}

		public string SignSealSealPath
		{
			get { return Get(KEY_SIGN_SEAL_DIGITAL_SEAL_PATH, ""); }
			set { Set(KEY_SIGN_SEAL_DIGITAL_SEAL_PATH, value); }
		}

		/// <summary>
		/// Uses an inline string key rather than a KEY_ constant. Editing this text in only the
		/// getter or only the setter would make them use different keys, and changing it in both
		/// would stop reading values already stored under the old text.
		/// </summary>
		public bool SignSealAllowSealRecovery
		{
			// Falls back to true, so seal recovery is allowed by default.
			get { return Get("SignSeal.AllowSealRecovery", true); }
			set { Set("SignSeal.AllowSealRecovery", value); }
		}

		public bool SignSealFlattenSeal
		{
			get { return Get(KEY_SIGN_SEAL_FLATTEN_SEAL, false); }
			set { Set(KEY_SIGN_SEAL_FLATTEN_SEAL, value); }
		}

		/// <summary>
		/// Also uses an inline key, repeated in the getter and setter, so both copies must be
		/// changed together.
		/// </summary>
		public bool SignSealAllowMarkupRecoveryDate
		{
			get { return Get("SignSeal.AllowMarkupRecoveryDate", true); }
			set { Set("SignSeal.AllowMarkupRecoveryDate", value); }
		}

		public bool SignSealFlattenDate
		{
			get { return Get(KEY_SIGN_SEAL_FLATTEN_DATE, false); }
			set { Set(KEY_SIGN_SEAL_FLATTEN_DATE, value); }
		}

		public bool SignSealAddDate
		{
			get { return Get(KEY_SIGN_SEAL_ADD_DATE, false); }
			set { Set(KEY_SIGN_SEAL_ADD_DATE, value); }
		}

		/// <summary>
		/// Falls back to DEFAULT_KEY_SIGN_SEAL_DATE_FORMAT; the stored string is returned without
		/// any check that it is a valid format.
		/// </summary>
		public string SignSealDateFormat
		{
			get { return Get(KEY_SIGN_SEAL_DATE_FORMAT, DEFAULT_KEY_SIGN_SEAL_DATE_FORMAT); }
			set { Set(KEY_SIGN_SEAL_DATE_FORMAT, value); }
		}

		public string SignSealFontFamily
		{
			get { return Get(KEY_SIGN_SEAL_FONT_FAMILY, DEFAULT_KEY_SIGN_SEAL_FONT_FAMILY); }
			set { Set(KEY_SIGN_SEAL_FONT_FAMILY, value); }
		}

		public int SignSealSignaturePlacement
		{
			get { return Get(KEY_SIGN_SEAL_SIGNATURE_PLACEMENT, 0); }
			set { Set(KEY_SIGN_SEAL_SIGNATURE_PLACEMENT, value); }
		}

		/// <summary>
		/// Stored and read as a float; the fallback DEFAULT_KEY_SIGN_SEAL_FONT_SIZE is used only
		/// when no value is stored, not when a stored size is zero or negative.
		/// </summary>
		public float SignSealFontSize
		{
			get { return Get(KEY_SIGN_SEAL_FONT_SIZE, DEFAULT_KEY_SIGN_SEAL_FONT_SIZE); }
			set { Set(KEY_SIGN_SEAL_FONT_SIZE, value); }
		}

		/// <summary>
		/// Converts between the stored int and a BBColor through FromArgb on read and ToArgb on
		/// write, so the stored value is the packed ARGB integer.
		/// </summary>
		public BBColor SignSealDateColor
		{
			// The hex literal is larger than int.MaxValue, so unchecked is required for the cast;
			// it keeps the same 32 bits and yields a negative int.
			get { return BBColor.FromArgb(Get(KEY_SIGN_SEAL_DATE_COLOR, unchecked((int)0xFF000000))); }
			set { Set(KEY_SIGN_SEAL_DATE_COLOR, value.ToArgb()); }
		}

		public int SignSealDatePlacement
		{
			get { return Get(KEY_SIGN_SEAL_DATE_PLACEMENT, 0); }
			set { Set(KEY_SIGN_SEAL_DATE_PLACEMENT, value); }
		}

		/// <summary>
		/// Returns a fresh list built on every read, so adding to or removing from the returned
		/// list changes nothing stored; the caller has to assign a list back through the setter to
		/// persist it.
		/// </summary>
		public List<string> SignSealExistingDateFields
		{
			get
			{
				string storedString = Get(KEY_SIGN_SEAL_EXISTING_DATES, "");
				List<string> retList = new List<string>();

				// Splitting on ';' and skipping empty pieces means an empty stored string gives an
				// empty list, and "a;;b;" gives ["a", "b"]. An item that itself contains ';' comes
				// back as two separate items.
				foreach (string item in storedString.Split(new char[] { ';' }))
				{
					if (!string.IsNullOrEmpty(item))
					{
						retList.Add(item);
					}
				}

				return retList;
			}
			set
			{
				// Joins the items with ';'. A null list throws when foreach starts, and an empty
				// list stores an empty string.
				StringBuilder stringBuilder = new StringBuilder();
				foreach (string item in value)
				{
					// The separator is added only once the builder already holds text, so leading
					// empty items add nothing. For example, ["", "a"] is stored as "a", while
					// ["a", "", "b"] is stored as "a;;b" and reads back as ["a", "b"].
					if (stringBuilder.Length != 0)
					{
						stringBuilder.Append(";");
					}
					stringBuilder.Append(item);
				}
				Set(KEY_SIGN_SEAL_EXISTING_DATES, stringBuilder.ToString());
			}
		}
		#endregion

		#region Document Compare
		/// <summary>
		/// Each compare setting pairs a _Default property with a stored property. The getter's
		/// fallback equals the _Default value, so resetting a setting means assigning its _Default.
		/// </summary>
		public string CompareConfigName_Default { get { return ""; } }
		public string CompareConfigName { get { return Get(KEY_COMPARE_CONFIG_NAME, ""); } set { Set(KEY_COMPARE_CONFIG_NAME, value); } }

		public bool CompareSettingsModified_Default { get { return false; } }
		public bool CompareSettingsModified { get { return Get(KEY_COMPARE_SETTINGS_MODIFIED, false); } set { Set(KEY_COMPARE_SETTINGS_MODIFIED, value); } }

		public float CompareGrid_Default { get { return 0.25f; } }
		/// <summary>
		/// Falls back to 0.25 when nothing is stored. No bounds are enforced here, so zero or
		/// negative grid values are persisted as written.
		/// </summary>
		public float CompareGrid { get { return Get(KEY_COMPARE_GRID, 0.25f); } set { Set(KEY_COMPARE_GRID, value); } }

		public int CompareSensitivity_Default { get { return DEFAULT_COMPARE_SENSITIVITY; } }
		public int CompareSensitivity { get { return Get(KEY_COMPARE_SENSITIVITY, DEFAULT_COMPARE_SENSITIVITY); } set { Set(KEY_COMPARE_SENSITIVITY, value); } }

		public int CompareBoundSensitivity_Default { get { return 10; } }
		/// <summary>
		/// Falls back to 10, while CompareSensitivity uses the DEFAULT_COMPARE_SENSITIVITY
		/// constant.
		/// </summary>
		public int CompareBoundSensitivity { get { return Get(KEY_COMPARE_BOUND_SENSITIVITY, 10); } set { Set(KEY_COMPARE_BOUND_SENSITIVITY, value); } }

		public int CompareDensity_Default { get { return 2; } }
		public int CompareDensity { get { return Get(KEY_COMPARE_DENSITY, 2); } set { Set(KEY_COMPARE_DENSITY, value); } }

		public bool CompareAutoAlign_Default { get { return false; } }
		public bool CompareAutoAlign { get { return Get(KEY_COMPARE_AUTO_ALIGN, false); } set { Set(KEY_COMPARE_AUTO_ALIGN, value); } }

		public float CompareOffsetX_Default { get { return 0f; } }
		/// <summary>
		/// The X and Y offsets both fall back to 0 and are stored under separate keys, so each axis
		/// is kept independently.
		/// </summary>
		public float CompareOffsetX { get { return Get(KEY_COMPARE_OFFSET_X, 0f); } set { Set(KEY_COMPARE_OFFSET_X, value); } }

		public float CompareOffsetY_Default { get { return 0f; } }
		public float CompareOffsetY { get { return Get(KEY_COMPARE_OFFSET_Y, 0f); } set { Set(KEY_COMPARE_OFFSET_Y, value); } }

		public int CompareType_Default { get { return 0; } }
		public int CompareType { get { return Get(KEY_COMPARE_TYPE, 0); } set { Set(KEY_COMPARE_TYPE, value); } }

		public int CompareProximityRange_Default { get { return 1; } }
		public int CompareProximityRange { get { return Get(KEY_COMPARE_PROXIMITY_RANGE, 1); } set { Set(KEY_COMPARE_PROXIMITY_RANGE, value); } }

		public int CompareRenderDPI_Default { get { return DEFAULT_COMPARE_RENDER_DPI; } }
		public int CompareRenderDPI { get { return Get(KEY_COMPARE_RENDER_DPI, DEFAULT_COMPARE_RENDER_DPI); } set { Set(KEY_COMPARE_RENDER_DPI, value); } }

		public bool CompareIncludeFlattenedMarkups_Default { get { return false; } }
		public bool CompareIncludeFlattenedMarkups { get { return Get(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS, false); } set { Set(KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS, value); } }

		public bool CompareRenderMarkups_Default { get { return false; } }
		public bool CompareRenderMarkups { get { return Get(KEY_COMPARE_RENDER_MARKUPS, false); } set { Set(KEY_COMPARE_RENDER_MARKUPS, value); } }

		public float CompareMarginIgnore_Default { get { return DEFAULT_COMPARE_MARGIN_IGNORE; } }
		public float CompareMarginIgnore { get { return Get(KEY_COMPARE_MARGIN_IGNORE, DEFAULT_COMPARE_MARGIN_IGNORE); } set { Set(KEY_COMPARE_MARGIN_IGNORE, value); } }

		public int CompareMarkupColor_Default { get { return DEFAULT_COMPARE_MARKUP_COLOR; } }
		public int CompareMarkupColor { get { return Get(KEY_COMPARE_MARKUP_COLOR, DEFAULT_COMPARE_MARKUP_COLOR); } set { Set(KEY_COMPARE_MARKUP_COLOR, value); } }

		public int CompareMarkupFillColor_Default { get { return DEFAULT_COMPARE_MARKUP_FILL_COLOR; } }
		public int CompareMarkupFillColor { get { return Get(KEY_COMPARE_MARKUP_FILL_COLOR, DEFAULT_COMPARE_MARKUP_FILL_COLOR); } set { Set(KEY_COMPARE_MARKUP_FILL_COLOR, value); } }

		public int CompareMarkupOpacity_Default { get { return 40; } }
		/// <summary>
		/// Falls back to 40; values outside any expected opacity range are stored and returned
		/// unchanged.
		/// </summary>
		public int CompareMarkupOpacity { get { return Get(KEY_COMPARE_MARKUP_OPACITY, 40); } set { Set(KEY_COMPARE_MARKUP_OPACITY, value); } }

		public float CompareMarkupWidth_Default { get { return 1f; } }
		public float CompareMarkupWidth { get { return Get(KEY_COMPARE_MARKUP_WIDTH, 1f); } set { Set(KEY_COMPARE_MARKUP_WIDTH, value); } }

		public bool CompareMarkupCloud_Default { get { return true; } }
		public bool CompareMarkupCloud { get { return Get(KEY_COMPARE_MARKUP_CLOUD, true); } set { Set(KEY_COMPARE_MARKUP_CLOUD, value); } }

		public bool CompareMarkupLock_Default { get { return true; } }
		public bool CompareMarkupLock { get { return Get(KEY_COMPARE_MARKUP_LOCK, true); } set { Set(KEY_COMPARE_MARKUP_LOCK, value); } }

		public string CompareMarkupSubject_Default { get { return DEFAULT_COMPARE_MARKUP_SUBJECT; } }
		public string CompareMarkupSubject { get { return Get(KEY_COMPARE_MARKUP_SUBJECT, DEFAULT_COMPARE_MARKUP_SUBJECT); } set { Set(KEY_COMPARE_MARKUP_SUBJECT, value); } }

		public int CompareMarkupApply_Default { get { return 1; } }
		/// <summary>
		/// The single-compare apply mode falls back to 1, while the batch apply mode on the next
		/// pair falls back to 0, so the two modes start out different.
		/// </summary>
		public int CompareMarkupApply { get { return Get(KEY_COMPARE_MARKUP_APPLY, 1); } set { Set(KEY_COMPARE_MARKUP_APPLY, value); } }

		public int CompareBatchMarkupApply_Default { get { return 0; } }
		public int CompareBatchMarkupApply { get { return Get(KEY_COMPARE_BATCH_MARKUP_APPLY, 0); } set { Set(KEY_COMPARE_BATCH_MARKUP_APPLY, value); } }

		public bool CompareUseCustomSavePath_Default { get { return false; } }
		public bool CompareUseCustomSavePath { get { return Get(KEY_COMPARE_USE_CUSTOM_SAVE_PATH, false); } set { Set(KEY_COMPARE_USE_CUSTOM_SAVE_PATH, value); } }

		public string CompareCustomSavePath_Default { get { return ""; } }
		/// <summary>
		/// The custom path is stored separately from CompareUseCustomSavePath, so it keeps its text
		/// even while that flag is false.
		/// </summary>
		public string CompareCustomSavePath { get { return Get(KEY_COMPARE_CUSTOM_SAVE_PATH, ""); } set { Set(KEY_COMPARE_CUSTOM_SAVE_PATH, value); } }

		public string CompareFileSuffix_Default { get { return DEFAULT_COMPARE_FILE_SUFFIX; } }
		public string CompareFileSuffix { get { return Get(KEY_COMPARE_FILE_SUFFIX, DEFAULT_COMPARE_FILE_SUFFIX); } set { Set(KEY_COMPARE_FILE_SUFFIX, value); } }

		public bool CompareStorePNG_Default { get { return false; } }
		public bool CompareStorePNG { get { return Get(KEY_COMPARE_STORE_PNG, false); } set { Set(KEY_COMPARE_STORE_PNG, value); } }

		public float CompareHollowThreshold_Default { get { return DEFAULT_COMPARE_HOLLOW_THRESHOLD; } }
		public float CompareHollowThreshold { get { return Get(KEY_COMPARE_HOLLOW_THRESHOLD, DEFAULT_COMPARE_HOLLOW_THRESHOLD); } set { Set(KEY_COMPARE_HOLLOW_THRESHOLD, value); } }

		public bool CompareSplitScreen_Default { get { return true; } }
		public bool CompareSplitScreen { get { return Get(KEY_COMPARE_SPLIT_SCREEN, true); } set { Set(KEY_COMPARE_SPLIT_SCREEN, value); } }

		public bool CompareForceDimmer_Default { get { return false; } }
		public bool CompareForceDimmer { get { return Get(KEY_COMPARE_FORCE_DIMMER, false); } set { Set(KEY_COMPARE_FORCE_DIMMER, value); } }

		public bool CompareReportEnabled_Default { get { return false; } }
		public bool CompareReportEnabled { get { return Get(KEY_COMPARE_REPORT_ENABLED, false); } set { Set(KEY_COMPARE_REPORT_ENABLED, value); } }

		public int CompareReportType_Default { get { return 0; } }
		public int CompareReportType { get { return Get(KEY_COMPARE_REPORT_TYPE, 0); } set { Set(KEY_COMPARE_REPORT_TYPE, value); } }

		public bool CompareReportOpenFile_Default { get { return true; } }
		/// <summary>
		/// Uses KEY_COMPARE_OPEN_FILE even though the property is named CompareReportOpenFile; the
		/// key constant, not the property name, decides where the value is stored.
		/// </summary>
		public bool CompareReportOpenFile { get { return Get(KEY_COMPARE_OPEN_FILE, true); } set { Set(KEY_COMPARE_OPEN_FILE, value); } }

		public bool CompareReportUseHeaders_Default { get { return true; } }
		public bool CompareReportUseHeaders { get { return Get(KEY_COMPARE_USE_HEADERS, true); } set { Set(KEY_COMPARE_USE_HEADERS, value); } }

		public string CompareReportFilename_Default { get { return ""; } }
		public string CompareReportFilename { get { return Get(KEY_COMPARE_REPORT_FILENAME, ""); } set { Set(KEY_COMPARE_REPORT_FILENAME, value); } }

		public bool CompareReportCreateHyperlinks_Default { get { return true; } }
		public bool CompareReportCreateHyperlinks { get { return Get(KEY_COMPARE_CREATE_HYPERLINKS, true); } set { Set(KEY_COMPARE_CREATE_HYPERLINKS, value); } }

		public bool CompareReportCreateTimestamps_Default { get { return false; } }
		public bool CompareReportCreateTimestamps { get { return Get(KEY_COMPARE_CREATE_TIMESTAMPS, false); } set { Set(KEY_COMPARE_CREATE_TIMESTAMPS, value); } }

		public bool CompareReportCreateDatestamps_Default { get { return true; } }
		public bool CompareReportCreateDatestamps { get { return Get(KEY_COMPARE_CREATE_DATESTAMPS, true); } set { Set(KEY_COMPARE_CREATE_DATESTAMPS, value); } }

		public bool CompareReportAutoSave_Default { get { return true; } }
		public bool CompareReportAutoSave { get { return Get(KEY_COMPARE_AUTOSAVE_REPORT, true); } set { Set(KEY_COMPARE_AUTOSAVE_REPORT, value); } }

		public bool CompareReportOverwrite_Default { get { return false; } }
		public bool CompareReportOverwrite { get { return Get(KEY_COMPARE_OVERWRITE_REPORT, false); } set { Set(KEY_COMPARE_OVERWRITE_REPORT, value); } }

		public string CompareReportTitle_Default { get { return DEFAULT_COMPARE_REPORT_TITLE; } }
		public string CompareReportTitle { get { return Get(KEY_COMPARE_REPORT_TITLE, DEFAULT_COMPARE_REPORT_TITLE); } set { Set(KEY_COMPARE_REPORT_TITLE, value); } }

		/// <summary>
		/// Has no _Default twin. Its fallback is looked up from the user's documents folder through
		/// LocalDirectorySource, and because C# evaluates arguments before the call, that lookup
		/// runs on every read even when a folder is already stored.
		/// </summary>
		public string CompareReportSaveFolder { get { return Get(KEY_COMPARE_REPORT_SAVE_FOLDER, LocalDirectorySource.GetSpecialFolderPath(BBFolders.MyDocuments)); } set { Set(KEY_COMPARE_REPORT_SAVE_FOLDER, value); } }

		public int CompareReportPageSize_Default { get { return 0; } }
		public int CompareReportPageSize { get { return Get(KEY_COMPARE_REPORT_PAGE_SIZE, 0); } set { Set(KEY_COMPARE_REPORT_PAGE_SIZE, value); } }

		public bool CompareReportOrientation_Default { get { return false; } }
		/// <summary>
		/// A bool stored under the orientation key; the mapping of true and false to page
		/// orientations is left to callers.
		/// </summary>
		public bool CompareReportOrientation { get { return Get(KEY_COMPARE_REPORT_ORIENTATION, false); } set { Set(KEY_COMPARE_REPORT_ORIENTATION, value); } }

		public int CompareBatchWindowWidth_Default { get { return DEFAULT_COMPARE_BATCH_WINDOW_WIDTH; } }
		/// <summary>
		/// The batch window height, like the width above, falls back to a named constant and is
		/// written without clamping.
		/// </summary>
		public int CompareBatchWindowWidth { get { return Get(KEY_COMPARE_BATCH_WINDOW_WIDTH, DEFAULT_COMPARE_BATCH_WINDOW_WIDTH); } set { Set(KEY_COMPARE_BATCH_WINDOW_WIDTH, value); } }

		public int CompareBatchWindowHeight_Default { get { return DEFAULT_COMPARE_BATCH_WINDOW_HEIGHT; } }
		public int CompareBatchWindowHeight { get { return Get(KEY_COMPARE_BATCH_WINDOW_HEIGHT, DEFAULT_COMPARE_BATCH_WINDOW_HEIGHT); } set { Set(KEY_COMPARE_BATCH_WINDOW_HEIGHT, value); } }

		public int CompareBatchColumnFileA_Default { get { return 250; } }
		/// <summary>
		/// The A-side column widths (250, 155, 85) are repeated for the B side below, so both file
		/// lists start with identical layouts but are stored under separate keys.
		/// </summary>
		public int CompareBatchColumnFileA { get { return Get(KEY_COMPARE_BATCH_COLUMN_FILE_A, 250); } set { Set(KEY_COMPARE_BATCH_COLUMN_FILE_A, value); } }

		public int CompareBatchColumnPathA_Default { get { return 155; } }
		public int CompareBatchColumnPathA { get { return Get(KEY_COMPARE_BATCH_COLUMN_PATH_A, 155); } set { Set(KEY_COMPARE_BATCH_COLUMN_PATH_A, value); } }

		public int CompareBatchColumnPagesA_Default { get { return 85; } }
		public int CompareBatchColumnPagesA { get { return Get(KEY_COMPARE_BATCH_COLUMN_PAGES_A, 85); } set { Set(KEY_COMPARE_BATCH_COLUMN_PAGES_A, value); } }

		public int CompareBatchColumnFileB_Default { get { return 250; } }
		public int CompareBatchColumnFileB { get { return Get(KEY_COMPARE_BATCH_COLUMN_FILE_B, 250); } set { Set(KEY_COMPARE_BATCH_COLUMN_FILE_B, value); } }

		public int CompareBatchColumnPathB_Default { get { return 155; } }
		public int CompareBatchColumnPathB { get { return Get(KEY_COMPARE_BATCH_COLUMN_PATH_B, 155); } set { Set(KEY_COMPARE_BATCH_COLUMN_PATH_B, value); } }

		public int CompareBatchColumnPagesB_Default { get { return 85; } }
		public int CompareBatchColumnPagesB { get { return Get(KEY_COMPARE_BATCH_COLUMN_PAGES_B, 85); } set { Set(KEY_COMPARE_BATCH_COLUMN_PAGES_B, value); } }
		#endregion

		#region Redaction Settings
		/// <summary>
		/// The markup delete mode falls back to 0 and the form-field delete mode to 1, so the two
		/// redaction modes start out different.
		/// </summary>
		public int RedactionDeleteMarkupMode_Default { get { return 0; } }
		public int RedactionDeleteMarkupMode { get { return Get(KEY_REDACTION_DELETE_MARKUP_MODE, 0); } set { Set(KEY_REDACTION_DELETE_MARKUP_MODE, value); } }

		public int RedactionDeleteFormFieldMode_Default { get { return 1; } }
		public int RedactionDeleteFormFieldMode { get { return Get(KEY_REDACTION_DELETE_FORMFIELD_MODE, 1); } set { Set(KEY_REDACTION_DELETE_FORMFIELD_MODE, value); } }

		public bool RedactionDeleteBookmarks_Default { get { return false; } }
		/// <summary>
		/// Each redaction delete flag falls back to false, so bookmarks, metadata, hyperlinks and
		/// document info are kept unless a flag has been stored as true.
		/// </summary>
		public bool RedactionDeleteBookmarks { get { return Get(KEY_REDACTION_DELETE_BOOKMARKS, false); } set { Set(KEY_REDACTION_DELETE_BOOKMARKS, value); } }

		public bool RedactionDeleteMetadata_Default { get { return false; } }
		public bool RedactionDeleteMetadata { get { return Get(KEY_REDACTION_DELETE_METADATA, false); } set { Set(KEY_REDACTION_DELETE_METADATA, value); } }

		public bool RedactionDeleteHyperlinks_Default { get { return false; } }
		public bool RedactionDeleteHyperlinks { get { return Get(KEY_REDACTION_DELETE_HYPERLINKS, false); } set { Set(KEY_REDACTION_DELETE_HYPERLINKS, value); } }

		public bool RedactionDeleteDocumentInfo_Default { get { return false; } }
		public bool RedactionDeleteDocumentInfo { get { return Get(KEY_REDACTION_DELETE_DOCUMENT_INFO, false); } set { Set(KEY_REDACTION_DELETE_DOCUMENT_INFO, value); } }
		#endregion

		#region Sign
		public string SignDigitalID_Default { get { return null; } }
		/// <summary>
		/// The (string) cast gives the null fallback a type so the call resolves for strings. The
		/// Sign string settings return null when unset, so callers must handle null here, unlike
		/// the SignSeal strings, which return an empty string.
		/// </summary>
		public string SignDigitalID { get { return Get(KEY_SIGN_DIGITALID, (string)null); } set { Set(KEY_SIGN_DIGITALID, value); } }

		public string SignAppearance_Default { get { return null; } }
		public string SignAppearance { get { return Get(KEY_SIGN_APPEARANCE, (string)null); } set { Set(KEY_SIGN_APPEARANCE, value); } }

		public bool SignCertificate_Default { get { return false; } }
		/// <summary>
		/// Falls back to false, independently of SignCertificateOptions, which keeps its own stored
		/// value either way.
		/// </summary>
		public bool SignCertificate { get { return Get(KEY_SIGN_CERTIFICATE, false); } set { Set(KEY_SIGN_CERTIFICATE, value); } }

		public int SignCertificateOptions_Default { get { return 1; } }
		/// <summary>
		/// Falls back to 1, the only non-zero int fallback in the Sign region.
		/// </summary>
		public int SignCertificateOptions { get { return Get(KEY_SIGN_CERTIFICATE_OPTIONS, 1); } set { Set(KEY_SIGN_CERTIFICATE_OPTIONS, value); } }

		public string SignReason_Default { get { return null; } }
		public string SignReason { get { return Get(KEY_SIGN_REASON, (string)null); } set { Set(KEY_SIGN_REASON, value); } }

		public string SignLocation_Default { get { return null; } }
		public string SignLocation { get { return Get(KEY_SIGN_LOCATION, (string)null); } set { Set(KEY_SIGN_LOCATION, value); } }

		public string SignContactInfo_Default { get { return null; } }
		public string SignContactInfo { get { return Get(KEY_SIGN_CONTACTINFO, (string)null); } set { Set(KEY_SIGN_CONTACTINFO, value); } }
		#endregion

		#region Package

		public int PackageRowSize_Default { get { return 1; } }
		/// <summary>
		/// Falls back to 1; no lower bound is applied, so zero or negative values round-trip
		/// unchanged.
		/// </summary>
		public int PackageRowSize { get { return Get(KEY_PACKAGE_ROW_SIZE, 1); } set { Set(KEY_PACKAGE_ROW_SIZE, value); } }

		public int PackageColumn0Width_Default { get { return DEFAULT_PACKAGE_COLUMN0_WIDTH; } }
		/// <summary>
		/// Columns 0 and 1 take their fallbacks from DEFAULT_ constants, while columns 2 to 4 use
		/// the literals 200, 100 and 200.
		/// </summary>
		public int PackageColumn0Width { get { return Get(KEY_PACKAGE_COLUMN0_WIDTH, DEFAULT_PACKAGE_COLUMN0_WIDTH); } set { Set(KEY_PACKAGE_COLUMN0_WIDTH, value); } }

		public int PackageColumn1Width_Default { get { return DEFAULT_PACKAGE_COLUMN1_WIDTH; } }
		public int PackageColumn1Width { get { return Get(KEY_PACKAGE_COLUMN1_WIDTH, DEFAULT_PACKAGE_COLUMN1_WIDTH); } set { Set(KEY_PACKAGE_COLUMN1_WIDTH, value); } }

		public int PackageColumn2Width_Default { get { return 200; } }
		public int PackageColumn2Width { get { return Get(KEY_PACKAGE_COLUMN2_WIDTH, 200); } set { Set(KEY_PACKAGE_COLUMN2_WIDTH, value); } }

		public int PackageColumn3Width_Default { get { return 100; } }
		public int PackageColumn3Width { get { return Get(KEY_PACKAGE_COLUMN3_WIDTH, 100); } set { Set(KEY_PACKAGE_COLUMN3_WIDTH, value); } }

		public int PackageColumn4Width_Default { get { return 200; } }
		/// <summary>
		/// Like the other column widths, a plain int with no minimum, so any width written,
		/// including zero, is returned as stored.
		/// </summary>
		public int PackageColumn4Width { get { return Get(KEY_PACKAGE_COLUMN4_WIDTH, 200); } set { Set(KEY_PACKAGE_COLUMN4_WIDTH, value); } }
		#endregion
	}
}
