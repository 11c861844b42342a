/*
 * Exposes this application's user preferences as typed properties, each tied to a dotted string
 * key and a default value. Getters pass the key and default to the inherited Get, and setters pass
 * the key and new value to the inherited Set. Enum-valued settings are converted to int on the way
 * in and cast back on the way out, so they are persisted by number rather than by name. Tab
 * truncation works differently: its value lives in a static field that InitializeCache fills and
 * the setter updates, and the setter also persists the value and raises OnTabTruncationChanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Mirilix.Windows.BEX;
using ICSharpCode.SharpZipLib;
using Mirilix.Core.Framework;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.PageSet.DrawingLog;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dependencies
{
    /// <summary>
    /// This is a namespace level class where user preferences
    /// for type WinPreferences are read in and saved off.
    /// </summary>
    public class WinPreferences : WinPreferencesBase
    {
        /// <summary>
        /// Returns the shared preferences instance held by APreferences, converted with the as
        /// operator. The result is null when that instance is null or is not a WinPreferences, so
        /// callers that use it without a check assume this type was the one registered.
        /// </summary>
        public static WinPreferences Keg
        {
            get { return APreferences.Keg as WinPreferences; }
        }

        /// <summary>
        /// This is static readonly rather than const, so the localized string is read once, when
        /// the type is first initialized. A later change of display language does not change this
        /// default for the rest of the process.
        /// </summary>
        private static readonly string DEFAULT_DRAWINGLOG_TITLE = CoreLoc.Translated.StrDrawingLog;
        /// <summary>
        /// Derived once at type initialization from the current language's culture. For example, a
        /// culture of fr-FR gives TwoLetterISOLanguageName "fr", which stays "fr" after ToLower.
        /// </summary>
        private static readonly string DEFAULT_MARKUP_TRANSLATION_FROM_LANGUAGE = LocalizationUtil.CurrentLanguage.CultureInfo.TwoLetterISOLanguageName.ToLower();
        /// <summary>
        /// The target language defaults to English regardless of the user's language. With an
        /// English culture, the source default also works out to "en", so both defaults are "en".
        /// </summary>
        private static readonly string DEFAULT_MARKUP_TRANSLATION_TO_LANGUAGE   = "en";

        #region Enums

        /// <summary>
        /// Members take the implicit values 0 through 5 in declaration order. Inserting or
        /// reordering a member shifts the numbers of every member after it.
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
        /// This is a static class of string constants rather than a real enum, so each generator is
        /// identified by its text, not by a number. A value compared against these must match the
        /// string exactly, including case and hyphens.
        /// </summary>
        public static class TagGeneratorsEnum
        {
            public const string RevisionNumber = "SheetNumber-from-RevisionNumber";
            public const string Discipline     = "SheetNumber-from-Discipline";
            public const string SheetType      = "SheetNumber-from-SheetType";
        }

        /// <summary>
        /// The values are Off = 0, Manual = 1 and Auto = 2. PageSetCategoriesDefaultMode persists
        /// this enum as an int, so the default Auto is stored as 2, and reordering the members
        /// would change what saved settings mean.
        /// </summary>
        public enum CategoriesEnum
        {
            Off,
            Manual,
            Auto,
        }

        /// <summary>
        /// The values are OpenInPlace = 0, NewTab = 1 and NewTabInFront = 2, persisted by number
        /// through PageSetOpenDocumentOption.
        /// </summary>
        public enum OpenDocumentsEnum
        {
            OpenInPlace,
            NewTab,
            NewTabInFront,
        }

        /// <summary>
        /// Here NewTab is 0 and NewTabInFront is 1, unlike OpenDocumentsEnum where the same names
        /// are 1 and 2. Casting a value of one enum to the other by number would therefore land on
        /// a different option.
        /// </summary>
        public enum OpenEditedDocumentsEnum
        {
            NewTab,
            NewTabInFront
        }

        #endregion

        // Revu specific preferences

        readonly string DEFAULT_PAGESET_TAG_FIELDS = PageSetBEXFile.DefaultTagFields;

        /// <summary>
        /// Every key in this class must be unique. Two properties sharing a key would read and
        /// overwrite the same stored value.
        /// </summary>
        private const string KEY_REVU_DEFAULT_SIGN_IN_REGION = "Revu.DefaultSignInRegion";
        private const string DEFAULT_REVU_DEFAULT_SIGN_IN_REGION = ""; // by default, auto-detect region
        /// <summary>
        /// Each property ending in _Default returns the same constant that the matching getter
        /// hands to Get. A caller can compare a current value against it, or restore the default by
        /// assigning it back to the main property.
        /// </summary>
        public  string RevuSignInRegionDefault_Default { get { return DEFAULT_REVU_DEFAULT_SIGN_IN_REGION; } }
        /// <summary>
        /// The Studio region where they want Revu to always sign into. If blank, region will be auto-detected.
        /// </summary>
        public string RevuSignInRegionDefault
        {
            get
            {
                // Passing a string default makes the call bind to the string overload of Get. The
                // type of the default argument picks the overload in every getter here.
                return Get(KEY_REVU_DEFAULT_SIGN_IN_REGION, DEFAULT_REVU_DEFAULT_SIGN_IN_REGION);
            }
            set
            {
                Set(KEY_REVU_DEFAULT_SIGN_IN_REGION, value);
            }
        }

        private const string KEY_REVU_SIGN_IN_ALLOW_REDIRECTS = "Revu.SignInAllowRedirects";
        /// <summary>
        /// The bool default selects the bool overloads of Get and Set, so this setting is stored as
        /// a boolean under its key.
        /// </summary>
        private const bool DEFAULT_REVU_SIGN_IN_ALLOW_REDIRECTS = true; // by default, auto-sign in to the closest region
        public bool RevuSignInAllowRedirects_Default { get { return DEFAULT_REVU_SIGN_IN_ALLOW_REDIRECTS; } }
        /// <summary>
        /// If true, Revu will auto-redirect to the closest Studio region. Otherwise, Revu will force you into a particular region
        /// </summary>
        public bool RevuSignInAllowRedirects
        {
            get
            {
                // The value is read fresh through Get on every access; nothing is cached in this
                // class, so a change made with Set is seen by the next read.
                return Get(KEY_REVU_SIGN_IN_ALLOW_REDIRECTS, DEFAULT_REVU_SIGN_IN_ALLOW_REDIRECTS);
            }
            set
            {
                Set(KEY_REVU_SIGN_IN_ALLOW_REDIRECTS, value);
            }
        }

        #region PageSet preferences

        /// <summary>
        /// The PageSet settings that follow all use the same pattern: a private key, a private
        /// const default, a _Default accessor where one exists, and a property that forwards to Get
        /// and Set.
        /// </summary>
        private const string KEY_PAGESET_SHOW_DOCUMENT_LABEL = "PageSet.ShowDocumentLabel";
        private const bool DEFAULT_PAGESET_SHOW_DOCUMENT_LABEL = true;
        public bool PageSetShowDocumentLabel_Default { get { return DEFAULT_PAGESET_SHOW_DOCUMENT_LABEL; } }
        public bool PageSetShowDocumentLabel
        {
            get
            {
                return Get(KEY_PAGESET_SHOW_DOCUMENT_LABEL, DEFAULT_PAGESET_SHOW_DOCUMENT_LABEL);
            }
            set
            {
                Set(KEY_PAGESET_SHOW_DOCUMENT_LABEL, value);
            }
        }

        /// <summary>
        /// The page-label flag is independent of the document-label flag above. Both default to
        /// true, and each is stored under its own key.
        /// </summary>
        private const string KEY_PAGESET_SHOW_PAGE_LABEL = "PageSet.ShowPageLabel";
        private const bool DEFAULT_PAGESET_SHOW_PAGE_LABEL = true;
        public bool PageSetShowPageLabel_Default { get { return DEFAULT_PAGESET_SHOW_PAGE_LABEL; } }
        public bool PageSetShowPageLabel
        {
            get
            {
                return Get(KEY_PAGESET_SHOW_PAGE_LABEL, DEFAULT_PAGESET_SHOW_PAGE_LABEL);
            }
            set
            {
                Set(KEY_PAGESET_SHOW_PAGE_LABEL, value);
            }
        }

        /// <summary>
        /// Sheet name and sheet number are also separate flags, both off by default, so by default
        /// only document and page labels are shown.
        /// </summary>
        private const string KEY_PAGESET_SHOW_SHEET_NAME = "PageSet.ShowSheetName";
        private const bool DEFAULT_PAGESET_SHOW_SHEET_NAME = false;
        public bool PageSetShowSheetName_Default { get { return DEFAULT_PAGESET_SHOW_SHEET_NAME; } }
        public bool PageSetShowSheetName
        {
            get
            {
                return Get(KEY_PAGESET_SHOW_SHEET_NAME, DEFAULT_PAGESET_SHOW_SHEET_NAME);
            }
            set
            {
                Set(KEY_PAGESET_SHOW_SHEET_NAME, value);
            }
        }

        private const string KEY_PAGESET_SHOW_SHEET_NUMBER = "PageSet.ShowSheetNumber";
        private const bool DEFAULT_PAGESET_SHOW_SHEET_NUMBER = false;
        public bool PageSetShowSheetNumber_Default { get { return DEFAULT_PAGESET_SHOW_SHEET_NUMBER; } }
        public bool PageSetShowSheetNumber
        {
            get
            {
                return Get(KEY_PAGESET_SHOW_SHEET_NUMBER, DEFAULT_PAGESET_SHOW_SHEET_NUMBER);
            }
            set
            {
                Set(KEY_PAGESET_SHOW_SHEET_NUMBER, value);
            }
        }

        /// <summary>
        /// Like the other DefaultXxx settings, this holds the value offered as a starting choice,
        /// stored as a plain boolean.
        /// </summary>
        private const string KEY_PAGESET_DEFAULT_USE_RELATIVE_PATHS = "PageSet.DefaultUseRelativePaths";
        private const bool DEFAULT_PAGESET_DEFAULT_USE_RELATIVE_PATHS = true;
        public bool PageSetDefaultUseRelativePaths_Default { get { return DEFAULT_PAGESET_DEFAULT_USE_RELATIVE_PATHS; } }
        public bool PageSetDefaultUseRelativePaths
        {
            get
            {
                return Get(KEY_PAGESET_DEFAULT_USE_RELATIVE_PATHS, DEFAULT_PAGESET_DEFAULT_USE_RELATIVE_PATHS);
            }
            set
            {
                Set(KEY_PAGESET_DEFAULT_USE_RELATIVE_PATHS, value);
            }
        }

        /// <summary>
        /// Defaults to false, while relative paths default to true. The two flags are stored and
        /// changed independently.
        /// </summary>
        private const string KEY_PAGESET_DEFAULT_SHOW_PATHS = "PageSet.DefaultShowPaths";
        private const bool DEFAULT_PAGESET_DEFAULT_SHOW_PATHS = false;
        public bool PageSetDefaultShowPaths_Default { get { return DEFAULT_PAGESET_DEFAULT_SHOW_PATHS; } }
        public bool PageSetDefaultShowPaths
        {
            get
            {
                return Get(KEY_PAGESET_DEFAULT_SHOW_PATHS, DEFAULT_PAGESET_DEFAULT_SHOW_PATHS);
            }
            set
            {
                Set(KEY_PAGESET_DEFAULT_SHOW_PATHS, value);
            }
        }

        /// <summary>
        /// The four markup and stamp flags that follow each have their own key, so changing one
        /// never touches another.
        /// </summary>
        private const string KEY_PAGESET_DEFAULT_COPY_MARKUPS = "PageSet.DefaultCopyMarkups";
        private const bool DEFAULT_PAGESET_DEFAULT_COPY_MARKUPS = true;
        public bool PageSetDefaultCopyMarkups_Default { get { return DEFAULT_PAGESET_DEFAULT_COPY_MARKUPS; } }
        public bool PageSetDefaultCopyMarkups
        {
            get
            {
                return Get(KEY_PAGESET_DEFAULT_COPY_MARKUPS, DEFAULT_PAGESET_DEFAULT_COPY_MARKUPS);
            }
            set
            {
                Set(KEY_PAGESET_DEFAULT_COPY_MARKUPS, value);
            }
        }

        private const string KEY_PAGESET_DEFAULT_STAMP_PREVIOUS = "PageSet.DefaultStampPrevious";
        private const bool DEFAULT_PAGESET_DEFAULT_STAMP_PREVIOUS = true;
        public bool PageSetDefaultStampPrevious_Default { get { return DEFAULT_PAGESET_DEFAULT_STAMP_PREVIOUS; } }
        public bool PageSetDefaultStampPrevious
        {
            get
            {
                return Get(KEY_PAGESET_DEFAULT_STAMP_PREVIOUS, DEFAULT_PAGESET_DEFAULT_STAMP_PREVIOUS);
            }
            set
            {
                Set(KEY_PAGESET_DEFAULT_STAMP_PREVIOUS, value);
            }
        }

        /// <summary>
        /// The unflatten flag defaults to true and the flatten flag below defaults to false. They
        /// are stored independently, so setting one leaves the other unchanged.
        /// </summary>
        private const string KEY_PAGESET_DEFAULT_UNFLATTEN_MARKUPS = "PageSet.DefaultUnflattenMarkups";
        private const bool DEFAULT_PAGESET_DEFAULT_UNFLATTEN_MARKUPS = true;
        public bool PageSetDefaultUnflattenMarkups_Default { get { return DEFAULT_PAGESET_DEFAULT_UNFLATTEN_MARKUPS; } }
        public bool PageSetDefaultUnflattenMarkups
        {
            get
            {
                return Get(KEY_PAGESET_DEFAULT_UNFLATTEN_MARKUPS, DEFAULT_PAGESET_DEFAULT_UNFLATTEN_MARKUPS);
            }
            set
            {
                Set(KEY_PAGESET_DEFAULT_UNFLATTEN_MARKUPS, value);
            }
        }

        /// <summary>
        /// See the unflatten flag above; this class does not tie the two values together.
        /// </summary>
        private const string KEY_PAGESET_DEFAULT_FLATTEN_MARKUPS = "PageSet.DefaultFlattenMarkups";
        private const bool DEFAULT_PAGESET_DEFAULT_FLATTEN_MARKUPS = false;
        public bool PageSetDefaultFlattenMarkups_Default { get { return DEFAULT_PAGESET_DEFAULT_FLATTEN_MARKUPS; } }
        public bool PageSetDefaultFlattenMarkups
        {
            get
            {
                return Get(KEY_PAGESET_DEFAULT_FLATTEN_MARKUPS, DEFAULT_PAGESET_DEFAULT_FLATTEN_MARKUPS);
            }
            set
            {
                Set(KEY_PAGESET_DEFAULT_FLATTEN_MARKUPS, value);
            }
        }


        /// <summary>
        /// This setting, the tag fields and the stack setting below have no _Default accessor, so
        /// their defaults are visible only through the private fields.
        /// </summary>
        private const string KEY_PAGESET_SORT_BY_TAG = "PageSet.SortByTag";
        private const bool DEFAULT_PAGESET_SORT_BY_TAG = true;
        public bool PageSetSortByTag
        {
            get
            {
                return Get(KEY_PAGESET_SORT_BY_TAG, DEFAULT_PAGESET_SORT_BY_TAG);
            }
            set
            {
                Set(KEY_PAGESET_SORT_BY_TAG, value);
            }
        }

        private const string KEY_PAGESET_TAG_FIELDS = "PageSet.TagFields";
        /// <summary>
        /// The default comes from the instance field DEFAULT_PAGESET_TAG_FIELDS, which is not a
        /// const. It is set from PageSetBEXFile.DefaultTagFields when each instance is constructed,
        /// so the default follows whatever that member holds at that moment.
        /// </summary>
        public string PageSetTagFields
        {
            get
            {
                return Get(KEY_PAGESET_TAG_FIELDS, DEFAULT_PAGESET_TAG_FIELDS);
            }

            set
            {
                Set(KEY_PAGESET_TAG_FIELDS, value);
            }
        }

        /// <summary>
        /// Defaults to false, so multi-page documents are not stacked unless the user turns this
        /// on.
        /// </summary>
        private const string KEY_PAGESET_STACK_MULTIPAGE_DOCS = "PageSet.StackMultiPageDocs";
        private const bool DEFAULT_PAGESET_STACK_MULTIPAGE_DOCS = false;
        public bool PageSetStackMultiPageDocs
        {
            get
            {
                return Get(KEY_PAGESET_STACK_MULTIPAGE_DOCS, DEFAULT_PAGESET_STACK_MULTIPAGE_DOCS);
            }
            set
            {
                Set(KEY_PAGESET_STACK_MULTIPAGE_DOCS, value);
            }
        }

        private const string KEY_PAGESET_DEFAULT_SORT_BY = "PageSet.DefaultSortBy";
        private const PageSetBEXFile.PageSortBy DEFAULT_PAGESET_DEFAULT_SORT_BY = PageSetBEXFile.PageSortBy.FileNamePageLabel;
        public  PageSetBEXFile.PageSortBy PageSetDefaultSortBy_Default { get { return DEFAULT_PAGESET_DEFAULT_SORT_BY; } }
        public PageSetBEXFile.PageSortBy PageSetDefaultSortBy
        {
            // Casting the default to int makes the call bind to the int overload of Get, and the
            // result is cast back to PageSortBy. Only the number is stored, so renaming a member
            // keeps saved settings valid but renumbering one changes their meaning.
            get { return (PageSetBEXFile.PageSortBy) Get(KEY_PAGESET_DEFAULT_SORT_BY, (int) DEFAULT_PAGESET_DEFAULT_SORT_BY); }
            set { Set(KEY_PAGESET_DEFAULT_SORT_BY, (int) value); }
        }

        private const string KEY_PAGESET_DEFAULT_SORT_ORDER = "PageSet.DefaultSortOrder";
        private const PageSetBEXFile.PageSortType DEFAULT_PAGESET_DEFAULT_SORT_ORDER = PageSetBEXFile.PageSortType.NumericAscending;
        public  PageSetBEXFile.PageSortType PageSetDefaultSortOrder_Default { get { return DEFAULT_PAGESET_DEFAULT_SORT_ORDER; } }
        public PageSetBEXFile.PageSortType PageSetDefaultSortOrder
        {
            // Uses the same int round-trip as the sort-by setting. The stored number must keep
            // matching the PageSortType member it was saved from.
            get { return (PageSetBEXFile.PageSortType) Get(KEY_PAGESET_DEFAULT_SORT_ORDER, (int) DEFAULT_PAGESET_DEFAULT_SORT_ORDER); }
            set { Set(KEY_PAGESET_DEFAULT_SORT_ORDER, (int) value); }
        }



        private const string KEY_PAGESET_DEFAULT_ADDENDUM_FIELD = "PageSet.DefaultAddendumField";
        private const PageSetBEXFile.AddendumFieldType DEFAULT_PAGESET_DEFAULT_ADDENDUM_FIELD = PageSetBEXFile.AddendumFieldType.SheetNumberRevisionNumber;
        public  PageSetBEXFile.AddendumFieldType PageSetDefaultAddendumField_Default { get { return DEFAULT_PAGESET_DEFAULT_ADDENDUM_FIELD; } }
        public PageSetBEXFile.AddendumFieldType PageSetDefaultAddendumField
        {
            // The addendum field type is persisted as its numeric enum value and cast back on
            // read.
            get { return (PageSetBEXFile.AddendumFieldType) Get(KEY_PAGESET_DEFAULT_ADDENDUM_FIELD, (int) DEFAULT_PAGESET_DEFAULT_ADDENDUM_FIELD); }
            set { Set(KEY_PAGESET_DEFAULT_ADDENDUM_FIELD, (int) value); }
        }

        private const string KEY_PAGESET_DEFAULT_ADDENDUM_KEY = "PageSet.DefaultAddendumKey";
        private const string DEFAULT_PAGESET_DEFAULT_ADDENDUM_KEY = "";
        public string PageSetDefaultAddendumKey_Default {get { return DEFAULT_PAGESET_DEFAULT_ADDENDUM_KEY; } }
        /// <summary>
        /// A plain string setting whose value is stored exactly as assigned.
        /// </summary>
        public string PageSetDefaultAddendumKey
        {
            get
            {
                return Get(KEY_PAGESET_DEFAULT_ADDENDUM_KEY, DEFAULT_PAGESET_DEFAULT_ADDENDUM_KEY);
            }
            set
            {
                Set(KEY_PAGESET_DEFAULT_ADDENDUM_KEY, value);
            }
        }


        private const string KEY_PAGESET_DEFAULT_PREVIOUS_REVISION_ACTION = "PageSet.DefaultPreviousRevisionAction";
        private const PageSetBEXFile.PreviousRevisionAction DEFAULT_PAGESET_DEFAULT_PREVIOUS_REVISION_ACTION = PageSetBEXFile.PreviousRevisionAction.CrossOut;
        public  PageSetBEXFile.PreviousRevisionAction PageSetDefaultPreviousRevisionAction_Default { get { return DEFAULT_PAGESET_DEFAULT_PREVIOUS_REVISION_ACTION; } }
        public PageSetBEXFile.PreviousRevisionAction PageSetDefaultPreviousRevisionAction
        {
            // Stored as an int. The default, CrossOut, is written as that member's number the
            // first time the setter runs with it.
            get { return (PageSetBEXFile.PreviousRevisionAction) Get(KEY_PAGESET_DEFAULT_PREVIOUS_REVISION_ACTION, (int) DEFAULT_PAGESET_DEFAULT_PREVIOUS_REVISION_ACTION); }
            set { Set(KEY_PAGESET_DEFAULT_PREVIOUS_REVISION_ACTION, (int) value); }
        }

        private const string KEY_PAGESET_DEFAULT_ADDENDUM_ACTION = "PageSet.DefaultAddendumAction";
        private const PageSetBEXFile.AddendumAction DEFAULT_PAGESET_DEFAULT_ADDENDUM_ACTION = PageSetBEXFile.AddendumAction.Stack;
        public  PageSetBEXFile.AddendumAction PageSetDefaultAddendumAction_Default { get { return DEFAULT_PAGESET_DEFAULT_ADDENDUM_ACTION; } }
        public PageSetBEXFile.AddendumAction PageSetDefaultAddendumAction
        {
            // Same numeric round-trip as the other enum settings. The default action is Stack.
            get { return (PageSetBEXFile.AddendumAction) Get(KEY_PAGESET_DEFAULT_ADDENDUM_ACTION, (int) DEFAULT_PAGESET_DEFAULT_ADDENDUM_ACTION); }
            set { Set(KEY_PAGESET_DEFAULT_ADDENDUM_ACTION, (int) value); }
        }

        private const string KEY_PAGESET_DEFAULT_REVISION_FILTER = "PageSet.DefaultRevisionFilter";
        private const PageSetBEXFile.RevisionFilter DEFAULT_PAGESET_DEFAULT_REVISION_FILTER = PageSetBEXFile.RevisionFilter.Auto;
        public  PageSetBEXFile.RevisionFilter PageSetDefaultRevisionFilter_Default { get { return DEFAULT_PAGESET_DEFAULT_REVISION_FILTER; } }
        public PageSetBEXFile.RevisionFilter PageSetDefaultRevisionFilter
        {
            // The revision filter is persisted by number; its default is the Auto member of
            // PageSetBEXFile.RevisionFilter, which is a different type from CategoriesEnum.Auto.
            get { return (PageSetBEXFile.RevisionFilter) Get(KEY_PAGESET_DEFAULT_REVISION_FILTER, (int) DEFAULT_PAGESET_DEFAULT_REVISION_FILTER); }
            set { Set(KEY_PAGESET_DEFAULT_REVISION_FILTER, (int) value); }
        }

        private const string KEY_PAGESET_OPEN_DOCUMENT_OPTION = "PageSet.OpenDocumentOption";
        private const OpenDocumentsEnum DEFAULT_PAGESET_OPEN_DOCUMENT_OPTION = OpenDocumentsEnum.OpenInPlace; 
        public OpenDocumentsEnum PageSetOpenDocumentOption_Default { get { return DEFAULT_PAGESET_OPEN_DOCUMENT_OPTION; } }
        public OpenDocumentsEnum PageSetOpenDocumentOption
        {
            // The stored number is read back as an OpenDocumentsEnum, whose numbering starts with
            // OpenInPlace at 0.
            get { return (OpenDocumentsEnum)Get(KEY_PAGESET_OPEN_DOCUMENT_OPTION, (int) DEFAULT_PAGESET_OPEN_DOCUMENT_OPTION); }
            set { Set(KEY_PAGESET_OPEN_DOCUMENT_OPTION, (int) value); }
        }

        private const string KEY_PAGESET_OPEN_DOCUMENT_EDIT_OPTION = "PageSet.OpenDocumentEditOption";
        private const OpenEditedDocumentsEnum DEFAULT_PAGESET_OPEN_DOCUMENT_EDIT_OPTION = OpenEditedDocumentsEnum.NewTab;
        public OpenEditedDocumentsEnum PageSetOpenDocumentEditOption_Default { get { return DEFAULT_PAGESET_OPEN_DOCUMENT_EDIT_OPTION; } }
        public OpenEditedDocumentsEnum PageSetOpenDocumentEditOption
        {
            // The stored number is read back as an OpenEditedDocumentsEnum, where NewTab is 0. A
            // value saved from OpenDocumentsEnum would not map to the same option.
            get { return (OpenEditedDocumentsEnum)Get(KEY_PAGESET_OPEN_DOCUMENT_EDIT_OPTION, (int)DEFAULT_PAGESET_OPEN_DOCUMENT_EDIT_OPTION); }
            set { Set(KEY_PAGESET_OPEN_DOCUMENT_EDIT_OPTION, (int)value); }
        }

        private const string KEY_PAGESET_SHOW_PAGE_THUMBNAIL = "PageSet.ShowPageThumbnail";
        private const bool DEFAULT_PAGESET_SHOW_PAGE_THUMBNAIL = true;
        public bool PageSetShowPageThumbnail_Default { get { return DEFAULT_PAGESET_SHOW_PAGE_THUMBNAIL; } }
        public bool PageSetShowPageThumbnail
        {
            // Thumbnail and PDF preview are separate flags, both on by default.
            get { return Get(KEY_PAGESET_SHOW_PAGE_THUMBNAIL, DEFAULT_PAGESET_SHOW_PAGE_THUMBNAIL); }
            set { Set(KEY_PAGESET_SHOW_PAGE_THUMBNAIL, value); }
        }

        private const string KEY_PAGESET_SHOW_PREVIEW_OF_PDF = "PageSet.ShowPreviewOfPDF";
        private const bool DEFAULT_PAGESET_SHOW_PREVIEW_OF_PDF = true;
        public bool PageSetShowPreviewOfPDF_Default { get { return DEFAULT_PAGESET_SHOW_PREVIEW_OF_PDF; } }
        public bool PageSetShowPreviewOfPDF
        {
            get { return Get(KEY_PAGESET_SHOW_PREVIEW_OF_PDF, DEFAULT_PAGESET_SHOW_PREVIEW_OF_PDF); }
            set { Set(KEY_PAGESET_SHOW_PREVIEW_OF_PDF, value); }
        }

        /// <summary>
        /// Batch check-in is enabled by default, and the flag is stored as a boolean like the
        /// others in this region.
        /// </summary>
        private const string KEY_PAGESET_ENABLE_BATCH_CHECKIN = "PageSet.EnableBatchCheckin";
        private const bool DEFAULT_PAGESET_ENABLE_BATCH_CHECKIN = true;
        public bool PageSetEnableBatchCheckin_Default { get { return DEFAULT_PAGESET_ENABLE_BATCH_CHECKIN; } }
        public bool PageSetEnableBatchCheckin
        {
            get { return Get(KEY_PAGESET_ENABLE_BATCH_CHECKIN, DEFAULT_PAGESET_ENABLE_BATCH_CHECKIN); }
            set { Set(KEY_PAGESET_ENABLE_BATCH_CHECKIN, value); }
        }
        #endregion

        #region Drawing Log

        private const string KEY_DRAWINGLOG_EXPORT_TYPE = "PageSet.DrawingLog.ExportType";
        /// <summary>
        /// The default is the int literal 0 rather than a DrawingLogExportType member. The default
        /// export type is therefore whichever member has the numeric value 0, and the int overload
        /// of Get is used.
        /// </summary>
        private const int DEFAULT_DRAWINGLOG_EXPORT_TYPE = 0;
        public DrawingLogExportType DrawingLogExportType
        {
            get { return (DrawingLogExportType)Get(KEY_DRAWINGLOG_EXPORT_TYPE, DEFAULT_DRAWINGLOG_EXPORT_TYPE); }
            // The enum is converted to int before saving, which matches the int read in the
            // getter.
            set { Set(KEY_DRAWINGLOG_EXPORT_TYPE, (int)value); }
        }

        private const string KEY_DRAWINGLOG_OPEN_DOCUMENT = "PageSet.DrawingLog.OpenDocument";
        private const bool DEFAULT_DRAWINGLOG_OPEN_DOCUMENT = true;
        /// <summary>
        /// The keys in this region all share the prefix PageSet.DrawingLog, which keeps them
        /// distinct from the plain PageSet keys above.
        /// </summary>
        public bool DrawingLogShouldOpenDocument
        {
            get { return Get(KEY_DRAWINGLOG_OPEN_DOCUMENT, DEFAULT_DRAWINGLOG_OPEN_DOCUMENT); }
            set { Set(KEY_DRAWINGLOG_OPEN_DOCUMENT, value); }
        }

        private const string KEY_DRAWINGLOG_AUTO_EXPORT_LOG = "PageSet.DrawingLog.AutoExport";
        private const bool DEFAULT_DRAWINGLOG_AUTO_EXPORT_LOG = false;
        /// <summary>
        /// Automatic export is off by default, so the log is exported only when the user enables
        /// it.
        /// </summary>
        public bool DrawingLogAutoExportLog
        {
            get { return Get(KEY_DRAWINGLOG_AUTO_EXPORT_LOG, DEFAULT_DRAWINGLOG_AUTO_EXPORT_LOG); }
            set { Set(KEY_DRAWINGLOG_AUTO_EXPORT_LOG, value); }
        }

        private const string KEY_DRAWINGLOG_TITLE = "PageSet.DrawingLog.Title";
        public string DrawingLogTitle
        {
            // The default is the localized title captured once at type initialization by
            // DEFAULT_DRAWINGLOG_TITLE.
            get { return Get(KEY_DRAWINGLOG_TITLE, DEFAULT_DRAWINGLOG_TITLE); }
            set { Set(KEY_DRAWINGLOG_TITLE, value); }
        }

        private const string KEY_DRAWINGLOG_APPEND_DATE = "PageSet.DrawingLog.AppendDate";
        private const bool DEFAULT_DRAWINGLOG_APPEND_DATE = false;
        /// <summary>
        /// Appending the date and prepending the set name are separate flags; by default only the
        /// set name is added.
        /// </summary>
        public bool DrawingLogAppendDate
        {
            get { return Get(KEY_DRAWINGLOG_APPEND_DATE, DEFAULT_DRAWINGLOG_APPEND_DATE); }
            set { Set(KEY_DRAWINGLOG_APPEND_DATE, value); }
        }

        private const string KEY_DRAWINGLOG_PREPEND_SET_NAME = "PageSet.DrawingLog.PrependSetName";
        private const bool DEFAULT_DRAWINGLOG_PREPEND_SET_NAME = true;
        public bool DrawingLogPrependSetName
        {
            get { return Get(KEY_DRAWINGLOG_PREPEND_SET_NAME, DEFAULT_DRAWINGLOG_PREPEND_SET_NAME); }
            set { Set(KEY_DRAWINGLOG_PREPEND_SET_NAME, value); }
        }


        private const string KEY_DRAWINGLOG_OVERWRITE_EXISTING = "PageSet.DrawingLog.OverwriteExisting";
        private const bool DEFAULT_DRAWINGLOG_OVERWRITE_EXISTING = false;
        /// <summary>
        /// Defaults to false, so existing logs are not overwritten unless this is set.
        /// </summary>
        public bool DrawingLogOverwriteExisting
        {
            get { return Get(KEY_DRAWINGLOG_OVERWRITE_EXISTING, DEFAULT_DRAWINGLOG_OVERWRITE_EXISTING); }
            set { Set(KEY_DRAWINGLOG_OVERWRITE_EXISTING, value); }
        }

        /// <summary>
        /// The key ends in OnlyLatestRevisions while the property is named
        /// DrawingLogLatestRevisionsOnly. Renaming either one does not affect saved data as long as
        /// the key string stays the same.
        /// </summary>
        private const string KEY_DRAWINGLOG_ONLY_REVISIONS = "PageSet.DrawingLog.OnlyLatestRevisions";
        private const bool DEFAULT_DRAWINGLOG_ONLY_REVISIONS = false;
        public bool DrawingLogLatestRevisionsOnly
        {
            get { return Get(KEY_DRAWINGLOG_ONLY_REVISIONS, DEFAULT_DRAWINGLOG_ONLY_REVISIONS); }
            set { Set(KEY_DRAWINGLOG_ONLY_REVISIONS, value); }
        }

        private const string KEY_DRAWINGLOG_HYPERLINK = "PageSet.DrawingLog.HyperlinkLog";
        private const bool DEFAULT_DRAWINGLOG_HYPERLINK = true;
        /// <summary>
        /// The key text HyperlinkLog differs from the property name; the key string is what
        /// identifies the stored value.
        /// </summary>
        public bool DrawingLogHyperlinkDrawing
        {
            get { return Get(KEY_DRAWINGLOG_HYPERLINK, DEFAULT_DRAWINGLOG_HYPERLINK); }
            set { Set(KEY_DRAWINGLOG_HYPERLINK, value); }
        }

        private const string KEY_DRAWINGLOG_ADDTOSET = "PageSet.DrawingLog.AddToSet";
        private const bool DEFAULT_DRAWINGLOG_ADDTOSET = true;
        public bool DrawingLogAddToSet
        {
            get { return Get(KEY_DRAWINGLOG_ADDTOSET, DEFAULT_DRAWINGLOG_ADDTOSET); }
            set { Set(KEY_DRAWINGLOG_ADDTOSET, value); }
        }

        private const string KEY_DRAWINGLOG_PAGESIZEINDEX = "PageSet.DrawingLog.PageSizeIndex";
        private const int DEFAULT_DRAWINGLOG_PAGESIZEINDEX = 0;
        /// <summary>
        /// Kept as a plain int with 0 as the default; this class gives the number no meaning or
        /// range.
        /// </summary>
        public int DrawingLogPageSizeIndex
        {
            get { return Get(KEY_DRAWINGLOG_PAGESIZEINDEX, DEFAULT_DRAWINGLOG_PAGESIZEINDEX); }
            set { Set(KEY_DRAWINGLOG_PAGESIZEINDEX, value); }
        }

        private const string KEY_DRAWINGLOG_LANDSCAPE = "PageSet.DrawingLog.LandscapeOrientation";
        private const bool DEFAULT_DRAWINGLOG_LANDSCAPE = true;
        /// <summary>
        /// Landscape is the default orientation. False selects the other orientation, as the flag
        /// is a single boolean.
        /// </summary>
        public bool DrawingLogLandscapeOrientation
        {
            get { return Get(KEY_DRAWINGLOG_LANDSCAPE, DEFAULT_DRAWINGLOG_LANDSCAPE); }
            set { Set(KEY_DRAWINGLOG_LANDSCAPE, value); }
        }

        private const string KEY_DRAWINGLOG_TEMPLATE = "PageSet.DrawingLog.Template";
        /// <summary>
        /// Unlike the other string defaults, this one is null, so the getter passes null to Get as
        /// its fallback.
        /// </summary>
        private static readonly string DEFAULT_DRAWINGLOG_TEMPLATE = null;
        public string DrawingLogTemplate
        {
            get { return Get(KEY_DRAWINGLOG_TEMPLATE, DEFAULT_DRAWINGLOG_TEMPLATE); }
            set { Set(KEY_DRAWINGLOG_TEMPLATE, value); }
        }
        #endregion

        #region PageSet Categories
        /// <summary>
        /// In this region each default constant is declared before its key, which is the reverse of
        /// the rest of the class; declaration order has no effect on behavior.
        /// </summary>
        private const CategoriesEnum DEFAULT_PAGESET_CATEGORIES_DEFAULT_MODE = CategoriesEnum.Auto;
        private const string KEY_PAGESET_CATEGORIES_DEFAULT_MODE = "PageSetCategories.DefaultMode";
        public  CategoriesEnum PageSetCategoriesDefaultMode_Default { get { return DEFAULT_PAGESET_CATEGORIES_DEFAULT_MODE; } }
        public CategoriesEnum PageSetCategoriesDefaultMode
        {
            // The mode is stored as an int, so with CategoriesEnum's numbering Off, Manual and
            // Auto are saved as 0, 1 and 2.
            get { return (CategoriesEnum) Get(KEY_PAGESET_CATEGORIES_DEFAULT_MODE, (int) DEFAULT_PAGESET_CATEGORIES_DEFAULT_MODE); }
            set { Set(KEY_PAGESET_CATEGORIES_DEFAULT_MODE, (int) value); }
        }

        private const PageSetBEXFile.CategorizeBy DEFAULT_PAGESET_CATEGORIES_DEFAULT_CATEGORIZE_BY = PageSetBEXFile.CategorizeBy.TagDrawingNumber;
        private const string KEY_PAGESET_CATEGORIES_DEFAULT_CATEGORIZE_BY = "PageSetCategories.DefaultCategorizeBy";
        public  PageSetBEXFile.CategorizeBy PageSetCategoriesDefaultCategorizeBy_Default { get { return DEFAULT_PAGESET_CATEGORIES_DEFAULT_CATEGORIZE_BY; } }
        public PageSetBEXFile.CategorizeBy PageSetCategoriesDefaultCategorizeBy
        {
            // Persisted by number like the other enum settings; the default categorizes by the tag
            // drawing number.
            get { return (PageSetBEXFile.CategorizeBy) Get(KEY_PAGESET_CATEGORIES_DEFAULT_CATEGORIZE_BY, (int) DEFAULT_PAGESET_CATEGORIES_DEFAULT_CATEGORIZE_BY); }
            set { Set(KEY_PAGESET_CATEGORIES_DEFAULT_CATEGORIZE_BY, (int) value); }
        }

        private const string DEFAULT_PAGESET_CATEGORIES_DEFAULT_TEMPLATE = "Construction";
        private const string KEY_PAGESET_CATEGORIES_DEFAULT_TEMPLATE = "PageSetCategories.DefaultTemplate";
        public string PageSetCategoriesDefaultTemplate_Default { get { return DEFAULT_PAGESET_CATEGORIES_DEFAULT_TEMPLATE; } }
        /// <summary>
        /// The template is identified by name, and the default is the literal "Construction".
        /// </summary>
        public string PageSetCategoriesDefaultTemplate
        {
            get { return Get(KEY_PAGESET_CATEGORIES_DEFAULT_TEMPLATE, DEFAULT_PAGESET_CATEGORIES_DEFAULT_TEMPLATE); }
            set { Set(KEY_PAGESET_CATEGORIES_DEFAULT_TEMPLATE, value); }
        }

        private const bool DEFAULT_PAGESET_CATEGORIES_DEFAULT_DISPLAY_TEMPLATES_PROMPT = false;
        private const string KEY_PAGESET_CATEGORIES_DEFAULT_DISPLAY_TEMPLATES_PROMPT = "PageSetCategories.DefaultDisplayTemplatesPrompt";
        public bool PageSetCategoriesDefaultDisplayTemplatesPrompt_Default { get { return DEFAULT_PAGESET_CATEGORIES_DEFAULT_DISPLAY_TEMPLATES_PROMPT; } }
        /// <summary>
        /// Defaults to false, so the templates prompt is not shown by default.
        /// </summary>
        public bool PageSetCategoriesDefaultDisplayTemplatesPrompt
        {
            get { return Get(KEY_PAGESET_CATEGORIES_DEFAULT_DISPLAY_TEMPLATES_PROMPT, DEFAULT_PAGESET_CATEGORIES_DEFAULT_DISPLAY_TEMPLATES_PROMPT); }
            set { Set(KEY_PAGESET_CATEGORIES_DEFAULT_DISPLAY_TEMPLATES_PROMPT, value); }
        }
        #endregion

        #region Tab Truncation Defaults

        /// <summary>
        /// Preference key used to persist the current tab truncation mode.
        /// </summary>
        private const string KEY_TAB_TRUNCATION = "General.TabTruncation";

        private const TabTruncationEnum DEFAULT_TAB_TRUNCATION = TabTruncationEnum.Start;

        /// <summary>
        /// Static, so every instance shares one cached value. Whichever instance last ran
        /// InitializeCache or set TabTruncation determines what all instances return.
        /// </summary>
        private static TabTruncationEnum m_eTabTruncation;

        /// <summary>
        /// The event is raised with no arguments, so handlers read the new mode from TabTruncation.
        /// By the time they run, the cache and the store already hold the new value.
        /// </summary>
        public event Handler OnTabTruncationChanged;

        /// <summary>
        /// Explicit initialization of the preferences cache
        /// </summary>
        protected override void InitializeCache()
        {
            // The base initialization runs first, and then the tab truncation value is loaded from
            // the store into the static cache.
            base.InitializeCache();
            // The stored number is cast straight to TabTruncationEnum. This cache is the only
            // place the getter below reads from.
            m_eTabTruncation = (TabTruncationEnum)Get(KEY_TAB_TRUNCATION, 0);
        }
        
        public TabTruncationEnum TabTruncation_Default { get { return DEFAULT_TAB_TRUNCATION; } }
        /// <summary>
        /// Controls how tab titles are truncated.
        /// </summary>
        public TabTruncationEnum TabTruncation
        {
            get
            {
                // Returns the cached field without calling Get, so a value written to the store by
                // other means is not seen until InitializeCache runs again.
                return m_eTabTruncation;
            }
            set
            {
                // The cache is updated before persisting and before notifying, so handlers that
                // read TabTruncation see the new mode.
                m_eTabTruncation = value;
                Set(KEY_TAB_TRUNCATION, (int)value);
                // The event fires on every assignment, including one that repeats the current
                // value. It is skipped only when no handler is subscribed.
                if (OnTabTruncationChanged != null)
                {
                    OnTabTruncationChanged();
                }
            }
        }

        #endregion

        #region Markup Translation Defaults

        private const string KEY_MARKUP_TRANSLATION_FROM_LANGUAGE = "Markup.TranslationFrom";
        public string TranslationFromLanguage_Default { get { return DEFAULT_MARKUP_TRANSLATION_FROM_LANGUAGE; } }
        public string TranslationFromLanguage
        {
            // Like the other settings, the value is read from the store on each access. The
            // default is the user's language code captured at type initialization.
            get { return this.Get(KEY_MARKUP_TRANSLATION_FROM_LANGUAGE, DEFAULT_MARKUP_TRANSLATION_FROM_LANGUAGE); }
            set { this.Set(KEY_MARKUP_TRANSLATION_FROM_LANGUAGE, value); }
        }

        private const string KEY_MARKUP_TRANSLATION_TO_LANGUAGE = "Markup.TranslationTo";
        public string TranslationToLanguage_Default { get { return DEFAULT_MARKUP_TRANSLATION_TO_LANGUAGE; } }
        public string TranslationToLanguage
        {
            // Defaults to "en". A stored value is returned as saved, without any lowercasing or
            // other normalization.
            get { return this.Get(KEY_MARKUP_TRANSLATION_TO_LANGUAGE, DEFAULT_MARKUP_TRANSLATION_TO_LANGUAGE); }
            set { this.Set(KEY_MARKUP_TRANSLATION_TO_LANGUAGE, value); }
        }

        private const string KEY_MARKUP_TRANSLATION_AUTO = "Markup.TranslationAuto";
        private const bool DEFAULT_MARKUP_TRANSLATION_AUTO = false;
        public bool TranslationAuto_Default => DEFAULT_MARKUP_TRANSLATION_AUTO;
        /// <summary>
        /// Automatic translation is off by default and is stored as a boolean under
        /// Markup.TranslationAuto.
        /// </summary>
        public bool TranslationAuto
        {
            get { return this.Get(KEY_MARKUP_TRANSLATION_AUTO, DEFAULT_MARKUP_TRANSLATION_AUTO); }
            set { this.Set(KEY_MARKUP_TRANSLATION_AUTO, value); }
        }

        #endregion
    }
}
