using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;

namespace Mirilix.Stamp.StampElements
{
	/// <summary>
	/// Draws one ink Stroke in OnRender. The element's own size drives the stroke's scale.
	/// BorderBrush and LineWidth changes go into the stroke's drawing attributes, or into the
	/// linked ink canvas defaults when there is no stroke yet.
	/// </summary>
	public class StampPenStroke : StampElementData
	{
		#region Constructor & Init

		private Stroke m_oStroke = null;
		private bool  m_bResetting = false;
		private InkCanvas m_oLinkedInkCanvas = null;

		/// <summary>
		/// Gets and sets the stamp pen stroke
		/// </summary>
		public Stroke PenStroke
		{
			get { return( m_oStroke ); }
			set { m_oStroke = value; }
		}

		public InkCanvas LinkedInkCanvas
		{
			get { return( m_oLinkedInkCanvas ); }
		}

		/// <summary>
		/// Sets the stroke used for drawing on the stamp
		/// </summary>
		/// <param name="pStroke">The stroke</param>
		/// <param name="pInkCanvas">The ink canvas the stroke was created on</param>
		/// <param name="pMoveStroke">pass in true if you want the stroke to be moved to the upper left corner</param>
		public void SetPenStroke( Stroke pStroke, InkCanvas pInkCanvas, bool pMoveStroke )
		{
			m_oLinkedInkCanvas = pInkCanvas;
			m_oStroke = pStroke;

			if( m_oStroke != null )
			{
				if( m_oStroke.DrawingAttributes.IgnorePressure == false )
				{
					// Pressure is only switched off, never back on. It is switched off when every
					// stylus point reads 0.5, the value WPF gives points without pressure data.
					m_oStroke.DrawingAttributes.IgnorePressure = IsPressureEven( m_oStroke );
				}

				if( pMoveStroke )
				{
					// Without this the stroke keeps its canvas coordinates and draws offset inside
					// the element.
					ResetOrigin();
				}
			}
		}

		static StampPenStroke()
		{
			//Establish the metadata for overridden properties
			//Note we do not override the background property because it's set to transparent in the default template
			//If that's not up there, we cannot select the shape
			BorderBrushProperty.OverrideMetadata( typeof( StampPenStroke ), new FrameworkPropertyMetadata( OnColorChanged ) );
			LineWidthProperty.OverrideMetadata( typeof( StampPenStroke ), new FrameworkPropertyMetadata( OnLineWidthChanged ) );

			DefaultStyleKeyProperty.OverrideMetadata(typeof(StampPenStroke), new FrameworkPropertyMetadata(typeof(StampPenStroke)));
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public StampPenStroke() : base()
		{
			SetupEvents();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tm">a ref to the transaction manager</param>
		public StampPenStroke( TransactionManager tm ) : base( tm )
		{
			SetupEvents();
		}

		private void SetupEvents()
		{
			this.SizeChanged += new SizeChangedEventHandler( StampPenStroke_SizeChanged );
		}

		private void StampPenStroke_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if( m_bResetting )
			{
				//If we're resetting the origin, we don't want to resize the stroke. 
				return;
			}
			if( m_oStroke != null )
			{
				try
				{
					Rect oOldBounds = m_oStroke.GetBounds();
					// Scale is relative to the stroke's current bounds. For example, a stroke 100
					// wide in an element resized to 150 gives scaleX 1.5.
					Double scaleX = this.ActualWidth / oOldBounds.Width;
					Double scaleY = this.ActualHeight / oOldBounds.Height;

					ScaleTransform tr = new ScaleTransform( scaleX, scaleY );
					// Passing false scales only the points, so the pen tip width stays as set by
					// LineWidth.
					m_oStroke.Transform( tr.Value, false );
				} //Sometimes the size change event gets thrown without a valid actualwidth or actual height. 
				catch( Exception )
				{;}
			}
		}

		/// <summary>
		/// The path of the file on the AT_Server object, not needed on V1 stamps
		/// </summary>
		public String FilePath
		{
			get { return( m_sFilePath ); }
			set { m_sFilePath = value; }
		}

		String m_sFilePath = null;
		#endregion

		#region Private Methods

		/// <summary>
		/// Moves the element onto the stroke's bounds and shifts the stroke so those bounds start
		/// at 0,0. For example, bounds at (40,25) sized 100x50 give Left 40, Top 25, 100x50, and a
		/// (-40,-25) shift.
		/// </summary>
		private void ResetOrigin()
		{
			// The previous value is restored afterwards rather than cleared, so an outer caller's
			// setting survives.
			Boolean bIgnore = ShouldIgnoreChange;
			ShouldIgnoreChange = true;
			// Tells the size handler to skip rescaling while the element is resized to the stroke.
			m_bResetting = true;
			Rect oBounds = m_oStroke.GetBounds();

			Canvas.SetLeft( this, oBounds.Left );
			Canvas.SetTop( this, oBounds.Top );
			Width  = oBounds.Width;
			Height = oBounds.Height;

			TranslateTransform tt = new TranslateTransform(-oBounds.Left, -oBounds.Top);
			m_oStroke.Transform(tt.Value, false);

			m_bResetting = false;
			ShouldIgnoreChange = bIgnore;
		}

		private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StampPenStroke pThis = d as StampPenStroke;

			if (pThis != null)
			{
				// Both values must be SolidColorBrush or null; any other Brush type makes these
				// casts throw.
				pThis.OnColorChanged( (SolidColorBrush)e.OldValue, (SolidColorBrush)e.NewValue, e.Property );
			}
		}

