using DradeZa;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Framework.Dependencies
{
	/// <summary>
	/// Preferences.
	/// </summary>
	public class WinPreferences : WinPreferencesBase
	{
		// Static Members
			#region Public Static Properties
			/// <summary>
			/// Keg
			/// </summary>
			public static new WinPreferences Keg
			{
				// Uses 'as', so the result is null whenever the shared APreferences instance is
				// not a WinPreferences; WinFactory.CreatePreferences creates this type.
				get { return DradeZa.APreferences.Keg as WinPreferences; }
			}
			#endregion

		// Private Static Vars
			private static TabTruncationEnum sTabTruncation;

		#region Enums
		/// <summary>
		/// How the Page Set tool labels its items.
		/// </summary>
		public enum ShowEnum
		{
			FileNameAndPageLabel,
			PageLabelOnly,
			FileNameOnly,
			SheetNameAndSheetNumber,
			SheetNumberOnly,
			SheetNameOnly,
		}

		/// <summary>
		/// Keys of the tag generators that derive a tag from the sheet number.
		/// </summary>
		public static class TagGeneratorsEnum
		{
			public const string RevisionNumber = "SheetNumber-from-RevisionNumber";
			public const string Discipline     = "SheetNumber-from-Discipline";
			public const string SheetType      = "SheetNumber-from-SheetType";
		}

		/// <summary>
		/// Persisted as an int through PageSetCategoriesDefaultMode.
		/// </summary>
		public enum CategoriesEnum
		{
			Off,
			Manual,
			Auto,
		}

		/// <summary>
		/// Persisted as an int through PageSetOpenDocumentOption.
		/// </summary>
		public enum OpenDocumentsEnum
		{
			OpenInPlace,
			NewTab,
			NewTabInFront,
			Unspecified,
		}

		/// <summary>
		/// Persisted as an int through PageSetOpenDocumentEditOption.
		/// </summary>
		public enum OpenEditedDocumentsEnum
		{
			NewTab,
			NewTabInFront
		}
		#endregion


		#region Initialize Cache
		/// <summary>
		/// Initializes the cache.
		/// </summary>
		protected override void InitializeCache()
		{
			base.InitializeCache();

			// Read once here and cached; later reads come from the static field rather than the
			// store. A missing key yields the enum member whose value is 0. The stored int is cast
			// without a range check, so an unknown number becomes an unnamed enum value.
			sTabTruncation = (TabTruncationEnum)Get("General.TabTruncation", 0);
		}
		#endregion Initialize Cache

		#region Page Set Category 

		/// <summary>
		/// Indicates whether or not to show the document label in the Review column in the Page Set tool.
		/// </summary>
		public bool PageSetShowDocumentLabel_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The value for the Show Document Label option
		/// </summary>
		public bool PageSetShowDocumentLabel
		{
			// The _Default property is the fallback passed to Get when no value is stored under
			// the key. Getter and setter must use the same key string; renaming it leaves values
			// saved under the old key unread.
			get { return Get("PageSet.ShowDocumentLabel", PageSetShowDocumentLabel_Default); }
			set { Set("PageSet.ShowDocumentLabel", value); }
		}

		/// <summary>
		/// Indicates whether or not to show the page label in the Review column in the Page Set tool.
		/// </summary>
		public bool PageSetShowPageLabel_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The last value of the Show Page Label option used. Page Label option is used to show or hide page labels in the Review column in the Page Set tool.
		/// </summary>
		public bool PageSetShowPageLabel
		{
			get { return Get("PageSet.ShowPageLabel", PageSetShowPageLabel_Default); }
			set { Set("PageSet.ShowPageLabel", value); }
		}

		/// <summary>
		/// Indicates whether or not to show the sheet name in the Page Set tool.
		/// </summary>
		public bool PageSetShowSheetName_Default
		{
			get { return false; }
		}

		/// <summary>
		/// The value for the Show Sheet Name option
		/// </summary>
		public bool PageSetShowSheetName
		{
			get { return Get("PageSet.ShowSheetName", PageSetShowSheetName_Default); }
			set { Set("PageSet.ShowSheetName", value); }
		}

		/// <summary>
		/// Indicates whether or not to show the sheet number in the Page Set tool.
		/// </summary>
		public bool PageSetShowSheetNumber_Default
		{
			get { return false; }
		}

		/// <summary>
		/// The value for the Show Sheet Number option
		/// </summary>
		public bool PageSetShowSheetNumber
		{
			get { return Get("PageSet.ShowSheetNumber", PageSetShowSheetNumber_Default); }
			set { Set("PageSet.ShowSheetNumber", value); }
		}

		/// <summary>
		/// Indicates whether or not the Page Set tool sorts by tag.
		/// </summary>
		public bool PageSetSortByTag
		{
			get { return Get("PageSet.SortByTag", true); }
			set { Set("PageSet.SortByTag", value); }
		}

		/// <summary>
		/// Indicates whether or not the Page Set tool stacks the pages of multi-page documents.
		/// </summary>
		public bool PageSetStackMultiPageDocs
		{
			get { return Get("PageSet.StackMultiPageDocs", false); }
			set { Set("PageSet.StackMultiPageDocs", value); }
		}

		/// <summary>
		/// The tag fields and tag generators a new page set starts with, in the form the set file
		/// writes them; by default the set's default tag fields.
		/// </summary>
		public string PageSetTagFields
		{
			get { return Get("PageSet.TagFields", PageSetBEXFile.DefaultTagFields); }
			set { Set("PageSet.TagFields", value); }
		}

		/// <summary>
		/// Indicates whether or not to store paths in the Page Set tool relaive.
		/// </summary>
		public bool PageSetDefaultUseRelativePaths_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The value for the Use Relative Paths option
		/// </summary>
		public bool PageSetDefaultUseRelativePaths
		{
			get { return Get("PageSet.DefaultUseRelativePaths", PageSetDefaultUseRelativePaths_Default); }
			set { Set("PageSet.DefaultUseRelativePaths", value); }
		}

		/// <summary>
		/// Indicates whether or not to show paths in the Page Set tool.
		/// </summary>
		public bool PageSetDefaultShowPaths_Default
		{
			get { return false; }
		}

		/// <summary>
		/// The value for the Show Paths option
		/// </summary>
		public bool PageSetDefaultShowPaths
		{
			get { return Get("PageSet.DefaultShowPaths", PageSetDefaultShowPaths_Default); }
			set { Set("PageSet.DefaultShowPaths", value); }
		}

		/// <summary>
		/// Indicates whether or not to copy the markups in the Page Set Tool
		/// </summary>
		public bool PageSetDefaultCopyMarkups_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The default value for the Copy Markups option in the Page Set tool.
		/// </summary>
		public bool PageSetDefaultCopyMarkups
		{
			get { return Get("PageSet.DefaultCopyMarkups", PageSetDefaultCopyMarkups_Default); }
			set { Set("PageSet.DefaultCopyMarkups", value); }
		}

		/// <summary>
		/// Indicates whether or not to stamp previous in the Page Set Tool
		/// </summary>
		public bool PageSetDefaultStampPrevious_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The default value for the Stamp Previous option in the Page Set tool.
		/// </summary>
		public bool PageSetDefaultStampPrevious
		{
			get { return Get("PageSet.DefaultStampPrevious", PageSetDefaultStampPrevious_Default); }
			set { Set("PageSet.DefaultStampPrevious", value); }
		}

		/// <summary>
		/// Indicates whether or not to unpflatten the markups in the Page Set Tool
		/// </summary>
		public bool PageSetDefaultUnflattenMarkups_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The default value for the unflatten option in the Page Set tool.
		/// </summary>
		public bool PageSetDefaultUnflattenMarkups
		{
			get { return Get("PageSet.DefaultUnflattenMarkups", PageSetDefaultUnflattenMarkups_Default); }
			set { Set("PageSet.DefaultUnflattenMarkups", value); }
		}

		/// <summary>
		/// Indicates whether or not to flatten the markups in the Page Set Tool
		/// </summary>
		public bool PageSetDefaultFlattenMarkups_Default
		{
			get { return false; }
		}

		/// <summary>
		/// The default value for the flatten option in the Page Set tool.
		/// </summary>
		public bool PageSetDefaultFlattenMarkups
		{
			get { return Get("PageSet.DefaultFlattenMarkups", PageSetDefaultFlattenMarkups_Default); }
			set { Set("PageSet.DefaultFlattenMarkups", value); }
		}

		/// <summary>
		/// Indicates whether or not to close files in the Page Set Tool
		/// </summary>
		public bool PageSetDefaultCloseFiles
		{
			// This option has no _Default property; its fallback of true is written inline.
			get { return Get("PageSet.DefaultCloseFiles", true); }
			set { Set("PageSet.DefaultCloseFiles", value); }
		}

		/// <summary>
		/// Indicates whether or not to update files in the Page Set Tool
		/// </summary>
		public bool PageSetUpdateFilesInBackground
		{
			// Inline fallback of true, with no matching _Default property.
			get { return Get("PageSet.UpdateFilesInBackground", true); }
			set { Set("PageSet.UpdateFilesInBackground", value); }
		}

		/// <summary>
		/// Indicates what the default sorting method is in the Page Set Tool
		/// </summary>
		public PageSetBEXFile.PageSortBy PageSetDefaultSortBy_Default
		{
			get { return PageSetBEXFile.PageSortBy.FileNamePageLabel; }
		}

		/// <summary>
		/// The default value for sort by in the Page Set tool.
		/// </summary>
		public PageSetBEXFile.PageSortBy PageSetDefaultSortBy
		{
			// Stored and returned as a plain int with no range check here. The same holds for the
			// other int options in this class.
			get { return (PageSetBEXFile.PageSortBy)Get("PageSet.DefaultSortBy", (int)PageSetDefaultSortBy_Default); }
			set { Set("PageSet.DefaultSortBy", (int)value); }
		}

		/// <summary>
		/// Indicates what the default sort order is in the Page Set Tool
		/// </summary>
		public PageSetBEXFile.PageSortType PageSetDefaultSortOrder_Default
		{
			get { return PageSetBEXFile.PageSortType.NumericAscending; }
		}

		/// <summary>
		/// The default value for sort order in the Page Set tool.
		/// </summary>
		public PageSetBEXFile.PageSortType PageSetDefaultSortOrder
		{
			get { return (PageSetBEXFile.PageSortType)Get("PageSet.DefaultSortOrder", (int)PageSetDefaultSortOrder_Default); }
			set { Set("PageSet.DefaultSortOrder", (int)value); }
		}

		/// <summary>
		/// The default value for the addendum field to inspect
		/// </summary>
		public PageSetBEXFile.AddendumFieldType PageSetDefaultAddendumField_Default
		{
			get { return PageSetBEXFile.AddendumFieldType.FileName; }
		}

		/// <summary>
		/// The addendum field to inspect in the Page Set tool.
		/// </summary>
		public PageSetBEXFile.AddendumFieldType PageSetDefaultAddendumField
		{
			get { return (PageSetBEXFile.AddendumFieldType)Get("PageSet.DefaultAddendumField", (int)PageSetDefaultAddendumField_Default); }
			set { Set("PageSet.DefaultAddendumField", (int)value); }
		}

		/// <summary>
		/// The default value for the field key to inspect
		/// </summary>
		public string PageSetDefaultAddendumKey_Default
		{
			get { return ""; }
		}

		/// <summary>
		/// The field key to inspect in the Page Set tool.
		/// </summary>
		public string PageSetDefaultAddendumKey
		{
			get { return Get("PageSet.DefaultAddendumKey", PageSetDefaultAddendumKey_Default); }
			set { Set("PageSet.DefaultAddendumKey", value); }
		}

		/// <summary>
		/// The default value for the auto-revision filter in the Page Set Tool
		/// </summary>
		public string PageSetDefaultAutoRevisionFilter_Default
		{
			get
            {
                // Entries are separated by ';'. Spaces inside an entry are kept as written, so '
                // Bulletin #' and '_Bulletin #' are different entries, as are 'Rev. # ' and
                // 'Rev.#'. Changing this string changes the default only for users who have never
                // saved their own filter.
                return "_Add. #;_Add.#;_Add._#;_Add._?;" +
                    "Add#;Add. #;Add.#;Add._#;Add._?;Add_#;Add_?;" +
                    "Addendum #;Addendum#;Addendum_#;Addendum_?;" +
                    "_Bulletin #;_Bulletin#;_Bulletin_#; Bulletin #; Bulletin#; Bulletin_#;_DR#;" +
                    "_Rev #;_Rev#;_Rev. #;_Rev.#;_Rev._#;_Rev._?;_Rev_#;Rev #;" +
                    "Rev ?;#-#-#;#/#/#; Rev#-#-#;_Rev#-#-#;Rev#-#-#;Rev#;" +
                    "Rev. # ;Rev.#;Rev._#;Rev._?;Rev?;Rev-?;Rev-#;Rev_#;Rev_?;" +
                    "_Revision #;_Revision#;_Revision_#;_Revision_?;" +
                    "Revision #;Revision ?; Revision#-#-#;_Revision#-#-#;Revision#-#-#;" +
                    "Revision#;Revision # ;Revision_?;Revision?;Revision-?;Revision-#;Revision_#;" +
                    "Revision_?";
            }
		}

		/// <summary>
		/// The value of the auto-revision filter used in the Page Set Tool, so that it may be remembered by the next session of the Page Set Tool.
		/// </summary>
		public string PageSetDefaultAutoRevisionFilter
		{
			get { return Get("PageSet.DefaultAutoRevisionFilter", PageSetDefaultAutoRevisionFilter_Default); }
			set { Set("PageSet.DefaultAutoRevisionFilter", value); }
		}

		/// <summary>
		/// Indicates what the default previous revision action is in the Page Set Tool
		/// </summary>
		public PageSetBEXFile.PreviousRevisionAction PageSetDefaultPreviousRevisionAction_Default
		{
			get { return PageSetBEXFile.PreviousRevisionAction.CrossOut; }
		}

		/// <summary>
		/// The default value for previous revision action in the Page Set tool.
		/// </summary>
		public PageSetBEXFile.PreviousRevisionAction PageSetDefaultPreviousRevisionAction
		{
			get { return (PageSetBEXFile.PreviousRevisionAction)Get("PageSet.DefaultPreviousRevisionAction", (int)PageSetDefaultPreviousRevisionAction_Default); }
			set { Set("PageSet.DefaultPreviousRevisionAction", (int)value); }
		}

		/// <summary>
		/// Indicates what the default addendum action is in the Page Set Tool
		/// </summary>
		public PageSetBEXFile.AddendumAction PageSetDefaultAddendumAction_Default
		{
			get { return PageSetBEXFile.AddendumAction.Stack; }
		}

		/// <summary>
		/// The default value for addendum action in the Page Set tool.
		/// </summary>
		public PageSetBEXFile.AddendumAction PageSetDefaultAddendumAction
		{
			get { return (PageSetBEXFile.AddendumAction)Get("PageSet.DefaultAddendumAction", (int)PageSetDefaultAddendumAction_Default); }
			set { Set("PageSet.DefaultAddendumAction", (int)value); }
		}

		/// <summary>
		/// Indicates what the default revision options are in the Page Set Tool
		/// </summary>
		public PageSetBEXFile.RevisionFilter PageSetDefaultRevisionFilter_Default
		{
			get { return PageSetBEXFile.RevisionFilter.Auto; }
		}

		/// <summary>
		/// The default value for revision options in the Page Set tool.
		/// </summary>
		public PageSetBEXFile.RevisionFilter PageSetDefaultRevisionFilter
		{
			get { return (PageSetBEXFile.RevisionFilter)Get("PageSet.DefaultRevisionFilter", (int)PageSetDefaultRevisionFilter_Default); }
			set { Set("PageSet.DefaultRevisionFilter", (int)value); }
		}

		/// <summary>
		/// The default open document option in Page Set Tool
		/// </summary>
		public OpenDocumentsEnum PageSetOpenDocumentOption_Default
		{
			get { return OpenDocumentsEnum.OpenInPlace; }
		}

		/// <summary>
		/// The open document option in Page Set Tool
		/// </summary>
		public OpenDocumentsEnum PageSetOpenDocumentOption
		{
			get { return (OpenDocumentsEnum)Get("PageSet.OpenDocumentOption", (int)PageSetOpenDocumentOption_Default); }
			set { Set("PageSet.OpenDocumentOption", (int)value); }
		}

		/// <summary>
		/// The default value for open document edit option in the Page Set tool.
		/// </summary>
		public OpenEditedDocumentsEnum PageSetOpenDocumentEditOption_Default
		{
			get { return OpenEditedDocumentsEnum.NewTab; }
		}

		/// <summary>
		/// The default for open document edit option in the Page Set tool.
		/// </summary>
		public OpenEditedDocumentsEnum PageSetOpenDocumentEditOption
		{
			get { return (OpenEditedDocumentsEnum)Get("PageSet.OpenDocumentEditOption", (int)PageSetOpenDocumentEditOption_Default); }
			set { Set("PageSet.OpenDocumentEditOption", (int)value); }
		}

		/// <summary>
		/// The default value for Show Page Thumbnails in the Page Set tool.
		/// </summary>
		public bool PageSetShowPageThumbnail_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The value for Show Page Thumbnails in the Page Set tool.
		/// </summary>
		public bool PageSetShowPageThumbnail
		{
			get { return Get("PageSet.ShowPageThumbnail", PageSetShowPageThumbnail_Default); }
			set { Set("PageSet.ShowPageThumbnail", value); }
		}

		/// <summary>
		/// The default value for Show Preview of PDF in the Page Set tool.
		/// </summary>
		public bool PageSetShowPreviewOfPDF_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The value for Show Preview of PDF in the Page Set tool.
		/// </summary>
		public bool PageSetShowPreviewOfPDF
		{
			get { return Get("PageSet.ShowPreviewOfPDF", PageSetShowPreviewOfPDF_Default); }
			set { Set("PageSet.ShowPreviewOfPDF", value); }
		}

		/// <summary>
		/// Indicates if the default is to include a document in a page set during batch checkin
		/// </summary>
		public bool PageSetEnableBatchCheckin_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The value for the PageSet batch checkin option.
		/// </summary>
		public bool PageSetEnableBatchCheckin
		{
			get { return Get("PageSet.EnableBatchCheckin", PageSetEnableBatchCheckin_Default); }
			set { Set("PageSet.EnableBatchCheckin", value); }
		}

		#endregion

		#region Page Set Categories Category

		/// <summary>
		/// The default value for the Page Set Categories mode
		/// </summary>
		public CategoriesEnum PageSetCategoriesDefaultMode_Default
		{
			get { return CategoriesEnum.Auto; }
		}

		/// <summary>
		/// The categories mode in the Page Set Categories tool
		/// </summary>
		public CategoriesEnum PageSetCategoriesDefaultMode
		{
			get { return (CategoriesEnum)Get("PageSetCategories.DefaultMode", (int)PageSetCategoriesDefaultMode_Default); }
			set { Set("PageSetCategories.DefaultMode", (int)value); }
		}

		/// <summary>
		/// The default value for how the Page Set Categories tool assigns pages to categories
		/// </summary>
		public PageSetBEXFile.CategorizeBy PageSetCategoriesDefaultCategorizeBy_Default
		{
			get { return PageSetBEXFile.CategorizeBy.TagDrawingNumber; }
		}

		/// <summary>
		/// How the Page Set Categories tool assigns pages to categories
		/// </summary>
		public PageSetBEXFile.CategorizeBy PageSetCategoriesDefaultCategorizeBy
		{
			get { return (PageSetBEXFile.CategorizeBy)Get("PageSetCategories.DefaultCategorizeBy", (int)PageSetCategoriesDefaultCategorizeBy_Default); }
			set { Set("PageSetCategories.DefaultCategorizeBy", (int)value); }
		}

		/// <summary>
		/// The default value for the PageSet Categories template
		/// </summary>
		public string PageSetCategoriesDefaultTemplate_Default
		{
			// Template name used only as the fallback when none is stored.
			get { return "Construction"; }
		}

		/// <summary>
		/// The value of the PageSet Categories cetegory template in the Page Set Categories tool.
		/// </summary>
		public string PageSetCategoriesDefaultTemplate
		{
			get { return Get("PageSetCategories.DefaultTemplate", PageSetCategoriesDefaultTemplate_Default); }
			set { Set("PageSetCategories.DefaultTemplate", value); }
		}

		/// <summary>
		/// The default value for the PageSet Categories display template prompt
		/// </summary>
		public bool PageSetCategoriesDefaultDisplayTemplatesPrompt_Default
		{
			get { return true; }
		}

		/// <summary>
		/// The value of the PageSet Categories cetegory template prompt in the Page Set Categories tool.
		/// </summary>
		public bool PageSetCategoriesDefaultDisplayTemplatesPrompt
		{
			get { return Get("PageSetCategories.DefaultDisplayTemplatesPrompt", PageSetCategoriesDefaultDisplayTemplatesPrompt_Default); }
			set { Set("PageSetCategories.DefaultDisplayTemplatesPrompt", value); }
		}
		#endregion

		#region Tab Truncation
		///Event that is fired when the tab truncation option is changed
		public event DradeZa.Handler OnTabTruncationChanged;

		/// <summary>
		/// Default value for the TabTruncation setting.
		/// </summary>
		public TabTruncationEnum TabTruncation_Default
		{
			get { return TabTruncationEnum.Start; }
		}

		/// <summary>
		/// Shows FileName or DocID when truncating the filename in the viewer tab.
		/// </summary>
		public TabTruncationEnum TabTruncation
		{
			// The value lives in a static field, so every WinPreferences instance shares the same
			// setting. OnTabTruncationChanged is per instance, so a set through one instance
			// notifies only that instance's subscribers.
			get { return sTabTruncation; }
			set
			{ 
				// The field is updated before the value is persisted and the event raised, so
				// handlers that read TabTruncation already see the new value. The event fires on
				// every set, even when the value is unchanged.
				sTabTruncation = value;

				Set("General.TabTruncation", (int)value);

				// With no subscribers the event field is null, and invoking it would throw
				// NullReferenceException.
				if (OnTabTruncationChanged != null)
					OnTabTruncationChanged();
			}
		}
		#endregion

		#region Sign In

		/// <summary>
		/// Default of RevuSignInRegionDefault: empty, the region is auto-detected.
		/// </summary>
		public string RevuSignInRegionDefault_Default
		{
			get { return ""; }
		}

		/// <summary>
		/// The Studio region to always sign into. If blank, the region is auto-detected.
		/// </summary>
		public string RevuSignInRegionDefault
		{
			get { return Get("Revu.DefaultSignInRegion", RevuSignInRegionDefault_Default); }
			set { Set("Revu.DefaultSignInRegion", value); }
		}

		/// <summary>
		/// Default of RevuSignInAllowRedirects: redirects to the closest region are allowed.
		/// </summary>
		public bool RevuSignInAllowRedirects_Default
		{
			get { return true; }
		}

		/// <summary>
		/// If true, sign-in redirects to the closest Studio region; otherwise the region of
		/// RevuSignInRegionDefault is forced.
		/// </summary>
		public bool RevuSignInAllowRedirects
		{
			get { return Get("Revu.SignInAllowRedirects", RevuSignInAllowRedirects_Default); }
			set { Set("Revu.SignInAllowRedirects", value); }
		}

		#endregion

		#region Print

		/// <summary>
		/// Default of PrintUseLegacyPrintSettings: page setup through the application's own print setup.
		/// </summary>
		public bool PrintUseLegacyPrintSettings_Default
		{
			get { return false; }
		}

		#endregion

		#region Translation

		/// <summary>
		/// The default from language value for the Translation tool
		/// </summary>
        private static readonly string sDfltTranslateFrom = Mirilix.Utilities.LocalizationUtil.IsInternational ?
        					Mirilix.Utilities.LocalizationUtil.CurrentLanguage.CultureInfo.TwoLetterISOLanguageName.ToLower() : "en";

		/// <summary>
		/// The default from language value for the Translation tool
		/// </summary>
		public string TranslationFromLanguage_Default
		{
			// The static value is computed once, when the type is first used, so a later language
			// change does not alter it. When IsInternational is true it is the current culture's
			// two-letter name in lower case, e.g. "de" for German; otherwise it is "en".
			get { return sDfltTranslateFrom; }
		}

		/// <summary>
		/// The from language value for the Translation tool
		/// </summary>
		public string TranslationFromLanguage
		{
			// Falls back to the same static value that TranslationFromLanguage_Default returns.
			get { return Get("Markup.TranslationFrom", sDfltTranslateFrom); }
			set { Set("Markup.TranslationFrom", value); }
		}

		/// <summary>
		/// The default to language for the Translation tool
		/// </summary>
        private static readonly string sDfltTranslateTo = Mirilix.Utilities.LocalizationUtil.IsInternational ? "en" : "es";

		/// <summary>
		/// The default to language for the Translation tool
		/// </summary>
		public string TranslationToLanguage_Default
		{
			// Also fixed at type initialization: "en" when IsInternational is true, "es"
			// otherwise.
			get { return sDfltTranslateTo; }
		}

		/// <summary>
		/// The to language for the Translation tool
		/// </summary>
		public string TranslationToLanguage
		{
			get { return Get("Markup.TranslationTo", sDfltTranslateTo); }
			set { Set("Markup.TranslationTo", value); }
		}

		/// <summary>
		/// The default auto translate value for the Translation tool
		/// </summary>
		public bool TranslationAuto_Default
		{
			get { return false; }
		}

		/// <summary>
		/// The auto translate value for the Translation tool
		/// </summary>
		public bool TranslationAuto
		{
			// The fallback false is written inline rather than read from TranslationAuto_Default,
			// so the two must be changed together to stay in step.
			get { return Get("Markup.TranslationAuto", false); }
			set { Set("Markup.TranslationAuto", value); }
		}

		#endregion
			#region Drawing Log

		/// <summary>
		/// The drawing log's export type, the value of the page set tab's DrawingLogExportType
		/// (0 is the first, Excel).
		/// </summary>
		public int DrawingLogExportType
		{
			get { return Get("PageSet.DrawingLog.ExportType", 0); }
			set { Set("PageSet.DrawingLog.ExportType", value); }
		}

		public bool DrawingLogShouldOpenDocument
		{
			get { return Get("PageSet.DrawingLog.OpenDocument", true); }
			set { Set("PageSet.DrawingLog.OpenDocument", value); }
		}

		public bool DrawingLogAutoExportLog
		{
			get { return Get("PageSet.DrawingLog.AutoExport", false); }
			set { Set("PageSet.DrawingLog.AutoExport", value); }
		}

		/// <summary>
		/// Defaults to the translated "Drawing Log".
		/// </summary>
		public string DrawingLogTitle
		{
			get { return Get("PageSet.DrawingLog.Title", Mirilix.Core.Localization.CoreLoc.Translated.StrDrawingLog); }
			set { Set("PageSet.DrawingLog.Title", value); }
		}

		public bool DrawingLogAppendDate
		{
			get { return Get("PageSet.DrawingLog.AppendDate", false); }
			set { Set("PageSet.DrawingLog.AppendDate", value); }
		}

		public bool DrawingLogPrependSetName
		{
			get { return Get("PageSet.DrawingLog.PrependSetName", true); }
			set { Set("PageSet.DrawingLog.PrependSetName", value); }
		}

		public bool DrawingLogOverwriteExisting
		{
			get { return Get("PageSet.DrawingLog.OverwriteExisting", false); }
			set { Set("PageSet.DrawingLog.OverwriteExisting", value); }
		}

		public bool DrawingLogLatestRevisionsOnly
		{
			get { return Get("PageSet.DrawingLog.OnlyLatestRevisions", false); }
			set { Set("PageSet.DrawingLog.OnlyLatestRevisions", value); }
		}

		public bool DrawingLogHyperlinkDrawing
		{
			get { return Get("PageSet.DrawingLog.HyperlinkLog", true); }
			set { Set("PageSet.DrawingLog.HyperlinkLog", value); }
		}

		public bool DrawingLogAddToSet
		{
			get { return Get("PageSet.DrawingLog.AddToSet", true); }
			set { Set("PageSet.DrawingLog.AddToSet", value); }
		}

		/// <summary>
		/// A plain index into the page sizes the log offers; readers bound it.
		/// </summary>
		public int DrawingLogPageSizeIndex
		{
			get { return Get("PageSet.DrawingLog.PageSizeIndex", 0); }
			set { Set("PageSet.DrawingLog.PageSizeIndex", value); }
		}

		public bool DrawingLogLandscapeOrientation
		{
			get { return Get("PageSet.DrawingLog.LandscapeOrientation", true); }
			set { Set("PageSet.DrawingLog.LandscapeOrientation", value); }
		}

		/// <summary>
		/// Null when no template has been stored.
		/// </summary>
		public string DrawingLogTemplate
		{
			get { return Get("PageSet.DrawingLog.Template", (string)null); }
			set { Set("PageSet.DrawingLog.Template", value); }
		}

		#endregion
	}
}
