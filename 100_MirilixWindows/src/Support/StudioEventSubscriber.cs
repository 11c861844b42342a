/*
 * Connects the Studio event publisher singleton to the desktop UI by subscribing, in the
 * constructor, one handler per publisher event. Nearly every handler first asks the application
 * invoker whether it is off the UI thread and, if so, re-posts itself with the same arguments and
 * returns, so the real work always runs on the UI thread. A few handlers queue with BeginInvoke
 * and return at once, while the rest use Invoke and block the publishing thread until the UI work
 * is done. The class keeps no state of its own; each handler looks up the "Studio", "Markups" or
 * "Measurements" dock tab from Core and calls into it, the canvas or a 3D control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using Mirilix.Studio.Client;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Windows.Tabs;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Services;

namespace Mirilix.Windows.Support
{
	using Core = Mirilix.Framework.Redline.Core;

	class StudioEventSubscriber
	{
		/// <summary>
		/// Every construction adds another full set of handlers to the singleton, so two instances
		/// make each event run its handler twice.
		/// </summary>
		public StudioEventSubscriber()
		{
			StudioEventPublisher.Instance.ProjectFileCacheItemDeletedEvent += new EventHandler<ProjectFileCacheItemDeletedEventArgs>(Studio_ProjectFileCacheItemDeletedEvent);
			StudioEventPublisher.Instance.SessionProcessBatchMarkupsCompletedEvent += new EventHandler<SessionProcessBatchMarkupsCompletedEventArgs>(Studio_SessionProcessBatchMarkupsCompletedEvent);
			StudioEventPublisher.Instance.SessionUpdated2DContextIn3DViewEvent += new EventHandler<SessionUpdated2DContextIn3DViewEventArgs>(Studio_SessionUpdated2DContextIn3DViewEvent);
			StudioEventPublisher.Instance.SessionSequencesDownloadedEvent += new EventHandler<SessionSequencesDownloadedEventArgs>(Studio_SessionSequencesDownloadedEvent);
			StudioEventPublisher.Instance.SessionMarkupUpdatedEvent += new EventHandler<SessionMarkupUpdatedEventArgs>(Studio_SessionMarkupUpdatedEvent);
			StudioEventPublisher.Instance.SessionPagePositionUpdatedEvent += new EventHandler<SessionPagePositionUpdatedEventArgs>(Studio_SessionPagePositionUpdatedEvent);
			StudioEventPublisher.Instance.SessionDownloadMarkupResourceStartedEvent += new EventHandler<SessionDownloadMarkupResourceStartedEventArgs>(Studio_SessionDownloadMarkupResourceStartedEvent);
			StudioEventPublisher.Instance.SessionDownloadMarkupResourceFinishedEvent += new EventHandler<SessionDownloadMarkupResourceFinishedEventArgs>(Studio_SessionDownloadMarkupResourceFinishedEvent);
			StudioEventPublisher.Instance.SessionDownloadResourceProgressUpdatedEvent += new EventHandler<SessionDownloadResourceProgressUpdatedEventArgs>(Studio_SessionDownloadResourceProgressUpdatedEvent);
			StudioEventPublisher.Instance.SessionFollowingStoppedEvent += new EventHandler<EventArgs>(Studio_SessionFollowingStoppedEvent);
			StudioEventPublisher.Instance.SessionDocumentActivationRequiredEvent += new EventHandler<SessionDocumentActivationRequiredEventArgs>(Studio_SessionDocumentActivationRequiredEvent);
			StudioEventPublisher.Instance.SessionFollowCursorUpdatedEvent += new EventHandler<SessionFollowCursorUpdatedEventArgs>(Studio_SessionFollowCursorUpdatedEvent);
			StudioEventPublisher.Instance.SessionAttendeeStatusUpdatedEvent += new EventHandler<SessionAttendeeStatusUpdatedEventArgs>(Studio_SessionAttendeeStatusUpdatedEvent);
			StudioEventPublisher.Instance.SessionAttendeeEnabledUpdatedEvent += new EventHandler<EventArgs>(Studio_SessionAttendeeEnabledUpdatedEvent);
			StudioEventPublisher.Instance.AutoSignInOnlineRequestedEvent += new EventHandler<EventArgs>(Studio_AutoSignInOnlineRequestedEvent);
			StudioEventPublisher.Instance.SessionSettingsUpdatedEvent += new EventHandler<EventArgs>(Instance_SessionSettingsUpdatedEvent);
			StudioEventPublisher.Instance.SessionDownloadDynamicContentCompletedEvent += new EventHandler<SessionDownloadDynamicContentCompletedEventArgs>(Studio_SessionDownloadDynamicContentCompletedEvent);
			StudioEventPublisher.Instance.SessionDocumentProgressEvent += new EventHandler<SessionDocumentProgressEventArgs>(Studio_SessionDocumentProgressEvent);
			StudioEventPublisher.Instance.SessionDocumentStateChangedEvent += new EventHandler<EventArgs>(Instance_SessionDocumentStateChangedEvent);
			StudioEventPublisher.Instance.SessionAttendeeStateChangedEvent += new EventHandler<EventArgs>(Instance_SessionAttendeeStateChangedEvent);
			StudioEventPublisher.Instance.SessionFolloweeUpdatedEvent += new EventHandler<EventArgs>(Studio_SessionFolloweeUpdatedEvent);
		}

		/// <summary>
		/// BeginInvoke queues the call and returns without waiting; the re-posted call then sees
		/// InvokeRequired as false and falls through to the repaint.
		/// </summary>
		void Studio_SessionFolloweeUpdatedEvent(object sender, EventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new EventHandler<EventArgs>(Studio_SessionFolloweeUpdatedEvent), new object[] { sender, e });
				return;
			}
			UpdateStudioPanel();
		}

		void Instance_SessionAttendeeStateChangedEvent(object sender, EventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new EventHandler<EventArgs>(Instance_SessionAttendeeStateChangedEvent), new object[] { sender, e });
				return;
			}
			UpdateStudioPanel();
		}

		void Instance_SessionDocumentStateChangedEvent(object sender, EventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new EventHandler<EventArgs>(Instance_SessionDocumentStateChangedEvent), new object[] { sender, e });
				return;
			}
			UpdateStudioPanel();
		}

		/// <summary>
		/// The progress arguments are not read here; any progress report only repaints the session
		/// view.
		/// </summary>
		void Studio_SessionDocumentProgressEvent(object sender, SessionDocumentProgressEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new EventHandler<SessionDocumentProgressEventArgs>(Studio_SessionDocumentProgressEvent), new object[] { sender, e });
				return;
			}
			UpdateStudioPanel();
		}

		/// <summary>
		/// Unlike the repaint-only handlers above, this uses Invoke, so the publisher's thread
		/// waits until the document refresh on the UI thread finishes.
		/// </summary>
		void Studio_SessionDownloadDynamicContentCompletedEvent(object sender, SessionDownloadDynamicContentCompletedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionDownloadDynamicContentCompletedEventArgs>(Studio_SessionDownloadDynamicContentCompletedEvent), new object[] { sender, e });
				return;
			}

			Core.RefreshDocument(e.Document);
		}

		/// <summary>
		/// The refresh runs in a fixed order: session view repaint, Core display, measurements tab,
		/// session view buttons, then the panel's session settings.
		/// </summary>
		void Instance_SessionSettingsUpdatedEvent(object sender, EventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<EventArgs>(Instance_SessionSettingsUpdatedEvent), new object[] { sender, e });
				return;
			}
			UpdateStudioPanel();
			RefreshRedlineCore();
			RefreshMeasurements();
			FollowingUpdated();
			UpdateSessionSettings();
		}

		/// <summary>
		/// Only a missing panel or session view returns quietly; the Studio tab itself must exist
		/// and be a DockTabStudio, or the cast gives null and reading StudioPanel throws.
		/// </summary>
		private void UpdateStudioPanel()
		{
			StudioPanel studioPanel = (Core.DockTabs["Studio"] as DockTabStudio).StudioPanel;
			if (studioPanel == null)
				return;

			IStudioSessionView studioSessionView = studioPanel.SessionView;
			if (studioSessionView == null)
				return;

			studioSessionView.Invalidate();
		}

		private void RefreshRedlineCore()
		{
			Core.RefreshDisplay();
		}

		private void RefreshMeasurements()
		{
			// The measurements tab is used without a null check, so it must be registered under
			// this key and be a DockTabMeasure2 whenever settings change.
			DockTabMeasure2 measTab = (Core.DockTabs["Measurements"] as DockTabMeasure2);
			measTab.RefreshDisplay(true);
		}

		private void FollowingUpdated()
		{
			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			// The tab and session view are checked for null; the panel is expected to exist
			// once the tab does.
			if (studioTab != null && studioTab.StudioPanel.SessionView != null)
				studioTab.StudioPanel.SessionView.UpdateButtons();
		}

		/// <summary>
		/// The tab and its panel are dereferenced directly, so this relies on the Studio tab
		/// existing.
		/// </summary>
		private void UpdateSessionSettings()
		{
			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			studioTab.StudioPanel.UpdateSessionSettings();
		}

		/// <summary>
		/// Re-posted with Invoke, so the request is handled on the UI thread before the publisher
		/// continues.
		/// </summary>
		void Studio_AutoSignInOnlineRequestedEvent(object sender, EventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<EventArgs>(Studio_AutoSignInOnlineRequestedEvent), new object[] { sender, e });
				return;
			}
			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			studioTab.StudioPanel.AutoSignInOnline();
		}

		/// <summary>
		/// The panel refreshes its attendee enabled state before the buttons are updated.
		/// </summary>
		void Studio_SessionAttendeeEnabledUpdatedEvent(object sender, EventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<EventArgs>(Studio_SessionAttendeeEnabledUpdatedEvent), new object[] { sender, e });
				return;
			}
			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			studioTab.StudioPanel.UpdateAttendeeStatusEnabledState();

			// update buttons because leader may be enabled/withheld
			if (studioTab.StudioPanel.SessionView != null)
				studioTab.StudioPanel.SessionView.UpdateButtons();
		}

		/// <summary>
		/// A missing Studio tab skips the label update instead of throwing, though the panel is
		/// assumed present when the tab is.
		/// </summary>
		void Studio_SessionAttendeeStatusUpdatedEvent(object sender, SessionAttendeeStatusUpdatedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionAttendeeStatusUpdatedEventArgs>(Studio_SessionAttendeeStatusUpdatedEvent), new object[] { sender, e });
				return;
			}
			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			if (studioTab != null)
				studioTab.StudioPanel.UpdateAttendeeLabel(e.Status);
		}

		/// <summary>
		/// Instead of repainting the whole canvas, this invalidates two boxes 40 units wide, scaled
		/// by ScaleUIHiRes, centred on the cursor's previous and current screen positions. If
		/// ScaleUIHiRes returned its input unchanged, a previous cursor at screen (100, 50) would
		/// give the box from (80, 30) to (120, 70). Both boxes are merged into one region so a
		/// single Invalidate call clears the old cursor image and draws the new one.
		/// </summary>
		void Studio_SessionFollowCursorUpdatedEvent(object sender, SessionFollowCursorUpdatedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionFollowCursorUpdatedEventArgs>(Studio_SessionFollowCursorUpdatedEvent), new object[] { sender, e });
				return;
			}

			BBPoint pos = e.SessionAttendee.CursorPosition;

			// The active canvas is used without a null check, so a document must be active when a
			// follow cursor update arrives.
			DocumentCanvas canvas = Core.ActiveDocumentCanvas;

			// old image position
			BBPoint screenPos = canvas.PDFToScreen(e.LastCursorPos);
			var rect = new System.Drawing.Rectangle(screenPos.X - 20.ScaleUIHiRes(), screenPos.Y - 20.ScaleUIHiRes(), 40.ScaleUIHiRes(), 40.ScaleUIHiRes());
			System.Drawing.Region reg = new System.Drawing.Region(rect);

			// new image position
			screenPos = canvas.PDFToScreen(pos);
			rect = new System.Drawing.Rectangle(screenPos.X - 20.ScaleUIHiRes(), screenPos.Y - 20.ScaleUIHiRes(), 40.ScaleUIHiRes(), 40.ScaleUIHiRes());
			reg.Union(rect);

			canvas.Invalidate(reg);

			// The region wraps a GDI object, so it is disposed once Invalidate has been given it.
			reg.Dispose();
		}

		/// <summary>
		/// Activation happens on the UI thread, and the publisher waits for it through Invoke.
		/// </summary>
		void Studio_SessionDocumentActivationRequiredEvent(object sender, SessionDocumentActivationRequiredEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionDocumentActivationRequiredEventArgs>(Studio_SessionDocumentActivationRequiredEvent), new object[] { sender, e });
				return;
			}

			Core.ActivateDocument(e.Document);
		}

		/// <summary>
		/// Ending following puts the input manager back into its default interaction.
		/// </summary>
		void Studio_SessionFollowingStoppedEvent(object sender, EventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<EventArgs>(Studio_SessionFollowingStoppedEvent), new object[] { sender, e });
				return;
			}

			Core.InputManager.SetDefaultInteraction();
		}

		/// <summary>
		/// Progress is forwarded to the record control keyed by the markup ID, between the begin
		/// and end calls of the two handlers below.
		/// </summary>
		void Studio_SessionDownloadResourceProgressUpdatedEvent(object sender, SessionDownloadResourceProgressUpdatedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionDownloadResourceProgressUpdatedEventArgs>(Studio_SessionDownloadResourceProgressUpdatedEvent), new object[] { sender, e });
				return;
			}

			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			RecordControl recordControl = studioTab.StudioPanel.RecordPanel.RecordControl;
			recordControl.MarkupProgress(e.MarkupID, e.Progress);
		}

		/// <summary>
		/// Closes the progress display that MarkupProgressBegin opened for the same markup ID.
		/// </summary>
		void Studio_SessionDownloadMarkupResourceFinishedEvent(object sender, SessionDownloadMarkupResourceFinishedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionDownloadMarkupResourceFinishedEventArgs>(Studio_SessionDownloadMarkupResourceFinishedEvent), new object[] { sender, e });
				return;
			}

			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			RecordControl recordControl = studioTab.StudioPanel.RecordPanel.RecordControl;
			recordControl.MarkupProgressEnd(e.MarkupID);
		}

		/// <summary>
		/// Each markup resource download opens a progress entry for its ID, later updated by
		/// MarkupProgress and closed by MarkupProgressEnd.
		/// </summary>
		void Studio_SessionDownloadMarkupResourceStartedEvent(object sender, SessionDownloadMarkupResourceStartedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionDownloadMarkupResourceStartedEventArgs>(Studio_SessionDownloadMarkupResourceStartedEvent), new object[] { sender, e });
				return;
			}

			DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
			RecordControl recordControl = studioTab.StudioPanel.RecordPanel.RecordControl;
			recordControl.MarkupProgressBegin(e.MarkupID);
		}

		/// <summary>
		/// A page position for a document with no open context is ignored. Otherwise the view
		/// scrolls to the page position, passing the following and activate flags through.
		/// </summary>
		void Studio_SessionPagePositionUpdatedEvent(object sender, SessionPagePositionUpdatedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionPagePositionUpdatedEventArgs>(Studio_SessionPagePositionUpdatedEvent), new object[] { sender, e });
				return;
			}

			DocumentContext ctx = Core.FindDocumentContext(e.Document);
			if (ctx != null)
			{
				var pos = new DocumentContext.PagePosition(ctx, e.PagePosition);
				Revu.Application.DockContainer.DocumentViewManager.ScrollToViewPosition(pos, e.Following, e.Activate, false);

				if (!string.IsNullOrEmpty(e.ThreeDPosition))
				{
					// scroll to 3D position and update camera
					var page = ctx.ActivePage;
					if (page != null)
					{
						// The 3D position text carries an annotation index before the first '|'.
						// For "7|..." split is 1 and the index is 7; a leading '|' gives 0 and no
						// '|' gives -1, and both skip the 3D step.
						int split = e.ThreeDPosition.IndexOf('|');
						if (split > 0)
						{
							// Int32.Parse throws a FormatException if the text before '|' is not
							// an integer.
							int markindex = Int32.Parse(e.ThreeDPosition.Substring(0, split));
							Annotation3D a3d = page.FindAnnotation(markindex) as Annotation3D;
							if (a3d != null)
							{
								BB3DControl bb3d = ctx.DocumentCanvas.Get3DControl(a3d);

								if (bb3d != null)
								{
									ctx.ActiveScene3D = bb3d.Scene;
									// The whole position string, index included, goes to
									// Apply3DPosition, with the second argument set to true only
									// when this update is not part of following.
									bb3d.Apply3DPosition(e.ThreeDPosition, !e.Following);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The Markups tab is used without a null check, so it must exist and be a DockTabMarkup.
		/// </summary>
		void Studio_SessionMarkupUpdatedEvent(object sender, SessionMarkupUpdatedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionMarkupUpdatedEventArgs>(Studio_SessionMarkupUpdatedEvent), new object[] { sender, e });
				return;
			}

			var markTab = (Core.DockTabs["Markups"] as Mirilix.Framework.Tabs.DockTabMarkup);
			markTab.ProcessAnnotationUpdate(e.Markup);
		}

		/// <summary>
		/// The markup list is rebuilt only when the downloaded sequences belong to the active
		/// document, but the view refresh runs in every case.
		/// </summary>
		void Studio_SessionSequencesDownloadedEvent(object sender, SessionSequencesDownloadedEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionSequencesDownloadedEventArgs>(Studio_SessionSequencesDownloadedEvent), new object[] { sender, e });
				return;
			}

			DocumentContext ctx = Core.ActiveDocumentContext;
			if (ctx != null && ctx.Document == e.Document)
			{
				DockTabMarkup markpane = Core.DockTabs["Markups"] as DockTabMarkup;
				markpane.RebuildMarkupList(ctx);
			}
			Core.DoViewRefresh();
		}

		/// <summary>
		/// A document with no open context, or an annotation without a 3D control, ends the handler
		/// with no change.
		/// </summary>
		void Studio_SessionUpdated2DContextIn3DViewEvent(object sender, SessionUpdated2DContextIn3DViewEventArgs e)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new EventHandler<SessionUpdated2DContextIn3DViewEventArgs>(Studio_SessionUpdated2DContextIn3DViewEvent), new object[] { sender, e });
				return;
			}

			DocumentContext ctx = Core.FindDocumentContext(e.Doc);
			if (ctx == null)
				return;

			BB3DControl bb3d = ctx.DocumentCanvas.Get3DControl(e.Annotation3D);
			if (bb3d == null)
				return;
			// The view is applied and the markup visibility set before the control and the canvas
			// are refreshed, so the repaint shows both changes.
			bb3d.Scene.SetAsCurrentView(e.View, true);

			bb3d.ShowMarkups = e.Show2DMode;
			bb3d.Refresh();
			ctx.DocumentCanvas.Invalidate();
		}

		/// <summary>
		/// This handler does no marshaling itself; each helper it calls re-posts itself to the UI
		/// thread. UpdateMarkups is enumerated up to three times: by Count here and by both loops
		/// in AnnotationBatchUpdate.
		/// </summary>
		void Studio_SessionProcessBatchMarkupsCompletedEvent(object sender, SessionProcessBatchMarkupsCompletedEventArgs e)
		{
			if (e.UpdateMarkups.Count() > 0)
				AnnotationBatchUpdate(e.UpdateMarkups);

			if (e.AnyWorkDone)
				CoreReview(e.Document);
		}

		/// <summary>
		/// The first loop looks only at grouped parents and stops at the first one whose group node
		/// the tab can find, storing that index as the tab's search start. The second loop then
		/// applies every markup, using that cached starting point.
		/// </summary>
		private void AnnotationBatchUpdate(IEnumerable<AnnotationMarkup> PDFMarkups)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new Action<IEnumerable<AnnotationMarkup>>(AnnotationBatchUpdate), new object[] { PDFMarkups });
				return;
			}

			DockTabMarkup markTab = (Core.DockTabs["Markups"] as DockTabMarkup);

			// used to cache off where to start searching for node index in the tree
			int locationIndex = -1;

			foreach (AnnotationMarkup mup in PDFMarkups)
			{
				if (mup.IsGroupedParent)
				{
					// A result of -1 means this group was not found, so the search moves on to the
					// next grouped parent.
					locationIndex = markTab.FindGroupNodeIndex(mup);
					if (locationIndex != -1)
					{
						// if we find the group, caching off that index greatly improves performance
						markTab.CachedNodeLocationIndex = locationIndex;
						break;
					}
				}
			}

			foreach (AnnotationMarkup mup in PDFMarkups)
			{
				markTab.ProcessAnnotationUpdate(mup);
			}

			// reset cached index to -1
			markTab.CachedNodeLocationIndex = -1;
		}

		/// <summary>
		/// Refreshes the view for the given document, re-posted to the UI thread when needed.
		/// </summary>
		private void CoreReview(Document doc)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new Action<Document>(CoreReview), new object[] { doc });
				return;
			}

			Core.DoViewRefresh(doc);
		}

		/// <summary>
		/// No thread check is made here, so the thumbnail cache for the project and working copy
		/// paths is cleared on whichever thread raised the event.
		/// </summary>
		void Studio_ProjectFileCacheItemDeletedEvent(object sender, ProjectFileCacheItemDeletedEventArgs e)
		{
			RevuIntegrationService.ClearThumbnailCache(e.ProjectCopyPath, e.WorkingCopyPath);
		}
	}
}
