/*
 * Runs the modal dialog that creates or edits one PDF action on a document: a jump to a page,
 * named destination or space, a snapshot rectangle view, a hyperlink, an open-file or folder
 * target (local or DMS), JavaScript, reset form or submit form. Static GetAction overloads build
 * the view model, load any existing action into toggle properties, show the dialog and return
 * Action only on OK. Toggle setters switch related toggles off and trigger relative-path and
 * status refreshes. The _loadingStack counter holds those follow-up effects back while state is
 * loaded by code. OnOkExecute edits a matching action in place or builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Text;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs.AcroForms;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.View;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dependencies;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DMSManager = Mirilix.Framework.DMS.DMSManager;

namespace Mirilix.Windows.Dialogs.Actions
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Viewmodel for Action Dialog.
	/// </summary>
	public class ActionsViewModel : WindowViewModel
	{
		/// <summary>
		/// One filter entry that pairs the translated PDF label with the regional PDF suffix.
		/// </summary>
		private static readonly FileDialogFilter[] OPEN_FILE_FILTERS = new FileDialogFilter[]
		{
			new FileDialogFilter(CoreLoc.Translated.StrPDFFiles, new string[] { CoreLoc.Regional.StrPDFSuffix })
		};

		/// <summary>
		/// Documents opened only so a link target's pages and destinations can be read.
		/// TryLoadRemoteDocument opens into this collection through the DMS manager.
		/// LoadDocumentChoices offers its first entry as a choice, and CloseTempDocs closes all of
		/// them when a GetAction dialog ends.
		/// </summary>
		private Documents _tempDocs = new Documents((GlobalPDFRes)null);

		/// <summary>
		/// Target document when a jump or snapshot points into a document other than _doc. Null
		/// means the target is _doc itself, so most methods resolve the target as _docRemote if
		/// set, else _doc.
		/// </summary>
		private Document _docRemote;
		/// <summary>
		/// Document that owns the action: every new action is created on it with CreateAction, and
		/// the add transaction in OnOkExecute runs on it.
		/// </summary>
		private Document _doc;
		/// <summary>
		/// Snapshot rectangle. Empty means none has been chosen, which Refresh and the snapshot add
		/// and edit methods treat as an incomplete destination.
		/// </summary>
		private BBRectangleF _rectangle = BBRectangleF.Empty;
		/// <summary>
		/// Full file name of the destination document; _destRelativePath is the form shown instead
		/// when IsRelativePath is on.
		/// </summary>
		private string _destPath;
		private string _destRelativePath;
		/// <summary>
		/// Zero-based destination page index. A negative value means no destination, which Refresh
		/// reports as not set; BuildDestination shows it plus one.
		/// </summary>
		private int _destPageIndex;
		/// <summary>
		/// True after a rectangle pick landed on a listed document. It is cleared whenever snapshot
		/// view is turned off, so Refresh stops rebuilding the destination text.
		/// </summary>
		private bool _getRectangleSuccess;
		/// <summary>
		/// Set when SetRectangle accepted a new pick, so OnOkExecute can tell a re-picked snapshot
		/// from one that was only loaded.
		/// </summary>
		private bool _isEditAction;
		/// <summary>
		/// Relative-path choice to fall back to. It starts from the user preference, is replaced
		/// when an existing action is loaded, and follows IsRelativePath each time BuildDestination
		/// runs.
		/// </summary>
		private bool _isDefaultRelative = APreferences.Keg.UseRelativePaths;
		/// <summary>
		/// True when the picked page belongs to a document not in DocumentChoices; while snapshot
		/// view is on, this makes IsSnapshotInvalid true and blocks OK.
		/// </summary>
		private bool _invalidSnapshotDoc;
		private bool _docNotSupported;
		/// <summary>
		/// JavaScript text from the editor dialog. While it is empty, EditJavaScript seeds the
		/// editor from the existing action instead.
		/// </summary>
		private string _strJavaScriptCode = string.Empty;
		/// <summary>
		/// Both tab flags start visible and are only ever turned off, by EnableTabs.
		/// </summary>
		private bool _isFormTabVisible = true;
		private bool _isActionTabVisible = true;
		/// <summary>
		/// Nesting counter, always raised and lowered in try/finally pairs. While it is above zero,
		/// the selection setters, SelectedDocumentChanged, RefreshRelative, ResetRelative and
		/// IsRelativePathChanged skip their follow-up effects, so loading state by code does not
		/// flip toggles or rewrite paths.
		/// </summary>
		private int _loadingStack;
		/// <summary>
		/// DMS source of the open-file target, or null for a local path. When it is set, checks
		/// that FilePath exists on disk are skipped, and OnOkExecute may build a DMS URI action
		/// from it.
		/// </summary>
		private DMSLaunchTarget _dmsLaunchTarget;
		/// <summary>
		/// Set by ProcessRelative when an open-file path was made relative; it is passed to the
		/// launch action's Edit.
		/// </summary>
		private bool _launchWantsToBeRelative;

		private IShowMessage _messageManager;
		private IWinDMSManager _dmsManager;
		/// <summary>
		/// Field names the reset-form dialog reported as unselected; null until that dialog is
		/// confirmed.
		/// </summary>
		private List<string> _unselectedFields;

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		public override string Title
		{
			get { return CoreLoc.Translated.StrAction; }
		}

		/// <summary>
		/// Choices for selected tab index.
		/// </summary>
		public enum Tabs
		{
			None,
			Actions,
			Form,
			/// <summary>
			/// Flag values: None 0, Actions 1, Form 2. ExecuteScript is 1|2|4 = 7 and TabsSubmit is
			/// 1|2|8 = 11, so both keep both tab bits when EnableTabs tests them.
			/// </summary>
			ExecuteScript = Actions | Form | 4,
			TabsSubmit = Actions | Form | 8
		}

		/// <summary>
		/// Gets or sets the value for <see cref="IsFormTabVisible"/>.
		/// </summary>
		public bool IsFormTabVisible
		{
			get { return _isFormTabVisible; }
			set
			{
				if (_isFormTabVisible != value)
				{
					_isFormTabVisible = value;
					RaisePropertyChanged(nameof(IsFormTabVisible));
				}
			}
		}

		/// <summary>
		/// Gets or sets the value for <see cref="IsActionTabVisible"/>.
		/// </summary>
		public bool IsActionTabVisible
		{
			get { return _isActionTabVisible; }
			set
			{
				if (_isActionTabVisible != value)
				{
					_isActionTabVisible = value;
					RaisePropertyChanged(nameof(IsActionTabVisible));
				}
			}
		}

		/// <summary>
		/// Index 1 is the form tab: LoadAction selects it for form actions, and EnableTabs selects
		/// it when only the form tab stays visible.
		/// </summary>
		private int _selectedTabIndex;

		/// <summary>
		/// Gets or sets the value for <see cref="SelectedTabIndex"/>.
		/// </summary>
		public int SelectedTabIndex
		{
			get
			{
				return _selectedTabIndex;
			}
			set
			{
				if (_selectedTabIndex != value)
				{
					_selectedTabIndex = value;
				}
			}
		}

		private bool _isJumpTo;

		/// <summary>
		/// Gets or sets the value for <see cref="IsJumpTo"/>.
		/// </summary>
		public bool IsJumpTo
		{
			get { return _isJumpTo; }
			set
			{
				if (_isJumpTo != value)
				{
					_isJumpTo = value;
					RaisePropertyChanged("IsJumpTo");

					// Turning jump-to off clears its three target kinds; each of those setters
					// only turns others off when set to true, so none of them re-enables jump-to
					// here.
					if (!value)
					{
						IsPage = false;
						IsPlace = false;
						IsSpace = false;
						_loadingStack++;
						try
						{
						}
						finally
						{
							_loadingStack--;
						}
					}

					// The change check above stops the recursion when IsPage, IsPlace or IsSpace
					// set IsJumpTo back to true.
					IsJumpToChanged();
				}
			}
		}

		private bool _isJumpToEnabled = true;

		/// <summary>
		/// Gets or sets the value for <see cref="IsJumpToEnabled"/>.
		/// </summary>
		public bool IsJumpToEnabled
		{
			get { return _isJumpToEnabled; }
			set
			{
				if (_isJumpToEnabled != value)
				{
					_isJumpToEnabled = value;
					RaisePropertyChanged(nameof(IsJumpToEnabled));
				}
			}
		}

		/// <summary>
		/// Gets or sets the document choices.
		/// </summary>
		public List<DropDownItem<Document>> DocumentChoices { get; set; }

		private DropDownItem<Document> _selectedDocumentItem;

		/// <summary>
		/// Gets or sets the value for <see cref="SelectedDocumentItem"/>.
		/// </summary>
		public DropDownItem<Document> SelectedDocumentItem
		{
			get { return _selectedDocumentItem; }
			set
			{
				if (_selectedDocumentItem != value)
				{
					_selectedDocumentItem = value;
					RaisePropertyChanged(nameof(SelectedDocumentItem));
					// SelectedDocumentChanged updates _docRemote first, and
					// UpdateIsCreatePlaceEnabled then reads that new value, so this order matters.
					SelectedDocumentChanged();
					UpdateIsCreatePlaceEnabled();
				}
			}
		}

		private bool _isPage;

		/// <summary>
		/// Gets or sets the value for <see cref="IsPage"/>.
		/// </summary>
		public bool IsPage
		{
			get { return _isPage; }
			set
			{
				if (_isPage != value)
				{
					_isPage = value;
					RaisePropertyChanged(nameof(IsPage));
					OkCommand.RaiseCanExecuteChanged();

					// Page, place and space are alternative targets under jump-to: choosing one
					// turns jump-to on and the other two off.
					if (value)
					{
						IsJumpTo = true;
						IsPlace = false;
						IsSpace = false;
					}
				}
			}
		}

		private int _pageNumber = 1;

		/// <summary>
		/// Gets or sets the value for <see cref="PageNumber"/>.
		/// </summary>
		public int PageNumber
		{
			get { return _pageNumber; }
			set
			{
				if (_pageNumber != value)
				{
					_pageNumber = value;
					RaisePropertyChanged(nameof(PageNumber));

					// Only a user edit, not a load, selects the page option and arms
					// _canSetActivePage, so the next rectangle pick starts on this page.
					if (_loadingStack == 0)
					{
						_canSetActivePage = true;
						IsJumpTo = true;
						IsPage = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets the value for <see cref="PageNumberMinimum"/>.
		/// </summary>
		public int PageNumberMinimum
		{
			// Page numbers shown to the user are one-based; each lookup subtracts one to index
			// DocCatalog.Pages.
			get { return 1; }
		}

		/// <summary>
		/// Replaced by the page count of the selected document in SelectedDocumentChanged, and used
		/// by SetDestinationPage as the upper clamp.
		/// </summary>
		private int _pageNumberMaximum = 100;

		/// <summary>
		/// Gets or sets the value for <see cref="PageNumberMaximum"/>.
		/// </summary>
		public int PageNumberMaximum
		{
			get
			{
				return _pageNumberMaximum;
			}
			set
			{
				if (_pageNumberMaximum != value)
				{
					_pageNumberMaximum = value;
					RaisePropertyChanged("PageNumberMaximum");
				}
			}
		}

		/// <summary>
		/// Gets or sets the scale choices.
		/// </summary>
		public List<DropDownItem<ScaleItem.ScaleItemEnum>> ScaleChoices { get; set; }

		private DropDownItem<ScaleItem.ScaleItemEnum> _selectedScale;

		/// <summary>
		/// Gets or sets the value for <see cref="SelectedScale"/>.
		/// </summary>
		public DropDownItem<ScaleItem.ScaleItemEnum> SelectedScale
		{
			get { return _selectedScale; }
			set
			{
				if (_selectedScale != value)
				{
					_selectedScale = value;
					RaisePropertyChanged(nameof(SelectedScale));

					// The default scale chosen by LoadScales arrives during a load, so it does not
					// select the page option.
					if (_loadingStack == 0)
					{
						IsJumpTo = true;
						IsPage = true;
					}
				}
			}
		}

		private bool _isPlace;

		/// <summary>
		/// Gets or sets the value for <see cref="IsPlace"/>.
		/// </summary>
		public bool IsPlace
		{
			get { return _isPlace; }
			set
			{
				if (_isPlace != value)
				{
					_isPlace = value;
					RaisePropertyChanged(nameof(IsPlace));
					OkCommand.RaiseCanExecuteChanged();

					// Only the error this option resolves is cleared; any other message stays.
					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseADestination)
					{
						LastError = string.Empty;
					}

					if (value)
					{
						IsJumpTo = true;
						IsPage = false;
						IsSpace = false;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the place choices.
		/// </summary>
		public RangeObservableCollection<DropDownItem<string>> PlaceChoices { get; set; } = new RangeObservableCollection<DropDownItem<string>>();

		private DropDownItem<string> _selectedPlace;

		/// <summary>
		/// Gets or sets the value for <see cref="SelectedPlace"/>.
		/// </summary>
		public DropDownItem<string> SelectedPlace
		{
			get { return _selectedPlace; }
			set
			{
				if (_selectedPlace != value)
				{
					_selectedPlace = value;
					RaisePropertyChanged(nameof(SelectedPlace));

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseADestination)
					{
						LastError = string.Empty;
					}

					// During a load only the value is stored; a user choice also selects the place
					// option and recomputes the relative-path state.
					if (_loadingStack == 0)
					{
						IsJumpTo = true;
						IsPlace = true;
						IsPage = false;
						IsSpace = false;

						RefreshRelative();
					}
				}
			}
		}

		private bool _isCreatePlaceEnabled;

		/// <summary>
		/// Gets or sets the value for <see cref="IsCreatePlaceEnabled"/>.
		/// </summary>
		public bool IsCreatePlaceEnabled
		{
			// Disabling jump-to also disables creating places, whatever the stored flag says.
			get { return _isCreatePlaceEnabled && _isJumpToEnabled; }
			set
			{
				if (_isCreatePlaceEnabled != value)
				{
					_isCreatePlaceEnabled = value;
					RaisePropertyChanged(nameof(IsCreatePlaceEnabled));
				}
			}
		}

		/// <summary>
		/// Gets or sets the command for <see cref="CreatePlaceCommand"/>.
		/// </summary>
		public IBBCommand CreatePlaceCommand { get; set; }
		/// <summary>
		/// Lets the user add a named destination in the target document and comes back with it
		/// selected. The target is activated if needed, the dialog closes with Cancel, the
		/// application's AddDestination runs, the place list is reloaded, the new name is selected,
		/// the previous active document is restored, and the same view model is shown again modally
		/// with its state kept.
		/// </summary>
		private void CreatePlace()
		{
			Document pActiveDoc = Redline.Core.ActiveDocument;
			Document pDocRemote;

			if (_docRemote != null)
			{
				pDocRemote = _docRemote;
			}
			else
			{
				pDocRemote = _doc;
			}

			if (pActiveDoc != pDocRemote)
			{
				((IActiveDataOLD)Redline.Core).ActivateDocument(pDocRemote);
			}

			// The dialog is closed before AddDestination runs and reopened at the end, so the two
			// modal sessions share this view model's state.
			RequestClose(BBDialogResult.Cancel);
			string destination = Revu.Application.AddDestination();

			// Null or empty means no destination was added; the toggles are then left as they
			// were.
			if (!string.IsNullOrEmpty(destination))
			{
				LoadPlaces();

				// FirstOrDefault leaves SelectedPlace null if the new name is not in the reloaded
				// list.
				SelectedPlace = PlaceChoices.FirstOrDefault(e => e.Value == destination);

				IsJumpTo = true;
				IsPlace = true;
			}

			if (pActiveDoc != pDocRemote)
			{
				((IActiveDataOLD)Redline.Core).ActivateDocument(pActiveDoc);
			}

			DialogService.ShowModal(this);
		}

		private bool _isSpace;

		/// <summary>
		/// Gets or sets the value for <see cref="IsSpace"/>.
		/// </summary>
		public bool IsSpace
		{
			get { return _isSpace; }
			set
			{
				if (_isSpace != value)
				{
					_isSpace = value;
					RaisePropertyChanged(nameof(IsSpace));
					OkCommand.RaiseCanExecuteChanged();

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseASpace)
					{
						LastError = string.Empty;
					}

					if (value)
					{
						IsJumpTo = true;
						IsPlace = false;
						IsPage = false;
					}
				}
			}
		}

		private DropDownItem<Space> _selectedSpace;

		/// <summary>
		/// Gets or sets the value for <see cref="SelectedSpace"/>.
		/// </summary>
		public DropDownItem<Space> SelectedSpace
		{
			get { return _selectedSpace; }
			set
			{
				if (_selectedSpace != value)
				{
					_selectedSpace = value;
					RaisePropertyChanged(nameof(SelectedSpace));

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseASpace)
					{
						LastError = string.Empty;
					}

					if (_loadingStack == 0)
					{
						IsJumpTo = true;
						IsSpace = true;

						RefreshRelative();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the spaces search options.
		/// </summary>
		public RangeObservableCollection<DropDownItem<Space>> SpaceChoices { get; set; } = new RangeObservableCollection<DropDownItem<Space>>();

		/// <summary>
		/// Reloads the named destinations of the target document.
		/// </summary>
		private void LoadPlaces()
		{
			// Rebuilds PlaceChoices from the target document's named destination keys. With no
			// target the old list stays untouched.
			Document targetDoc = _docRemote ?? _doc;

			if (targetDoc == null)
			{
				return;
			}

			// The keys are copied into a list so they can be sorted with the default string
			// comparer before being wrapped as drop-down items.
			List<string> keys = new List<string>(targetDoc.DocCatalog.GetNamedDestinationKeys());
			keys.Sort();

			List<DropDownItem<string>> places = keys.Select(key => new DropDownItem<string>(key)).ToList();

			PlaceChoices.Clear();
			PlaceChoices.AddRange(places);
		}

		private bool _isSnapShotView;

		/// <summary>
		/// Gets or sets the value for <see cref="IsSnapShotView"/>.
		/// </summary>
		public bool IsSnapShotView
		{
			get { return _isSnapShotView; }
			set
			{
				if (_isSnapShotView != value)
				{
					_isSnapShotView = value;
					RaisePropertyChanged(nameof(IsSnapShotView));
					OkCommand.RaiseCanExecuteChanged();

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView)
					{
						LastError = string.Empty;
					}

					// Snapshot view and jump-to exclude each other. Turning snapshot off drops the
					// pick success flag, so Refresh no longer treats the rectangle as chosen.
					if (value)
					{
						IsJumpTo = false;
					}
					else
					{
						_getRectangleSuccess = false;
					}

					IsSnapShotViewChanged();
				}
			}
		}

		private bool _isOpenFile;

		/// <summary>
		/// Gets or sets the value for <see cref="IsOpenFile"/>.
		/// </summary>
		public bool IsOpenFile
		{
			get { return _isOpenFile; }
			set
			{
				if (_isOpenFile != value)
				{
					_isOpenFile = value;
					RaisePropertyChanged(nameof(IsOpenFile));
					RaisePropertyChanged(nameof(IsFilePathEnabled));
					OkCommand.RaiseCanExecuteChanged();

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseAValidFile)
					{
						LastError = string.Empty;
					}

					// An open-file target excludes the form-tab actions and needs the
					// relative-path checkbox recomputed for the file.
					if (value)
					{
						ResetAcroformTab();
						RefreshRelative();
					}
				}
			}
		}

		/// <summary>
		/// Gets the value for <see cref="IsFilePathEnabled"/>.
		/// </summary>
		public bool IsFilePathEnabled
		{
			get
			{
				// True only while open-file is on and a path has been entered.
				return IsOpenFile && !string.IsNullOrEmpty(FilePath);
			}
		}

		/// <summary>
		/// Gets or sets the command for <see cref="GetRectangleCommand"/>.
		/// </summary>
		public IBBCommand GetRectangleCommand { get; set; }
		/// <summary>
		/// Lets the user drag a snapshot rectangle and comes back with it. The target is activated,
		/// the active annotations of _doc are remembered, the dialog closes, and the application's
		/// GetRectangle is called on activePage. The document of the picked page becomes the
		/// selection, SetRectangle records the result, _doc is reactivated, the annotation
		/// selection is restored if it was cleared, and the dialog reopens.
		/// </summary>
		private void GetRectangle()
		{
			Document pActiveDoc;
			Document pDocRemote;

			if (_docRemote != null)
			{
				pDocRemote = _docRemote;
			}
			else
			{
				pDocRemote = _doc;
			}

			pActiveDoc = Redline.Core.ActiveDocument;

			if (pActiveDoc != pDocRemote)
			{
				((IActiveDataOLD)Redline.Core).ActivateDocument(pDocRemote);
			}

			// get page number
			Document pDoc;

			if (_docRemote != null)
			{
				pDoc = _docRemote;
			}
			else
			{
				pDoc = _doc;
			}
			int activePage = -1;

			// One-shot: a user edit of PageNumber sets this flag and it is consumed here. For
			// example, PageNumber 3 starts the pick on page index 2; otherwise -1 is passed.
			if (_canSetActivePage)
			{
				_canSetActivePage = false;
				activePage = PageNumber - 1;
			}

			// Annotations selected in _doc are copied now so they can be reselected if the pick
			// left nothing selected.
			DocumentContext docContext = Redline.Core.FindDocumentContext(_doc);
			List<Annotation> aRestore =
				docContext != null ? new List<Annotation>(docContext.ActiveAnnotations.ToArray()) : new List<Annotation>();

			// Close the dialog and allow the user to take a snapshot
			RequestClose(BBDialogResult.Cancel);

			Page snapShotPage;
			BBRectangleF snapShotRect;
			bool snapShotSuccess = Revu.Application.GetRectangle(out snapShotPage, out snapShotRect, true, activePage,
				true);

			// After a successful pick, the picked page's document replaces pDoc so that
			// LoadDocumentChoices selects it.
			if (snapShotSuccess && snapShotPage != null)
			{
				pDoc = ((DocObject)snapShotPage).Document;
			}

			LoadDocumentChoices(pDoc);
			SetRectangle(snapShotSuccess, snapShotPage, snapShotRect);

			if (_doc != Redline.Core.ActiveDocument)
			{
				((IActiveDataOLD)Redline.Core).ActivateDocument(_doc);
			}

			// Only an empty selection is restored, so a selection made during the pick is kept.
			if (docContext != null && docContext.ActiveAnnotations.Count == 0)
			{
				docContext.SelectAnnotations(aRestore);
			}

			// show the dialog again
			DialogService.ShowModal(this);
		}

		/// <summary>
		/// Loads the document choices.
		/// </summary>
		/// <param name="pActiveDoc">The document that should be selected.</param>
		public void LoadDocumentChoices(Document pActiveDoc)
		{
			// Builds DocumentChoices from the open, non-remote documents. _doc always passes the
			// DMS test and the new-document test. Others need no DMS, or a DMS whose hyperlink
			// mode is not None, and must not be new. Any document, _doc included, is skipped at a
			// temp location unless it is a package attachment. The first temp document is appended
			// last. pActiveDoc is selected if it made the list.
			try
			{
				_loadingStack++;
				Document activeDocument = null;
				List<DropDownItem<Document>> documentChoices = new List<DropDownItem<Document>>();

				foreach (Document doc in Redline.Core.Documents)
				{
					if (!doc.IsRemote)
					{
						ADMSDocument dmsDocument = doc.DMSDocument as ADMSDocument;

						if (doc == _doc || dmsDocument == null || dmsDocument.DMS.HyperlinkMode != DMSHyperlinkMode.None)
						{
							if (doc != _doc && doc.IsNew)
							{
								continue;
							}

							if (doc.IsTempLocation && !doc.IsPackageAttachment)
							{
								continue;
							}

							documentChoices.Add(new DropDownItem<Document>(doc, Path.GetFileName(doc.BaseFileName)));

							if (doc == pActiveDoc)
							{
								activeDocument = doc;
							}
						}
					}
				}

				if (_tempDocs.Count > 0)
				{
					documentChoices.Add(new DropDownItem<Document>(_tempDocs[0], Path.GetFileName(_tempDocs[0].BaseFileName)));

					if (_tempDocs[0] == pActiveDoc)
					{
						activeDocument = _tempDocs[0];
					}
				}

				DocumentChoices = documentChoices;

				// Clearing first runs SelectedDocumentChanged with no selection, which sets
				// _docRemote to null. That value stands when pActiveDoc is not in the list; the
				// load guard stops the rest of that handler.
				SelectedDocumentItem = null;

				if (activeDocument != null)
				{
					SelectedDocumentItem = DocumentChoices.FirstOrDefault(e => e.Value == activeDocument);
				}

				// The place and space lists are built for the target fixed by the selection above.
				LoadPlaceChoices();
				LoadSpaceChoices();
			}
			finally
			{
				_loadingStack--;
			}
		}

		/// <summary>
		/// Loads the place choices.
		/// </summary>
		public void LoadPlaceChoices()
		{
			// Rebuilds PlaceChoices from the target document's named destination keys, sorted with
			// Array.Sort. With no target the previous list stays.
			Document pDoc;

			if (_docRemote != null)
			{
				pDoc = _docRemote;
			}
			else
			{
				pDoc = _doc;
			}

			if (pDoc != null)
			{
				HashSet<string> namedDestinations = pDoc.DocCatalog.GetNamedDestinationKeys();

				string[] namedDestinationArray = new string[namedDestinations.Count];
				namedDestinations.CopyTo(namedDestinationArray);
				Array.Sort(namedDestinationArray);

				List<DropDownItem<string>> namedDestinationCollection = new List<DropDownItem<string>>();

				foreach (string key in namedDestinationArray)
				{
					namedDestinationCollection.Add(new DropDownItem<string>(key));
				}

				PlaceChoices.Clear();
				PlaceChoices.AddRange(namedDestinationCollection);
			}
		}

		/// <summary>
		/// Loads the space choices.
		/// </summary>
		public void LoadSpaceChoices()
		{
			// Rebuilds SpaceChoices from the target document. With no target the previous list
			// stays.
			Document pDoc;

			if (_docRemote != null)
			{
				pDoc = _docRemote;
			}
			else
			{
				pDoc = _doc;
			}

			if (pDoc != null)
			{
				List<Space> spaces = new List<Space>();

				// For each top-level space on each page, in page order, its AllSpaces collection
				// is appended.
				foreach (Page page in pDoc.DocCatalog.Pages)
				{
					foreach (Space space in page.Spaces)
					{
						spaces.AddRange(space.AllSpaces);
					}
				}

				List<DropDownItem<Space>> spacesChoices = new List<DropDownItem<Space>>();

				foreach (Space space in spaces)
				{
					spacesChoices.Add(new DropDownItem<Space>(space));
				}

				SpaceChoices.Clear();
				SpaceChoices.AddRange(spacesChoices);
			}
		}

		/// <summary>
		/// Records the result of a rectangle pick. A page in _doc gives a same-document destination
		/// with _docRemote null and both path fields set to the file name. A page in another listed
		/// document makes it _docRemote, with relative and absolute paths. A page in an unlisted
		/// document marks the snapshot invalid. Afterwards the snapshot error is cleared if the
		/// pick is now valid, and Refresh redraws the status.
		/// </summary>
		internal void SetRectangle(bool pRetVal, Page pPage, BBRectangleF pRect)
		{
			_getRectangleSuccess = pRetVal;

			_invalidSnapshotDoc = false;
			_docNotSupported = false;

			if (_getRectangleSuccess)
			{
				_rectangle = pRect;

				// pPage is only read after a successful pick.
				if (((DocObject)pPage).Document != _doc)
				{
					Document pageDoc = ((DocObject)pPage).Document;

					bool foundDoc = false;

					foreach (DropDownItem<Document> ddi in DocumentChoices)
					{
						if (ddi.Value == pageDoc)
						{
							foundDoc = true;
							break;
						}
					}

					if (foundDoc)
					{
						_docRemote = pageDoc;

						// Set to RemotePath
						_destPath = ((DocObject)pPage).Document.FileName;

						// A temp or new _doc has no folder to be relative to, so the relative form
						// is the full path itself.
						if (_doc.IsTemp || _doc.IsNew)
						{
							_destRelativePath = _destPath;
						}
						else
						{
							_destRelativePath = Win32Util.GetRelativePath(Path.GetDirectoryName(_doc.FileName), _destPath);
							// A cross-document pick on a saved document forces relative on and
							// also makes it the default.
							IsRelativePath = _isDefaultRelative = true;
						}

						_destPageIndex = pPage.Index;
						_rectangle = pRect;

						_isEditAction = true;

						// False marks the destination as cross-document for BuildDestination's
						// status checks.
						IsActionGoTo = false;
					}
					else
					{
						_getRectangleSuccess = false;
						_invalidSnapshotDoc = true;
						IsActionGoTo = false;

						// When the DMS manager's check on the page document's remote path is true,
						// Refresh reports that document type as not supported instead of asking to
						// save.
						if (pageDoc.DMSDocument != null &&
							DMSManager.IsProjectWise(pageDoc.DMSDocument.RemoteFilePath))
						{
							_docNotSupported = true;
						}
					}
				}
				else
				{
					_docRemote = null;

					IsActionGoTo = true;

					// For a same-document destination, both path fields hold only the file name.
					_destPath = _destRelativePath = Path.GetFileName(((DocObject)pPage).Document.FileName);
					_destPageIndex = pPage.Index;

					_isEditAction = true;
				}
			}

			if (LastError == CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView && !IsSnapshotInvalid())
			{
				LastError = string.Empty;
			}

			// Refresh recomputes the status texts and the relative-path state from the fields set
			// above.
			Refresh();
		}

		private bool _isRelativePath;

		/// <summary>
		/// Gets or sets the value for <see cref="IsRelativePath"/>
		/// </summary>
		public bool IsRelativePath
		{
			get { return _isRelativePath; }
			set
			{
				if (_isRelativePath != value)
				{
					_isRelativePath = value;
					RaisePropertyChanged(nameof(IsRelativePath));
					// IsRelativePathChanged rewrites FilePath and the snapshot path text to match
					// the new choice.
					IsRelativePathChanged();
				}
			}
		}

		private bool _isRelativePathEnabled;

		/// <summary>
		/// Gets or sets the value for <see cref="IsRelativePathEnabled"/>
		/// </summary>
		public bool IsRelativePathEnabled
		{
			get { return _isRelativePathEnabled; }
			set
			{
				if (_isRelativePathEnabled != value)
				{
					_isRelativePathEnabled = value;
					RaisePropertyChanged(nameof(IsRelativePathEnabled));
				}
			}
		}

		/// <summary>
		/// Gets or sets the command for <see cref="OpenFileCommand"/>.
		/// </summary>
		private RelayCommand<object> OpenFileCommand { get; set; }

		/// <summary>
		/// Gets or sets the command for <see cref="OpenFolderCommand"/>.
		/// </summary>
		private RelayCommand<object> OpenFolderCommand { get; set; }

		/// <summary>
		/// Gets or sets the select menu items.
		/// </summary>
		public ObservableCollection<MenuItemModel> SelectMenuItems { get; } = new ObservableCollection<MenuItemModel>();

		/// <summary>
		/// Browse: Local and DMS support.
		/// </summary>
		public void BrowseFile()
		{
			// Opens the DMS file dialog. OK with documents makes the first one a DMS open-file
			// target; Retry means the user asked for the local browser. A DMS whose hyperlink mode
			// includes Relative sends its URI through SetNewPotentialRelativePath, while any other
			// DMS stores the absolute URI directly.
			List<ADMSDocument> pocAddDocs;

			DialogResult result =
				 _dmsManager.OpenFilesDialog(null, true, false, false, false, DMSFileFilterType.All,
					 out pocAddDocs);

			switch (result)
			{
				// Person clicked OK, and a file was returned.
				case DialogResult.OK:

					// Only the first returned document is used.
					if (pocAddDocs != null && pocAddDocs.Count > 0)
					{
						// Set the FilePath to the uri so it shows up in the textbox.
						_dmsLaunchTarget = new DMSLaunchTarget(pocAddDocs[0].DMS, pocAddDocs[0].RemoteFilePath);

						if (pocAddDocs[0].DMS.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative))
						{
							SetNewPotentialRelativePath(DMSManager.GetURI(_dmsLaunchTarget.DMSPath));
							IsOpenFile = true;
						}
						else
						{
							FilePath = DMSManager.GetURI(_dmsLaunchTarget.DMSPath);
							IsOpenFile = true;
						}

						RefreshRelative();
					}

					break;

				// They clicked browse, so open file dialog.
				case DialogResult.Retry:
					OpenFileClosedEventArgs pArgs = DialogService.ShowOpenFile(null, null, null, false);

					// Clearing the DMS target makes later existence checks apply to this local
					// path.
					if (pArgs.Result == BBDialogResult.OK)
					{
						_dmsLaunchTarget = null;
						SetNewPotentialRelativePath(pArgs.Paths[0]);
						IsOpenFile = true;
						RefreshRelative();
					}

					break;
			}

			// Refresh also flags a local path that does not exist.
			Refresh();
		}

		/// <summary>
		/// Browse: Local and DMS support.
		/// </summary>
		public void BrowseFolder()
		{
			// Same flow as BrowseFile, but for a folder from the DMS folder dialog or the local
			// folder dialog.
			ADMSFolder f;

			DialogResult result = _dmsManager.SelectFolderDialog(null, null, true, CoreLoc.Translated.StrSelectFolder, out f);

			switch (result)
			{
				// Person clicked OK, and a file was returned.
				case DialogResult.OK:
					_dmsLaunchTarget = new DMSLaunchTarget(f.DMS, f.Path);

					if (f.DMS.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative))
					{
						SetNewPotentialRelativePath(DMSManager.GetURI(f.Path));
						IsOpenFile = true;
					}
					else
					{
						FilePath = DMSManager.GetURI(f.Path);
						IsOpenFile = true;
					}

					RefreshRelative();

					break;

				// Person clicked browse, so open folder dialog.
				case DialogResult.Retry:
					OpenFolderClosedEventArgs pArgs = DialogService.ShowOpenFolder(null, null, false);

					if (pArgs.Result == BBDialogResult.OK)
					{
						_dmsLaunchTarget = null;
						SetNewPotentialRelativePath(pArgs.Paths[0]);
						IsOpenFile = true;
						RefreshRelative();
					}

					break;
			}

			Refresh();
		}

		/// <summary>
		/// Set a new potential file path, set state values.
		/// </summary>
		/// <param name="pNewPath">The new potential path given.</param>
		public void SetNewPotentialRelativePath(string pNewPath)
		{
			// Sets FilePath from a newly chosen path. The load guard stops IsRelativePath changes
			// here from running IsRelativePathChanged on the old FilePath. A temp or new _doc
			// starts with relative off, others with the default. If ProcessRelative cannot make
			// the path relative, the box is unchecked.
			try
			{
				_loadingStack++;

				// if we have no document, then we don't relative, so go back to if we were or not initially.
				if (_doc.IsTemp || _doc.IsNew)
				{
					IsRelativePath = false;
				}
				else
				{
					IsRelativePath = _isDefaultRelative;
				}

				bool failed;
				FilePath = ProcessRelative(pNewPath, IsRelativePath, out failed);

				if (failed)
				{
					IsRelativePath = false;
				}
			}
			finally
			{
				_loadingStack--;
			}
		}

		/// <summary>
		/// Converts pPath to the relative or absolute form that pRelative asks for. For a DMS _doc
		/// it uses URI arithmetic against the document's DMS URI. A non-file absolute URI is
		/// returned unchanged. Local paths are resolved against _doc's folder. pRelativeFailure is
		/// set when relative was wanted but not produced, or on any exception, and then the
		/// returned path is usable but not relative.
		/// </summary>
		public string ProcessRelative(string pPath, bool pRelative, out bool pRelativeFailure)
		{
			_launchWantsToBeRelative = false;
			pRelativeFailure = false;

			try
			{
				// Get the document and see if it is DMS.
				// If it is DMS and we are relative, that means we want to make sure our relative is to the DMS relative
				// path and not the local relative.
				if (_doc.DMSDocument != null)
				{
					// Check if the DMS supports link record creation.
					if (!_doc.DMSDocument.AllowRelativePath)
					{
						pRelativeFailure = true;
						return pPath;
					}

					// % and # are escaped before building the Uri so they stay literal path
					// characters and are not read as escapes or a fragment; the escaping is
					// reversed on the way out.
					Uri revuPath =
						 new Uri(
							 DMSManager.GetURI(_doc.DMSDocument.RemoteFilePath).Replace("%", "%25").Replace("#", "%23"));

					Uri targetPath = new Uri(pPath, UriKind.RelativeOrAbsolute);
					bool targetIsRelative = !targetPath.IsAbsoluteUri;

					if (pRelative)
					{
						if (targetIsRelative) // already relative, just return
						{
							return pPath;
						}

						// Target is absolute! - Attempt to make relative to revu path!
						ADMSConfig pConfig;
						bool pIs16;

						// A relative form is only made when the target matches a configured site,
						// that site's DMS supports relative hyperlinks, and it is the same DMS as
						// _doc's.
						if (_dmsManager.GetSiteMatch(pPath, out pConfig, out pIs16) &&
							pConfig.DMS.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative) &&
							(_doc.DMSDocument as ADMSDocument).DMS == pConfig.DMS)
						{
							// Make as site relative.
							Uri targetDmsPath = new Uri(DMSManager.GetURI(pPath.Replace("%", "%25").Replace("#", "%23")));

							// When the target is _doc itself, only its file name is returned.
							if (revuPath == targetDmsPath)
							{
								return Path.GetFileName(targetDmsPath.ToString().BBUrlDecode());
							}

							return (revuPath.MakeRelativeUri(targetDmsPath).ToString()).BBUrlDecode()
								.Replace("%23", "#").Replace("%25", "%");
						}

						pRelativeFailure = true;
						return pPath;
					}
					else
					{
						// If it's not relative, make sure it is not relative.
						if (!targetIsRelative)
						{
							return pPath;
						}

						// Make DMS relative path absolute.
						Uri urlRelative = new Uri(pPath, UriKind.Relative);
						// Resolves against the document's URI: "../b/x.pdf" relative to
						// ".../proj/a/doc.pdf" gives ".../proj/b/x.pdf".
						Uri urlAbsolute = new Uri(revuPath, urlRelative);

						return (urlAbsolute.AbsoluteUri).BBUrlDecode();
					}
				}

				// Path is absolute, but not a local file - should not attempt to make it relative.
				Uri filePath = new Uri(pPath, UriKind.RelativeOrAbsolute);

				// An absolute non-file URI, for example an http address, is returned unchanged,
				// and is counted as a failure if relative was wanted.
				if (filePath.IsAbsoluteUri && !filePath.IsFile)
				{
					if (pRelative)
					{
						pRelativeFailure = true;
					}

					return pPath;
				}

				string sTmpPath = null;

				try
				{
					// The base folder is _doc's folder; when that is empty or throws, the process
					// working directory is used instead.
					sTmpPath = Path.GetDirectoryName(_doc.BaseFileName);

					if (string.IsNullOrEmpty(sTmpPath))
					{
						// see what working directory we have.
						sTmpPath = Directory.GetCurrentDirectory();
					}
				}
				catch (Exception)
				{
					// there was a problem with the document path. so just default to current directory.
					sTmpPath = Directory.GetCurrentDirectory();
				}

				if (pRelative)
				{
					try
					{
						// Only an open-file target records the wish to be relative for the launch
						// action.
						if (IsOpenFile)
						{
							// we want to relative it.
							_launchWantsToBeRelative = true;
						}

						// relativize it
						return Win32Util.GetRelativePath(sTmpPath, pPath);
					}
					catch (Exception ex)
					{
						// error, unable to make it relative. 
						_messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSpecifiedPathCannotBeMadeRelative);
						PDFUtil.Report.Err(ex);
						pRelativeFailure = true;
						// If the relative form fails, an error message is shown and the full path
						// is returned with the failure flag set.
						return Win32Util.GetFullPath(sTmpPath, pPath);
					}
				}

				return Win32Util.GetFullPath(sTmpPath, pPath);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				pRelativeFailure = true;
				return pPath;
			}
		}

		/// <summary>
		/// Gets or sets the value for <see cref="IsJavaScript"/>
		/// </summary>
		public bool IsJavaScript
		{
			get { return _isJavaScript; }
			set
			{
				if (_isJavaScript != value)
				{
					_isJavaScript = value;
					RaisePropertyChanged(nameof(IsJavaScript));
					OkCommand.RaiseCanExecuteChanged();

					// JavaScript, reset form and submit form each clear every basic-tab target
					// when turned on.
					if (value)
					{
						ResetBasicTab();
					}
				}
			}
		}
		private bool _isJavaScript;

		/// <summary>
		/// Gets or sets the value for <see cref="JavaScriptText"/>
		/// </summary>
		public string JavaScriptText
		{
			get { return _javaScriptText; }
			set
			{
				if (_javaScriptText != value)
				{
					_javaScriptText = value;
					RaisePropertyChanged(nameof(JavaScriptText));
				}
			}
		}
		private string _javaScriptText;

		/// <summary>
		/// Gets or sets the command for <see cref="EditJavaScriptCommand"/>.
		/// </summary>
		public IBBCommand EditJavaScriptCommand { get; set; }
		/// <summary>
		/// Opens the JavaScript editor. It is seeded with the pending code if there is any, else
		/// with the existing JavaScript action. On OK the code is kept for the add or edit step; on
		/// cancel the previous code stays.
		/// </summary>
		private void EditJavaScript()
		{
			IsJavaScript = true;
			DialogJavascriptEditor dje = new DialogJavascriptEditor(_messageManager);
			dje.ShowDocumentJavascriptButton(true);

			ActionJavaScript javascriptAction = null;

			if (Action != null)
			{
				javascriptAction = Action as ActionJavaScript;
			}

			// Pending code wins over the saved action, so reopening the editor shows the last
			// edit.
			if (string.IsNullOrEmpty(_strJavaScriptCode))
			{
				dje.JavascriptAction = javascriptAction;
			}
			else
			{
				dje.Code = _strJavaScriptCode;
			}

			if (dje.ShowDialog(Redline.Core.ParentWindow.Handle).GetValueOrDefault())
			{
				_strJavaScriptCode = dje.Code;
				JavaScriptText = _strJavaScriptCode;
			}
		}

		/// <summary>
		/// Gets or sets the command for <see cref="GlobalScriptCommand"/>.
		/// </summary>
		public IBBCommand GlobalScriptCommand { get; set; }
		/// <summary>
		/// Edits the active document's document-level scripts, then has that document refresh its
		/// JavaScript.
		/// </summary>
		private void GlobalScript()
		{
			DialogDocumentJavascript ddj = new DialogDocumentJavascript(_messageManager);
			ddj.ShowDialog(Redline.Core.ParentWindow.Handle);
			Redline.Core.ActiveDocument.RefreshJavaScript();
		}

		private bool _isResetForm;

		/// <summary>
		/// Gets or sets the value for <see cref="IsResetForm"/>
		/// </summary>
		public bool IsResetForm
		{
			get { return _isResetForm; }
			set
			{
				if (_isResetForm != value)
				{
					_isResetForm = value;
					RaisePropertyChanged(nameof(IsResetForm));
					OkCommand.RaiseCanExecuteChanged();

					if (value)
					{
						ResetBasicTab();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the command for <see cref="SelectFieldsCommand"/>.
		/// </summary>
		public IBBCommand SelectFieldsCommand { get; set; }
		/// <summary>
		/// Turns on reset form and opens the field picker, seeded with the existing reset action
		/// and the last unselected list; the new list is stored only on OK.
		/// </summary>
		private void SelectFields()
		{
			IsResetForm = true;

			ActionResetForm resetFormAction = Action as ActionResetForm;
			List<string> selectedFields = new List<string>();

			if (resetFormAction != null)
			{
				selectedFields = resetFormAction.GetFieldNamesLimitList();
			}

			DialogResetFormOptions dresfo = new DialogResetFormOptions(resetFormAction, _unselectedFields);

			if (dresfo.ShowDialog(Redline.Core.ParentWindow.Handle).GetValueOrDefault())
			{
				_unselectedFields = dresfo.GetUnselectedFields();
			}
		}

		/// <summary>
		/// Gets or sets the value for <see cref="IsSubmitForm"/>
		/// </summary>
		public bool IsSubmitForm
		{
			get { return _isSubmitForm; }
			set
			{
				if (_isSubmitForm != value)
				{
					_isSubmitForm = value;
					RaisePropertyChanged(nameof(IsSubmitForm));
					OkCommand.RaiseCanExecuteChanged();

					if (value)
					{
						ResetBasicTab();
					}

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseSubmitFormOptions)
					{
						LastError = string.Empty;
					}
				}
			}
		}
		private bool _isSubmitForm;

		/// <summary>
		/// Gets or sets the command for <see cref="SubmitFormOptionsCommand"/>.
		/// </summary>
		public IBBCommand SubmitFormOptionsCommand { get; set; }
		/// <summary>
		/// Opens the submit-form options dialog, seeded from GetSubmitFormOptions; on OK the
		/// returned options replace the stored ones, which AddSubmitFormAction requires.
		/// </summary>
		private void SubmitFormOptions()
		{
			IsSubmitForm = true;
			var sfo = new DialogSubmitFormOptions();
			SubmitFormOptions sFormOptions = GetSubmitFormOptions();
			sfo.SetSubmitFormOptions(sFormOptions);

			if (sfo.ShowDialog(Redline.Core.ParentWindow.Handle).GetValueOrDefault())
			{
				_submitFormOptions = sfo.GetSubmitFormOptions();

				if (LastError == CoreLoc.Translated.ErrStrPleaseChooseSubmitFormOptions)
				{
					LastError = string.Empty;
				}
			}
		}

		/// <summary>
		/// Null until the options dialog is opened or GetSubmitFormOptions runs;
		/// EditSubmitFormAction reads null as leaving the existing action unchanged.
		/// </summary>
		protected SubmitFormOptions _submitFormOptions;

		/// <summary>
		/// Gets or sets the value for <see cref="IsActionGoTo"/>
		/// </summary>
		public bool IsActionGoTo { get; set; }

		/// <summary>
		/// Gets or sets the value for <see cref="GetRectangleStatus"/>
		/// </summary>
		public string GetRectangleStatus
		{
			get { return _getRectangleStatus; }
			set
			{
				if (_getRectangleStatus != value)
				{
					_getRectangleStatus = value;
					RaisePropertyChanged(nameof(GetRectangleStatus));

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView &&
						!IsSnapshotInvalid())
					{
						LastError = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// IsSnapshotInvalid compares the status with this same text to detect a snapshot with no
		/// rectangle.
		/// </summary>
		private string _getRectangleStatus = CoreLoc.Translated.StrNotSet;

		/// <summary>
		/// Gets or sets the value for <see cref="LoadStatus"/>
		/// </summary>
		public string LoadStatus
		{
			get { return _loadStatus; }
			set
			{
				if (_loadStatus != value)
				{
					_loadStatus = value;
					RaisePropertyChanged(nameof(LoadStatus));
				}
			}
		}
		private string _loadStatus;

		/// <summary>
		/// Gets or sets the value for <see cref="SnapshotPath"/>
		/// </summary>
		public string SnapshotPath
		{
			get { return _snapshotPath; }
			set
			{
				if (_snapshotPath != value)
				{
					_snapshotPath = value;
					RaisePropertyChanged(nameof(SnapshotPath));
				}
			}
		}

		private string _snapshotPath;

		/// <summary>
		/// Gets or sets the value for <see cref="FilePath"/>
		/// </summary>
		public string FilePath
		{
			get { return _filePath; }
			set
			{
				if (_filePath != value)
				{
					_filePath = value;
					RaisePropertyChanged(nameof(FilePath));
					RaisePropertyChanged(nameof(IsFilePathEnabled));

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseAValidFile)
					{
						bool pDirectory;
						// A DMS target clears the error without a disk check; a local value must
						// exist as a file or directory.
						if (_dmsLaunchTarget != null || FileOrDirectoryExists(value, out pDirectory))
						{
							LastError = string.Empty;
						}
					}
				}
			}
		}

		private string _filePath = string.Empty;

		/// <summary>
		/// Gets or sets the value for <see cref="Tag"/>
		/// </summary>
		public string Tag
		{
			get { return _tag; }
			set
			{
				if (_tag != value)
				{
					_tag = value;
					RaisePropertyChanged(nameof(Tag));
				}
			}
		}
		private string _tag;

		/// <summary>
		/// Gets or sets the value for <see cref="IsHyperlink"/>
		/// </summary>
		public bool IsHyperlink
		{
			get { return _isHyperlink; }
			set
			{
				if (_isHyperlink != value)
				{
					_isHyperlink = value;
					RaisePropertyChanged(nameof(IsHyperlink));
					OkCommand.RaiseCanExecuteChanged();
					IsHyperlinkTextEnabled = value;

					if (LastError == CoreLoc.Translated.ErrStrPleaseChooseAHyperlink)
					{
						LastError = string.Empty;
					}

					if (value)
					{
						ResetAcroformTab();
						RefreshRelative();
					}
				}
			}
		}

		private bool _isHyperlink;

		/// <summary>
		/// Gets or sets the value for <see cref="IsHyperlinkTextEnabled"/>
		/// </summary>
		public bool IsHyperlinkTextEnabled
		{
			get { return _isHyperlinkTextEnabled; }
			set
			{
				if (_isHyperlinkTextEnabled != value)
				{
					_isHyperlinkTextEnabled = value;
					RaisePropertyChanged(nameof(IsHyperlinkTextEnabled));
				}
			}
		}
		private bool _isHyperlinkTextEnabled;

		/// <summary>
		/// Gets or sets the value for <see cref="HyperlinkText"/>
		/// </summary>
		public string HyperlinkText
		{
			get { return _hyperlinkText; }
			set
			{
				if (_hyperlinkText != value)
				{
					_hyperlinkText = value;
					RaisePropertyChanged(nameof(HyperlinkText));

					// Only a non-empty link clears the missing-hyperlink error.
					if (!string.IsNullOrEmpty(value) && LastError == CoreLoc.Translated.ErrStrPleaseChooseAHyperlink)
					{
						LastError = string.Empty;
					}

					// Typing a link selects the hyperlink option, which also clears the form
					// toggles and recomputes the relative-path state.
					if (!IsHyperlink)
					{
						IsHyperlink = true;
					}
				}
			}
		}
		private string _hyperlinkText;

		/// <summary>
		/// Gets or sets the last error message to be displayed for the client.
		/// </summary>
		public string LastError
		{
			get { return _lastError; }
			set
			{
				if (_lastError != value)
				{
					_lastError = value;
					RaisePropertyChanged(nameof(LastError));
				}
			}
		}
		private string _lastError;

		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		public AAction Action { get; private set; }
		
		/// <summary>
		/// Set by a user edit of PageNumber and consumed once by GetRectangle.
		/// </summary>
		private bool _canSetActivePage;

		/// <summary>
		/// Recomputes the snapshot status, path text and load status, then the relative-path state,
		/// the create-place flag and the jump-to enablement. The branches are checked in order: a
		/// valid pick, an invalid snapshot document, no destination, then a rectangle with no other
		/// basic target. Setting IsSnapShotView true also turns jump-to, hyperlink and open-file
		/// off.
		/// </summary>
		public void Refresh()
		{
			LoadStatus = string.Empty;

			// A space jump also keeps its box in _rectangle, so IsSpace stops it from being shown
			// as a snapshot.
			if (_getRectangleSuccess && _rectangle != BBRectangleF.Empty && _destPageIndex >= 0 && !IsSpace)
			{
				BuildDestination();
				IsSnapShotView = true;
			}
			else if (_invalidSnapshotDoc)
			{
				IsSnapShotView = false;
				GetRectangleStatus = string.Empty;
				SnapshotPath = string.Empty;

				if (_docNotSupported)
				{
					LoadStatus = CoreLoc.Translated.StrProjectwiseDocumentsNotSupported;
				}
				else
				{
					LoadStatus = CoreLoc.Translated.StrMustSaveDocument;
				}
			}
			else if (_rectangle == BBRectangleF.Empty || _destPageIndex < 0)
			{
				IsSnapShotView = false;
				GetRectangleStatus = CoreLoc.Translated.StrNotSet;
				SnapshotPath = string.Empty;
			}
			else if (!IsJumpTo && !IsOpenFile && !IsHyperlink)
			{
				// snapshot can be jump-to or open file, so if that's not checked jump-to or open file handled
				// the file param, next check if snapshot.
				IsSnapShotView = true;
				// A rectangle exists without a fresh pick and no other basic target is on, as
				// after loading a FitR snapshot, so it is shown as a snapshot.
				BuildDestination();
			}

			// Only a local open-file path is checked on disk; DMS targets have no local file to
			// test.
			bool psdirectory;

			// Check to see if the OpenFile not DMS is valid, if not make state invalid.
			if (IsOpenFile && !string.IsNullOrEmpty(FilePath) && _dmsLaunchTarget == null &&
				!FileOrDirectoryExists(FilePath, out psdirectory))
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseAValidFile;
			}

			RefreshRelative();

			UpdateIsCreatePlaceEnabled();

			DisableControlsWhenNoActiveDoc();
		}

		/// <summary>
		/// Builds the snapshot status text and the load warnings. With _destPageIndex 2 and a
		/// rectangle at X 72, Y 100, W 200, H 50, the text ends "P:3 X:72.0 Y:100.0 W:200.0
		/// H:50.0", with one decimal each in the current culture.
		/// </summary>
		public void BuildDestination()
		{
			StringBuilder rect = new StringBuilder();
			rect.Append(CoreLoc.Translated.StrDestinationColon);
			rect.Append("P:");
			rect.Append(_destPageIndex + 1);
			rect.Append(" X:");
			rect.Append(_rectangle.X.ToString("0.0"));
			rect.Append(" Y:");
			rect.Append(_rectangle.Y.ToString("0.0"));
			rect.Append(" W:");
			rect.Append(_rectangle.Width.ToString("0.0"));
			rect.Append(" H:");
			rect.Append(_rectangle.Height.ToString("0.0"));

			GetRectangleStatus = rect.ToString();
			// The current relative choice becomes the default, so a later ResetRelative keeps it.
			_isDefaultRelative = IsRelativePath;

			// A destination that is neither a GoTo nor cross-document reports file not found; a
			// page index at or past the target's page count reports that the destination cannot be
			// loaded.
			if (!(Action is ActionGoTo) && !IsActionGoTo && _docRemote == null)
			{
				LoadStatus = CoreLoc.Translated.StrFileNotFound1;
			}
			else if (_docRemote != null)
			{
				if (_destPageIndex >= _docRemote.DocCatalog.Pages.Count)
				{
					LoadStatus = CoreLoc.Translated.StrCannotLoadDestination;
				}
			}
			else if (_doc != null && _destPageIndex >= _doc.DocCatalog.Pages.Count)
			{
				LoadStatus = CoreLoc.Translated.StrCannotLoadDestination;
			}

			if (IsRelativePath)
			{
				SnapshotPath = CoreLoc.Translated.StrPathColon + " " + _destRelativePath;
			}
			else
			{
				SnapshotPath = CoreLoc.Translated.StrPathColon + " " + _destPath;
			}
		}

		/// <summary>
		/// True when pPath names an existing directory or file, either as given or resolved against
		/// the folder of _doc's file by Win32Util.GetFullPath. pDirectory tells whether the match
		/// is a directory. A failed resolve is swallowed and the unchanged path is checked again.
		/// </summary>
		public bool FileOrDirectoryExists(string pPath, out bool pDirectory)
		{
			if (!(pDirectory = Directory.Exists(pPath)))
			{
				if (!File.Exists(pPath))
				{
					try
					{
						pPath = Win32Util.GetFullPath(Path.GetDirectoryName(_doc.BaseFileName), pPath);
					}
					catch
					{
					}

					if (!(pDirectory = Directory.Exists(pPath)))
					{
						if (!File.Exists(pPath))
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Decides whether the relative checkbox is enabled and what it holds. Jump, place or
		/// snapshot inside _doc is always relative and locked. A DMS target is enabled only when
		/// _doc is in the same DMS and that DMS allows relative hyperlinks; otherwise it is locked
		/// off. Any other non-jump, non-file choice is locked off. For local targets the checkbox
		/// is locked when _doc is in a DMS, is new, cannot reach the target relatively, or sits on
		/// the other side of a UNC versus drive split; otherwise it is enabled with the default. It
		/// returns at once during loads.
		/// </summary>
		public void RefreshRelative()
		{
			if (_loadingStack > 0)
			{
				return;
			}

			try
			{
				_loadingStack++;

				ADMS pDMS = null;
				bool pDMSPath = false;

				// Snapshot view counts with the jump targets here, because all of them point into
				// a document.
				if (IsJumpTo || IsPlace || IsSnapShotView)
				{
					if (_docRemote == null)
					{
						IsRelativePath = true;
						IsRelativePathEnabled = false;
						return;
					}

					pDMS = (_docRemote != null && _docRemote.DMSDocument != null) ? ((ADMSDocument)_docRemote.DMSDocument).DMS : null;
					pDMSPath = true;
				}
				else if (IsOpenFile)
				{
					pDMS = (_dmsLaunchTarget != null) ? _dmsLaunchTarget.DMS : null;
				}
				else
				{
					IsRelativePath = false;
					IsRelativePathEnabled = false;
					return;
				}

				// A DMS target only stays relative-capable when _doc is in that same DMS and its
				// hyperlink mode includes Relative.
				if (pDMS != null)
				{
					ADMSDocument docDMS = _doc.DMSDocument as ADMSDocument;

					if (docDMS != null && docDMS.DMS == pDMS)
					{
						if (docDMS.DMS.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative))
						{
							IsRelativePathEnabled = true;
							return;
						}
					}

					IsRelativePathEnabled = false;
					IsRelativePath = false;
					return;
				}

				string filePath = _docRemote != null ? _docRemote.BaseFileName : FilePath;

				// If _doc is in a DMS but the target is local, the checkbox is locked. An
				// open-file target is also unchecked; a jump target keeps its checked state.
				if (_doc.DMSDocument != null)
				{
					IsRelativePathEnabled = false;

					if (!pDMSPath)
					{
						IsRelativePath = false;
						return;
					}
				}
				else
				{
					// Check to see if our given document is new.
					if (_doc.IsNew)
					{
						IsRelativePathEnabled = false;
						IsRelativePath = false;
						return;
					}

					// If the document is new and there is no way it can be made relative.
					if (Win32Util.GetRelativePath(Path.GetDirectoryName(_doc.BaseFileName), filePath) == null)
					{
						IsRelativePathEnabled = false;
						IsRelativePath = false;
						return;
					}

					// If the different documents are in different drive formats, can't linkify them, so no relative then.
					if (Path.IsPathRooted(_doc.BaseFileName)
						&& Path.IsPathRooted(filePath) &&
						Win32Util.IsUNCPath(_doc.BaseFileName) != Win32Util.IsUNCPath(filePath))
					{
						IsRelativePathEnabled = false;
						IsRelativePath = false;
						return;
					}

					// All local checks passed, so the user may choose, starting from the default.
					IsRelativePathEnabled = true;
					IsRelativePath = _isDefaultRelative;
				}
			}
			finally
			{
				_loadingStack--;
			}
		}

		/// <summary>
		/// Create place is off when the active document is remote. For a cross-document target it
		/// needs edit and remote-save rights and a selected document; for _doc a selected document
		/// is enough.
		/// </summary>
		public void UpdateIsCreatePlaceEnabled()
		{
			Document activeDoc = Redline.Core.ActiveDocument;

			if (activeDoc != null)
			{
				if (activeDoc.IsRemote)
				{
					// PFO - Prevent action editor from being broken in PFO.  We fully want to support
					// jump to actions to local references in PFO documents, but until we can add the ability to add 
					// non editable named destinations in PFO, prevent a completely broken situation where a PFO action jump to
					// cannot be edited.
					IsCreatePlaceEnabled = false;
					return;
				}
			}

			if (_docRemote != null)
			{
				IsCreatePlaceEnabled = _docRemote.DocSecurityFlags.CanEdit && _docRemote.DocSecurityFlags.CanSaveRemote && SelectedDocumentItem != null;
				return;
			}

			IsCreatePlaceEnabled = SelectedDocumentItem != null;
		}

		/// <summary>
		/// With no active document jump-to is disabled, and through the IsCreatePlaceEnabled getter
		/// so is creating places; this method never enables it again.
		/// </summary>
		public void DisableControlsWhenNoActiveDoc()
		{
			if (Redline.Core.ActiveDocument != null)
			{
				return;
			}

			IsJumpToEnabled = false;
		}

		/// <summary>
		/// OK is available once any target toggle is on; completeness is checked in OnOkExecute.
		/// </summary>
		protected override bool OnOkCanExecute(object arg)
		{
			return IsPage || IsPlace || IsSpace || IsSnapShotView || IsHyperlink || IsOpenFile || IsJavaScript ||
				   IsResetForm || IsSubmitForm;
		}

		/// <summary>
		/// Validates and applies the dialog. An invalid snapshot stops with an error. An unchanged
		/// snapshot closes with Cancel. A DMS open-file target is resolved. An existing action
		/// whose type matches the chosen toggle is edited in place. Otherwise a new action is built
		/// in a transaction on _doc. On failure the old Action is restored and the dialog stays
		/// open; on success a replaced action is deleted and the base closes the dialog.
		/// </summary>
		protected override void OnOkExecute(object arg)
		{
			// Check for snapshot error.
			if (IsSnapshotInvalid())
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView;

				return;
			}

			// If the state hasn't changed, just close the action, no need to edit or add action. Just close and be done with things.
			if (IsSnapShotView && !_isEditAction && _isDefaultRelative == IsRelativePath)
			{
				// Snapshot on, no new pick and the same relative choice: Cancel makes GetAction
				// return null, so the existing action is left alone.
				RequestClose(BBDialogResult.Cancel);
				return;
			}

			bool isDMS = false;
			string pDMSPath = null;

			// Check to see if file target is on DMS.
			if (IsOpenFile && _dmsLaunchTarget != null)
			{
				// Target path is different if relative, so take either dms path if it uses relative paths,
				// otherwise it must take the URI path that way we don't support relative linkified 8.2 paths.
				if (_dmsLaunchTarget.DMS.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative) || !IsRelativePath)
				{
					// The DMS path is used when the DMS supports relative links or the user wants
					// absolute; otherwise the target is handled as a launch of FilePath.
					pDMSPath = _dmsLaunchTarget.DMSPath;
					isDMS = true;
				}
			}

			AAction pOldAction = null;
			bool pSuccess = false;

			// Only actions whose HasPointer is true are edited in place; any other existing action
			// is dropped and a new one is built.
			if (Action != null)
			{
				if (Action.HasPointer)
				{
					if (Action is ActionURI && IsHyperlink)
					{
						pSuccess = EditURIAction();
					}
					else if (Action is ActionURI && isDMS)
					{
						pSuccess = EditDMSAction(pDMSPath);
					}
					else if (Action is ActionLaunch && IsOpenFile && !isDMS)
					{
						pSuccess = EditLaunchAction();
					}
					else if (Action is ActionGoTo && IsJumpTo)
					{
						pSuccess = EditJumpToPageAction();
					}
					else if (Action is ActionGoTo && IsSnapShotView)
					{
						pSuccess = EditSnapshotViewAction();
					}
					else if (Action is ActionJavaScript && IsJavaScript)
					{
						pSuccess = EditJavaScriptAction();
					}
					else if (Action is ActionResetForm && IsResetForm)
					{
						pSuccess = EditResetFormAction();
					}
					else if (Action is ActionSubmitForm && IsSubmitForm)
					{
						pSuccess = EditSubmitFormAction();
					}

					// A type mismatch or a failed edit keeps the old action aside, to delete after
					// a successful add or to restore on failure.
					if (!pSuccess)
					{
						pOldAction = Action;
						Action = null;
					}
				}
				else
				{
					Action = null;
				}
			}

			if (Action == null)
			{
				try
				{
					// A new action is built inside a transaction on _doc; an exception is reported
					// and cancels it, and TransactionEnd runs in every case.
					_doc.TransactionStart(CoreLoc.Translated.StrEditHyperlinkAction, DocTransRebuildEnum.annot, null);

					if (IsHyperlink)
					{
						pSuccess = AddURIAction();
					}
					else if (isDMS)
					{
						pSuccess = AddDMSAction(pDMSPath);
					}
					else if (IsOpenFile)
					{
						pSuccess = AddLaunchAction();
					}
					else if (IsJumpTo)
					{
						pSuccess = AddJumpToPageAction();
					}
					else if (IsSnapShotView)
					{
						pSuccess = AddSnapshotViewAction();
					}
					else if (IsJavaScript)
					{
						pSuccess = AddJavascriptAction();
					}
					else if (IsResetForm)
					{
						pSuccess = AddResetFormAction();
					}
					else if (IsSubmitForm)
					{
						pSuccess = AddSubmitFormAction();
					}
					else
					{
						LastError = CoreLoc.Translated.ErrStrPleaseChooseAnAction;
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
					_doc.TransactionCancel(true);
				}
				finally
				{
					_doc.TransactionEnd();
				}
			}

			// On failure the previous Action comes back and base.OnOkExecute is skipped, so the
			// dialog stays open, usually with LastError set.
			if (!pSuccess)
			{
				Action = pOldAction;
				return;
			}
			// The new action replaces the old one, which is deleted only now that the add
			// succeeded.
			if (pOldAction != null)
			{
				// get rid of the old action in case the action type change or the destinatino changed
				pOldAction.Delete();
			}

			base.OnOkExecute(arg);
		}

		/// <summary>
		/// A null or empty link is refused with the hyperlink error; otherwise the existing URI
		/// action is updated in place.
		/// </summary>
		public bool EditURIAction()
		{
			string text = HyperlinkText;

			if (text == null || text == "")
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseAHyperlink;
				return false;
			}

			ActionURI uriAction = Action as ActionURI;

			if (uriAction != null)
			{
				uriAction.Edit(text);
				return true;
			}

			return false;
		}

		public bool EditDMSAction(string pDMSPath)
		{
			ActionURI uriAction = Action as ActionURI;

			if (uriAction != null)
			{
				string pPath = FilePath;
				uriAction.EditDMS(pDMSPath, pPath);
				return true;
			}

			return false;
		}

		/// <summary>
		/// A local target must exist as a file or directory, as given or relative to _doc's folder;
		/// a DMS target skips that check.
		/// </summary>
		public bool EditLaunchAction()
		{
			bool psNotUsed;

			if (_dmsLaunchTarget == null && !FileOrDirectoryExists(FilePath, out psNotUsed))
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseAValidFile;
				return false;
			}

			ActionLaunch launchAction = Action as ActionLaunch;

			if (launchAction != null)
			{
				launchAction.Edit(FilePath, _launchWantsToBeRelative);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Edits the existing jump action to fit its target. A same-document target needs an
		/// ActionGoTo; another document outside packages needs an ActionGoToR; a package target
		/// needs an ActionGoToE. A page edit returns true and a missing place selection returns
		/// false with an error.
		/// </summary>
		public bool EditJumpToPageAction()
		{
			if (_docRemote == null && Action is ActionGoTo)
			{
				ActionGoTo actionGoto = Action as ActionGoTo;

				if (IsPage)
				{
					// PageNumber is one-based, so PageNumber 1 reads Pages[0].
					Page page = _doc.DocCatalog.Pages[PageNumber - 1];
					EditJumpToPageAction(page, actionGoto);
					return true;
				}

				if (IsPlace)
				{
					if (SelectedPlace == null)
					{
						LastError = CoreLoc.Translated.ErrStrPleaseChooseADestination;
						return false;
					}

					actionGoto.EditString(SelectedPlace.Value);
				}
			}
			else if (_docRemote != null && !_docRemote.IsPackageAttachment && !_doc.IsPackageAttachment && Action is ActionGoToR)
			{
				// No Packages
				ActionGoToR actionGoToR = Action as ActionGoToR;

				if (IsPage)
				{
					Page page = _docRemote.DocCatalog.Pages[PageNumber - 1];
					EditJumpToPageAction(page, actionGoToR);
					return true;
				}

				if (IsPlace)
				{
					if (SelectedPlace == null)
					{
						LastError = CoreLoc.Translated.ErrStrPleaseChooseADestination;
						return false;
					}

					actionGoToR.EditString(_docRemote, SelectedPlace.Value, IsRelativePath);
				}
			}
			else if (_docRemote != null)
			{
				// Packages ONLY
				if (_docRemote.IsPackageAttachment || _doc.IsPackageAttachment)
				{
					if (Action is ActionGoToE)
					{
						ActionGoToE actionGoToE = Action as ActionGoToE;

						if (IsPage)
						{
							Page page = _docRemote.DocCatalog.Pages[PageNumber - 1];
							EditJumpToPageAction(page, actionGoToE);
							return true;
						}

						if (IsPlace)
						{
							if (SelectedPlace == null)
							{
								LastError = CoreLoc.Translated.ErrStrPleaseChooseADestination;
								return false;
							}

							actionGoToE.EditString(_doc, _docRemote, SelectedPlace.Value, IsRelativePath);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Maps the selected scale onto the destination. ActualSize is XYZ at the crop box's
		/// left-bottom corner with zoom 1. FitPage is Fit. FitWidth is EditFitH with the fixed
		/// value -32768. InheritZoom is XYZ at the same corner with zoom 0. LoadAction maps these
		/// shapes back to the same scales.
		/// </summary>
		public void EditJumpToPageAction(Page pPage, ActionGoTo pAction)
		{
			BBRectangleF rect = pPage.CropBox;

			switch (SelectedScale.Value)
			{
				case ScaleItem.ScaleItemEnum.ActualSize:
					pAction.EditXYZ(pPage, new BBPointF(rect.Left, rect.Bottom), 1F);
					break;
				case ScaleItem.ScaleItemEnum.FitPage:
					pAction.EditFit(pPage);
					break;
				case ScaleItem.ScaleItemEnum.FitWidth:
					pAction.EditFitH(pPage, -32768);
					break;
				case ScaleItem.ScaleItemEnum.InheritZoom:
					pAction.EditXYZ(pPage, new BBPointF(rect.Left, rect.Bottom), 0);
					break;
			}
		}

		/// <summary>
		/// Same scale mapping as the ActionGoTo overload, with the relative-path choice passed to
		/// each edit.
		/// </summary>
		public void EditJumpToPageAction(Page pPage, ActionGoToR pAction)
		{
			BBRectangleF rect = pPage.CropBox;

			switch (SelectedScale.Value)
			{
				case ScaleItem.ScaleItemEnum.ActualSize:
					pAction.EditXYZ(pPage, new BBPointF(rect.Left, rect.Bottom), 1F, IsRelativePath);
					break;
				case ScaleItem.ScaleItemEnum.FitPage:
					pAction.EditFit(pPage, IsRelativePath);
					break;
				case ScaleItem.ScaleItemEnum.FitWidth:
					pAction.EditFitH(pPage, -32768, IsRelativePath);
					break;
				case ScaleItem.ScaleItemEnum.InheritZoom:
					pAction.EditXYZ(pPage, new BBPointF(rect.Left, rect.Bottom), 0, IsRelativePath);
					break;
			}
		}

		/// <summary>
		/// Same scale mapping again; the package form also takes _doc and _docRemote together with
		/// the relative-path choice.
		/// </summary>
		public void EditJumpToPageAction(Page pPage, ActionGoToE pAction)
		{
			BBRectangleF rect = pPage.CropBox;

			switch (SelectedScale.Value)
			{
				case ScaleItem.ScaleItemEnum.ActualSize:
					pAction.EditXYZ(_doc, _docRemote, pPage, new BBPointF(rect.Left, rect.Bottom), 1F, IsRelativePath);
					break;
				case ScaleItem.ScaleItemEnum.FitPage:
					pAction.EditFit(_doc, _docRemote, pPage, IsRelativePath);
					break;
				case ScaleItem.ScaleItemEnum.FitWidth:
					pAction.EditFitH(_doc, _docRemote, pPage, -32768, IsRelativePath);
					break;
				case ScaleItem.ScaleItemEnum.InheritZoom:
					pAction.EditXYZ(_doc, _docRemote, pPage, new BBPointF(rect.Left, rect.Bottom), 0, IsRelativePath);
					break;
			}
		}

		/// <summary>
		/// Edits the existing action to fit the stored rectangle on _destPageIndex, using the same
		/// same-document, other-document and package split as EditJumpToPageAction; with no
		/// rectangle or page it fails with the snapshot error.
		/// </summary>
		public bool EditSnapshotViewAction()
		{
			if (_destPageIndex < 0 || _rectangle.IsEmpty)
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView;
				return false;
			}

			if (_docRemote == null && Action is ActionGoTo)
			{
				ActionGoTo actionGoto = Action as ActionGoTo;
				Page page = _doc.DocCatalog.Pages[_destPageIndex];
				actionGoto.EditFitR(page, _rectangle);
				return true;
			}
			else if (_docRemote != null && !_docRemote.IsPackageAttachment && !_doc.IsPackageAttachment && Action is ActionGoToR)
			{
				ActionGoToR actionGoToR = Action as ActionGoToR;

				Page page = _docRemote.DocCatalog.Pages[_destPageIndex];
				actionGoToR.EditFitR(page, _rectangle, IsRelativePath);
				return true;
			}
			else if (_docRemote != null)
			{
				if (_docRemote.IsPackageAttachment || _doc.IsPackageAttachment)
				{
					if (Action is ActionGoToE)
					{
						ActionGoToE actionGoToE = Action as ActionGoToE;

						Page page = _docRemote.DocCatalog.Pages[_destPageIndex];
						actionGoToE.EditFitR(_doc, _docRemote, page, _rectangle, IsRelativePath);

						return true;
					}
				}
			}

			return false;
		}

		public bool EditJavaScriptAction()
		{
			if (Action is ActionJavaScript)
			{
				ActionJavaScript javascriptAction = Action as ActionJavaScript;
				javascriptAction.EditJavaScriptCode(_strJavaScriptCode);

				return true;
			}

			return false;
		}

		public bool EditResetFormAction()
		{
			if (Action is ActionResetForm)
			{
				ActionResetForm resetFormAction = Action as ActionResetForm;

				if (_unselectedFields != null)
				{
					resetFormAction.SetUnselectedFields(_unselectedFields);
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// A matching submit action always counts as edited; the stored options are applied only if
		/// the options dialog produced any.
		/// </summary>
		public bool EditSubmitFormAction()
		{
			if (Action is ActionSubmitForm)
			{
				// Options were never opened, so the existing action stays as it is.
				if (_submitFormOptions == null)
				{
					return true;
				}

				this.UpdateActionSubmitForm(Action as ActionSubmitForm);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Applies the submit form options to the given action, creating a new one when none is given.
		/// </summary>
		/// <param name="afsInput">The action to update, or null.</param>
		/// <returns>The updated action.</returns>
		public ActionSubmitForm UpdateActionSubmitForm(ActionSubmitForm afsInput)
		{
			// Applies the stored submit options to afsInput, or to a new action on _doc when it is
			// null. The format is chosen in the order HTML, PDF, XFDF, FDF. For example, SubmitPDF
			// and XFDF both on give "PDF" with useFDF false, and useFDF is true only when export,
			// PDF and XFDF are all off. Requires _submitFormOptions to be set.
			ActionSubmitForm afs = afsInput;
			List<string> fields = _submitFormOptions.Fields;
			string url = _submitFormOptions.URL;
			string submitFormat = string.Empty;
			bool canonicalFormat = _submitFormOptions.CanonicalFormat;
			bool exclNonUserAnnots = _submitFormOptions.ExclNonUserAnnots;
			bool exclFKey = _submitFormOptions.ExclFKey;
			bool embedForm = _submitFormOptions.EmbedForm;
			bool getMethod = _submitFormOptions.GetMethod;
			bool includeAnnotations = _submitFormOptions.IncludeAnnotations;
			bool submitPDF = _submitFormOptions.SubmitPDF;
			bool includeAppendSave = _submitFormOptions.IncludeAppendSave;
			bool includeNoValueFields = _submitFormOptions.IncludeNoValueFields;
			bool exportFormat = _submitFormOptions.ExportFormat;
			bool useFDF = false;
			bool xfdf = _submitFormOptions.XFDF;
			bool exclude = _submitFormOptions.Exclude;

			if (!submitPDF && !exportFormat && !xfdf)
			{
				useFDF = true;
			}

			if (exportFormat)
			{
				submitFormat = "HTML";
			}
			else if (submitPDF)
			{
				submitFormat = "PDF";
			}
			else if (xfdf)
			{
				submitFormat = "XFDF";
			}
			else
			{
				submitFormat = "FDF";
			}

			if (afs == null)
			{
				afs = AAction.CreateAction(_doc, AAction.ActionTypeEnu.SubmitForm) as ActionSubmitForm;
			}

			// All fields included means no limiting list is needed.
			if (!exclude && _submitFormOptions.AllFields.Count == _submitFormOptions.Fields.Count)
			{
				// When not excluding and every field is chosen, no limit list is stored. For
				// example, 5 of 5 fields with exclude off passes null.
				fields = null;
			}

			afs.Edit(url, fields, exclude, submitFormat, useFDF, includeNoValueFields, getMethod, includeAnnotations,
				exportFormat, xfdf, includeAppendSave, submitPDF, canonicalFormat, exclNonUserAnnots, exclFKey, embedForm);

			return afs;
		}

		public bool AddURIAction()
		{
			string text = HyperlinkText;

			if (string.IsNullOrEmpty(text))
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseAHyperlink;
				return false;
			}

			// The DMS manager formats the link text before it is stored in the action.
			text = _dmsManager.FormatURIPath(text);

			ActionURI uriAction = AAction.CreateAction(_doc, AAction.ActionTypeEnu.URI) as ActionURI;
			uriAction.Edit(text);
			Action = uriAction;
			return true;
		}

		public bool AddDMSAction(string pDMSPath)
		{
			ActionURI uriAction = AAction.CreateAction(_doc, AAction.ActionTypeEnu.URI) as ActionURI;

			string pPath = FilePath;
			uriAction.EditDMS(pDMSPath, pPath);
			Action = uriAction;

			return true;
		}

		public bool AddLaunchAction()
		{
			bool psNotUsed;

			if (_dmsLaunchTarget == null && !FileOrDirectoryExists(FilePath, out psNotUsed))
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseAValidFile;
				return false;
			}

			ActionLaunch uriAction = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Launch) as ActionLaunch;

			uriAction.Edit(FilePath, _launchWantsToBeRelative);
			Action = uriAction;

			return true;
		}

		/// <summary>
		/// Builds a new jump action from the chosen target. A package target gives an ActionGoToE,
		/// another document an ActionGoToR, and _doc an ActionGoTo. Pages use the selected scale,
		/// places their name, and spaces their bounding box as a FitR. A missing selection or no
		/// option sets LastError and returns false.
		/// </summary>
		public bool AddJumpToPageAction()
		{
			if (SelectedDocumentItem == null)
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseADestination;
				return false;
			}

			Document doc = _docRemote != null ? _docRemote : _doc;
			bool success = true;

			// A cross-document target either needs the package form or the remote GoToR form.
			if (_docRemote != null)
			{
				// Packages we need an extended go to.
				if (_docRemote.IsPackageAttachment || _doc.IsPackageAttachment)
				{
					Page page = doc.DocCatalog.Pages[PageNumber - 1];

					if (IsPage)
					{
						ActionGoToE actionGotoE = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;

						EditJumpToPageAction(page, actionGotoE);
						Action = actionGotoE;
					}
					else if (IsPlace)
					{
						if (SelectedPlace == null)
						{
							success = false;
							LastError = CoreLoc.Translated.ErrStrPleaseChooseADestination;
						}
						else
						{
							ActionGoToE actionGotoE = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;

							actionGotoE.EditString(_doc, _docRemote, SelectedPlace.Value, IsRelativePath);
							Action = actionGotoE;
						}
					}
					else if (IsSpace)
					{
						if (SelectedSpace == null)
						{
							success = false;
							LastError = CoreLoc.Translated.ErrStrPleaseChooseASpace;
						}
						else
						{
							Space space = SelectedSpace.Value;
							ActionGoToE actionGotoE = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;

							actionGotoE.EditFitR(_doc, _docRemote, space.Page, space.BBox, IsRelativePath);
							Action = actionGotoE;
						}
					}
					else
					{
						success = false;
						LastError = CoreLoc.Translated.ErrStrPleaseChooseAnAction;
					}
				}
				else
				{
					ActionGoToR actionGotoR = null;

					//Go-To Remote format and no seperate package file.
					if (IsPage)
					{
						actionGotoR = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoR) as ActionGoToR;

						// IF we jump to place we don't need a page.
						Page page = doc.DocCatalog.Pages[PageNumber - 1];

						EditJumpToPageAction(page, actionGotoR);
					}
					else if (IsPlace)
					{
						if (SelectedPlace == null)
						{
							success = false;
							LastError = CoreLoc.Translated.ErrStrPleaseChooseADestination;
						}
						else
						{
							actionGotoR = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
							actionGotoR.EditString(doc, SelectedPlace.Value, IsRelativePath);
						}
					}
					else if (IsSpace)
					{
						if (SelectedSpace == null)
						{
							success = false;
							LastError = CoreLoc.Translated.ErrStrPleaseChooseASpace;
						}
						else
						{
							Space space = SelectedSpace.Value;
							actionGotoR = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
							actionGotoR.EditFitR(space.Page, space.BBox, IsRelativePath);
						}
					}
					else
					{
						success = false;
						LastError = CoreLoc.Translated.ErrStrPleaseChooseAnAction;
					}

					// Action is assigned in every case, so a failed branch leaves it null and
					// OnOkExecute restores the previous action.
					Action = actionGotoR;
				}
			}
			else
			{
				// We use the original Go-To since it is a full local destination, no remote document.
				ActionGoTo actionGoto = null;

				if (IsPage)
				{
					actionGoto = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Goto) as ActionGoTo;

					// IF we jump to place we don't need a page.
					Page page = doc.DocCatalog.Pages[PageNumber - 1];

					EditJumpToPageAction(page, actionGoto);
				}
				else if (IsPlace)
				{
					if (SelectedPlace == null)
					{
						success = false;
						LastError = CoreLoc.Translated.ErrStrPleaseChooseADestination;
					}
					else
					{
						actionGoto = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Goto) as ActionGoTo;

						actionGoto.EditString(SelectedPlace.Value);
					}
				}
				else if (IsSpace)
				{
					if (SelectedSpace == null)
					{
						success = false;
						LastError = CoreLoc.Translated.ErrStrPleaseChooseASpace;
					}
					else
					{
						Space space = SelectedSpace.Value;
						actionGoto = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Goto) as ActionGoTo;

						actionGoto.EditFitR(space.Page, space.BBox);
					}
				}
				else
				{
					success = false;
					LastError = CoreLoc.Translated.ErrStrPleaseChooseAnAction;
				}

				Action = actionGoto;
			}

			return success;
		}

		/// <summary>
		/// Uses <see cref="ActionGoTo.EditFitR"/> paramaters.
		/// </summary>
		/// <returns></returns>
		public bool AddSnapshotViewAction()
		{
			// Builds a FitR action for the stored rectangle on _destPageIndex: an ActionGoToE for
			// packages, an ActionGoToR for another document, an ActionGoTo for _doc. With no
			// rectangle or page it fails with the snapshot error.
			if (_destPageIndex < 0 || _rectangle.IsEmpty)
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView;
				return false;
			}

			if (_docRemote != null)
			{
				// We have a remote document!
				Page page = _docRemote.DocCatalog.Pages[_destPageIndex];

				// Support for snapshots to packages!
				if (_docRemote.IsPackageAttachment || _doc.IsPackageAttachment)
				{
					ActionGoToE pActionGoToE = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoE) as ActionGoToE;

					pActionGoToE.EditFitR(_doc, _docRemote, page, _rectangle, IsRelativePath);
					Action = pActionGoToE;
				}
				else
				{
					ActionGoToR pActionGoToR = AAction.CreateAction(_doc, AAction.ActionTypeEnu.GotoR) as ActionGoToR;

					pActionGoToR.EditFitR(page, _rectangle, IsRelativePath);
					Action = pActionGoToR;
				}
			}
			else
			{
				Page page = _doc.DocCatalog.Pages[_destPageIndex];

				ActionGoTo pActionGoTo = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Goto) as ActionGoTo;

				pActionGoTo.EditFitR(page, _rectangle);
				Action = pActionGoTo;
			}

			return true;
		}

		public bool AddJavascriptAction()
		{
			bool success = true;

			ActionJavaScript actionJavascript =
				 AAction.CreateAction(_doc, AAction.ActionTypeEnu.JavaScript) as ActionJavaScript;

			actionJavascript.EditJavaScriptCode(_strJavaScriptCode);
			Action = actionJavascript;

			return success;
		}

		public bool AddResetFormAction()
		{
			bool success = true;

			ActionResetForm actionResetForm =
				 AAction.CreateAction(_doc, AAction.ActionTypeEnu.ResetForm) as ActionResetForm;

			// _unselectedFields is still null if the field dialog was never confirmed.
			actionResetForm.SetUnselectedFields(_unselectedFields);
			Action = actionResetForm;

			return success;
		}

		public bool AddSubmitFormAction()
		{
			if (_submitFormOptions == null)
			{
				LastError = CoreLoc.Translated.ErrStrPleaseChooseSubmitFormOptions;
				return false;
			}

			bool success = true;

			ActionSubmitForm afs = this.UpdateActionSubmitForm(null);
			Action = afs;

			return success;
		}

		/// <summary>
		/// Enables the specified tabs, and disables the others.
		/// </summary>
		/// <param name="showTabs">The tabs to show (inclusive).</param>
		public void EnableTabs(Tabs showTabs)
		{
			// Only ever hides tabs. For example, Tabs.Actions (1) lacks the Form bit, so the form
			// tab is hidden and Tag becomes "HideTabHeader". Tabs.Form (2) hides the action tab
			// and selects index 1. ExecuteScript (7) keeps both.
			if ((showTabs & Tabs.Form) != Tabs.Form)
			{
				IsFormTabVisible = false;
			}

			if ((showTabs & Tabs.Actions) != Tabs.Actions)
			{
				IsActionTabVisible = false;
			}

			if (IsFormTabVisible && !IsActionTabVisible)
			{
				SelectedTabIndex = 1;
			}

			// Tag is the empty string when the form tab was requested and "HideTabHeader"
			// otherwise.
			Tag = ((showTabs & Tabs.Form) == Tabs.Form) ? "" : "HideTabHeader";
		}

		/// <summary>
		/// Closes the temp docs.
		/// </summary>
		public void CloseTempDocs()
		{
			// Closes every document opened into _tempDocs; each GetAction runs this in its finally
			// block.
			_tempDocs.CloseAll(false, false);
		}
		/// <summary>
		/// Resolves _destPath to a document in _docRemote: first among already open documents, else
		/// by opening it through the DMS manager into _tempDocs. Returns false when there is no
		/// path or the open result is not Success.
		/// </summary>
		public bool TryLoadRemoteDocument()
		{
			if (_destPath == null)
			{
				return false;
			}

			_docRemote = Redline.Core.Documents.GetActiveAndInactiveDocument(_destPath);

			if (_docRemote == null)
			{
				Documents.DocumentOpenResultEnu pOpenfileResult;
				_docRemote = _dmsManager.Open(_destPath, false, false, out pOpenfileResult, _tempDocs);

				if (pOpenfileResult != Documents.DocumentOpenResultEnu.Success)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Fills the four scale choices with FitPage first and selects it; the load guard stops
		/// that default from turning on the page option.
		/// </summary>
		public void LoadScales()
		{
			try
			{
				_loadingStack++;

				ScaleChoices = new List<DropDownItem<ScaleItem.ScaleItemEnum>>
				{
					new DropDownItem<ScaleItem.ScaleItemEnum>(ScaleItem.ScaleItemEnum.FitPage, CoreLoc.Translated.StrFitPage),
					new DropDownItem<ScaleItem.ScaleItemEnum>(ScaleItem.ScaleItemEnum.ActualSize, CoreLoc.Translated.StrActualSize),
					new DropDownItem<ScaleItem.ScaleItemEnum>(ScaleItem.ScaleItemEnum.FitWidth, CoreLoc.Translated.StrFitWidth),
					new DropDownItem<ScaleItem.ScaleItemEnum>(ScaleItem.ScaleItemEnum.InheritZoom, CoreLoc.Translated.StrInheritZoom)
				};

				SelectedScale = ScaleChoices[0];
			}
			finally
			{
				_loadingStack--;
			}
		}

		/// <summary>
		/// Maps the existing Action onto the dialog's toggles and fields under the load guard.
		/// Actions that cannot be mapped leave loaded false, which ends in ResetBasicTab. Reset and
		/// submit form never set loaded, but ResetBasicTab only clears basic-tab toggles, so their
		/// form toggle survives.
		/// </summary>
		public void LoadAction()
		{
			try
			{
				_loadingStack++;

				bool loaded = false;

				if (Action != null)
				{
					if (Action is ActionSubmitForm)
					{
						IsSubmitForm = true;
						SelectedTabIndex = 1;
					}

					if (Action is ActionResetForm)
					{
						IsResetForm = true;
						SelectedTabIndex = 1;
					}

					if (Action is ActionJavaScript)
					{
						IsJavaScript = true;
						ActionJavaScript actionJavascript = Action as ActionJavaScript;
						JavaScriptText = actionJavascript.Code.Script;
						_strJavaScriptCode = actionJavascript.Code.Script;
						SelectedTabIndex = 1;
					}
					else if (Action is ActionURI)
					{
						ActionURI pActionURI = Action as ActionURI;
						string pDMSPath = pActionURI.DMSPath;
						string text = pActionURI.URI;

						// A URI with a DMS path becomes a DMS open-file target when a site
						// matches; with no match nothing is set and the basic tab is reset. A
						// plain URI becomes a hyperlink.
						if (!string.IsNullOrEmpty(pDMSPath))
						{
							ADMSConfig pConfig;
							bool pIs16;

							if (!_dmsManager.GetSiteMatch(pDMSPath, out pConfig, out pIs16))
							{
								// Origin was lost, it is a hyperlink no config could be found.
							}
							else
							{
								_dmsLaunchTarget = new DMSLaunchTarget(pConfig.DMS, pDMSPath);
								IsOpenFile = true;
								FilePath = pActionURI.TextDescription;
								IsRelativePath = false;
								loaded = true;
							}
						}
						else
						{
							IsHyperlink = true;
							HyperlinkText = text;
							loaded = true;
						}
					}
					else if (Action is ActionLaunch)
					{
						IsOpenFile = true;
						string sFilePath;
						string psNotUsed;
						(Action as ActionLaunch).GetPath(out sFilePath, out psNotUsed);
						FilePath = sFilePath;
						// A stored relative path sets the relative default. If _doc is in a DMS,
						// the path is resolved to a full DMS path so the target can be kept as a
						// DMS launch target.
						_isDefaultRelative = Win32Util.IsRelative(sFilePath);
						IsRelativePath = _isDefaultRelative;

						if (_isDefaultRelative && _doc.DMSDocument != null)
						{
							IPDFPathResolver pathResolver = PDFFactory.Worker.GetPDFPathResolver();

							bool wasLinked = false;
							bool wasEncrypted;

							sFilePath = pathResolver.GetFullPathForEditRelative(_doc, sFilePath, ref wasLinked,
								out wasEncrypted);

							// For this DMS kind the full path is found by opening the DMS
							// document; if that fails the path becomes empty.
							if (DMSManager.IsProjectWise(_doc.DMSDocument.RemoteFilePath))
							{
								Documents.DocumentOpenResultEnu dorResult;
								ADMSDocument dmsDoc = _dmsManager.OpenDMSDocument(sFilePath, false, false, true,
									out dorResult);

								if (dmsDoc != null)
								{
									sFilePath = dmsDoc.RemoteFilePath;
								}
								else
								{
									sFilePath = "";
								}
							}

							// An empty path still passes this check and is handed to
							// BuildFullPath.
							if (sFilePath != null)
							{
								ADMSDocument dmsDoc = _doc.DMSDocument as ADMSDocument;
								string dmspath = dmsDoc.DMS.BuildFullPath(sFilePath);

								_dmsLaunchTarget = new DMSLaunchTarget(dmsDoc.DMS, dmspath);
							}
						}

						loaded = true;
					}
					else if (Action is ActionGoTo)
					{
						ActionGoTo actionGoto = Action as ActionGoTo;
						// A same-document GoTo is always relative and the checkbox is locked.
						IsRelativePath = _isDefaultRelative = true;
						IsRelativePathEnabled = false;

						string namedDest;

						// A named destination takes priority over an explicit destination.
						if (actionGoto.TryGetNamedDestination(out namedDest))
						{
							IsJumpTo = true;
							IsPlace = true;
							SelectedPlace = PlaceChoices.FirstOrDefault(e => e.Value == namedDest);

							loaded = true;
						}
						else
						{
							Destination pDest = actionGoto.Destination;

							// Without a destination the action is corrupt, just leave basic tab.
							if (pDest != null)
							{
								_destPath = pDest.Document.FileName;
								_destRelativePath = Path.GetFileName(pDest.Document.FileName);

								if (pDest.Page != null) // Fit Window has no page.
								{
									_destPageIndex = pDest.Page.Index;
								}

								// Fit maps to FitPage, FitB and FitH to FitWidth, and XYZ only in
								// the two shapes EditJumpToPageAction writes. FitR maps to a space
								// when its rectangle matches one, else to a snapshot.
								switch (pDest.DesintationType)
								{
									case Destination.DestinationTypeEnu.Fit:
										IsPage = true;
										SetDestinationPage();
										SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitPage);

										loaded = true;
										break;
									case Destination.DestinationTypeEnu.FitR:
										_rectangle = pDest.Rectangle;
										// A FitR whose rectangle matches a space on its page is a
										// space jump; any other FitR is a snapshot.
										Space space = pDest.Page != null ? pDest.Page.FindSpace(_rectangle) : null;

										if (space == null)
										{
											// snapshots are not jump to and we don't navigate to Snapshots, skip snapshot, go on.
											IsSnapShotView = true;
											_getRectangleSuccess = true;
										}
										else
										{
											IsSpace = true;
											SetDestinationPage();
											SelectedSpace = SpaceChoices.FirstOrDefault(e => e.Value == space);
										}

										loaded = true;
										break;
									case Destination.DestinationTypeEnu.FitB:
									case Destination.DestinationTypeEnu.FitH:
										IsPage = true;
										SetDestinationPage();
										SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitWidth);

										loaded = true;
										break;
									case Destination.DestinationTypeEnu.XYZ:
										float[] pParams = pDest.Params;

										float x = pParams[0];
										float y = pParams[1];
										float zoom = pParams[2];

										if (pDest.Page == null)
										{
											break;
										}

										BBRectangleF rect = pDest.Page.CropBox;

										// XYZ is only recognized at the crop box's left-bottom
										// corner with zoom 1 or 0; any other position or zoom
										// leaves loaded false and the basic tab is reset.
										if (BBMath.Equals(x, rect.Left) && BBMath.Equals(y, rect.Bottom))
										{
											if (BBMath.Equals(zoom, 1))
											{
												IsPage = true;
												SetDestinationPage();
												SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.ActualSize);

												loaded = true;
											}
											else if (BBMath.IsZero(zoom))
											{
												IsPage = true;
												SetDestinationPage();
												SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.InheritZoom);

												loaded = true;
											}
										}

										break;
								}
							}
						}
					}
					else if (Action is ActionGoToR)
					{
						ActionGoToR actionGotoR = Action as ActionGoToR;

						// Reads the remote file name; a relative link stored in a DMS document is
						// expanded to the full DMS path.
						_destPath = actionGotoR.RemoteFullFileName();

						if (!string.IsNullOrEmpty(_destPath)
							&& actionGotoR.IsRelative
							&& actionGotoR.Document.DMSDocument != null)
						{
							_destPath = ((ADMSDocument)actionGotoR.Document.DMSDocument).DMS.BuildFullPath(_destPath);
						}

						// A temp action document or a new _doc has no folder to be relative to, so
						// the relative form is the full path.
						if (actionGotoR.Document.IsTemp || _doc.IsNew)
						{
							_destRelativePath = _destPath;
						}
						else
						{
							_destRelativePath = Win32Util.GetRelativePath(
								Path.GetDirectoryName(actionGotoR.Document.FileName), _destPath);
						}

						// The action is relative if it says so or carries a temporary relative
						// path.
						_isDefaultRelative = actionGotoR.IsRelative || actionGotoR.HasTempRelative();
						IsRelativePath = _isDefaultRelative;

						// Try to load the remote so we can read information about destination, send actual document path.
						TryLoadRemoteDocument();
						// Loading the target first lets LoadDocumentChoices select it and fill
						// places and spaces from it.
						LoadDocumentChoices(_docRemote);

						string namedDest;

						if (actionGotoR.TryGetNamedDestination(_docRemote, out namedDest))
						{
							IsPlace = true;
							SelectedPlace = PlaceChoices.FirstOrDefault(e => e.Value == namedDest);

							loaded = true;
						}
						else
						{
							Destination pDest = actionGotoR.RemoteDestinationUnsafe;

							// Without a destination the action is corrupt, just leave basic tab.
							if (pDest != null)
							{
								// page to base destination calcs.
								_destPageIndex = pDest.TargetPageIndex;
								Page page = null;

								// The page index is bounds-checked, because the remote document
								// may have fewer pages or may not have loaded.
								if (_docRemote != null && _destPageIndex >= 0 && _destPageIndex < _docRemote.DocCatalog.Pages.Count)
								{
									page = _docRemote.DocCatalog.Pages[_destPageIndex];
								}

								switch (pDest.DesintationType)
								{
									case Destination.DestinationTypeEnu.Fit:
										SetDestinationPage();
										SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitPage);
										IsPage = true;

										loaded = true;
										break;
									case Destination.DestinationTypeEnu.FitR:
										_rectangle = pDest.Rectangle;
										Space space = page != null ? page.FindSpace(_rectangle) : null;

										if (space == null)
										{
											// snapshots are not jump to and we don't navigate to Snapshots, skip snapshot, go on.
											IsSnapShotView = true;
											_getRectangleSuccess = true;
										}
										else
										{
											SetDestinationPage();
											IsSpace = true;
											SelectedSpace = SpaceChoices.FirstOrDefault(e => e.Value == space);
										}

										loaded = true;
										break;
									case Destination.DestinationTypeEnu.FitB:
									case Destination.DestinationTypeEnu.FitH:
										SetDestinationPage();
										IsPage = true;
										SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitWidth);

										loaded = true;
										break;
									case Destination.DestinationTypeEnu.XYZ:
										float[] pParams = pDest.Params;

										float x = pParams[0];
										float y = pParams[1];
										float zoom = pParams[2];

										if (page == null)
										{
											break;
										}

										BBRectangleF rect = page.CropBox;

										if (BBMath.Equals(x, rect.Left) && BBMath.Equals(y, rect.Bottom))
										{
											if (BBMath.Equals(zoom, 1))
											{
												SetDestinationPage();
												IsPage = true;
												SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.ActualSize);

												loaded = true;
											}
											else if (BBMath.IsZero(zoom))
											{
												SetDestinationPage();
												IsPage = true;
												SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.InheritZoom);

												loaded = true;
											}
										}

										break;
								}
							}
						}
					}
				}
				else
				{
					IsRelativePath = _isDefaultRelative;
				}

				// If we didn't load, start with with Basic, this clears all toggles. Just start fresh.
				if (!loaded)
				{
					ResetBasicTab();
				}
			}
			finally
			{
				_loadingStack--;
			}
		}

		/// <summary>
		/// Sets the destination page.
		/// </summary>
		public void SetDestinationPage()
		{
			// Copies the destination into PageNumber, clamped to the maximum. For example, index 1
			// gives page 2, and index 4 with a maximum of 3 gives page 3.
			PageNumber = _destPageIndex + 1 > PageNumberMaximum ? PageNumberMaximum : _destPageIndex + 1;
		}

		/// <summary>
		/// Resets the basic tab browse action target.
		/// </summary>
		public void ResetBasicTab()
		{
			// Clears every basic-tab target; setting IsJumpTo false also clears page, place and
			// space.
			IsHyperlink = false;
			IsPage = false;
			IsPlace = false;
			IsSpace = false;
			IsOpenFile = false;
			IsJumpTo = false;
			IsSnapShotView = false;
		}

		/// <summary>
		/// Same mapping as LoadAction, but read from a stored action item's fields, such as page
		/// index, destination type and parameters, instead of a live action and its destination.
		/// </summary>
		internal void LoadActionItem(AActionItem pActionItem)
		{
			try
			{
				_loadingStack++;

				bool loaded = false;

				if (pActionItem != null)
				{
					if (pActionItem is ActionURIItem)
					{
						ActionURIItem pActionURI = pActionItem as ActionURIItem;
						string pDMSPath = pActionURI.DMSPath;
						string text = pActionURI.URI;

						if (!string.IsNullOrEmpty(pDMSPath))
						{
							ADMSConfig pConfig;
							bool pIs16;

							if (!_dmsManager.GetSiteMatch(pDMSPath, out pConfig, out pIs16))
							{
								// Origin was lost, it is a hyperlink no config could be found.
							}
							else
							{
								_dmsLaunchTarget = new DMSLaunchTarget(pConfig.DMS, pDMSPath);
								IsOpenFile = true;
								FilePath = pActionURI.URI;
								IsRelativePath = false;
								loaded = true;
							}
						}
						else
						{
							IsHyperlink = true;
							HyperlinkText = text;
							loaded = true;
						}
					}
					else if (pActionItem is ActionLaunchItem)
					{
						IsOpenFile = true;
						string sFilePath;
						bool isRelative;

						(pActionItem as ActionLaunchItem).GetPath(_doc, out sFilePath, out isRelative);

						// The item reports the path relative or absolute; that decides the
						// default, and a relative path under a DMS _doc is resolved against the
						// document's DMS URI.
						_isDefaultRelative = isRelative;
						_destRelativePath = sFilePath;

						FilePath = sFilePath;
						IsRelativePath = _isDefaultRelative;

						if (_isDefaultRelative && _doc.DMSDocument != null)
						{
							Uri revuPath = new Uri(DMSManager.GetURI(_doc.DMSDocument.RemoteFilePath));

							Uri urlRelative = new Uri(sFilePath, UriKind.Relative);
							Uri urlAbsolute = new Uri(revuPath, urlRelative);

							string pPath = urlAbsolute.AbsoluteUri.BBUrlDecode();
							ADMSDocument dmsDoc = _doc.DMSDocument as ADMSDocument;
							string dmspath = dmsDoc.DMS.BuildFullPath(pPath);

							_dmsLaunchTarget = new DMSLaunchTarget(dmsDoc.DMS, dmspath);
						}

						loaded = true;
					}
					else if (pActionItem is ActionGoToItem)
					{
						ActionGoToItem actionGoto = pActionItem as ActionGoToItem;
						IsRelativePath = true;
						IsRelativePathEnabled = false;

						_destPageIndex = actionGoto.PageIndex;

						switch (actionGoto.DestinationType)
						{
							// Fit and XYZ both map to FitPage here, unlike LoadAction.
							case Destination.DestinationTypeEnu.Fit:
							case Destination.DestinationTypeEnu.XYZ:
								IsJumpTo = true;
								IsPage = true;
								SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitPage);

								loaded = true;
								break;

							case Destination.DestinationTypeEnu.FitR:
								// Note: Snapshot or go to space doesn't apply to non document, it will be a named destination.
								IsSnapShotView = true;
								// A FitR item is always loaded as a snapshot.
								loaded = true;
								break;

							case Destination.DestinationTypeEnu.FitH:
							case Destination.DestinationTypeEnu.FitB:
								IsJumpTo = true;
								IsPage = true;
								SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitWidth);

								loaded = true;
								break;
						}
					}
					else if (pActionItem is ActionGoToRItem)
					{
						ActionGoToRItem actionGotoR = pActionItem as ActionGoToRItem;

						_destPath = _destRelativePath = actionGotoR.FileName;
						IsRelativePath = actionGotoR.IsRelative;
						_isDefaultRelative = actionGotoR.IsRelative;
						_destPageIndex = actionGotoR.PageIndex;

						Page page = null;

						// Try to load the remote so we can read information about destination, send actual document path.
						if (TryLoadRemoteDocument())
						{
							if (_destPageIndex >= 0 && _destPageIndex < _docRemote.DocCatalog.Pages.Count)
							{
								page = _docRemote.DocCatalog.Pages[_destPageIndex];
							}

							LoadDocumentChoices(_docRemote);
						}

						// A non-null named destination on the item selects the place option.
						if (actionGotoR.TryGetNamedDestination != null)
						{
							IsJumpTo = true;
							IsPlace = true;
							SelectedPlace = PlaceChoices.FirstOrDefault(e => e.Value == actionGotoR.TryGetNamedDestination);

							IsJumpTo = true;
							loaded = true;
						}
						else if (_destPageIndex > -1)
						{
							switch (actionGotoR.DestinationType)
							{
								case Destination.DestinationTypeEnu.Fit:
									IsPage = true;
									SetDestinationPage();
									SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitPage);

									loaded = true;
									break;
								case Destination.DestinationTypeEnu.FitR:
									float[] pParams = actionGotoR.Params;

									if (pParams != null && pParams.Length == 4)
									{
										float left = pParams[0];
										float bottom = pParams[1];
										float right = pParams[2];
										float top = pParams[3];
										// FitR params are ordered left, bottom, right, top. For
										// example, [10, 20, 110, 220] gives left 10, top 220,
										// right 110, bottom 20.
										_rectangle = BBRectangleF.FromLTRB(left, top, right, bottom);
									}

									Space space = page != null ? page.FindSpace(_rectangle) : null;

									if (space == null)
									{
										// snapshots are not jump to and we don't navigate to Snapshots, skip snapshot, go on.
										IsSnapShotView = true;
										_getRectangleSuccess = true;
									}
									else
									{
										SetDestinationPage();
										IsSpace = true;
										SelectedSpace = SpaceChoices.FirstOrDefault(e => e.Value == space);
									}

									loaded = true;
									break;

								case Destination.DestinationTypeEnu.FitB:
								case Destination.DestinationTypeEnu.FitH:
									IsPage = true;
									SetDestinationPage();
									SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.FitWidth);

									loaded = true;
									break;
								case Destination.DestinationTypeEnu.XYZ:
									float[] f = actionGotoR.Params;

									// An XYZ item needs exactly three params, x, y and zoom.
									if (f == null || f.Length != 3)
									{
										break;
									}

									float x = f[0];
									float y = f[1];
									float zoom = f[2];

									if (page == null)
									{
										break;
									}

									BBRectangleF rect = page.CropBox;

									if (BBMath.Equals(x, rect.Left) && BBMath.Equals(y, rect.Bottom))
									{
										if (BBMath.Equals(zoom, 1))
										{
											IsPage = true;
											SetDestinationPage();
											SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.ActualSize);

											loaded = true;
										}
										else if (BBMath.IsZero(zoom))
										{
											IsPage = true;
											SetDestinationPage();
											SelectedScale = ScaleChoices.FirstOrDefault(e => e.Value == ScaleItem.ScaleItemEnum.InheritZoom);

											loaded = true;
										}
									}

									break;
							}
						}
					}
				}
				else
				{
					IsRelativePath = _isDefaultRelative;
				}

				// If we didn't load, start with with Basic, this clears all toggles. Just start fresh.
				if (!loaded)
				{
					ResetBasicTab();
				}
			}
			finally
			{
				_loadingStack--;
			}
		}

		/// <summary>
		/// Selected document changed update places and spaces.
		/// </summary>
		public void SelectedDocumentChanged()
		{
			// Get the document
			Document doc = SelectedDocumentItem?.Value;

			// Sets _docRemote from the selection, null for _doc or no selection, and takes the
			// page count as PageNumberMaximum. During a load it stops there. Otherwise it turns
			// jump-to on, resets the relative choice, reloads places and spaces for the new target
			// and refreshes the status.
			if (doc == null)
			{
				_docRemote = null;
			}
			else
			{
				PageNumberMaximum = doc.DocCatalog.Pages.Count;

				if (doc == _doc)
				{
					_docRemote = null;
				}
				else
				{
					_docRemote = doc;
				}
			}

			// Loads stop here so that building the list does not select jump-to.
			if (_loadingStack > 0)
			{
				return;
			}

			// Making a change automatically should go to jump to choice.
			IsJumpTo = true;

			// Changing between documents should update relative paths.
			ResetRelative();
			LoadPlaceChoices();
			LoadSpaceChoices();

			if (_loadingStack > 0)
			{
				return;
			}

			Refresh();
		}

		/// <summary>
		/// Restores the default relative choice under the load guard, so IsRelativePathChanged does
		/// not rewrite FilePath.
		/// </summary>
		public void ResetRelative()
		{
			if (_loadingStack > 0)
			{
				return;
			}

			try
			{
				_loadingStack++;

				IsRelativePath = _isDefaultRelative;
			}
			finally
			{
				_loadingStack--;
			}
		}

		/// <summary>
		/// Shows the snapshot path in the chosen form and converts FilePath to match. If the
		/// conversion fails the box is unchecked; that runs under the guard, so it does not recurse
		/// back here.
		/// </summary>
		private void IsRelativePathChanged()
		{
			if (_loadingStack > 0)
			{
				return;
			}

			if (IsSnapShotView)
			{
				if (IsRelativePath)
				{
					SnapshotPath = CoreLoc.Translated.StrPathColon + " " + _destRelativePath;
				}
				else
				{
					SnapshotPath = CoreLoc.Translated.StrPathColon + " " + _destPath;
				}
			}

			// Don't make the path backslashed, this is completely safe because we automatically add back slashes when needed
			// (i.e. launch action) if we were to make the paths absolute backslashes it would create lots of problems.
			if (FilePath.Length > 0)
			{
				// The guard makes the FilePath and IsRelativePath writes below skip their own
				// follow-up effects.
				try
				{
					_loadingStack++;

					bool failed;
					FilePath = ProcessRelative(FilePath, IsRelativePath, out failed);

					if (failed)
					{
						IsRelativePath = false;
					}
				}
				finally
				{
					_loadingStack--;
				}
			}
		}

		/// <summary>
		/// Turning jump-to on clears the form actions, defaults to the page target if none is
		/// chosen, and recomputes the relative state. Turning it off clears the three targets.
		/// </summary>
		private void IsJumpToChanged()
		{
			if (IsJumpTo)
			{
				ResetAcroformTab();

				if (!IsPage && !IsPlace && !IsSpace)
				{
					IsPage = true;
				}

				ResetRelative();
				RefreshRelative();
			}
			else
			{
				IsPage = false;
				IsPlace = false;
				IsSpace = false;

				_loadingStack++;

				try
				{
				}
				finally
				{
					_loadingStack--;
				}
			}
		}

		/// <summary>
		/// Clears the form-tab actions whenever a basic-tab target is chosen.
		/// </summary>
		public void ResetAcroformTab()
		{
			IsJavaScript = false;
			IsResetForm = false;
			IsSubmitForm = false;
		}

		/// <summary>
		/// Turning snapshot on clears the form actions, jump-to, hyperlink and open-file, and
		/// recomputes the relative state; turning it off drops the pick success flag.
		/// </summary>
		public void IsSnapShotViewChanged()
		{
			if (IsSnapShotView)
			{
				ResetAcroformTab();
				IsJumpTo = false;
				IsHyperlink = false;
				IsOpenFile = false;
				ResetRelative();
				RefreshRelative();
			}
			else
			{
				_getRectangleSuccess = false;
			}
		}

		/// <summary>
		/// Gets the document to create the action on.
		/// </summary>
		/// <param name="pDoc">The Document.</param>
		/// <param name="showTabs">The Tabs to show.</param>
		/// <param name="pIsRelativeChecked">Determines if the relative check button was selected.</param>
		/// <param name="messageManager"></param>
		/// <param name="dmsManager"></param>
		/// <returns></returns>
		public static AAction GetAction(Document pDoc, Tabs showTabs, out bool pIsRelativeChecked, IShowMessage messageManager, IWinDMSManager dmsManager)
		{
			// pIsRelativeChecked is always false on return.
			pIsRelativeChecked = false;

			return DoActionDialog(pDoc, messageManager, dmsManager, showTabs);
		}

		/// <summary>
		/// Gets the document to add in URI actions.
		/// </summary>
		/// <param name="pDoc">The document.</param>
		/// <param name="showTabs">The tabs to show (inclusive).</param>
		/// <param name="messageManager"></param>
		/// <param name="dmsManager"></param>
		/// <returns></returns>
		public static AAction GetAction(Document pDoc, Tabs showTabs, IShowMessage messageManager, IWinDMSManager dmsManager)
		{
			return DoActionDialog(pDoc, messageManager, dmsManager, showTabs);
		}

		/// <summary>
		/// Gets the document to create the action on.
		/// </summary>
		/// <param name="pDoc">The Document.</param>
		/// <param name="messageManager"></param>
		/// <param name="dmsManager"></param>
		/// <returns></returns>
		public static AAction GetAction(Document pDoc, IShowMessage messageManager, IWinDMSManager dmsManager)
		{
			return GetAction(pDoc, Tabs.Actions, messageManager, dmsManager);
		}

		/// <summary>
		/// Edits pAction with a rectangle pick already made: the pick result is applied before the
		/// dialog shows. The open-document preference is saved before and restored afterwards, and
		/// temp documents are closed whatever the result.
		/// </summary>
		public static AAction GetAction(Document pDoc, AAction pAction, bool pRet, Page pPage, BBRectangleF pRect, Tabs showTabs, IShowMessage messageManager)
		{
			int option = (int)WinPreferences.Keg.PageSetOpenDocumentOption;
			ActionsViewModel pActionsViewModel = new ActionsViewModel(pDoc, pAction, messageManager);

			try
			{
				pActionsViewModel.EnableTabs(showTabs);
				pActionsViewModel.SetRectangle(pRet, pPage, pRect);
				BBDialogResult dr = pActionsViewModel.DialogService.ShowModal(pActionsViewModel);

				if (dr == BBDialogResult.OK)
				{
					return pActionsViewModel.Action;
				}

				return null;
			}
			finally
			{
				WinPreferences.Keg.PageSetOpenDocumentOption = (WinPreferences.OpenDocumentsEnum)option;

				// Dispose our temp docs regardless of result.
				pActionsViewModel.CloseTempDocs();
			}
		}

		public static AAction GetAction(Document pDoc, AAction pAction, bool pRet, Page pPage, BBRectangleF pRect, IShowMessage messageManager)
		{
			return GetAction(pDoc, pAction, pRet, pPage, pRect, Tabs.Actions, messageManager);
		}

		public static AAction GetAction(Document pDoc, AAction pAction, Tabs showTabs, IShowMessage messageManager, IWinDMSManager dmsManager = null)
		{
			int option = (int)WinPreferences.Keg.PageSetOpenDocumentOption;
			ActionsViewModel pActionsViewModel = new ActionsViewModel(pDoc, pAction, messageManager, dmsManager);

			try
			{
				pActionsViewModel.EnableTabs(showTabs);
				BBDialogResult dr = pActionsViewModel.DialogService.ShowModal(pActionsViewModel);

				return dr == BBDialogResult.OK ? pActionsViewModel.Action : null;
			}
			finally
			{
				WinPreferences.Keg.PageSetOpenDocumentOption = (WinPreferences.OpenDocumentsEnum)option;

				// Dispose our temp docs regardless of result.
				pActionsViewModel.CloseTempDocs();
			}
		}

		public static AAction GetAction(Document pDoc, AAction pAction, IShowMessage messageManager)
		{
			return GetAction(pDoc, pAction, Tabs.Actions, messageManager);
		}

		internal static AAction GetAction(Document pDoc, AActionItem pActionItem, Tabs showTabs, IShowMessage messageManager)
		{
			int option = (int)WinPreferences.Keg.PageSetOpenDocumentOption;
			ActionsViewModel pActionsViewModel = new ActionsViewModel(pDoc, pActionItem, messageManager);

			try
			{
				pActionsViewModel.EnableTabs(showTabs);
				BBDialogResult dr = pActionsViewModel.DialogService.ShowModal(pActionsViewModel);

				return dr == BBDialogResult.OK ? pActionsViewModel.Action : null;
			}
			finally
			{
				WinPreferences.Keg.PageSetOpenDocumentOption = (WinPreferences.OpenDocumentsEnum)option;

				// Dispose our temp docs regardless of result.
				pActionsViewModel.CloseTempDocs();
			}
		}

		internal static AAction GetAction(Document pDoc, AActionItem pActionItem, IShowMessage messageManager)
		{
			return GetAction(pDoc, pActionItem, Tabs.Actions, messageManager);
		}

		/// <summary>
		/// New-action constructor. The DMS manager defaults to the core's one. Scales must load
		/// before document choices and Refresh, and commands are created last.
		/// </summary>
		public ActionsViewModel(Document pDoc, IShowMessage messageManager, IWinDMSManager dmsManager = null)
		{
			_dmsManager = dmsManager ?? Redline.Core.DMSManager;

			ResetBasicTab();
			_doc = pDoc;
			_destPath = pDoc.FileName;
			_destPageIndex = 0;
			Action = null;
			// -1 means no destination yet, so Refresh shows the rectangle as not set.
			_destPageIndex = -1;

			_launchWantsToBeRelative = _isDefaultRelative;

			_messageManager = messageManager;

			LoadScales();
			LoadDocumentChoices(Redline.Core.ActiveDocument);
			Refresh();

			InitCommon();
		}

		/// <summary>
		/// Edit constructor: loads the existing action after the document choices are built, so
		/// place and space lookups find their items.
		/// </summary>
		public ActionsViewModel(Document pDoc, AAction pAction, IShowMessage messageManager, IWinDMSManager dmsManager = null)
		{
			_dmsManager = dmsManager ?? Redline.Core.DMSManager;

			ResetBasicTab();
			_destPageIndex = 0;
			_doc = pDoc;
			Action = pAction;

			_messageManager = messageManager;

			LoadScales();
			LoadDocumentChoices(Redline.Core.ActiveDocument);
			LoadAction();
			Refresh();

			InitCommon();
		}

		internal ActionsViewModel(Document pDoc, AActionItem pActionItem, IShowMessage messageManager = null, IWinDMSManager dmsManager = null)
		{
			_dmsManager = dmsManager ?? Redline.Core.DMSManager;

			ResetBasicTab();
			// The item's file name is the starting destination path, used by TryLoadRemoteDocument
			// for remote items.
			_destPath = pActionItem.FileName;
			_destPageIndex = 0;
			_doc = pDoc;
			Action = null;

			_messageManager = messageManager;

			LoadScales();
			LoadDocumentChoices(Redline.Core.ActiveDocument);
			LoadActionItem(pActionItem);
			Refresh();

			InitCommon();
		}

		/// <summary>
		/// Initializes Common Commands.
		/// </summary>
		private void InitCommon()
		{
			// Runs last in every constructor. The select menu gets one entry whose File and Folder
			// items run BrowseFile and BrowseFolder.
			CreatePlaceCommand = new RelayCommand<object>(e =>
			{
				CreatePlace();
			});

			GetRectangleCommand = new RelayCommand<object>(e =>
			{
				GetRectangle();
			});

			OpenFileCommand = new RelayCommand<object>(a =>
			{
				BrowseFile();
			});

			OpenFolderCommand = new RelayCommand<object>(a =>
			{
				BrowseFolder();
			});

			ObservableCollection<MenuItemModel> openFileCollection = new ObservableCollection<MenuItemModel>
			{
				new MenuItemModel(CoreLoc.Translated.StrFile, null, OpenFileCommand),
				new MenuItemModel(CoreLoc.Translated.StrFolder, null, OpenFolderCommand)
			};
			SelectMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrSelectEllipsis, openFileCollection));

			EditJavaScriptCommand = new RelayCommand<object>(e =>
			{
				EditJavaScript();
			});

			GlobalScriptCommand = new RelayCommand<object>(e =>
			{
				GlobalScript();
			});

			SelectFieldsCommand = new RelayCommand<object>(e =>
			{
				SelectFields();
			});

			SubmitFormOptionsCommand = new RelayCommand<object>(e =>
			{
				this.SubmitFormOptions();
			});
		}

		/// <summary>
		/// Invalid when snapshot view is on and either the picked document was unlisted or no
		/// rectangle has been set.
		/// </summary>
		private bool IsSnapshotInvalid()
		{
			return (_invalidSnapshotDoc && IsSnapShotView) || (IsSnapShotView && GetRectangleStatus == CoreLoc.Translated.StrNotSet);
		}

		/// <summary>
		/// Returns the cached options, building them once. AllFields comes from the active
		/// document's form, and Fields, URL and flags come from an existing submit action. A flags
		/// value of -1 sets no flag options.
		/// </summary>
		protected SubmitFormOptions GetSubmitFormOptions()
		{
			if (_submitFormOptions != null)
			{
				return _submitFormOptions;
			}

			_submitFormOptions = new SubmitFormOptions();

			_submitFormOptions.AllFields = GetFieldNames();

			ActionSubmitForm afsInput = Action as ActionSubmitForm;

			if (afsInput != null)
			{
				_submitFormOptions.Fields = afsInput.GetFieldNamesLimitList();

				// Each flag bit below turns its matching option on; options whose bits are clear
				// keep their defaults.
				int flags = afsInput.GetFlags();

				_submitFormOptions.URL = afsInput.GetURL();

				if (flags != -1)
				{
					if ((flags & (int)ActionSubmitForm.SubmitFlags.Exclude) != 0)
					{
						_submitFormOptions.Exclude = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.IncludeNoValueFields) != 0)
					{
						_submitFormOptions.IncludeNoValueFields = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.ExportFormat) != 0)
					{
						_submitFormOptions.ExportFormat = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.GetMethod) != 0)
					{
						_submitFormOptions.GetMethod = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.SubmitCoordinates) != 0)
					{
						_submitFormOptions.SubmitCoordinates = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.XFDF) != 0)
					{
						_submitFormOptions.XFDF = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.IncludeAppendSave) != 0)
					{
						_submitFormOptions.IncludeAppendSave = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.IncludeAnnotations) != 0)
					{
						_submitFormOptions.IncludeAnnotations = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.SubmitPDF) != 0)
					{
						_submitFormOptions.SubmitPDF = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.CanonicalFormat) != 0)
					{
						_submitFormOptions.CanonicalFormat = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.ExclNonUserAnnots) != 0)
					{
						_submitFormOptions.ExclNonUserAnnots = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.ExclFKey) != 0)
					{
						_submitFormOptions.ExclFKey = true;
					}

					if ((flags & (int)ActionSubmitForm.SubmitFlags.EmbedForm) != 0)
					{
						_submitFormOptions.EmbedForm = true;
					}
				}
			}

			return _submitFormOptions;
		}

		/// <summary>
		/// Lists the full names of top-level fields (no parent) in the active document's AcroForm;
		/// with no form the list is empty.
		/// </summary>
		public List<string> GetFieldNames()
		{
			List<string> fields = new List<string>();

			AcroForm af = Redline.Core.ActiveDocument.DocCatalog.AcroForm;

			if (af == null)
			{
				return fields;
			}

			foreach (AcroFormField field in af)
			{
				if (field.Parent == null)
				{
					fields.Add(field.NameFull);
				}
			}

			return fields;
		}

		/// <summary>
		/// Launches the dialog and returns the result.
		/// </summary>
		/// <param name="pDoc">The document for what action to add to.</param>
		/// <param name="messageManager">The Message Manager used for showing alerts.</param>
		/// <param name="dmsManager">The DMS Manager used for DMS Actions.</param>
		/// <param name="showTabs">The tabs to show (inclusive).</param>
		/// <returns></returns>
		private static AAction DoActionDialog(Document pDoc, IShowMessage messageManager, IWinDMSManager dmsManager, Tabs showTabs)
		{
			// New-action path used by the GetAction overloads without an existing action. The
			// open-document preference is read first and restored in finally, and temp documents
			// are closed whatever the result.
			int option = (int)WinPreferences.Keg.PageSetOpenDocumentOption;
			ActionsViewModel pActionsViewModel = new ActionsViewModel(pDoc, messageManager, dmsManager);

			try
			{
				pActionsViewModel.EnableTabs(showTabs);
				BBDialogResult dr = pActionsViewModel.DialogService.ShowModal(pActionsViewModel);

				// An Unspecified preference is set to NewTab after the dialog; the finally block
				// then restores the saved value.
				if (WinPreferences.Keg.PageSetOpenDocumentOption == WinPreferences.OpenDocumentsEnum.Unspecified)
				{
					WinPreferences.Keg.PageSetOpenDocumentOption = WinPreferences.OpenDocumentsEnum.NewTab;
				}

				return dr == BBDialogResult.OK ? pActionsViewModel.Action : null;
			}
			finally
			{
				WinPreferences.Keg.PageSetOpenDocumentOption = (WinPreferences.OpenDocumentsEnum)option;

				// Dispose our temp docs regardless of result.
				pActionsViewModel.CloseTempDocs();
			}
		}
	}
}
