/*
 * Runs a project sync in a modal progress dialog and prompts to save open project copies, both for
 * one project context. PerformSync builds a SyncModel from the context and shows it owned by the
 * application window, disposing the dialog after it closes. PromptToSave and
 * ThrowIfPromptToSaveCanceled both go through the same prompt agent, so the cancel check asks the
 * agent that showed the prompt.
 */
using System.Linq;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Workflows.Services;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class SyncWorkflowService : ISyncWorkflowService
    {
        private readonly IProjectContext _projectContext;
        private IProjectDialogPromptService _projectDialogPromptService;

        public SyncWorkflowService(IProjectContext pProjectContext)
        {
            _projectContext = pProjectContext;
        }

        /// <summary>
        /// Created lazily from the project context on first read, then the same instance is
        /// returned on every later read.
        /// </summary>
        public IProjectDialogPromptService ProjectDialogPromptAgent {
            get {
                if (_projectDialogPromptService == null) {
                    _projectDialogPromptService = new ProjectDialogPromptService(_projectContext);
                }

                return _projectDialogPromptService;
            }
            // Injection works only once and only before any read: a null value, or an agent
            // already set or already created by the getter, throws InvalidOperationException.
            set {
                if (value == null) {
                    throw new System.InvalidOperationException();
                }
                if (_projectDialogPromptService != null) {
                    throw new System.InvalidOperationException();
                }
                _projectDialogPromptService = value;
            }
        }

        public void PerformSync() {
            var lUpdateModel = new SyncModel(_projectContext);
            using (var lTaskView = new DualProgressTaskView(lUpdateModel))
            {
                lTaskView.ShowDialog(Revu.Application);
            }
        }

        public void PromptToSave() {
            var lOpenDocuments = Core.Documents;
            var lDMSOpenDocuments = lOpenDocuments.Where(a => (a.DMSDocument != null));
            var lDMSStudioDocuments = lDMSOpenDocuments.Where(a => a.DMSDocument is DMSStudioProjectDocument);
            var lDMSStudioProjectDocuments = lDMSStudioDocuments.Select(a => a.DMSDocument as DMSStudioProjectDocument);
            // Keeps only DMS Studio project documents marked as project copies; ToList runs the
            // query once, and the list handed to the agent may be empty.
            var lDirtyOpenProjectFiles = lDMSStudioProjectDocuments.Where(a => a.IsProjectCopy).Select(a => a.ProjectFile).ToList();
            ProjectDialogPromptAgent.PromptToSave(lDirtyOpenProjectFiles);
        }

        public void ThrowIfPromptToSaveCanceled() {
            ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }
    }
}
