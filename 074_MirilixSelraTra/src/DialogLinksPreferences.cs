using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Office;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// The live links' preferences: whether linked cells are shaded and in which colour, and whether new links show
	/// their units and quantities. OK writes them to the links preferences (ExcelUtil.Preferences), with the custom
	/// colours of the colour picker.
	/// </summary>
	internal class DialogLinksPreferences : Form
	{
		private const int DEFAULT_SHADING = 15198183;

		private readonly CheckBox checkBoxShading;
		private readonly Button buttonColor;
		private readonly CheckBox checkBoxUnits;
		private readonly CheckBox checkBoxQuantities;
		private readonly Button buttonOK;
		private readonly Button buttonCancel;
		private Color _shadingColor;
		private int[] _customColors;

		public DialogLinksPreferences()
		{
			Tuple<bool, int, bool, bool> preferences = ExcelUtil.Preferences ?? new Tuple<bool, int, bool, bool>(true, DEFAULT_SHADING, true, false);
			_shadingColor = ColorTranslator.FromOle(preferences.Item2);
			_customColors = ExcelUtil.CustomColors;

			Text = CoreLoc.Translated.StrPreferencesMenuOption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(260, 130);

			checkBoxShading = new CheckBox { Location = new Point(12, 12), Size = new Size(150, 20), Text = CoreLoc.Translated.StrColor, Checked = preferences.Item1 };
			buttonColor = new Button { Location = new Point(170, 10), Size = new Size(78, 23), BackColor = _shadingColor, FlatStyle = FlatStyle.Flat };
			checkBoxUnits = new CheckBox { Location = new Point(12, 40), Size = new Size(236, 20), Text = CoreLoc.Translated.StrUnits, Checked = preferences.Item3 };
			checkBoxQuantities = new CheckBox { Location = new Point(12, 66), Size = new Size(236, 20), Text = CoreLoc.Translated.StrQuantity, Checked = preferences.Item4 };
			buttonOK = new Button { Location = new Point(92, 97), Size = new Size(75, 23), Text = CoreLoc.Translated.StrOK1, DialogResult = DialogResult.OK };
			buttonCancel = new Button { Location = new Point(173, 97), Size = new Size(75, 23), Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };

			buttonColor.Enabled = checkBoxShading.Checked;
			checkBoxShading.CheckedChanged += (s, e) => buttonColor.Enabled = checkBoxShading.Checked;
			buttonColor.Click += buttonColor_Click;
			buttonOK.Click += buttonOK_Click;

			Controls.AddRange(new Control[] { checkBoxShading, buttonColor, checkBoxUnits, checkBoxQuantities, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		private void buttonColor_Click(object sender, EventArgs e)
		{
			using (var dialog = new ColorDialog { FullOpen = true, AnyColor = true, Color = _shadingColor })
			{
				if (_customColors != null)
				{
					dialog.CustomColors = _customColors;
				}
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					_shadingColor = dialog.Color;
					buttonColor.BackColor = _shadingColor;
				}
				_customColors = dialog.CustomColors;
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			ExcelUtil.Preferences = new Tuple<bool, int, bool, bool>(checkBoxShading.Checked, ColorTranslator.ToOle(_shadingColor),
				checkBoxUnits.Checked, checkBoxQuantities.Checked);
			if (_customColors != null)
			{
				ExcelUtil.CustomColors = _customColors;
			}
		}
	}
}
