using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Studio
        public string StrFilesHaveBeenModifiedQuestion => Resources.StrFilesHaveBeenModifiedQuestion;
        public string StrShare => Resources.StrShare;
        public string StrStudioUpgradeRequired => Resources.StrStudioUpgradeRequired;
        #endregion Studio
    }
}
