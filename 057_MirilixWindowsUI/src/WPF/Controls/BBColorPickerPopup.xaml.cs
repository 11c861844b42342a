/*
 * Implements a templated WPF color picker popup whose palette lists, RGB spin boxes, hex text box,
 * spectrum canvas, brightness slider and eyedropper all read and write the single SelectedColor
 * dependency property. Each input handler sets SelectedColor; its setter and its change callback
 * then push the new value back into the spin boxes, the hex text, the brightness value and the
 * list selections. The spin-box handler is detached while those boxes are written back, so the
 * update does not feed itself. Brightness works by keeping a hue-only base color in
 * SelectedOriginalColor and rebuilding SelectedColor from it with a new luminosity. Mouse drags on
 * the spectrum or slider are bracketed by BeginEditCommand and EndEditCommand, using mouse capture
 * until the button is released.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.UI.Utilities;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Mirilix.Windows.UI.WPF.Controls
{
	[TemplatePart(Name = PART_DefaultColorsListBox, Type = typeof(ListBox))]
	[TemplatePart(Name = PART_EyeDropperButton, Type = typeof(Button))]
	[TemplatePart(Name = PART_ExpanderButton, Type = typeof(Button))]
	[TemplatePart(Name = PART_Advanced, Type = typeof(Grid))]
	[TemplatePart(Name = PART_CustomColorListBox, Type = typeof(ListBox))]
	[TemplatePart(Name = PART_R, Type = typeof(BBNumericUpDown))]
	[TemplatePart(Name = PART_G, Type = typeof(BBNumericUpDown))]
	[TemplatePart(Name = PART_B, Type = typeof(BBNumericUpDown))]
	[TemplatePart(Name = PART_AddCustomColor, Type = typeof(Button))]
	[TemplatePart(Name = PART_RGB, Type = typeof(TextBox))]
	[TemplatePart(Name = PART_ColorSpectrum, Type = typeof(Canvas))]
	[TemplatePart(Name = PART_BrightnessSlider, Type = typeof(Slider))]
	public class BBColorPickerPopup : Control, IBBColorPickerPopup
	{
		/// <summary>
		/// When true, the SelectedColor setter also refreshes SelectedOriginalColor; the brightness
		/// callback turns it off while it recolors, so the hue base survives a brightness change.
		/// </summary>
		public bool ChangeOriginalColor { get; set; } = true;
		/// <summary>
		/// A per-instance copy of the shared default palette, so adding or removing Transparent in
		/// AllowTransarentChanged affects only this picker.
		/// </summary>
		private readonly ObservableCollection<Color> _defaultColors = new ObservableCollection<Color>(DefaultColorValues.DefaultColorList);
		/// <summary>
		/// Popup heights for the compact and expanded layouts; ApplyDesiredHeight picks one from
		/// ShowAdvanced.
		/// </summary>
		private const int RegularHeight = 169;
		private const int AdvancedHeight = 299;

		public BBColorPickerPopup()
		{
			SetValue(DefaultColorsProperty, _defaultColors);
		}

		public void ApplyDesiredHeight()
		{
			Height = ShowAdvanced ? AdvancedHeight : RegularHeight;
		}

		#region Template Parts

		private const string PART_DefaultColorsListBox = "PART_DefaultColorsListBox";
		private const string PART_EyeDropperButton = "PART_EyeDropperButton";
		private const string PART_ExpanderButton = "PART_ExpanderButton";
		private const string PART_Advanced = "PART_Advanced";
		private const string PART_CustomColorListBox = "PART_CustomColorListBox";
		private const string PART_R = "PART_R";
		private const string PART_G = "PART_G";
		private const string PART_B = "PART_B";
		private const string PART_AddCustomColor = "PART_AddCustomColor";
		private const string PART_RGB = "PART_RGB";
		private const string PART_ColorSpectrum = "PART_ColorSpectrum";
		private const string PART_BrightnessSlider = "PART_BrightnessSlider";

		private ListBox                 _defaultColorsListBox;
		private ListBox                   _customColorListBox;
		private Button                 _eyeDropperButton;
		private Grid                   _advancedArea;
		private BBNumericUpDown        _rUpDown;
		private BBNumericUpDown        _gUpDown;
		private BBNumericUpDown        _bUpDown;
		private TextBox              _rgbTextbox;
		private Canvas               _colorSpectrum;
		/// <summary>
		/// Next custom slot to overwrite once all 16 custom slots are filled; it cycles 0 to 15 and
		/// then wraps to 0.
		/// </summary>
		private int                   _customColorCount;
		private Slider            _slider;

		/// <summary>
		/// Static, so one handler serves every picker; the handler fills a System.Drawing color and
		/// returns whether it got one.
		/// </summary>
		public static event GetColorHandler OnGetColor;

		/// <summary>
		/// Each part is looked up by name and skipped if the template lacks it. Handlers are
		/// removed before being added, so reapplying the template never subscribes twice.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_defaultColorsListBox = GetTemplateChild(PART_DefaultColorsListBox) as ListBox;
			if (_defaultColorsListBox is { })
			{
				_defaultColorsListBox.SelectionChanged -= ColorsListBoxOnSelectionChanged;
				_defaultColorsListBox.SelectionChanged += ColorsListBoxOnSelectionChanged;
			}

			_customColorListBox = GetTemplateChild(PART_CustomColorListBox) as ListBox;
			if (_customColorListBox is { })
			{
				_customColorListBox.SelectionChanged -= CustomColorsListBoxOnSelectionChanged;
				_customColorListBox.SelectionChanged += CustomColorsListBoxOnSelectionChanged;
			}

			if (GetTemplateChild(PART_ExpanderButton) is Button expander)
			{
				expander.Click -= ExpandButtonOnClick;
				expander.Click += ExpandButtonOnClick;
			}

			_eyeDropperButton = GetTemplateChild(PART_EyeDropperButton) as Button;
			if (_eyeDropperButton is { })
			{
				_eyeDropperButton.IsEnabled = ShowEyeDropper;
				_eyeDropperButton.Click -= EyeDropperButtonOnClick;
				_eyeDropperButton.Click += EyeDropperButtonOnClick;
			}
			_advancedArea = GetTemplateChild(PART_Advanced) as Grid;
			if (_advancedArea is { })
			{
				_advancedArea.Visibility = ShowAdvanced ? Visibility.Visible : Visibility.Collapsed;
			}

			_rUpDown = GetTemplateChild(PART_R) as BBNumericUpDown;
			if (_rUpDown is { })
			{
				_rUpDown.ValueChanged -= UpDownOnValueChanged;
				// The spin box is seeded before its ValueChanged handler is reattached, so seeding
				// does not write SelectedColor back. A null SelectedColor leaves the box empty.
				_rUpDown.Value = (decimal?) SelectedColor?.R;
				_rUpDown.MaxValue = new decimal(255);
				_rUpDown.MinValue = decimal.Zero;
				_rUpDown.ValueChanged += UpDownOnValueChanged;
			}

			_gUpDown = GetTemplateChild(PART_G) as BBNumericUpDown;
			if (_gUpDown is { })
			{
				_gUpDown.ValueChanged -= UpDownOnValueChanged;
				_gUpDown.Value = (decimal?) SelectedColor?.G;
				_gUpDown.MaxValue = new decimal(255);
				_gUpDown.MinValue = decimal.Zero;
				_gUpDown.ValueChanged += UpDownOnValueChanged;
			}

			_bUpDown = GetTemplateChild(PART_B) as BBNumericUpDown;
			if (_bUpDown is { })
			{
				_bUpDown.ValueChanged -= UpDownOnValueChanged;
				_bUpDown.Value = (decimal?) SelectedColor?.B;
				_bUpDown.MaxValue = new decimal(255);
				_bUpDown.MinValue = decimal.Zero;
				_bUpDown.ValueChanged += UpDownOnValueChanged;
			}

			if (GetTemplateChild(PART_AddCustomColor) is Button addCustomColor)
			{
				addCustomColor.Click -= AddCustomColorOnClick;
				addCustomColor.Click += AddCustomColorOnClick;
			}

			_rgbTextbox = GetTemplateChild(PART_RGB) as TextBox;
			if (_rgbTextbox is { })
			{
				// Six hex digits, RRGGBB, matching the X2 formatting used everywhere the text is
				// written.
				_rgbTextbox.MaxLength = 6;
				if (SelectedColor.HasValue)
				{
					_rgbTextbox.Text = $"{SelectedColor.Value.R:X2}{SelectedColor.Value.G:X2}{SelectedColor.Value.B:X2}";
				}
				else
				{
					_rgbTextbox.Text = String.Empty;
				}
				_rgbTextbox.PreviewTextInput -= RgbTextboxOnPreviewTextInput;
				_rgbTextbox.LostKeyboardFocus -= RgbTextboxOnLostFocus;
				_rgbTextbox.KeyDown -= RgbTextboxOnKeyDown;
				_rgbTextbox.PreviewTextInput += RgbTextboxOnPreviewTextInput;
				_rgbTextbox.LostKeyboardFocus += RgbTextboxOnLostFocus;
				_rgbTextbox.KeyDown += RgbTextboxOnKeyDown;
			}

			_colorSpectrum = GetTemplateChild(PART_ColorSpectrum) as Canvas;
			if (_colorSpectrum is { })
			{
				_colorSpectrum.MouseDown -= ColorSpectrumOnMouseDown;
				_colorSpectrum.MouseMove -= ColorSpectrumOnMouseMove;
				_colorSpectrum.MouseDown += ColorSpectrumOnMouseDown;
				_colorSpectrum.MouseMove += ColorSpectrumOnMouseMove;
			}

			_slider = GetTemplateChild(PART_BrightnessSlider) as Slider;
			if (_slider is { })
			{
				_slider.PreviewMouseDown -= SliderOnMouseDown;
				_slider.PreviewMouseDown += SliderOnMouseDown;
			}

			// Created only here, so DeleteKeyCommand stays null until the template has been
			// applied.
			DeleteKeyCommand = new RelayCommand<object>(a => DeleteKeyPressed());
		}

		/// <summary>
		/// Ends a drag started on the spectrum or slider by releasing capture, removing itself so
		/// it runs once per drag, and closing the edit with EndEditCommand.
		/// </summary>
		private void TransactionControlOnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			Mouse.Capture(null);
			Mouse.RemovePreviewMouseUpHandler(sender as DependencyObject, TransactionControlOnMouseUp);
			EndEditCommand?.Execute(null);
		}

		private void ResetColorListSelection()
		{
			if (_defaultColorsListBox is { })
			{
				_defaultColorsListBox.SelectedItem = null;
			}
		}

		/// <summary>
		/// Detaches the spin-box handler so programmatic writes to R, G and B don't rebuild
		/// SelectedColor; always pair with ResumeRGB.
		/// </summary>
		private void SuspendRGB()
		{
			if (_rUpDown is { })
			{
				_rUpDown.ValueChanged -= UpDownOnValueChanged;
			}

			if (_gUpDown is { })
			{
				_gUpDown.ValueChanged -= UpDownOnValueChanged;
			}

			if (_bUpDown is { })
			{
				_bUpDown.ValueChanged -= UpDownOnValueChanged;
			}
		}
		private void ResumeRGB()
		{
			if (_rUpDown is { })
			{
				_rUpDown.ValueChanged += UpDownOnValueChanged;
			}

			if (_gUpDown is { })
			{
				_gUpDown.ValueChanged += UpDownOnValueChanged;
			}

			if (_bUpDown is { })
			{
				_bUpDown.ValueChanged += UpDownOnValueChanged;
			}
		}

		/// <summary>
		/// Only samples while the left button is held and the point lies inside the canvas, so
		/// dragging past an edge leaves the last color in place.
		/// </summary>
		private void ColorSpectrumOnMouseMove(object sender, MouseEventArgs mouseEventArgs)
		{
			if (Mouse.LeftButton == MouseButtonState.Pressed)
			{
				var mousePosition = mouseEventArgs.GetPosition(_colorSpectrum);
				if (_colorSpectrum.ActualWidth > mousePosition.X && mousePosition.X >= 0 && _colorSpectrum.ActualHeight > mousePosition.Y && mousePosition.Y >= 0)
				{
					SelectedColor = GetPixelColor(mousePosition);
				}
			}
		}

		/// <summary>
		/// The slider only opens the edit transaction and captures the element under the mouse; the
		/// brightness change itself arrives through SelectedBrightness.
		/// </summary>
		private void SliderOnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			BeginEditCommand?.Execute(null);
			Mouse.Capture(mouseButtonEventArgs.OriginalSource as IInputElement);
			Mouse.AddPreviewMouseUpHandler(sender as DependencyObject, TransactionControlOnMouseUp);
		}

		/// <summary>
		/// Begins an edit, captures the mouse so the move handler and the mouse-up handler keep
		/// receiving input during a drag, then samples the clicked pixel at once.
		/// </summary>
		private void ColorSpectrumOnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			var mousePosition = mouseButtonEventArgs.GetPosition(_colorSpectrum);
			if (_colorSpectrum.ActualWidth > mousePosition.X)
			{
				BeginEditCommand?.Execute(null);
				Mouse.Capture(sender as IInputElement);
				Mouse.AddPreviewMouseUpHandler(sender as DependencyObject, TransactionControlOnMouseUp);
				SelectedColor = GetPixelColor(mousePosition);
			}
		}

		/// <summary>
		/// Enter commits the hex text by dropping keyboard focus, which raises the lost-focus
		/// handler below.
		/// </summary>
		private void RgbTextboxOnKeyDown(object sender, KeyEventArgs keyEventArgs)
		{
			if (keyEventArgs.Key == Key.Return)
			{
			    Keyboard.ClearFocus();
			}
		}

		/// <summary>
		/// Parses the hex text when focus leaves. An optional leading '#' is stripped and short
		/// input is left-padded with zeros, for example "#F0A" becomes "000F0A", giving R=0x00,
		/// G=0x0F and B=0x0A. Text of one character or less, text longer than six digits after
		/// stripping, and unparsable text all restore the text from the current SelectedColor, or
		/// clear it when SelectedColor is null.
		/// </summary>
		private void RgbTextboxOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
		{
			var applyColor = true;
			var text = _rgbTextbox.Text;
			if (text.StartsWith("#") && text.Length > 1)
			{
				text = text.Substring(1);
			}
			if (text.Length > 1)
			{
				text = text.PadLeft(6, '0');
				if (text.Length == 6)
				{
					byte red;
					byte green;
					byte blue;
					// The non-short-circuit '&' runs all three parse attempts; the color is
					// applied only if every one succeeds.
					if (applyColor
						& Byte.TryParse(text.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out red)
						& Byte.TryParse(text.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out green)
						& Byte.TryParse(text.Substring(4), System.Globalization.NumberStyles.AllowHexSpecifier, null, out blue))
					{
						SelectedColor = Color.FromRgb(red, green, blue);
					}
					else
					{
						if (SelectedColor.HasValue)
						{
							_rgbTextbox.Text = $"{SelectedColor.Value.R:X2}{SelectedColor.Value.G:X2}{SelectedColor.Value.B:X2}";
						}
						else
						{
							_rgbTextbox.Text = String.Empty;
						}
					}
				}
				else
				{
					if (SelectedColor.HasValue)
					{
						_rgbTextbox.Text = $"{SelectedColor.Value.R:X2}{SelectedColor.Value.G:X2}{SelectedColor.Value.B:X2}";
					}
					else
					{
						_rgbTextbox.Text = String.Empty;
					}
				}
			}
			else
			{
				if (SelectedColor.HasValue)
				{
					_rgbTextbox.Text = $"{SelectedColor.Value.R:X2}{SelectedColor.Value.G:X2}{SelectedColor.Value.B:X2}";
				}
				else
				{
					_rgbTextbox.Text = String.Empty;
				}
			}
		}

		/// <summary>
		/// Blocks any typed text that isn't a hex number, so "a" or "7" gets through but "g" or "#"
		/// does not; the lost-focus handler still checks whatever ends up in the box.
		/// </summary>
		private void RgbTextboxOnPreviewTextInput(object sender, TextCompositionEventArgs textCompositionEventArgs)
		{
			try
			{
				int result;
				if (!Int32.TryParse(textCompositionEventArgs.Text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out result))
				{
					textCompositionEventArgs.Handled = true;
				}

			}
			catch (Exception)
			{
				textCompositionEventArgs.Handled = true;
			}
		}

		/// <summary>
		/// Stores SelectedColor into a copy of CustomColors and assigns the copy back, so the
		/// property gets a new collection. If a slot is selected it is overwritten. If the selected
		/// index is past the end, transparent placeholders fill the gap first; with 3 colors and
		/// index 5 selected, slots 3, 4 and 5 are added and slot 5 is then set. With no selection,
		/// the color is appended while there are fewer than 16. At 16 it overwrites slots
		/// round-robin through _customColorCount.
		/// </summary>
		private void AddCustomColorOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			if (!SelectedColor.HasValue)
			{
				return;
			}

			var customColors         = new ObservableCollection<Color>(CustomColors);
			var indexSelection = 0;
			if (_customColorListBox.SelectedItem != null)
			{
				indexSelection = _customColorListBox.SelectedIndex;
				for (int i = customColors.Count; i <= indexSelection; i++)
				{
					// ARGB 0,255,255,255 equals Colors.Transparent, which the custom-list
					// selection handler ignores, so placeholders can't be picked as colors.
					customColors.Add(Color.FromArgb(0, 255,255,255));
				}
				customColors[indexSelection] = SelectedColor.Value;
			}
			else if (customColors.Count < 16)
			{
				indexSelection = customColors.Count;
				customColors.Add(SelectedColor.Value);
			}
			else
			{
				indexSelection    = _customColorCount;
				customColors[_customColorCount] = SelectedColor.Value;
				_customColorCount++;
				if (_customColorCount == 16)
				{
					_customColorCount = 0;
				}
			}
			CustomColors = customColors;
			// Reselects the slot that was just written so it shows as the current custom color.
			_customColorListBox.SelectedIndex = indexSelection;
		}

		/// <summary>
		/// Rebuilds SelectedColor only when all three boxes hold values; the casts to byte rely on
		/// the 0 to 255 limits set in OnApplyTemplate. If any box is empty, only the default-list
		/// selection is cleared.
		/// </summary>
		private void UpDownOnValueChanged(object sender, EventArgs eventArgs)
		{
			if (_rUpDown.Value != null && _gUpDown.Value != null && _bUpDown.Value != null)
			{
				SelectedColor = Color.FromRgb((byte) _rUpDown.Value.Value, (byte) _gUpDown.Value.Value, (byte) _bUpDown.Value.Value);
				SelectColorFromList(SelectedColor.Value);
			}
			else
			{
				ResetColorListSelection();
			}
		}

		public event Action BeforeEyeDropperGetColor;
		public event Action AfterEyeDropperGetColor;

		/// <summary>
		/// Raises BeforeEyeDropperGetColor, then asks the static OnGetColor handler for a screen
		/// color. AfterEyeDropperGetColor fires only when a handler exists and reports success, and
		/// alpha is kept in the converted color.
		/// </summary>
		private void EyeDropperButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			BeforeEyeDropperGetColor?.Invoke();
			System.Drawing.Color color;
			if (OnGetColor != null && OnGetColor.Invoke(out color))
			{
				AfterEyeDropperGetColor?.Invoke();
				var convertedColor = Color.FromArgb(color.A, color.R, color.G, color.B);
				SelectedColor = convertedColor;
			}
		}

		private void ExpandButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			ShowAdvanced = !ShowAdvanced;
		}

		/// <summary>
		/// A null selection means the list was just cleared by another handler, so it is ignored.
		/// Transparent is skipped unless AllowTransparent is set, and picking from this list clears
		/// the custom-list selection.
		/// </summary>
		private void ColorsListBoxOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			if (_defaultColorsListBox.SelectedItem == null)
			{
				return;
			}

			HandleListBoxItemSelected(selectionChangedEventArgs.AddedItems.Cast<Color>().ToList(), !AllowTransparent);
			if (_customColorListBox is { })
			{
				_customColorListBox.SelectedItem = null;
			}
		}

		/// <summary>
		/// Custom slots always skip Transparent, because empty and deleted slots hold that value.
		/// </summary>
		private void CustomColorsListBoxOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			if (_customColorListBox.SelectedItem == null)
			{
				return;
			}

			HandleListBoxItemSelected(selectionChangedEventArgs.AddedItems.Cast<Color>().ToList(), true);
			if (_defaultColorsListBox != null)
			{
				_defaultColorsListBox.SelectedItem = null;
			}
		}

		/// <summary>
		/// Focusing the control first lets a pending hex edit commit through its lost-focus handler
		/// before the list color overrides it. Only single-item additions apply, and in the compact
		/// layout a pick also asks the host to close the popup.
		/// </summary>
		private void HandleListBoxItemSelected(IList<Color> addedColors, bool ignoreTransparent)
		{
			Keyboard.Focus(this);
			if (addedColors.Count == 1)
			{
				if (addedColors[0] == Colors.Transparent && ignoreTransparent)
				{
					return;
				}
				SelectedColor = addedColors[0];
				if (!ShowAdvanced)
				{
					CloseRequested?.Invoke();
				}
			}
		}

		#endregion Template Events

		#region Notification
		public event Action                     CloseRequested         ;
		/// <summary>
		/// Callback for SelectedColor changes, which runs inside SetValue and before the rest of
		/// the CLR setter. Null empties the spin boxes and text, resets the hue base to Black and
		/// sets brightness to 127. Because SelectedColor is then null, the brightness callback does
		/// nothing.
		/// </summary>
		private static void SelectedColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var picker = sender as BBColorPickerPopup;

			if (e.NewValue == null)
			{
				picker.SuspendRGB();
				if (picker._rUpDown is { })
				{
					picker._rUpDown.Value = null;
				}

				if (picker._gUpDown is { })
				{
					picker._gUpDown.Value = null;
				}

				if (picker._bUpDown is { })
				{
					picker._bUpDown.Value = null;
				}
				picker.ResumeRGB();

				if (picker._rgbTextbox != null)
				{
					picker._rgbTextbox.Text = string.Empty;
				}
				picker.SelectedOriginalColor = Colors.Black;
				picker.SelectedBrightness    = 127d;
			}
			else
			{
				var     newColor = (Color) e.NewValue;
				// The boxes are only written when all three parts exist, with their handler
				// detached so the write does not loop back into SelectedColor.
				if (picker._rUpDown is { } && picker._gUpDown is { } && picker._bUpDown is { })
				{
					picker.SuspendRGB();
					if (picker._rUpDown is { })
					{
						picker._rUpDown.Value = newColor.R;
					}

					if (picker._gUpDown is { })
					{
						picker._gUpDown.Value = newColor.G;
					}

					if (picker._bUpDown is { })
					{
						picker._bUpDown.Value = newColor.B;
					}
					picker.ResumeRGB();
				}

				if (picker._rgbTextbox is { })
				{
					picker._rgbTextbox.Text = $"{newColor.R:X2}{newColor.G:X2}{newColor.B:X2}";
				}

				// Black serves as the "no base yet" marker, so the first real color also becomes
				// the hue base.
				if (picker.SelectedOriginalColor == Colors.Black)
				{
					picker.SelectedOriginalColor = (Color) picker.SelectedColor;
				}
				picker.ColorChanged?.Invoke(newColor);
			}
		}
		
		public event Action<Color> ColorChanged;

		#endregion

		#region Color

		/// <summary>
		/// Turns the selected custom slot Transparent instead of removing it, so later slots keep
		/// their positions, and assigns a new collection so the change is published.
		/// </summary>
		private void DeleteKeyPressed()
		{
			if (_customColorListBox.SelectedItem != null)
			{
				var newCustomColors = new ObservableCollection<Color>();
				foreach (var customColor in CustomColors)
				{
					newCustomColors.Add(customColor);
				}
				newCustomColors[_customColorListBox.SelectedIndex] = Colors.Transparent;

				CustomColors                      = newCustomColors;
				_customColorListBox.SelectedItem = null;
			}
		}

		/// <summary>
		/// Default value for CustomColorsProperty, so every picker that never assigns CustomColors
		/// sees this same collection; AddCustomColorOnClick and DeleteKeyPressed replace it rather
		/// than mutate it.
		/// </summary>
		private static readonly ObservableCollection<Color> _customColors = new ObservableCollection<Color>();

		public RelayCommand<object> DeleteKeyCommand { get; private set; }

		public static readonly DependencyProperty SelectedColorProperty =
			DependencyProperty.Register(nameof(SelectedColor), typeof(Color?), typeof(BBColorPickerPopup), new PropertyMetadata(Colors.Red, SelectedColorChanged));
		public Color? SelectedColor
		{
			get { return (Color?) GetValue(SelectedColorProperty); }
			// This logic runs only through the CLR setter; WPF bindings and XAML set the property
			// with SetValue directly and skip it, so they reach only SelectedColorChanged.
			set
			{
				SetValue(SelectedColorProperty, value);

				if (value == null)
				{
					return;
				}
				var hslColor = new HSLColor(System.Drawing.Color.FromArgb(value.Value.A, value.Value.R, value.Value.G, value.Value.B));
				// The static flag keeps the brightness callback from recoloring while the
				// brightness is synced to the new color's luminosity.
				changeColorFromBrightness = false;
				SelectedBrightness           = hslColor.Luminosity;
				changeColorFromBrightness = true;
				if (ChangeOriginalColor)
				{
					// The hue base is the same color at a fixed luminosity of 120, which matches
					// the SelectedBrightness default.
					hslColor.Luminosity          = 120;
					SelectedOriginalColor        = hslColor.ToMediaColor();
				}
				SelectColorFromList(value.Value);
			}
		}

		/// <summary>
		/// Selects the color in the default list first, then in the custom list, and otherwise
		/// clears both lists. Setting SelectedIndex raises the lists' selection handlers.
		/// </summary>
		private void SelectColorFromList(Color newColor)
		{
			if (_defaultColorsListBox is { } && _defaultColorsListBox.Items.Contains(newColor))
			{
				_defaultColorsListBox.SelectedIndex = _defaultColorsListBox.Items.IndexOf(newColor);
				_customColorListBox.SelectedIndex  = -1;
			}
			else if (_customColorListBox is { } && _customColorListBox.Items.Contains(newColor))
			{
				_defaultColorsListBox.SelectedIndex = -1;
				_customColorListBox.SelectedIndex  = _customColorListBox.Items.IndexOf(newColor);
			}
			else if (_defaultColorsListBox is { } && _customColorListBox is { })
			{
				_defaultColorsListBox.SelectedIndex = -1;
				_customColorListBox.SelectedIndex  = -1;
			}
		}
		public static readonly DependencyProperty SelectedOriginalColorProperty =
			DependencyProperty.Register(nameof(SelectedOriginalColor), typeof(Color), typeof(BBColorPickerPopup), new PropertyMetadata(Colors.Black));
		public Color SelectedOriginalColor
		{
			get { return (Color) GetValue(SelectedOriginalColorProperty); }
			set { SetValue(SelectedOriginalColorProperty, value); }
		}

		/// <summary>
		/// Static, so the suppression set by one picker's SelectedColor setter applies to every
		/// instance while it is false.
		/// </summary>
		private static bool changeColorFromBrightness = true;

		public static readonly DependencyProperty SelectedBrightnessProperty =
			DependencyProperty.Register(nameof(SelectedBrightness), typeof(double), typeof(BBColorPickerPopup), new PropertyMetadata(120d, SelectedBrightnessChanged));
		public double SelectedBrightness
		{
			get { return (double) GetValue(SelectedBrightnessProperty); }
			set { SetValue(SelectedBrightnessProperty, value); }
		}
		/// <summary>
		/// When not suppressed, rebuilds SelectedColor from the hue base with the new luminosity.
		/// ChangeOriginalColor is switched off around that assignment so the base isn't replaced by
		/// the brightened color. It does nothing while SelectedColor is null.
		/// </summary>
		private static void SelectedBrightnessChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var picker = sender as BBColorPickerPopup;
			if (!picker.SelectedColor.HasValue)
			{
				return;
			}
			if (changeColorFromBrightness)
			{
				picker.ChangeOriginalColor = false;
				var newColor = picker.SelectedOriginalColor;
				var hslColor = new HSLColor(System.Drawing.Color.FromArgb(newColor.A, newColor.R, newColor.G, newColor.B));
				hslColor.Luminosity   = picker.SelectedBrightness;

				
				picker.SelectedColor  = hslColor.ToMediaColor();
				picker.ChangeOriginalColor = true;
			}
		}

		public static readonly DependencyProperty DefaultColorsProperty =
			DependencyProperty.Register(nameof(DefaultColors), typeof(ObservableCollection<Color>), typeof(BBColorPickerPopup));
		public ObservableCollection<Color> DefaultColors
		{
			get { return (ObservableCollection<Color>) GetValue(DefaultColorsProperty); }
		}

		public static readonly DependencyProperty CustomColorsProperty =
			DependencyProperty.Register(nameof(CustomColors), typeof(ObservableCollection<Color>), typeof(BBColorPickerPopup), new PropertyMetadata(_customColors));
		public ObservableCollection<Color> CustomColors
		{
			get { return (ObservableCollection<Color>) GetValue(CustomColorsProperty); }
			set { SetValue(CustomColorsProperty, value); }
		}

		public static readonly DependencyProperty AllowTransparentProperty =
			DependencyProperty.Register(nameof(AllowTransparent), typeof(bool), typeof(BBColorPickerPopup), new FrameworkPropertyMetadata(false, AllowTransarentChanged));
		public bool AllowTransparent
		{
			get { return (bool) GetValue(AllowTransparentProperty); }
			set { SetValue(AllowTransparentProperty, value); }
		}

		/// <summary>
		/// Appends Transparent to this picker's default palette when allowed and removes it when
		/// not. The Contains checks keep it present at most once.
		/// </summary>
		private static void AllowTransarentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is BBColorPickerPopup picker)
			{
				if ((bool) e.NewValue && !picker._defaultColors.Contains(Colors.Transparent))
				{
					picker._defaultColors.Add(Colors.Transparent);
				}
				else if (!(bool) e.NewValue && picker._defaultColors.Contains(Colors.Transparent))
				{
					picker._defaultColors.Remove(Colors.Transparent);
				}
			}
		}

		public static readonly DependencyProperty ShowEyeDropperProperty =
			DependencyProperty.Register(nameof(ShowEyeDropper), typeof(bool), typeof(BBColorPickerPopup), new PropertyMetadata(false, ShowEyeDropperChanged));
		public bool ShowEyeDropper
		{
			get { return (bool) GetValue(ShowEyeDropperProperty); }
			set { SetValue(ShowEyeDropperProperty, value); }
		}

		public static void ShowEyeDropperChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is BBColorPickerPopup picker && picker._eyeDropperButton != null)
			{
				picker._eyeDropperButton.IsEnabled = (bool) e.NewValue;
			}
		}
		public static readonly DependencyProperty ShowAdvancedProperty =
			DependencyProperty.Register(nameof(ShowAdvanced), typeof(bool), typeof(BBColorPickerPopup), new PropertyMetadata(false, ShowAdvancedChanged));
		public bool ShowAdvanced
		{
			get { return (bool) GetValue(ShowAdvancedProperty); }
			set { SetValue(ShowAdvancedProperty, value); }
		}
		public event Action ShowAdvancedChangedEvent;

		/// <summary>
		/// Shows or collapses the advanced area and raises ShowAdvancedChangedEvent; the popup
		/// height is changed only by ApplyDesiredHeight.
		/// </summary>
		public static void ShowAdvancedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (sender is BBColorPickerPopup picker)
			{
				if (picker._advancedArea != null)
				{
					picker._advancedArea.Visibility = (bool) e.NewValue ? Visibility.Visible : Visibility.Collapsed;
				}
				picker.ShowAdvancedChangedEvent?.Invoke();
			}
		}
		#endregion Color
		
		/// <summary>
		/// Renders the whole canvas at 96 DPI to a Pbgra32 bitmap, PNG-encodes it into memory,
		/// loads it as a System.Drawing bitmap and reads the pixel at the truncated point. Alpha is
		/// dropped, and this runs for every sample taken during a drag.
		/// </summary>
		private Color GetPixelColor(System.Windows.Point point)
		{
			var renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)_colorSpectrum.ActualWidth, (int)_colorSpectrum.ActualHeight, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
			renderTargetBitmap.Render(_colorSpectrum);

			var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
			encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(renderTargetBitmap));

			using (var memoryStream = new MemoryStream())
			{
				encoder.Save(memoryStream);
				memoryStream.Seek(0, SeekOrigin.Begin);

				using Bitmap bitmap = new Bitmap(memoryStream);
				var    pixel  = bitmap.GetPixel((int)point.X, (int)point.Y);
				return Color.FromRgb(pixel.R, pixel.G, pixel.B);
			}
		}

		public static readonly DependencyProperty BeginEditCommandProperty =
			DependencyProperty.Register(nameof(BeginEditCommand), typeof(ICommand), typeof(BBColorPickerPopup));
		public ICommand BeginEditCommand
		{
			get { return (ICommand) GetValue(BeginEditCommandProperty); }
			set { SetValue(BeginEditCommandProperty, value); }
		}

		public static readonly DependencyProperty EndEditCommandProperty =
			DependencyProperty.Register(nameof(EndEditCommand), typeof(ICommand), typeof(BBColorPickerPopup));
		public ICommand EndEditCommand
		{
			get { return (ICommand) GetValue(EndEditCommandProperty); }
			set { SetValue(EndEditCommandProperty, value); }
		}

		/// <summary>
		/// Signature of the eyedropper provider: it returns true and fills pColor when a color was
		/// obtained.
		/// </summary>
		public delegate bool GetColorHandler(out System.Drawing.Color pColor);
	}
}
