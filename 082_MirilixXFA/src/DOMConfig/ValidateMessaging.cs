/*
 * Text-content config element tagged with the XFA name "validateMessaging" through DOMXFAName;
 * everything else comes from DOMConfigContentText.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    [DOMXFAName(_XFAName)]
    internal class ValidateMessaging : DOMConfigContentText
    {
        #region XFA Name
        private const string _XFAName = "validateMessaging";
        #endregion
    }
}
