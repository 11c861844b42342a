/*
 * Lets the user place named matchlines and spaces, export them to a JSON file and import them
 * back, and stitch spaces into new documents. Stitching takes a snapshot of each space and lines
 * up snapshots whose matchlines share a name. Each command is a RelayCommand whose can-execute
 * check is raised again by many document, annotation and space events. CanStitch also acts as the
 * validator: it fills the two problem lists and BottomText, and finds connected groups of spaces
 * with a breadth-first search. DoStitch runs Dbvm_OnProgressProcess on a background task behind a
 * progress dialog and places snapshots on the main thread. When automatic alignment fails, the run
 * pauses on _continueSync until Continue or Cancel, while Flip and LockToMatchline re-align the
 * hand-placed snapshot.
 */
using Mirilix.Autoalignment;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFTypes;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.AutoAlignment;
using Mirilix.Windows.Support.Text;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Spaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using DialogResult = System.Windows.Forms.DialogResult;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace Mirilix.Windows.Tabs
{
	using Redline = Mirilix.Framework.Redline;
	using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

	public class DockTabStitchingViewModel : ViewModel, IDockTabDataContext
	{
		/// <summary>
		/// Status line at the top of the tab; it starts with the initial stitching hint until an
		/// action replaces it.
		/// </summary>
		private string _topText = CoreLoc.Translated.StrStitchInitialMsg;
		private string _bottomText;
		/// <summary>
		/// Set only when a stitch run fails. While it is non-empty, CanStitch leaves the failure
		/// text in BottomText instead of writing the ready message. Each new run clears it.
		/// </summary>
		private string _errorMessage;
		private const string _fileExtension = ".json";
		/// <summary>
		/// The last name the user typed for a matchline; it prefills the next name prompt.
		/// </summary>
		private string _lastEnteredMatchlineName;
		private bool _canStitch;
		/// <summary>
		/// Number of spaces holding matchlines, counted by the last CanStitch; a stitch run divides
		/// snapshots made by this value to get its progress.
		/// </summary>
		private int _spacesCount;
		/// <summary>
		/// Number of connected space groups at the last stitchable check; when it is above one,
		/// output documents get a number after their name.
		/// </summary>
		private int _outputFileCount;
		/// <summary>
		/// The running background stitch task; CanStitch refuses while it is waiting or running, so
		/// a second stitch cannot start over the first.
		/// </summary>
		private Task _stitchTask;
		/// <summary>
		/// A cancelled source stays cancelled, so DoStitch replaces it before a new run.
		/// </summary>
		private CancellationTokenSource _cancelStitching = new CancellationTokenSource();
		/// <summary>
		/// OnDocClosed handlers added during a manual fallback; Continue and Cancel unsubscribe and
		/// clear them.
		/// </summary>
		private readonly List<HandlerDocumentBool> _toUnsubscribe = new List<HandlerDocumentBool>();

		/// <summary>
		/// Rebuilt on every CanStitch call: one entry per matchline name that occurs only once.
		/// </summary>
		public List<UnmatchedMatchline> UnmatchedMatchlines { get; set; } = new List<UnmatchedMatchline>();

		/// <summary>
		/// Rebuilt on every CanStitch call: matchlines that lie in no space.
		/// </summary>
		public List<MatchlineOutsideOfSpace> MatchlinesOutsideOfSpaces { get; set; } = new List<MatchlineOutsideOfSpace>();

		private bool _continueVisible;

		/// <summary>
		/// Created with a count of zero at each manual fallback. The paused stitch run awaits it,
		/// and Continue or Cancel releases it.
		/// </summary>
		private SemaphoreSlim _continueSync;

		/// <summary>
		/// Matchline of the anchor snapshot during manual placement; Flip and LockToMatchline align
		/// on its name.
		/// </summary>
		private AnnotationMatchline _manualMatchline1;

		/// <summary>
		/// Snapshot already placed, which the manually placed one is aligned against.
		/// </summary>
		private AnnotationBRXStamp _manuallyPlacingSnapshot1;

		/// <summary>
		/// Snapshot the user is placing by hand; it is looked up again by NameID before each
		/// re-alignment.
		/// </summary>
		private AnnotationBRXStamp _manuallyPlacingSnapshot2;

		private Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics = UtilitiesFactory.Worker.GetAnalytics();

		#region Setup

		public DockTabStitchingViewModel()
		{
			// Initialize RelayCommands for XAML bindings
			Save = new RelayCommand<object>(DoSave, CanSaveClear);
			// Load and the Add commands only need an editable active document, while Save and
			// Clear also need a matchline to exist.
			Load = new RelayCommand<object>(DoLoad, HasDocumentAndCanEdit);
			Clear = new RelayCommand<object>(DoClear, CanSaveClear);
			AddMatchline = new RelayCommand<object>(DoAddMatchline, HasDocumentAndCanEdit);
			AddRegion = new RelayCommand<object>(DoAddRegion, HasDocumentAndCanEdit);
			Stitch = new RelayCommand<object>(DoStitch, CanStitch);
			ContinueStitching = new RelayCommand<object>(DoContinueStitching);
			CancelStitching = new RelayCommand<object>(DoCancelStitching);
			Flip = new RelayCommand<object>(DoFlip);

			// Register events to update UI-------------------------

			// Refresh tab whenever the active revu panel is updated
			Redline.Core.OnDocumentContextSwitch += (context) => { RefreshCanSaveLoadClear(); };
			// Raising Stitch makes bound controls query CanStitch again, which rebuilds the
			// problem lists and texts from all open documents.
			Redline.Core.OnDocumentContextOpened += delegate { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.OnDocumentContextClosed += delegate { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); RefreshCanSaveLoadClear(); };
			Redline.Core.Documents.OnAnnotationAdd += a =>
			{
				// Annotations added to temporary documents do not re-check Stitch.
				if (!a.Document.IsTemp) Stitch.RaiseCanExecuteChanged(MainThreadInvoker); RefreshCanSaveLoadClear();
			};
			Redline.Core.Documents.OnAnnotationUpdate += a => { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.Documents.OnAnnotationDeleteTransactionEnd += a => { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.BatchAnnotationManager.OnEndBatch += delegate { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.OnAnnotationsRebuild += (a, b) => { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.Documents.OnSpaceAdded += a => { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.Documents.OnSpaceEdited += a => { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.Documents.OnSpaceDeleted += a => { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.Documents.OnSpacesRebuild += delegate { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); };
			Redline.Core.Documents.OnDocSaved += a => { Stitch.RaiseCanExecuteChanged(MainThreadInvoker); RefreshCanSaveLoadClear(); };
			// Every can-execute check and the text setters depend on Entitled, so an entitlement
			// change must re-check all commands.
			UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged += DockTabStitchingViewModel_EntitlementChanged;
		}

		private void DockTabStitchingViewModel_EntitlementChanged(object sender, EventArgs e)
		{
			Stitch.RaiseCanExecuteChanged(MainThreadInvoker);
			RefreshCanSaveLoadClear();
		}

		public string TopText
		{
			get => _topText;
			private set
			{
				// When not entitled, the value is dropped and the text stays at its last entitled
				// value.
				if (!Entitled) return;
				_topText = value;
				RaisePropertyChanged("TopText");
			}
		}

		public string BottomText
		{
			get => _bottomText;
			private set
			{
				// Same entitlement gate as TopText.
				if (!Entitled) return;
				_bottomText = value;
				RaisePropertyChanged("BottomText");
			}
		}

		private List<AnnotationMatchline> GetMatchlinesFromActiveDocument()
		{
			// Assumes an active document exists; callers reach this only after their can-execute
			// check has seen one.
			return Redline.Core.ActiveDocument.Annotations.OfType<AnnotationMatchline>().ToList();
		}

		private List<AnnotationMatchline> GetMatchlinesFromOpenDocuments()
		{
			// Documents that are closing are left out, so their matchlines neither count toward
			// stitching nor get stitched.
			IEnumerable<Document> source = from a in Redline.Core.Documents
										   where !a.IsClosing
										   select a;
			return (from doc in source
					from a in doc.Annotations.OfType<AnnotationMatchline>()
					select a).ToList();
		}

		#endregion Setup

		#region Save/Load/Clear

		public RelayCommand<object> Save { get; set; }

		internal void RefreshCanSaveLoadClear()
		{
			// Raises all edit commands together because each depends on the active document and
			// its comment permission.
			Save.RaiseCanExecuteChanged(MainThreadInvoker);
			Load.RaiseCanExecuteChanged(MainThreadInvoker);
			Clear.RaiseCanExecuteChanged(MainThreadInvoker);
			AddRegion.RaiseCanExecuteChanged(MainThreadInvoker);
			AddMatchline.RaiseCanExecuteChanged(MainThreadInvoker);
		}

		public bool CanSaveClear(object obj)
		{
			// Needs entitlement, an active document that allows commenting, and at least one
			// matchline, so an empty export or clear is never offered.
			return Entitled && Redline.Core.ActiveDocument != null
					&& Redline.Core.ActiveDocument.DocSecurityFlags.CanComment
					&& Redline.Core.ActiveDocument.Annotations.OfType<AnnotationMatchline>().Any();
		}

		public bool CanEdit => HasDocumentAndCanEdit(null);

		public bool HasDocumentAndCanEdit(object obj)
		{
			// Both checks run before the document's flags are read, so a missing active document
			// returns false instead of failing.
			return Entitled && Redline.Core.ActiveDocument != null
					&& Redline.Core.ActiveDocument.DocSecurityFlags.CanComment;
		}

		/// <summary>
		/// Exports the active document's matchlines and their spaces as indented JSON. Indices link
		/// the three lists: a region names its document by docId, and a matchline names its region
		/// by regionId, or -1 when it lies outside any space. Example: matchlines A and B in space
		/// S and C in no space give Docs [0], Regions [S as 0], and matchlines A→0, B→0, C→-1.
		/// </summary>
		private void DoSave(object obj)
		{
			try
			{
				_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Export Start");
				// The suggested path is built whole and then split into the dialog's file name and
				// initial directory.
				string suggestedName = "%DESKTOP%\\";
				suggestedName += Path.GetFileNameWithoutExtension(Redline.Core.ActiveDocument.FileName);
				suggestedName += _fileExtension;
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.DefaultExt = _fileExtension;
				sfd.FileName = Path.GetFileName(suggestedName);
				sfd.InitialDirectory = Path.GetDirectoryName(suggestedName);
				sfd.OverwritePrompt = true;
				sfd.Filter = CoreLoc.Translated.StrFilterMatchlineAndSpaceJSON;
				sfd.Title = string.Format(CoreLoc.Translated.StrExportMatchlinesAndSpacesFromX, Path.GetFileNameWithoutExtension(Redline.Core.ActiveDocument.FileName));
				if (sfd.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
				{
					List<AnnotationMatchline> matchlines = GetMatchlinesFromActiveDocument();
					// Every matchline comes from the active document, so this list holds just that
					// document.
					List<Document> documents = matchlines.Select(a => a.Document).Distinct().ToList();
					List<Space> spaces = matchlines.Where(a => a.Space != null).Select(a => a.Space).Distinct().ToList();
					// A region id is the space's position in the spaces list; this map lets each
					// matchline look up its space's id.
					Dictionary<Space, int> spaceToRegionId = spaces.Select((space, index) => new { Space = space, Index = index }).ToDictionary(pair => pair.Space, pair => pair.Index);
					var stitchingState = new StitchingState
					{
						Docs = documents.Select((doc, index) => new StitchingState.Doc { docId = index, name = Path.GetFileName(doc.FileName), path = doc.FileName }).ToList(),
						Regions = spaces.Select((region, index) => new StitchingState.Region { docId = documents.IndexOf(region.Document), regionId = index, pageIndex = region.Page.Index, Path = region.Path.Select(polypointitem => polypointitem.Point).ToList() }).ToList(),
						Matchlines = matchlines.Select(annot => new StitchingState.Matchline { name = annot.Subject, regionId = annot.Space == null ? -1 : spaceToRegionId[annot.Space], Start = annot.StartPoint, End = annot.EndPoint }).ToList()
					};
					// Errors from the dialog, serialization or writing reach the catch, which
					// reports them and shows the message.
					string text = JsonConvert.SerializeObject(stitchingState, Formatting.Indented);
					File.WriteAllText(sfd.FileName, text);
					_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Export Success");
				}
			}
			catch (Exception ex)
			{
				_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Export Failure");
				PDFUtil.Report.Err(ex);
				Redline.Core.DoErrorMessage(ex.Message);
			}
		}

		/// <summary>
		/// Value types serialized by Newtonsoft; DoLoad reads back the same shape, so renaming
		/// fields changes the file format.
		/// </summary>
		private struct StitchingState
		{
			public struct Region
			{
				public int docId;

				public int regionId;

				public int pageIndex;

				public List<BBPointF> Path;
			}

			public struct Matchline
			{
				public string name;

				public int regionId;

				public BBPointF Start;

				public BBPointF End;
			}

			public struct Doc
			{
				public int docId;

				public string name;

				public string path;
			}

			public List<Doc> Docs { get; set; }

			public List<Region> Regions { get; set; }

			public List<Matchline> Matchlines { get; set; }
		}

		public RelayCommand<object> Load { get; set; }

		/// <summary>
		/// Imports a saved state into the active document, whatever docId the regions carry. Each
		/// region is found or created as a space on the page at pageIndex. Each matchline is then
		/// added to the page of its region's space, all inside one document transaction and one
		/// annotation batch.
		/// </summary>
		private void DoLoad(object obj)
		{
			// These track what is open, so the catch can close the batch and end the transaction
			// when an import fails midway.
			Document transactionDocument = null;
			bool batchOpen = false;
			try
			{
				_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Import Start");
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.DefaultExt = _fileExtension;
				openFileDialog.InitialDirectory = "%DESKTOP%";
				openFileDialog.Filter = CoreLoc.Translated.StrFilterMatchlineAndSpaceJSON;
				openFileDialog.Title = string.Format(CoreLoc.Translated.StrImportMatchlinesAndSpacesIntoX, Path.GetFileNameWithoutExtension(Redline.Core.ActiveDocument.FileName));
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					StitchingState stitchingState = JsonConvert.DeserializeObject<StitchingState>(File.ReadAllText(openFileDialog.FileName));
					Document activeDocument = Redline.Core.ActiveDocument;
					activeDocument.TransactionStart(CoreLoc.Translated.StrImportMatchlines, DocTransRebuildEnum.AnnotsDirty, null);
					transactionDocument = activeDocument;
					Dictionary<int, Space> spaces = new Dictionary<int, Space>();
					if (stitchingState.Regions.Any())
					{
						IEnumerable<IGrouping<int, StitchingState.Region>> source = from region in stitchingState.Regions
																					group region by region.docId;
						foreach (IGrouping<int, StitchingState.Region> regionGroup in source)
						{
							foreach (StitchingState.Region region in regionGroup)
							{
								Page page = activeDocument.Pages[region.pageIndex];
								// Reuses an existing space on the page whose path points compare
								// equal, pair by pair, to the saved ones.
								Space space = page.Spaces.FirstOrDefault((Space a) => a.Path.Zip(region.Path, (PolyPointItem p1, BBPointF p2) => p1.Point.Equals(p2)).All((bool x) => x));
								if (space == null)
								{
									List<PolyPointItem> room = region.Path.Select(point => new PolyPointItem(point)).ToList();
									// Named from the document's file name and the page label, the
									// same scheme DoAddRegion uses.
									space = CreateSpace(page, page.Document.JavaScriptContext.JSDoc.documentFileName + ", " + page.PageLabel(), room);
									// CreateSpace returns null when the new outline crosses a
									// sibling or parent, which aborts the whole import with a
									// conflict message.
									if (space == null)
									{
										throw new Exception(CoreLoc.Translated.ErrStrStitchSpaceConflict);
									}
								}
								ImportSpace(page, space);
								// A regionId that appears twice in the file makes Add throw, and
								// the import ends in the catch.
								spaces.Add(region.regionId, space);
							}
						}
					}
					List<StitchingState.Matchline> matchlines = stitchingState.Matchlines;
					Redline.Core.BatchAnnotationManager.Begin(activeDocument, CoreLoc.Translated.StrImportMatchlines);
					batchOpen = true;
					foreach (StitchingState.Matchline matchline in matchlines)
					{
						// Matchlines saved with regionId -1, or with an id not in the file, are
						// skipped.
						if (!spaces.TryGetValue(matchline.regionId, out Space matchlineSpace))
						{
							continue;
						}
						Page matchlinePage = matchlineSpace.Page;
						// The saved space only supplies the page; the new annotation is given no
						// space here.
						LoadMatchlineAnnotation(matchlinePage, matchline.name, matchline.Start, matchline.End);
					}
					// Both flags are cleared before closing, so an exception in the closing calls
					// does not make the catch close them a second time.
					batchOpen = false;
					Redline.Core.BatchAnnotationManager.End(activeDocument, CoreLoc.Translated.StrImportMatchlines);
					transactionDocument = null;
					activeDocument.TransactionEnd();
					Redline.Core.RefreshDocument(activeDocument);
					RefreshCanSaveLoadClear();
				}
				_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Import Success");
			}
			catch (Exception ex)
			{
				if (batchOpen)
				{
					Redline.Core.BatchAnnotationManager.End(transactionDocument, CoreLoc.Translated.StrImportMatchlines);
				}
				transactionDocument?.TransactionEnd();
				PDFUtil.Report.Err(ex);
				Redline.Core.DoErrorMessage(ex.Message);
				_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Import Failure");
			}
		}

		/// <summary>
		/// True only when the outlines cross: the two spaces intersect but neither contains the
		/// other. Example: a space lying wholly inside another intersects it, yet returns false, so
		/// nesting is allowed while partial overlap is not.
		/// </summary>
		private static bool HaveIntersectingPerimeters(Space space1, Space space2)
		{
			if (!space1.IntersectsWithSpace(space2, 0f, 0f))
			{
				return false;
			}
			if (space1.InsideOfSpace(space2, 0f, 0f) || space1.EnclosesSpace(space2, 0f, 0f))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adds a space under the parent that FindParent returns, or at page level. The new space
		/// is deleted again and null returned if its outline crosses any sibling or the parent.
		/// Existing siblings lying wholly inside it then become its children.
		/// </summary>
		private Space CreateSpace(Page page, string name, List<PolyPointItem> room)
		{
			Document document = page.Document;
			if (page == null || document == null)
			{
				return null;
			}
			Space space = AddSpace.FindParent(page, room);
			// Siblings are captured before the new space is added, so the list never contains the
			// new space itself.
			List<Space> list = ((space != null) ? space.ToList() : page.Spaces.ToList());
			Space space2 = ((space != null) ? space.AddSpace() : page.AddSpace());
			space2.Title = name;
			space2.Path = room;
			// The path must be assigned first because the intersection tests use the outline.
			if (list.FirstOrDefault((Space sibling) => HaveIntersectingPerimeters(space2, sibling)) != null || (space != null && HaveIntersectingPerimeters(space2, space)))
			{
				page.DeleteSpace(space2);
				return null;
			}
			space2.Rebuild();
			List<Space> list2 = list.Where((Space sibling) => sibling.InsideOfSpace(space2, 0f, 0f)).ToList();
			if (list2.Any())
			{
				// Example: drawing a large space around two existing siblings moves both under it,
				// and the new space is rebuilt again.
				page.ReparentSpaces(list2, space2);
				space2.Rebuild();
			}
			return space2;
		}

		public RelayCommand<object> Clear { get; set; }

		/// <summary>
		/// Deletes every matchline in the active document together with the space each lies in,
		/// within one transaction. The early returns leave before the success event is recorded.
		/// </summary>
		private void DoClear(object obj)
		{
			_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Clear Start");
			Document activeDocument = Redline.Core.ActiveDocument;
			if (activeDocument == null)
			{
				return;
			}
			List<AnnotationMatchline> list = activeDocument.Annotations.OfType<AnnotationMatchline>().ToList();
			if (!list.Any())
			{
				return;
			}
			activeDocument.TransactionStart(CoreLoc.Translated.StrClearMatchlines, DocTransRebuildEnum.AnnotsDirty | DocTransRebuildEnum.AnnotsNew, Redline.Core.ActiveDocumentContext.GetPagePosition());
			foreach (AnnotationMatchline item in list)
			{
				if (item.Space != null)
				{
					item.Page.DeleteSpace(item.Space);
				}
				item.Page.Annotations.Delete(item);
			}
			activeDocument.TransactionEnd();
			Redline.Core.RefreshDocument();
			Stitch.RaiseCanExecuteChanged();
			RefreshCanSaveLoadClear();
			_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Clear Success");
		}

		#endregion Save/Load/Clear

		#region Add Matchline

		public RelayCommand<object> AddMatchline { get; set; }

		private void DoAddMatchline(object obj)
		{
			_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Add Matchline Clicked");
			DoAddMatchlineText(obj);
		}

		/// <summary>
		/// Collects two clicks and a name, then adds the matchline. A non-empty text skips the name
		/// prompt; the unmatched-list action uses this to place a partner under an existing name.
		/// Cancelling any step restores the previous TopText.
		/// </summary>
		private void DoAddMatchlineText(object obj, string text = "")
		{
			string topText = TopText;
			Redline.Core.InputManager.CurrentInputAnnotation = null;
			TopText = CoreLoc.Translated.StrAddMatchlineMsg1;
			// A false result means the user cancelled picking the point.
			if (!Revu.Application.GetPoints(1, false, out var gpage, null, 0, false, out var gpoints))
			{
				TopText = topText;
				return;
			}
			BBPointF p = gpoints.Single();
			Document document = gpage.Document;
			var firstPageIndex = gpage.Index;
			TopText = CoreLoc.Translated.StrAddMatchlineMsg2;
			if (!Revu.Application.GetPoints(1, false, out gpage, null, 0, false, out gpoints))
			{
				TopText = topText;
				return;
			}
			// Both points must be on the same page of the same document; otherwise the exception
			// goes to the command's caller.
			if (gpage.Document != document || gpage.Index != firstPageIndex)
			{
				throw new Exception("Matchline points must be on the same page");
			}
			BBPointF item = gpoints.Single();
			if (string.IsNullOrEmpty(text))
			{
				TopText = CoreLoc.Translated.StrAddMatchlineMsgName;
				text = TextPrompt(CoreLoc.Translated.StrAddMatchlineMsgNamePrompt, CoreLoc.Translated.StrAddMatchline);
				if (text == null)
				{
					TopText = topText;
					return;
				}
				// Only names the user typed are remembered, not names passed in.
				_lastEnteredMatchlineName = text;
			}
			TopText = topText;
			LoadMatchlineAnnotation(gpage, text, p, item);
			Redline.Core.RefreshDocument(gpage.Document);
		}

		private string TextPrompt(string prompt, string title)
		{
			InputBoxViewModel inputBoxViewModel = new InputBoxViewModel(title, prompt, "", displayCancelButton: true);
			inputBoxViewModel.Value = (_lastEnteredMatchlineName ?? "");
			// Returns null on Cancel and on a blank or whitespace entry, and callers treat both as
			// cancelling.
			if (inputBoxViewModel.DialogService.ShowModal(inputBoxViewModel) == BBDialogResult.OK && !string.IsNullOrWhiteSpace(inputBoxViewModel.Value))
			{
				return inputBoxViewModel.Value;
			}
			return null;
		}

		/// <summary>
		/// Each matchline gets its own transaction at the current page position, so it can be
		/// undone alone.
		/// </summary>
		private AnnotationMatchline AddMatchlineAnnotation(Page page, string subject, BBPointF p1, BBPointF p2)
		{
			Document document = page.Document;
			DocumentContext documentContext = Redline.Core.FindDocumentContext(document);
			document.TransactionStart(CoreLoc.Translated.StrAddMatchline, DocTransRebuildEnum.AnnotsNew, documentContext.GetPagePosition());
			AnnotationMatchline obj = page.Annotations.Add(AnnotationTypeEnu.Matchline) as AnnotationMatchline;
			obj.SetLinePoints(p1, p2);
			obj.Subject = subject;
			obj.Rebuild();
			document.TransactionEnd();
			return obj;
		}

		private void LoadMatchlineAnnotation(Page page, string subject, BBPointF p1, BBPointF p2)
		{
			// The message says whether the new matchline landed inside a space, read from the
			// annotation after it is rebuilt.
			if (AddMatchlineAnnotation(page, subject, p1, p2).Space != null)
			{
				TopText = CoreLoc.Translated.StrNewMatchlineWithSpaceMsg;
			}
			else
			{
				TopText = CoreLoc.Translated.StrNewMatchlineNoSpaceMsg;
			}
		}

		/// <summary>
		/// Outlines a snapshot's rectangle with a polygon whose corners go bottom-left,
		/// bottom-right, top-right, top-left.
		/// </summary>
		private AnnotationPolygon AddDebugBBox(AnnotationBRXStamp snap, Document doc, Page page, string subject)
		{
			doc.TransactionStart("Add Debug BBox");
			DocumentContext documentContext = Redline.Core.FindDocumentContext(doc);
			doc.TransactionStart(CoreLoc.Translated.StrAddMarkup, DocTransRebuildEnum.AnnotsNew, documentContext.GetPagePosition());
			AnnotationPolygon obj = page.Annotations.Add(AnnotationTypeEnu.Polygon) as AnnotationPolygon;
			BBRectangleF rectangleF = snap.RectangleF;
			List<PolyPointItem> points = new List<PolyPointItem>
			{
				new PolyPointItem(rectangleF.BottomLeft),
				new PolyPointItem(rectangleF.BottomRight),
				new PolyPointItem(rectangleF.TopRight),
				new PolyPointItem(rectangleF.TopLeft)
			};
			obj.Points = points;
			obj.Subject = subject;
			obj.Rebuild();
			doc.TransactionEnd();
			return obj;
		}

		#endregion Add Matchline

		#region Add Region

		public RelayCommand<object> AddRegion { get; set; }

		private void DoAddRegion(object obj)
		{
			_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Add Space Clicked");
			TopText = CoreLoc.Translated.StrAddStitchSpaceMsg;
			Redline.Core.InputManager.CurrentInputAnnotation = null;
			// The user picks or draws a space; it is named from the file name and page label, as
			// in DoLoad.
			if (Revu.Application.GetSpace(out var page, out var space, (Page p) => p.Document.JavaScriptContext.JSDoc.documentFileName + ", " + p.PageLabel()))
			{
				ImportSpace(page, space);
			}
		}

		/// <summary>
		/// Changes no data: it only reports whether the space already holds matchlines on that page
		/// and re-checks Stitch.
		/// </summary>
		private void ImportSpace(Page page, Space space)
		{
			if (!(from a in page.Annotations.OfType<AnnotationMatchline>()
				  where a.Space == space
				  select a).Any())
			{
				TopText = CoreLoc.Translated.StrNewSpaceNoMatchlinesMsg;
			}
			else
			{
				TopText = CoreLoc.Translated.StrNewSpaceWithMatchlinesMsg;
			}
			Stitch.RaiseCanExecuteChanged();
		}

		#endregion Add Region

		#region Stitch

		/// <summary>
		/// Besides deciding whether Stitch is enabled, this rebuilds both problem lists, sets
		/// BottomText, and records the space and group counts for the next run. It checks, in
		/// order: no running task, entitlement, at least one matchline in a space, unique names
		/// within each space, and at least one group of two or more connected spaces.
		/// </summary>
		private bool CanStitch(object obj)
		{
			if (_stitchTask != null && (_stitchTask.Status == TaskStatus.WaitingForActivation || _stitchTask.Status == TaskStatus.WaitingToRun || _stitchTask.Status == TaskStatus.Running))
			{
				return false;
			}
			if (!Entitled)
			{
				return false;
			}
			List<AnnotationMatchline> matchlinesFromOpenDocuments = GetMatchlinesFromOpenDocuments();
			// Only matchlines inside a space become nodes, but the name map below also holds
			// matchlines outside spaces.
			Dictionary<Space, List<AnnotationMatchline>> matchlinesBySpace = matchlinesFromOpenDocuments.Where((AnnotationMatchline a) => a.Space != null).GroupBy((AnnotationMatchline a) => a.Space).ToDictionary((IGrouping<Space, AnnotationMatchline> group) => group.Key, (IGrouping<Space, AnnotationMatchline> group) => group.ToList());
			Dictionary<string, List<AnnotationMatchline>> matchlinesByName = matchlinesFromOpenDocuments.GroupBy((AnnotationMatchline a) => a.Subject).ToDictionary((IGrouping<string, AnnotationMatchline> group) => group.Key, (IGrouping<string, AnnotationMatchline> group) => group.ToList());
			// A name used exactly once has no partner. Its Mark action starts the add-matchline
			// flow with that name, so the user places the partner.
			UnmatchedMatchlines = matchlinesByName.Where((KeyValuePair<string, List<AnnotationMatchline>> a) => a.Value.Count == 1).Select((KeyValuePair<string, List<AnnotationMatchline>> a) => new UnmatchedMatchline(a.Value.First(), delegate (object sender)
			{
				if (HasDocumentAndCanEdit(null))
				{
					DoAddMatchlineText(sender, a.Value.First().Subject);
				}
			}, this)).ToList();
			RaisePropertyChanged("UnmatchedMatchlines");
			// Mark zooms to the line's page when it is not the active one, then starts adding a
			// space around it.
			MatchlinesOutsideOfSpaces = matchlinesFromOpenDocuments.Where((AnnotationMatchline line) => line.Space == null).Select((AnnotationMatchline line) => new MatchlineOutsideOfSpace(line, delegate
			{
				if (HasDocumentAndCanEdit(null))
				{
					DocumentContext documentContext = Redline.Core.FindDocumentContext(line.Document);
					if (documentContext != null && documentContext.ActivePage != line.Page)
					{
						documentContext.ZoomFitMarkup(line, true);
						documentContext.ZoomFit(ZoomFitEnu.Page);
					}
					DoAddRegion(null);
				}
			}, this)).ToList();
			RaisePropertyChanged("MatchlinesOutsideOfSpaces");
			// No matchline lies in a space, so there is nothing to stitch.
			if (matchlinesBySpace.Count == 0)
			{
				BottomText = "";
				CanStitchValue = false;
				return false;
			}
			// Names must be unique within one space. Example: space S with A, A and B has 2
			// distinct names but 3 matchlines, so it is reported as two matchlines named A in S.
			IEnumerable<KeyValuePair<Space, List<AnnotationMatchline>>> spacesWithDuplicateNames = matchlinesBySpace.Where((KeyValuePair<Space, List<AnnotationMatchline>> a) => a.Value.Select((AnnotationMatchline b) => b.Subject).Distinct().Count() != a.Value.Count);
			if (spacesWithDuplicateNames.Any())
			{
				string text = "";
				foreach (KeyValuePair<Space, List<AnnotationMatchline>> spaceEntry in spacesWithDuplicateNames)
				{
					foreach (IGrouping<string, AnnotationMatchline> nameGroup in from a in spaceEntry.Value
																				 group a by a.Subject into a
																				 where a.Count() > 1
																				 select a)
					{
						text += string.Format(CoreLoc.Translated.ErrorStrXMatchlinesHaveSameName, nameGroup.Count(), spaceEntry.Key, nameGroup.Key);
					}
				}
				text += CoreLoc.Translated.StrAllMatchlinesWithinSpaceMustHaveUniqueNames;
				BottomText = text;
				CanStitchValue = false;
				return false;
			}
			// Breadth-first search where spaces are nodes and a shared matchline name joins two
			// spaces. Each outer pass starts a new group from the first unvisited space;
			// groupCount counts groups and visitedCount counts spaces dequeued.
			HashSet<Space> visitedSpaces = new HashSet<Space>();
			int visitedCount = 0;
			int groupCount = 0;
			List<int> groupSizes = new List<int>();
			while (matchlinesBySpace.Keys.Except(visitedSpaces).Count() > 0)
			{
				groupCount++;
				KeyValuePair<Space, List<AnnotationMatchline>> keyValuePair = matchlinesBySpace.First((KeyValuePair<Space, List<AnnotationMatchline>> kvp) => !visitedSpaces.Contains(kvp.Key));
				Queue<Space> queue = new Queue<Space>();
				queue.Enqueue(keyValuePair.Key);
				visitedSpaces.Add(keyValuePair.Key);
				int groupSize = 0;
				while (queue.Any())
				{
					Space region = queue.Dequeue();
					visitedCount++;
					groupSize++;
					foreach (AnnotationMatchline matchline in matchlinesBySpace[region])
					{
						foreach (AnnotationMatchline partner in from a in matchlinesByName[matchline.Subject]
																where a.Space != null
																select a)
						{
							if (!visitedSpaces.Contains(partner.Space))
							{
								visitedSpaces.Add(partner.Space);
								queue.Enqueue(partner.Space);
							}
						}
					}
				}
				groupSizes.Add(groupSize);
			}
			// visitedCount minus groupCount counts the extra spaces beyond one per group. Example:
			// S1 and S2 joined by A, with S3 alone, give 3 − 2 = 1, so stitching is possible;
			// three isolated spaces give 3 − 3 = 0.
			bool hasConnections = visitedCount - groupCount > 0;
			// The total of the group sizes, which includes spaces that are alone in their group.
			_spacesCount = groupSizes.Sum();
			if (!hasConnections)
			{
				BottomText = "";
				CanStitchValue = false;
				return false;
			}
			// After a failed run, the failure text stays visible, but Stitch is still enabled.
			if (string.IsNullOrEmpty(_errorMessage))
			{
				string readyText = string.Format(CoreLoc.Translated.StrStitchReadyMsg, _spacesCount);
				// Single-space groups count too; each becomes its own output document.
				_outputFileCount = groupCount;
				if (groupCount > 1)
				{
					// The warning counts only groups with more than one space.
					readyText += string.Format(CoreLoc.Translated.StrStitchWarningDisconnected, groupSizes.Count((int a) => a > 1));
				}
				// A name on three or more matchlines gets a warning, because the run links every
				// partner with that name.
				foreach (KeyValuePair<string, List<AnnotationMatchline>> nameEntry in matchlinesByName.Where((KeyValuePair<string, List<AnnotationMatchline>> a) => a.Value.Count > 2))
				{
					readyText += string.Format(CoreLoc.Translated.StrStitchWarningExtraInstances, nameEntry.Key, nameEntry.Value.Count);
				}
				BottomText = readyText;
			}
			CanStitchValue = true;
			return true;
		}

		public bool CanStitchValue
		{
			get
			{
				return _canStitch;
			}
			set
			{
				// Raises the change only when the value really changes.
				if (_canStitch != value)
				{
					_canStitch = value;
					RaisePropertyChanged("CanStitchValue");
				}
			}
		}

		public RelayCommand<object> Stitch { get; set; }

		/// <summary>
		/// Starts a run: it disables the button, builds the progress dialog, wires the dialog's
		/// Cancel to the token, and awaits the dialog over the background task.
		/// </summary>
		private async void DoStitch(object obj)
		{
			_analytics.EventTrack(AnalyticsCategory.StitchingClick, "Stitch Clicked-Spaces", _spacesCount);
			CanStitchValue = false;
			TopText = "";
			if (_cancelStitching.IsCancellationRequested)
			{
				_cancelStitching = new CancellationTokenSource();
			}
			DialogProgressViewModel dpvm = new DialogProgressViewModel(CoreLoc.Translated.StrStitching, topMost: true, 0.0, 100.0)
			{
				Message = string.Format(CoreLoc.Translated.StrStitchingXSpacesProgressMsg, _spacesCount, 0)
			};
			dpvm.OnProgressCancel += delegate
			{
				_cancelStitching.Cancel();
			};
			// The work runs on the thread pool; storing the task lets CanStitch block a restart
			// until it completes.
			_stitchTask = Task.Run(async delegate
			{
				await Dbvm_OnProgressProcess(dpvm, _cancelStitching.Token);
			});
			_ = await dpvm.RunProgressTaskAsync(_stitchTask);
		}

		/// <summary>
		/// For each space not yet visited, makes a new output document holding that space's
		/// snapshot. It then walks partners breadth-first, placing each partner's snapshot next to
		/// the snapshot of the space that linked it. Cancellation is checked between steps, and a
		/// failure is written to _errorMessage and BottomText.
		/// </summary>
		private async Task Dbvm_OnProgressProcess(DialogProgressViewModel dpvm, CancellationToken ct)
		{
			_errorMessage = null;
			uint snapshotsCreated = 0u;
			uint manualStitchCount = 0u;
			Stopwatch analyticsTimer = Stopwatch.StartNew();
			try
			{
				BottomText = CoreLoc.Translated.StrStitchingDot3X;
				List<Space> visitedSpaces = new List<Space>();
				List<AnnotationMatchline> matchlines = GetMatchlinesFromOpenDocuments();
				// Spaces are listed once per matchline, so repeats occur; visitedSpaces skips
				// them.
				IEnumerable<Space> source = from a in matchlines
											where a.Space != null
											select a.Space;
				int newDocCount = 0;
				foreach (Space region in source)
				{
					if (visitedSpaces.Contains(region))
					{
						continue;
					}
					if (ct.IsCancellationRequested)
					{
						BottomText = CoreLoc.Translated.StrCancelledByUser;
						break;
					}
					// The counter numbers output documents; the number shows only when more than
					// one output is expected.
					Page outputPage = createNewBlankDocPage(++newDocCount);

					// The first snapshot of a group is pasted at the default location with no
					// rotation.
					var snapshot1 = await CreateSnapshot(region, 0f, outputPage);
					FitPageToContentAndZoom(outputPage);
					snapshotsCreated++;
					dpvm.Progress = (float)snapshotsCreated / (float)_spacesCount;
					dpvm.Message = string.Format(CoreLoc.Translated.StrStitchingXSpacesProgressMsg, _spacesCount, snapshotsCreated);
					Queue<Space> toVisit = new Queue<Space>();
					toVisit.Enqueue(region);
					// Maps each placed space to its snapshot, so each partner is positioned
					// against the right anchor.
					Dictionary<Space, AnnotationBRXStamp> spaceToSnapshot = new Dictionary<Space, AnnotationBRXStamp>
					{
						{ region, snapshot1 }
					};
					while (toVisit.Any())
					{
						if (ct.IsCancellationRequested)
						{
							break;
						}
						Space region2 = toVisit.Dequeue();
						// The dequeued space's own snapshot becomes the anchor for its partners.
						snapshot1 = spaceToSnapshot[region2];
						if (visitedSpaces.Contains(region2))
						{
							continue;
						}
						visitedSpaces.Add(region2);
						IEnumerable<AnnotationMatchline> regionMatchlines = matchlines.Where((AnnotationMatchline a) => a.Space == region2);
						foreach (AnnotationMatchline current in regionMatchlines)
						{
							// Partners are all other matchlines with the same name, in any open
							// document.
							foreach (AnnotationMatchline current2 in matchlines.Where((AnnotationMatchline a) => a.Subject == current.Subject).Except(new AnnotationMatchline[] { current }))
							{
								if (ct.IsCancellationRequested)
								{
									break;
								}
								// Skips partners outside a space, spaces already processed, and
								// spaces already given a snapshot while still queued.
								if (current2.Space == null || visitedSpaces.Contains(current2.Space) || spaceToSnapshot.ContainsKey(current2.Space))
								{
									continue;
								}
								// Turns the partner by the difference of the line angles, taken
								// mod 180, plus the anchor's rotation. Example: angles 30 and 100
								// with anchor rotation 0 give 70. C#'s % keeps the sign, so 100
								// and 30 give −70.
								float destRotation = (current2.LineAngle - current.LineAngle) % 180f + snapshot1.Rotation;
								// Matchline midpoints measured from the centre of each space's
								// bounding box.
								BBPointF p = new BBPointF((current.StartPoint.X + current.EndPoint.X) / 2f, (current.StartPoint.Y + current.EndPoint.Y) / 2f) - region2.BBox.CenterPoint;
								BBPointF p2 = new BBPointF((current2.StartPoint.X + current2.EndPoint.X) / 2f, (current2.StartPoint.Y + current2.EndPoint.Y) / 2f) - current2.Space.BBox.CenterPoint;
								float radians = (float)((double)destRotation * Math.PI) / 180f;
								// Rotates the partner's offset by −destRotation so both offsets
								// are compared in the same frame.
								p2 = new BBPointF(p2.X * (float)Math.Cos(0f - radians) - p2.Y * (float)Math.Sin(0f - radians), p2.X * (float)Math.Sin(0f - radians) + p2.Y * (float)Math.Cos(0f - radians));
								// Cosine of the angle between the offsets. Example: p (10,0) and
								// rotated p2 (8,2) give 80 / (10 × 8.25) ≈ 0.97, which is above
								// 0.5, so the partner turns a further 180 degrees.
								if ((double)(p.X * p2.X + p.Y * p2.Y) / Math.Sqrt((p.X * p.X + p.Y * p.Y) * (p2.X * p2.X + p2.Y * p2.Y)) > 0.5)
								{
									destRotation += 180f;
								}
								// Rough placement: the anchor's location plus the matchline's
								// offset within its space, minus the partner matchline's offset
								// within its space. Example: anchor at (100,100) with offsets
								// (50,0) and (5,0) gives (145,100). Alignment refines this
								// afterwards.
								BBPointF destLocation = (snapshot1.Location + (current.Location - current.Space.BBox.Location)) - (current2.Location - current2.Space.BBox.Location);
								AnnotationBRXStamp snapshot2 = null;

								// Snapshot creation and alignment run on the main thread; awaiting
								// them keeps the search from moving on until this partner is
								// placed, including any manual step.
								await MainThreadInvoker.Invoke(async delegate
								{
									snapshot2 = await CreateSnapshot(current2.Space, destRotation, outputPage, destLocation);
									if (snapshot2 == null)
									{
										return;
									}
									spaceToSnapshot[current2.Space] = snapshot2;
									snapshotsCreated++;
									// The code starts as a failure and is passed by reference; a
									// null matrix means automatic alignment failed.
									ErrorCode autoAlignmentResult = ErrorCode.StitchingFailure;
									BBMatrix matrix = GenerateStitchMatrix(current.Subject, snapshot1, snapshot2, ref autoAlignmentResult);
									if (matrix != null)
									{
										TransformSnapshot(matrix, snapshot2, outputPage);
									}
									else
									{
										// Manual fallback: the midpoints are lined up and the
										// progress dialog hidden. The tab enters manual mode on
										// the partner's matchline, the anchor is locked, and the
										// partner is selected and zoomed to. The run then waits
										// for Continue or Cancel.
										manualStitchCount++;
										AlignSnapshots(snapshot1, snapshot2, current);
										await dpvm.Hide();
										DockTabStitching dockTabStitching = Redline.Core.DockTabs["Stitching"] as DockTabStitching;
										dockTabStitching.ManualStitchingLine = snapshot2.Matchlines[current2.Subject];
										_manualMatchline1 = current;
										_manuallyPlacingSnapshot1 = snapshot1;
										_manuallyPlacingSnapshot2 = snapshot2;
										dockTabStitching.ManualSnapshotNameID = snapshot2.NameID;
										dockTabStitching.IsManualStitching = true;
										// Closing the partner's document during manual placement
										// cancels the run, so it does not wait forever.
										HandlerDocumentBool item = delegate (Document a, bool b)
										{
											if (snapshot2.Document.IsClosed)
											{
												DoCancelStitching(null);
											}
										};
										_toUnsubscribe.Add(item);
										Redline.Core.Documents.OnDocClosed += item;
										snapshot1.Edit();
										snapshot1.Locked = true;
										snapshot1.Rebuild();
										FitPageToContentAndZoom(outputPage);
										DocumentContext documentContext = Redline.Core.FindDocumentContext(snapshot2.Document);
										documentContext.SelectAnnotations(new List<Annotation>
										{
											snapshot2
										});
										documentContext.ZoomFitMarkup(snapshot2, true);
										string text = string.Format(CoreLoc.Translated.ErrStrStitchManualFallback, snapshot1.Subject, snapshot2.Subject);
										TopText = text;
										Redline.Core.DoErrorMessage(text);
										// A fresh semaphore with count zero blocks the run until
										// DoContinueStitching or DoCancelStitching releases it.
										_continueSync = new SemaphoreSlim(0);
										ContinueVisible = true;
										await _continueSync.WaitAsync();
										dockTabStitching.ManualSnapshotNameID = null;
										dockTabStitching.IsManualStitching = false;
										if (!ct.IsCancellationRequested)
										{
											// Shows the progress dialog again over the same task
											// unless the user cancelled.
											Func<Task<BBDialogResult>> func = () => dpvm.RunProgressTaskAsync(_stitchTask);
											_ = Task.Run(func);
										}
									}
									FitPageToContentAndZoom(outputPage);
									dpvm.Message = string.Format(CoreLoc.Translated.StrStitchingXSpacesProgressMsg, _spacesCount, snapshotsCreated);
									dpvm.Progress = (float)snapshotsCreated / (float)_spacesCount;
								});

								if (ct.IsCancellationRequested)
								{
									break;
								}
								toVisit.Enqueue(current2.Space);
							}
						}
					}
					// When either side reaches 14400 units, the page's snapshots are scaled down.
					if ((double)outputPage.Width >= 14400.0 || (double)outputPage.Height >= 14400.0)
					{
						ResizeToLimits(outputPage);
					}
				}
				analyticsTimer.Stop();
				_analytics.EventTrack(AnalyticsCategory.StitchingClick, new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>("Stitch", "Success"),
					new KeyValuePair<string, string>("Snapshots", snapshotsCreated.ToString()),
					new KeyValuePair<string, string>("Manual", manualStitchCount.ToString()),
					new KeyValuePair<string, string>("ElapsedMS", analyticsTimer.ElapsedMilliseconds.ToString())
				});
				if (ct.IsCancellationRequested)
				{
					TopText = "";
					BottomText = CoreLoc.Translated.StrCancelledByUser;
				}
				else
				{
					BottomText = "";
					TopText = CoreLoc.Translated.StrAfterStitchingMsg;
				}
			}
			catch (Exception ex)
			{
				analyticsTimer.Stop();
				_analytics.EventTrack(AnalyticsCategory.StitchingClick, new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>("Stitch", "Failure"),
					new KeyValuePair<string, string>("Ex", ex.Message),
					new KeyValuePair<string, string>("Snapshots", snapshotsCreated.ToString()),
					new KeyValuePair<string, string>("Manual", manualStitchCount.ToString()),
					new KeyValuePair<string, string>("ElapsedMS", analyticsTimer.ElapsedMilliseconds.ToString())
				});
				PDFUtil.Report.Err(ex);
				Redline.Core.DoErrorMessage(ex.Message);
				TopText = "";
				// The text is stored in _errorMessage as well, so CanStitch does not overwrite it
				// until the next run clears the field.
				BottomText = (_errorMessage = string.Format(CoreLoc.Translated.StrStitchingFailedX, ex.Message));
			}
			finally
			{
				// Runs on the main thread after success, cancellation or failure, so the button is
				// re-evaluated once the task has finished.
				MainThreadInvoker.BeginInvoke(delegate
				{
					Stitch.RaiseCanExecuteChanged();
				});
			}
		}

		/// <summary>
		/// Scales every stamp by the factor that keeps both sides under the limit. Example: a page
		/// of 28800 × 7200 gives scaleX ≈ 0.5 and scaleY ≈ 2, so 0.5 is used. Before scaling, it
		/// records the midpoint offset of each consecutive pair of stamps that share a matchline
		/// name. After scaling, it moves each stamp so the offset equals the scaled recorded one.
		/// </summary>
		private void ResizeToLimits(Page outputPage)
		{
			MainThreadInvoker.BeginInvoke(delegate
			{
				double scaleX = 14399.928 / (double)outputPage.Width;
				double scaleY = 14399.928 / (double)outputPage.Height;
				double scale = Math.Min(scaleX, scaleY);
				AnnotationBRXStamp previous = null;
				Queue<BBPointF> offsets = new Queue<BBPointF>();
				foreach (AnnotationBRXStamp stamp in outputPage.Annotations.OfType<AnnotationBRXStamp>())
				{
					if (previous != null)
					{
						// Pairs without a shared name are skipped the same way in both passes, so
						// each dequeue below matches the offset recorded for the same pair.
						string key = stamp.Matchlines.Keys.Intersect(previous.Matchlines.Keys).FirstOrDefault();
						if (key == null)
						{
							previous = stamp;
							continue;
						}
						PDFLineSegment matchline = stamp.Matchlines[key];
						PDFLineSegment matchline2 = previous.Matchlines[key];
						BBPointF p = new BBPointF((matchline.X1 + matchline.X2) / 2f, (matchline.Y1 + matchline.Y2) / 2f);
						BBPointF p2 = new BBPointF((matchline2.X1 + matchline2.X2) / 2f, (matchline2.Y1 + matchline2.Y2) / 2f);
						BBPointF offset = p - p2;
						offsets.Enqueue(offset);
					}
					previous = stamp;
				}
				previous = null;
				foreach (AnnotationBRXStamp stamp in outputPage.Annotations.OfType<AnnotationBRXStamp>())
				{
					stamp.Edit();
					stamp.ScaleMarkup((float)scale, (float)scale);
					stamp.Rebuild();
					if (previous != null)
					{
						string key = stamp.Matchlines.Keys.Intersect(previous.Matchlines.Keys).FirstOrDefault();
						if (key == null)
						{
							previous = stamp;
							continue;
						}
						PDFLineSegment matchline = stamp.Matchlines[key];
						PDFLineSegment matchline2 = previous.Matchlines[key];
						BBPointF p = new BBPointF((matchline.X1 + matchline.X2) / 2f, (matchline.Y1 + matchline.Y2) / 2f);
						BBPointF p2 = new BBPointF((matchline2.X1 + matchline2.X2) / 2f, (matchline2.Y1 + matchline2.Y2) / 2f);
						BBPointF currentOffset = p - p2;
						BBPointF expectedOffset = offsets.Dequeue();
						expectedOffset = new BBPointF((float)scale * expectedOffset.X, (float)scale * expectedOffset.Y);
						// Moving by the difference restores the spacing. Example: a recorded
						// (200,0) at scale 0.5 expects (100,0); a measured (130,0) moves the stamp
						// by (−30,0).
						BBPointF correction = expectedOffset - currentOffset;
						stamp.Edit();
						stamp.MoveTo(stamp.Location + correction, false, true);
						stamp.Rebuild();
					}
					previous = stamp;
				}
				BBRectangleF content = outputPage.Annotations.OfType<AnnotationBRXStamp>().Select((AnnotationBRXStamp a) => a.Rect).Aggregate((BBRectangleF rect1, BBRectangleF rect2) => BBRectangleF.Union(rect1, rect2));
				// The 100-unit margin is scaled as well, matching the margin
				// FitPageToContentAndZoom uses.
				content.Inflate((float)scale * 100f, (float)scale * 100f);
				outputPage.Resize(content);
				Redline.Core.RefreshDocument(outputPage.Document);
				Redline.Core.FindDocumentContext(outputPage.Document).ZoomFit(ZoomFitEnu.Page);
			});
		}

		/// <summary>
		/// Reads a translation and rotation out of the matrix by mapping the snapshot's centre and
		/// a point half a width to its right. The angle of the mapped vector, negated, is added to
		/// the rotation. Example: mapped direction (0,1) gives atan2 = 90°, so −90 is added. The
		/// move then keeps the centre-to-location offset.
		/// </summary>
		private void TransformSnapshot(BBMatrix mat, AnnotationBRXStamp snap, Page page)
		{
			BBPointF centerPoint = snap.RectangleF.CenterPoint;
			float halfWidth = snap.RectangleF.Width / 2f;
			BBPointF offsetPoint = centerPoint + new BBPointF(halfWidth, 0f);
			BBPointF p = mat.TransformPoint(centerPoint);
			BBPointF aPoint = mat.TransformPoint(offsetPoint);
			float angle = (0f - BBMath.RadiansToDegree((float)Math.Atan2((aPoint.Y - p.Y) / halfWidth, (aPoint.X - p.X) / halfWidth)));
			BBPointF p2 = centerPoint - snap.Location;
			snap.Edit();
			snap.MoveTo(p - p2, false, true);
			snap.Rotation += angle;
			snap.Rebuild();
		}

		/// <summary>
		/// Looks up the shared-name matchline in both snapshots and hands those lines and the
		/// vector segments to autostitching; the caller treats a null matrix as failure.
		/// </summary>
		private BBMatrix GenerateStitchMatrix(string matchlineName, AnnotationBRXStamp snap1, AnnotationBRXStamp snap2, ref ErrorCode result)
		{
			AutoAlignmentManager autoAlignmentManager = Revu.Application.AutoAlignmentManager;
			PDFLineSegment matchline = snap1.Matchlines[matchlineName];
			PDFLineSegment matchline2 = snap2.Matchlines[matchlineName];
			return autoAlignmentManager.PerformAutostitching(matchline, snap1.GetVectorLineSegments(), matchline2, snap2.GetVectorLineSegments(), ref result);
		}

		public Page createNewBlankDocPage(int docCount)
		{
			Documents documents = Redline.Core.Documents;
			Document document = documents.CreateNewDocument();
			document.TransactionStart("*");
			string text = CoreLoc.Translated.StrStitchingResult;
			// Example: with three output groups, the second document is named with " 2" appended.
			if (_outputFileCount > 1)
			{
				text = text + " " + docCount;
			}
			document.SetSuggestedFileName(text);
			// Inserts one page of 11 by 8.5, which is later resized to its content.
			document.Pages.Insert(0, 11f, 8.5f, 1, default(Page.PageStyleEnum), null, default(ImageTypeEnum));
			documents.ActivateNewDocument(document);
			document.TransactionEnd();
			return document.Pages[0];
		}

		/// <summary>
		/// Resizes the page to the union of all markup rectangles plus a 100-unit margin on each
		/// side. A page that is not loaded is left as it is.
		/// </summary>
		private void FitPageToContentAndZoom(Page outputPage)
		{
			if (!outputPage.Loaded)
			{
				return;
			}
			IEnumerable<BBRectangleF> rects = outputPage.Annotations.OfType<AnnotationMarkup>().Select((AnnotationMarkup a) => a.Rect);
			float left = rects.Min((BBRectangleF a) => a.Left);
			float top = rects.Min((BBRectangleF a) => a.Top);
			float right = rects.Max((BBRectangleF a) => a.Right);
			float bottom = rects.Max((BBRectangleF a) => a.Bottom);
			BBRectangleF content = new BBRectangleF(left - 100f, top - 100f, 200f + right - left, 200f + bottom - top);
			outputPage.Resize(content);
			Redline.Core.FindDocumentContext(outputPage.Document).ZoomFit(ZoomFitEnu.Page);
		}

		/// <summary>
		/// Pastes a snapshot of the space onto page p, or the space's own page, at point, or
		/// (100,100) by default. The work runs on the main thread while the caller awaits a
		/// semaphore; an exception there is stored and rethrown on the caller's side. Returns null
		/// only for a null space.
		/// </summary>
		public async Task<AnnotationBRXStamp> CreateSnapshot(Space space, float rotation = 0f, Page p = null, BBPointF? point = null)
		{
			if (space == null)
			{
				return null;
			}
			AnnotationBRXStamp snapshot = null;
			SemaphoreSlim sync = new SemaphoreSlim(0);
			Exception e = null;
			MainThreadInvoker.BeginInvoke(async delegate
			{
				try
				{
					Snapshotter snapshotter = new Snapshotter(null);
					BBCopyItem bBCopyItem = await snapshotter.CreateSnapshot(space);
					if (bBCopyItem == null)
					{
						throw new Exception("Failed to create snapshot for " + space.FullTitle);
					}
					DocumentContext documentContext = Redline.Core.FindDocumentContext(space.Document);
					List<Annotation> aPastedItems;
					if (!bBCopyItem.PasteItem(p ?? space.Page, documentContext, point ?? new BBPointF(100f, 100f), pSelect: false, pSilent: false, out aPastedItems))
					{
						throw new Exception("Failed to instantiate snapshot for " + space.FullTitle);
					}
					// The paste must yield exactly one annotation, or Single throws into the
					// catch.
					snapshot = aPastedItems.Single() as AnnotationBRXStamp;
					snapshot.Edit();
					snapshot.Rotation = rotation;
					// The subject is set to the space's full title; the manual-fallback message
					// quotes it.
					snapshot.Subject = space.FullTitle;
					snapshot.Rebuild();
				}
				catch (Exception ex)
				{
					e = ex;
				}
				finally
				{
					sync.Release();
				}
			});
			await sync.WaitAsync();
			if (e != null)
			{
				throw e;
			}
			return snapshot;
		}

		#endregion Stitch

		#region Stitch User Input

		public bool ContinueVisible
		{
			get
			{
				return _continueVisible;
			}
			set
			{
				// Raises the change on every set, even when the value is unchanged.
				_continueVisible = value;
				RaisePropertyChanged("ContinueVisible");
			}
		}

		public ICommand ContinueStitching { get; set; }

		/// <summary>
		/// Releases the paused run and removes the document-close handlers added during the
		/// fallback.
		/// </summary>
		private void DoContinueStitching(object a)
		{
			ContinueVisible = false;
			_continueSync.Release();
			if (_toUnsubscribe.Any())
			{
				foreach (HandlerDocumentBool item in _toUnsubscribe)
				{
					Redline.Core.Documents.OnDocClosed -= item;
				}
				_toUnsubscribe.Clear();
			}
		}

		public ICommand CancelStitching { get; set; }

		private void DoCancelStitching(object a)
		{
			ContinueVisible = false;
			// The token is cancelled before the release, so the resumed run sees the cancellation,
			// does not show the dialog again, and leaves its loops.
			_cancelStitching.Cancel();
			_continueSync.Release();
			if (_toUnsubscribe.Any())
			{
				foreach (HandlerDocumentBool item in _toUnsubscribe)
				{
					Redline.Core.Documents.OnDocClosed -= item;
				}
				_toUnsubscribe.Clear();
			}
		}

		/// <summary>
		/// Moves snapshot2 only, without rotating it, so the midpoints of the shared matchline
		/// coincide. Example: midpoints (300,200) and (250,260) move snapshot2 by (50,−60).
		/// </summary>
		private void AlignSnapshots(AnnotationBRXStamp snapshot1, AnnotationBRXStamp snapshot2, AnnotationMatchline line1)
		{
			snapshot2.Document.TransactionStart(CoreLoc.Translated.StrAutoAlign, DocTransRebuildEnum.AnnotsNew, null);
			snapshot2.Edit();
			PDFLineSegment pDFLineSegment = snapshot1.Matchlines[line1.Subject];
			BBPointF p = new BBPointF((pDFLineSegment.X1 + pDFLineSegment.X2) / 2f, (pDFLineSegment.Y1 + pDFLineSegment.Y2) / 2f);
			PDFLineSegment pDFLineSegment2 = snapshot2.Matchlines[line1.Subject];
			BBPointF p2 = new BBPointF((pDFLineSegment2.X1 + pDFLineSegment2.X2) / 2f, (pDFLineSegment2.Y1 + pDFLineSegment2.Y2) / 2f);
			BBPointF p3 = p - p2;
			snapshot2.MoveTo(snapshot2.Location + p3, false, true);
			snapshot2.Rebuild();
			snapshot2.Document.TransactionEnd();
			FitPageToContentAndZoom(snapshot2.Page);
		}

		public ICommand Flip { get; set; }

		private void DoFlip(object a)
		{
			// The stamp is found again by NameID, so the instance edited is the one the document
			// holds now.
			AnnotationBRXStamp annotationBRXStamp = _manuallyPlacingSnapshot2.Document.Annotations.OfType<AnnotationBRXStamp>().FirstOrDefault((AnnotationBRXStamp c) => c.NameID == _manuallyPlacingSnapshot2.NameID);
			annotationBRXStamp.Document.TransactionStart(CoreLoc.Translated.StrSwitchDirection, DocTransRebuildEnum.AnnotsNew, null);
			annotationBRXStamp.Edit();
			// Example: a rotation of 270 becomes 90.
			annotationBRXStamp.Rotation = (annotationBRXStamp.Rotation + 180f) % 360f;
			annotationBRXStamp.Rebuild();
			annotationBRXStamp.Document.TransactionEnd();
			AlignSnapshots(_manuallyPlacingSnapshot1, annotationBRXStamp, _manualMatchline1);
		}

		private bool _lockToMatchline = true;

		/// <summary>
		/// Setting it to true snaps the hand-placed snapshot back onto the anchor's matchline
		/// midpoint; false only stores the value.
		/// </summary>
		public bool LockToMatchline
		{
			get
			{
				return _lockToMatchline;
			}
			set
			{
				_lockToMatchline = value;
				if (value)
				{
					AnnotationBRXStamp copy = _manuallyPlacingSnapshot2.Document.Annotations.OfType<AnnotationBRXStamp>().FirstOrDefault((AnnotationBRXStamp a) => a.NameID == _manuallyPlacingSnapshot2.NameID);
					AlignSnapshots(_manuallyPlacingSnapshot1, copy, _manualMatchline1);
					Redline.Core.RefreshDocument();
				}
				RaisePropertyChanged("LockToMatchline");
			}
		}

		#endregion Stitch User Input

		public bool FilterKeys(System.Windows.Input.KeyEventArgs keyEventArgs)
		{
			// Returns false for every key.
			return false;
		}

		private IEntitlementService EntitlementService => UtilitiesFactory.Worker.GetEntitlementService();

		/// <summary>
		/// Every command's can-execute check and both status-text setters read this on each call.
		/// </summary>
		private bool Entitled => EntitlementService.IsFeatureEnabled("AdvancedMeasurement.DynamicFill");

		/// <summary>
		/// A row in the unmatched list: Mark runs the action built in CanStitch, and CanEdit reads
		/// the parent's current state each time.
		/// </summary>
		public class UnmatchedMatchline
		{
			private DockTabStitchingViewModel _parentVM;

			public AnnotationMatchline Annotation;

			public UnmatchedMatchline(AnnotationMatchline line, Action<object> OnClick, DockTabStitchingViewModel parentVM)
			{
				Annotation = line;
				Mark = new RelayCommand<object>(OnClick);
				_parentVM = parentVM;
			}

			public string Subject => Annotation.Subject;

			public ICommand Mark { get; set; }

			public bool CanEdit => _parentVM.CanEdit;
		}

		/// <summary>
		/// A row in the list of matchlines outside any space; Mark runs the zoom-and-add-space
		/// action built in CanStitch.
		/// </summary>
		public class MatchlineOutsideOfSpace
		{
			public AnnotationMatchline Annotation;

			private DockTabStitchingViewModel _parentVM;

			public MatchlineOutsideOfSpace(AnnotationMatchline line, Action<object> OnClick, DockTabStitchingViewModel parentVM)
			{
				Annotation = line;
				Mark = new RelayCommand<object>(OnClick);
				_parentVM = parentVM;
			}

			public string Subject => Annotation.Subject;

			public ICommand Mark { get; set; }

			public bool CanEdit => _parentVM.CanEdit;
		}
	}
}
