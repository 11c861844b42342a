/*
 * Wraps one markup-apply mode so it can be shown in a selection list under a localized name; the
 * settings view model matches items back to stored settings by comparing Mode.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    public class MarkupApplyToItem
    {
        #region Properties

        /// <summary>
        /// Any mode outside the five known values shows the undefined string.
        /// </summary>
        public string DisplayName
        {
            get
            {
                switch (Mode)
                {
                    case MarkupApplyEnu.NewCopyDocA:
                        return CoreLoc.Translated.StrNewCopyCurrentPage;
                    case MarkupApplyEnu.NewCopyDocB:
                        return CoreLoc.Translated.StrNewCopyRevisedPage;
                    case MarkupApplyEnu.DocAandB:
                        return CoreLoc.Translated.StrCurrentAndRevisedPages;
                    case MarkupApplyEnu.DocA:
                        return CoreLoc.Translated.StrCurrentPageOnly;
                    case MarkupApplyEnu.DocB:
                        return CoreLoc.Translated.StrRevisedPageOnly;
                    default:
                        return CoreLoc.Translated.StrUndefined;
                }
            }
        }

        public MarkupApplyEnu Mode { get; }

        #endregion

        public MarkupApplyToItem(MarkupApplyEnu pMode)
        {
            Mode = pMode;
        }

        /// <summary>
        /// Returns DisplayName, so controls that show items through ToString display the localized
        /// name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
