/*
 * Two services keep open documents in step with Studio project file updates. The conversion
 * service listens for batch update events and turns each open live working copy checked out by the
 * current user into a project copy. The sync agent downloads a file to a token's temp path when a
 * specification accepts it. It then has the marshaller move the file into the project copy
 * location and repoints whichever documents for that file are open: both, one or none. All
 * document work is first redirected onto the application's UI thread.
 */
#region Using Directives

using System;
using System.Diagnostics;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

#endregion

namespace Mirilix.Windows.Tabs.Studio.Services
{
	using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;
	using BatchUpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchUpdatedProjectFileEventArgs;
	public class ActiveProjectCopyConversionService : IProjectCopyConversionService
	{
		private readonly ProjectContext m_oProjectContext;

		public ActiveProjectCopyConversionService( ProjectContext pProjectContext )
		{
			this.m_oProjectContext = pProjectContext;
			// Handling starts as soon as the service is constructed, and the context holds a
			// reference to it through this subscription.
			this.m_oProjectContext.BatchUpdatedProjectFileEvent += this.HandleBatchUpdatedProjectFileEvent;
		}

		void HandleBatchUpdatedProjectFileEvent( BatchUpdatedProjectFileEventArgs e )
		{
			// Off the UI thread, the handler re-calls itself through the application's Invoke with
			// the same arguments and returns, so the conversions below run only on the UI thread.
			if( Revu.Application.InvokeRequired )
			{
				Revu.Application.Invoke( new System.Action<BatchUpdatedProjectFileEventArgs>( this.HandleBatchUpdatedProjectFileEvent ), e );
				return;
			}

			//
			// Convert all open Studio Working Copy documents of the updated files into Project Copy documents
			//
			foreach( ProjectFile o in e.UpdatedProjectFiles )
			{
				// The transition is used only to find the open working copy document for the file.
				// The result is null when none is open, and the check below rejects null.
				var t = new Windows.Tabs.Studio.Models.Transitions.OpenFileTransition( this.m_oProjectContext, o );
				var doc = t.SourceWorkingCopy();
				if( this.IsSyncableWorkingCloneDocument( doc ) )
				{
					this.ConvertToProjectCopy( doc );
				}
			}
		}

		bool IsSyncableWorkingCloneDocument( DMSStudioProjectDocument pDocument )
		{
			if( pDocument == null ) return false;
			// Both conditions must hold: the document is Live and its file is checked out by the
			// current user. A null document, or any other state, is left alone.
			return (pDocument.DocumentState == Mirilix.Framework.DocComponents.AStudioProjectDocComponent.DocType.Live && pDocument.ProjectFile.State == ProjectFileState.CheckedOutByMe);
		}

		public void ConvertToProjectCopy( DMSStudioProjectDocument dmsDocument )
		{
			// A new DMS document in ProjectCopy state is built for the same project file and set
			// on the existing document object. The open document stays, and only its DMS side
			// changes.
			var newDms = DMSStudioProjectDocument.FromProjectFile( dmsDocument.ProjectFile, Mirilix.Framework.DocComponents.AStudioProjectDocComponent.DocType.ProjectCopy );
			var doc = dmsDocument.Document;
			doc.SetDMSDocument( newDms );
		}
	}

	public class ActiveSyncAgentService : ISyncAgentService
	{
		private readonly ProjectContext m_oProjectContext;
		private ISyncFileMarshallingService m_oMarshaller;
		private IRevuIntegrationService m_oRevuIntegration;

		public ActiveSyncAgentService( ProjectContext pProjectContext )
		{
			this.m_oProjectContext = pProjectContext;
		}

		/// <summary>
		/// Created on first read if nothing was set. The setter accepts only one non-null value,
		/// and only before any read, because once the getter has built the default, a later set
		/// throws.
		/// </summary>
		public IRevuIntegrationService RevuIntegration
		{
			get
			{
				if( this.m_oRevuIntegration == null )
				{
					this.m_oRevuIntegration = new RevuIntegrationService();
				}

				return this.m_oRevuIntegration;
			}

			set
			{
				if( value == null )
				{
					throw new InvalidOperationException();
				}

				if( this.m_oRevuIntegration != null )
				{
					throw new InvalidOperationException();
				}

				this.m_oRevuIntegration = value;
			}
		}

