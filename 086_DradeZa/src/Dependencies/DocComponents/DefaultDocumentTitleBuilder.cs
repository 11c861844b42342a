/*
 * Builds the display strings for a document from its FileName and appends a localized secured
 * marker when the document is a MIP document. The marker is chosen once in the constructor, so a
 * later change to IsMipDocument is not reflected.
 */
using System.IO;
using Mirilix.Core.Localization;

namespace DradeZa.Dependencies.DocComponents
{
    // ReSharper disable once InconsistentNaming
    public class DefaultDocumentTitleBuilder : ITitleBuilder
    {
        private readonly Document TargetObject;
        private readonly string _mipSecuredExtension;

        /// <summary>
        /// A null target throws here, when IsMipDocument is read.
        /// </summary>
        public DefaultDocumentTitleBuilder(Document target)
        {
            TargetObject = target;
            _mipSecuredExtension = target.IsMipDocument ? CoreLoc.Translated.StrAppendCapitalSecuredInBrackets : string.Empty;
        }

        public string BuildShortFileName()
        {
            return Path.GetFileName(TargetObject.FileName) + _mipSecuredExtension;
        }

        public string BuildShortFileNameWithoutExtension()
        {
            return Path.GetFileNameWithoutExtension(TargetObject.FileName) + _mipSecuredExtension;
        }

        public string BuildDocumentDisplayTitle(bool pDirty)
        {
            // The marker goes before the asterisk. For example, a changed secured file report.pdf
            // gives "report", then the marker, then "*".
            string strDisplayTitle = Path.GetFileNameWithoutExtension(TargetObject.FileName) + _mipSecuredExtension;

            // Append an asterisk sign to the document display title if the document is changed
            if (pDirty)
                strDisplayTitle += "*";

            return strDisplayTitle;
        }

        public string BuildFullyQualifiedFriendlyTitle()
        {
            return TargetObject.FileName + _mipSecuredExtension;
        }

        /// <summary>
        /// Returns the same text as the friendly title, so this identifier is only as unique as
        /// FileName.
        /// </summary>
        public string BuildUniqueDocumentIdentifier()
        {
            return TargetObject.FileName + _mipSecuredExtension;
        }
    }
}
