/*
 * Turns the rectangle from the SelectRectangle base into a multiple selection. The rectangle
 * handler maps it from screen to PDF coordinates and selects every visible markup on the current
 * page that lies inside it, or that touches it when pIntersects is set. Mouse events over an
 * annotation go to the annotation-selection helpers, except while a rectangle is being dragged.
 * The constructor flag m_SelectOnly decides whether the tool stays active after a selection,
 * allows single-annotation selection and uses the right button.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using DradeZa;
using DradeZa.Annotations;

using Mirilix.Redline.Properties;

using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Select
{
	/// <summary>
	/// Class to select multiple Annotations. Used for selection rectangle.
	/// </summary>
	public class SelectMulti : SelectRectangle
	{
		private bool m_SelectOnly;

		#region Constructors ...

		public SelectMulti(Redline pRedline, bool pIsSelectMode)
			: base(pRedline)
		{
			m_SelectOnly = pIsSelectMode;
			this.OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(SelectMulti_OnSelectRectangle);
		}

		#endregion

		private void SelectMulti_OnSelectRectangle(Rectangle pRectangle, bool pIntersects)
		{
			DocumentView docView = this.ActiveDocumentView;
			PDFDocumentTab pdfView = docView.DocumentTab as PDFDocumentTab;

			if (pdfView != null)
			{
				m_oRedline.StartWaitCursor();
				try
				{
					// The active annotation is cleared first, and then the whole selection is
					// replaced by the list.
					pdfView.PreviewControl.ActiveAnnotation = null;
					
					Page page = pdfView.PreviewControl.CurrentPage;
					if (page != null)
					{

						List<Annotation> list = new List<Annotation>();


						RectangleF Rf = (RectangleF)docView.ScreenToPDF(pRectangle);
						foreach (Annotation annot in page.Annotations)
						{
							// Hidden and NoView markups are never selected.
							if (annot is AnnotationMarkup &&
								!annot.Hidden &&
								!annot.NoView)
							{

								RectangleF R = pdfView.GetAnnotationShape(annot);
								// Containment needs the whole shape inside the rectangle;
								// intersection also takes shapes that only overlap an edge.
								if (!pIntersects &&
									Rf.Contains(R))
								{
									list.Add((Annotation)annot);
								}
								else if (pIntersects &&
									Rf.IntersectsWith(R))
								{
									list.Add((Annotation)annot);

								}
							}

						}

						pdfView.PreviewControl.SelectAnnotations(list);
					}
				}
				finally
				{
					m_oRedline.StopWaitCursor();
				}
			}
            // Without select-only, the tool ends after one rectangle and the mode returns to the
            // configured default, even when pdfView was null.
            if (!this.m_SelectOnly)
            {
                m_oRedline.CurrentInteractionMode = m_oRedline.SettingsRedline.DefaultInterractionMode;
            }
		}

		#region Overridden ...

		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (pAnnotation == null)
			{
				base.MouseDownLeft(e, pAnnotation);
				return;
			}

			MouseDownLeftSelectAnnotation(e, pAnnotation);
		}

		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// Once a rectangle drag has begun, the base keeps handling the moves and the release
			// even when the pointer passes over an annotation.
			if (pAnnotation == null || m_bGettingRectangle)
			{
				base.MouseMoveLeft(e, pAnnotation);
				return;
			}

			MouseMoveLeftSelectAnnotation(e, pAnnotation);

		}

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (pAnnotation == null || m_bGettingRectangle)
			{
				base.MouseUpLeft(e, pAnnotation);
				return;
			}

			MouseUpLeftSelectAnnotation(e, pAnnotation);

		}

		public override bool SingleClick(MouseEventArgs e)
		{
			// In select-only mode the base single-click handling never runs.
			if (this.m_SelectOnly)
            {
                return true;
            }
            else
            {
                return base.SingleClick(e);
            }
		}

		#endregion

		#region Properties ...

		public override Cursor Cursor
		{
			get
			{
				return Cursors.Arrow;
			}
		}

		protected override bool SupportRightButton
		{
			get
			{
				return !m_SelectOnly;
			}
		}

		public override bool AllowAnnotationSelection
		{
			get
			{
				return m_SelectOnly;
			}
		}

		internal override bool SupportSHIFT
		{
			get
			{
				return false;
			}
		}

		public override string Message
		{
			get
			{
				return Resources.GD_MULTIPLE_SELECTION_STATUS_TEXT_;
			}
		}


		#endregion
	}
}
