using System.IO;

namespace DradeZa.Dependencies.DocComponents
{
    ///<summary />
    public class DefaultDocumentTitleBuilder : ITitleBuilder
    {
        private readonly Document TargetObject;
        ///<summary />
        public DefaultDocumentTitleBuilder(Document target)
        {
            TargetObject = target;
        }

        /// <summary>
        ///   Build the short file name portrayed in File Explorer
        /// </summary>
        /// <returns>short file name as a string</returns>
        public string BuildShortFileName()
        {
            // All names below derive from FileName, so a full path or bare name both yield just
            // the last segment.
            return Path.GetFileName(TargetObject.FileName);
        }
        /// <summary>
        ///   Build the short file name without extension portrayed in File Explorer
        /// </summary>
        /// <returns>short file name without extension as a string</returns>
        public string BuildShortFileNameWithoutExtension()
        {
            return Path.GetFileNameWithoutExtension(TargetObject.FileName);
        }
        /// <summary>
        ///   Build the document display title.  Generally, this is the file name.
        /// </summary>
        /// <param name="pDirty">True to mark the display with an * to indicate unsaved changes.</param>
        /// <returns>document title string</returns>
        public string BuildDocumentDisplayTitle(bool pDirty)
        {
            // A dirty document gets a trailing star, e.g. "C:\\x\\Plan.pdf" shows as "Plan*".
            string rm = Path.GetFileNameWithoutExtension(TargetObject.FileName);
            if (pDirty)
                rm += "*";
            return rm;
        }

        /// <summary>
        ///   Build the fully qualified title that is usually presented as a tool tip
        /// </summary>
        /// <returns>The fully qualified title</returns>
        public string BuildFullyQualifiedFriendlyTitle()
        {
            return TargetObject.FileName;
        }

        /// <summary>
        ///   Builds the a document identifier that is unique to an opoen document session that is
        ///   independent of the documents file name.
        /// </summary>
        /// <returns>document identifier</returns>
        public string BuildUniqueDocumentIdentifier()
        {
            return TargetObject.FileName;
        }
    }
}
