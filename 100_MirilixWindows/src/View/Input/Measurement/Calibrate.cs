/*
 * Lets the user draw a calibration line and uses its length as the base distance for calibration.
 * Init re-arms a flag so that Reset reports a cancelled calibration to CalibrationHelper. Drawing
 * a line, or pressing Escape through InterceptEscape, clears that flag so Reset stays silent.
 * CreateLine measures the line in PDF units and stores the length on the view model. It then hands
 * off either to CalibrationHelper or, when no helper is assigned, to a modal dialog. While the
 * dialog is open, SHIFT-release handling is held back.
 */
using System;
using System.Windows.Forms;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.UI.Utilities;
using CoreUtilities = Mirilix.Core.Utilities;
using BBPDFGC = DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.View.Input.Add;

namespace Mirilix.Windows.View.Input.Measurement
{
	using PDF = DradeZa;
	//Disable missing XML comment warning for this file
	#pragma warning disable 1591

	internal class Calibrate : AddLine, ICalibrateInteraction
	{
		/// <summary>
		/// True while CreateLine has the calibration dialog open, so OnSHIFTUp does not run base
		/// SHIFT handling then.
		/// </summary>
		private bool m_bCalibrateDialogShowing;
		private bool _disablePageCalibration;
		private readonly IMeasurementCreationContextModel _measurementCreationContext;

		private CalibrateViewModel m_oCalibrationViewModel;
		public CalibrateViewModel CalibrationViewModel
		{
			get { return m_oCalibrationViewModel; }
			set { m_oCalibrationViewModel = value; }
		}

		public ICalibrateViewModel CalibrateVM
		{
			// The value must be a CalibrateViewModel or the cast throws.
			set { m_oCalibrationViewModel = (CalibrateViewModel)value; }
		}


		#region Constructors and Destructors

		public Calibrate(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey,
			IMeasurementCreationContextModel pCreationContextModel)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, PDF.Annotations.AnnotationLine.LineTypeEnum.None)
		{
			_measurementCreationContext = pCreationContextModel;
		}

		#endregion

		public ICalibrationHelper CalibrationHelper { get; set; }

		/// <summary>
		/// Re-armed by Init and cleared once the line is created or Escape is handled, so at most
		/// one completion call reaches the helper per run.
		/// </summary>
		private bool m_bShouldFireEventOnReset = true;

		#region AInteraction Members

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return true;
		}

		public override void Init()
		{
			base.Init();
			m_bShouldFireEventOnReset = true;
		}

		public override void Reset()
		{
			base.Reset();

			if (m_bShouldFireEventOnReset)
			{
				// CalibrationHelper may be unassigned when the dialog path is used.
				if (CalibrationHelper != null)
					CalibrationHelper.CompletedCalibration(false, true);
			}
		}

		#endregion AInteraction Members

		#region AddMeasurement Members


		protected override BBColor LineColor
		{
			get { return BBColor.Blue; }
		}


		protected override PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFDashStyle DashStyle
		{
			get { return PDF.PDFGraphics.Rendering.PDFGraphicsTypes.PDFDashStyle.Calibration; }
		}


		protected override void CreateLine(BBPointF pStartPoint, BBPointF pEndPoint)
		{
			DocumentCanvas dc = ActiveDocumentCanvas;
			// The endpoints are converted to PDF space before measuring, so the length does not
			// depend on the current zoom.
			float distanceInPoints = GraphicUtil.LineLength(dc.ScreenToPDF(pStartPoint), dc.ScreenToPDF(pEndPoint));

			try
			{
				m_bCalibrateDialogShowing = true;
				// Cleared before any hand-off so the Reset that follows a finished line does not
				// also report a cancellation.
				m_bShouldFireEventOnReset = false;

				m_oCalibrationViewModel.BaseDistanceInPoints = distanceInPoints;

				if (CalibrationHelper != null)
				{
					// With a helper assigned, the dialog is skipped entirely and the helper is
					// told the line is complete.
					CalibrationHelper.CompletedCalibration(true, false);
					m_bCalibrateDialogShowing = false;
					return;
				}

				if (m_oCalibrationViewModel.DialogService.ShowModal(m_oCalibrationViewModel, null) != CoreUtilities.GUI.BBDialogResult.OK)
				{
					// On Cancel or any other non-OK result the interaction leaves the stack, and
					// the canvas is redrawn to remove the line.
					this.InputManager.PopInteraction();
					dc.Invalidate();
				}
				m_bCalibrateDialogShowing = false;

			}
			finally
			{
				this.InputManager.ClearInputFlags();
			}
		}

		#endregion AddMeasurement Members

		protected override bool SHIFTDown
		{
			// XOR lets SHIFT invert the orthogonal-snap setting: with SnapOrthogonal on, holding
			// SHIFT turns snapping off, and with it off, holding SHIFT turns it on.
			get { return base.SHIFTDown ^ _measurementCreationContext.SnapOrthogonal; }
		}

		protected override void OnSHIFTUp()
		{

			if (!m_bCalibrateDialogShowing)
				base.OnSHIFTUp();
		}

		public bool DisablePageCalibration
		{
			get { return _disablePageCalibration; }
			set { _disablePageCalibration = value; }
		}

		public override Boolean InterceptEscape
		{
			get
			{
				// This getter has side effects: each read disarms the Reset notification and
				// reports a non-completed calibration to the helper, then claims the Escape key.
				m_bShouldFireEventOnReset = false;
				if (CalibrationHelper != null)
					CalibrationHelper.CompletedCalibration(false, false);
				return true;
			}
		}
	}
}
