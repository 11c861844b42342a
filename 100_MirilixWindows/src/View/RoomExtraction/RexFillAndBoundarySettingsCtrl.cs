using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.View.RoomExtraction
{
	/// <summary>
	/// The settings panel of the room-extraction hover bar: colour and size of the fill (floor)
	/// and boundary (wall) tools, and the fill speed. Each change is written to the settings shown
	/// and raises SettingsChanged, so the manager takes it at once. Sizes are shown as percent of
	/// the tool's base size and the speed as percent, the ranges the measure preferences use.
	/// </summary>
	public class RexFillAndBoundarySettingsCtrl : UserControl
	{
		private const int SIZE_MIN = 1;
		private const int SIZE_MAX = 200;
		private const int SPEED_MAX = 100;
		private const int SPEED_STEP = 10;

		private readonly TableLayoutPanel _layout;
		private readonly BBColorPickerButton _fillColor;
		private readonly NumericUpDown _fillSize;
		private readonly BBColorPickerButton _boundaryColor;
		private readonly NumericUpDown _boundarySize;
		private readonly TrackBar _fillSpeed;

		private RexSettings _settings;
		private bool _loading;

		public event EventHandler SettingsChanged;

		public RexFillAndBoundarySettingsCtrl()
		{
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = BBTheme.Theme.UIBackgroundColor;

			_layout = new TableLayoutPanel();
			_layout.AutoSize = true;
			_layout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_layout.ColumnCount = 4;
			_layout.Dock = DockStyle.Fill;

			_fillColor = CreateColorButton(OnFillColorChanged);
			_fillSize = CreateSizeBox();
			_boundaryColor = CreateColorButton(OnBoundaryColorChanged);
			_boundarySize = CreateSizeBox();

			_fillSpeed = new TrackBar();
			_fillSpeed.Minimum = 0;
			_fillSpeed.Maximum = SPEED_MAX;
			_fillSpeed.TickFrequency = SPEED_STEP;
			_fillSpeed.LargeChange = SPEED_STEP;
			_fillSpeed.AutoSize = true;
			_fillSpeed.Dock = DockStyle.Fill;
			_fillSpeed.ValueChanged += OnValueChanged;

			AddRow(0, CoreLoc.Translated.StrFillColorColon, _fillColor, CoreLoc.Translated.StrFillSizeColon, _fillSize);
			AddRow(1, CoreLoc.Translated.StrBoundaryColorColon, _boundaryColor, CoreLoc.Translated.StrBoundarySizeColon, _boundarySize);
			_layout.Controls.Add(CreateLabel(CoreLoc.Translated.StrFillSpeedColon), 0, 2);
			_layout.Controls.Add(_fillSpeed, 1, 2);
			_layout.SetColumnSpan(_fillSpeed, 3);

			Controls.Add(_layout);
		}

		/// <summary>
		/// The settings the panel shows and edits.
		/// </summary>
		public RexSettings Settings
		{
			get { return _settings; }
			set
			{
				_settings = value;
				LoadSettings();
			}
		}

		private void LoadSettings()
		{
			if (_settings == null)
			{
				return;
			}

			// Loading the controls must not write back or raise SettingsChanged.
			_loading = true;
			try
			{
				_fillColor.BackColor = Color.FromArgb(255, _settings.FloorColor.ToGDIColor());
				_fillSize.Value = ClampSize((int)(_settings.FloorToolScale * 100));
				_boundaryColor.BackColor = Color.FromArgb(255, _settings.WallColor.ToGDIColor());
				_boundarySize.Value = ClampSize((int)(_settings.WallToolScale * 100));
				_fillSpeed.Value = Math.Max(0, Math.Min(SPEED_MAX, (int)(_settings.FillSpeed * SPEED_MAX + 0.5f)));
			}
			finally
			{
				_loading = false;
			}
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			if (_loading || _settings == null)
			{
				return;
			}

			_settings.FloorToolScale = (float)_fillSize.Value / 100f;
			_settings.WallToolScale = (float)_boundarySize.Value / 100f;
			_settings.FillSpeed = _fillSpeed.Value / (float)SPEED_MAX;

			SettingsChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnFillColorChanged(Color pColor)
		{
			if (_settings != null)
			{
				_settings.FloorColor = pColor.ToBBColor();
				SettingsChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void OnBoundaryColorChanged(Color pColor)
		{
			if (_settings != null)
			{
				_settings.WallColor = pColor.ToBBColor();
				SettingsChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void AddRow(int pRow, string pColorLabel, Button pColor, string pSizeLabel, NumericUpDown pSize)
		{
			_layout.Controls.Add(CreateLabel(pColorLabel), 0, pRow);
			_layout.Controls.Add(pColor, 1, pRow);
			_layout.Controls.Add(CreateLabel(pSizeLabel), 2, pRow);
			_layout.Controls.Add(pSize, 3, pRow);
		}

		private Label CreateLabel(string pText)
		{
			Label label = new Label();
			label.Text = pText;
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			label.ForeColor = BBTheme.Theme.PrimaryTextColor;
			return label;
		}

		private BBColorPickerButton CreateColorButton(ColorChangeDelegate pChanged)
		{
			BBColorPickerButton button = new BBColorPickerButton();
			button.Size = new Size(32, 20);
			button.SelectedColorChanged += pChanged;
			return button;
		}

		private NumericUpDown CreateSizeBox()
		{
			NumericUpDown box = new NumericUpDown();
			box.Minimum = SIZE_MIN;
			box.Maximum = SIZE_MAX;
			box.Width = 56;
			box.ValueChanged += OnValueChanged;
			return box;
		}

		private static int ClampSize(int pPercent)
		{
			return Math.Max(SIZE_MIN, Math.Min(SIZE_MAX, pPercent));
		}
	}
}
