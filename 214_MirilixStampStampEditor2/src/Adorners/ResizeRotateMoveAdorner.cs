using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Mirilix.Stamp.StampElements;

namespace Mirilix.Stamp.StampEditor2.Adorners
{
    /// <summary>
    ///  An Adorner for the StampControl
    /// </summary>
    public class ResizeRotateMoveAdorner : Adorner
    {
        internal const double MIN_SIZE = 3.0;

        // Resize and rotate thumbs for the Adorner
        protected Thumb m_topLeft;
        protected Thumb m_topRight;
        protected Thumb m_bottomLeft;
        protected Thumb m_bottomRight;
        protected Thumb m_moveThumb;
        protected Thumb m_rotateThumb;
        protected RotateTransform m_RotateTransform;
        protected Point m_centerRelCanvas;
        protected double m_initialAngle;
        protected int m_thumbQuadrant;
        protected Vector m_startVector;
        protected FrameworkElement m_Canvas;

        // To store and manage the adorner's visual children.
        protected VisualCollection visualChildren;

        //To hold Adorner resources.
        /// <summary>
        /// Adorner Resource Dictionary
        /// </summary>
        internal static ResourceDictionary m_oResourceDictionary;

        /// <summary>
        /// Cache Adorner Resource Dictionary
        /// </summary>
        static ResizeRotateMoveAdorner()
        {
            // Load the resources from AdornerResources.xaml
            Uri r = new Uri("/Adorners/AdornerResources.xaml", UriKind.Relative);
            m_oResourceDictionary = Application.LoadComponent(r) as ResourceDictionary;
        }

        protected double m_rotateAdornerOffset = 15.0;

        protected ScaleTransform m_oParentScaleTransform = new ScaleTransform();

        /// <summary>
        /// Initializes a new instance of the <see cref="ResizeRotateMoveAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="parentCanvas">The parent canvas.</param>
        public ResizeRotateMoveAdorner(UIElement adornedElement, FrameworkElement parentCanvas)
            : base(adornedElement)
        {
            visualChildren = new VisualCollection(this);

            m_Canvas = parentCanvas;

            // The canvas RenderTransform must be a TransformGroup or this cast throws. The last
            // ScaleTransform found is kept for zoom-independent sizing of handles and pens.
            foreach (Transform oTransform in ((TransformGroup)m_Canvas.RenderTransform).Children)
            {
                if (oTransform is ScaleTransform)
                {
                    m_oParentScaleTransform = oTransform as ScaleTransform;
                }
            }

            // An existing rotation on the element is reused so that its current angle survives
            // being selected.
            m_RotateTransform = adornedElement.RenderTransform as RotateTransform;
            if (m_RotateTransform == null)
            {
                m_RotateTransform = new RotateTransform(0);
                AdornedElement.RenderTransform = m_RotateTransform;
            }

            // Rotation about the centre is what the rotate handle and resizeStationary rely on.
            AdornedElement.RenderTransformOrigin = new Point(.5, .5);

            // Called to build the thumbs for the adorner.
            BuildAdornerMoveThumb(ref m_moveThumb, Cursors.SizeAll);
            BuildAdornerRotateThumb(ref m_rotateThumb, CustomCursors.Rotate);
            BuildAdornerCorner(ref m_topLeft, Cursors.SizeNWSE);
            BuildAdornerCorner(ref m_topRight, Cursors.SizeNESW);
            BuildAdornerCorner(ref m_bottomLeft, Cursors.SizeNESW);
            BuildAdornerCorner(ref m_bottomRight, Cursors.SizeNWSE);

            //Override events for Resizing Thumbs (DragDelta and DragStop)
            m_bottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            m_bottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
            m_topLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            m_topRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);

            //Override events for moving(DragStart, DragDelta and DragStop)
            m_moveThumb.DragStarted += m_moveThumb_DragStarted;
            m_moveThumb.DragDelta += moveThumb_DragDelta;

