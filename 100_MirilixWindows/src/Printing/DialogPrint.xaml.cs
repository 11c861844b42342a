/*
 * DialogPrint is a window that only loads its XAML. BatchPrintHeightConverter maps a bound value
 * to TrueValue or FalseValue. With a converter parameter, it picks TrueValue only when the value
 * equals the parameter and the available screen height is below the cutoff. Without a parameter,
 * it reads the value as a boolean. The screen height comes from the monitor of the open
 * DialogPrint window, or else from the primary screen, and is computed once per converter
 * instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Drawing = System.Drawing;

using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Windows.Printing;
using Mirilix.Windows.Dialogs;
using Mirilix.Revu.Model.Core;

namespace Mirilix.Windows.Printing
{
	public partial class DialogPrint :  BBWindow
	{
		public DialogPrint()
		{
			InitializeComponent();
		}
	}

	public class BatchPrintHeightConverter : System.Windows.Data.IValueConverter
	{
		public BatchPrintHeightConverter() { }

		public BatchPrintHeightConverter(object trueValue, object falseValue)
		{
			TrueValue = trueValue;
			FalseValue = falseValue;
		}

		public object TrueValue { get; set; } = true;
		public object FalseValue { get; set; } = false;
		private const int MIN_HEIGHT_FOR_FULL_UI = 1025; // arbitrary "small screen" cutoff


		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter != null)
			{
				// For example, a 1040-pixel working area at 125% scaling gives 1040 / 1.25 = 832
				// units, which is below 1025, so a matching value yields TrueValue.
				if (object.Equals(value, parameter) && (_availableScreenHeightWPF < MIN_HEIGHT_FOR_FULL_UI))
					return TrueValue;
				else
					return FalseValue;
			}

			// Null and non-boolean values, and a null bool?, all end up as FalseValue.
			bool boolValue = false;
			if (value is bool)
			{
				boolValue = (bool)value;
			}
			else if (value is bool?)
			{
				var v = (bool?)value;
				boolValue = v.HasValue ? v.Value : false;
			}

			if (!boolValue)
				return FalseValue;
			return TrueValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The binding is one-way, and Binding.DoNothing leaves the source property unchanged.
			return Binding.DoNothing;
		}

		private int _availableScreenHeightWPF
		{
			get
			{
				// Zero marks "not yet measured", so a lookup that produces 0 is retried on the
				// next call.
				if (_availableScreenHeightWPF_cached == 0)
				{
					try
					{
						// SingleOrDefault throws when more than one DialogPrint window is open,
						// and the catch below then falls back to 768.
						System.Windows.Window dialogPrint = System.Windows.Application.Current.Windows.OfType<DialogPrint>().SingleOrDefault();
						if (dialogPrint != null)
						{
							IntPtr w = new System.Windows.Interop.WindowInteropHelper(dialogPrint).Handle;
							PresentationSource source = PresentationSource.FromVisual(dialogPrint);
							// M22 is the vertical device scale. Dividing the working-area pixels
							// by it converts them to WPF device-independent units, so the result
							// compares with the cutoff regardless of DPI.
							double scaleY = (source != null && source.CompositionTarget != null) ? source.CompositionTarget.TransformToDevice.M22 : 1.0;
							_availableScreenHeightWPF_cached = (int)(System.Windows.Forms.Screen.FromHandle(w).WorkingArea.Height / scaleY);
						}
						else
						{
							_availableScreenHeightWPF_cached = ((int)SystemParameters.MaximizedPrimaryScreenHeight) - 50; // 50 is the height of the Windows taskbar
						}
					}
					catch
					{
						_availableScreenHeightWPF_cached = 768;
					}
				}
				return _availableScreenHeightWPF_cached;
			}
		}
		private int _availableScreenHeightWPF_cached = 0;
	}
}
