using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Xaml.Behaviors;

namespace Mirilix.Windows.UI.WPF.Behaviors {
	/// <summary>
	/// Allows WPF bindings to respond to changes in selected data within a selector.
	/// Intended for use with ListBox/MultiSelect(Combo)Box due to use of selected items collection.
	/// </summary>
	public class SelectedObjectsBehavior : Behavior<Selector> {
		/// <summary>
		/// Ignore selection changed updates while we're setting the selected items
		/// </summary>
		private readonly Transaction _sync = new Transaction();

		/// <summary>
		/// The object (or property dependent on said object) to update with our SelectedObjects as we are bound to a collection of selections.
		/// It is a list of objects, matching the contents of MultiSelector.SelectedItems and ListBox.SelectedItems.
		/// </summary>
		public IList<object> SelectedObjects {
			get => ( IList<object> )GetValue( SelectedObjectsProperty );
			set => SetValue( SelectedObjectsProperty, value );
		}

		public static readonly DependencyProperty SelectedObjectsProperty =
			DependencyProperty.Register( nameof( SelectedObjects ), typeof ( IList<object> ), typeof ( SelectedObjectsBehavior ),
				new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
					OnSelectedObjectsPropertyChanged ) );

		protected override void OnAttached() {
			base.OnAttached();

			AssociatedObject.SelectionChanged += OnSelectionChanged;
		}

		protected override void OnDetaching() {
			base.OnDetaching();

			AssociatedObject.SelectionChanged -= OnSelectionChanged;
		}

		private static void OnSelectedObjectsPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
			( ( SelectedObjectsBehavior )d ).OnSelectedObjectsChanged( e );
		}

		/// <summary>
		/// This returns the control's live selection list for a MultiSelector or ListBox. Any other
		/// Selector gives null: a selection change then pushes null, and bound changes do nothing.
		/// </summary>
		protected IList<object> GetSelectedItems() {
			switch ( AssociatedObject ) {
			case MultiSelector multiSelector:
				return ( IList<object> )multiSelector.SelectedItems;
			case ListBox listBox:
				return ( IList<object> )listBox.SelectedItems;
			default:
				return null;
			}
		}

		protected virtual void OnSelectionChanged( object sender, SelectionChangedEventArgs e ) {
			if ( _sync.IsRunning ) {
				return;
			}

			using ( _sync.Start() ) {
				// A new array is pushed instead of the live collection, so the bound source never
				// holds the control's own list and gets a new instance on every change.
				SelectedObjects = GetSelectedItems()?.ToArray();
			}
		}

		protected virtual void OnSelectedObjectsChanged( DependencyPropertyChangedEventArgs e ) {
			// This skips the change raised when OnSelectionChanged sets SelectedObjects. Otherwise
			// it would clear and re-add the selection that was just copied.
			if ( _sync.IsRunning ) {
				return;
			}

			using ( _sync.Start() ) {
				IList<object> selectedItems = GetSelectedItems();
				if ( selectedItems != null ) {
					// The whole selection is replaced. A null SelectedObjects leaves nothing
					// selected.
					selectedItems.Clear();
					if ( SelectedObjects != null ) {
						foreach ( object sel in SelectedObjects ) {
							selectedItems.Add( sel );
						}
					}
				}
			}
		}
	}
}