		/// <summary>
		/// Same lazy-default and set-once rules as RevuIntegration. The default marshaller uses the
		/// project context as its path provider.
		/// </summary>
		public ISyncFileMarshallingService Marshal
		{
			get
			{
				if( this.m_oMarshaller == null )
				{
					this.m_oMarshaller = new SyncFileMarshallingService( this.m_oProjectContext );
				}

				return this.m_oMarshaller;
			}

			set
			{
				if( value == null )
				{
					throw new InvalidOperationException();
				}

				if( this.m_oMarshaller != null )
				{
					throw new InvalidOperationException();
				}

				this.m_oMarshaller = value;
			}
		}

		public void DownloadIfNecessary( IProjectFileToken token )
		{
			var spec = new Specifications.ProjectFileDownloadSpecification( this.m_oProjectContext );
			// The file is fetched to the token's temp path only when the download specification
			// accepts it. Otherwise nothing is written.
			if( spec.IsSpecifiedBy( token.ProjectFile ) )
			{
				this.m_oProjectContext.DownloadProjectFileTo( token.TempFilePath, token.ProjectFile );
			}
		}

		public void UpdateActiveDocument( IProjectFileToken token )
		{
			//
			// IMPORTANT: The following two calls must be dispatched on the main UI thread.  The transition object guarantees this behavior, so keep the following two lines ordered these ways.
			//
			if( Revu.Application.InvokeRequired )
			{
				Revu.Application.Invoke( new System.Action<IProjectFileToken>( this.UpdateActiveDocument ), token );
				return;
			}

			//
			// Transition
			//
			var transition = new Studio.Models.Transitions.SyncTransition( this.m_oProjectContext, token.ProjectFile );
			// The transition looks up the open project copy and working copy for the file, and
			// either may be null. The pair picks one of four paths: both open (I), only the
			// project copy (II), only the working copy (III), or neither (IV).
			var docProjectCopy = transition.SourceProjectCopy();
			var docWorkingCopy = transition.SourceWorkingCopy();

			if( docProjectCopy != null && docWorkingCopy != null )
			{
				this.PerformTransitionPathI( transition, token, docProjectCopy, docWorkingCopy );
			}
			else if( docProjectCopy != null )
			{
				this.PerformTransitionPathII( transition, token, docProjectCopy );
			}
			else if( docWorkingCopy != null )
			{
				this.PerformTransitionPathIII( transition, token, docWorkingCopy );
			}
			else
			{
				this.PerformTransitionPathIV( transition, token );
			}
		}

		void PerformTransitionPathI( Studio.Models.Transitions.Abstractions.ITransition t, IProjectFileToken pToken, DMSStudioProjectDocument pDocProjectCopy, DMSStudioProjectDocument pDocWorkingCopy )
		{
			Debug.Assert( pDocProjectCopy != null && pDocWorkingCopy != null );

			// When both documents use the same local file, the project copy is closed and only the
			// working copy goes through path III, so that file is released and replaced once.
			if( pDocWorkingCopy.LocalFileName == pDocProjectCopy.LocalFileName )
			{
				Revu.Application.CloseDocument( pDocProjectCopy.Document, true );
				this.PerformTransitionPathIII( t, pToken, pDocWorkingCopy );
				return;
			}

			try
			{
				if( pDocProjectCopy != null )
				{
					// The document releases its local file before the marshaller deletes and moves
					// files at the project copy path.
					pDocProjectCopy.ReleaseLocalFile();
				}

				Marshal.UpdateProjectCopyFileReference( pToken );
			}
			finally
			{
				// This finally block runs even if the move throws. It repoints the document to the
				// project copy path with the file's current DMS state, then refreshes its
				// checked-out flag and DMS status. If any of that throws, the document is closed
				// as broken.
				if( pDocProjectCopy != null )
				{
					try
					{
						var strNewPath = this.m_oProjectContext.GetProjectCopyPathFor( pToken.ProjectFile );
						pDocProjectCopy.UpdateLocalFile( strNewPath, pToken.ProjectFile.GetADMSState() );

						RevuIntegration.RefreshCheckedOutFlag( pDocProjectCopy );
						RevuIntegration.RefreshDMSStatus( pDocProjectCopy );
					}
					catch
					{
						RevuIntegration.CloseBrokenDMSDocument( pDocProjectCopy );
					}
				}
			}

			try
			{
				if( pDocWorkingCopy != null )
				{
					pDocWorkingCopy.ReleaseLocalFile();
				}
			}
			finally
			{
				if( pDocWorkingCopy != null )
				{
					try
					{
						try
						{
							var strNewPath = this.m_oProjectContext.GetProjectCopyPathFor( pToken.ProjectFile );
							pDocWorkingCopy.UpdateLocalFile( strNewPath, pToken.ProjectFile.GetADMSState() );
							// The working copy is repointed to the project copy path and switched
							// to the transition's target state. SetDefaultInteraction sits in an
							// outer finally, so it runs whether the update succeeded or the
							// document was closed.
							pDocWorkingCopy.DocumentState = t.TargetDocumentState;

							RevuIntegration.RefreshCheckedOutFlag( pDocWorkingCopy );
							RevuIntegration.RefreshDMSStatus( pDocWorkingCopy );
						}
						catch
						{
							RevuIntegration.CloseBrokenDMSDocument( pDocWorkingCopy );
						}
					}
					finally
					{
						RevuIntegration.SetDefaultInteraction();
					}
				}
			}
		}