            //Override events for Rotating(DragStart and DragStop)
            m_rotateThumb.DragStarted += rotateThumb_DragStarted;
            m_rotateThumb.DragDelta += rotateThumb_DragDelta;

            //Override events for MouseWheel Zooming
            this.MouseWheel += new MouseWheelEventHandler(ResizeRotateMoveAdorner_MouseWheel);

            //Override events for relaying Stamp to Mouse events exclusively to Document so Snapshots work.
            this.AddHandler(Thumb.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Thumb_MouseLeftButtonDown), true);
            this.AddHandler(Thumb.MouseLeftButtonUpEvent, new MouseButtonEventHandler(Thumb_MouseLeftButtonUp), true);

            //Adorner does never get Right Mouse down. . why?
            this.PreviewMouseRightButtonUp += new MouseButtonEventHandler(ResizeRotateMoveAdorner_PreviewMouseRightButtonUp);

            // A Uniform image is clamped to its aspect ratio when it is first selected. Example:
            // for width 100, height 30 and ratio 0.5, the height stays 30 and the width becomes
            // 60.
            if (adornedElement is StampImage)
            {
                StampImage image = adornedElement as StampImage;

                if (image.Stretch == System.Windows.Media.Stretch.Uniform)
                {
                    double prevHeight = image.Height;
                    double prevWidth = image.Width;

                    image.Height = Math.Min(image.Height, image.Width * image.AspectRatio);
                    image.Width = image.Height / image.AspectRatio;

                    // For right alignment the left edge is moved by the width change, so the right
                    // edge stays put. In the example, Left grows by 40.
                    if (image.HorizontalAlignment == HorizontalAlignment.Right)
                    {
                        double deltaHeight = image.Width - prevWidth;
                        Canvas.SetLeft(image, Canvas.GetLeft(image) - deltaHeight);
                    }

                    // For bottom alignment the same is done with Top, so the bottom edge stays
                    // put.
                    if (image.VerticalAlignment == VerticalAlignment.Bottom)
                    {
                        double deltaWidth = image.Height - prevHeight;
                        Canvas.SetTop(image, Canvas.GetTop(image) - deltaWidth);
                    }
                }
            }
        }

        //Override Event for Mouse Down Event
        private void Thumb_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // This is only the milliseconds part of the current time, from 0 to 999, so the
            // timestamp repeats every second.
            int iTimestamp = new TimeSpan(DateTime.Now.Ticks).Milliseconds;
            MouseButton button = MouseButton.Left;

            MouseButtonEventArgs newEND =
                new MouseButtonEventArgs(Mouse.PrimaryDevice, iTimestamp, button);
            newEND.RoutedEvent = Thumb.MouseLeftButtonDownEvent;
            newEND.Source = this;
            AdornedElement.RaiseEvent(newEND);
        }

        //Override Event for Mouse Up Event
        private void Thumb_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // The event is cleared before it is re-raised, so handlers on the element that skip
            // handled events still see it.
            e.Handled = false;
            AdornedElement.RaiseEvent(e);
        }

        private void ResizeRotateMoveAdorner_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            AdornedElement.RaiseEvent(e);
        }

        /// <summary>
        /// Handle Right Clicking on the Adorner
        /// </summary>
        private void ResizeRotateMoveAdorner_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            //Find Stamp Control
            DependencyObject oDependencyObject = AdornedElement as DependencyObject;
            // This walks up the visual tree until a StampControl is found. If there is none,
            // oDependencyObject ends as null and the cast below throws.
            while (oDependencyObject != null)
            {
                oDependencyObject = VisualTreeHelper.GetParent(oDependencyObject);
                if (oDependencyObject is StampControl)
                { 
                    break; 
                }
            }
            ContextMenu oContextMenu = (oDependencyObject as StampControl).ContextMenu;

            // The font settings are read before the menu opens and are written back after IsOpen
            // is set.
            FontFamily m_FontFamily = oContextMenu.FontFamily;
            double m_FontSize = oContextMenu.FontSize;
            FontStyle m_FontStyle = oContextMenu.FontStyle;
            TextAlignment m_TextAlignment = TextBlock.GetTextAlignment(oContextMenu);
            FontWeight m_FontWeight = oContextMenu.FontWeight;

            //Open ContextMenu for AdornedElement
            oContextMenu.PlacementTarget = AdornedElement;
            oContextMenu.IsOpen = true;
            oContextMenu.FontFamily = m_FontFamily;
            oContextMenu.FontSize = m_FontSize;
            oContextMenu.FontStyle = m_FontStyle;
            TextBlock.SetTextAlignment(oContextMenu, m_TextAlignment);
            oContextMenu.FontWeight = m_FontWeight;
        }

        // Resize Thumb Override
        #region resizeThumb
        private void m_resizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {

        }

        private void m_resizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {

        }
        #endregion
        
        // Rotate Thumb Override
        #region rotateThumb
        /// <summary>
        /// Rotates the thumb_ drag delta.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragDeltaEventArgs"/> instance containing the event data.</param>
        protected virtual void rotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Get the mouse position ralative to the base canvas.
            Point mousePos = Mouse.GetPosition(m_Canvas);
            // Create a vector from the current mouse position to the center of the rotating element.
            Vector currentVector = Point.Subtract(mousePos, m_centerRelCanvas);

            // Get the angle between the starting and current vector.
            double angleFromStart = Vector.AngleBetween(m_startVector, currentVector);

            RotateTransform rotTrans = AdornedElement.RenderTransform as RotateTransform;
            rotTrans.Angle = m_initialAngle + angleFromStart;
            AdornedElement.InvalidateMeasure();
        }

        /// <summary>
        /// Rotates the thumb_ drag started.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragStartedEventArgs"/> instance containing the event data.</param>
        protected virtual void rotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The centre comes from DesiredSize in adorner coordinates, which match the element's
            // own layout box, and is then turned into canvas coordinates so it matches the mouse
            // positions.
            Point centerPoint = new Point(this.AdornedElement.DesiredSize.Width * 0.5, AdornedElement.DesiredSize.Height * 0.5);
            // Translate the center point into "Canvas Coordinates".
            this.m_centerRelCanvas = this.TranslatePoint(centerPoint, m_Canvas);

            // Get the current mouse position in regards to the base Canvas.
            Point mousePos = Mouse.GetPosition(m_Canvas);

            //Subtract the two vectors to get the original Vector for the start, this will
            //be the local coordinates in relation to the canvas
            m_startVector = Point.Subtract(mousePos, m_centerRelCanvas);

            if (!(AdornedElement.RenderTransform is RotateTransform))
            {
                AdornedElement.RenderTransform = new RotateTransform(0.0);
            }

            // Get the initial angle.
            m_RotateTransform = AdornedElement.RenderTransform as RotateTransform;
            m_initialAngle = m_RotateTransform.Angle;
        }
        #endregion

        // Resize Move Thumb override
        /// <summary>
        /// Handles the DragStarted event of the m_moveThumb control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragStartedEventArgs"/> instance containing the event data.</param>
        protected virtual void m_moveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // This picks up any RotateTransform assigned since construction. It is null if the
            // RenderTransform was replaced by some other kind of transform.
            m_RotateTransform = AdornedElement.RenderTransform as RotateTransform;
        }

        /// <summary>
        /// Moves the thumb_ drag delta.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.Primitives.DragDeltaEventArgs"/> instance containing the event data.</param>
        protected virtual void moveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb moveThumb = sender as Thumb;

            if (adornedElement == null || moveThumb == null)
            {
                return;
            }

            // Transform the horizontal & vertical change to the element's coordinates.
            Point transformedPoint = m_RotateTransform.Transform(new Point(e.HorizontalChange, e.VerticalChange));

            // Move the element.
            shiftInCanvas(
                adornedElement,
                transformedPoint.X,
                transformedPoint.Y);
        }

		#region BottomRightThumbOverride

		/// <summary>
		/// Handle a Drag Event on the Bottom Right corner Thumb object.
		/// </summary>
		/// <param name="sender">An Object representing the source of this event.</param>
		/// <param name="e">An Object representing the information about this event.</param>
		protected virtual void HandleBottomRight(object sender, DragDeltaEventArgs e)
		{
			FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
			Thumb resizeThumb = sender as Thumb;

			if (adornedElement == null || resizeThumb == null)
			{
				return;
			}

			EnforceSize(adornedElement);

			double deltaW = 0;
			// Each axis is applied only if the result stays above MIN_SIZE. Otherwise that axis
			// ignores this delta while the other axis can still change.
			if (adornedElement.Width + e.HorizontalChange > MIN_SIZE)
			{
				deltaW = e.HorizontalChange;
			}

			double deltaH = 0;
			if (adornedElement.Height + e.VerticalChange > MIN_SIZE)
			{
				deltaH = e.VerticalChange;
			}
			resizeStationary(AdornedElement as FrameworkElement, m_Canvas, deltaW, deltaH, 4);
		}

		#endregion

		#region BottomLeftThumbOverride

		/// <summary>
		/// Handle a Drag Event on the Bottom Left corner Thumb object.
		/// </summary>
		/// <param name="sender">An Object representing the source of this event.</param>
		/// <param name="e">An Object representing the information about this event.</param>
		protected virtual void HandleBottomLeft(object sender, DragDeltaEventArgs e)
		{
			// Get the adorned element and resize parameters.
			FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
			Thumb resizeThumb = sender as Thumb;

			if (adornedElement == null || resizeThumb == null)
			{
				return;
			}

			EnforceSize(adornedElement);
			double deltaW = 0;
			double deltaH = 0;

			// When dragging a left handle, moving right shrinks the width, so the sign of the
			// change is flipped. The left edge is then restored by resizeStationary.
			if (adornedElement.Width - e.HorizontalChange > 3)
			{
				deltaW = -e.HorizontalChange;
			}
			if (adornedElement.Height + e.VerticalChange > 3)
			{
				deltaH = e.VerticalChange;
			}

			resizeStationary(AdornedElement as FrameworkElement, m_Canvas, deltaW, deltaH, 3);
		}

		#endregion

		#region TopRightThumbOverride
		protected virtual void HandleTopRight(object sender, DragDeltaEventArgs e)
		{
			FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
			Thumb resizeThumb = sender as Thumb;

			if (adornedElement == null || resizeThumb == null)
			{
				return;
			}

			EnforceSize(adornedElement);

			double deltaW = 0;
			double deltaH = 0;
			if (adornedElement.Width + e.HorizontalChange > 3)
			{
				deltaW = e.HorizontalChange;
			}

			// When dragging a top handle, moving down shrinks the height, so the sign is flipped
			// in the same way.
			if (adornedElement.Height - e.VerticalChange > 3)
			{
				deltaH = -e.VerticalChange;
			}

			resizeStationary(AdornedElement as FrameworkElement, m_Canvas, deltaW, deltaH, 1);
		}
		#endregion

		#region TopLeftThumbOverride

		/// <summary>
		/// Handle a Drag Event on the Top Left corner Thumb object.
		/// </summary>
		/// <param name="sender">An Object representing the source of this event.</param>
		/// <param name="e">An Object representing the information about this event.</param>
		protected virtual void HandleTopLeft(object sender, DragDeltaEventArgs e)
		{
			FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
			Thumb resizeThumb = sender as Thumb;

			if (adornedElement == null || resizeThumb == null)
			{
				return;
			}

			EnforceSize(adornedElement);

			double deltaW = 0;
			double deltaH = 0;
			if (adornedElement.Width - e.HorizontalChange > 3)
			{
				deltaW = -e.HorizontalChange;
			}

			if (adornedElement.Height - e.VerticalChange > 3)
			{
				deltaH = -e.VerticalChange;
			}

			resizeStationary(AdornedElement as FrameworkElement, m_Canvas, deltaW, deltaH, 2);
		}

		#endregion

		/// <summary>
		/// Window-like resize behavior. Corner opposite of the specified quadrant stays stationary.
		/// </summary>
		/// <param name="fe">The element to resize.</param>
		/// <param name="pCanvas">The p canvas.</param>
		/// <param name="dW">The d W.</param>
		/// <param name="dH">The d H.</param>
		/// <param name="pQuadrant">The p quadrant.</param>
		protected void resizeStationary(FrameworkElement fe, FrameworkElement pCanvas, double dW, double dH, int pQuadrant)
		{
			Point pointInFE = new Point(0.0, 0.0);

			if (pQuadrant == 4)
				pointInFE = new Point(0.0, 0.0);
			else if (pQuadrant == 3)
				pointInFE = new Point(fe.ActualWidth, 0.0);
			else if (pQuadrant == 2)
				pointInFE = new Point(fe.ActualWidth, fe.ActualHeight);
			else if (pQuadrant == 1)
				pointInFE = new Point(0.0, fe.ActualHeight);
			else return;

			// The anchor's canvas position is taken before any size change, so it is the reference
			// the element is shifted back to.
			Point myLoc = fe.TranslatePoint(pointInFE, pCanvas);

			// Width and Height must already be numbers here; EnforceSize replaces NaN (Auto)
			// before this is called, because NaN plus a delta stays NaN.
			fe.Width = fe.Width + dW;
			fe.Height = fe.Height + dH;

			//---- Update the FE Layout so we can Translate its new Points accurately

			if ((fe is StampImage))
			{
				StampImage image = fe as StampImage;
				if (image.Stretch == System.Windows.Media.Stretch.Uniform)
				{
					fe.Width = Math.Min(fe.Width, fe.Height / image.AspectRatio);
					fe.Height = Math.Min(fe.Height, fe.Width * image.AspectRatio);
				}
			} else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                fe.Width = fe.Height = Math.Min(fe.Width, fe.Height);
            }

			// The new size has to be laid out before TranslatePoint can report where the anchor
			// moved to; without it the old layout is used and the shift comes out as zero.
			fe.UpdateLayout();


			Point myNewLoc = fe.TranslatePoint(pointInFE, pCanvas);

			// The anchor's movement includes the effect of the rotation about the centre, so this
			// shift also keeps rotated elements pinned. Example: with no rotation, widening by 10
			// from the top-left handle moves the bottom-right anchor 10 to the right, and shifting
			// back by -10 keeps it fixed.
			Vector shiftBack = myNewLoc - myLoc;

			shiftInCanvas(fe, -shiftBack.X, -shiftBack.Y);

			//--- Re-Update the FE Layout for best performance
			fe.UpdateLayout();


			// The anchor is found again from the laid-out ActualWidth and ActualHeight, which can
			// differ from the values read at the start, such as after the aspect or Shift clamp.
			// The remaining offset against the original position is then removed.
			if (pQuadrant == 4)
				pointInFE = new Point(0.0, 0.0);
			else if (pQuadrant == 3)
				pointInFE = new Point(fe.ActualWidth, 0.0);
			else if (pQuadrant == 2)
				pointInFE = new Point(fe.ActualWidth, fe.ActualHeight);
			else if (pQuadrant == 1)
				pointInFE = new Point(0.0, fe.ActualHeight);
			else return;

			myNewLoc = fe.TranslatePoint(pointInFE, pCanvas);

			Vector fixredShiftBack = myNewLoc - myLoc;

			shiftInCanvas(fe, -fixredShiftBack.X, -fixredShiftBack.Y);
		}

		#region AdornerRenderStuff

		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing. 
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			Rect adornedElementRect = new Rect(this.AdornedElement.DesiredSize);

			SolidColorBrush renderBrush = new SolidColorBrush(Colors.Black);
			renderBrush.Opacity = 0.5;
			// The pen width is divided by the canvas zoom so that the outline stays one screen
			// pixel wide at any scale.
			Pen renderPen = new Pen(renderBrush, 1.0 / m_oParentScaleTransform.ScaleX);
			renderPen.DashStyle = DashStyles.Dash;

			drawingContext.DrawRectangle(null, renderPen, adornedElementRect);

			Point transformPoint = new Point(adornedElementRect.Left + adornedElementRect.Width / 2, adornedElementRect.Top);
			// The line runs from the top-centre up to the rotate handle. The offset is divided by
			// the zoom so that the on-screen gap stays constant.
			Point linePoint = new Point(transformPoint.X, transformPoint.Y - m_rotateAdornerOffset / m_oParentScaleTransform.ScaleY);

			drawingContext.DrawLine(renderPen, transformPoint, linePoint);

		}

		/// <summary>
		/// When overridden in a derived class, positions child elements and determines a size for a System.Windows.FrameworkElement derived class. 
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>A System.Windows.Size that represents the size that is required to arrange child content.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			double actualWidth = this.AdornedElement.DesiredSize.Width;
			double actualHeight = this.AdornedElement.DesiredSize.Height;
			double adornerWidth = this.DesiredSize.Width;
			double adornerHeight = this.DesiredSize.Height;

			m_centerRelCanvas = this.TranslatePoint(new Point(this.AdornedElement.DesiredSize.Width * 0.5, AdornedElement.DesiredSize.Height * 0.5), m_Canvas);

			// The corner handles sit just outside the element bounds, each offset by its own size.
			m_topLeft.Arrange(new Rect(-m_topLeft.Width, -m_topLeft.Height, m_topLeft.Width, m_topLeft.Height));
			m_topRight.Arrange(new Rect(adornerWidth, -m_topRight.Height, m_topRight.Width, m_topRight.Height));
			m_bottomLeft.Arrange(new Rect(-m_bottomLeft.Width, adornerHeight, m_topRight.Width, m_topRight.Height));
			m_bottomRight.Arrange(new Rect(adornerWidth, adornerHeight, m_bottomRight.Width, m_bottomRight.Height));

			double expandXOffset = 0;
			// The move thumb is widened by the control's top border thickness, so that the border
			// area is also draggable.
			if(this.AdornedElement is Control)
			{
				expandXOffset = (this.AdornedElement as Control).BorderThickness.Top;
			}

			m_moveThumb.Arrange(new Rect(-expandXOffset, -expandXOffset, actualWidth + expandXOffset, actualHeight + expandXOffset));
			// The rotate handle is centred horizontally and placed on the end of the line drawn in
			// OnRender.
			m_rotateThumb.Arrange(new Rect(actualWidth / 2 - m_rotateThumb.Width / 2, -m_rotateAdornerOffset / m_oParentScaleTransform.ScaleY - m_rotateThumb.Height/2, m_rotateThumb.Width, m_rotateThumb.Height));

			return finalSize;
		}

		/// <summary>
		/// Set the Element Resize if it has and invalid DesiredSize value
		/// </summary>
		protected virtual void EnforceSize(FrameworkElement adornedElement)
		{
			// Equals is used because NaN == NaN is false. Auto sizes are replaced with the
			// measured size, so that later arithmetic works.
			if (adornedElement.Width.Equals(Double.NaN))
				adornedElement.Width = adornedElement.DesiredSize.Width;
			if (adornedElement.Height.Equals(Double.NaN))
				adornedElement.Height = adornedElement.DesiredSize.Height;
		}

		#endregion

		#region VisualChildParameters
		/// <summary>
		/// Number of visual children this element has
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return visualChildren.Count; }
		}

		/// <summary>
		/// Clearest way to do instanced visual children pooling
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			return visualChildren[index];
		}

		#endregion

		#region RenderThumbs

		/// <summary>
		/// Builds the adorner corner.
		/// </summary>
		private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor)
		{
			// Each builder does nothing if its thumb already exists, so calling it again adds no
			// duplicate visual children.
			if (cornerThumb != null)
				return;

			cornerThumb = new Thumb();

			// Set some arbitrary visual characteristics.
			cornerThumb.Cursor = customizedCursor;
			cornerThumb.Style = m_oResourceDictionary["ResizeThumbStyle"] as Style;
			// The styled size is divided by the zoom, so the handles keep a constant screen size.
			// The style must be applied before this line, because it supplies the base size.
			cornerThumb.Width /= m_oParentScaleTransform.ScaleX;
			cornerThumb.Height /= m_oParentScaleTransform.ScaleY;
			cornerThumb.BorderThickness = new Thickness(1.0 / m_oParentScaleTransform.ScaleX);
			visualChildren.Add(cornerThumb);
		}

		/// <summary>
		/// Builds the adorner move.
		/// </summary>
		private void BuildAdornerMoveThumb(ref Thumb moveThumb, Cursor customizedCursor)
		{
			if (moveThumb != null)
				return;

			moveThumb = new Thumb();
			if (this.AdornedElement is StampTextBox)
				moveThumb.Style = m_oResourceDictionary["TextBoxMoveThumbStyle"] as Style;
			else if (this.AdornedElement is StampEllipse)
				moveThumb.Style = m_oResourceDictionary["EllipseMoveThumbStyle"] as Style;
			else if (this.AdornedElement is StampPath)
				moveThumb.Style = m_oResourceDictionary["PathMoveThumbStyle"] as Style;
			else if(this.AdornedElement is StampImage)
				moveThumb.Opacity = 0;
			else
				moveThumb.Style = m_oResourceDictionary["RectangleMoveThumbStyle"] as Style;

			moveThumb.Cursor = customizedCursor;
			// This border thickness is the grab margin drawn by the move thumb styles.
			moveThumb.BorderThickness = new Thickness(MIN_SIZE);

			visualChildren.Add(moveThumb);
		}

		/// <summary>
		/// Builds the adorner rotate.
		/// </summary>
		private void BuildAdornerRotateThumb(ref Thumb pRotateThumb, Cursor customizedCursor)
		{
			if (pRotateThumb != null)
				return;

			pRotateThumb = new Thumb();

			// Set some arbitrary visual characteristics.
			pRotateThumb.Cursor = customizedCursor;
			pRotateThumb.Style = m_oResourceDictionary["RotateThumbStyle"] as Style;
			pRotateThumb.Width /= m_oParentScaleTransform.ScaleX;
			pRotateThumb.Height /= m_oParentScaleTransform.ScaleY;
			pRotateThumb.BorderThickness = new Thickness(1.0 / m_oParentScaleTransform.ScaleX);
			visualChildren.Add(pRotateThumb);
		}
		#endregion

		/// <summary>
		/// Shifts the element within the canvas.
		/// </summary>
		/// <param name="uie">The uie.</param>
		/// <param name="dx">The dx.</param>
		/// <param name="dy">The dy.</param>
		protected void shiftInCanvas(UIElement uie, double dx, double dy)
		{
			//Translate the adorned element into Canvas
			Canvas.SetLeft(uie, Canvas.GetLeft(uie) + dx);
			Canvas.SetTop(uie, Canvas.GetTop(uie) + dy);
		}

		/// <summary>
		/// Begins a fake MouseDown on the basic AdornedElement.
		/// Example: User mouseDowns on a RichTextBox StampElement,
		/// and it becomes highlighted. Now StartMouseMoveEvent() is called
		/// so User can move the StampElement without letting go.
		/// </summary>
		internal void StartMouseMoveEvent()
		{
			int iTimestamp = new TimeSpan(DateTime.Now.Ticks).Milliseconds;
			MouseButton button = MouseButton.Left;

			MouseButtonEventArgs newEND =
				new MouseButtonEventArgs(Mouse.PrimaryDevice, iTimestamp, button);
			newEND.RoutedEvent = Thumb.MouseLeftButtonDownEvent;
			newEND.Source = this;
			// Layout is updated first, so the move thumb's bounds are current before the synthetic
			// press starts a drag.
			this.UpdateLayout(); //To ensure proper Intersection Detection when a stamp is dropped
			m_moveThumb.RaiseEvent(newEND);
			// The flag is set after the press has been raised.
			StampElementData.isTransactionExpected = true;
		}

	}
}
