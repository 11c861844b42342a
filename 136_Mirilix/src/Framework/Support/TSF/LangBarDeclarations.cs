/*
 * Holds constants for the Text Services Framework language bar: the item description length limit
 * and the floating bar's window title, plus two values marked obsolete.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;

    public static class LangBarDeclarations
    {
        #region Constants
        public const Int32 TF_LBI_DESC_MAXLEN = 32;
        public static readonly String TF_FLOATINGLANGBAR_WNDTITLE = "TF_FloatingLangBar_WndTitle";
        [Obsolete("Not used.")]
        public static readonly Int32 TF_LBI_BMPF_VERTICAL = 1;
        [Obsolete("Not used.")]
        public static readonly Int32 TF_INVALIDMENUITEM = -1;
        #endregion
    }
}
