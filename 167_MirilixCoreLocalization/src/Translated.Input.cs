using System;
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Input
        public string StrMultiSelectToolSetItemMsg => Resources.StrMultiSelectToolSetItemMsg;
        public string StrSelectHyperlinkInstructions => Resources.StrSelectHyperlinkInstructions;
        #endregion
    }
}