		void PerformTransitionPathII( Studio.Models.Transitions.Abstractions.ITransition t, IProjectFileToken pToken, DMSStudioProjectDocument pDocProjectCopy )
		{
			Debug.Assert( pDocProjectCopy != null );

			try
			{
				if( pDocProjectCopy != null )
				{
					pDocProjectCopy.ReleaseLocalFile();
				}

				Marshal.UpdateProjectCopyFileReference( pToken );
			}
			finally
			{
				if( pDocProjectCopy != null )
				{
					try
					{
						var strNewPath = this.m_oProjectContext.GetProjectCopyPathFor( pToken.ProjectFile );
						pDocProjectCopy.UpdateLocalFile( strNewPath, pToken.ProjectFile.GetADMSState() );

						RevuIntegration.RefreshCheckedOutFlag( pDocProjectCopy );
						RevuIntegration.RefreshDMSStatus( pDocProjectCopy );
					}
					catch
					{
						RevuIntegration.CloseBrokenDMSDocument( pDocProjectCopy );
					}
				}
			}
		}

		/// <summary>
		/// Does the same release, move and repoint steps as the working copy half of path I, except
		/// that here the file move happens inside this method.
		/// </summary>
		void PerformTransitionPathIII( Studio.Models.Transitions.Abstractions.ITransition t, IProjectFileToken pToken, DMSStudioProjectDocument pDocWorkingCopy )
		{
			Debug.Assert( pDocWorkingCopy != null );

			try
			{
				if( pDocWorkingCopy != null )
				{
					pDocWorkingCopy.ReleaseLocalFile();
				}

				Marshal.UpdateProjectCopyFileReference( pToken );
			}
			finally
			{
				if( pDocWorkingCopy != null )
				{
					try
					{
						try
						{
							var strNewPath = this.m_oProjectContext.GetProjectCopyPathFor( pToken.ProjectFile );
							pDocWorkingCopy.UpdateLocalFile( strNewPath, pToken.ProjectFile.GetADMSState() );
							pDocWorkingCopy.DocumentState = t.TargetDocumentState;

							RevuIntegration.RefreshCheckedOutFlag( pDocWorkingCopy );
							RevuIntegration.RefreshDMSStatus( pDocWorkingCopy );
						}
						catch
						{
							RevuIntegration.CloseBrokenDMSDocument( pDocWorkingCopy );
						}
					}
					finally
					{
						RevuIntegration.SetDefaultInteraction();
					}
				}
			}
		}

		void PerformTransitionPathIV( Studio.Models.Transitions.Abstractions.ITransition t, IProjectFileToken pToken )
		{
			// With no open document for the file, only the file move is needed.
			this.Marshal.UpdateProjectCopyFileReference( pToken );
		}
	}
}
