/*
 * Config element tagged with the XFA name "version" through DOMXFAName, whose content is typed by
 * VersionContent through DOMConfigContentEnum.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    [DOMXFAName(_XFAName)]
    internal class Version : DOMConfigContentEnum<VersionContent>
    {
        #region XFA Name
        private const string _XFAName = "version";
        #endregion
    }
}
