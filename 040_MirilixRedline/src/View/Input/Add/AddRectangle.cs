/*
 * Turns a rectangle reported by the base rectangle selector into a new square annotation on the
 * active page. The constructor subscribes OnSelectRectangleHandler to the inherited
 * OnSelectRectangle event, and each rectangle that event reports goes to CreateRectangle.
 * CreateRectangle copies the current default square's data onto the new square, converts the
 * screen rectangle to PDF space, snaps it and rebuilds the square. While a drag is under way,
 * Paint outlines the rectangle in the default square's color. BuildTempAnnotation makes sure a
 * square default exists, so that color and data can come from it.
 */
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Redline.View.Input.Select;
using Mirilix.Redline.Properties;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Add
{
    public class AddRectangle : SelectRectangle, IAddAnnotation
    {
        /// <summary>
        /// Loaded once in the constructor and handed out unchanged by the Cursor property.
        /// </summary>
        private System.Windows.Forms.Cursor m_oAddOvalCursor;

        public AddRectangle(Redline pRedline)
            : base(pRedline)
        {
            m_oAddOvalCursor = DefaultInteraction.LoadCursor("Rectangle.cur");
            // Without this subscription, rectangles reported by the base selector would create
            // nothing.
            OnSelectRectangle += new SelectRectangleHandler(OnSelectRectangleHandler);
        }

        public override string Message
        {
            get
            {
                return Resources.AddRectangleMessage();
            }
        }

        public override System.Windows.Forms.Cursor Cursor
        {
            get
            {
                return m_oAddOvalCursor;
            }
        }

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

        /// <summary>
        /// Called when the rectangle is selected.
        /// </summary>
        /// <param name="pRect">The p rect.</param>
        void OnSelectRectangleHandler(Rectangle pRect, bool pbFinal)
        {
            // pbFinal is ignored, so a square is created for every rectangle the event reports;
            // the integer screen Rectangle widens implicitly to RectangleF.
            this.CreateRectangle(pRect);
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        protected virtual void CreateRectangle(RectangleF pRect)
        {
            DocumentView l_oDocView = this.ActiveDocumentView;
            PDFDocumentTab l_oPDFTab = l_oDocView.DocumentTab as PDFDocumentTab;
            // Annotations are only added on PDF tabs; on any other tab the rectangle is dropped
            // and no square is created.
            if (l_oPDFTab == null)
                return;

            AnnotationSquare l_oSquare = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Square)
            as AnnotationSquare;

            // set properties
            if (m_oRedline.AnnotationDefault is AnnotationSquare)
            {
                // Style is copied only when the default is itself a square; otherwise the new
                // square keeps whatever AddAnnotation gave it.
                l_oSquare.SetData(m_oRedline.AnnotationDefault.GetData(false), false);
            }

            // The screen rectangle is converted to PDF coordinates first and then snapped in PDF
            // space, so the stored rectangle is in page units.
            l_oSquare.RectangleF = m_oRedline.PointSnapper.GetSnapRectanglePDF(l_oDocView, l_oDocView.ScreenToPDF(pRect));

            // Rebuild runs after both the copied data and the rectangle are set, so it sees their
            // final values.
            l_oSquare.Rebuild();

            if (m_oRedline.DefaultAnnotationIsAutoSyncPanel)
            {
                m_oRedline.PropertiesToolbarWidget.SetDefaultAnnotation(l_oSquare);
            }

            // In single-add mode the new square becomes the tab's active annotation and the tool
            // hands back to the session's default interaction mode; in multiple-add mode the tool
            // stays active and the views are only marked dirty so the new square shows.
            if (!m_oRedline.AddMultipleAnnotationMode)
            {
                // Set modified rectangle as active annotation
                l_oPDFTab.TabInfo.ActiveAnnotation = l_oSquare;

                // Select the new cursor
                m_oRedline.CurrentInteractionMode = m_oRedline.ARXSession.DefaultInterractionMode;
            }
            else
            {
                m_oRedline.DirtyAllViews();
            }
        }

        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            m_oRedline.PointSnapper.DrawSnapContentWidget(pDocumentView, pGraphics);

            // Red is the fallback outline color when the default annotation is not a square.
            if (m_bGettingRectangle)
            {
                Color l_oPenColor = Color.Red;
                AnnotationSquare l_oAnnotSquare = m_oRedline.AnnotationDefault as AnnotationSquare;
                if (null != l_oAnnotSquare)
                {
                    l_oPenColor = l_oAnnotSquare.Color;
                }
                Pen l_oPen = new Pen(l_oPenColor, 1);
                pGraphics.DrawRectangle(l_oPen, this.GetRectangle());
                l_oPen.Dispose();
            }
        }

        public virtual void BuildTempAnnotation()
        {
            // A new square default is created only when the current default is not a square, so
            // repeated calls keep existing square settings.
            if (!(m_oRedline.AnnotationDefault is AnnotationSquare))
            {
                // Create Square annotation.
                Annotation l_oSquare = m_oRedline.AnnotationDefaultable.AddAnnotation(AnnotationTypeEnu.Square);

                m_oRedline.AnnotationDefault = l_oSquare;

                m_oRedline.AnnotationDefault.Rebuild();
            }
        }
    }
}
