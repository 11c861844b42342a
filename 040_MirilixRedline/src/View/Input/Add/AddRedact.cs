/*
 * Turns a user's selection into redaction annotations on the active page, from a dragged
 * rectangle, selected text, or image areas found by a double-click. Each of these paths calls
 * CreateAnnotation with flags that say whether the rectangles are in screen coordinates and
 * whether they are snapped. When more than one rectangle arrives, the additions are wrapped in one
 * undo group so they undo together. A redaction held as the temporary annotation, which
 * BuildTempAnnotation creates when needed, supplies the data copied onto each new annotation.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Redline.View.Input.Add
{
	public class AddRedact : Select.SelectText, IAddAnnotation
	{
		#region CONSTRUCTOR

		public AddRedact( Redline pRedline )
			: base( pRedline )
		{ }

		#endregion CONSTRUCTOR

		#region PUBLIC METHODS

		public override string Message
		{
			get
			{
				return Resources.STR_INPUT_REDACT;
			}
		}

		public override void Init()
		{
			// Generic rectangle selection is switched on before base initialization runs;
			// OnSelectText switches it off again once text is picked.
			this.GenericSelection = true;
			base.Init();
		}

		#endregion PUBLIC METHODS

		#region PROTECTED METHODS

		protected override bool SupportSnapToGrid
		{
			get
			{
				return true;
			}
		}

		#endregion PROTECTED METHODS

		#region OVERRIDES

		public override bool GenericSelectionSupported
		{
			get
			{
				return true;
			}
		}

		public override bool UseTextBoxAsDefault
		{
			get
			{
				return false;
			}
		}

		public override bool InterceptShift
		{
			get
			{
				return false;
			}
		}

		internal override bool IsCursorSupported
		{
			get
			{
				return false;
			}
		}

		public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}

		protected override void OnSelectGeneric( RectangleF pRectangle, bool pRightToLeft )
		{
			// A dragged rectangle is in screen coordinates, so it is converted to PDF space and
			// goes through grid snapping.
			CreateAnnotation( new List<RectangleF> { pRectangle }, true, false, false );
		}

		protected override void OnSelectText( List<RectangleF> pSelectedText )
		{
			// Text hits leave generic mode, and their rectangles are used as PDF coordinates
			// without snapping.
			this.GenericSelection = false;
			CreateAnnotation( pSelectedText, false, true, false );
		}

		public override void DoubleClick( MouseEventArgs e )
		{
			Page page = m_oRedline.ActivePage;
			if ( page != null )
			{
				PDFImageData pdfImageData = page.ImageData;
				List<RectangleF> rects;
				// The click is converted to PDF space before the image lookup, and the image
				// rectangles found are used as PDF coordinates without snapping.
				if ( pdfImageData != null && pdfImageData.FindImageRectangles( ActiveDocumentView.ScreenToPDF( e.Location ), out rects ) )
				{
					CreateAnnotation( rects, false, false, true );
				}
			}
			// Reset runs whether or not an image was hit.
			this.Reset();
		}

		protected override bool RefreshAfterDoubleClick
		{
			get
			{
				return false;
			}
		}

		public override void MouseMove( DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation )
		{

			PDFDocumentTab tab = pDocumentView.DocumentTab as PDFDocumentTab;
			if ( tab == null )
			{
				return;
			}

			PDFTabInfo info = tab.Info;
			Page cur = info.CurrentPage;

			PointF p = pDocumentView.ScreenToPDF( e.Location );
			TriggerItem ti = new TriggerItem( p, TriggerItem.TriggerItemEnu.MOUSEMOVE, e );

			// The page processes the move trigger at the tab's rotation and scale, and the
			// annotation it returns is what the base class receives in place of the caller's
			// pAnnotation.
			Annotation ret = cur.ProcessTrigger( ti, info.Rotation, info.Scale * Redline.BaseScaleX, info.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown );

			base.MouseMove( pDocumentView, e, ret );
		}

		private void CreateAnnotation( List<RectangleF> pRectangles, bool pScreenCoord, bool pSelectedText, bool pSelectImage )
		{
			DocumentView docView = ActiveDocumentView;

			PDFDocumentTab tab = docView.DocumentTab as PDFDocumentTab;
			if ( tab == null )
			{
				return;
			}

			int count = pRectangles.Count;

			// An empty list returns before any undo group is opened, so nothing needs closing.
			if ( count == 0 )
			{
				return;
			}

			// assume we're adding a lot of annotations
			bool bManyAnnotations = count > 1;

			// Only more than one rectangle opens an explicit undo group, and the finally block
			// ends it under the same condition, so Begin and End stay paired even if an addition
			// throws.
			if ( bManyAnnotations )
			{
				// The undo label is picked by source: text first, then image, otherwise a
				// multiple-rectangle label.
				if ( pSelectedText )
				{
					m_oRedline.UndoManager.Begin( m_oRedline.ActiveDocument, Resources.STR_BEGIN_REDACT_ADD_TEXT, tab.Info.CurrentPosition );

				}
				else if ( pSelectImage )
				{
					m_oRedline.UndoManager.Begin( m_oRedline.ActiveDocument, Resources.STR_BEGIN_REDACT_ADD_IMAGE, tab.Info.CurrentPosition );
				}
				else
				{
					m_oRedline.UndoManager.Begin( m_oRedline.ActiveDocument, Resources.STR_BEGIN_REDACT_ADD_MULTIPLE, tab.Info.CurrentPosition );
				}
			}

			try
			{
				foreach ( RectangleF temp in pRectangles )
				{

					AnnotationRedact r = m_oRedline.ActivePage.AddAnnotation( AnnotationTypeEnu.REDACT ) as AnnotationRedact;

					// Data of a temporary redaction is copied onto each new annotation before its
					// rectangle is set.
					if ( m_oRedline.TemporaryAnnotation is AnnotationRedact )
					{
						r.SetData( m_oRedline.TemporaryAnnotation.GetData( false ), false );
					}

					RectangleF rect = temp;
					if ( pScreenCoord )
					{
						rect = docView.ScreenToPDF( temp );
					}

					// Each side grows by half a unit, e.g. a 10 by 4 rectangle at (100, 200)
					// becomes 11 by 5 at (99.5, 199.5).
					rect.Inflate( 0.5f, 0.5f );

					if ( pSelectedText || pSelectImage )
					{
						r.RectangleF = rect;
					}
					else
					{
						// Only generic drags are snapped; text and image rectangles keep their
						// exact inflated bounds.
						r.RectangleF = m_oRedline.SnapManager.GetSnapRectanglePDF( docView, rect );
					}

					r.Rebuild();

					// With Overrides set, each new redaction is handed to the tool defaults.
					if ( m_oRedline.Overrides )
					{
						m_oRedline.ToolDefaults.SetDefaultAnnotation( r );
					}
				}
			}
			finally
			{
				if ( bManyAnnotations )
				{
					m_oRedline.UndoManager.End( m_oRedline.ActiveDocument );
				}
			}

			// Markup is hidden once, after every rectangle has been added.
			m_oRedline.HideMarkup();
		}

		public void BuildTempAnnotation()
		{
			// A new temporary redaction is created on the temporary page only when the current
			// temporary annotation is not already a redaction.
			if ( !( m_oRedline.TemporaryAnnotation is AnnotationRedact ) )
			{
				m_oRedline.SetTemporaryAnnotation( m_oRedline.TemporaryPage.AddAnnotation( AnnotationTypeEnu.REDACT ) );
				m_oRedline.TemporaryAnnotation.Rebuild();
			}
		}

		#endregion OVERRIDES
	}
}
