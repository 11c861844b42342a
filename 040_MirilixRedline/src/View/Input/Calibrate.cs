/*
 * Turns a drawn line into a scale calibration for the measurement dock tab instead of an
 * annotation. The inherited line tool calls CreateLine when a line is finished, and the line's
 * length in PDF units is shown in a dialog. A target value accepted there is parsed and passed to
 * the tab's UpdateScale. Reset cancels the tab's calibration unless a scale was applied since the
 * last Init or Reset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Annotations;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Dialogs;
using DradeZa.Util;
using Mirilix.Redline.DockTabs.Measurement;
using System.Drawing.Drawing2D;
using Mirilix.Redline.Settings;

namespace Mirilix.Redline.View.Input
{
	internal class Calibrate : Add.AddLine
	{
		private DockTabMeasure2 m_oDockTabMeasure = null;
		/// <summary>
		/// Set to true once a scale has been applied; Reset reads it to decide whether to cancel,
		/// then clears it.
		/// </summary>
		private bool m_oCalibrationSet;

		public Calibrate(Redline pRedline) : base( pRedline, AnnotationLine.LineTypeEnum.NoCaps )
		{
            m_oCalibrationSet = false;
		}

		public override void Init()
		{
			base.Init();
			m_oCalibrationSet = false;
		}

		public override void Reset()
		{
			base.Reset();
			if (!m_oCalibrationSet)
            {
                DockTabMeasure.CancelCalibration();
			}
			m_oCalibrationSet = false;
		}

        protected override Color LineColor
        {
            get
            {
                return Color.Blue;
            }
        }

        protected override DashStyle DashStyle
        {
            get
            {
                return DashStyle.Dash;
            }
        }

		protected override void CreateLine( PointF pStartPoint, PointF pEndPoint )
		{
			var l_oDocView = ActiveDocumentView;
			// Both ends are converted to PDF coordinates before measuring, so the length is in
			// document units rather than screen pixels.
			float l_nPDFDistance = GraphicUtil.LineLength( l_oDocView.ScreenToPDF( pStartPoint ), l_oDocView.ScreenToPDF( pEndPoint ) );
			try
			{
				var l_oCalibrate = new DialogCalibrateEnd();
				var l_eDiagRes = l_oCalibrate.ShowDialog( m_oRedline, DockTabMeasure, l_nPDFDistance );
				if ( l_eDiagRes == DialogResult.OK )
				{
					float l_nValue;
					MeasureUnit l_oMeasureUnit;
					// If the text does not parse, nothing is updated and the flag stays false, so
					// a later Reset cancels the calibration.
					if ( DockTabMeasure.MeasureUnitManager.TryParseMeasureText( l_oCalibrate.TargetScale, out l_nValue, out l_oMeasureUnit ) )
					{
						// Both values are rounded to six decimals and passed on as strings in the
						// current culture's number format.
						var l_sBaseScale = Math.Round( (double)l_oCalibrate.BaseScale, 6 ).ToString();
						var l_sTargetScale = Math.Round( (double)l_nValue, 6 ).ToString();
                        DockTabMeasure.UpdateScale(l_sBaseScale, l_sTargetScale, l_oMeasureUnit);
	
						m_oCalibrationSet = true;
					}
				}
				else
				{
					l_oDocView.Invalidate();
				}
			}
			finally
            {// prevents click passthrough when OK button clicked
                m_oRedline.MouseInputGuard.SuppressPendingClick();
			}
		}

		protected override bool SHIFTDown
		{
			get
			{
				// XOR inverts the Shift state while the tab's SnapOrthogonal is on, so Shift then
				// acts the other way round.
				return base.SHIFTDown ^ DockTabMeasure.SnapOrthogonal;
			}
		}

		private DockTabMeasure2 DockTabMeasure
		{
			get
			{
				if( m_oDockTabMeasure == null )
				{
					// The tab is looked up once and cached; a null result is looked up again on
					// the next access.
					m_oDockTabMeasure = ( DockTabMeasure2 )m_oRedline.DockContainer.FindDockTab( typeof( DockTabMeasure2 ) );
				}
				return m_oDockTabMeasure;
			}
		}
      
    }
}
