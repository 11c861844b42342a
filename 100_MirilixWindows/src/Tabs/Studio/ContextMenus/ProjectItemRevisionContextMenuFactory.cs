/*
 * Assembles the context menu for a project file revision. GetContextMenu adds the history entry
 * through the builder and then returns the builder's finished items. The builder is created lazily
 * as a ProjectItemRevisionContextMenuBuilder, but a different one can be injected through the
 * Builder setter beforehand. The setter accepts only a non-null value and only while no builder
 * exists, so an injection after Builder has been read once, or after GetContextMenu has run,
 * throws InvalidOperationException.
 */
using Mirilix.Windows.UI.WinForms.Controls;
using System;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    public class ProjectItemRevisionContextMenuFactory
    {
        private readonly IProjectFileNode _projectFile;
        private IProjectItemRevisionContextMenuBuilder m_oBuilder;

        public ProjectItemRevisionContextMenuFactory(IProjectFileNode pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectItemRevisionContextMenuBuilder Builder
        {
            get
            {
                if (m_oBuilder == null)
                {
                    m_oBuilder = new ProjectItemRevisionContextMenuBuilder();
                }
                return m_oBuilder;
            }
            set
            {
                if (null == value)
                {
                    throw new InvalidOperationException();
                }
                if (null != m_oBuilder)
                {
                    throw new InvalidOperationException();
                }
                m_oBuilder = value;
            }
        }

        public ToolStripItem[] GetContextMenu()
        {
            ShowHistory();
            return Builder.GetContextMenu();
        }

        private void ShowHistory()
        {
            // When clicked, the handler casts the file's view model to StudioProjectViewModel and
            // starts the revision history dialog command only if CanExecute allows it for this
            // file. ExecuteAsync is started without awaiting, so the handler returns at once. The
            // Enabled state comes from the feature check done when the menu is built, not when the
            // item is clicked.
            Builder.ShowHistory((a, b) =>
            {
                var viewModel = _projectFile.ViewModel as StudioProjectViewModel;
                if (viewModel.PresentFileRevisionHistoryDialogCommand.CanExecute(_projectFile))
                {
                    viewModel.PresentFileRevisionHistoryDialogCommand.ExecuteAsync(_projectFile);
                }
            }).Enabled = StudioManager.Instance.IsFeatureSupported(Feature.DMSRevokeCheckOut);
        }
    }
}
