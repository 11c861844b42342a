using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Windows.Controls.MeasureInput;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Windows.Properties;
using Mirilix.Framework.Dialogs;
using DradeZa;
using Mirilix.Framework;
using DradeZa.Measurement;
using Mirilix.Types.Core.Measurements;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.Dialogs.ToolSet
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogGetMeasure : Dialog, IMeasureSource, ICheckScale
	{
		private readonly DockTabMeasure2 _mDockTabMeasure;

		private readonly System.Threading.ManualResetEvent _handle;

		private string _mCurrentBasePlaceholder = string.Empty;
		private string _mCurrentScalePlaceholder = string.Empty;

		private IContainer _mComponents;
		private MeasureInput _mBaseInput;
		private MeasureInput _mTargetInput;
		private Panel _mPanelScaleTarget;
		private Panel _mPanelScaleBase;
		private Label _mLabelScaleEquals;
		private GroupBox _mGroupBox;
		private Button _mButtonCalibrate;

		public Measure Measure { get; private set; }

		public DialogGetMeasure(string pTitleText, Measure pDefaultMeasure = null)
		{
			InitializeComponent();

			Text = pTitleText;
			_handle = new System.Threading.ManualResetEvent(false);

			// Without the measurements tab the dialog still opens, but units are never filled and
			// OK builds no Measure.
			var dockTab = Redline.Core.DockTabs["Measurements"] as DockTabMeasure2;
			if (dockTab == null)
			{
				return;
			}

			_mDockTabMeasure = dockTab;

			_mBaseInput.Units = dockTab.MeasureUnitManager.MeasureUnitsBase;
			_mTargetInput.Units = dockTab.MeasureUnitManager.MeasureUnitsTarget;

			RestoreSelectedScale(pDefaultMeasure);
		}

		/// <summary>
		/// Show the dialog and allow the ability for the user to calibrate the ruler tool and enter the dialog again with the calibrated value.
		/// The dialog is put in a retry loop until completely closed.
		/// </summary>
		/// <param name="pOwner">the owner</param>
		/// <returns>dialogResult</returns>
		public DialogResult ShowDialogWithRetry(IWin32Window pOwner)
		{
			Handler showModalHandler = null;
			var retry = DialogResult.None;
			do
			{
				if (retry == DialogResult.Retry)
				{
					PromptUserForCalibration();
					// Blocks until OnCalibration or OnCancelCalibration sets the handle; the
					// reset arms it for the next retry.
					_handle.WaitOne();
					_handle.Reset();
				}

				var invoker = Redline.Core.GetInvoker();
				if (showModalHandler == null)
				{
					// Created once and reused; the lambda writes the modal result back into retry,
					// which decides whether the loop runs again.
					showModalHandler = () => retry = ShowDialog(pOwner);
				}

				// Runs the modal dialog through the invoker so it always shows on the thread that
				// owns the UI.
				invoker.Invoke(showModalHandler);
			} while (retry == DialogResult.Retry);

			return retry;
		}

		private void RestoreSelectedScale(Measure pMeasure)
		{
			if (_mDockTabMeasure == null)
				return;

			// Calibration picks points on a page, so it is offered only while a page is active.
			_mButtonCalibrate.Enabled = Redline.Core.ActivePage != null;

			bool preservedMeasure = false;
			if (pMeasure != null)
			{
				try
				{
					MeasureUnit baseUnit, targetUnit;
					string baseValue, targetValue;
					MeasureUnit tmpBaseMeasureUnit;
					MeasureUnit tmpTargetMeasureUnit;
					string tmpBaseValue, tmpTargetValue;
					APrecision tmpPrecision;
					MeasureUnit tmpFirstExtraUnit, tmpSecondExtraUnit;

					// Only base and target units and values are used; the other out values are
					// required by ParseMeasure and then dropped.
					_mDockTabMeasure.MeasureUnitManager.ParseMeasure(pMeasure, out baseUnit,
					                                                 out targetUnit,
					                                                 out baseValue, out targetValue,
					                                                 out tmpBaseMeasureUnit, out tmpTargetMeasureUnit,
					                                                 out tmpBaseValue, out tmpTargetValue, out tmpPrecision,
					                                                 out tmpFirstExtraUnit, out tmpSecondExtraUnit);
					// Set only after a parse that did not throw; a parse failure falls through to
					// the regional defaults below.
					preservedMeasure = true;

					_mBaseInput.SelectedUnit = baseUnit;
					_mBaseInput.TextValue = baseValue;

					_mTargetInput.SelectedUnit = targetUnit;
					_mTargetInput.TextValue = targetValue;
				}
				catch (Exception)
				{

				}
			}

			// Defaults by region: metric gives 2 base units to 1 target unit, other regions give
			// 1/4 to 1.
			if (!preservedMeasure)
			{
				if (System.Globalization.RegionInfo.CurrentRegion.IsMetric)
				{
					_mBaseInput.SelectedUnit = _mDockTabMeasure.MeasureUnitManager.DefaultMetricBase;
					_mTargetInput.SelectedUnit = _mDockTabMeasure.MeasureUnitManager.DefaultMetricTarget;

					_mBaseInput.TextValue = "2";
					_mTargetInput.TextValue = "1";
				}
				else
				{
					_mBaseInput.SelectedUnit = _mDockTabMeasure.MeasureUnitManager.DefaultBase;
					_mTargetInput.SelectedUnit = _mDockTabMeasure.MeasureUnitManager.DefaultTarget;

					_mBaseInput.TextValue = "1/4";
					_mTargetInput.TextValue = "1";
				}
			}
		}

		/// <summary>
		/// Called when the OK is clicked.
		/// </summary>
		/// <param name="pSender">
		/// The sender of the event.
		/// </param>
		/// <param name="pEventArgs">
		/// The arguments.
		/// </param>
		private void OnOKClicked(object pSender, EventArgs pEventArgs)
		{
			if (_mDockTabMeasure == null)
				return;

			// if any input is invalid cancel the close process. can't just use IsValidated because entering
			// something that the text is parsable gives it focus and it will run the int validation
			if (!_mBaseInput.IsValid() || !_mTargetInput.IsValid())
			{
				// None cancels the close that the OK button would otherwise cause, so the user can
				// correct the input.
				DialogResult = DialogResult.None;
				buttonOK.Focus();
				return;
			}

			var def = new MeasureDefinition(_mBaseInput.SelectedUnit,
																			_mTargetInput.SelectedUnit,
																			_mBaseInput.TextValue,
																			_mTargetInput.TextValue,
																			new PrecisionDecimal(1));
			Measure = new Measure(Redline.Core.TempDocument);
			_mDockTabMeasure.MeasureUnitManager.PopulateMeasure(Measure, def, null, null, null);
		}

		/// <summary>
		/// Called when the calibrate button is clicked.
		/// </summary>
		/// <param name="pSender">
		/// The sender of the event.
		/// </param>
		/// <param name="pEventArgs">
		/// The arguments.
		/// </param>
		private void OnCalibrateClicked(object pSender, EventArgs pEventArgs)
		{
			// Closing with Retry, rather than OK or Cancel, makes ShowDialogWithRetry run
			// calibration and then reopen this dialog.
			DialogResult = DialogResult.Retry;
		}

		/// <summary>
		/// Query the user if they want to create the calibration.
		/// </summary>
		private void PromptUserForCalibration()
		{
			Redline.Core.GetInvoker().Invoke((Handler)ShowCalibrateDialogHelper);
		}

		/// <summary>
		/// Called when the calibration is cancelled.
		/// </summary>
		private void OnCancelCalibration()
		{
			CleanupCalibration();
			_handle.Set();
		}

		/// <summary>
		/// Called when calibration is finished.
		/// </summary>
		/// <param name="pTargetUnit">
		/// The target unit.
		/// </param>
		/// <param name="pBase">
		/// The base value.
		/// </param>
		/// <param name="pTarget">
		/// The target value.
		/// </param>
		private void OnCalibration(
			string pBase,
			string pTarget,
			MeasureUnit pTargetUnit)
		{
			CleanupCalibration();

			// Calibration returns only a target unit; the base unit the user picked stays as it
			// was.
			_mTargetInput.SelectedUnit = pTargetUnit;
			_mBaseInput.TextValue = pBase;
			_mTargetInput.TextValue = pTarget;
			
			_handle.Set();
		}

		#region IMeasureSource Members

		MeasureUnit IMeasureSource.ScaleBaseUnit
		{
			get { return _mBaseInput.SelectedUnit; }
		}

		MeasureUnit IMeasureSource.ScaleTargetUnit
		{
			get { return _mTargetInput.SelectedUnit; }
		}

		string IMeasureSource.ScaleTargetValue
		{
			get { return _mTargetInput.TextValue; }
		}

		string IMeasureSource.FormatBaseLengthForCalibration(float pLength)
		{
			return _mDockTabMeasure.MeasureUnitManager.FormatBaseLength(_mBaseInput.SelectedUnit, _mDockTabMeasure.Precision, pLength);
		}

		#endregion

		#region ICheckScale Members

		/// <summary>
		/// The Calibrate tool's outcome, reported by the calibration helper that
		/// ShowCalibrateDialogHelper hands this dialog to. A drawn line asks for the real distance it
		/// stands for (over the main window, this dialog being closed while calibrating) and takes the
		/// scale into the inputs; Escape, a cancelled tool or a cancelled dialog cancels.
		/// </summary>
		void ICheckScale.CompletedCalibration(bool success, Scale pScale, ICalibrateViewModel pCalibrateViewModel, bool shouldForceCancel)
		{
			string baseValue;
			string targetValue;
			MeasureUnit targetUnit;
			// The helper's view model holds the drawn line's length in PDF points.
			if (success && !shouldForceCancel && pCalibrateViewModel is Mirilix.Revu.ViewModel.Core.Measurements.CalibrateViewModel calibrateViewModel
				&& DialogCalibrateEnd.TryGetCalibratedScale(Redline.Core.ParentWindow, _mDockTabMeasure.MeasureUnitManager, this, calibrateViewModel.BaseDistanceInPoints, out baseValue, out targetValue, out targetUnit))
			{
				OnCalibration(baseValue, targetValue, targetUnit);
			}
			else
			{
				OnCancelCalibration();
			}
		}

		/// <summary>
		/// The dialog has one scale, calibrated as the X scale.
		/// </summary>
		bool ICheckScale.UpdateYScale
		{
			get { return false; }
			set { }
		}

		#endregion

		/// <summary>
		/// Ends the Calibrate tool if it is still on top and clears the drawn line.
		/// </summary>
		private void CleanupCalibration()
		{
			// Pops the interaction only if Calibrate is still on top, so another tool's
			// interaction is left alone.
			if (Redline.Core.InputManager.CurrentInteraction is Calibrate)
			{
				Redline.Core.InputManager.PopInteraction();
			}
			Redline.Core.ActiveDocumentCanvas.Invalidate();
		}

		/// <summary>
		/// Displays a dialog for showing a generic calibration screen.
		/// </summary>
		private void ShowCalibrateDialogHelper()
		{
			// The helper shows the start message (its do-not-show-again choice kept under
			// "CalibrationStart"), makes the Calibrate tool current and reports the drawn line, or a
			// cancel, once to CompletedCalibration, which releases the handle either way.
			CalibrationHelper calibrationHelper = new CalibrationHelper(Redline.Core.InputManager);
			calibrationHelper.CheckScale = this;
			calibrationHelper.Calibrate();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="pDisposing">
		/// True if disposing; otherwise false to release only unmanaged resources when finalizing.
		/// </param>
		protected override void Dispose(bool pDisposing)
		{
			if (pDisposing && _mComponents != null)
                _mComponents.Dispose();
			if (pDisposing && _handle != null)
				_handle.Close();
			base.Dispose(pDisposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(DialogGetMeasure));
			_mPanelScaleTarget = new Panel();
			_mTargetInput = new MeasureInput();
			_mPanelScaleBase = new Panel();
			_mBaseInput = new MeasureInput();
			_mLabelScaleEquals = new Label();
			_mGroupBox = new GroupBox();
			_mButtonCalibrate = new Button();
			_mPanelScaleTarget.SuspendLayout();
			_mPanelScaleBase.SuspendLayout();
			_mGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.Click += OnOKClicked;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(buttonCancel, "buttonCancel");
			// 
			// _mPanelScaleTarget
			// 
			_mPanelScaleTarget.Controls.Add(this._mTargetInput);
			resources.ApplyResources(_mPanelScaleTarget, "panelScaleTarget");
			_mPanelScaleTarget.Name = "panelScaleTarget";
			// 
			// textBoxTargetInput
			// 
			_mTargetInput.AllowZero = false;
			_mTargetInput.DecimalPrecision = 10000;
			resources.ApplyResources(_mTargetInput, "targetInput");
			_mTargetInput.Name = "targetInput";
			_mTargetInput.NumericValue = 0F;
			_mTargetInput.ReadOnly = false;
			_mTargetInput.RestoreIfInvalid = false;
			_mTargetInput.TextValue = "0";
			// 
			// panelScaleBase
			// 
			_mPanelScaleBase.Controls.Add(this._mBaseInput);
			resources.ApplyResources(_mPanelScaleBase, "panelScaleBase");
			_mPanelScaleBase.Name = "panelScaleBase";
			// 
			// textBoxBaseInput
			// 
			_mBaseInput.AllowZero = false;
			_mBaseInput.DecimalPrecision = 10000;
			resources.ApplyResources(_mBaseInput, "baseInput");
			_mBaseInput.Name = "baseInput";
			_mBaseInput.NumericValue = 0F;
			_mBaseInput.ReadOnly = false;
			_mBaseInput.RestoreIfInvalid = false;
			_mBaseInput.TextValue = "0";
			// 
			// labelScaleEquals
			// 
			resources.ApplyResources(_mLabelScaleEquals, "labelScaleEquals");
			_mLabelScaleEquals.Name = "labelScaleEquals";
			// 
			// groupBoxGetMeasure
			// 
			resources.ApplyResources(this._mGroupBox, "groupBoxGetMeasure");
			this._mGroupBox.Controls.Add(this._mButtonCalibrate);
			this._mGroupBox.Controls.Add(this._mPanelScaleBase);
			this._mGroupBox.Controls.Add(this._mPanelScaleTarget);
			this._mGroupBox.Controls.Add(this._mLabelScaleEquals);
			this._mGroupBox.Name = "groupBoxGetMeasure";
			this._mGroupBox.TabStop = false;
			// 
			// buttonCalibrate
			// 
			resources.ApplyResources(this._mButtonCalibrate, "buttonCalibrate");
			this._mButtonCalibrate.Name = "buttonCalibrate";
			this._mButtonCalibrate.UseVisualStyleBackColor = true;
			this._mButtonCalibrate.Click += OnCalibrateClicked;
			// 
			// DialogGetMeasure
			// 
			resources.ApplyResources(this, "$this");
			Controls.Add(this._mGroupBox);
			Name = "DialogGetMeasure";
			Controls.SetChildIndex(buttonOK, 0);
			Controls.SetChildIndex(buttonCancel, 0);
			Controls.SetChildIndex(this._mGroupBox, 0);
			_mPanelScaleTarget.ResumeLayout(false);
			_mPanelScaleBase.ResumeLayout(false);
			this._mGroupBox.ResumeLayout(false);
			this._mGroupBox.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
