using Mirilix.Windows.UI.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	/// <summary>
	/// This behavior will prevent key navigation from performing a quick-search on the items in a combobox (also prevent rapidly cycling throughout every item that begins with the key pressed)
	/// <code>&lt;Style TargetType="ComboBox"&gt;
	/// 	&lt;Setter Property="behaviors:PreventComboBoxKeyInputTextboxNotFocused.PreventKeyInputTextboxNotFocused" Value="True"/&gt;
	/// &lt;/Style&gt;
	/// </code>
	/// </summary>
	public class PreventComboBoxKeyInputTextboxNotFocused
	{
		public static readonly DependencyProperty PreventKeyInputTextboxNotFocusedProperty = DependencyProperty.RegisterAttached("PreventKeyInputTextboxNotFocused", typeof(bool), typeof(PreventComboBoxKeyInputTextboxNotFocused), new FrameworkPropertyMetadata(false, UpdateBindingChanged));

		public static bool GetPreventKeyInputTextboxNotFocused(DependencyObject obj) => (bool)obj.GetValue(PreventKeyInputTextboxNotFocusedProperty);
		public static void SetPreventKeyInputTextboxNotFocused(DependencyObject obj, bool val) => obj.SetValue(PreventKeyInputTextboxNotFocusedProperty, val);

		private static void UpdateBindingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is ComboBox cb)
			{
				// Detaching first means setting true twice never adds a second handler, and false
				// leaves none attached.
				cb.PreviewKeyDown -= CbOnPreviewKeyDown;

				if ((bool)e.NewValue)
				{
					cb.PreviewKeyDown += CbOnPreviewKeyDown;
				}
			}
		}

		/// <summary>
		/// PreviewKeyDown runs before the ComboBox's own text search, so handling the key here
		/// stops the quick-search.
		/// </summary>
		private static void CbOnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Only if pressed key is A-Z, 0-9
			if (e.Key.IsAlphaNumeric())
			{
				// A closed drop-down keeps its default key handling.
				if (sender is ComboBox cb && cb.IsDropDownOpen)
				{
					// Both template part names are tried. The key is swallowed when no text box is
					// found or it lacks keyboard focus, so typing into a focused editable text box
					// still works.
					if ((cb.Template.FindName("PART_EditableTextBox", cb) as TextBox ?? cb.Template.FindName("EditableTextBox", cb) as TextBox) is var tb && (tb == null || !tb.IsKeyboardFocused))
					{
						e.Handled = true;
					}
				}
			}
		}
	}
}
