using System;
using System.Windows.Forms;
using Mirilix.Revu;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// A workflow service that facilitates all the nuances of performing the
    /// "Version History" operation within a project at the product-level.
    /// </summary>
    public class ShowVersionHistoryWorkflowService : IShowVersionHistoryWorkflowService
    {
        #region Properties

        /// <summary>
        /// Gets or sets the project item history repository to use when querying project
        /// file history.
        /// </summary>
        public IProjectFileRevisionRepository ProjectItemHistoryRepository
        {
            // Created on first read from the project context; after that the setter always throws.
            get
            {
                // Lazy initialization
                if (null == mProjFileHistoryRepository)
                {
                    mProjFileHistoryRepository = new ProjectFileRevisionRepository(mProjectContext);
                }
                return mProjFileHistoryRepository;
            }

            // Injection must happen before any read of ProjectItemHistoryRepository, and null is
            // always rejected.
            set
            {
                if (null == value)
                {
                    throw new InvalidOperationException();
                }
                if (null != mProjFileHistoryRepository)
                {
                    throw new InvalidOperationException();
                }

                mProjFileHistoryRepository = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowVersionHistoryWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        /// <param name="pProjectFile">The target project file used by this workflow.</param>
        public ShowVersionHistoryWorkflowService(
            IProjectContext pProjectContext, IProjectFile pProjectFile
            )
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Throws an exception if this workflow is not ready to commence.
        /// </summary>
        public void ThrowIfNotReady()
        {
            // Only refreshes file info; any failure comes from the context call itself.
            mProjectContext.UpdateProjectFileInfo(mProjectFile);
        }

        /// <summary>
        /// Performs the show version history operation.
        /// </summary>
        public void PerformShowVersionHistory()
        {
            // The model is built from the context and file, not from ProjectItemHistoryRepository.
            var model = new ProjectFileRevisionModel(
                mProjectContext, mProjectFile
                );

            using (var historyDialog = new DialogProjectFileRevision(model))
            {
                historyDialog.ShowDialog(Revu.Application);
            }
        }

        #endregion

        #region Delegated Members and Properties

        // Readonly variables
        private readonly IProjectContext mProjectContext;
        private readonly IProjectFile mProjectFile;

        // Instances
        private IProjectFileRevisionRepository mProjFileHistoryRepository;

        #endregion
    }
}
