/*
 * Runs the interaction mode that creates and edits hyperlink annotations on PDF pages, built on
 * AddField. A text selection is handed to the selected-text object to become a link. A rectangle
 * selection, or a double-click on an image area, makes a new link annotation. Double-clicking an
 * existing link lets the user replace its click action. Each change sits in an undo transaction
 * that is kept only when the action dialog returns an action. After a change, the mode is set back
 * to adding links and the review manager is notified.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.PDFGraphics;
using DradeZa.Annotations;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Dialogs.Actions;
using System.Drawing;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.View.Input.Add
{
	public class AddLink : AddField
	{
		public AddLink(Redline pRedline)
			: base(pRedline)
		{
		}

		protected override InteractionModeEnu AddMode
		{
			get { return InteractionModeEnu.AddLink; }
		}

		protected override InteractionModeEnu EditMode
		{
			get { return InteractionModeEnu.EditLink; }
		}

		/// <summary>
		/// Only hyperlinks with an empty QuadPoints list can be edited in this mode.
		/// </summary>
		protected override bool AllowEditMode(Annotation pAnn)
		{
			return pAnn is AnnotationHyperlink &&
				((AnnotationHyperlink)pAnn).QuadPoints.Count == 0;
		}

		protected override bool AllowTextSelect
		{
			get { return true; }
		}

		protected override void EnterMode()
		{
			// The flag is static, so it shows outlines on every hyperlink annotation until
			// ExitMode clears it.
			AnnotationHyperlink.SHOW_OUTLINE_MODE = true;
		}

		protected override void ExitMode()
		{
			AnnotationHyperlink.SHOW_OUTLINE_MODE = false;
		}

		protected override bool ValidateFieldType(Annotation pAnnotation)
		{
			return pAnnotation is AnnotationHyperlink;
		}

		protected override bool ValidateSecurity(DocSecurityFlags pFlags)
		{
			return pFlags.CanComment;
		}

		public override string Message
		{
			get { return Mirilix.Redline.Properties.Resources.EditHyperlinkToAddNewHyperlink; }
		}

		public override bool InterceptDelete
		{
			get { return false; }
		}

		internal override void ProcessFieldDoubleClick(System.Windows.Forms.MouseEventArgs e, PDFTabInfo pPDFTabInfo, Annotation pAnnotation)
		{
			base.ProcessFieldDoubleClick(e, pPDFTabInfo, pAnnotation);

			AnnotationHyperlink lLink = pAnnotation as AnnotationHyperlink;
			if (lLink != null)
			{
				AAction lAction = null;
				// If the dialog returns null, the early return still runs the finally block, which
				// cancels the undo transaction. The mode reset and review notification below are
				// then skipped.
				try
				{
					m_oRedline.UndoManager.Begin(lLink.Doc, Mirilix.Redline.Properties.Resources.ModifyHyperlink, pPDFTabInfo.Layer);

					m_oRedline.ExitTextField();

					AAction lOldAction = lLink.ActionClick;

					// The dialog gets the link's current action. A null result leaves the link
					// unchanged.
					lAction = DialogActions.GetAction(m_oRedline, lLink.Doc, lOldAction);
					if (lAction == null)
					{
						return;
					}

					lLink.Edit();
					lLink.ActionClick = lAction;
					lLink.Rebuild();
				}
				finally
				{
					if (lAction != null)
					{
						m_oRedline.UndoManager.End(lLink.Doc);
					}
					else
					{
						m_oRedline.UndoManager.Cancel(lLink.Doc);
					}
				}

				// The mode is assigned only when it differs from add-link.
				if (m_oRedline.CurrentInteractionMode != InteractionModeEnu.AddLink)
				{
					m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddLink;
				}

				m_oRedline.NotifyReviewManager(lLink.Doc);
			}
		}

		public override void DoubleClick(MouseEventArgs e)
		{
			Page lPage = m_oRedline.ActivePage;
			if (lPage != null)
			{
				PDFImageData lImageData = lPage.ImageData;
				if (lImageData != null)
				{
					DocumentView lDocView = ActiveDocumentView;
					PointF lScreenPoint = e.Location;
					PointF lPDFPoint = lDocView.ScreenToPDF(lScreenPoint);

					List<RectangleF> lRectangles;
					// Only the first rectangle found under the click is used. It is converted back
					// to screen units because OnSelectGeneric expects a screen rectangle and
					// converts it to PDF space itself.
					if (lImageData.FindImageRectangles(lPDFPoint, out lRectangles))
					{
						if (lRectangles.Count > 0)
						{
							RectangleF lScreenBounds = lDocView.PDFToScreen(lRectangles[0]);
							OnSelectGeneric(lScreenBounds, false);
						}
					}
				}
			}

			// Reset runs whether or not a link was created.
			Reset();
		}

		protected override void OnSelectText(List<RectangleF> pSelectedText)
		{
			m_oRedline.SelectedText.HyperlinkSelectedText();

			if (m_oRedline.CurrentInteractionMode != InteractionModeEnu.AddLink)
			{
				m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddLink;
			}
		}

		protected override void OnSelectGeneric(RectangleF pRectangle, bool pRightToLeft)
		{
			DocumentView lActiveDocView = ActiveDocumentView;

			PDFDocumentTab lPdfDocTab = lActiveDocView.DocumentTab as PDFDocumentTab;
			// Links are added only on PDF document tabs. Any other tab returns before an undo
			// transaction is opened.
			if (lPdfDocTab == null)
			{
				return;
			}

			Page lPage = m_oRedline.ActivePage;
			RectangleF lConvertedRectF = lActiveDocView.ScreenToPDF(pRectangle);
			AAction lAction = null;

			// Begin is called outside the try block. So the finally block, which ends or cancels
			// the transaction, only runs once a transaction is open.
			m_oRedline.UndoManager.Begin(lPdfDocTab.Document, Mirilix.Redline.Properties.Resources.AddLink, lPdfDocTab.CurrentPDFTabInfo.Layer);

			m_oRedline.ExitTextField();

			try
			{
				lAction = DialogActions.GetAction(m_oRedline, lPdfDocTab.Document, null);
				if (lAction == null)
				{
					return;
				}

				// The new link takes the selection rectangle in PDF coordinates, a zero border
				// width and the chosen action. Rebuild is called after all properties are set.
				AnnotationHyperlink lLink = lPage.AddAnnotation(AnnotationTypeEnu.Link) as AnnotationHyperlink;
				lLink.RectangleF = lConvertedRectF;
				lLink.BorderWidth = 0;
				lLink.ActionClick = lAction;
				lLink.Rebuild();
			}
			finally
			{
				if (lAction != null)
				{
					m_oRedline.UndoManager.End(lPdfDocTab.Document);
				}
				else
				{
					m_oRedline.UndoManager.Cancel(lPdfDocTab.Document);
				}
			}

			if (m_oRedline.CurrentInteractionMode != InteractionModeEnu.AddLink)
			{
				m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddLink;
			}

			// This is reached only when an action was chosen, because a null action returns
			// earlier inside the try block.
			m_oRedline.NotifyReviewManager(lPage.Doc);
		}
	}
}
