/*
 * Holds off change notifications while its monitor is entered and replays them afterwards in
 * condensed form. The two overridden raise methods check the monitor, and while it is entered they
 * only record: each collection change bumps a counter and each property change adds its name to a
 * set. RaiseNotifications, which is handed to the monitor as its callback, raises each recorded
 * property name once and then a single Reset. The range methods open a monitor scope around their
 * loops, so a batch of any size reaches listeners as one Reset.
 */
namespace Mirilix.Core.Utilities.Collections
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.ComponentModel;

	using Mirilix.Core.Utilities.Eventing;

	public class RangeObservableCollection<T> : ObservableCollection<T>
	{
		#region Fields (3) 

		private readonly DisposableMonitor _monitor;

		/// <summary>
		/// Only whether this is above zero matters, because every suppressed change is folded into
		/// a single Reset.
		/// </summary>
		private int _collectionChanges;

		/// <summary>
		/// A set, so that names raised many times in a batch, such as Count and Item[], are
		/// replayed once each.
		/// </summary>
		private readonly HashSet<string> _propertyChanges = new HashSet<string>();

		#endregion Fields 

		#region Constructors (2) 

		public RangeObservableCollection()
		{
			_monitor = new DisposableMonitor(RaiseNotifications);
		}

		public RangeObservableCollection(IEnumerable<T> collection)
			: base(collection)
		{
			_monitor = new DisposableMonitor(RaiseNotifications);
		}

		#endregion Constructors 

		#region Methods (9) 

		// Public Methods (4) 

		public IDisposable SuspendNotification()
		{
			return _monitor.Enter();
		}

		/// <summary>
		/// Resumes the notification.
		/// </summary>
		public void ResumeNotification()
		{
			if (_monitor.IsEntered)
				_monitor.Dispose();
		}

		// Private Methods (1) 

		private void RaiseNotifications()
		{
			// For example, three Adds while suspended leave the counter at 3 and the set holding
			// Count and Item[], so listeners get two PropertyChanged events and one Reset.
			if (_propertyChanges.Count > 0)
			{
				foreach (var propertyChange in _propertyChanges)
					OnPropertyChanged(new PropertyChangedEventArgs(propertyChange));
				_propertyChanges.Clear();
			}
			if (_collectionChanges > 0)
			{
				// Reset is used because the per-change arguments and indices were not kept.
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				_collectionChanges = 0;
			}
		}

		#region Public Methods

		public void AddRange(IEnumerable<T> items)
		{
			using (_monitor.Enter())
			{
				foreach (var item in items)
					Add(item);
			}
		}

		public void ResetToRange(IEnumerable<T> items)
		{
			using (_monitor.Enter())
			{
				// Clear and the Adds share one scope, so listeners see one Reset instead of a
				// Reset followed by one Add per item.
				Clear();
				foreach (var item in items)
					Add(item);
			}
		}

		public void RemoveRange(IEnumerable<T> items)
		{
			using (_monitor.Enter())
			{
				foreach (var item in items)
					Remove(item);
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// While the monitor is entered, the change is only counted here, and base listeners are
		/// not called.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (_monitor.IsEntered)
				_collectionChanges++;
			else
				base.OnCollectionChanged(e);
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (_monitor.IsEntered)
				_propertyChanges.Add(e.PropertyName);
			else
				base.OnPropertyChanged(e);
		}


		#endregion

		#endregion Methods 
	}
}
