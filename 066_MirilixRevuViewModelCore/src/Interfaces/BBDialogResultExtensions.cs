/*
 * Turns a dialog result into its localized button caption by returning a CoreLoc.Translated
 * property for each of the nine handled results. The property is read on every call, so the
 * caption is whatever that property returns at the time of the call.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public static class BBDialogResultExtensions
    {
        public static string ToLocalizedString(this BBDialogResult pResult)
        {
            switch (pResult)
            {
                case BBDialogResult.OK:
                    return CoreLoc.Translated.StrOK1;
                case BBDialogResult.Cancel:
                    return CoreLoc.Translated.StrCancel;
                case BBDialogResult.Yes:
                    return CoreLoc.Translated.StrYes;
                case BBDialogResult.No:
                    return CoreLoc.Translated.StrNo;
                case BBDialogResult.Retry:
                    return CoreLoc.Translated.StrRetry;
                case BBDialogResult.Ignore:
                    return CoreLoc.Translated.StrIgnore;
                case BBDialogResult.Abort:
                    return CoreLoc.Translated.MsgBtnAbort;
                case BBDialogResult.Accept:
                    return CoreLoc.Translated.StrAccept;
                case BBDialogResult.None:
                    return CoreLoc.Translated.StrNone8;
                default:
                    // Any other value, such as an integer cast to BBDialogResult, throws; the
                    // exception message is only the parameter name.
                    throw new ArgumentException(nameof(pResult));
            }
        }
    }
}
