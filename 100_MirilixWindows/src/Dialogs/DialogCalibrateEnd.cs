/*
 * Asks for the real distance of a measured calibration line. The ShowDialog overload taking the
 * manager, source and measured length must be used, because the Load handler reads the stored
 * manager and source to fill the input's unit list, selected unit and value. The label shows the
 * length as the source formats it, while BaseScale returns it multiplied by the conversion of the
 * source's base unit. OK keeps the dialog open while the input is invalid, and the static helper
 * turns the accepted text into rounded strings.
 */
using Mirilix.Framework.Dialogs;
using DradeZa.Measurement;
using Mirilix.Utilities;
using Mirilix.Windows.Controls.MeasureInput;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Types.Core.Measurements;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs
{
	public class DialogCalibrateEnd : Dialog
	{
		private MeasureUnitManager measureUnitManager;

		private IMeasureSource measureSource;

		/// <summary>
		/// E.g. a measured 144 with a conversion of 0.5 is kept as 72.
		/// </summary>
		private float baseScale;

		private IContainer components;

		private Label labelBaseScale;

		private Label labelInstructions;

		private MeasureInput inputDistance;

		public float BaseScale
		{
			get
			{
				return baseScale;
			}
		}

		public string TargetScale
		{
			get
			{
				return inputDistance.FormattedTextValue;
			}
		}

		public DialogCalibrateEnd()
		{
			InitializeComponent();
		}

		public DialogResult ShowDialog(IWin32Window owner, MeasureUnitManager pMeasureUnitManager, IMeasureSource pMeasureSource, float pBaseScale)
		{
			measureUnitManager = pMeasureUnitManager;
			baseScale = pBaseScale;
			measureSource = pMeasureSource;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("(");
			stringBuilder.Append(Resources.StrMeasured);
			// Formats the unconverted length; the conversion is applied to the field only
			// afterwards.
			stringBuilder.AppendFormat(measureSource.FormatBaseLengthForCalibration(pBaseScale));
			stringBuilder.AppendFormat(")");
			baseScale *= measureSource.ScaleBaseUnit.FirstMeasureUnit.Conversion;
			labelBaseScale.Text = stringBuilder.ToString();
			return base.ShowDialog(owner);
		}

		private void DialogCalibrateEnd_Load(object sender, EventArgs e)
		{
			// Any exception skips the remaining steps and is swallowed, so the dialog still opens.
			try
			{
				inputDistance.Units = measureUnitManager.MeasureUnitsTarget;
				inputDistance.SelectedUnit = measureSource.ScaleTargetUnit;
				float targetValue = default(float);
				// If the stored target value does not parse, the input's value is not set here.
				if (Measure.TryParseNumber(measureSource.ScaleTargetValue, out targetValue, true))
				{
					inputDistance.NumericValue = targetValue;
				}
				if (LocalizationUtil.IsInternational)
				{
					Padding padding = buttonOK.Padding;
					int buttonGap = padding.Right + buttonCancel.Padding.Left;
					// E.g. Cancel at left 300, OK 80 wide and a gap of 6: if OK's right edge
					// passes 294, OK moves to left 214.
					if (buttonCancel.Visible && buttonOK.Visible && buttonOK.Right + buttonGap > buttonCancel.Left)
					{
						buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonGap);
					}
				}
			}
			catch
			{
			}
		}

		private void DialogCalibrateEnd_Shown(object sender, EventArgs e)
		{
			inputDistance.SetFocus();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (!inputDistance.IsValid())
			{
				// None cancels the close so the user can correct the distance.
				base.DialogResult = DialogResult.None;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(DialogCalibrateEnd));
			labelBaseScale = new Label();
			labelInstructions = new Label();
			inputDistance = new MeasureInput();
			SuspendLayout();
			componentResourceManager.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Click += new EventHandler(buttonOK_Click);
			componentResourceManager.ApplyResources(buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(labelBaseScale, "labelBaseScale");
			labelBaseScale.Name = "labelBaseScale";
			componentResourceManager.ApplyResources(labelInstructions, "labelInstructions");
			labelInstructions.Name = "labelInstructions";
			inputDistance.AllowZero = false;
			inputDistance.DecimalPrecision = 10000;
			componentResourceManager.ApplyResources(inputDistance, "inputDistance");
			inputDistance.Name = "inputDistance";
			inputDistance.NumericValue = 0f;
			inputDistance.ReadOnly = false;
			inputDistance.RestoreIfInvalid = false;
			inputDistance.TextValue = "0";
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(inputDistance);
			base.Controls.Add(labelInstructions);
			base.Controls.Add(labelBaseScale);
			base.Name = "DialogCalibrateEnd";
			base.Load += new EventHandler(DialogCalibrateEnd_Load);
			base.Shown += new EventHandler(DialogCalibrateEnd_Shown);
			base.Controls.SetChildIndex(buttonOK, 0);
			base.Controls.SetChildIndex(labelBaseScale, 0);
			base.Controls.SetChildIndex(buttonCancel, 0);
			base.Controls.SetChildIndex(labelInstructions, 0);
			base.Controls.SetChildIndex(inputDistance, 0);
			ResumeLayout(false);
		}

		/// <summary>
		/// Asks what real distance a line drawn with the Calibrate tool stands for, the line's
		/// length in PDF points given, and gives the calibrated scale as a measure source's inputs
		/// take it: the base value in the source's base unit and the target value and unit typed,
		/// both values rounded to six decimals. False when the dialog is cancelled or the typed
		/// distance does not parse.
		/// </summary>
		public static bool TryGetCalibratedScale(IWin32Window pOwner, MeasureUnitManager pMeasureUnitManager, IMeasureSource pMeasureSource, float pDistanceInPoints, out string pBaseValue, out string pTargetValue, out MeasureUnit pTargetUnit)
		{
			pBaseValue = null;
			pTargetValue = null;
			pTargetUnit = null;
			using (DialogCalibrateEnd dialogCalibrateEnd = new DialogCalibrateEnd())
			{
				float targetValue;
				// The text is parsed only after OK; pTargetUnit is whatever the parser leaves on
				// failure.
				if (dialogCalibrateEnd.ShowDialog(pOwner, pMeasureUnitManager, pMeasureSource, pDistanceInPoints) != DialogResult.OK
					|| !DradeZa.Measurement.MeasureParser.TryParseMeasureText(pMeasureUnitManager.MeasureUnitsTarget, dialogCalibrateEnd.TargetScale, out targetValue, out pTargetUnit))
				{
					return false;
				}

				// ToString uses the current culture, e.g. 72.1234567 becomes 72.123457 with the
				// locale's decimal separator.
				pBaseValue = Math.Round((double)dialogCalibrateEnd.BaseScale, 6).ToString();
				pTargetValue = Math.Round((double)targetValue, 6).ToString();
				return true;
			}
		}
	}
}
