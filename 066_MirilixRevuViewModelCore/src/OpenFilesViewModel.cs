/*
 * Backs a dialog that collects a list of distinct file paths. AddCommand opens a multi-select
 * open-file dialog through DialogService and adds the chosen paths. RemoveCommand drops the paths
 * of the selected items, and OK is allowed once at least one file is listed. Items live in a keyed
 * collection whose key is each item's Path, which is how duplicates and removals are found. After
 * every add or remove, OK and Add are re-queried because both depend on the item count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core
{
	public class OpenFilesViewModel : WindowViewModel
	{
		#region Fields
		/// <summary>
		/// Shared zero-length list used whenever the selection is set to null, so SelectedObjects
		/// never returns null.
		/// </summary>
		private static readonly IReadOnlyList<object> _emptySelection = new object[0];

		private readonly string _title;
		private readonly RangeObservableCollectionKeyed<ItemViewModel> _items = new RangeObservableCollectionKeyed<ItemViewModel>();
		private readonly string _path;
		private readonly FileDialogFilter[] _filters;
		/// <summary>
		/// int.MaxValue keeps Add enabled whatever the count until a smaller capacity is set.
		/// </summary>
		private int _capacity = int.MaxValue;
		private IReadOnlyList<object> _selectedObjects = _emptySelection;
		#endregion

		#region Constructors
		public OpenFilesViewModel(string title = null, string path = null, FileDialogFilter[] filters = null)
		{
			_title = title ?? string.Empty;
			_path = path;
			_filters = filters;

			AddCommand = new RelayCommand<object>(OnAddExecute, OnAddCanExecute);
			RemoveCommand = new RelayCommand<object>(OnRemoveExecute, OnRemoveCanExecute);
		}
		#endregion

		#region Inherited Properties
		public override string Title
		{
			get { return _title; }
		}
		#endregion

		#region Public Properties
		public IReadOnlyList<ItemViewModel> Items
		{
			get { return _items; }
		}

		public IBBCommand AddCommand { get; }

		public IBBCommand RemoveCommand { get; }

		public virtual string AddText
		{
			get { return CoreLoc.Translated.StrAdd; }
		}

		public virtual string RemoveText
		{
			get { return CoreLoc.Translated.StrRemove; }
		}
		
		public virtual string HeaderText
		{
			get { return CoreLoc.Translated.StrFiles; }
		}
		
		public int Capacity
		{
			get { return _capacity; }
			set
			{
				if (_capacity != value)
				{
					_capacity = value;
					RaisePropertyChanged("Capacity");

					OnCapacityChanged();
				}
			}
		}

		public IReadOnlyList<object> SelectedObjects
		{
			get { return _selectedObjects; }
			set
			{
				if (!ReferenceEquals(_selectedObjects, value))
				{
					// Setting the same list instance again raises nothing; null is stored as the
					// shared empty list.
					_selectedObjects = value ?? _emptySelection;
					RaisePropertyChanged("SelectedObjects");

					OnSelectedObjectsChanged();
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Paths already present are skipped, and so are repeats within the same array, because
		/// each path is added before the next is checked; e.g. [a, b, a] on an empty list adds a
		/// and b. Capacity only gates AddCommand, so this method adds every new path it is given. A
		/// null array throws.
		/// </summary>
		public void AddPaths(string[] paths)
		{
			using (_items.SuspendNotification())
			{
				foreach (string path in paths)
				{
					if (!_items.ContainsKey(path))
					{
						_items.Add(new ItemViewModel(path));
					}
				}
			}

			OkCommand.RaiseCanExecuteChanged();
			AddCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Paths with no matching item are ignored.
		/// </summary>
		public void RemovePaths(string[] paths)
		{
			using (_items.SuspendNotification())
			{
				foreach (string path in paths)
				{
					ItemViewModel item;
					if (_items.TryGetValue(path, out item))
					{
						_items.Remove(item);
					}
				}
			}

			OkCommand.RaiseCanExecuteChanged();
			AddCommand.RaiseCanExecuteChanged();
		}

		public string[] GetPaths()
		{
			return _items.Select(x => x.Path).ToArray();
		}
		#endregion

		#region Protected Virtual Helpers
		protected virtual void OnCapacityChanged()
		{
			AddCommand.RaiseCanExecuteChanged();
		}

		protected virtual void OnSelectedObjectsChanged()
		{
			RemoveCommand.RaiseCanExecuteChanged();
		}

		protected virtual bool OnAddCanExecute(object obj)
		{
			// Add is enabled while the count is below Capacity; e.g. a capacity of 3 with 3 items
			// disables it.
			return this.Capacity > _items.Count;
		}

		protected virtual void OnAddExecute(object obj)
		{
			var args =
				DialogService.ShowOpenFile(pTitle: _title,
					pPath: _path,
					pFilters: _filters,
					pIsMultiSelect: true);

			// Any result other than OK adds nothing.
			if (args.Result == BBDialogResult.OK)
			{
				AddPaths(args.Paths);
			}
		}

		protected virtual bool OnRemoveCanExecute(object obj)
		{
			// Any selected object enables Remove, even one that is not an item; OnRemoveExecute
			// then removes only the ItemViewModel entries.
			return SelectedObjects.Any();
		}

		protected virtual void OnRemoveExecute(object obj)
		{
			var items = SelectedObjects.OfType<ItemViewModel>().Select(x => x.Path).ToArray();
			RemovePaths(items);
		}

		protected override bool OnOkCanExecute(object arg)
		{
			return _items.Count > 0;
		}
		#endregion
		
		#region Inner Types

		public class ItemViewModel : ViewModel, IKeyed
		{
			public ItemViewModel(string path)
			{
				Path = path ?? throw new ArgumentNullException(nameof(path));
			}

			public string Path { get; }

			/// <summary>
			/// Supplies the collection key, so lookups and duplicate checks go by path.
			/// </summary>
			string IKeyed.Key { get { return Path; } }
		}
		#endregion

	}
}
