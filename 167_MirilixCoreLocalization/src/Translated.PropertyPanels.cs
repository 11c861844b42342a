using System;
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region PropertyPanels
        public string StrSquare => Resources.StrSquare;
        public string StrStartColon => Resources.StrStartColon;
        public string StrStyleColon => Resources.StrStyleColon;
        #endregion
    }
}
