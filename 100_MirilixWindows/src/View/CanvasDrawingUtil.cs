using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using static DradeZa.Util.GraphicUtil;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.View.Input;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Framework;
using IAddAnnotation = Mirilix.Windows.View.Input.Add.IAddAnnotation;

namespace Mirilix.Windows.View
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Utilities for drawing control points and buttons.
	/// </summary>
	public static class CanvasDrawingUtil
	{
		#region Constants
		/// <summary>
		/// Screen pixels added on every side of the focused annotation's rectangle before the focus
		/// frame is drawn.
		/// </summary>
		internal const int FOCUSED_ANNOTATION_BORDER_BUFFER = 3;
		/// <summary>
		/// Annotations whose width or height in page units reaches this value get no focus frame
		/// and no fallback selection rectangle.
		/// </summary>
		private const float LARGE_ANNOTATION_EDGE_LENGTH = 14400f;
		#endregion

		#region Private Fields

		private static IPDFPen _penFocused;
		private static IPDFPen _penSelection;
		private static IPDFPen _penSelectionSecondary;

		private static IPDFPen _penControlPointOutline;
		private static IPDFBrush _brushControlPoint;
		private static IPDFBrush _brushControlPointOver;
		private static IPDFBrush _brushControlPointGroup;
		private static IPDFBrush _brushControlPointGroupOver;
		private static IPDFBrush _brushControlPointReadonly;
		private static IPDFBrush _brushControlPointSecondary;
		private static IPDFBrush _brushControlPointSecondaryOver;
		private static IPDFBrush _brushControlPointSelectedInGroup;
		private static IPDFBrush _brushControlPointSelectedInGroupOver;
		private static IPDFBrush _brushControlPointRotation;
		private static IPDFBrush _brushControlPointRotationOver;

		private static InputManager _inputManager;

		/// <summary>
		/// When false, a focused annotation still suppresses selection and handle drawing, but no
		/// focus frame is drawn.
		/// </summary>
		internal static bool DrawFocusRect = true;

		/// <summary>
		/// Starts as a value no engine setting is expected to match, so the first Initialize call
		/// with a graphics object always builds the pens and brushes.
		/// </summary>
		private static APreferences.RenderingEngine2D _cachedRenderingEngine = unchecked( (APreferences.RenderingEngine2D)( -1 ) );
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the pen used for selection highlighting.
		/// </summary>
		public static IPDFPen PenSelection { get { return _penSelection; } }
		#endregion

		#region Initialize

		internal static void Initialize( APDFGraphics g, InputManager inputManager )
		{
			// Pens and brushes are rebuilt only when the render engine preference differs from the
			// one they were last built for; a null graphics object leaves the cached set, and the
			// stored input manager, unchanged.
			if ( g == null || _cachedRenderingEngine == APreferences.Keg.RenderEngine )
			{
				return;
			}

			// The cached engine is recorded before anything is created, so a failure part way
			// through is not retried until the engine setting changes again.
			_cachedRenderingEngine = APreferences.Keg.RenderEngine;

			_inputManager = inputManager;

			// Resources from the previous engine are released before new ones replace them, so
			// each field holds at most one live pen or brush.
			DisposePensAndBrushes();

			// A one-on, one-off dash gives the dotted focus frame; the selection pens below use a
			// longer three-on, two-off dash.
			_penFocused = g.CreatePen( BBColor.FromArgb( 0, 0, 0 ), 1 );
			_penFocused.SetDashPattern( new float[] { 1, 1 }, 0, 0 );

			_penSelection = g.CreatePen( BBColor.FromArgb( 192, 0, 131, 219 ), 1 );
			_penSelection.SetDashPattern( new float[] { 3, 2 }, 0, 0 );

			_penSelectionSecondary = g.CreatePen( BBColor.FromArgb( 192, 96, 96, 96 ), 1 );
			_penSelectionSecondary.SetDashPattern( new float[] { 3, 2 }, 0, 0 );

			_penControlPointOutline = g.CreatePen( BBColor.FromArgb( 192, 0, 0, 0 ), 1 );

			_brushControlPoint = g.CreateBrush( BBColor.FromArgb( 192, 175, 150, 0 ) );
			_brushControlPointOver = g.CreateBrush( BBColor.FromArgb( 192, 255, 255, 0 ) );
			_brushControlPointSecondary = g.CreateBrush( BBColor.FromArgb( 192, 0, 125, 0 ) );
			_brushControlPointSecondaryOver = g.CreateBrush( BBColor.FromArgb( 192, 0, 255, 0 ) );
			_brushControlPointGroup = g.CreateBrush( BBColor.FromArgb( 192, 0, 100, 175 ) );
			_brushControlPointGroupOver = g.CreateBrush( BBColor.FromArgb( 192, 0, 255, 255 ) );
			_brushControlPointSelectedInGroup = g.CreateBrush( BBColor.FromArgb( 192, 120, 88, 165 ) );
			_brushControlPointSelectedInGroupOver = g.CreateBrush( BBColor.FromArgb( 192, 255, 0, 255 ) );
			_brushControlPointReadonly = g.CreateBrush( BBColor.FromArgb( 192, 128, 128, 128 ) );
			_brushControlPointRotation = g.CreateBrush( BBColor.FromArgb( 192, 0, 100, 175 ) );
			_brushControlPointRotationOver = g.CreateBrush( BBColor.FromArgb( 192, 0, 255, 255 ) );
		}

		#endregion

		#region DrawGrid

		/// <summary>
		/// Draws the alignment grid in Digitzer mode.
		/// </summary>
		/// <param name="g">APDFGraphics</param>
		/// <param name="displayWidth">Width of canvas.</param>
		/// <param name="displayHeight">height of canvas.</param>
		/// <param name="contextRotation">Rotation of canvas.</param>
		/// <param name="pPage">Page.</param>
		/// <param name="pPageOffset">Display offset.</param>
		/// <param name="clipRect">Canvas Clipping Rect.</param>
		public static void DrawGrid( APDFGraphics g, float displayWidth, float displayHeight, int contextRotation, Page pPage, BBPointF pPageOffset, BBRectangle clipRect )
		{
			float xPos = pPageOffset.X;
			float yPos = pPageOffset.Y;
			float xStopPos = xPos + displayWidth;
			float yStopPos = yPos + displayHeight;
			float pageWidth, pageHeight;

			// At 90 or 270 degrees the page is shown turned sideways, so its width and height swap
			// places on screen.
			switch ( contextRotation % 360 )
			{
				case 90:
				case 270:
					pageWidth = pPage.Height;
					pageHeight = pPage.Width;
					break;
				default:
					pageWidth = pPage.Width;
					pageHeight = pPage.Height;
					break;
			}

			// Example: a 612 by 792 point page with 36 point spacing gives 17 horizontal and 22
			// vertical blocks; drawn 850 pixels wide, each block is 50 pixels.
			float measureBlockSize = Redline.Core.UnitsManager.GridSpacingInPoints;
			float xGridBlocks = pageWidth / measureBlockSize;
			float yGridBlocks = pageHeight / measureBlockSize;

			// Pixels per grid block, taken from the width alone, so the same spacing is used along
			// both axes.
			float pixelSize = displayWidth / xGridBlocks;

			// The leftover beyond the last whole block; at 90, 180 and 270 degrees the grid is
			// shifted by it so it stays lined up with the rotated page origin.
			float widthUsed = displayWidth - ( (int)xGridBlocks * pixelSize );
			float heightUsed = displayHeight - ( (int)yGridBlocks * pixelSize );

			switch ( contextRotation % 360 )
			{
				case 90:
					xPos = xPos + widthUsed;
					break;
				case 180:
					xPos = xPos + widthUsed;
					yPos = yPos + heightUsed;
					break;
				case 270:
					yPos = yPos + heightUsed;
					break;
			}

			// smallest grid size in pixels, we want to have some decent space between
			// the grid points
			if ( pixelSize < 16 )
			{
				// Doubles the spacing until it is at least 16 pixels, for example 5, 10, 20, which
				// keeps a whole multiple of the page spacing and keeps the dot count down when
				// zoomed out.
				for ( ; pixelSize < 16; pixelSize *= 2 )
				{
					continue;
				}
			}

			// The clip rectangle is widened by one pixel on each side so dots whose two-pixel
			// square crosses the clip edge are still added.
			int clipLeft = clipRect.X - 1;
			int clipTop = clipRect.Y - 1;
			int clipRight = clipRect.Right + 1;
			int clipBottom = clipRect.Bottom + 1;

			// Each dot is a two-pixel square centred on the grid point; all of them go into one
			// path so a single fill draws the whole grid.
			BBRectangleF ellipse = new BBRectangleF( 0, 0, 2, 2 );
			IPDFGraphicsPath path = g.CreateGraphicsPath();

			for ( float x = xPos; x < xStopPos; x += pixelSize )
			{
				for ( float y = yPos; y < yStopPos; y += pixelSize )
				{
					if ( x <= clipLeft || y <= clipTop || x >= clipRight || y >= clipBottom )
					{
						continue;
					}

					ellipse.X = x - 1;
					ellipse.Y = y - 1;

					path.AddRectangle( ellipse );
				}
			}

			IPDFBrush brush = g.CreateBrush( PDFColors.Black );
			g.FillPath( brush, path );
			brush.Dispose();
			path.Dispose();
		}

		#endregion

		#region DrawButtonsAndControlPoints

		/// <summary>
		/// Draws the buttons and control points.
		/// </summary>
		/// <param name="documentContext">The document context.</param>
		/// <param name="converter">Converter to screen.</param>
		/// <param name="g">The g.</param>
		/// <param name="page">Page to draw.</param>
		/// <param name="pCurrentScale">Scale to use.</param>
		public static void DrawButtonsAndControlPoints( DocumentContext documentContext, IPDFToScreen converter, APDFGraphics g, Page page, float pCurrentScale )
		{
			// Nothing is drawn, not even the markup buttons, without a document context.
			if ( documentContext == null )
			{
				return;
			}

			// Markup buttons (left/right arrows)
			// Don't display buttons unless viewing the page the active annotation is on.
			if ( page == documentContext.ActivePage )
			{
				Mirilix.Framework.View.MarkupButtons.MarkupButtonManager.DrawButtons( documentContext.DocumentCanvas, page, g );
			}

			// Don't draw selection and control points while editing a text widget.
			Annotation focusedAnnotation = documentContext.FocusedAnnotation;
			// While an annotation has focus only its focus frame is drawn and the method returns
			// before any selection outline or handle.
			if ( focusedAnnotation != null )
			{
				if ( DrawFocusRect )
				{
					BBRectangleF focusedRect = documentContext.GetAnnotationRect( focusedAnnotation );
					// PMP-60407: If the annotation is for some god-forsaken reason huge, don't draw the rect because it will take a long time absolutely forever
					if ( focusedRect.Width < LARGE_ANNOTATION_EDGE_LENGTH && 
						 focusedRect.Height < LARGE_ANNOTATION_EDGE_LENGTH )
					{
						// Antialiasing is turned off so the one-pixel dotted frame stays crisp,
						// then the previous mode is restored.
						PDFSmoothingMode oldSmoothingMode = g.SmoothingMode;
						g.SmoothingMode = PDFSmoothingMode.None;

						BBRectangleF focusedDisplayRect = converter.PDFToScreen( focusedRect );
						focusedDisplayRect.Inflate( FOCUSED_ANNOTATION_BORDER_BUFFER, FOCUSED_ANNOTATION_BORDER_BUFFER );
						g.DrawRectangle( _penFocused, focusedDisplayRect );

						g.SmoothingMode = oldSmoothingMode;
					}
				}
				return;
			}

			// Some interactions draw their own feedback, so selection outlines and handles are
			// skipped for them.
			if ( !_inputManager.CurrentInteraction.DrawAnnotationSelection )
			{
				return;
			}

			// Active annotations / selection.
			List<Annotation> annList = documentContext.ActiveAnnotations.Where( ( ann ) => ann.IsOnPage( page ) ).ToList();

			// No active annotations on this page means nothing to draw; this also keeps the index
			// 0 read below in range.
			if ( annList.Count == 0 )
			{
				return;
			}

			bool noAddPoints = false;
			// The first active annotation on the page is taken as the primary selection before
			// sorting, so it keeps the primary pen and brush colours even if the sort moves it.
			Annotation topAnn = annList[ 0 ];
			// Capture callouts and polygons linked to a partner annotation show all their handles
			// in the primary colour.
			noAddPoints |= ( topAnn as AnnotationFreeText )?.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Capture;
			noAddPoints |= ( topAnn as AnnotationPolygon )?.Cloud9Friend != null;

			// Sort the annotation list so that call outs come after other annotations.
			annList.Sort( ( Annotation a, Annotation b ) =>
			{
				bool aIsCallout = ( a as AnnotationFreeText )?.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Capture;
				bool bIsCallout = ( b as AnnotationFreeText )?.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Capture;

				if ( aIsCallout && !bIsCallout )
				{
					return 1;
				}
				if ( !aIsCallout && bIsCallout )
				{
					return -1;
				}
				return 0;
			} );

			AInteraction activeInteraction = _inputManager.CurrentInteraction;

			// Loop through list backwards - paint active ones over inactive, and top ones over bottom.
			for ( int i = annList.Count - 1; i >= 0; i-- )
			{
				Annotation ann = annList[ i ];

				// Hidden or no-view annotations get no selection outline or handles even when
				// active.
				if ( ann == null || ann.Hidden || ann.NoView )
				{
					continue;
				}

				IPDFGraphicsPath linePath = g.CreateGraphicsPath();

				bool isGrouped = false;
				bool isGroupedParent = false;

				bool showIndividualGroupMarkups = _inputManager.ShowIndividualGroupedMarkups( documentContext );

				// Measure count annotations are treated as grouped here and always show their own
				// handles, but never the selection outline.
				bool isGroupedAnn = ann is AnnotationMeasureCount;
				bool isGroupedBottomEnabled = isGroupedAnn && ann.IsGroupedParent;
				bool wasGroupedAnnSelectedInGroup = documentContext.ActiveSubGroup.Contains( ann ) && isGroupedAnn;

				bool isCaptureCallout = ( ann as AnnotationFreeText )?.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Capture;
				bool isLinkedPolygon = ( ann as AnnotationPolygon )?.Cloud9Friend != null;
				bool noApointments = isCaptureCallout || isLinkedPolygon;

				// Grouped measure counts, capture callouts and linked polygons force individual
				// handles even when the user has hidden handles of grouped markups.
				if ( isGroupedAnn || noApointments )
				{
					// if its a grouped Parent always show its control points
					showIndividualGroupMarkups = true;
				}

				// Widgets use the form field permission instead of the comment permission; a
				// signed signature field is never editable, and an unsigned one follows the add
				// signature field permission.
				bool canEdit = page.Document.DocSecurityFlags.CanComment;

				AnnotationMarkup annMarkup = ann as AnnotationMarkup;
				if ( annMarkup != null )
				{
					isGrouped = annMarkup.IsGrouped;
					isGroupedParent = annMarkup.IsGroupedParent;
				}
				else
				{
					AnnotationWidget annWidget = ann as AnnotationWidget;
					if ( annWidget != null )
					{
						canEdit = page.Document.DocSecurityFlags.CanAddFormFields;
						AcroFormFieldSignature signatureField = annWidget.FormField as AcroFormFieldSignature;
						if ( signatureField != null )
						{
							if ( signatureField.Signature != null )
							{
								// Cannot draw selection rectangles for signed signatures
								canEdit = false;
							}
							else
							{
								// If the signature field is unsigned, the user needs the ability to add a signature field.
								canEdit = page.Document.DocSecurityFlags.CanAddSignatureFields;
							}
						}
					}
				}

				// Only draw selection within the bounding box of the parent annotation if 
				// there are no sub-annotations to draw. This prevents an unnecessary box from
				// being drawn for extremely complex annotations such as groups.
				bool showAnnSelection = isGroupedParent && !showIndividualGroupMarkups;

				// If there are multiple annotations active at once, don't draw
				// unnecessary bounding boxes around the markup. If it's the only
				// markup, and it's individually grouped, don't draw a bounding box
				// around the entire thing since we'd be drawing a box for nothing.
				bool showAnnRect = showIndividualGroupMarkups || !isGrouped;

				// Don't draw control points on a signed signature.
				bool readOnly = ann.Locked || ann.ReadOnly || !canEdit;

				if ( showAnnRect || showAnnSelection )
				{
					AnnotationMarkup annMarkupCast = ann as AnnotationMarkup;
					if ( annMarkupCast != null )
					{
						// Always show default.
						BBPointF[] annMarkupPoints = documentContext.GetAnnotationDisplayPath( annMarkupCast, annMarkupCast is AnnotationSquare ? 2 : 0 );
						for ( int j = 0; j < annMarkupPoints.Length; j++ )
						{
							// The display path is in page coordinates and is converted point by
							// point to screen coordinates before it is added as a closed figure.
							annMarkupPoints[ j ] = converter.PDFToScreen( annMarkupPoints[ j ] );
						}
						linePath.AddLines( annMarkupPoints );
						linePath.CloseFigure();
					}
					else
					{
						BBRectangleF docRect = documentContext.GetAnnotationRect( ann );

						// PMP-57464: Prevent Crash due to large annotations (exclusive to Windows 7)
						if ( docRect.Width < LARGE_ANNOTATION_EDGE_LENGTH &&
							 docRect.Height < LARGE_ANNOTATION_EDGE_LENGTH )
						{
							BBRectangleF displayRect = converter.PDFToScreen( docRect );
							linePath.AddRectangle( displayRect );
						}
					}
				}

				// The primary selection is outlined in blue and all other selected annotations in
				// grey.
				IPDFPen pen = ( ann == topAnn ) ? _penSelection : _penSelectionSecondary;

				// Linked polygons and measure counts skip the rectangle outline; cloudy polygons
				// are traced separately below with the same pen.
				if ( !isLinkedPolygon && !isGroupedAnn && ( showAnnRect || showAnnSelection ) )
				{
					g.DrawPath( pen, linePath );
				}

				// The path is created on every loop pass, so it is disposed here whether or not it
				// was drawn.
				linePath.Dispose();

				if ( showAnnRect )
				{
					AnnotationPolygon annPolygon = ann as AnnotationPolygon;
					if ( annPolygon != null && annPolygon.IsCloudy )
					{
						annPolygon.DrawShape( g, pen, converter.PDFToScreen );
					}
				}

				// Draw points for group bounding box
				IReadOnlyList<DradeZa.Annotations.ControlPoint> groupControlPointArray = ann.ControlPointsGroup;
				// Group bounding box handles are drawn only for a grouped parent shown as one
				// unit, or for capture callouts.
				if ( ( showAnnSelection || isCaptureCallout ) && groupControlPointArray != null )
				{
					foreach ( var p in groupControlPointArray )
					{
						BBPointF drawPoint = converter.PDFToScreen( p.GetScaledPointF( pCurrentScale, pCurrentScale ) );
						BBRectangleF dispRect = new BBRectangleF( drawPoint.X - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
							drawPoint.Y - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 );

						AnnotationMarkup markupAnn = ann as AnnotationMarkup;
						if ( p.BallType != ControlPoint.TypeEnum.Rotation )  // Resize handle
						{
							// Square resize handles are shrunk by one pixel on each side so they
							// look about as large as the round handles.
							dispRect.Inflate( -1, -1 );
							BBMatrix markupRotation = BBMatrix.Identity;
							// Handles of markups at angles that are not multiples of 90 degrees
							// are turned about their own centre to follow the markup, and the
							// transform is reset straight after drawing.
							if ( markupAnn != null && (int)markupAnn.Rotation % 90 != 0 )
							{
								// In the case where we do not have a primary angle (rotations of 45, 135, 225, 315...) we need to rotate each handle anchor point (drawPoint)
								// in the direction of the overall rotation of the annotation quad (ie a custom saved rotation of 15 degress is found in 
								// annotationMarkup.Rotation, not the default quad rotation.
								int degrees = (int)markupAnn.Rotation;
								markupRotation = BBMatrix.Identity;
								markupRotation.RotateAt( degrees, drawPoint );
								g.Transform = markupRotation; // (I'm pretty sure even if the resultant quad was custom saved, we should still rotate just to ensure consistency with this point)
							}

							g.FillRectangle( ( !readOnly ) ? _brushControlPointGroup : _brushControlPointReadonly, dispRect );
							g.DrawRectangle( _penControlPointOutline, dispRect );

							if ( !markupRotation.IsIdentity )
							{
								g.ResetTransform();
							}
						}
						else  // Rotation ball
						{
							if ( markupAnn != null )
							{
								BBPointF joinPoint = converter.PDFToScreen( markupAnn.RotationBoxJoinPointGroup );
								g.DrawLine( pen, drawPoint, joinPoint );
							}
							g.FillEllipse( ( !readOnly ) ? _brushControlPointRotation : _brushControlPointReadonly, dispRect );
							g.DrawEllipse( _penControlPointOutline, dispRect );
						}
					}
				}

				// Draw Handlebars first, so when we draw the Points on top of the Handlebars, the former is visible
				if ( showAnnRect && ann.ControlPointsHandlebar != null )
				{
					for ( int j = ann.ControlPointsHandlebar.Count - 1; j >= 0; j-- )
					{
						ControlPointHandleBar controlPointHandleBar = ann.ControlPointsHandlebar[ j ];
						BBPointF drawPoint = converter.PDFToScreen( controlPointHandleBar.GetScaledPointF( pCurrentScale, pCurrentScale ) );
						BBRectangleF dispRect = new BBRectangleF( drawPoint.X - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
							drawPoint.Y - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 );
						IPDFBrush brush;
						if ( readOnly )
						{
							brush = _brushControlPointReadonly;
						}
						else if ( documentContext.SelectedCutoutIndex >= 0 )
						{
							brush = ann.IsPointOnActiveCutout( controlPointHandleBar.Reference.PointF,
								documentContext.SelectedCutoutIndex ) ? _brushControlPoint : _brushControlPointSecondary;
						}
						else if ( ann == topAnn || isGroupedBottomEnabled || noAddPoints && noApointments )
						{
							brush = _brushControlPoint;
						}
						else
						{
							brush = _brushControlPointSecondary;
						}

						BBPointF offsetPoint = converter.PDFToScreen( controlPointHandleBar.Reference.GetScaledPointF( pCurrentScale,
							pCurrentScale ) );
						g.DrawLine( pen, drawPoint, offsetPoint );

						g.FillEllipse( brush, dispRect );
						g.DrawEllipse( _penControlPointOutline, dispRect );
					}
				}

				// Draw points
				if ( showAnnRect && ann.ControlPoints != null )
				{
					if ( documentContext.SelectedCutoutIndex >= 0 )
					{
						// Update cutout points.
						ann.UpdateCutoutPoints( null, false, BBPointF.Empty, BBPointF.Empty, BBPointF.Empty );
					}

					for ( int j = ann.ControlPoints.Count - 1; j >= 0; j-- )
					{
						ControlPoint controlPoint = ann.ControlPoints[ j ];
						BBPointF drawPoint = converter.PDFToScreen( controlPoint.GetScaledPointF( pCurrentScale, pCurrentScale ) );
						BBRectangleF dispRect = new BBRectangleF( drawPoint.X - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
							drawPoint.Y - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 );

						bool showOutline = true;

						IPDFBrush brush;

						switch ( controlPoint.BallType )
						{
							// Regular Points.
							case ControlPoint.TypeEnum.Normal:
								if ( documentContext.IsAnnotationSelectedInGroup( ann ) )
								{
									brush = _brushControlPointSelectedInGroup;
								}
								else
								{
									if ( documentContext.SelectedCutoutIndex >= 0 )
									{
										brush = ann.IsPointOnActiveCutout( controlPoint.PointF,
											documentContext.SelectedCutoutIndex )
											? _brushControlPoint
											: _brushControlPointSecondary;
									}
									else
									{
										// A measure count that is the primary selection still uses
										// the secondary colour unless it is the selected member of
										// its group.
										if ( ( ann == topAnn && !( ann is AnnotationMeasureCount ) ) || wasGroupedAnnSelectedInGroup ||
											noAddPoints && noApointments )
										{
											brush = _brushControlPoint;
										}
										else
										{
											brush = _brushControlPointSecondary;
										}
									}
								}
								break;
							case ControlPoint.TypeEnum.GROUP:
								brush = _brushControlPointGroup;
								showOutline = false;
								break;
							case ControlPoint.TypeEnum.Rotation:
								// if there is an add annotation or rotation interaction, then the rotation control point is
								// currently drawn by the active interaction.
								if ( !( activeInteraction is IAddAnnotation ) )
								{
									if ( !controlPoint.CaptionRotation )
									{
										AnnotationMarkup rotationMarkup = ann as AnnotationMarkup;
										if ( rotationMarkup != null )
										{
											BBPointF joinPoint = converter.PDFToScreen( rotationMarkup.RotationBoxJoinPoint );
											g.DrawLine( pen, drawPoint, joinPoint );
										}
									}
									else
									{
										AnnotationMarkup rotationMarkup = ann as AnnotationMarkup;
										if ( rotationMarkup != null )
										{
											BBPointF joinPoint = converter.PDFToScreen( rotationMarkup.CaptionRotationHandlePoint );
											g.DrawLine( pen, drawPoint, joinPoint );
										}
									}
								}
								brush = _brushControlPointRotation;
								break;
							// Square handles.
							default:
								showOutline = false;
								dispRect.Inflate( -1, -1 );

								if ( documentContext.IsAnnotationSelectedInGroup( ann ) )
								{
									brush = _brushControlPointSelectedInGroup;
								}
								else
								{
									if ( ann == topAnn || isGroupedAnn || noAddPoints && noApointments )
									{
										brush = _brushControlPoint;
									}
									else
									{
										brush = _brushControlPointSecondary;
									}
								}
								break;
						}

						// Read-only overrides every colour chosen above, so locked, read-only or
						// non-editable annotations always show grey handles.
						if ( readOnly )
						{
							brush = _brushControlPointReadonly;
						}

						// PMP-25194: Control Points are visible on top and are not drawn by Rotating Interaction
						if ( !( activeInteraction is IAddAnnotation ) || activeInteraction is AddLink )
						{
							if ( showOutline )
							{
								g.FillEllipse( brush, dispRect );
								g.DrawEllipse( _penControlPointOutline, dispRect );
							}
							else
							{
								BBMatrix controlPointRotation = BBMatrix.Identity;
								AnnotationMarkup pointMarkup = controlPoint.Annotation as AnnotationMarkup;
								if ( pointMarkup != null && (int)pointMarkup.Rotation % 90 != 0 )
								{
									// In the case where we do not have a primary angle (rotations of 45, 135, 225, 315...) we need to rotate each handle anchor point (drawPoint)
									// in the direction of the overall rotation of the annotation quad (ie a custom saved rotation of 15 degress is found in 
									// annotationMarkup.Rotation, not the default quad rotation.
									int degrees = (int)pointMarkup.Rotation;
									controlPointRotation = BBMatrix.Identity;
									controlPointRotation.RotateAt( degrees, drawPoint );
									g.Transform = controlPointRotation; // (I'm pretty sure even if the resultant quad was custom saved, we should still rotate just to ensure consistency with this point)
								}

								g.FillRectangle( brush, dispRect );
								g.DrawRectangle( _penControlPointOutline, dispRect );

								if ( !controlPointRotation.IsIdentity )
								{
									g.ResetTransform();
								}
							}
						}
					}
				}
			}
		}
		#endregion

		#region DrawControlPointSimple

		/// <summary>
		/// Call this to draw a single yellow control point outside the normal ControlPoints.
		/// </summary>
		public static void DrawControlPointSimple( APDFGraphics g, BBPointF point )
		{
			BBRectangleF dispRect = new BBRectangleF( point.X - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
				point.Y - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 );

			g.FillEllipse( _brushControlPoint, dispRect );
			g.DrawEllipse( _penControlPointOutline, dispRect );
		}
		#endregion

		#region DrawActiveControlPoint
		/// <summary>
		/// Draws only the control point under the cursor in its hover colour, on top of the handles
		/// drawn for the whole selection.
		/// </summary>
		public static void DrawActiveControlPoint( ControlPoint activeControlPoint, APDFGraphics g, IPDFToScreen converter, Page activePage, DocumentContext documentContext, float pCurrentScale )
		{
			Annotation ann = activeControlPoint.Annotation;

			// Skips points whose annotation is hidden or belongs to another page.
			if ( ann == null || ann.Hidden || ann.NoView || ann.Page.Index != activePage.Index )
			{
				return;
			}

			bool isGroupedAnn = ann is AnnotationMeasureCount;
			bool wasGroupedAnnSelectedInGroup = documentContext.ActiveSubGroup.Contains( ann ) && isGroupedAnn;

			bool noAddPoints = ( ann as AnnotationFreeText )?.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Capture;
			noAddPoints |= ( ann as AnnotationPolygon )?.Cloud9Friend != null;

			bool canEdit = activePage.Document.DocSecurityFlags.CanComment;

			AnnotationWidget annWidget = ann as AnnotationWidget;
			if ( annWidget != null )
			{
				canEdit = activePage.Document.DocSecurityFlags.CanAddFormFields;
				AcroFormFieldSignature signatureField = annWidget.FormField as AcroFormFieldSignature;
				if ( signatureField != null )
				{
					if ( signatureField.Signature != null )
					{
						// Cannot draw selection rectangles for signed signatures
						canEdit = false;
					}
					else
					{
						// If the signature field is unsigned, the user needs the ability to add a signature field.
						canEdit = activePage.Document.DocSecurityFlags.CanAddSignatureFields;
					}
				}
			}

			// Don't draw control points on a signed signature.
			bool readOnly = ann.Locked || ann.ReadOnly || !canEdit;

			// Draw just the hovered control point on top of everything to make it stand out.
			ControlPoint p;
			p = activeControlPoint;

			BBPointF drawPoint = converter.PDFToScreen( p.GetScaledPointF( pCurrentScale, pCurrentScale ) );
			BBRectangleF dispRect = new BBRectangleF( drawPoint.X - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
				drawPoint.Y - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 );

			// The primary annotation is the first active one on the page; with none found, this
			// point is treated as primary.
			Annotation firstAnnotation = documentContext.ActiveAnnotations
				.FirstOrDefault( a => a.IsOnPage( activePage ) );

			bool thisIsFirst = firstAnnotation == null || ann == firstAnnotation;

			bool showOutline = true;
			IPDFBrush brush;
			switch ( p.BallType )
			{
				// Regular Points.
				case ControlPoint.TypeEnum.Normal:
					if ( documentContext.IsAnnotationSelectedInGroup( ann ) )
					{
						brush = _brushControlPointSelectedInGroupOver;
					}
					else
					{
						if ( documentContext.SelectedCutoutIndex >= 0 )
						{
							brush = ann.IsPointOnActiveCutout( p.PointF, documentContext.SelectedCutoutIndex )
								? _brushControlPointOver : _brushControlPointSecondaryOver;
						}
						else
						{
							// Unlike the full handle pass, the capture callout and linked polygon
							// check here is on this annotation alone.
							if ( ( thisIsFirst && !( ann is AnnotationMeasureCount ) ) || wasGroupedAnnSelectedInGroup || noAddPoints )
							{
								brush = _brushControlPointOver;
							}
							else
							{
								brush = _brushControlPointSecondaryOver;
							}
						}
					}
					break;
				case ControlPoint.TypeEnum.GROUP:
					brush = _brushControlPointGroupOver;
					showOutline = false;
					break;
				case ControlPoint.TypeEnum.Rotation:
					brush = _brushControlPointRotationOver;
					break;
				// Square handles.
				default:
					showOutline = false;
					dispRect.Inflate( -1, -1 );

					if ( documentContext.IsAnnotationSelectedInGroup( ann ) )
					{
						brush = _brushControlPointSelectedInGroupOver;
					}
					else
					{
						if ( thisIsFirst || isGroupedAnn || noAddPoints )
						{
							brush = _brushControlPointOver;
						}
						else
						{
							brush = _brushControlPointSecondaryOver;
						}
					}
					break;
			}

			if ( readOnly )
			{
				brush = _brushControlPointReadonly;
			}

			AInteraction curMode = _inputManager.CurrentInteraction;

			// This check comes after the brush is chosen, so during add interactions other than
			// adding a link nothing is drawn.
			if ( curMode is IAddAnnotation && !( curMode is AddLink ) )
			{
				// Let the adding interaction draw the rotation handle in this case.
				return;
			}

			if ( showOutline )
			{
				g.FillEllipse( brush, dispRect );
				g.DrawEllipse( _penControlPointOutline, dispRect );
			}
			else
			{
				BBMatrix controlPointRotation = BBMatrix.Identity;
				AnnotationMarkup annMarkup = p.Annotation as AnnotationMarkup;
				if ( annMarkup != null && (int)annMarkup.Rotation % 90 != 0 )
				{
					// In the case where we do not have a primary angle (rotations of 45, 135, 225, 315...) we need to rotate each handle anchor point (drawPoint)
					// in the direction of the overall rotation of the annotation quad (ie a custom saved rotation of 15 degress is found in 
					// annotationMarkup.Rotation, not the default quad rotation.
					int degrees = (int)annMarkup.Rotation;
					controlPointRotation = BBMatrix.Identity;
					controlPointRotation.RotateAt( degrees, drawPoint );
					g.Transform = controlPointRotation; // (I'm pretty sure even if the resultant quad was custom saved, we should still rotate just to ensure consistency with this point)
				}

				g.FillRectangle( brush, dispRect );
				g.DrawRectangle( _penControlPointOutline, dispRect );

				if ( !controlPointRotation.IsIdentity )
				{
					g.ResetTransform();
				}
			}
		}

		#endregion

		#region DrawButtons and control point section

		/// <summary>
		/// Disposes every cached pen and brush and clears its field; null fields are skipped, so
		/// this works on the first call too.
		/// </summary>
		private static void DisposePensAndBrushes()
		{
			_penSelection?.Dispose();
			_penSelection = null;

			_penSelectionSecondary?.Dispose();
			_penSelectionSecondary = null;

			_penFocused?.Dispose();
			_penFocused = null;

			_penControlPointOutline?.Dispose();
			_penControlPointOutline = null;

			_brushControlPoint?.Dispose();
			_brushControlPoint = null;

			_brushControlPointOver?.Dispose();
			_brushControlPointOver = null;

			_brushControlPointSecondary?.Dispose();
			_brushControlPointSecondary = null;

			_brushControlPointSecondaryOver?.Dispose();
			_brushControlPointSecondaryOver = null;

			_brushControlPointGroup?.Dispose();
			_brushControlPointGroup = null;

			_brushControlPointGroupOver?.Dispose();
			_brushControlPointGroupOver = null;

			_brushControlPointSelectedInGroup?.Dispose();
			_brushControlPointSelectedInGroup = null;

			_brushControlPointSelectedInGroupOver?.Dispose();
			_brushControlPointSelectedInGroupOver = null;

			_brushControlPointReadonly?.Dispose();
			_brushControlPointReadonly = null;

			_brushControlPointRotation?.Dispose();
			_brushControlPointRotation = null;

			_brushControlPointRotationOver?.Dispose();
			_brushControlPointRotationOver = null;
		}

		#endregion
	}
}
