/*
 * Maps Windows Forms dialog results one-to-one onto the program's own BBDialogResult values of the
 * same names.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Windows.Utilities.Extensions
{
    public static class DialogResultExtensions
    {
        public static BBDialogResult ToBB(this DialogResult pResult)
        {
            switch(pResult)
            {
                case DialogResult.None:
                    return BBDialogResult.None;
                case DialogResult.OK:
                    return BBDialogResult.OK;
                case DialogResult.Cancel:
                    return BBDialogResult.Cancel;
                case DialogResult.Abort:
                    return BBDialogResult.Abort;
                case DialogResult.Retry:
                    return BBDialogResult.Retry;
                case DialogResult.Ignore:
                    return BBDialogResult.Ignore;
                case DialogResult.Yes:
                    return BBDialogResult.Yes;
                case DialogResult.No:
                    return BBDialogResult.No;
            }
            // Any value without a matching case, such as an integer cast to DialogResult, throws
            // an ArgumentException whose message is just the parameter name.
            throw new ArgumentException(nameof(pResult));
        }
    }
}
