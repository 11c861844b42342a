/*
 * Maps each dialog result value to its localized caption taken from CoreLoc.Translated, so a
 * result can be shown as text in the current UI language.
 */
using System;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Plugins.UI
{
    public static class BBDialogResultExtensions
    {
        /// <summary>
        /// Returns a localized string for the current dialog result.
        /// </summary>
        public static string ToLocalizedString(this BBDialogResult pResult)
        {
            // Any value outside the eight listed cases, such as an integer cast to the enum,
            // reaches default and throws ArgumentException rather than returning null.
            switch(pResult)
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
                // None has its own caption, so it never falls through to the exception.
                case BBDialogResult.None:
                    return CoreLoc.Translated.StrNone8;
                default:
                    throw new ArgumentException("pResult");
            }
        }
    }
}
