/*
 * Drives a tablet-style zoom mode: a double-click fixes a zoom center and shows a 64 by 128
 * rounded control around it, and pressing inside that control and dragging vertically zooms the
 * active view around the fixed point. While the button is down, a 200 ms timer turns the vertical
 * distance moved since its previous step into a zoom factor. Releasing starts a 2 second timer
 * that returns to the default interaction mode, and a single press outside the control leaves the
 * mode at once and passes the click on.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.View.Input.Tablet
{
	/// <summary>
	/// Summary description for ZoomTablet
	/// </summary>
	public class ZoomTablet : DefaultInteraction
	{
		private Cursor m_oCursor;
		
		private Point m_oFixedPoint;
		private Point m_oLastMouseLocation;
		private Point m_oNewMouseLocation;
		/// <summary>
		/// Stays empty until the first double-click, so Paint draws nothing and every single click
		/// falls outside it, which ends the mode.
		/// </summary>
		private Rectangle m_oIconRect;
		
		private Timer m_oTimer;
		private Timer m_oTabletTimer;
		private readonly int m_iIconWidth = 64;
		private readonly int m_iIconHeight = 128;
		private readonly int m_iRadius = 8;

		public ZoomTablet( Redline pRedline )
			: base( pRedline )
		{
			m_oCursor = LoadCursor( "ZoomTablet.cur" );

			m_oFixedPoint = Point.Empty;
			m_oLastMouseLocation = Point.Empty;
			m_oNewMouseLocation = Point.Empty;

			m_oIconRect = Rectangle.Empty;

			m_oTimer = new Timer();
			// Idle timeout: enabled on mouse up and cleared on every mouse down, so the mode ends
			// 2 seconds after the last release.
			m_oTimer.Interval = 2000;
			m_oTimer.Tick += new EventHandler( OnTimerTick );
			m_oTimer.Enabled = false;

			m_oTabletTimer = new Timer();
			m_oTabletTimer.Interval = 200;
			m_oTabletTimer.Tick += new EventHandler( OnTabletTimerTick );
			m_oTabletTimer.Enabled = false;
		}

		private void OnTimerTick( object sender, EventArgs e )
		{
			DoStopTimerHandler();
		}

		private void DoStopTimerHandler()
		{
			m_oTimer.Enabled = false;
			m_oRedline.SetDefaultInteractionMode();
		}

		public override bool AllowAnnotationSelection
		{
			get { return false;	}
		}

		public override Cursor Cursor
		{
			get { return m_oCursor; }
		}

		public override void Init()
		{
		}
		
		public override void Reset()
		{
			m_oTimer.Enabled = false;
			m_oTabletTimer.Enabled = false;
			ActiveDocumentView.Invalidate();
			base.Reset();
		}

		private void Init( Point pPoint )
		{
			m_oFixedPoint = pPoint;
			m_oLastMouseLocation = pPoint;
			m_oNewMouseLocation = pPoint;

			// Centers the rectangle on the click, e.g. a click at (200, 300) gives a rectangle
			// whose corner is at (168, 236).
			m_oIconRect = new Rectangle( m_oFixedPoint.X - m_iIconWidth / 2, m_oFixedPoint.Y - m_iIconHeight / 2, m_iIconWidth, m_iIconHeight );

			ActiveDocumentView.Invalidate();
		}

		public override void MouseDownLeft( MouseEventArgs e, Annotation pAnnotation )
		{
			// clear the timer
			m_oTimer.Enabled = false;

			switch( e.Clicks )
			{
				case 1:
					// Restarting both points at the press keeps motion from before it out of the
					// next timer tick.
					if( m_oIconRect.Contains( e.Location ) )
					{
						m_oLastMouseLocation = e.Location;
						m_oNewMouseLocation = e.Location;
					}
					else
					{
						DoStopTimerHandler();
						m_oRedline.Interaction.MouseDownLeft( e, pAnnotation );
						return;
					}
					
					break;
				
				case 2:
					// Handle initial point
					Init( e.Location );

					break;
			}

			// Presses with other click counts, such as a triple-click, also reach here and start
			// the tablet timer with the points left as they were.
			m_oTabletTimer.Enabled = true;
		}

		public override void MouseMoveLeft( MouseEventArgs e, Annotation pAnnotation )
		{
			m_oNewMouseLocation = e.Location;
		}

		private void OnTabletTimerTick( object sender, EventArgs e )
		{
			int dy =  m_oLastMouseLocation.Y - m_oNewMouseLocation.Y;
			// Capping at 80 keeps 100 - absDY at 20 or more, so the division never reaches zero;
			// moves under 5 pixels return before the last location is updated, so slow motion
			// builds up across ticks.
			int absDY = Math.Abs( dy );

			// Cap it at 80
			if( absDY > 80 ) absDY = 80;

			// Dead limit of 5
			if( absDY < 5 ) return;

			// get the zoom increment
			float zoomIncrement = (float) Math.Floor( 100f / ( 100 - absDY ) );
			// Example: a 60 pixel upward move gives floor(100 / 40) = 2, doubling the zoom; any
			// move under 50 pixels gives an increment of 1.
			float currentZoom = m_oRedline.RedlineDocuments.ZoomLevel;
			float newZoom = 1f;

			if( dy > 0 )
			{
				// zoom in
				newZoom = currentZoom * zoomIncrement;
			}
			else
			{
				// zoom out
				newZoom = 1 / ( currentZoom * zoomIncrement );
			}

			ActiveDocumentView.ZoomToPoint( m_oFixedPoint, newZoom );

			// Moving the reference forward makes each tick respond only to motion since the last
			// zoom step.
			m_oLastMouseLocation = m_oNewMouseLocation;
		}

		public override void MouseUpLeft( MouseEventArgs e, Annotation pAnnotation )
		{
			m_oTabletTimer.Enabled = false;
			m_oTimer.Enabled = true;
		}

		public override void Paint( View.DocumentView pDocumentView, APDFGraphics pGraphics )
		{
			if( m_oIconRect != Rectangle.Empty )
			{
				Brush regionBrush = new SolidBrush( Color.FromArgb( 37, 0, 159, 197 ) );
				Pen regionPen = new Pen( ColorUtil.BB_DARKBLUE, 2 );
				regionPen.DashPattern = new float[] { 2, 1 };

				System.Drawing.Drawing2D.GraphicsPath rounded = new System.Drawing.Drawing2D.GraphicsPath();
				int x = m_oIconRect.X;
				int y = m_oIconRect.Y;
				int w = m_oIconRect.Width;
				int h = m_oIconRect.Height;
				
				rounded.AddLine( x + m_iRadius, y, x + w - m_iRadius * 2, y );
				rounded.AddArc( x + w - m_iRadius * 2, y, m_iRadius * 2, m_iRadius * 2, 270, 90 );
				rounded.AddLine( x + w, y + m_iRadius, x + w, y + h - m_iRadius * 2 );
				rounded.AddArc( x + w - m_iRadius * 2, y + h - m_iRadius * 2, m_iRadius * 2, m_iRadius * 2, 0, 90 );
				rounded.AddLine( x + w - m_iRadius * 2, y + h, x + m_iRadius, y + h );
				rounded.AddArc( x, y + h - m_iRadius * 2, m_iRadius * 2, m_iRadius * 2, 90, 90 );
				rounded.AddLine( x, y + h - m_iRadius * 2, x, y + m_iRadius );
				rounded.AddArc( x, y, m_iRadius * 2, m_iRadius * 2, 180, 90 );

				pGraphics.FillPath( regionBrush, rounded );
				pGraphics.DrawPath( regionPen, rounded );
				rounded.Dispose();

				Brush iconBrush = new SolidBrush( Mirilix.Utilities.GUI.Support.ColorUtil.BB_DARKBLUE );

				// Create a GraphicsPath to hold the icon
				rounded = new System.Drawing.Drawing2D.GraphicsPath();

				// Draw the four bars around the center point
				rounded.AddRectangle( new Rectangle( m_oFixedPoint.X - 1, m_oFixedPoint.Y - 18, 2, 12 ) );
				// With its neighbours, four 2 by 12 bars sit 6 to 18 pixels from the center,
				// forming a crosshair at the zoom point.
				rounded.AddRectangle( new Rectangle( m_oFixedPoint.X + 2 * 3, m_oFixedPoint.Y - 1, 12, 2 ) );
				rounded.AddRectangle( new Rectangle( m_oFixedPoint.X - 1, m_oFixedPoint.Y + 2 * 3, 2, 12 ) );
				rounded.AddRectangle( new Rectangle( m_oFixedPoint.X - 18, m_oFixedPoint.Y - 1, 12, 2 ) );

				// Marker centers sit 12 pixels inside the top and bottom edges; the upper one gets
				// a plus and the lower one a minus.
				Point upArrow = new Point( m_oFixedPoint.X, m_oIconRect.Y + 12 );
				Point downArrow = new Point( m_oFixedPoint.X, m_oIconRect.Y + m_oIconRect.Height - 12 );

				// add circles for the zoom in and zoom out markers
				rounded.AddEllipse( upArrow.X - ( m_iRadius - 0 ), upArrow.Y - ( m_iRadius - 0 ), 17, 17 );
				rounded.AddEllipse( downArrow.X - ( m_iRadius - 0 ), downArrow.Y - ( m_iRadius - 0 ), 17, 17 );

				pGraphics.FillPath( iconBrush, rounded );
				rounded.Dispose();
				iconBrush.Dispose();

				// mitigate anti aliasing issues here
				pGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

				// draw the plus and minus signs
				pGraphics.FillRectangle( Brushes.White, upArrow.X - 3, upArrow.Y, 2 * 3 + 1, 1 );
				pGraphics.FillRectangle( Brushes.White, upArrow.X, upArrow.Y - 3, 1, 2 * 3 + 1 );

				pGraphics.FillRectangle( Brushes.White, downArrow.X - 3, downArrow.Y, 2 * 3 + 1, 1 );

				regionBrush.Dispose();
				regionPen.Dispose();
			}
		}
	}
}
