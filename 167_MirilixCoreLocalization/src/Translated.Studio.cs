using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Studio
        public string StrFilesHaveBeenModifiedQuestion => Resources.StrFilesHaveBeenModifiedQuestion;
        public string StrShare => Resources.StrShare;
        public string StrStudioUpgradeRequired => Resources.StrStudioUpgradeRequired;
        public string StrNevermind => Resources.StrNevermind;
        public string StrOpenAnyway => Resources.StrOpenAnyway;
        public string StrDownloadAnyway => Resources.StrDownloadAnyway;
        public string StrWarningThisFileMayBeUnsafe => Resources.StrWarningThisFileMayBeUnsafe;
        public string StrWarningFilesMayBeUnsafe => Resources.StrWarningFilesMayBeUnsafe;
        public string StrFileMayBeUnsafeWarningMessage => Resources.StrFileMayBeUnsafeWarningMessage;
        public string StrFolderMayBeUnsafeWarningMessage => Resources.StrFolderMayBeUnsafeWarningMessage;
        public string StrAreYouSureYouWantToOpenIt => Resources.StrAreYouSureYouWantToOpenIt;
        public string StrAreYouSureYouWantToDownloadIt => Resources.StrAreYouSureYouWantToDownloadIt;
        public string StrDownloadedFile => Resources.StrDownloadedFile;
        public string StrAccept => Resources.StrAccept;
        #endregion Studio
    }
}
