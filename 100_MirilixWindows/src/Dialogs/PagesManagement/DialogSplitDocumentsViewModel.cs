namespace Mirilix.Windows.Dialogs.PagesManagement;

using Redline = Mirilix.Framework.Redline;

using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using DradeZa;
using DradeZa.Forms.Signature;
using DradeZa.Outlines;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using UniqueID = DradeZa.UniqueID;
using SplitItem = Mirilix.Framework.Redline.SplitItem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BBWinForm = System.Windows.Forms;

/// <summary>
/// DialogSplitDocumentsViewModel
/// </summary>
public class DialogSplitDocumentsViewModel : WindowViewModel
{
	private const string KEY_INVALID_CHARS_MSG = "SplitDocInvalidCharsMsg";
	/// <summary>
	/// A process-wide unique ID tags the extraction calls, so ProgressDoc can ignore progress
	/// events raised by other operations on the shared static Documents event.
	/// </summary>
	private static readonly int SPLIT_ID = UniqueID.Get();
	private int _splitBy;
	private int _fileSizeMb;
	private int _fileNameType;

	private DialogProgressViewModel? _dialogProgress;
	private Document? _lastDoc;
	private ADMSFolder? _DMSFolder;
	private bool _userCancel;
	private List<SplitItem> _splitItems = [];
	private int _prevDocItemCount;
	private readonly IWinDMSManager _dmsManager;