		private bool OnColorChanged(SolidColorBrush oldVal, SolidColorBrush newVal, DependencyProperty BorderBrushProperty )
		{
			//Even though we don't use the borderbrush, Mirilix uses this for input into the command state.
			//So we change it around so the command state has the desired value
			if( newVal != null )
			{
				if( m_oStroke != null )
				{
					// A null brush is ignored, so the stroke keeps its last colour.
					m_oStroke.DrawingAttributes.Color = newVal.Color;
					InvalidateVisual();
					return( true );
				}
				else
				{
					//This only happens for V2, when the user has set the pen tool but has not created a freehand drawing
					if( m_oLinkedInkCanvas != null )
					{
						// Sets the canvas defaults so the next stroke drawn on it picks up the
						// colour.
						m_oLinkedInkCanvas.DefaultDrawingAttributes.Color = newVal.Color;
					}
				}
			}

			return( false );
		}

		private bool OnLineWidthChanged( Double oldVal, Double newVal, DependencyProperty BorderThicknessProperty )
		{
			//Even though we don't use the border thickness, Mirilix uses this for input into the command state.
			//So we change it around so the command state has the desired value
			if( m_oStroke != null )
			{
				// Width and height are set together so the pen tip keeps equal sides.
				m_oStroke.DrawingAttributes.Width = newVal;
				m_oStroke.DrawingAttributes.Height = newVal;
				InvalidateVisual();
				return( true );
			}
			else
			{
				//This only happens for V2, when the user has set the pen tool but has not created a freehand drawing
				if( m_oLinkedInkCanvas != null )
				{
					m_oLinkedInkCanvas.DefaultDrawingAttributes.Width = newVal;
					m_oLinkedInkCanvas.DefaultDrawingAttributes.Height = newVal;
				}
			}

			return( false );
		}

		private static void OnLineWidthChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			StampPenStroke pThis = d as StampPenStroke;
	
			if( pThis != null )
			{
				pThis.OnLineWidthChanged((Double)e.OldValue,(Double)e.NewValue,e.Property);
			}
		}

		/// <summary>
		/// Sets the ink canvas the stroke was created on - For v2 where the user sets the pen tool but doesn't draw a stroke. 
		/// </summary>
		public void SetInkCanvas( InkCanvas pInkCanvas )
		{
			m_oLinkedInkCanvas = pInkCanvas;
		}

		/// <summary>
		/// Determines if the all styluspoints have a pressure factor of 0.5
		/// </summary>
		/// <param name="pStroke">the stroke to check</param>
		public static bool IsPressureEven( Stroke pStroke )
		{
			// A stroke with no points counts as even.
			foreach( StylusPoint pt in pStroke.StylusPoints )
			{
				if( pt.PressureFactor != .5 )
				{
					return( false );
				}
			}

			return( true );
		}

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Instructs the control to draw its contents - overridable, don't change name
		/// </summary>
		/// <param name="drawingContext">context</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			// The stroke is drawn after the base so it sits over the template background, which
			// stays for selection.
			base.OnRender(drawingContext);

			if( m_oStroke != null )
			{
				m_oStroke.Draw( drawingContext );
			}
		}

		#endregion

		#region ITSStamp

		#region Methods that fail when you try to cast

		public override StampElementData CreateNewInstance()
		{
			// The new element has no stroke, ink canvas, file path or transaction manager.
			return( new StampPenStroke() );
		}

		#endregion

		#endregion

	}
}
