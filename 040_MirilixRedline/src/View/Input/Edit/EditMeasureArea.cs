/*
 * Adds caption dragging and a no-self-crossing rule to polygon editing of measure-area
 * annotations. A shift-click inside the caption's text region sets m_captionLeftDown and records
 * the text size and grab offset. While that flag is set, MouseMoveLeft only invalidates the
 * caption's old and new areas and Paint draws the caption at the cursor. MouseUpLeft turns the
 * final position into a CaptionOffset relative to CaptionPositionDefault, rebuilds and saves. All
 * other input goes to EditPoly, and ValidatePoints and MouseMoveControlPoint reject or undo point
 * moves that make edges cross.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Content;
using DradeZa.Elements;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Convert;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Graphics.Interaction;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.Util.ArxStyles;
using DradeZa.Util.GraphicUtilities;
using DradeZa.Util.Undo;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.Document;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Forms;
using Mirilix.Redline.View.Panel;
using Microsoft.Ink;
using Brush = DradeZa.Util.GraphicUtil.Brush;
using Color = DradeZa.Util.GraphicUtil.Color;
using Font = DradeZa.Util.GraphicUtil.Font;
using Pen = DradeZa.Util.GraphicUtil.Pen;
using StringFormat = DradeZa.Util.GraphicUtil.StringFormat;

// ReSharper disable CheckNamespace
namespace Mirilix.Redline.View.Input.Edit {
	public class EditMeasureArea : EditPoly {
		/// <summary>
		/// Set only by a shift-click on the caption text; while true, move, up and paint take the
		/// caption path instead of the base ones.
		/// </summary>
		bool m_captionLeftDown = false;
		/// <summary>
		/// PDF-space distance from the grab point to the caption position; subtracting it later
		/// keeps the caption from jumping so its centre sits under the cursor.
		/// </summary>
		PointF m_captionOffsetPoint;
		AnnotationMeasureArea m_selectedAnnotation = null;
		/// <summary>
		/// Preferred size of the caption text, measured once at mouse down in unscaled units; Paint
		/// multiplies it by the view scale.
		/// </summary>
		SizeF m_textSize;

		#region Constructors

		public EditMeasureArea ( Redline pRedline ) : base( pRedline ) { }

		#endregion

		#region Mouse

		public override void MouseDownLeft ( MouseEventArgs e, Annotation pAnnotation ) {
			var docView = ActiveDocumentView;
			var tabU = docView.DocumentTab as PDFDocumentTab;
			// Without a PDF tab the click is dropped and the base edit is not started either.
			if ( tabU == null ) {
				return;
			}

			//Check to see if this is a caption we are trying to edit
			if ( SHIFTDown ) {
				m_selectedAnnotation = pAnnotation as AnnotationMeasureArea;

				if ( m_selectedAnnotation != null ) {
					// If commenting is not allowed, or the annotation is read-only or locked, the
					// mode reverts and the click is consumed without reaching the base edit.
					if ( !m_selectedAnnotation.Doc.DocSecurityFlags.CanComment ) {
						m_oRedline.CurrentInteractionMode = m_oRedline.Settings.DefaultInterractionMode;
						return;
					}

					if ( m_selectedAnnotation.ReadOnly || m_selectedAnnotation.Locked ) {
						m_oRedline.CurrentInteractionMode = m_oRedline.Settings.DefaultInterractionMode;
						return;
					}

					// Holds a PDF-space point, which is what TextRegion and CaptionPosition are
					// compared with.
					PointF screenPoint = docView.ScreenToPDF( e.Location );
					if ( m_selectedAnnotation.TextRegion != null
					     && m_selectedAnnotation.TextRegion.IsVisible( screenPoint ) ) {
						PDFRichText richText = m_selectedAnnotation.RichText;
						if ( richText != null ) {
							m_captionLeftDown = true;

							//Toggle the captions visilbity off before rendering
							m_selectedAnnotation.Moving = true;

							// A practically unbounded rectangle so the measured size is not
							// limited by any layout box.
							RectangleF renderingRectangle =
								new RectangleF( float.MinValue, float.MinValue, float.MaxValue, float.MaxValue );
							GDIRTRenderer tempRenderer = new GDIRTRenderer( richText, renderingRectangle,
								ARTRenderer.DisplayModeEnu.EditWysiwyg,
								ARTRenderer.WordWrapModeEnu.DefaultEditWordWrap );

							//Set the size of the rich text to be used in the rendering
							m_textSize =
								tempRenderer.GetPreferredSize( ARTRenderer.WordWrapModeEnu.DefaultEditWordWrap );

							PointF pdfPoint = m_selectedAnnotation.ThroughTheAAMatrix( m_selectedAnnotation.CaptionPosition );
							// Example: a click at PDF (110,205) with the caption at (100,200)
							// stores an offset of (10,5).
							m_captionOffsetPoint = new PointF( screenPoint.X - pdfPoint.X, screenPoint.Y - pdfPoint.Y );

							// Both ends start at the click, so the first move measures from the
							// caption's current place.
							StartPoint = e.Location;
							EndPoint = e.Location;
							return;
						}
					}
				}
			}

			base.MouseDownLeft( e, pAnnotation );
		}

		public override void MouseMoveLeft ( MouseEventArgs e, Annotation pAnnotation ) {
			if ( m_captionLeftDown ) {
				// The union of the rectangles before and after the move is invalidated, so the old
				// caption image is erased and the new one drawn in one repaint.
				RectangleF oldRectangle = getNewTextRectangle();
				EndPoint = e.Location;
				RectangleF newRectangle = getNewTextRectangle();

				Rectangle invalidateRectangle =
					Rectangle.Round( GraphicUtil.FindBoundingBoxRectangles( new[] {oldRectangle, newRectangle} ) );

				ActiveDocumentView.Invalidate( invalidateRectangle );
			} else {
				base.MouseMoveLeft( e, pAnnotation );
			}
		}

		/// <summary>
		/// Gets the rectangle of new text during caption movement
		/// </summary>
		/// <returns>The new text rectangle area</returns>
		RectangleF getNewTextRectangle () {
			DocumentView view = ActiveDocumentView;

			// Example: offset (10,5), cursor at PDF (150,250), text 40 by 20 gives centre
			// (140,245) and rectangle (120,235,40,20) before the screen mapping and the 8-unit
			// padding on each side.
			PointF newCapPos = view.ScreenToPDF( EndPoint );
			PointF shiftCapPos = new PointF( newCapPos.X - m_captionOffsetPoint.X,
				newCapPos.Y - m_captionOffsetPoint.Y );
			// The center point. The caption is centered about this point.
			RectangleF newCaptionRectangle = new RectangleF( shiftCapPos.X - m_textSize.Width / 2,
				shiftCapPos.Y - m_textSize.Height / 2, m_textSize.Width, m_textSize.Height );
					// The newly created text rectangle

			newCaptionRectangle = view.PDFToScreen( newCaptionRectangle );
			newCaptionRectangle.Inflate( 8, 8 ); //Account for some slop in the way references are rendered

			return newCaptionRectangle;
		}

		public override void MouseUpLeft ( MouseEventArgs e, Annotation pAnnotation ) {
			if ( m_captionLeftDown ) {
				EndPoint = e.Location;
				m_captionLeftDown = false;
				//Toggle the captions visilbity back on after rendering
				m_selectedAnnotation.Moving = false;

				//Prepare the point for the undo/redo saving
				PointF screenPoint = ActiveDocumentView.ScreenToPDF( EndPoint );
				// Maps the offset-corrected point back out of the annotation's transform, into the
				// same space as CaptionPositionDefault.
				PointF offsetPointF =
					m_selectedAnnotation.BackThroughTheAAMatrix( new PointF( screenPoint.X - m_captionOffsetPoint.X,
						screenPoint.Y - m_captionOffsetPoint.Y ) );
				PointF stashedOffset = m_selectedAnnotation.CaptionPositionDefault;

				// The stored offset is relative to the default position, e.g. default (50,60) and
				// dropped point (70,65) give (20,5).
				PointF newOffset =
					new PointF( offsetPointF.X - stashedOffset.X, offsetPointF.Y - stashedOffset.Y );

				// Edit runs before the offset changes and Rebuild after it, so the annotation
				// regenerates with the new caption place before Save.
				m_selectedAnnotation.Edit();

				//Save the caption offset
				m_selectedAnnotation.CaptionOffset = newOffset;

				m_selectedAnnotation.Rebuild();
				// Cleared so a later drag cannot reuse this annotation.
				m_selectedAnnotation = null;

				m_oRedline.Settings.SetCursor( DefaultCursor );
				m_oRedline.CurrentInteractionMode = ResetInteractionMode;
				m_oRedline.Save();
			} else {
				base.MouseUpLeft( e, pAnnotation );
			}
		}

		#endregion

		#region Painting

		public override void Paint ( DocumentView pDocumentView, APDFGraphics pGraphics ) {
			//Draw the Caption Text if we are not modifying it
			if ( m_captionLeftDown ) {
				PDFDocumentTab tabXY = pDocumentView.DocumentTab as PDFDocumentTab;
				if ( tabXY == null ) {
					return;
				}

				// The transform is saved here and restored after drawing, because the rotation
				// setup and MultiplyTransform below both change it.
				Matrix origionalTransform = pGraphics.Transform;
				//Apply any rotaion factors needed
				pDocumentView.SetupGraphicsForAnnotationRotation( pGraphics, m_selectedAnnotation );

				//Get the actual rich text xaml to render
				PDFRichText richText = m_selectedAnnotation.RichText;
				if ( richText != null ) {
					PointF newCapPos = pDocumentView.ScreenToPDF( EndPoint );
					PointF shiftCapPos =
						pDocumentView.PDFToScreen( new PointF( newCapPos.X - m_captionOffsetPoint.X,
							newCapPos.Y - m_captionOffsetPoint.Y ) );
					PointF[] shiftCapPosArray = {shiftCapPos};
					//If there is a rotaion factor then apply here the the ControlPoint and not to its text
					Matrix rotMatrix = null;
					float rotation = m_selectedAnnotation.Rotation;
					// For a rotated annotation, only the caption's centre point is rotated by the
					// negative angle about the centre of the annotation's screen rectangle; the
					// text itself is not rotated by this matrix.
					if ( rotation != 0f ) {
						RectangleF boundingRect = pDocumentView.PDFToScreen( m_selectedAnnotation.Rect );
						float anchorX = boundingRect.X + boundingRect.Width / 2;
						float anchorY = boundingRect.Y + boundingRect.Height / 2;

						rotMatrix = new Matrix();
						rotMatrix.Translate( anchorX, anchorY );
						rotMatrix.Rotate( -rotation );
						rotMatrix.Translate( -anchorX, -anchorY );

						rotMatrix.TransformPoints( shiftCapPosArray );
						rotMatrix.Dispose();

						shiftCapPos = shiftCapPosArray[0];
					}


					//Setup the correct scalling for the font rendering
					PDFTabInfo tabInfo = tabXY.Info;
					float scaleX = tabInfo.Scale * Redline.BaseScaleX;
					float scaleY = tabInfo.Scale * Redline.BaseScaleY;

					// Moves the origin to the caption's top-left corner, half the scaled text size
					// from its centre, then scales into screen size and applies the tab rotation.
					rotMatrix = new Matrix();
					rotMatrix.Translate( shiftCapPos.X - m_textSize.Width / 2 * scaleX,
						shiftCapPos.Y - m_textSize.Height / 2 * scaleY );
					rotMatrix.Scale( scaleX, scaleY );
					rotMatrix.Rotate( tabInfo.Rotation );

					pGraphics.MultiplyTransform( rotMatrix );

					// Drawn at the origin because the matrix above already places and scales it.
					RectangleF translatedTextRect = new RectangleF( 0f, 0f, m_textSize.Width, m_textSize.Height );

					//Render the text
					richText.Render( pGraphics, translatedTextRect, ARTRenderer.RenderModeEnu.EditWysiwyg,
						ARTRenderer.DisplayModeEnu.EditWysiwyg );

					rotMatrix.Dispose();
				}

				//Reset the matrix back to what it was origionally
				pGraphics.Transform = origionalTransform;
			} else {
				base.Paint( pDocumentView, pGraphics );
			}
		}

		#endregion

        /// <summary>
        /// A polygon whose edges cross is rejected, on top of the base checks.
        /// </summary>
        protected override bool ValidatePoints(AnnotationPolyBase pAnnPoly) {
            if (!base.ValidatePoints(pAnnPoly)) return false;
            return !Crossed;
        }

        /// <summary>
        /// After the base move, a crossing shape makes the dragged point in m_oPoints be copied
        /// back from the annotation's stored point through its transform, undoing the move for that
        /// point.
        /// </summary>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint) {
            base.MouseMoveControlPoint(pControlPoint, pScreenPoint);
            
            if (!Crossed) return;

            AnnotationPolyBase annPoly = pControlPoint.Annotation as AnnotationPolyBase;

	        var handleBar = pControlPoint as ControlPointHandleBar;
			// A handle bar stands for the point it references, so its index is looked up through
			// Reference.
			int index = handleBar != null ? annPoly.ControlPoints.IndexOf(handleBar.Reference) : annPoly.ControlPoints.IndexOf(pControlPoint);
            if (index >= 0) {
                m_oPoints[index] = annPoly.Points[index].Clone();
                PolyPointItem p = m_oPoints[index];
                GraphicUtil.PointFHandler handleAnnPointFMove = pPoint => ((Annotation)annPoly).ThroughTheAAMatrix(pPoint);
                p.ProcessPoints(handleAnnPointFMove);
                ActiveDocumentView.Invalidate();
            }
        }

        /// <summary>
        /// Flattens curves to line segments and tests every pair of edges, the closing edge from
        /// last to first point included through the modulo.
        /// </summary>
        bool Crossed {
            get { 
                var points = GraphicUtil.FlattenCurve(m_oPoints, GraphicUtil.CurveToleranceQualityEnu.DEFAULT_TOLERANCE);
                
                for (var i = 0; i < points.Count; ++i) {
                    for (var j = i + 1; j < points.Count; ++j) {
                        PointF p;
                        // A hit at either end of edge i is ignored, so edges that only share a
                        // vertex do not count. Example: points (0,0),(10,10),(10,0),(0,10) cross
                        // at (5,5) and give true.
                        if ( GraphicUtil.LinesCross(points[i], points[(i + 1) % points.Count], points[j], points[(j + 1) % points.Count], out p) && p != points[i] && p != points[(i + 1) % points.Count] ) {
                            return true;
                        } 
                    }
                }

            return false;
            }
        }
	}
}
