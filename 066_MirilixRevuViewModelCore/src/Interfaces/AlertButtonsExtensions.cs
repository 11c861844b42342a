using System;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The dialog results of an alert's buttons, in the order the buttons are shown.
    /// </summary>
    public static class AlertButtonsExtensions
    {
        public static BBDialogResult[] ToDialogResults(this AlertButtons pButtons)
        {
            switch (pButtons)
            {
                case AlertButtons.Ok:
                    return new[] { BBDialogResult.OK };
                case AlertButtons.OkCancel:
                    return new[] { BBDialogResult.OK, BBDialogResult.Cancel };
                case AlertButtons.YesNo:
                    return new[] { BBDialogResult.Yes, BBDialogResult.No };
                case AlertButtons.YesNoCancel:
                    return new[] { BBDialogResult.Yes, BBDialogResult.No, BBDialogResult.Cancel };
                default:
                    throw new ArgumentOutOfRangeException(nameof(pButtons), pButtons, null);
            }
        }
    }
}
