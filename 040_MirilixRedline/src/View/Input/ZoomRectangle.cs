/*
 * Zoom tool built on rectangle selection. Dragging a rectangle zooms the active document view to
 * it. A click that moves less than 6 pixels zooms around the click point, by 1.33333337, or by
 * 0.75 with Ctrl held. Ctrl down and up swap the cursor between zoom-out and zoom-in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input.Select;

namespace Mirilix.Redline.View.Input
{
	public class ZoomRectangle : SelectRectangle
	{
		private Cursor m_oZoomIN;

		private Cursor m_oZoomOut;

		private Cursor m_oCursor;

		public override string Message
		{
			get
			{
				return Properties.Resources.View_ZoomRectangle_Status;
			}
		}

		public override Cursor Cursor => m_oCursor;

		public override bool AllowAnnotationSelection => false;

		public ZoomRectangle(Redline pRedline)
			: base(pRedline)
		{
			m_oZoomIN = DefaultInteraction.LoadCursor("ZoomIn.cur");
			m_oZoomOut = DefaultInteraction.LoadCursor("ZoomOut.cur");
			// Starts with the zoom-in cursor. m_oCursor follows whichever cursor Ctrl last set,
			// and the Cursor property reports it.
			m_oCursor = m_oZoomIN;
			base.OnSelectRectangle += instance_OnSelectRectangle;
		}

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			PointF screenRectangleMousePosition = base.ScreenRectangleMousePosition;
			// A move under 6 pixels on both axes counts as a click. For example, pressing at
			// (100,100) and releasing at (104,97) zooms by 1.33333337 around (104,97) and skips
			// the base rectangle handling.
			if (Math.Abs(screenRectangleMousePosition.X - (float)e.X) < 6f && Math.Abs(ScreenRectangleMousePosition.Y - (float)e.Y) < 6f)
			{
				m_bGettingRectangle = false;
				float zoom = (((Control.ModifierKeys & Keys.Control) != Keys.Control) ? 1.33333337f : 0.75f);
				base.ActiveDocumentView.ZoomToPoint(new PointF(e.X, e.Y), zoom);
			}
			else
			{
				base.MouseUpLeft(e, pAnnotation);
			}
		}

		internal override void OnCTRLDown()
		{
			_ = base.ActiveDocumentView;
			m_oRedline.SetCursor(m_oZoomOut);
			m_oCursor = m_oZoomOut;
		}

		internal override void OnCTRLUp()
		{
			_ = base.ActiveDocumentView;
			m_oRedline.SetCursor(m_oZoomIN);
			m_oCursor = m_oZoomIN;
		}

		/// <summary>
		/// Dragged rectangles arrive through the base class's OnSelectRectangle event, which the
		/// constructor subscribes to.
		/// </summary>
		private void instance_OnSelectRectangle(Rectangle pRect, bool pControlPressed)
		{
			base.ActiveDocumentView.ZoomToRectangle(pRect);
		}
	}
}
