using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.IO;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace DradeZa;

public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
{
	/// <summary>
	/// Each preference reads through Get with a fallback, used when the key is absent, and writes
	/// through Set. A matching _Default property repeats that fallback, so when a default changes,
	/// the getter and its _Default must change together.
	/// </summary>
#if REPEATED_DECLARATION // repeats P CompareSplitScreen kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareSplitScreen
	{
		get
		{
			return Get<bool>(KEY_COMPARE_SPLIT_SCREEN, true);
		}
		set
		{
			Set<bool>(KEY_COMPARE_SPLIT_SCREEN, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareForceDimmer_Default
	{
		get
		{
			return false;
		}
	}

#if REPEATED_DECLARATION // repeats P CompareForceDimmer kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareForceDimmer
	{
		get
		{
			return Get<bool>(KEY_COMPARE_FORCE_DIMMER, false);
		}
		set
		{
			Set<bool>(KEY_COMPARE_FORCE_DIMMER, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareReportEnabled_Default
	{
		get
		{
			return false;
		}
	}

#if REPEATED_DECLARATION // repeats P CompareReportEnabled kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareReportEnabled
	{
		get
		{
			return Get<bool>(KEY_COMPARE_REPORT_ENABLED, false);
		}
		set
		{
			Set<bool>(KEY_COMPARE_REPORT_ENABLED, value);
		}
	}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareReportType_Default kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public int CompareReportType_Default
	{
		get
		{
			return 0;
		}
	}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P CompareReportType kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public int CompareReportType
	{
		get
		{
			return Get<int>(KEY_COMPARE_REPORT_TYPE, 0);
		}
		set
		{
			Set<int>(KEY_COMPARE_REPORT_TYPE, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareReportOpenFile_Default
	{
		get
		{
			return true;
		}
	}

#if REPEATED_DECLARATION // repeats P CompareReportOpenFile kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareReportOpenFile
	{
		get
		{
			return Get<bool>(KEY_COMPARE_OPEN_FILE, true);
		}
		set
		{
			Set<bool>(KEY_COMPARE_OPEN_FILE, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareReportUseHeaders_Default
	{
		get
		{
			return true;
		}
	}

#if REPEATED_DECLARATION // repeats P CompareReportUseHeaders kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareReportUseHeaders
	{
		get
		{
			return Get<bool>(KEY_COMPARE_USE_HEADERS, true);
		}
		set
		{
			Set<bool>(KEY_COMPARE_USE_HEADERS, value);
		}
	}
#endif // REPEATED_DECLARATION

	public string CompareReportFilename_Default
	{
		get
		{
			return "";
		}
	}

	/// <summary>
	/// The fallback is an empty string, not null.
	/// </summary>
#if REPEATED_DECLARATION // repeats P CompareReportFilename kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public string CompareReportFilename
	{
		get
		{
			return Get<string>(KEY_COMPARE_REPORT_FILENAME, "");
		}
		set
		{
			Set<string>(KEY_COMPARE_REPORT_FILENAME, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareReportCreateHyperlinks_Default
	{
		get
		{
			return true;
		}
	}

#if REPEATED_DECLARATION // repeats P CompareReportCreateHyperlinks kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareReportCreateHyperlinks
	{
		get
		{
			return Get<bool>(KEY_COMPARE_CREATE_HYPERLINKS, true);
		}
		set
		{
			Set<bool>(KEY_COMPARE_CREATE_HYPERLINKS, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareReportCreateTimestamps_Default
	{
		get
		{
			return false;
		}
	}

#if REPEATED_DECLARATION // repeats P CompareReportCreateTimestamps kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareReportCreateTimestamps
	{
		get
		{
			return Get<bool>(KEY_COMPARE_CREATE_TIMESTAMPS, false);
		}
		set
		{
			Set<bool>(KEY_COMPARE_CREATE_TIMESTAMPS, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareReportCreateDatestamps_Default
	{
		get
		{
			return true;
		}
	}

#if REPEATED_DECLARATION // repeats P CompareReportCreateDatestamps kept in 086_DradeZa/src/APreferences.MarkupSummaryToCompareReport.cs
	public bool CompareReportCreateDatestamps
	{
		get
		{
			return Get<bool>(KEY_COMPARE_CREATE_DATESTAMPS, true);
		}
		set
		{
			Set<bool>(KEY_COMPARE_CREATE_DATESTAMPS, value);
		}
	}
#endif // REPEATED_DECLARATION

	public bool CompareReportAutoSave_Default
	{
		get
		{
			return true;
		}
	}

	public bool CompareReportAutoSave
	{
		get
		{
			return Get<bool>(KEY_COMPARE_AUTOSAVE_REPORT, true);
		}
		set
		{
			Set<bool>(KEY_COMPARE_AUTOSAVE_REPORT, value);
		}
	}

	public bool CompareReportOverwrite_Default
	{
		get
		{
			return false;
		}
	}

	public bool CompareReportOverwrite
	{
		get
		{
			return Get<bool>(KEY_COMPARE_OVERWRITE_REPORT, false);
		}
		set
		{
			Set<bool>(KEY_COMPARE_OVERWRITE_REPORT, value);
		}
	}

	public string CompareReportTitle_Default
	{
		get
		{
			return APreferences.DEFAULT_COMPARE_REPORT_TITLE;
		}
	}

	public string CompareReportTitle
	{
		get
		{
			return Get<string>(KEY_COMPARE_REPORT_TITLE, APreferences.DEFAULT_COMPARE_REPORT_TITLE);
		}
		set
		{
			Set<string>(KEY_COMPARE_REPORT_TITLE, value);
		}
	}

	/// <summary>
	/// This default is worked out on every read from the user's Documents folder, and there is no
	/// _Default property for it. Once a value is stored, the stored value wins.
	/// </summary>
	public string CompareReportSaveFolder
	{
		get
		{
			return Get<string>(KEY_COMPARE_REPORT_SAVE_FOLDER, LocalDirectorySource.GetSpecialFolderPath(BBFolders.MyDocuments));
		}
		set
		{
			Set<string>(KEY_COMPARE_REPORT_SAVE_FOLDER, value);
		}
	}

	public int CompareReportPageSize_Default
	{
		get
		{
			return 0;
		}
	}

	public int CompareReportPageSize
	{
		get
		{
			return Get<int>(KEY_COMPARE_REPORT_PAGE_SIZE, 0);
		}
		set
		{
			Set<int>(KEY_COMPARE_REPORT_PAGE_SIZE, value);
		}
	}

	public bool CompareReportOrientation_Default
	{
		get
		{
			return false;
		}
	}

	public bool CompareReportOrientation
	{
		get
		{
			return Get<bool>(KEY_COMPARE_REPORT_ORIENTATION, false);
		}
		set
		{
			Set<bool>(KEY_COMPARE_REPORT_ORIENTATION, value);
		}
	}

	public int CompareBatchWindowWidth_Default
	{
		get
		{
			return APreferences.DEFAULT_COMPARE_BATCH_WINDOW_WIDTH;
		}
	}

	public int CompareBatchWindowWidth
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_WINDOW_WIDTH, APreferences.DEFAULT_COMPARE_BATCH_WINDOW_WIDTH);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_WINDOW_WIDTH, value);
		}
	}

	public int CompareBatchWindowHeight_Default
	{
		get
		{
			return APreferences.DEFAULT_COMPARE_BATCH_WINDOW_HEIGHT;
		}
	}

	public int CompareBatchWindowHeight
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_WINDOW_HEIGHT, APreferences.DEFAULT_COMPARE_BATCH_WINDOW_HEIGHT);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_WINDOW_HEIGHT, value);
		}
	}

	/// <summary>
	/// Batch column widths default to 250, 155 and 85 for the A side, and the B side uses the same
	/// three numbers.
	/// </summary>
	public int CompareBatchColumnFileA_Default
	{
		get
		{
			return 250;
		}
	}

	public int CompareBatchColumnFileA
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_COLUMN_FILE_A, 250);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_COLUMN_FILE_A, value);
		}
	}

	public int CompareBatchColumnPathA_Default
	{
		get
		{
			return 155;
		}
	}

	public int CompareBatchColumnPathA
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_COLUMN_PATH_A, 155);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_COLUMN_PATH_A, value);
		}
	}

	public int CompareBatchColumnPagesA_Default
	{
		get
		{
			return 85;
		}
	}

	public int CompareBatchColumnPagesA
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_COLUMN_PAGES_A, 85);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_COLUMN_PAGES_A, value);
		}
	}

	public int CompareBatchColumnFileB_Default
	{
		get
		{
			return 250;
		}
	}

	public int CompareBatchColumnFileB
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_COLUMN_FILE_B, 250);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_COLUMN_FILE_B, value);
		}
	}

	public int CompareBatchColumnPathB_Default
	{
		get
		{
			return 155;
		}
	}

	public int CompareBatchColumnPathB
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_COLUMN_PATH_B, 155);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_COLUMN_PATH_B, value);
		}
	}

	public int CompareBatchColumnPagesB_Default
	{
		get
		{
			return 85;
		}
	}

	public int CompareBatchColumnPagesB
	{
		get
		{
			return Get<int>(KEY_COMPARE_BATCH_COLUMN_PAGES_B, 85);
		}
		set
		{
			Set<int>(KEY_COMPARE_BATCH_COLUMN_PAGES_B, value);
		}
	}

	public int RedactionDeleteMarkupMode_Default
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	/// The redaction modes are stored as raw ints, and no range check is made here. Markup mode
	/// defaults to 0 and form field mode to 1.
	/// </summary>
	public int RedactionDeleteMarkupMode
	{
		get
		{
			return Get<int>(KEY_REDACTION_DELETE_MARKUP_MODE, 0);
		}
		set
		{
			Set<int>(KEY_REDACTION_DELETE_MARKUP_MODE, value);
		}
	}

	public int RedactionDeleteFormFieldMode_Default
	{
		get
		{
			return 1;
		}
	}

	public int RedactionDeleteFormFieldMode
	{
		get
		{
			return Get<int>(KEY_REDACTION_DELETE_FORMFIELD_MODE, 1);
		}
		set
		{
			Set<int>(KEY_REDACTION_DELETE_FORMFIELD_MODE, value);
		}
	}

	public bool RedactionDeleteBookmarks_Default
	{
		get
		{
			return false;
		}
	}

	public bool RedactionDeleteBookmarks
	{
		get
		{
			return Get<bool>(KEY_REDACTION_DELETE_BOOKMARKS, false);
		}
		set
		{
			Set<bool>(KEY_REDACTION_DELETE_BOOKMARKS, value);
		}
	}

	public bool RedactionDeleteMetadata_Default
	{
		get
		{
			return false;
		}
	}

	public bool RedactionDeleteMetadata
	{
		get
		{
			return Get<bool>(KEY_REDACTION_DELETE_METADATA, false);
		}
		set
		{
			Set<bool>(KEY_REDACTION_DELETE_METADATA, value);
		}
	}

	public bool RedactionDeleteHyperlinks_Default
	{
		get
		{
			return false;
		}
	}

	public bool RedactionDeleteHyperlinks
	{
		get
		{
			return Get<bool>(KEY_REDACTION_DELETE_HYPERLINKS, false);
		}
		set
		{
			Set<bool>(KEY_REDACTION_DELETE_HYPERLINKS, value);
		}
	}

	public bool RedactionDeleteDocumentInfo_Default
	{
		get
		{
			return false;
		}
	}

	public bool RedactionDeleteDocumentInfo
	{
		get
		{
			return Get<bool>(KEY_REDACTION_DELETE_DOCUMENT_INFO, false);
		}
		set
		{
			Set<bool>(KEY_REDACTION_DELETE_DOCUMENT_INFO, value);
		}
	}

	public string SignDigitalID_Default
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Unset signing strings read as null rather than empty, so callers must handle null for this
	/// value and the other Sign strings below.
	/// </summary>
	public string SignDigitalID
	{
		get
		{
			return Get<string>(KEY_SIGN_DIGITALID, null);
		}
		set
		{
			Set<string>(KEY_SIGN_DIGITALID, value);
		}
	}

	public string SignAppearance_Default
	{
		get
		{
			return null;
		}
	}

	public string SignAppearance
	{
		get
		{
			return Get<string>(KEY_SIGN_APPEARANCE, null);
		}
		set
		{
			Set<string>(KEY_SIGN_APPEARANCE, value);
		}
	}

	public bool SignCertificate_Default
	{
		get
		{
			return false;
		}
	}

	public bool SignCertificate
	{
		get
		{
			return Get<bool>(KEY_SIGN_CERTIFICATE, false);
		}
		set
		{
			Set<bool>(KEY_SIGN_CERTIFICATE, value);
		}
	}

	public int SignCertificateOptions_Default
	{
		get
		{
			return 1;
		}
	}

	public int SignCertificateOptions
	{
		get
		{
			return Get<int>(KEY_SIGN_CERTIFICATE_OPTIONS, 1);
		}
		set
		{
			Set<int>(KEY_SIGN_CERTIFICATE_OPTIONS, value);
		}
	}

	public string SignReason_Default
	{
		get
		{
			return null;
		}
	}

	public string SignReason
	{
		get
		{
			return Get<string>(KEY_SIGN_REASON, null);
		}
		set
		{
			Set<string>(KEY_SIGN_REASON, value);
		}
	}

	public string SignLocation_Default
	{
		get
		{
			return null;
		}
	}

	public string SignLocation
	{
		get
		{
			return Get<string>(KEY_SIGN_LOCATION, null);
		}
		set
		{
			Set<string>(KEY_SIGN_LOCATION, value);
		}
	}

	public string SignContactInfo_Default
	{
		get
		{
			return null;
		}
	}

	public string SignContactInfo
	{
		get
		{
			return Get<string>(KEY_SIGN_CONTACTINFO, null);
		}
		set
		{
			Set<string>(KEY_SIGN_CONTACTINFO, value);
		}
	}

	public int PackageRowSize_Default
	{
		get
		{
			return 1;
		}
	}

	public int PackageRowSize
	{
		get
		{
			return Get<int>(KEY_PACKAGE_ROW_SIZE, 1);
		}
		set
		{
			Set<int>(KEY_PACKAGE_ROW_SIZE, value);
		}
	}

	public int PackageColumn0Width_Default
	{
		get
		{
			return APreferences.DEFAULT_PACKAGE_COLUMN0_WIDTH;
		}
	}

	/// <summary>
	/// The first two package columns take their defaults from shared constants, while columns 2 to
	/// 4 use the literals 200, 100 and 200.
	/// </summary>
	public int PackageColumn0Width
	{
		get
		{
			return Get<int>(KEY_PACKAGE_COLUMN0_WIDTH, APreferences.DEFAULT_PACKAGE_COLUMN0_WIDTH);
		}
		set
		{
			Set<int>(KEY_PACKAGE_COLUMN0_WIDTH, value);
		}
	}

	public int PackageColumn1Width_Default
	{
		get
		{
			return APreferences.DEFAULT_PACKAGE_COLUMN1_WIDTH;
		}
	}

	public int PackageColumn1Width
	{
		get
		{
			return Get<int>(KEY_PACKAGE_COLUMN1_WIDTH, APreferences.DEFAULT_PACKAGE_COLUMN1_WIDTH);
		}
		set
		{
			Set<int>(KEY_PACKAGE_COLUMN1_WIDTH, value);
		}
	}

	public int PackageColumn2Width_Default
	{
		get
		{
			return 200;
		}
	}

	public int PackageColumn2Width
	{
		get
		{
			return Get<int>(KEY_PACKAGE_COLUMN2_WIDTH, 200);
		}
		set
		{
			Set<int>(KEY_PACKAGE_COLUMN2_WIDTH, value);
		}
	}

	public int PackageColumn3Width_Default
	{
		get
		{
			return 100;
		}
	}

	public int PackageColumn3Width
	{
		get
		{
			return Get<int>(KEY_PACKAGE_COLUMN3_WIDTH, 100);
		}
		set
		{
			Set<int>(KEY_PACKAGE_COLUMN3_WIDTH, value);
		}
	}

	public int PackageColumn4Width_Default
	{
		get
		{
			return 200;
		}
	}

	public int PackageColumn4Width
	{
		get
		{
			return Get<int>(KEY_PACKAGE_COLUMN4_WIDTH, 200);
		}
		set
		{
			Set<int>(KEY_PACKAGE_COLUMN4_WIDTH, value);
		}
	}

	/// <summary>
	/// Rebuilds the popup property map from the numbered slots written by
	/// SetFlattenPopupProperties. The slot keys are the base key names with the decimal slot number
	/// appended.
	/// </summary>
	public Dictionary<string, FlattenMarkupPopupPropertiyItem> GetFlattenPopupProperties()
	{
		Dictionary<string, FlattenMarkupPopupPropertiyItem> dictionary = new Dictionary<string, FlattenMarkupPopupPropertiyItem>();
		// An absent count reads as 0 and yields an empty dictionary.
		int slotCount = Get<int>(KEY_FLATTEN_PROPERTY_COUNT, 0);
		for (int i = 0; i < slotCount; i++)
		{
			string slot = i.ToString();
			string key = Get<string>(KEY_FLATTEN_PROPERTY_KEY + slot, null);
			int propertyIndex = Get<int>(KEY_FLATTEN_PROPERTY_INDEX + slot, -1);
			bool isChecked = Get<bool>(KEY_FLATTEN_PROPERTY_CHECKED + slot, false);
			// A slot with no stored key, or with an index below zero (including a missing index,
			// which reads as -1), is skipped. If two slots hold the same key, the later slot wins.
			if (key != null && propertyIndex >= 0)
			{
				dictionary[key] = new FlattenMarkupPopupPropertiyItem(propertyIndex, isChecked);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Writes the dictionary as numbered slots plus a count, the layout GetFlattenPopupProperties
	/// reads back. Slot order follows the dictionary's enumeration order, so indices are not tied
	/// to particular keys between saves. pProperties must not be null.
	/// </summary>
	public void SetFlattenPopupProperties(Dictionary<string, FlattenMarkupPopupPropertiyItem> pProperties)
	{
		int storedCount = Get<int>(KEY_FLATTEN_PROPERTY_COUNT, 0);
		// Only runs when the list shrinks, so the slots from the new count up to the old count are
		// removed and do not linger in the store. Slots below the new count are overwritten by the
		// loop below.
		if (storedCount > pProperties.Count)
		{
			for (int i = pProperties.Count; i < storedCount; i++)
			{
				string slot = i.ToString();
				Remove(KEY_FLATTEN_PROPERTY_KEY + slot);
				Remove(KEY_FLATTEN_PROPERTY_INDEX + slot);
				Remove(KEY_FLATTEN_PROPERTY_CHECKED + slot);
			}
		}
		// Example: two entries, "A" with index 2 and checked, then "B" with index 0, store count 2
		// and the slots KEY_FLATTEN_PROPERTY_KEY+"0"="A", KEY_FLATTEN_PROPERTY_INDEX+"0"=2,
		// KEY_FLATTEN_PROPERTY_CHECKED+"0"=true, then the same three keys with suffix "1" for "B".
		Set(KEY_FLATTEN_PROPERTY_COUNT, pProperties.Count);
		List<string> list = new List<string>(pProperties.Keys);
		for (int j = 0; j < list.Count; j++)
		{
			string slot = j.ToString();
			string key = list[j];
			int index = pProperties[key].Index;
			bool @checked = pProperties[key].Checked;
			Set(KEY_FLATTEN_PROPERTY_KEY + slot, key);
			Set(KEY_FLATTEN_PROPERTY_INDEX + slot, index);
			Set(KEY_FLATTEN_PROPERTY_CHECKED + slot, @checked);
		}
	}

	public bool FlattenPropertyIncludeLayerOption_Default
	{
		get
		{
			return false;
		}
	}

	public bool FlattenPropertyIncludeLayerOption
	{
		get
		{
			return Get<bool>(KEY_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION, false);
		}
		set
		{
			Set<bool>(KEY_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION, value);
		}
	}

	public bool FlattenShowPropertiesInPopup_Default
	{
		get
		{
			return false;
		}
	}

	public bool FlattenShowPropertiesInPopup
	{
		get
		{
			return Get<bool>(KEY_FLATTEN_SHOW_PROPERTIES_IN_POPUP, false);
		}
		set
		{
			Set<bool>(KEY_FLATTEN_SHOW_PROPERTIES_IN_POPUP, value);
		}
	}

	public string FlattenCaptureSummaryTitle_Default
	{
		get
		{
			return APreferences.DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE;
		}
	}

	public string FlattenCaptureSummaryTitle
	{
		get
		{
			return Get<string>(KEY_FLATTEN_CAPTURE_SUMMARY_TITLE, APreferences.DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE);
		}
		set
		{
			Set<string>(KEY_FLATTEN_CAPTURE_SUMMARY_TITLE, value);
		}
	}

	/// <summary>
	/// Starts from a fresh FlattenMarkupOptions built for pDocuments, so any setting never saved
	/// keeps that object's own default. The key names here must stay paired with SetFlattenOptions.
	/// </summary>
	public FlattenMarkupOptions GetFlattenOptions(Documents pDocuments)
	{
		FlattenMarkupOptions flattenMarkupOptions = new FlattenMarkupOptions(pDocuments, true);
		flattenMarkupOptions.MakeRecoverable = Get<bool>(KEY_FLATTEN_ALLOW_ANNOT_RECOVERY, flattenMarkupOptions.MakeRecoverable);
		// Only two markup sets survive a round trip, because the store keeps a single bool.
		// Filtered maps to true; every other set maps to false and is read back as All.
		if (Get<bool>(KEY_FLATTEN_EXCLUDE_FILTERED_MARKUPS, flattenMarkupOptions.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.Filtered))
		{
			flattenMarkupOptions.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.Filtered;
		}
		else
		{
			flattenMarkupOptions.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.All;
		}
		flattenMarkupOptions.FlattenCircle = Get<bool>(KEY_FLATTEN_CIRCLE, flattenMarkupOptions.FlattenCircle);
		flattenMarkupOptions.FlattenFileAttachment = Get<bool>(KEY_FLATTEN_FILE_ATTACHMENT, flattenMarkupOptions.FlattenFileAttachment);
		flattenMarkupOptions.FlattenFlag = Get<bool>(KEY_FLATTEN_FLAG, flattenMarkupOptions.FlattenFlag);
		flattenMarkupOptions.FlattenFreeText = Get<bool>(KEY_FLATTEN_FREE_TEXT, flattenMarkupOptions.FlattenFreeText);
		flattenMarkupOptions.FlattenBBImage = Get<bool>(KEY_FLATTEN_IMAGE, flattenMarkupOptions.FlattenBBImage);
		flattenMarkupOptions.FlattenInk = Get<bool>(KEY_FLATTEN_INK, flattenMarkupOptions.FlattenInk);
		flattenMarkupOptions.FlattenLine = Get<bool>(KEY_FLATTEN_LINE, flattenMarkupOptions.FlattenLine);
		flattenMarkupOptions.FlattenMeasureArea = Get<bool>(KEY_FLATTEN_MEASURE_AREA, flattenMarkupOptions.FlattenMeasureArea);
		flattenMarkupOptions.FlattenPolygon = Get<bool>(KEY_FLATTEN_POLYGON, flattenMarkupOptions.FlattenPolygon);
		flattenMarkupOptions.FlattenCloud9 = Get<bool>(KEY_FLATTEN_CLOUD9, flattenMarkupOptions.FlattenCloud9);
		flattenMarkupOptions.FlattenPolyLine = Get<bool>(KEY_FLATTEN_POLYLINE, flattenMarkupOptions.FlattenPolyLine);
		flattenMarkupOptions.FlattenSquare = Get<bool>(KEY_FLATTEN_SQUARE, flattenMarkupOptions.FlattenSquare);
		flattenMarkupOptions.FlattenTextNote = Get<bool>(KEY_FLATTEN_NOTE, flattenMarkupOptions.FlattenTextNote);
		flattenMarkupOptions.FlattenGroups = Get<bool>(KEY_FLATTEN_GROUPS, flattenMarkupOptions.FlattenGroups);
		flattenMarkupOptions.FlattenTextStamp = Get<bool>(KEY_FLATTEN_TEXTSTAMP, flattenMarkupOptions.FlattenTextStamp);
		flattenMarkupOptions.FlattenSnapshot = Get<bool>(KEY_FLATTEN_SNAPSHOT, flattenMarkupOptions.FlattenSnapshot);
		flattenMarkupOptions.FlattenTextMarkup = Get<bool>(KEY_FLATTEN_TEXTMARKUP, flattenMarkupOptions.FlattenTextMarkup);
		flattenMarkupOptions.FlattenFormFields = Get<bool>(KEY_FLATTEN_FORMFIELDS, flattenMarkupOptions.FlattenFormFields);
		flattenMarkupOptions.LeaveMarkupsOnLayer = Get<bool>(KEY_FLATTEN_LEAVE_MARKUP_ON_LAYER, flattenMarkupOptions.LeaveMarkupsOnLayer);
		flattenMarkupOptions.OverlayLayerText = Get<bool>(KEY_FLATTEN_OVERLAY_LAYER_TEXT, flattenMarkupOptions.OverlayLayerText);
		// An empty or absent font entry leaves the constructor's overlay font in place.
		string text = Get<string>(KEY_FLATTEN_OVERLAY_FONT, string.Empty);
		if (!string.IsNullOrEmpty(text))
		{
			// The stored value is a zipped hex string of the XML fragment written by
			// SetFlattenOptions, and it is unpacked back to that text here.
			using (MemoryStream memoryStream = new MemoryStream(PDFUtil.ZippedHexStringToByteArray(text)))
			{
				text = new StreamReader(memoryStream).ReadToEnd();
			}
			// The fragment has a single root element named "Font". If that element is missing, the
			// default font is kept.
			XElement xelement = XDocument.Parse(text).Elements("Font").FirstOrDefault<XElement>();
			if (xelement != null)
			{
				flattenMarkupOptions.OverlayFont = AFontItem.FromXML(xelement);
			}
		}
		flattenMarkupOptions.OverlayFontSize = Get<float>(KEY_FLATTEN_OVERLAY_FONT_SIZE, flattenMarkupOptions.OverlayFontSize);
		// The colour is stored as a packed ARGB int, with alpha in the top byte. Opaque colours
		// are therefore negative; for example, opaque red 0xFFFF0000 is stored as -65536.
		flattenMarkupOptions.OverlayFontColor = BBColor.FromArgb(Get<int>(KEY_FLATTEN_OVERLAY_FONT_COLOR, flattenMarkupOptions.OverlayFontColor.ToArgb()));
		flattenMarkupOptions.OverlayUnderline = Get<bool>(KEY_FLATTEN_OVERLAY_FONT_UNDERLINE, flattenMarkupOptions.OverlayUnderline);
		flattenMarkupOptions.OverlayX = Get<float>(KEY_FLATTEN_OVERLAY_OFFSET_X, flattenMarkupOptions.OverlayX);
		flattenMarkupOptions.OverlayY = Get<float>(KEY_FLATTEN_OVERLAY_OFFSET_Y, flattenMarkupOptions.OverlayY);
		// The origin is stored by enum member name. Enum.Parse throws on a name that is not an
		// AnchorPosition member, so renaming a member affects values saved earlier.
		flattenMarkupOptions.OverlayOrigin = (AnchorPosition)Enum.Parse(typeof(AnchorPosition), Get<string>(KEY_FLATTEN_OVERLAY_OFFSET_ORIGIN, flattenMarkupOptions.OverlayOrigin.ToString()));
		flattenMarkupOptions.AttachCaptureMediaReport = Get<bool>(KEY_FLATTEN_CAPTURE_MEDIA, flattenMarkupOptions.AttachCaptureMediaReport);
		return flattenMarkupOptions;
	}

	/// <summary>
	/// Persists every flatten option under the same keys that GetFlattenOptions reads.
	/// pValue.OverlayFont is dereferenced below, so it must not be null.
	/// </summary>
	public void SetFlattenOptions(FlattenMarkupOptions pValue)
	{
		Set<bool>(KEY_FLATTEN_ALLOW_ANNOT_RECOVERY, pValue.MakeRecoverable);
		Set<bool>(KEY_FLATTEN_EXCLUDE_FILTERED_MARKUPS, pValue.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.Filtered);
		Set<bool>(KEY_FLATTEN_CIRCLE, pValue.FlattenCircle);
		Set<bool>(KEY_FLATTEN_FILE_ATTACHMENT, pValue.FlattenFileAttachment);
		Set<bool>(KEY_FLATTEN_FLAG, pValue.FlattenFlag);
		Set<bool>(KEY_FLATTEN_FREE_TEXT, pValue.FlattenFreeText);
		Set<bool>(KEY_FLATTEN_IMAGE, pValue.FlattenBBImage);
		Set<bool>(KEY_FLATTEN_INK, pValue.FlattenInk);
		Set<bool>(KEY_FLATTEN_LINE, pValue.FlattenLine);
		Set<bool>(KEY_FLATTEN_MEASURE_AREA, pValue.FlattenMeasureArea);
		Set<bool>(KEY_FLATTEN_POLYGON, pValue.FlattenPolygon);
		Set<bool>(KEY_FLATTEN_CLOUD9, pValue.FlattenCloud9);
		Set<bool>(KEY_FLATTEN_POLYLINE, pValue.FlattenPolyLine);
		Set<bool>(KEY_FLATTEN_SQUARE, pValue.FlattenSquare);
		Set<bool>(KEY_FLATTEN_NOTE, pValue.FlattenTextNote);
		Set<bool>(KEY_FLATTEN_GROUPS, pValue.FlattenGroups);
		Set<bool>(KEY_FLATTEN_TEXTSTAMP, pValue.FlattenTextStamp);
		Set<bool>(KEY_FLATTEN_SNAPSHOT, pValue.FlattenSnapshot);
		Set<bool>(KEY_FLATTEN_TEXTMARKUP, pValue.FlattenTextMarkup);
		Set<bool>(KEY_FLATTEN_FORMFIELDS, pValue.FlattenFormFields);
		Set<bool>(KEY_FLATTEN_LEAVE_MARKUP_ON_LAYER, pValue.LeaveMarkupsOnLayer);
		Set<bool>(KEY_FLATTEN_OVERLAY_LAYER_TEXT, pValue.OverlayLayerText);
		// The overlay font is saved as a "Font" XML fragment, which is then turned into a zipped
		// hex string so it fits in a single string entry.
		MemoryStream memoryStream = new MemoryStream();
		// Fragment conformance lets the writer emit a bare element without an XML declaration or
		// document checks.
		XmlWriter xmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings
		{
			Encoding = Encoding.UTF8,
			ConformanceLevel = ConformanceLevel.Fragment
		});
		xmlWriter.WriteStartElement("Font");
		pValue.OverlayFont.SaveSettings(xmlWriter);
		xmlWriter.WriteEndElement();
		// Flush pushes the buffered XML into the stream before it is rewound and read. Without it,
		// the stream can be empty or partial.
		xmlWriter.Flush();
		memoryStream.Position = 0L;
		string pValue2 = PDFUtil.StreamToString(memoryStream);
		Set<string>(KEY_FLATTEN_OVERLAY_FONT, PDFUtil.StringToZippedHexString(pValue2));
		Set<double>(KEY_FLATTEN_OVERLAY_FONT_SIZE, pValue.OverlayFontSize);
		Set<int>(KEY_FLATTEN_OVERLAY_FONT_COLOR, pValue.OverlayFontColor.ToArgb());
		Set<bool>(KEY_FLATTEN_OVERLAY_FONT_UNDERLINE, pValue.OverlayUnderline);
		Set<double>(KEY_FLATTEN_OVERLAY_OFFSET_X, pValue.OverlayX);
		Set<double>(KEY_FLATTEN_OVERLAY_OFFSET_Y, pValue.OverlayY);
		// Stored by name, matching the Enum.Parse in GetFlattenOptions.
		Set<string>(KEY_FLATTEN_OVERLAY_OFFSET_ORIGIN, pValue.OverlayOrigin.ToString());
		Set<bool>(KEY_FLATTEN_CAPTURE_MEDIA, pValue.AttachCaptureMediaReport);
	}

	public string ExportBookmarksOutputPath_Default
	{
		get
		{
			return DEFAULT_EXPORT_BOOKMARKS_OUTPUT_PATH;
		}
	}

	public string ExportBookmarksOutputPath
	{
		get
		{
			return Get<string>(KEY_EXPORT_BOOKMARKS_OUTPUT_PATH, DEFAULT_EXPORT_BOOKMARKS_OUTPUT_PATH);
		}
		set
		{
			Set<string>(KEY_EXPORT_BOOKMARKS_OUTPUT_PATH, value);
		}
	}

	public string OverlayPagesBatchOutputPath_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH;
		}
	}

	public string OverlayPagesBatchOutputPath
	{
		get
		{
			return Get<string>(KEY_OVERLAY_PAGES_BATCH_OUTPUT_PATH, APreferences.DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH);
		}
		set
		{
			Set<string>(KEY_OVERLAY_PAGES_BATCH_OUTPUT_PATH, value);
		}
	}

	public int OverlayPagesColor1_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR1;
		}
	}

	/// <summary>
	/// Overlay colours are stored as plain ints with no conversion here. Each getter falls back to
	/// its own shared constant.
	/// </summary>
	public int OverlayPagesColor1
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR1, APreferences.DEFAULT_OVERLAY_PAGES_COLOR1);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR1, value);
		}
	}

	public int OverlayPagesColor2_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR2;
		}
	}

	public int OverlayPagesColor2
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR2, APreferences.DEFAULT_OVERLAY_PAGES_COLOR2);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR2, value);
		}
	}

	public int OverlayPagesColor3_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR3;
		}
	}

	public int OverlayPagesColor3
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR3, APreferences.DEFAULT_OVERLAY_PAGES_COLOR3);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR3, value);
		}
	}

	public int OverlayPagesColor4_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR4;
		}
	}

	public int OverlayPagesColor4
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR4, APreferences.DEFAULT_OVERLAY_PAGES_COLOR4);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR4, value);
		}
	}

	public int OverlayPagesColor5_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR5;
		}
	}

	public int OverlayPagesColor5
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR5, APreferences.DEFAULT_OVERLAY_PAGES_COLOR5);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR5, value);
		}
	}

	public int OverlayPagesColor6_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR6;
		}
	}

	public int OverlayPagesColor6
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR6, APreferences.DEFAULT_OVERLAY_PAGES_COLOR6);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR6, value);
		}
	}

	public int OverlayPagesColor7_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR7;
		}
	}

	public int OverlayPagesColor7
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR7, APreferences.DEFAULT_OVERLAY_PAGES_COLOR7);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR7, value);
		}
	}

	public int OverlayPagesColor8_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_COLOR8;
		}
	}

	public int OverlayPagesColor8
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_COLOR8, APreferences.DEFAULT_OVERLAY_PAGES_COLOR8);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_COLOR8, value);
		}
	}

	public int OverlayPagesPageRangeType_Default
	{
		get
		{
			return 2;
		}
	}

	/// <summary>
	/// Stored as a raw int with no range check; it defaults to 2.
	/// </summary>
	public int OverlayPagesPageRangeType
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_PAGE_RANGE_TYPE, 2);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_PAGE_RANGE_TYPE, value);
		}
	}

	public int OverlayPagesLayerNameType_Default
	{
		get
		{
			return 0;
		}
	}

	public int OverlayPagesLayerNameType
	{
		get
		{
			return Get<int>(KEY_OVERLAY_PAGES_LAYER_NAME_TYPE, 0);
		}
		set
		{
			Set<int>(KEY_OVERLAY_PAGES_LAYER_NAME_TYPE, value);
		}
	}

	public int OverlayPagesBackgroundColor_Default
	{
		get
		{
			return APreferences.DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR;
		}
	}
}
