/*
 * Builds every title string from the target document's FileName. The display title drops the
 * extension and appends "*" when dirty, so "C:\a\plan.pdf" with pDirty true gives "plan*". The
 * friendly title and the unique identifier both return FileName unchanged, so two documents with
 * equal FileName get the same identifier.
 */
using System.IO;

namespace DradeZa.DocComponents
{
    public class StandardPDFDocumentTitleBuilder : ATitleBuilderDocComponent
    {        
        public StandardPDFDocumentTitleBuilder(Document target) : base(target)
        {
            
        }

        public override string BuildShortFileName()
        {
            return Path.GetFileName(m_oTargetDoc.FileName);
        }

        public override string BuildShortFileNameWithoutExtension()
        {
            return Path.GetFileNameWithoutExtension(m_oTargetDoc.FileName);
        }

        public override string BuildDocumentDisplayTitle(bool pDirty)
        {
            string lDisplayName = Path.GetFileNameWithoutExtension(m_oTargetDoc.FileName);
            if (pDirty)
            {
                lDisplayName += "*";
            }
            return lDisplayName;
        }

        public override string BuildFullyQualifiedFriendlyTitle()
        {
            return m_oTargetDoc.FileName;
        }

        public override string BuildUniqueDocumentIdentifier()
        {
            return m_oTargetDoc.FileName;
        }
    }
}
