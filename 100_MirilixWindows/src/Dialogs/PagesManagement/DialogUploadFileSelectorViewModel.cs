/*
 * Collects the file paths a user picks for upload, from a file dialog, from open documents, or
 * from the page set in the Sets tab. Every source goes through AddFiles(string[]), which skips
 * paths already listed, ignoring case. Changes to Items re-query OK, which is enabled while any
 * path exists. Changes to SelectedItems re-query Remove. The view model passes itself as the
 * IFileValidator when asking the file selector model for open documents, which rejects new or
 * remote documents.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.DocumentManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogUploadFileSelectorViewModel : WindowViewModel, IFileValidator
	{
		#region Properties
		public RangeObservableCollection<string> Items { get; private set; }
		public ObservableCollection<string> SelectedItems { get; private set; }
		public ObservableCollection<MenuItemModel> AddMenuItems { get; private set; }
		#endregion
		#region Commands
		public IBBCommand AddFilesCommand { get; private set; }
		public IBBCommand AddOpenFilesCommand { get; private set; }
		public IBBCommand AddOpenSetCommand { get; private set; }
		public IBBCommand RemoveCommand { get; private set; }
		#endregion
		#region Private fields
		private FileSelectorModel _fsModel;
		#endregion
		#region Public
		/// <summary>
		/// The file selector model is created with the DMS manager and true; all open-file and
		/// open-set picking goes through it.
		/// </summary>
		public DialogUploadFileSelectorViewModel(IWinDMSManager dmsManager)
		{
			// Model
			_fsModel = new FileSelectorModel(dmsManager, true);

			// Collections
			Items = new RangeObservableCollection<string>();
			SelectedItems = new ObservableCollection<string>();
			Items.CollectionChanged += Items_CollectionChanged;
			SelectedItems.CollectionChanged += SelectedItems_CollectionChanged;
			AddMenuItems = new ObservableCollection<MenuItemModel>();

			// Commands
			AddFilesCommand = new RelayCommand<object>(e => AddFiles());
			AddOpenFilesCommand = new RelayCommand<object>(e => AddOpenFiles(), s => CanAddOpenFiles());
			AddOpenSetCommand = new RelayCommand<object>(e => AddOpenSet(), s => CanAddOpenSet());
			// Remove is enabled only while at least one path is selected.
			RemoveCommand = new RelayCommand<object>(RemoveFiles, s => SelectedItems.Count > 0);

			// UI elements
			ObservableCollection<MenuItemModel> addItems = new ObservableCollection<MenuItemModel>()
			{
				new MenuItemModel(CoreLoc.Translated.StrFiles, null, AddFilesCommand),
				new MenuItemModel(CoreLoc.Translated.StrOpenFilesNoun, null, AddOpenFilesCommand),
				new MenuItemModel(CoreLoc.Translated.StrPageSetOpenAdjective, null, AddOpenSetCommand)
			};
			// A single Add menu entry whose three children run the file, open-files and open-set
			// commands.
			AddMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrAdd, addItems, null));

		}

		private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add, Remove and Reset can change the selection count, so Replace and Move are
			// ignored.
			if(e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
				RemoveCommand.RaiseCanExecuteChanged();
		}

		private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OkCommand.RaiseCanExecuteChanged();
		}

		public override string Title => CoreLoc.Translated.StrUploadFiles;
		protected override bool OnOkCanExecute(object arg)
		{
			return Items.Any();
		}
		protected override void OnOkExecute(object arg)
		{
			base.OnOkExecute(arg);
		}

		public void AddOpenFiles()
		{
			// Never disallow open set files, which should be marked as local.
			var removeDocs = new List<Document>();
			// Paths collected here go to AddFiles, which drops any already in the list.
			List<string> paths = new List<string>();
			foreach(var doc in _fsModel.SelectOpenDocuments(this, false, removeDocs).ValidFiles)
			{
				// MIPS have two paths - only branch on this in this file.  For other
				// areas where we pick from open files, using local will suffice.
				if(doc.IsMipDocument && !String.IsNullOrEmpty(doc.EventualFileName))
				{
					paths.Add(doc.EventualFileName);
				}
				else
				{
					paths.Add(doc.LocalFileName);
				}
			}
			AddFiles(paths.ToArray());
		}
		/// <summary>
		/// Returns true as soon as one open document's full file name is not yet listed. Returns
		/// false when there is no core, no document list or no open documents.
		/// </summary>
		private bool CanAddOpenFiles()
		{
			if(Redline.Core == null || Redline.Core.Documents == null || Redline.Core.Documents.Count == 0)
			{
				return false;
			}

			// Check for non-existant files and returned true on the first one (if any)
			foreach(var doc in Redline.Core.Documents)
			{
				if(Items.FirstOrDefault(i => i.Equals(doc.FullFileName, StringComparison.OrdinalIgnoreCase)) == null)
				{
					return true;
				}
			}
			return false;
		}
		public void AddOpenSet()
		{
			// Never disallow open set files, which should be marked as local.
			var removeDocs = new List<Document>();
			// The validator and the false flag are the same as in AddOpenFiles; only local file
			// names of the set's valid documents are added.
			SelectedFiles selectedFiles = _fsModel.SelectOpenSet(this, false, removeDocs);
			AddFiles(selectedFiles.ValidFiles.Select(i => i.LocalFileName).ToArray());
		}
		/// <summary>
		/// Requires the Sets tab to be loaded and to be a page-set tab with at least one document.
		/// Returns true for the first set document whose file name is not yet listed.
		/// </summary>
		private bool CanAddOpenSet()
		{
			if(Redline.Core == null || Redline.Core.DockTabs == null || !Redline.Core.DockTabs.IsLoaded("Sets"))
			{
				return false;
			}

			var setTab = Redline.Core.DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;
			if(setTab?.PageSetBEXFile?.DocumentCount > 0)
			{
				// Check for non-existant files and returned true on the first one (if any)
				foreach(var doc in setTab.PageSetBEXFile.GetPageSetDocuments())
				{
					if(Items.FirstOrDefault(i => i.Equals(doc.FileName, StringComparison.OrdinalIgnoreCase)) == null)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Opens a multi-select file dialog at the preferred initial directory and returns whether
		/// the user pressed OK.
		/// </summary>
		public bool AddFiles()
		{
			OpenFileClosedEventArgs args = DialogService.ShowOpenFile(CoreLoc.Translated.StrAddFiles, DradeZa.APreferences.Keg.InitialOpenDirectory, (FileDialogFilter[])null, true);
			if(args.Result == BBDialogResult.OK)
			{
				AddFiles(args.Paths);
			}
			return args.Result == BBDialogResult.OK;
		}
		/// <summary>
		/// Each path is checked against Items as it is added, so duplicates within the same batch
		/// are caught too: adding "a.pdf" and "A.PDF" keeps only the first.
		/// </summary>
		private void AddFiles(string[] paths)
		{
			Items.SuspendNotification();
			foreach(var path in paths)
			{
				// Ensure a dup wasn't selected and then added.  This shouldn't be possible.
				if(Items.FirstOrDefault(i => i.Equals(path, StringComparison.OrdinalIgnoreCase)) == null)
				{
					Items.Add(path);
				}
			}
			Items.ResumeNotification();
		}
		/// <summary>
		/// Works on a copy of the selection, so the loop is not affected if SelectedItems changes
		/// while paths leave Items.
		/// </summary>
		private void RemoveFiles(object arg)
		{
			if(SelectedItems != null && SelectedItems.Count > 0)
			{
				var removeList = new List<string>(SelectedItems);
				Items.SuspendNotification();
				foreach(var item in removeList)
				{
					Items.Remove(item);
				}
				Items.ResumeNotification();
			}
		}
		#endregion

		#region IFileFilter
		string IFileValidator.ErrorMessage { get; }
		/// <summary>
		/// Accepts only documents that exist and are neither new nor remote.
		/// </summary>
		bool IFileValidator.Validate(Document doc)
		{
			// There's no need check mip session state in this path, which only handles local file paths
			if(doc == null || doc.IsNew || doc.IsRemote)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}
