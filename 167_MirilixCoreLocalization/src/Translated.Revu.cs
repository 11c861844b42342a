using System;
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region Revu
        public string StrProxyAuthenticationRequired => Resources.StrProxyAuthenticationRequired;
        public string StrYourLanguageSettingsHaveChanged => Resources.StrYourLanguageSettingsHaveChanged;
        public string StrSelectRectangleInstructions => Resources.StrSelectRectangleInstructions;
        /// <summary>
        /// A format string: {0} is the host that answered.
        /// </summary>
        public string StrResponseFromX => Resources.StrResponseFromX;
        /// <summary>
        /// A format string: {0} is the file name of the document that submitted the form.
        /// </summary>
        public string StrXHasReceivedAFormsResponseQuestion => Resources.StrXHasReceivedAFormsResponseQuestion;
        public string StrRememberThisAction => Resources.StrRememberThisAction;
        #endregion
    }
}
