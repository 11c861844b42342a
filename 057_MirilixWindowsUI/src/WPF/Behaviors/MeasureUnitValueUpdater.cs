using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.UI.WPF.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
	/// <summary>
	/// Behaviors that updates a BBNumericUpDown Value when a combobox of MeasureUnit items changes
	/// </summary>
	public static class MeasureUnitValueUpdater
	{
		// NumericControl
		public static readonly DependencyProperty NumericControlProperty = DependencyProperty.RegisterAttached("NumericControl", typeof(BBNumericUpDown), typeof(MeasureUnitValueUpdater), new FrameworkPropertyMetadata(NumericControlChanged));

		public static BBNumericUpDown GetNumericControl(DependencyObject obj) => (BBNumericUpDown)obj.GetValue(NumericControlProperty);
		public static void SetNumericControl(DependencyObject obj, BBNumericUpDown val) => obj.SetValue(NumericControlProperty, val);

		private static void NumericControlChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is ComboBox cb)
			{
				cb.SelectionChanged -= CbOnSelectionChanged;

				// The handler is attached only while a numeric control is set; clearing the
				// property detaches it.
				if (e.NewValue != null)
				{
					cb.SelectionChanged += CbOnSelectionChanged;
				}
			}
		}

		private static void CbOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender is ComboBox cb)
			{
				// The target control is read from the combobox's own attached property.
				BBNumericUpDown nc = GetNumericControl(cb);

				// Since we only want to update the value once, we need to ensure only one item is removed, and only one item is added
				if (nc != null && e.RemovedItems.Count == 1 && e.AddedItems.Count == 1)
				{
					// An empty value is left empty. Otherwise value × added factor / removed
					// factor is computed in float, then rounded to nc.Precision: 2.5 with factors
					// 1 then 12 gives 30.
					if (nc.Value != null)
					{
						// Combobox items must be MeasureUnit; any other item type throws here.
						MeasureUnit removed = (MeasureUnit)e.RemovedItems[0];
						MeasureUnit added = (MeasureUnit)e.AddedItems[0];

						// Get the value of the measure unit stored in the control
						float measureUnitValue = (float)nc.Value;

						// Perform the conversion
						measureUnitValue *= added.FirstMeasureUnit.Conversion / removed.FirstMeasureUnit.Conversion;

						// Update the result
						nc.Value = Convert.ToDecimal(Math.Round(measureUnitValue, nc.Precision));
					}
				}
			}
		}
	}
}
