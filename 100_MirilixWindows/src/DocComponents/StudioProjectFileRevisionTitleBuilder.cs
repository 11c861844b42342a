/*
 * Builds the tab and window titles for a revision of a Studio project file. Every form ends in "
 * [n]", where n is the project document's Revision. GetFileName supplies the base name: a project
 * document's file label, cached on first use, or otherwise the uncached remote file path. The
 * short forms pass that name through Path helpers, while the fully qualified form uses it
 * unchanged. The unique identifier is the fully qualified title.
 */
using System.Text;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.DMS;
using System.IO;
using Mirilix.Windows.DocComponents;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.DocComponents
{
    class StudioProjectFileRevisionTitleBuilder : ITitleBuilder, ITitleBuilderDocComponent
    {
        /// <summary>
        /// Filled once from the project file's label and never refreshed, so a later change to the
        /// label does not reach any title.
        /// </summary>
        private string m_sFileName;
        private readonly Document TargetObject;

        public StudioProjectFileRevisionTitleBuilder(Document target)
        {
            TargetObject = target;
        }

        private string GetFileName(ADMSDocument dmsDoc)
        {
            if (dmsDoc is DMSStudioProjectDocument projectDoc)
            {
                if (m_sFileName == null)
                {
                    m_sFileName = projectDoc.ProjectFile.Label;
                }
                return m_sFileName;
            }

            // For other DMS document types the remote path is returned on every call and is never
            // stored in the cache.
            return dmsDoc.RemoteFilePath;
        }

        public string BuildShortFileName()
        {
            // Example: label "Plan.pdf" with Revision 3 gives "Plan.pdf [3]".
            StringBuilder sb = new StringBuilder(Path.GetFileName(GetFileName(TargetObject.DMSDocument as ADMSDocument)));
            int i = (TargetObject.DMSDocument as DMSStudioProjectDocument).Revision;

            sb.Append(" ");
            sb.Append("[");
            sb.Append(i.ToString());
            sb.Append("]");

            return sb.ToString();
        }

        public string BuildShortFileNameWithoutExtension()
        {
            StringBuilder sb = new StringBuilder(Path.GetFileNameWithoutExtension(GetFileName(TargetObject.DMSDocument as ADMSDocument)));
            int i = (TargetObject.DMSDocument as DMSStudioProjectDocument).Revision;

            sb.Append(" ");
            sb.Append("[");
            sb.Append(i.ToString());
            sb.Append("]");

            return sb.ToString();
        }

        public string BuildDocumentDisplayTitle(bool pDirty)
        {
            StringBuilder sb = new StringBuilder(Path.GetFileNameWithoutExtension(GetFileName(TargetObject.DMSDocument as ADMSDocument)));
            int i = (TargetObject.DMSDocument as DMSStudioProjectDocument).Revision;
            // The dirty marker goes right after the name and before the revision, for example
            // "Plan* [3]".
            if (pDirty)
            {
                sb.Append("*");
            }

            sb.Append(" ");
            sb.Append("[");
            sb.Append(i.ToString());
            sb.Append("]");

            return sb.ToString();
        }

        public string BuildFullyQualifiedFriendlyTitle()
        {
            StringBuilder sb = new StringBuilder(GetFileName(TargetObject.DMSDocument as ADMSDocument));
            int i = (TargetObject.DMSDocument as DMSStudioProjectDocument).Revision;

            sb.Append(" ");
            sb.Append("[");
            sb.Append(i.ToString());
            sb.Append("]");

            return sb.ToString();
        }

        public string BuildUniqueDocumentIdentifier()
        {
            // Two documents with the same name and revision produce the same identifier, because
            // the identifier holds nothing beyond those two values.
            return BuildFullyQualifiedFriendlyTitle();
        }
    }
}
