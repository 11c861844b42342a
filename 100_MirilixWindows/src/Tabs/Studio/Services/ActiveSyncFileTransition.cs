/*
 * Keeps a local project copy in step with the server during a sync. DownloadIfNecessary fetches
 * the project file into the token's temp path, but only when the download specification built from
 * the project context accepts it, and it can relay progress and cancellation to a progress view
 * model. TaskSpecificWork later reads that same temp path, when the token says an update is
 * required, to replace the stored project copy. The file must therefore already be in place before
 * that step runs. The base class runs the work and gets a sync transition for the file node from
 * CreateTransition.
 */
using System;
using System.ComponentModel.Design;
using System.Windows;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using DradeZa;
using DradeZa.PDFTypes;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
	using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
	using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;
	using ITransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.ITransition;
	using IStudioLogger = Mirilix.Core.Utilities.Studio.Log.IStudioLogger;
	using IWinDMSManager = Mirilix.Windows.DMS.IWinDMSManager;

	public class ActiveSyncFileTransition : FileTransition, ISyncFileTransition
	{
		public ActiveSyncFileTransition(IProjectContext pProjectContext) : base(pProjectContext) { }

		/// <summary>
		/// This overload gives the base class a subsystem logger named after this class instead of
		/// a project context.
		/// </summary>
		public ActiveSyncFileTransition(IStudioLogger pLogger) : base(pLogger.GetSubsystemLogger("ActiveSyncFileTransition")) { }

		public void DownloadIfNecessary(IProjectFileToken pToken, IProgressViewModel pProgressViewModel = null)
		{
            var oProjectFileSpecification = new ProjectFileDownloadSpecification(m_oProjectContext);
			if (oProjectFileSpecification.IsSpecifiedBy(pToken.ProjectFile))
			{
				// Progress is a percentage, and the 100.0 factor forces floating-point math: 50 of
				// 200 bytes gives 100.0 * 50 / 200 = 25. A zero total skips the update, but the
				// cancel flag is still copied on every event, so a cancellation on the view
				// model's token asks the download to stop.
				Action<Mirilix.Windows.Tabs.Studio.StudioEventArgs.DownloadEventArgs> onProgress = e =>
				{
					if (e.TotalBytesToDownload > 0)
					{
						pProgressViewModel.Progress = 100.0 * e.TotalBytesDownloaded / e.TotalBytesToDownload;
					}
					e.Cancel = pProgressViewModel.CancellationToken.IsCancellationRequested;
				};
				// The handler is attached only when a view model was given, because the handler
				// reads it unconditionally.
				if (pProgressViewModel != null)
				{
					m_oProjectContext.DownloadProgressEvent += onProgress;
				}
				try
				{
					m_oProjectContext.DownloadProjectFileTo(pToken.TempFilePath, pToken.ProjectFile);
				}
				finally
				{
					// Detaching in finally removes the handler from the shared context even when
					// the download throws, so later downloads do not report into this view model.
					m_oProjectContext.DownloadProgressEvent -= onProgress;
				}
			}
		}

		protected override void TaskSpecificWork(IProjectFileToken pToken)
		{
			// The old project copy is deleted before the temp file is copied in, because
			// ProjectFileMarshallingService's copy step does not overwrite an existing file.
			if (pToken.UpdateRequired)
			{
				Marshal.DeleteProjectCopy(pToken.ProjectFile);
				Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile, pToken.TempFilePath);
			}
		}

		protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
		{
			return new Projects.FileTransitions.SyncTransition(pProjectFile);
		}
	}
}
