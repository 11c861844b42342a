/*
 * Maps each Windows Forms DialogResult value onto the BBDialogResult member of the same name, so
 * dialog outcomes can be passed on as that type.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Core.Utilities.Extensions
{
    /// <summary>
    /// Extension methods for converting .Net Dialog results to Revu dialog results
    /// </summary>
    public static class DialogResultExtensions
    {
        public static BBDialogResult ToBB(this DialogResult pResult)
        {
            switch (pResult)
            {
                case DialogResult.None: return BBDialogResult.None;
                case DialogResult.OK: return BBDialogResult.OK;
                case DialogResult.Cancel: return BBDialogResult.Cancel;
                case DialogResult.Abort: return BBDialogResult.Abort;
                case DialogResult.Retry: return BBDialogResult.Retry;
                case DialogResult.Ignore: return BBDialogResult.Ignore;
                case DialogResult.Yes: return BBDialogResult.Yes;
                case DialogResult.No: return BBDialogResult.No;
                // Values outside the eight listed, such as an integer cast to DialogResult, throw
                // ArgumentException with the parameter name as its message.
                default: throw new ArgumentException("pResult");
            }
        }
    }
}
