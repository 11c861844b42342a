/*
 * Adds an ellipse annotation by reusing the rubber-band rectangle from SelectRectangle. While the
 * rectangle is being dragged, it previews an ellipse inside it. When the base class raises
 * OnSelectRectangle, it creates an AnnotationCircle on the active page, sized to the snapped
 * rectangle in PDF coordinates. Styling is copied from Redline.CurrentAnnotation when that is a
 * circle, and BuildTempAnnotation provides one on the temporary page. Afterwards the mode either
 * stays active or selects the new circle and returns to the default interaction mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input.Select;

namespace Mirilix.Redline.View.Input.Add
{
    public class AddCircle : SelectRectangle, IAddAnnotation
    {
        private Cursor m_oCursor;

        public AddCircle(Redline pRedline)
            : base(pRedline)
        {
            // The cursor is loaded once per instance, and the Cursor override returns it.
            m_oCursor = LoadCursor("Ellipse.cur");
            OnSelectRectangle += new SelectRectangleHandler(m_oSelectRectangle);
        }

        public override Cursor Cursor { get { return m_oCursor; } }

        protected override bool SupportSnapToGrid
        {
            get
            {
                return true;
            }
        }

        protected override bool SupportSnapToContent
        {
            get
            {
                return true;
            }
        }

        #region Properies

        public override string Message
        {
            get { return Properties.Resources.ADD_CIRCLE_MESSAGE; }
        }

        #endregion Properties

        #region Events

        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            m_oRedline.SnapManager.DrawSnapContentWidget(pDocumentView, pGraphics);

            if (m_bGettingRectangle)
            {
                // Red is used when the current annotation is not a circle.
                Color color = Color.Red;
                AnnotationCircle annotation = m_oRedline.CurrentAnnotation as AnnotationCircle;
                if (annotation != null)
                {
                    color = annotation.Color;
                }

                Pen pen = new Pen(color, 1);

                RectangleF insideRect = GetRectangle();
                // The preview ellipse fills the dragged rectangle, and the selection rectangle is
                // drawn around it.
                pGraphics.DrawEllipse(pen, insideRect);
                pen.Dispose();

                pGraphics.DrawRectangle(m_oSelectPen, GetRectangle());
            }
        }

        #endregion Events

        /// <summary>
        /// Returns false, telling callers not to select existing annotations while this mode is
        /// active.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Overload matching the event signature. The pan flag is ignored.
        /// </summary>
        private void m_oSelectRectangle(Rectangle pScreenRect, bool pPan)
        {
            m_oSelectRectangle(pScreenRect);
        }

        private void m_oSelectRectangle(RectangleF pScreenRect)
        {
            DocumentView dv = ActiveDocumentView;
            PDFDocumentTab pdfTab = dv.DocumentTab as PDFDocumentTab;
            // Nothing is added unless the active view belongs to a PDF tab.
            if (pdfTab == null)
                return;

            AnnotationCircle circle = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Ellipse) as AnnotationCircle;

            // Properties are copied from the current circle template only when one exists, and
            // otherwise the new circle keeps what AddAnnotation gave it.
            if (m_oRedline.CurrentAnnotation is AnnotationCircle)
                circle.SetData(m_oRedline.CurrentAnnotation.GetData(false), false);

            // The screen rectangle is converted to PDF space first and then snapped, so snapping
            // works in page coordinates.
            circle.RectangleF = m_oRedline.SnapManager.GetSnapRectanglePDF(dv, dv.ScreenToPDF(pScreenRect));

            // Rebuild runs after the data and rectangle are set, so it sees the final values.
            circle.Rebuild();

            if (m_oRedline.UseDefaultProperties)
                m_oRedline.DefaultManager.SetDefaultAnnotation(circle);

            if (m_oRedline.RemainActive)
                m_oRedline.DoRemainActive();
            else
            {
                pdfTab.SelectionManager.ActiveAnnotation = circle;
                m_oRedline.CurrentInteractionMode = m_oRedline.InteractionManager.DefaultInterractionMode;
            }
        }

        public void BuildTempAnnotation()
        {
            // The current annotation is replaced only when it is not already a circle, so an
            // existing circle template keeps its settings.
            if (!(m_oRedline.CurrentAnnotation is AnnotationCircle))
            {
                m_oRedline.CurrentAnnotation = m_oRedline.getTempPage.AddAnnotation(AnnotationTypeEnu.Ellipse);
                m_oRedline.CurrentAnnotation.Rebuild();
            }
        }

    }
}
