/*
 * Connects the studio client layer to the host application by implementing the container's
 * overrides against Core, Revu.Application and the "Studio" dock tab. Helper services, the pending
 * panel, strings and dialogs are created on first request and cached in fields, and some are set
 * back to null by the release methods. DoRefreshPosition and ClearPositionCache share the
 * last-sent position fields, which throttle how often the local view position is broadcast.
 * InitializeStudioManager links the client to the dock tab and then builds the DMS configuration.
 * ChangeServers runs Disconnect, which releases the client and then the DMS and hostname
 * providers, before it switches servers and starts the manager again.
 */
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Sessions;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.PendingChanges;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Workflows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio
{
	using static Mirilix.Framework.Redline;
	using ISessionMarkupAlertManager = Mirilix.Studio.Client.ISessionMarkupAlertManager;

	/// <summary>
	/// Most members read the host's ambient state (active document context, dock tabs, input
	/// manager), so the ones marked as needing the main thread should be called only from it.
	/// </summary>
	public sealed class RevuStudioContainer : StudioContainer
	{
		#region Member variables

		/// <summary>
		/// Created by ResolveDMSConfig and set to null by ReleaseDMSConfig; null means no Studio
		/// Project DMS configuration is currently registered through this container.
		/// </summary>
		private ADMSConfig dmsConfig;

		/// <summary>
		/// Filled on the first ResolveUserAgentProvider call; ReleaseUserAgentProvider sets it to
		/// null so the next resolve builds a new provider.
		/// </summary>
		private IUserAgentProvider mUserAgentProvider;

		/// <summary>
		/// Filled on the first ResolveMarkupAlertManager call and kept for the container's
		/// lifetime, since nothing here sets it back to null.
		/// </summary>
		private ISessionMarkupAlertManager mMarkupAlertManager;

		private IMainThreadInvoker mainThreadInvoker;

		private IPendingPanel mPendingPanel;

		/// <summary>
		/// Remote ID of the document in the last position DoRefreshPosition sent;
		/// ClearPositionCache sets it to "-1".
		/// </summary>
		private string lastDocID;

		private string lastPPos;

		private int lastPageIndex;

		/// <summary>
		/// 3D position string from the last send; null when that document had no active 3D scene.
		/// </summary>
		private string lastDPos;

		/// <summary>
		/// Cursor location in PDF coordinates from the last send, used as the reference point for
		/// the minimum-distance check.
		/// </summary>
		private Point lastCursorPositionInPDF;

		private StudioStringManager mStrings;

		private RevuStudioDialogs mDialogs;

		#endregion

		#region Constructor

		public RevuStudioContainer() : base()
		{
			// Passes this object to the base class's SetInstance as soon as it is constructed.
			SetInstance(this);
		}

		#endregion

		#region Resolve-release-reset methods

		public override IUserAgentProvider ResolveUserAgentProvider()
		{
			if (mUserAgentProvider == null)
			{
				mUserAgentProvider = new Models.DefaultUserAgentProvider();
			}

			return mUserAgentProvider;
		}

		public override void ReleaseUserAgentProvider()
		{
			mUserAgentProvider = null;
		}

		public override ISessionMarkupAlertManager ResolveMarkupAlertManager()
		{
			if (mMarkupAlertManager == null)
			{
				mMarkupAlertManager = new Windows.Tabs.Studio.Sessions.SessionMarkupAlertManager();
			}

			return mMarkupAlertManager;
		}

		#endregion

		#region Miscellaneous routines

		/// <summary>
		/// The ??= pattern caches the first non-null invoker; if Core.GetInvoker returns null,
		/// later calls ask it again.
		/// </summary>
		public override IMainThreadInvoker GetInvoker()
		{
			return mainThreadInvoker ?? (mainThreadInvoker = Core.GetInvoker());
		}

		/// <summary>
		/// Requires a "Studio" dock tab of type DockTabStudio; the panel found on the first call is
		/// reused after that.
		/// </summary>
		public override IPendingPanel GetPendingPanel()
		{
			if (mPendingPanel == null)
			{
				DockTabStudio dockTabStudio = Core.DockTabs["Studio"] as DockTabStudio;
				mPendingPanel = dockTabStudio.StudioPanel.PendingPanel;
			}

			return mPendingPanel;
		}

		/// <summary>
		/// Adds and removes handlers directly on Core.OnRedlineShutdown, so this class stores no
		/// subscriber list of its own.
		/// </summary>
		public override event DradeZa.Handler OnRedlineShutdown
		{
			add
			{
				Core.OnRedlineShutdown += value;
			}

			remove
			{
				Core.OnRedlineShutdown -= value;
			}
		}

		public override void WaitCursor()
		{
			Revu.Application.RevuControl.WaitCursor();
		}

		public override void ResetCursorToDefault()
		{
			Revu.Application.RevuControl.ResetCursorToDefault();
		}

		public override bool Reader
		{
			get
			{
				return Revu.Application.Reader;
			}
		}

		[HasAmbientContextDependencies]
		[RequiresMainThread]
		public override void InvalidateSessionView()
		{
			// The panel and the session view are null-checked before Invalidate, but the dock tab
			// lookup and cast are not.
			var studioPanel = (Core.DockTabs["Studio"] as DockTabStudio).StudioPanel;
			if (studioPanel == null)
			{
				return;
			}

			var studioSessionView = studioPanel.SessionView;
			if (studioSessionView == null)
			{
				return;
			}

			studioSessionView.Invalidate();
		}

		/// <summary>
		/// Works out the document ID, page position and 3D position in one of three ways. With no
		/// document ID, it uses the first markup's document, or the active document when there are
		/// no markups. With an ID and no markups, it looks the ID up in the session. With both an
		/// ID and markups, no branch runs, so the positions and markup IDs stay null. Markup IDs
		/// are sent only when a session document was found.
		/// </summary>
		[Refactor(Note = "Should refactor this to its own class: ChatArgsBuilder")]
		[TooManyParameters]
		[HasAmbientContextDependencies]
		[TooManyResponsibilities]
		public override ChatArgs BuildChatArgs(CCommands.ChatTypeEnum pChatType, IStudioSession ActiveSession, string pDocumentID, string pMessage, HashSet<Annotation> pMarkups)
		{
			IStudioSessionDocument studioSessionDocument = null;
			string pagePosition = null;
			string pos3D = null;

			if (pDocumentID == null)
			{
				// if null, the user either right-clicked on a markup or dropped it onto 
				// a document that may not exist in the studio session. 

				// Get the first annot and use its doc ID.
				Document document = null;
				if (pMarkups != null && pMarkups.Count > 0)
				{
					// HashSet order is not defined, so when the markups come from different
					// documents, which markup's document is used is not fixed.
					Annotation annot = pMarkups.First();
					document = annot.Document;

					// Local documents are skipped, so pDocumentID stays null and no positions are
					// filled in.
					if (document.IsRemote)
					{
						studioSessionDocument = ActiveSession.SessionDocuments.FindSessionDocument(document);
						if (studioSessionDocument != null)
						{
							pDocumentID = studioSessionDocument.DocumentID.ToString();

							DocumentContext docContext = Core.FindDocumentContext(document);
							if (docContext != null)
							{
								pagePosition = docContext.GetPagePosition().ToString();

								var scene3D = docContext.ActiveScene3D;
								if (scene3D != null)
								{
									pos3D = scene3D.RenderState.Get3DPosition();
								}
							}
						}
					}
				}
				else
				{
					// Get the current document that the active document context has and use its doc ID.
					var context = Core.ActiveDocumentContext;
					if (context != null)
					{
						document = context.Document;
						// Unlike the markup branch, the page and 3D positions are filled in here
						// even when the document is not in the session and pDocumentID stays null.
						if (document.IsRemote)
						{
							studioSessionDocument = ActiveSession.SessionDocuments.FindSessionDocument(document);
							if (studioSessionDocument != null)
							{
								pDocumentID = studioSessionDocument.DocumentID.ToString();
							}

							pagePosition = context.GetPagePosition().ToString();
							var scene3D = context.ActiveScene3D;
							if (scene3D != null)
							{
								pos3D = scene3D.RenderState.Get3DPosition();
							}
						}
					}
				}

			}
			else if (pMarkups == null)
			{
				// An ID was given and there are no markups, so the session document is found by
				// that ID.
				studioSessionDocument = ActiveSession.SessionDocuments.FindSessionDocument(pDocumentID);
				if (studioSessionDocument != null && studioSessionDocument.Document != null)
				{
					DocumentContext docContext = Core.FindDocumentContext(studioSessionDocument.Document);
					if (docContext != null)
					{
						pagePosition = docContext.GetPagePosition().ToString();
						var scene3D = docContext.ActiveScene3D;
						if (scene3D != null)
						{
							pos3D = scene3D.RenderState.Get3DPosition();
						}
					}
				}
			}

			int[] markupIds = null;
			if (pMarkups != null && studioSessionDocument != null)
			{
				// One slot per markup, in the set's enumeration order.
				markupIds = new int[pMarkups.Count];
				int index = 0;
				foreach (Annotation annot in pMarkups)
				{
					AnnotationMarkup sourceMarkup = annot as AnnotationMarkup;
					if (sourceMarkup == null)
					{
						// A single non-markup annotation drops the whole ID array, so the message
						// is sent without markup references.
						markupIds = null;
						break;
					}

					var remoteMarkup = studioSessionDocument.SessionMarkups.FindMarkup(sourceMarkup);
					if (remoteMarkup != null)
					{
						markupIds[index] = remoteMarkup.MarkupID;
					}
					else
					{
						// Markups with no session counterpart get -1, which keeps the remaining
						// IDs at the index of their annotation.
						markupIds[index] = -1;
					}
					index++;
				}
			}

			// Limit the message length.
			string message = pMessage ?? string.Empty;
			// Caps the text at 1024 characters: a 1500-character message keeps its first 1021
			// characters plus "...", for 1024 in total.
			if (message.Length > 1024)
			{
				message = message.Substring(0, 1021);
				message += "...";
			}

			var args = new ChatArgs(pChatType, pDocumentID, message, pagePosition, pos3D, markupIds);
			return args;
		}

		/// <summary>
		/// Broadcasts the active view position through SendFunc only when something worth sending
		/// changed, then stores what it sent in the last* fields. Force skips both early returns. A
		/// sent entry holds the session ID, the remote document ID, the page position, the 3D
		/// position, and the cursor as "X|Y" in PDF units.
		/// </summary>
		[RequiresMainThread]
		[HasAmbientContextDependencies]
		public override void DoRefreshPosition(bool Force, Action<Dictionary<string, string>> SendFunc, IStudioSession ActiveSession)
		{
			var ctx = Core.ActiveDocumentContext;
			if (ctx == null)
			{
				return;
			}

			var doc = ctx.Document;
			// Only remote documents that belong to the active session and have a canvas are
			// reported; otherwise nothing is sent and the cache stays unchanged.
			if (doc.IsRemote && ActiveSession.SessionDocuments.DocumentIsPartOfSession(doc) && ctx.DocumentCanvas != null)
			{
				// Get current position and the document name.
				string docName = doc.RemoteDocument.RemoteID;
				var docPagePosition = ctx.GetPagePosition();
				string pagePosition = docPagePosition.ToString();

				// Get the location of the mouse (Same routine used by the cursor display.)
				Point mouse;
				var docCanvas = ctx.DocumentCanvas;
				// Cursor.Position is in screen coordinates, so it is converted to canvas client
				// coordinates and then to PDF space.
				mouse = docCanvas.PointToClient(Cursor.Position);
				var cursorLocation = docCanvas.ScreenToPDF(mouse.ToBB()).ToGDI();

				// Get 3DPosition
				string pos3D = null;
				var scene3D = ctx.ActiveScene3D;
				if (scene3D != null)
				{
					pos3D = scene3D.RenderState.Get3DPosition();
				}

				//Only consider sending if cursor moves more than our minimum distance from last sent position.
				//Minimum distance scales with the document zoom.
				int minDist = (int)(18f / ctx.Scale);
				bool distanceMet = false;
				if (Math.Abs(cursorLocation.X - lastCursorPositionInPDF.X) > minDist || Math.Abs(cursorLocation.Y - lastCursorPositionInPDF.Y) > minDist)
				{
					distanceMet = true;
				}

				//Following anothers mouse is currently being treated as a special case.
				//We still need to keep sending updates if they are moving around within the same doc and page, so we need to check/refresh their view even if the positions are the same.
				if (!Force && pos3D == null && !ActiveSession.SessionAttendees.BeingFollowed &&
					lastDocID == docName && docPagePosition.PageIndex == lastPageIndex)
				{
					return;
				}

				// Exact string matches on the page and 3D positions, plus the cursor not moving
				// beyond minDist, mean nothing changed.
				if (!Force && lastDocID == docName && lastPPos == pagePosition && lastDPos == pos3D && distanceMet == false)
				{
					return;
				}

				// Document or position is different so send the change.
				var args = new Dictionary<string, string>
					{
						{ "MID", ActiveSession.SessionID },
						{ "DID", docName },
						{ "PP", pagePosition },
						{ "DP", pos3D },
						{ "CURP", cursorLocation.X.ToString() + "|" + cursorLocation.Y.ToString()}
					};

				SendFunc(args);

				// The cache is updated only after SendFunc returns, so if the send throws, the
				// same position is tried again on the next call.
				lastDocID = docName;
				lastPPos = pagePosition;
				lastPageIndex = docPagePosition.PageIndex;
				lastDPos = pos3D;
				lastCursorPositionInPDF = cursorLocation;
			}
		}

		/// <summary>
		/// After this, the document and page comparisons in DoRefreshPosition fail for the next
		/// call unless a remote ID is literally "-1", so a position is sent. The 3D position and
		/// cursor fields are left as they are.
		/// </summary>
		public override void ClearPositionCache()
		{
			lastDocID = "-1";
			lastPPos = "";
			lastPageIndex = -1;
		}

		/// <summary>
		/// Returns an empty list when there is no active document context, and throws when the
		/// active document is not in the session. sd is set to null at the start and then to the
		/// session document found for the active document.
		/// </summary>
		[HasAmbientContextDependencies]
		[RequiresMainThread]
		public override List<AlertSubject> GetAlertSubjects(IStudioSession ActiveSession, out IStudioSessionDocument sd)
		{
			sd = null;

			var activeContext = Core.ActiveDocumentContext;
			if (activeContext == null)
			{
				return new List<AlertSubject>();
			}

			var activeDoc = activeContext.Document;

			IEnumerable<AnnotationMarkup> annots;
			// Selected annotations take priority over active ones only when there is at least one
			// selected entry; entries that are not markups are left out.
			if ((activeContext.SelectedInGroupAnnotations).Select(a => a as AnnotationMarkup).Any())
			{
				// If every selected entry is a non-markup, this sequence is empty and so is the
				// result, even when active markups exist.
				annots = activeContext.SelectedInGroupAnnotations.OfType<AnnotationMarkup>();
			}
			else
			{
				annots = activeContext.ActiveAnnotations.OfType<AnnotationMarkup>();
			}

			sd = ActiveSession.SessionDocuments.FindSessionDocument(activeDoc);
			if (sd == null)
			{
				throw new System.Exception(Windows.Properties.Resources.ErrStrTheSessionDoesNotContainTheActiveDocument);
			}

			// Convert the IStudioSessionMarkup list into an AlertSubject list
			var selectedMarkupList = (from m in sd.SessionMarkups
									  where annots.Any(a => a.NameID == m.RemoteMarkup.Markup.NameID)
									  select new { id = m.MarkupID, annot = annots.First(a => a.NameID == m.RemoteMarkup.Markup.NameID) }).
									  Select(pair => new AlertSubject()
									  {
										  Type = "MarkupID",
										  Value = pair.id,
										  DisplayValue = pair.annot.Subject,
										  PagePosition = (new DocumentContext.PagePosition(activeContext, pair.annot.Page.Index)).ToString(),
										  Annot = pair.annot
									  }).ToList();

            // for any children of groups, remove the child (it will be included to the length of the parent)
            foreach (AlertSubject subject in selectedMarkupList.ToList()) {
                if (subject.Annot.IsGroupedChild) {
                    // A child is merged only when its own group parent is also in the list;
                    // otherwise it stays as a separate subject.
                    var found = selectedMarkupList.FirstOrDefault(a => a.Annot == subject.Annot.GroupParent as AnnotationMarkup);
                    if (found != null) {
                        // remove the child
                        selectedMarkupList.Remove(subject);

                        // append the parent name with child name
                        if (found.Annot.TreatAsGroup) {
                            if (found.ChildrenSubjects == null) {
                                found.ChildrenSubjects = new List<string>();
                            }
                            found.ChildrenSubjects.Add( subject.DisplayValue);
                            // Rebuilt from the parent's own subject each time, not from the
                            // current DisplayValue. For children "c1" and "c2", Aggregate gives "
                            // c1, c2," and TrimEnd leaves " c1, c2", so the text becomes nesting
                            // subject + " [P, c1, c2]".
                            found.DisplayValue = found.Annot.GroupNesting.Subject + " [" + found.Annot.Subject + "," + found.ChildrenSubjects.Aggregate("", (a, b) => a = a + " " + b + ",").TrimEnd(',') + "]";
                        }
                    }
                }
            }

            return selectedMarkupList;
		}

		/// <summary>
		/// Records "name?pageposition" for each session document that has a context and a page
		/// position. Active is filled in only when the active document is one of the session
		/// documents; it uses the document's FileName rather than the session name.
		/// </summary>
		[HasAmbientContextDependencies]
		[RequiresMainThread]
		public override SessionPersistentDocumentState GetPersistentSessionDocumentState(List<IStudioSessionDocument> SessionDocumentList)
		{
			var lastSessionDocumentState = new SessionPersistentDocumentState
			{
				Document = new List<string>()
			};
			var activeDocumentContext = Core.ActiveDocumentContext;

			Document activeDocument = null;
			foreach (var sessionDocument in SessionDocumentList)
			{
				var documentContext = Core.FindDocumentContext(sessionDocument.Document);
				if (documentContext != null && documentContext.GetPagePosition() != null)
				{
					lastSessionDocumentState.Document.Add(sessionDocument.Name + "?" + documentContext.GetPagePosition().ToString());
				}
				if (activeDocumentContext != null && sessionDocument.Document == activeDocumentContext.Document)
				{
					activeDocument = sessionDocument.Document;
				}
			}

			if (activeDocument == null)
			{
				return lastSessionDocumentState;
			}

			// Only checked for null; the page position below is read from the active context.
			var context = Core.FindDocumentContext(activeDocument);
			if (context == null)
			{
				return lastSessionDocumentState;
			}

			var pagePosition = activeDocumentContext.GetPagePosition();
			if (pagePosition != null)
			{
				lastSessionDocumentState.Active = activeDocumentContext.Document.FileName + "?" + pagePosition.ToString();
			}

			return lastSessionDocumentState;
		}

		[HasAmbientContextDependencies]
		[RequiresMainThread]
		public override IEnumerable<IARecordItem> GetRecordItems(bool includeFilteredReportItems)
		{
			DockTabStudio dockTabStudio = Core.DockTabs["Studio"] as DockTabStudio;
			if (dockTabStudio != null)
			{
				// The caller's filter flag is passed on to the session view's record control; a
				// missing dock tab gives an empty list.
				return dockTabStudio.StudioPanel.SessionView.RecordControl.GetItems(includeFilteredReportItems);
			}

			return new List<ARecordItem>();
		}

		public override void InitializeStudioManager()
		{
			DockTabStudio dockTabStudio = Core.DockTabs["Studio"] as DockTabStudio;
			// The dock tab must get the client before ResolveDMSConfig runs, because that method
			// resolves the same client.
			dockTabStudio.StudioClient = Mirilix.Studio.Client.StudioManager.Client;//Link the one from studio container with the Studio DockTab
			ResolveDMSConfig();
		}

		/// <summary>
		/// The DMS config and hostname provider are released only when ReleaseStudioClient reports
		/// success; otherwise everything is left in place and false is returned.
		/// </summary>
		public override bool Disconnect()
		{
			if (ReleaseStudioClient())
			{
				ReleaseDMSConfig();
				ReleaseHostnameProvider();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Runs once per registration: it registers the Studio project factory, copies the user
		/// name and password from the credentials provider into a new "Studio Project" config,
		/// initializes it and adds it to the manager's list. If no DMSStudioProject instance exists
		/// after that, it logs a silent message but still returns the config.
		/// </summary>
		private ADMSConfig ResolveDMSConfig()
		{
			if (dmsConfig == null)
			{
				DMSManager manager = DMSManager.Get();
				var factory = new DMSStudioProjectFactory(manager);
				manager.RegisterFactory(factory);

				var credentials = ResolveCredentialsProvider();

				var studio = ResolveStudioClient();

				dmsConfig = Core.DMSManager.CreateNewDMSConfig("Studio Project", -1);
				dmsConfig.LoginName = credentials.UserName;
				dmsConfig.Password = credentials.Password;
				dmsConfig.Initialize();

				Core.DMSManager.ADMSConfigs.Add(dmsConfig);

				if (DMSStudioProject.Instance == null)
				{
					PDFUtil.Report.MsgSilent("Studio Projects Failed to Initialize!");
				}
			}

			return dmsConfig;
		}

		private void ReleaseDMSConfig()
		{
			if (DMSStudioProject.Instance != null)
			{
				DMSStudioProject.Instance.Uninitialize();
			}

			// Removes every DMSStudioProjectConfig in the list, not just the one stored in
			// dmsConfig.
			Core.DMSManager.ADMSConfigs.RemoveAll((item) => item is DMSStudioProjectConfig);
			dmsConfig = null;
		}

		/// <summary>
		/// Does nothing when the URL matches the saved preference, unless pForce is set. The Uri
		/// constructor throws on a malformed host before any disconnect. After a successful
		/// Disconnect, it saves the preference, switches the server provider, starts StudioManager
		/// again, and signs in only if pLogin is set.
		/// </summary>
		[RequiresMainThread]
		[HasAmbientContextDependencies]
		public override void ChangeServers(string pNewServerURL, bool pLogin, bool pForce = false)
		{
			if (pNewServerURL == APreferences.Keg.StudioURL && !pForce)
			{
				return;
			}
			var uri = new Uri(@"https://" + pNewServerURL);

			if (Disconnect())
			{
				APreferences.Keg.StudioURL = pNewServerURL;
				var im = ResolveServerProvider();
				im.ChangeActiveServer(pNewServerURL);

				// Re-initialize studio manager for the new URL
				Mirilix.Studio.Client.StudioManager.Initialize();

				if (pLogin)
				{
					DockTabStudio dockTabStudio = Core.DockTabs["Studio"] as DockTabStudio;
					dockTabStudio.StudioPanel.SignInOnline();
				}
			}
		}

		public override IStudioSessionMarkupOrderManager BuildMarkupOrderManager(StudioSession studioSession)
		{
			return new SessionMarkupOrderManager(studioSession);
		}

		public override bool CurrentInteractionKeyIsStudioFollow
		{
			get
			{
				return Core.InputManager.CurrentInteraction.Key == "StudioFollow";
			}
		}

		public override Documents Documents { get { return Core.Documents; } }

		[HasAmbientContextDependencies]
		public override int GetPageIndexFromPagePosition(string pPagePosition)
		{
			return DocumentContext.PagePosition.GetPageIndex(pPagePosition);
		}

		public override IStudioStrings Strings
		{
			get
			{
				return mStrings ?? (mStrings = new StudioStringManager());
			}
		}

		public override IStudioDialogs Dialogs
		{
			get
			{
				return mDialogs ?? (mDialogs = new RevuStudioDialogs());
			}
		}

		[WaitsForUserInput]
		[HasAmbientContextDependencies]
		[HasValidationLogic]
		[RequiresMainThread]
		public override List<IStudioSessionDocument> HandleAddFiles(Mirilix.Studio.Client.SessionDocuments pDocuments, Document pDocument)
		{
			// the document comes from a DMS
			if (pDocument.DMSDocument != null)
			{
				List<ADMSDocument> files = new List<ADMSDocument>()
				{
					pDocument.DMSDocument as ADMSDocument
				};
				return SessionDocumentsPanel.HandleAddFiles(pDocuments, files);
			}

			// otherwise proceed assuming there is a local disk file.
			return SessionDocumentsPanel.HandleAddFiles(pDocuments, new string[] { pDocument.LocalFileName });
		}

		public override IProjectContext BuildProjectContext(ICredentialsProvider credentials, IStudioProject sourceProject, IStudioWebService webService)
		{
			return new ProjectContext(credentials, sourceProject, webService);
		}

		public override void DoMigrationWorkflow()
		{
			// The cache migration runs before the workflow, which is wrapped in
			// SafeWorkflowContext before Execute.
			SessionCacheMigrationToLocalAppData.PerformMigration();

			IWorkflow migrationWorkflow = new MigrationWorkflow(
				ResolveUserCodeProvider(),
				ResolveHostnameProvider(),
				ResolveUserAgentProvider(),
				ResolveCredentialsProvider(),
				ResolvePendingChangesCacheService()
				);

			migrationWorkflow = new SafeWorkflowContext(migrationWorkflow);

			migrationWorkflow.Execute();
		}

		public override IPendingChangesService CreatePendingChangesService(IProjectContext projectContext)
		{
			// Uses the cache service held by StudioManager together with the resolved web service
			// reference.
			return new PendingChangesService(Mirilix.Studio.Client.StudioManager.PendingChangesCacheService, projectContext, ResolveWebServiceReference());
		}

		public override void DoEvents()
		{
			System.Windows.Forms.Application.DoEvents();
		}

		public override void Log(Exception e)
		{
			LogStatic(e);
		}

		/// <summary>
		/// Logs the exception and only its first inner exception; deeper inner exceptions are not
		/// walked.
		/// </summary>
		public static void LogStatic(Exception e)
		{
			PDFUtil.Report.ErrSilent(e);
			if (e.InnerException != null)
			{
				PDFUtil.Report.Err("Also captured the following inner exception...");
				PDFUtil.Report.ErrSilent(e.InnerException);
			}
		}

		public override void Log(string message)
		{
			PDFUtil.Report.MsgSilent(message);
		}
		public override void SetDefaultInteraction()
		{
			// Runs the reset on the main thread: it goes through the invoker when called from
			// another thread and runs directly otherwise. This asks Core for the invoker each time
			// instead of using the one GetInvoker caches.
			Action setDefaultInteraction = () =>
			Core.InputManager.SetDefaultInteraction();
			var invoker = Core.GetInvoker();

			if (invoker.InvokeRequired)
			{
				invoker.Invoke(setDefaultInteraction);
			}
			else
			{
				setDefaultInteraction();
			}
		}

		#endregion
	}
}
