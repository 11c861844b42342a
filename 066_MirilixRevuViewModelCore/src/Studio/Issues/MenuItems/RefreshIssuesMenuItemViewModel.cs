/*
 * Menu item for refreshing issues whose command is supplied from outside instead of being
 * implemented here; both the activity and the command are required and null is rejected.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems
{
    public class RefreshIssuesMenuItemViewModel : AMenuItemViewModel
    {
        public RefreshIssuesMenuItemViewModel(
            IIssuesActivityViewModel activity,
            IBBCommand command)
        {
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            Command = command ?? throw new ArgumentNullException(nameof(command));
        }

        public override string Text => CoreLoc.Translated.StrFeatureRefresh;

        public override string Icon => "Resources/Studio/refresh<theme>.svg";

        public override string ToolTip => CoreLoc.Translated.StrFeatureRefresh;

        /// <summary>
        /// True, so the item stays in a visibility-filtered menu even while its command cannot
        /// execute.
        /// </summary>
        public override bool IsVisibleWhenDisabled
        {
            get { return true; }
        }

        public override IBBCommand Command { get; }

        /// <summary>
        /// Stored only for consumers of this item; nothing in this class reads it.
        /// </summary>
        public IIssuesActivityViewModel Activity { get; }
    }
}
