/*
 * Serves as a base implementation of a studio tree item, supplying overridable defaults, a parent
 * link with change notification, and a lazily built open command whose default action raises
 * Opened. Derived classes override the virtual properties, OnParentChanged and the open hooks.
 * They fire the events through the protected Raise methods, because an event can only be invoked
 * inside its declaring class.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
	public class StudioItemViewModel : ViewModel, IStudioItemViewModel
	{
		private IStudioItemViewModel _parent;
		private IBBCommand _openCommand;

		#region Constructors

		public StudioItemViewModel()
		{
		}

		#endregion //Constructors

		#region Events

		public event EventHandler<StudioItemEventArgs> Opened;
		public event EventHandler<StudioItemChildEventArgs> ChildAdded;
		public event EventHandler<StudioItemChildEventArgs> ChildRemoved;
		public event EventHandler<StudioItemEventArgs> ChildrenReset;

		#endregion //Events

		#region Properties

		#region Public Properties

		/// <summary>
		/// Defaults: Name is empty, CleanName and ToolTip fall back to Name, and LargeIcon falls
		/// back to Icon, which is null. Created is DateTime.MinValue. Overriding Name alone
		/// therefore also changes CleanName and ToolTip.
		/// </summary>
		public virtual string Name
		{
			get { return string.Empty; }
		}

		public virtual string CleanName
		{
			get { return Name; }
		}

		public virtual string ToolTip
		{
			get { return Name; }
		}

		public virtual INotifyTask<string> Icon
		{
			get { return null; }
		}

		public virtual INotifyTask<string> LargeIcon
		{
			get { return Icon; }
		}

		public virtual DateTime Created
		{
			get { return DateTime.MinValue; }
		}

		public virtual string CreatedBy
		{
			get { return string.Empty; }
		}

		public IStudioItemViewModel Parent
		{
			get { return _parent; }
			set
			{
				// Compares references. On a real change, the property notification is raised first
				// and then OnParentChanged runs, so the hook sees the new value.
				if (_parent != value)
				{
					_parent = value;
					RaisePropertyChanged(nameof(Parent));
					OnParentChanged();
				}
			}
		}

		public virtual IBBCommand OpenCommand
		{
			get
			{
				// Built on first read and reused afterwards; it is wired to the virtual open
				// hooks, so overrides take effect.
				if (_openCommand == null)
				{
					_openCommand = new RelayCommand<object>(OnOpenExecute, OnOpenCanExecute);
				}
				return _openCommand;
			}
		}

		#endregion //Public Properties

		#endregion //Properties

		#region Methods

		#region Protected Methods

		protected void RaiseOpened(StudioItemEventArgs e)
		{
			Opened?.Invoke(this, e);
		}

		protected void RaiseChildAdded(StudioItemChildEventArgs e)
		{
			ChildAdded?.Invoke(this, e);
		}

		protected void RaiseChildRemoved(StudioItemChildEventArgs e)
		{
			ChildRemoved?.Invoke(this, e);
		}

		protected void RaiseChildrenReset(StudioItemEventArgs e)
		{
			ChildrenReset?.Invoke(this, e);
		}

		protected virtual void OnParentChanged()
		{
		}

		protected virtual bool OnOpenCanExecute(object obj)
		{
			return true;
		}

		[SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
		protected virtual void OnOpenExecute(object obj)
		{
			// Raises Opened with this item as the source; an override that skips the base call
			// raises no Opened event.
			RaiseOpened(new StudioItemEventArgs(this));
		}

		#endregion //Protected Methods

		#endregion //Methods
	}
}
