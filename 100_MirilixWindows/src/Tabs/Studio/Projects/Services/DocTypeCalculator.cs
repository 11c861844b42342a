/*
 * Chooses which kind of DMS document a project file opens as, from its conflict flag, its server
 * check-out status and its rogue-edit flag.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;
    public class DocTypeCalculator : IDocTypeCalculator
    {
        public DMSStudioProjectDocument.DocType GetDocTypeFor(IProjectFileNode pProjectFile)
        {
            // A conflict wins over every status, so a conflicted file that is checked out to me
            // still opens as a conflicted edit.
            if (pProjectFile.IsInConflict)
            {
                return DMSStudioProjectDocument.DocType.ConflictedEdit;
            }

            switch (pProjectFile.ProjectFile.Info.Status)
            {
                case ProjectFileState.Available:
                    {
                        if (pProjectFile.IsRogueEdit)
                        {
                            return DMSStudioProjectDocument.DocType.RogueEdit;
                        }
                        else
                        {
                            return DMSStudioProjectDocument.DocType.OriginalCopy;
                        }
                    }
                // Files checked out by someone else, online or offline, open as the original copy,
                // the same as an available file without rogue edits.
                case ProjectFileState.CheckedOut:
                case ProjectFileState.CheckedOutByOfflineUser:
                    {
                        return DMSStudioProjectDocument.DocType.OriginalCopy;
                    }
                case ProjectFileState.CheckedOutByMe:
                    {
                        return DMSStudioProjectDocument.DocType.WorkingCopy;
                    }
                // Any other status throws InvalidOperationException instead of falling back to a
                // type.
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
