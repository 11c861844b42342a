/*
 * Opens the project copy of one project file by running an OpenProjectCopyModel inside a modal
 * progress dialog, and holds a marshalling service that callers may inject once before it is first
 * read.
 */
using System;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class OpenProjectCopyFileAgentService : IOpenProjectCopyFileAgentService
    {
        private readonly ProjectContext mProjectContext;
        private readonly ProjectFile mProjectFile;

        private IOpenProjectCopyFileMarshallingService mMarshal;

        public OpenProjectCopyFileAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
        }

        /// <summary>
        /// Set-once: the getter stores a default on first read, and the setter throws for null or
        /// once any value exists, that default included, so injection must happen before the first
        /// read.
        /// </summary>
        public IOpenProjectCopyFileMarshallingService Marshal
        {
            get
            {
                if (mMarshal == null)
                {   //  Default
                    mMarshal = new OpenProjectCopyFileMarshallingService();
                }

                return mMarshal;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (mMarshal != null)
                {   //  Cannot override existing
                    throw new InvalidOperationException();
                }

                mMarshal = value;
            }
        }

        public void PerformOpenProjectCopy()
        {
            var model = new OpenProjectCopyModel(mProjectContext, mProjectFile);
            // The dialog is owned by Revu.Application and uses the configured show delay; the
            // using block disposes the view once ShowDialog returns.
            using (var taskView = new ProgressTaskView(model))
            {
                taskView.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
            }
        }
    }
}