	/// <summary>
	/// Initializes a new instance of the <see cref="DialogSplitDocumentsViewModel"/> class.
	/// </summary>
	/// <param name="pActiveDocument">Active document.</param>
	/// <param name="pActivePage">Active page.</param>
	/// <param name="pSelectedPages">Selected pages.</param>
	/// <param name="dmsManager">DMS manager</param>
	public DialogSplitDocumentsViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager)
	{
		this._dmsManager = dmsManager;

		this.Suffix = new TextFieldViewModel<string>(StringFormatter.Default, new StringCharacterValidator(Path.GetInvalidFileNameChars()));
		this.Prefix = new TextFieldViewModel<string>(StringFormatter.Default, new StringCharacterValidator(Path.GetInvalidFileNameChars()));

		BrowseFolderCommand = new RelayCommand<object>((e) => buttonFolder_Click());

		var fileValidationHandlers = new SplitDocumentFileValidator(BatchOperationEnu.SplitDocument);
		this.FilesViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default, BatchOperationEnu.SplitDocument, this._dmsManager, this.Title, null, fileValidationHandlers);

		this.FilesViewModel.DocItems.CollectionChanged += this.DocItems_CollectionChanged;
		this.SetMaxFileSizeToSplitBy(this.FilesViewModel.DocItems, int.MaxValue);
		this.SetMaxPageCountToSplitBy(this.FilesViewModel.DocItems, int.MaxValue);
		this.IsSuffixChecked = true;

		this.SplitByPageCount = true;

		this.Init();

		this.CleanupClosingCommand = new RelayCommand<object>((e) =>
		{
			// The static progress event is unsubscribed on close as well, because Init subscribed
			// to it for the lifetime of the dialog.
			Redline.Core.Documents.OnProgressDoc -= this.ProgressDoc;

			this.FilesViewModel.Close(false, null, Document.SaveTypeEnum.IncrimentalUpdate);
			this.RequestClose(BBDialogResult.Cancel);
		});
	}

	/// <summary>
	/// Gets the clean-up command.
	/// </summary>
	public IBBCommand CleanupClosingCommand { get; private set; }

	/// <summary>
	/// Cancel execution.
	/// </summary>
	/// <param name="arg">Unknown argument.</param>
	protected override void OnCancelExecute(object? arg)
	{
		Redline.Core.Documents.OnProgressDoc -= this.ProgressDoc;

		this.FilesViewModel.Close(false, null, Document.SaveTypeEnum.IncrimentalUpdate);

		base.OnCancelExecute(arg);
	}

	/// <summary>
	/// Ok execution.
	/// </summary>
	/// <param name="arg">Unknown parameter.</param>
	protected override void OnOkExecute(object? arg)
	{
		// Check to see if there are any zero-page files, if there are then just return without extracting
		if (!this.FilesViewModel.CheckAndDisplayZeroPageFiles())
		{
			return;
		}

		this.buttonOK_Click();

		base.OnOkExecute(arg);
	}

	/// <summary>
	/// Ok button logic.
	/// </summary>
	/// <param name="arg">Unknown Parameter.</param>
	/// <returns>Boolean value indicating ok button as true or false.</returns>
	protected override bool OnOkCanExecute(object? arg)
	{
		// OK needs at least one document and a destination. DestinationFolderPath and the
		// collection handler refresh this state.
		return this.FilesViewModel.DocItems.Count > 0 && !this.DestinationFolderPath.IsNullOrEmpty();
	}

	/// <summary>
	/// Gets the dialog window title.
	/// </summary>
	public override string Title => CoreLoc.Translated.StrFeatureBatchSplitDocuments;

	#region Public Properties
	/// <summary>
	/// The UI-visible file selector.
	/// </summary>
	public FileSelectorViewModel FilesViewModel { get; }

	/// <summary>
	/// Gets the text field for the suffix.
	/// </summary>
	public ITextFieldViewModel<string> Suffix { get; }

	/// <summary>
	/// Gets the text field for the prefix.
	/// </summary>
	public ITextFieldViewModel<string> Prefix { get; }

	/// <summary>
	/// Gets or sets a value indicating whether split document by page count or not.
	/// </summary>
	public bool SplitByPageCount
	{
		get => _splitByPageCount;
		set
		{
			if (_splitByPageCount != value)
			{
				_splitByPageCount = value;
				RaisePropertyChanged(nameof(SplitByPageCount));
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether split document by file size or not.
	/// </summary>
	public bool SplitByFileSize
	{
		get => _splitByFileSize;
		set
		{
			if (_splitByFileSize != value)
			{
				_splitByFileSize = value;
				RaisePropertyChanged(nameof(SplitByFileSize));
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether split document by top level bookmarks or not.
	/// </summary>
	public bool SplitByTopLevelBookmarks
	{
		get => _splitByTopLevelBookmarks;
		set
		{
			if (_splitByTopLevelBookmarks != value)
			{
				_splitByTopLevelBookmarks = value;
				// Turning off the bookmark split while bookmark naming is selected switches naming
				// to the prefix, because file names need a bookmark title.
				if (!value && this.IsBookmarksChecked)
				{
					this.IsPrefixChecked = true;
				}

				RaisePropertyChanged(nameof(SplitByTopLevelBookmarks));
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether or not to update the hyperlinks in the split documents to relative paths.
	/// </summary>
	public bool UpdateHyperlinksToRelativePaths
	{
		get => _updateHyperlinksToRelativePaths;
		set
		{
			if (_updateHyperlinksToRelativePaths != value)
			{
				_updateHyperlinksToRelativePaths = value;
				RaisePropertyChanged(nameof(UpdateHyperlinksToRelativePaths));
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether or not Layers should be excluded if they don't have markups.
	/// </summary>
	public bool ExcludeLayersThatDoNotIncludeMarkups
	{
		get => _excludeLayersThatDoNotIncludeMarkups;
		set
		{
			if (_excludeLayersThatDoNotIncludeMarkups != value)
			{
				_excludeLayersThatDoNotIncludeMarkups = value;
				RaisePropertyChanged(nameof(ExcludeLayersThatDoNotIncludeMarkups));
			}
		}
	}

	private bool _splitByPageCount;
	private bool _splitByFileSize;
	private bool _splitByTopLevelBookmarks;
	private bool _updateHyperlinksToRelativePaths;
	private bool _excludeLayersThatDoNotIncludeMarkups;

	/// <summary>
	/// Browse Folder Command.
	/// </summary>
	public IBBCommand BrowseFolderCommand { get; }

	/// <summary>
	/// Gets or sets destination folder path.
	/// </summary>
	public string DestinationFolderPath
	{
		get => _destinationFolderPath;

		set
		{
			if (_destinationFolderPath != value)
			{
				_destinationFolderPath = value;
				RaisePropertyChanged(nameof(DestinationFolderPath));

				this.OkCommand?.RaiseCanExecuteChanged();
			}
		}
	}

	private string? _destinationFolderPath;

	/// <summary>
	/// Gets or sets a value indicating whether create subfolder or not.
	/// </summary>
	public bool CreateSubfolder
	{
		get => _createSubfolder;
		set
		{
			if (_createSubfolder != value)
			{
				_createSubfolder = value;
				RaisePropertyChanged(nameof(CreateSubfolder));
			}
		}
	}

	private bool _createSubfolder;

	/// <summary>
	/// Gets or sets a value indicating whether is prefix checked or not.
	/// </summary>
	public bool IsPrefixChecked
	{
		get => _isPrefixChecked;
		set
		{
			if (_isPrefixChecked != value)
			{
				_isPrefixChecked = value;
				RaisePropertyChanged(nameof(IsPrefixChecked));
			}
		}
	}

	private bool _isPrefixChecked;

	/// <summary>
	/// Gets or sets a value indicating whether is suffix checked or not.
	/// </summary>
	public bool IsSuffixChecked
	{
		get => _isSuffixChecked;
		set
		{
			if (_isSuffixChecked != value)
			{
				_isSuffixChecked = value;
				RaisePropertyChanged(nameof(IsSuffixChecked));
			}
		}
	}

	private bool _isSuffixChecked;

	/// <summary>
	/// Gets or sets a value indicating whether is bookmarks checked or not.
	/// </summary>
	public bool IsBookmarksChecked
	{
		get => _isBookmarksChecked;
		set
		{
			if (_isBookmarksChecked != value)
			{
				_isBookmarksChecked = value;
				RaisePropertyChanged(nameof(IsBookmarksChecked));
			}
		}
	}

	private bool _isBookmarksChecked;

	/// <summary>
	/// Gets or sets teh value associated with the page count.
	/// </summary>
	public int PageCountValue
	{
		get => _pageCountValue;
		set
		{
			if (_pageCountValue != value)
			{
				_pageCountValue = value;
				RaisePropertyChanged(nameof(PageCountValue));
			}
		}
	}

	private int _pageCountValue;

	/// <summary>
	/// Gets the minimum page count. Set it to 1.
	/// </summary>
	public int PageCountMin => 1;

	/// <summary>
	/// Gets or sets the max page count for split feature.
	/// </summary>
	public int PageCountMax
	{
		get => this._pageCountMax;
		set
		{
			if (this._pageCountMax != value)
			{
				this._pageCountMax = value;
				this.RaisePropertyChanged(nameof(this.PageCountMax));
			}
		}
	}

	private int _pageCountMax;

	/// <summary>
	/// Gets or sets the value associated with the file size.
	/// </summary>
	public int FileSizeValue
	{
		get => _fileSizeValue;
		set
		{
			if (_fileSizeValue != value)
			{
				_fileSizeValue = value;
				RaisePropertyChanged(nameof(FileSizeValue));
			}
		}
	}

	private int _fileSizeValue;

	/// <summary>
	/// Gets the minimum file size. Set it to 1.
	/// </summary>
	public int FileSizeMin => 1;

	/// <summary>
	/// Gets or sets the max file size for split feature.
	/// </summary>
	public int FileSizeMax
	{
		get => this._fileSizeMax;
		set
		{
			if (this._fileSizeMax != value)
			{
				this._fileSizeMax = value;
				this.RaisePropertyChanged(nameof(this.FileSizeMax));
			}
		}
	}

	private int _fileSizeMax;
	#endregion Public Properties

	/// <summary>
	/// The maximum is the smallest page count among the items, starting from currMax. Passing the
	/// current maximum folds newly added items into the existing limit.
	/// </summary>
	private void SetMaxPageCountToSplitBy(IEnumerable<IPageRangeDocItem> newItems, int currMax = int.MaxValue)
	{
		foreach (var item in newItems)
		{
			if (item.Pages.Count < currMax)
			{
				currMax = item.Pages.Count;
			}
		}

		// With no items, currMax is still int.MaxValue, so the range collapses to 1..1 rather than
		// exposing int.MaxValue to the UI.
		this.PageCountMax = currMax == int.MaxValue ? this.PageCountMin : currMax;
		if (this.PageCountValue < this.PageCountMin)
		{
			this.PageCountValue = this.PageCountMin;
		}
		else if (this.PageCountValue > this.PageCountMax)
		{
			this.PageCountValue = this.PageCountMax;
		}
	}

	private void SetMaxFileSizeToSplitBy(IEnumerable newItems, int currMax = int.MaxValue)
	{
		foreach (IPageRangeDocItem item in newItems)
		{
			if (File.Exists(item.FileName))
			{
				FileInfo info = new FileInfo(item.FileName);
				// This rounds up to whole megabytes and is always at least 1. For example, a 2.5
				// MB file gives 2 + 1 = 3, an empty file gives 1, and an exactly 2 MB file gives
				// 3.
				int fileMbSize = (int)(info.Length / 1048576) + 1;

				if (fileMbSize < currMax)
				{
					currMax = fileMbSize;
				}
			}
		}

		// If no file exists on disk, currMax stays at int.MaxValue and the maximum falls back to
		// the minimum of 1.
		this.FileSizeMax = currMax == int.MaxValue ? this.FileSizeMin : currMax;

		// The saved preference (_fileSizeMb) is kept when it lies within the range. A value
		// below the minimum resets to 1 and a larger one is clamped to the maximum.
		if (this._fileSizeMb < this.FileSizeMin)
		{
			this.FileSizeValue = this.FileSizeMin;
		}
		else if (this._fileSizeMb > this.FileSizeMax)
		{
			this.FileSizeValue = this.FileSizeMax;
		}
		else
		{
			this.FileSizeValue = this._fileSizeMb;
		}
	}

	private void DocItems_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
	{
		if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
		{
			// This assumes added items are appended at the end, so only the items past the
			// previous count are evaluated against the current limits.
			if (this.FilesViewModel.DocItems.Count > this._prevDocItemCount)
			{
				int diff = this.FilesViewModel.DocItems.Count - this._prevDocItemCount;
				List<IPageRangeDocItem> itemsToBeEvaluated = this.FilesViewModel.DocItems.Skip(this._prevDocItemCount).Take(diff).ToList();
				this.SetMaxFileSizeToSplitBy(itemsToBeEvaluated, this._prevDocItemCount == 0 ? int.MaxValue : this.FileSizeMax);
				// When the list was empty, PageCountMax holds the placeholder of 1. Starting from
				// int.MaxValue keeps that placeholder from capping the first real items.
				this.SetMaxPageCountToSplitBy(itemsToBeEvaluated, this._prevDocItemCount == 0 ? int.MaxValue : this.PageCountMax);
			}
			else
			{
				// Removals and resets can raise the minimum, so both limits are recomputed from
				// every remaining item.
				this.SetMaxFileSizeToSplitBy(this.FilesViewModel.DocItems, int.MaxValue);
				this.SetMaxPageCountToSplitBy(this.FilesViewModel.DocItems, int.MaxValue);
			}

			this.OkCommand?.RaiseCanExecuteChanged();

			// The destination is only filled in automatically when the user has not chosen one.
			// Documents added later never replace a chosen folder.
			if (string.IsNullOrEmpty(this.DestinationFolderPath))
			{
				this.SetDestinationPath();
			}

			// The count is recorded last so the next Add event can work out which items are new.
			this._prevDocItemCount = this.FilesViewModel.DocItems.Count;
		}
	}

	private void Init()
	{
		try
		{
			this._DMSFolder = null;
			this._splitItems = new List<SplitItem>();

			// Set progress dialog
			this._dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrSplitDocument, true, 0, 100);
			this._dialogProgress.OnProgressProcess += this.ProcessSplit;
			this._dialogProgress.OnProgressCancel += this.ProgressCancel;

			// Set progress tracker
			Redline.Core.Documents.OnProgressDoc += this.ProgressDoc;

			// Read preferences
			this._splitBy = APreferences.Keg.SplitDocSplitBy;
			this.PageCountValue = APreferences.Keg.SplitDocPageCount;
			this._fileSizeMb = APreferences.Keg.SplitDocFileSizeMB;
			this._fileNameType = APreferences.Keg.SplitDocFileNameType;

			this.SetDestinationPath();
			this.CreateSubfolder = APreferences.Keg.SplitDocCreateSubfolder;
			this.Suffix.Text = APreferences.Keg.SplitDocAppendLabel;
			this.Prefix.Text = APreferences.Keg.SplitDocPrefixLabel;

			this.SetMaxFileSizeToSplitBy(this.FilesViewModel.DocItems, int.MaxValue);
			this.SetMaxPageCountToSplitBy(this.FilesViewModel.DocItems, int.MaxValue);
		}
		catch (Exception ex)
		{
			PDFUtil.Report.Err(ex);
		}
	}

	private void SetDestinationPath()
	{
		if (this.FilesViewModel.DocItems.Count <= 0)
		{
			return;
		}

		var docItem = this.FilesViewModel.DocItems[0];

		// If docItem's Document is DMS document...
		if (docItem.Document.DMSDocument is not null)
		{
			// The folder comes from the first item only. If that DMS document is not an
			// ADMSDocument, the previously held _DMSFolder is used.
			if (docItem.Document.DMSDocument is ADMSDocument adocDMS)
			{
				this._DMSFolder = adocDMS.GetDMSFolder();
			}

			this.DestinationFolderPath = this._DMSFolder?.Path;
		}
		else
		{
			// ...else if document is local
			var docItemFolderName = Path.GetDirectoryName(docItem.FileName);

			// If local folder exists and is not temp folder...
			if (Directory.Exists(docItemFolderName) && !docItemFolderName.StartsWith(Path.GetDirectoryName(Path.GetTempPath()), StringComparison.OrdinalIgnoreCase))
			{
				this.DestinationFolderPath = docItemFolderName;
			}
			else
			{
				// ...else local folder doesn't exist or is the temp folder, so default to My Documents
				this.DestinationFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
		}
	}

	/// <summary>
	/// Determines valid bookmarks.
	/// </summary>
	/// <returns>Boolean value indicating as true or false for valid bookmarks.</returns>
	public bool HasValidBookmarks
	{
		get
		{
			foreach (var item in this.FilesViewModel.DocItems)
			{
				var outlineRoot = item.Document.DocCatalog.Outline;

				if (outlineRoot is not null)
				{
					for (var outline = outlineRoot.First; outline is not null; outline = outline.Next)
					{
						if (outline.TargetPage is not null)
						{
							return true; // found one outline
						}
					}
				}
			}

			return false; // no outlines found
		}
	}

	private void ProgressCancel(DialogProgressViewModel pDialogProgress)
	{
		this._userCancel = true;
	}

	private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
	{
		pDialogProgress.OnProgressProcess -= this.ProcessSplit;
		pDialogProgress.OnProgressCancel -= this.ProgressCancel;
		Redline.Core.Documents.OnProgressDoc -= this.ProgressDoc;
	}

	private void ProgressDoc(Document pDocument, float pProgress, int pProgressID)
	{
		// The secondary message is only rewritten when the target document changes, not on every
		// progress tick.
		if (pProgressID == SPLIT_ID && pDocument != this._lastDoc)
		{
			var progressText = string.Format(CoreLoc.Translated.StrExtractingPagesTo, Path.GetFileName(pDocument.FileName));
			this._dialogProgress.SecondaryMessage = progressText;

			this._lastDoc = pDocument;
		}
	}

	private void ProcessSplit(DialogProgressViewModel pDialogProgress)
	{
		// assume each split item progresses by an equal percentage
		float progressStart = 1f / this._splitItems.Count;
		int itemCount = 0;

		if (this._userCancel)
		{
			return;
		}

		foreach (var item in this._splitItems)
		{
			var tempFileList = new List<string>
			{
				item.FileName
			};

			if (item.DMSFolder is null)
			{
				// make sure the local destination folder exists
				var newDirectoryName = Path.GetDirectoryName(item.FileName);

				// Subfolders are created on disk here, just before extraction, rather than when
				// the names were built.
				if (!Directory.Exists(newDirectoryName))
				{
					_ = Directory.CreateDirectory(newDirectoryName);
				}
			}

			Revu.Application.ExtractPages(item.SourceDocument, item.Pages, item.DMSFolder, tempFileList, false, SPLIT_ID, ref this._userCancel, this._splitItems, this.UpdateHyperlinksToRelativePaths, true, true, this.ExcludeLayersThatDoNotIncludeMarkups, false, false);

			// increment the progress
			this._dialogProgress!.Progress = ++itemCount * progressStart;

			// ExtractPages receives _userCancel by reference, so a cancel raised during one
			// extraction stops the loop after that item.
			if (this._userCancel)
			{
				break;
			}
		}
	}

	/// <summary>
	/// This returns the title of the last top-level bookmark whose target page is at or before
	/// pPageIndex. Only bookmarks whose targets increase in order are considered, and the walk
	/// stops at the first target past the page. For example, with bookmarks on pages 0, 5 and 9,
	/// page 7 gives the title on page 5. It returns null when the page comes before every bookmark
	/// or there is no outline.
	/// </summary>
	private string? GetBookmarkName(IPageRangeDocItem? pDocItem, int pPageIndex)
	{
		if (pDocItem is not null)
		{
			var outlineRoot = pDocItem.Document.DocCatalog.Outline;
			if (outlineRoot is null)
			{
				return null;
			}

			int lastPageIndex = -1;
			string? name = null;

			for (var outline = outlineRoot.First; outline is not null; outline = outline.Next)
			{
				if (outline.TargetPage is not null && lastPageIndex < outline.TargetPage.Index)
				{
					if (outline.TargetPage.Index <= pPageIndex)
					{
						name = outline.Title;
						lastPageIndex = outline.TargetPage.Index;
					}
					else
					{
						return name;
					}
				}
			}

			return name;
		}

		return null;
	}

	private string GetFileName(IPageRangeDocItem pPageRangeDocItem, string pBookmarkName, int pCounter)
	{
		if (this.IsPrefixChecked)
		{
			return this.GetLabel(pCounter) + Path.GetFileName(pPageRangeDocItem.Document.FileName);
		}
		else if (this.IsSuffixChecked)
		{
			return Path.GetFileNameWithoutExtension(pPageRangeDocItem.Document.FileName) + this.GetLabel(pCounter, false) + ".pdf";
		}
		else
		{
			// Bookmark names are de-duplicated against files already queued. For example, a second
			// "Intro" becomes "Intro1.pdf" and a third becomes "Intro2.pdf".
			var nameCounter = 0;
			var filename = pBookmarkName + ".pdf";

			while (this._splitItems.Exists(p => Path.GetFileName(p.FileName).Equals(filename, StringComparison.OrdinalIgnoreCase)))
			{
				filename = pBookmarkName + ++nameCounter + ".pdf";
			}

			return filename;
		}
	}

	/// <summary>
	/// The last '#' in the label is replaced by the counter, and without a '#' the counter is
	/// appended. For example, "Part#_x" with counter 3 gives "Part3_x", and "Part" gives "Part3".
	/// </summary>
	private string GetLabel(int pCounter, bool usePrefix = true)
	{
		var text = usePrefix ? this.Prefix.Text : this.Suffix.Text;
		int index = text.LastIndexOf('#');

		if (index > -1)
		{
			string endText = text.Substring(0, index);
			string beginText = text.Length <= index + 1 ? string.Empty : text.Substring(index + 1);

			return endText + pCounter + beginText;
		}

		return text + pCounter;
	}

	private void buttonFolder_Click()
	{
		var result = this._dmsManager.SelectFolderDialog(this._DMSFolder, false, CoreLoc.Translated.StrSelectFolderToExtractFilesTo1, out ADMSFolder? pSelectedFolder);
		switch (result)
		{
			case BBWinForm.DialogResult.OK:
				this._DMSFolder = pSelectedFolder;
				{
					string? docPath = this._DMSFolder!.Path;
					this.DestinationFolderPath = docPath;
				}
				break;

			case BBWinForm.DialogResult.Retry:
				var browserDialog = new BBFolderBrowserDialog();

				if (Directory.Exists(this.DestinationFolderPath))
				{
					browserDialog.SelectedPath = this.DestinationFolderPath;
				}
				else
				{
					browserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}

				browserDialog.Description = CoreLoc.Translated.StrSelectFolderToExtractFilesTo1;
				browserDialog.ShowNewFolderButton = true;

				if (browserDialog.ShowDialog() == BBWinForm.DialogResult.Cancel)
				{
					return;
				}

				this.DestinationFolderPath = browserDialog.SelectedPath;
				this._DMSFolder = null;
				break;
		}
	}

	private void buttonOK_Click()
	{
		string labelText = string.Empty;
		if (this.IsSuffixChecked)
		{
			labelText = this.Suffix.Text;
		}
		else if (this.IsPrefixChecked)
		{
			labelText = this.Prefix.Text;
		}

		// Preferences must be saved first because they set _splitBy, which decides how the loop
		// below cuts pages.
		this.UpdatePrefreences(labelText);

		// Output to an offline DMS is refused before any check-in prompt or folder creation. The
		// dialog stays open.
		if (this._DMSFolder is not null && this._DMSFolder.DMS.WorkingOffline)
		{
			this.DialogService.ShowAlert(this.Title, CoreLoc.Translated.ErrSplitingDocumentsWorkingOffLine, AlertButtons.Ok, AlertIcons.Warning);

			this.FinishSplitProcessing(false, false, null);

			return;
		}

		// Get the DMSCheckInMessage
		DMSCheckInToken? dmsCheckInToken = this.FilesViewModel.PromptForCheckInMessage();

		ADMSFolder? DMSFolderForSubFolder = this._DMSFolder;
		string pathForSubFolderDialog = this._DMSFolder is not null ? this._DMSFolder.Path : Path.GetFullPath(this.DestinationFolderPath!);
		string directoryPath = pathForSubFolderDialog;
		var overWriteMessage = false;
		string? bookmarkName = null;

		var filterInvalidFileNameCharacters = Win32Util.RemoveInvalidFilenameCharacters(ref labelText);

		foreach (IPageRangeDocItem item in this.FilesViewModel.DocItems)
		{
			if (this.CreateSubfolder)
			{
				// CreateSubfolder a subfolder
				var subFolderName = Path.GetFileNameWithoutExtension(item.Document.FileName).Trim();

				if (this._DMSFolder is not null)
				{
					// create a DMS sub-folder for document
					directoryPath = this._DMSFolder.Combine(pathForSubFolderDialog, subFolderName);

					try
					{
						// The folder is cleared before the create call so that a thrown exception
						// leaves it null and the failure alert below is shown.
						DMSFolderForSubFolder = null;
						DMSFolderForSubFolder = this._DMSFolder.CreateSubFolder(subFolderName, true);
					}
					catch (Exception exp)
					{
						PDFUtil.Report.Err(exp);
					}

					if (DMSFolderForSubFolder is null)
					{
						var subDirDMSFolderCreationErrorMessage = string.Format(CoreLoc.Translated.ErrCreatingDMSSubFolder, subFolderName, this._DMSFolder.Path);
						this.DialogService.ShowAlert(this.Title, subDirDMSFolderCreationErrorMessage, AlertButtons.Ok, AlertIcons.Warning);
						this.FinishSplitProcessing(false, false, dmsCheckInToken);
						return;
					}
				}
				else
				{
					directoryPath = Path.Combine(pathForSubFolderDialog, subFolderName);
				}
			}

			var counter = 0;
			var pageListToExtract = new List<int>(item.Pages);

			// Only the bookmark split sorts the pages and drops repeats, because it walks pages in
			// order and compares each page's bookmark with the next.
			if (this._splitBy == 2 && this.SplitByTopLevelBookmarks)
			{
				pageListToExtract.Sort();

				for (int index = 1; index < pageListToExtract.Count; index++)
				{
					if (pageListToExtract[index - 1] == pageListToExtract[index])
					{
						// The index is decremented after RemoveAt so the same position is compared
						// again. For example, [3,3,3,5] becomes [3,5].
						pageListToExtract.RemoveAt(index--);
					}
				}
			}

			while (pageListToExtract.Count > 0)
			{
				List<int> pagesToExtract = new List<int>();
				switch (this._splitBy)
				{
					case 0:
						// Pages are taken in fixed-size chunks from the front. For example, 10
						// pages with a value of 4 give chunks of 4, 4 and 2.
						for (var i = 0; i < this.PageCountValue && pageListToExtract.Count > 0; i++)
						{
							pagesToExtract.Add(pageListToExtract[0]);
							pageListToExtract.RemoveAt(0);
						}

						break;
					case 1:
						// Megabytes are converted to bytes, so 5 becomes 5242880. The loop below
						// removes as many pages from the front as were returned, which relies on
						// the result being a leading run of the list.
						pagesToExtract = item.Document.DocCatalog.GetPageListLimitedByByteSize(pageListToExtract, this.FileSizeValue * 1024 * 1024);

						for (var i = 0; i < pagesToExtract.Count; i++)
						{
							pageListToExtract.RemoveAt(0);
						}

						break;
					case 2:
						bookmarkName = this.GetBookmarkName(item, pageListToExtract[0]);

						// Pages before the first bookmark are gathered here without a name.
						while (string.IsNullOrEmpty(bookmarkName))
						{
							pagesToExtract.Add(pageListToExtract[0]);
							pageListToExtract.RemoveAt(0);

							if (pageListToExtract.Count <= 0)
							{
								break;
							}

							bookmarkName = this.GetBookmarkName(item, pageListToExtract[0]);
						}

						if (string.IsNullOrEmpty(bookmarkName))
						{
							// If no bookmark is reached, the gathered pages are consumed but never
							// queued, and the loop moves on.
							continue;
						}

						string temporaryBookmarkName = bookmarkName;

						// This keeps adding pages while each following page still resolves to the
						// same top-level bookmark, so one bookmark's section becomes one file.
						while (temporaryBookmarkName == bookmarkName)
						{
							pagesToExtract.Add(pageListToExtract[0]);
							pageListToExtract.RemoveAt(0);

							if (pageListToExtract.Count > 0)
							{
								temporaryBookmarkName = this.GetBookmarkName(item, pageListToExtract[0]);
							}
							else
							{
								temporaryBookmarkName = null;
							}
						}

						// don't allow invalid chars to be used for filename base.
						if (bookmarkName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
						{
							foreach (char invalidChar in Path.GetInvalidFileNameChars())
							{
								bookmarkName = bookmarkName.Replace(invalidChar, '_');
							}
						}

						break;
				}

				// bookmarkName is declared outside the loops, so its value carries over between
				// chunks and between documents.
				if (bookmarkName is not null)
				{
					filterInvalidFileNameCharacters |= Win32Util.RemoveInvalidFilenameCharacters(ref bookmarkName);
				}

				var newFilename = this.GetFileName(item, bookmarkName, ++counter);
				var fullPath = DMSFolderForSubFolder is not null ? DMSFolderForSubFolder.Combine(directoryPath, newFilename) : Path.Combine(directoryPath, newFilename);

				// The existence check goes to the DMS when a DMS folder is the target, and to the
				// local disk otherwise.
				if ((DMSFolderForSubFolder is not null && DMSFolderForSubFolder.FileExists (fullPath)) ||
					(DMSFolderForSubFolder is null && File.Exists(fullPath)))
				{
					// Ask only until the user has said he wants all existing files to be overwritten.
					if (!overWriteMessage)
					{
						// file exists ask user what to do 
						var formatStrOverwriteQuest = string.Format(CoreLoc.Translated.StrTheFileAlreadyExists, fullPath);

						var dialogResult = this.DialogService.ShowAlert(this.Title, formatStrOverwriteQuest, AlertButtons.YesNoCancel, AlertIcons.Question);

						if (dialogResult is BBDialogResult.No)
						{
							continue;
						}

						if (dialogResult is BBDialogResult.Cancel)
						{
							// Cancel closes the dialog without saving and discards everything
							// queued so far.
							this.FinishSplitProcessing(true, false, dmsCheckInToken);
							return;
						}

						if (dialogResult is BBDialogResult.Yes)
						{
							overWriteMessage = true;
						}
					}

					if (DMSFolderForSubFolder is not null)
					{
						ADMSDocument tempDMSDoc = DMSFolderForSubFolder.DMS.OpenFileDMSDocument(fullPath, false);

						// can check out for edit, and not checked out for edit
						if (!tempDMSDoc.IsAvailable() && !tempDMSDoc.CanEdit())
						{
							string pKeyValues = string.Format(CoreLoc.Translated.StrCannotCheckOutFileForEdits, fullPath);

							var userResult = this.DialogService.ShowAlert(this.Title, pKeyValues, AlertButtons.OkCancel, AlertIcons.Question);

							if (userResult == BBDialogResult.OK)
							{
								continue;
							}

							if (userResult == BBDialogResult.Cancel)
							{
								this.FinishSplitProcessing(true, false, dmsCheckInToken);

								return;
							}

							if (userResult == BBDialogResult.Yes)
							{
								overWriteMessage = true;
							}
						}
					}
				}

				// Items are queued here and only written later, inside the progress task. This
				// lets the certification checks below stop the run before any file is created.
				this._splitItems.Add(new SplitItem(item.Document, DMSFolderForSubFolder, fullPath, pagesToExtract));
			}
		}

		if (this._splitItems.Count > 0)
		{
			// Check if we have any certified documents and inform the user that the certifications will become invalid.
			var extractWithCertWarnings = new Dictionary<string, string>();
			var hasCertifiedWhileNotExtractingAllPages = false;

			foreach (var splitItem in this._splitItems)
			{
				// Skip if the source document contains no certification.
				DigitalSignature? certSignature = splitItem.SourceDocument.DocCatalog.PermsDocMDP;
				if (certSignature is null || !certSignature.IsCertification)
				{
					continue;
				}

				// Extracting every page of a certified document is reported as an error; extracting only some pages asks whether to clear the certification.
				if (splitItem.Pages.Count == splitItem.SourceDocument.Pages.Count)
				{
					extractWithCertWarnings.Add(splitItem.FileName, CoreLoc.Translated.ErrExtractWithCertificates);
				}
				else
				{
					hasCertifiedWhileNotExtractingAllPages = true;
				}
			}

			// We have documents that require notification, show warnings without offering options to continue.
			if (extractWithCertWarnings.Count > 0)
			{
				var errorSummaryViewModel = new DialogBatchErrorSummaryViewModel(extractWithCertWarnings, this.Title, false, this._dmsManager);
				this.DialogService.ShowModal(errorSummaryViewModel);

				this.FinishSplitProcessing(false, false, dmsCheckInToken);
				return;
			}

			// Notify user that we will invalidate one or more document certifications, offer option to proceed.
			if (hasCertifiedWhileNotExtractingAllPages && this.DialogService.ShowAlert(CoreLoc.Translated.MsgClearSignatures, CoreLoc.Translated.MsgClearSignatureQuestion, AlertButtons.OkCancel, AlertIcons.Question) != BBDialogResult.OK)
			{
				this.FinishSplitProcessing(false, false, dmsCheckInToken);
				return;
			}

			// The flag is reset before running so a cancel from an earlier attempt does not stop
			// this run immediately.
			this._userCancel = false;

			// process these split files
			this._dialogProgress?.RunProgressTask();

			// This unsubscribes the handlers once the task returns, including the static Documents
			// event, which would otherwise keep this view model reachable.
			this.CleanUpProgress(this._dialogProgress);

			if (filterInvalidFileNameCharacters)
			{
				Redline.Core.DialogShowAgainManager.ShowDialog(
					DialogQuestion.DialogQuestionEnum.OK, 
					DialogMessage.DialogMessageEnum.Warn, 
					CoreLoc.Translated.StrSplitDocumentComplete, 
					CoreLoc.Translated.StrWarningBookmarkInvalidCharactersSubstituted, 
					KEY_INVALID_CHARS_MSG);
			}

			this.FinishSplitProcessing(true, true, dmsCheckInToken);
		}
		else
		{
			this.FinishSplitProcessing(true, false, dmsCheckInToken);
		}
	}

	private void FinishSplitProcessing(bool pCloseDialog, bool pSaveDocs, DMSCheckInToken? pCheckInToken)
	{
		this._splitItems.Clear();

		if (pCloseDialog)
		{
			// After a cancel during progress the documents are closed unsaved, whatever pSaveDocs
			// says.
			if (this._userCancel)
			{
				this.FilesViewModel.Close(false, null, Document.SaveTypeEnum.IncrimentalUpdate);
			}
			else
			{
				this.FilesViewModel.Close(pSaveDocs, pCheckInToken, Document.SaveTypeEnum.IncrimentalUpdate);
			}

			this.RequestClose(pSaveDocs ? BBDialogResult.OK : BBDialogResult.Cancel);
		}
	}

	private void UpdatePrefreences(string pLabelText)
	{
		APreferences.Keg.SplitDocCreateSubfolder = this.CreateSubfolder;

		if (this.SplitByPageCount)
		{
			APreferences.Keg.SplitDocSplitBy = 0;
			// The naming type is stored as 2 if it is any nonzero value and 0 otherwise.
			APreferences.Keg.SplitDocFileNameType = this._fileNameType > 0 ? 2 : 0;

			if (this.IsPrefixChecked)
			{
				APreferences.Keg.SplitDocPrefixLabel = pLabelText;
			}
			else
			{
				APreferences.Keg.SplitDocAppendLabel = pLabelText;
			}

			APreferences.Keg.SplitDocPageCount = this.PageCountValue;

			this._dialogProgress!.SecondaryMessage = CoreLoc.Translated.StrSplitDocumentByPageCount;
		}
		else if (this.SplitByFileSize)
		{
			APreferences.Keg.SplitDocSplitBy = 1;
			APreferences.Keg.SplitDocFileNameType = this._fileNameType > 0 ? 2 : 0;

			if (this.IsPrefixChecked)
			{
				APreferences.Keg.SplitDocPrefixLabel = pLabelText;
			}
			else
			{
				APreferences.Keg.SplitDocAppendLabel = pLabelText;
			}

			APreferences.Keg.SplitDocFileSizeMB = this.FileSizeValue;

			this._dialogProgress!.SecondaryMessage = CoreLoc.Translated.StrSplitDocumentByFileSize;
		}
		else if (this.SplitByTopLevelBookmarks)
		{
			APreferences.Keg.SplitDocSplitBy = 2;
			APreferences.Keg.SplitDocFileNameType = this._fileNameType;

			this._dialogProgress!.SecondaryMessage = CoreLoc.Translated.StrSplitDocumentByBookmarks;
		}

		// _splitBy is re-read from the preference just written, so an unmatched mode keeps the
		// previously stored value.
		this._splitBy = APreferences.Keg.SplitDocSplitBy;
	}
}
