/*
 * Builds the titles for a Studio project file document. GetFileName picks the base name from the
 * document state and caches it: the remote file name for a project copy, the project file label
 * for a revision copy, and the local file name otherwise. Each builder then appends the secured
 * marker, which is fixed at construction for MIP documents and empty for others. The display title
 * also gets a dirty asterisk, and every form gets a localized bracketed project-copy suffix when
 * IsProjectCopy is true.
 */
using System.Text;
using DradeZa;
using Mirilix.Core.Localization;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using System.IO;
using Mirilix.Windows.DocComponents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.DocComponents
{
    class StudioProjectFileTitleBuilder : ITitleBuilder, ITitleBuilderDocComponent
    {
        private readonly Document TargetObject;
        private string m_sFileName;
        /// <summary>
        /// Worked out once in the constructor: the translated secured text for MIP documents, the
        /// empty string for others. A later change to IsMipDocument is not picked up.
        /// </summary>
        private readonly string _mipSecuredExtension;

        public StudioProjectFileTitleBuilder(Document target)
        {
            m_sFileName = null;
            TargetObject = target;
            _mipSecuredExtension = target.IsMipDocument ? CoreLoc.Translated.StrAppendCapitalSecuredInBrackets : string.Empty;
        }

        private string GetFileName(DMSStudioProjectDocument dmsDoc)
        {
            // The name is chosen only on the first call. If DocumentState changes afterwards, the
            // titles keep the name from the first call.
            if (m_sFileName == null)
            {
                switch (dmsDoc.DocumentState)
                {
                    case DMSStudioProjectDocument.DocType.ProjectCopy:
                        m_sFileName = Path.GetFileName(dmsDoc.RemoteFileName);
                        break;
                    case DMSStudioProjectDocument.DocType.RevisionCopy:
                        m_sFileName = dmsDoc.ProjectFile.Label;
                        break;
                    default:
                        m_sFileName = Path.GetFileName(dmsDoc.LocalFileName);
                        break;
                }
            }

            return m_sFileName;
        }

        public string BuildShortFileName()
        {
            DMSStudioProjectDocument dmsDoc = TargetObject.DMSDocument as DMSStudioProjectDocument;

            // Path.GetFileName matters mainly for the revision-copy label, the only case
            // GetFileName returns without stripping a directory itself.
            StringBuilder sb = new StringBuilder(Path.GetFileName(GetFileName(dmsDoc)));
            sb.Append(_mipSecuredExtension);

            if (dmsDoc?.IsProjectCopy == true)
            {
                sb.Append(" ");
                sb.Append("[");
                sb.Append(CoreLoc.Translated.StrProjectCopy);
                sb.Append("]");
            }

            return sb.ToString();
        }

        public string BuildShortFileNameWithoutExtension()
        { 
            DMSStudioProjectDocument dmsDoc = TargetObject.DMSDocument as DMSStudioProjectDocument;

            StringBuilder sb = new StringBuilder(Path.GetFileNameWithoutExtension(GetFileName(dmsDoc)));
            sb.Append(_mipSecuredExtension);

            if (dmsDoc?.IsProjectCopy == true)
            {
                sb.Append(" ");
                sb.Append("[");
                sb.Append(CoreLoc.Translated.StrProjectCopy);
                sb.Append("]");
            }

            return sb.ToString();
        }

        public string BuildDocumentDisplayTitle(bool pDirty)
        {
            DMSStudioProjectDocument dmsDoc = TargetObject.DMSDocument as DMSStudioProjectDocument;

            StringBuilder sb = new StringBuilder(Path.GetFileNameWithoutExtension(GetFileName(dmsDoc)));
            sb.Append(_mipSecuredExtension);

            // The order is name, secured marker, asterisk, then suffix. Example: "Plan.pdf", not
            // MIP, dirty, project copy gives "Plan*" followed by " [", the translated project-copy
            // text and "]".
            if (pDirty)
            {
                sb.Append("*");
            }

            if (dmsDoc?.IsProjectCopy == true)
            {
                sb.Append(" ");
                sb.Append("[");
                sb.Append(CoreLoc.Translated.StrProjectCopy);
                sb.Append("]");
            }

            return sb.ToString();
        }

        public string BuildFullyQualifiedFriendlyTitle()
        {
            DMSStudioProjectDocument dmsDoc = TargetObject.DMSDocument as DMSStudioProjectDocument;

            // The full title uses the cached name with no Path stripping, so the extension is
            // kept.
            StringBuilder sb = new StringBuilder(GetFileName(dmsDoc));
            sb.Append(_mipSecuredExtension);

            if (dmsDoc?.IsProjectCopy == true)
            {
                sb.Append(" ");
                sb.Append("[");
                sb.Append(CoreLoc.Translated.StrProjectCopy);
                sb.Append("]");
            }

            return sb.ToString();
        }

        public string BuildUniqueDocumentIdentifier()
        {
            // The identifier changes with IsProjectCopy and the secured marker, but not with the
            // dirty flag.
            return BuildFullyQualifiedFriendlyTitle();
        }
    }
}
