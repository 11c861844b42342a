/*
 * Attached properties for text boxes. UpdateSourceOnEnter pushes the Text binding to its source
 * when Return is pressed, and PreventDialogClosing decides whether that key press is marked
 * handled. UpdateBindingOnLostKeyboardFocus pushes the Text binding when the box itself loses
 * keyboard focus. IsPressed and FocusedBorderBrush only hold values and have no behaviour here.
 * Every element subscribed for the key handling goes through one shared static listener.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Windows.UI.WPF.Behaviors {
	public class TextBoxBehaviors {
		public static readonly DependencyProperty IsPressedProperty =
			DependencyProperty.RegisterAttached( "IsPressed", typeof ( bool ),
				typeof ( TextBoxBehaviors ),
				new PropertyMetadata( false ) );

		public static bool GetIsPressed( DependencyObject obj ) {
			return ( bool )obj.GetValue( IsPressedProperty );
		}

		public static readonly DependencyProperty UpdateSourceOnEnterProperty =
			DependencyProperty.RegisterAttached( "UpdateSourceOnEnter", typeof ( bool ), typeof ( TextBoxBehaviors ),
				new PropertyMetadata( false, UpdateSourceOnEnterPropertyChanged ) );

		public static bool GetUpdateSourceOnEnter( DependencyObject obj ) {
			return ( bool )obj.GetValue( UpdateSourceOnEnterProperty );
		}

		public static void SetUpdateSourceOnEnter( DependencyObject obj, bool value ) {
			obj.SetValue( UpdateSourceOnEnterProperty, value );
		}

		/// <summary>
		/// One listener is shared by every element, and its HandleEvent delegate is what gets added
		/// to and removed from KeyDown.
		/// </summary>
		private static readonly WeakEventListener<KeyEventArgs> _keyDownHandler =
			new WeakEventListener<KeyEventArgs>( UiElement_KeyDown );

		private static void UpdateSourceOnEnterPropertyChanged( DependencyObject sender,
			DependencyPropertyChangedEventArgs args ) {
			// Any UIElement is accepted; for an element without a Text binding, the lookup in the
			// handler returns null and only Handled is decided.
			if ( sender is UIElement element ) {
				if ( ( bool )args.NewValue ) {
					element.KeyDown += _keyDownHandler.HandleEvent;
				} else {
					element.KeyDown -= _keyDownHandler.HandleEvent;
				}
			}
		}

		private static void UiElement_KeyDown( object sender, KeyEventArgs keyEventArgs ) {
			// Key.Return has the same value as Key.Enter, so either name matches the same key.
			if ( keyEventArgs.Key == Key.Return ) {
				if ( sender != null ) {
					BindingExpression bindingExpression =
						BindingOperations.GetBindingExpression( sender as UIElement, TextBox.TextProperty );
					bindingExpression?.UpdateSource();
					// The press is marked handled only when the sending element also has
					// PreventDialogClosing set to true; otherwise it keeps routing to ancestors
					// after the source is updated.
					keyEventArgs.Handled = sender is DependencyObject dependencyObject &&
					                       ( bool )dependencyObject.GetValue( PreventDialogClosingProperty );
				}
			}
		}

		public static readonly DependencyProperty PreventDialogClosingProperty =
			DependencyProperty.RegisterAttached( "PreventDialogClosing", typeof ( bool ),
				typeof ( TextBoxBehaviors ),
				new PropertyMetadata( false ) );

		public static bool GetPreventDialogClosing( DependencyObject obj ) {
			return ( bool )obj.GetValue( PreventDialogClosingProperty );
		}

		public static void SetPreventDialogClosing( DependencyObject obj, bool value ) {
			obj.SetValue( PreventDialogClosingProperty, value );
		}

		public static readonly DependencyProperty UpdateBindingOnLostKeyboardFocusProperty =
			DependencyProperty.RegisterAttached( "UpdateBindingOnLostKeyboardFocus", typeof ( bool ),
				typeof ( TextBoxBehaviors ), new FrameworkPropertyMetadata( false, UpdateBindingChanged ) );

		public static bool GetUpdateBindingOnLostKeyboardFocus( DependencyObject obj ) {
			return ( bool )obj.GetValue( UpdateBindingOnLostKeyboardFocusProperty );
		}

		public static void SetUpdateBindingOnLostKeyboardFocus( DependencyObject obj, bool val ) {
			obj.SetValue( UpdateBindingOnLostKeyboardFocusProperty, val );
		}

		private static void UpdateBindingChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e ) {
			if ( obj is TextBox tb ) {
				// Removing the handler first keeps at most one subscription per box; setting the
				// value to false leaves it removed.
				tb.LostKeyboardFocus -= TbOnLostKeyboardFocus;
				if ( ( bool )e.NewValue ) {
					tb.LostKeyboardFocus += TbOnLostKeyboardFocus;
				}
			}
		}

		private static void TbOnLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs
			keyboardFocusChangedEventArgs ) {
			// LostKeyboardFocus bubbles, so elements inside the box's template also reach this
			// handler; the OriginalSource check updates the binding only when the box itself lost
			// focus.
			if ( sender is TextBox tb && ( keyboardFocusChangedEventArgs.OriginalSource == tb ) ) {
				BindingExpression bindingExpression =
					BindingOperations.GetBindingExpression( tb, TextBox.TextProperty );
				bindingExpression?.UpdateSource();
			}
		}

		/// <summary>
		/// Has no metadata, so it defaults to null and only stores a brush for whatever reads it.
		/// </summary>
		public static readonly DependencyProperty FocusedBorderBrushProperty =
			DependencyProperty.RegisterAttached( "FocusedBorderBrush", typeof ( SolidColorBrush ),
				typeof ( TextBoxBehaviors ) );

		public static SolidColorBrush GetFocusedBorderBrush( DependencyObject obj ) {
			return ( SolidColorBrush )obj.GetValue( FocusedBorderBrushProperty );
		}

		public static void SetFocusedBorderBrush( DependencyObject obj, SolidColorBrush val ) {
			obj.SetValue( FocusedBorderBrushProperty, val );
		}
	}
}
