using System;
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Dialogs
        public string StrSomeFilesCouldNotBeAddedSelectSkipContinueTheBatch => Resources.StrSomeFilesCouldNotBeAddedSelectSkipContinueTheBatch;
        public string StrSortByColon => Resources.StrSortByColon;
        public string StrSortOrderColon => Resources.StrSortOrderColon;
        public string StrSortTaggedPagesBySheetNumber => Resources.StrSortTaggedPagesBySheetNumber;
        public string StrSorting => Resources.StrSorting;
        public string StrSpellCheckColorColon => Resources.StrSpellCheckColorColon;
        public string StrSplitDocument => Resources.StrSplitDocument;
        public string StrSplitDocumentByBookmarks => Resources.StrSplitDocumentByBookmarks;
        public string StrSplitDocumentByFileSize => Resources.StrSplitDocumentByFileSize;
        public string StrSplitDocumentByPageCount => Resources.StrSplitDocumentByPageCount;
        public string StrSplitDocumentComplete => Resources.StrSplitDocumentComplete;
        public string StrStack => Resources.StrStack;
        public string StrStackMultiPageDocuments => Resources.StrStackMultiPageDocuments;
        public string StrStackRevisionsByColon => Resources.StrStackRevisionsByColon;
        public string StrStampPreviousRevisionsAsSuperseded => Resources.StrStampPreviousRevisionsAsSuperseded;
        public string StrStampPreviousSupercededQuestion => Resources.StrStampPreviousSupercededQuestion;
        public string StrStampProperties => Resources.StrStampProperties;
        public string StrStampsColon => Resources.StrStampsColon;
        public string StrStart => Resources.StrStart;
        public string StrStudioSignIn => Resources.StrStudioSignIn;
        public string StrSummaryOptions => Resources.StrSummaryOptions;
        public string StrSuperseded => Resources.StrSuperseded;
        public string StrSupportColon => Resources.StrSupportColon;
        public string ErrStrPleaseChooseSubmitFormOptions => Resources.ErrStrPleaseChooseSubmitFormOptions;
        public string StrBrowserRuntime => Resources.StrBrowserRuntime;
        public string StrFeatureDarkMode => Resources.StrFeatureDarkMode;
        public string StrIgnoreDefaultStylesForFieldsCreatedByJavascript => Resources.StrIgnoreDefaultStylesForFieldsCreatedByJavascript;
        public string StrJSAlwaysImportResponses => Resources.StrJSAlwaysImportResponses;
        public string StrJSAlwaysSaveResponses => Resources.StrJSAlwaysSaveResponses;
        public string StrPageSetOpenAdjective => Resources.StrPageSetOpenAdjective;
        public string StrSyncLanguageWithMirilixID => Resources.StrSyncLanguageWithMirilixID;
        public string StrSubmitFormOptions => Resources.StrSubmitFormOptions;
        public string StrAutoDefault => Resources.StrAutoDefault;
        public string StrEvergreenVersion => Resources.StrEvergreenVersion;
        public string StrFixedVersion => Resources.StrFixedVersion;
        #endregion Dialogs
    }
}
