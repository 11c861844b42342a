/*
 * Collects a polygon or rectangle region in PDF coordinates and offers it to callers through the
 * IGetPDF Status and AquirePoints members. The base class gathers the shape and raises
 * OnSelectPolygon. SelectPoly then clips the shape to the active page's crop box, stores the
 * vertices and sets the status to Complete. If no part of the shape lies on the page, the status
 * stays InProgress. The status becomes Cancelled when the application closes, the interaction mode
 * switches, or the select moves to another document while in progress. The next left press clears
 * a finished or cancelled region from the screen and restarts. Invalidation goes through
 * InvalidateC, so it runs on the invoker's thread.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input.Get;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.JavaScript;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Properties;
using BBPoint = Mirilix.Core.Graphics.BBPoint;
using Region = System.Drawing.Region;
using BBPointF = Mirilix.Core.Graphics.BBPointF;

namespace Mirilix.Framework.View.Input.Select
{
    /// <summary>
    /// Allows user to specify a rectangular or polygon region on the screen
    /// </summary>
    public class SelectRegion : SelectPolyOrRectangle, IGetPDF
    {
        #region Private Fields
        /// <summary>
        /// Read in OnBeforeDocumentContextSwitch. Moving to another document keeps the select going
        /// only when this is true and no vertices are stored yet.
        /// </summary>
        private bool m_bAllowDocumentSwitching;
        /// <summary>
        /// Vertices of the last completed region in PDF coordinates, clipped to the crop box. Only
        /// SelectPoly and Init replace or clear it.
        /// </summary>
        private List<BBPointF> m_ptfVerts;
        /// <summary>
        /// Callers read it through Status. Paint also uses it to decide whether anything is drawn.
        /// </summary>
        private GetStatusEnu m_status;
        #endregion
        #region Constructors

        /// <summary>
        /// Subscribing to its own polygon event is what sends each finished shape to SelectPoly.
        /// </summary>
        public SelectRegion(string pKey) : base(pKey)
        {
            m_status = GetStatusEnu.InProgress;
            m_ptfVerts = new List<BBPointF>();
            m_bAllowDocumentSwitching = false;
            Redline.Core.OnRedlineClosing += RedlineClosing;
            OnSelectPolygon += SelectPoly;
            Reset();
        }
        #endregion

        #region IInteraction Members

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        public override Cursor Cursor
        {
            get
            {
                return CURSOR_CROSSHAIR;
            }
        }

        public override string Message
        {
            get
            {
                return Resources.StrSelectRegion;
            }
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region IGetPDF

        /// <summary>
        /// Allows you to switch documents in the middle of a select
        /// This is primarily used to allow AF Selects on a split view.
        /// </summary>
        public bool AllowDocumentSwitching
        {
            get
            {
                return m_bAllowDocumentSwitching;
            }
            set
            {
                m_bAllowDocumentSwitching = value;
            }
        }
        #endregion

        #region Overrides

        protected override bool AllowCurves
        {
            get
            {
                return false;
            }
        }

        protected override bool AllowCrossTouching
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Public Methods

        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        private void RedlineClosing()
        {
            m_status = GetStatusEnu.Cancelled;
        }

        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld,
            DocumentContext pDocumentContextNew)
        {
            // Example: with switching allowed and no vertices, moving to another document keeps
            // the select running. With vertices stored, or with switching not allowed, it is
            // cancelled. A context change within the same document never cancels it.
            if (!m_bAllowDocumentSwitching || m_ptfVerts.Count > 0)
            {
                if (pDocumentContextOld != null
                    && pDocumentContextNew != null
                    && pDocumentContextOld.Document == pDocumentContextNew.Document)
                    return;


                // Only an unfinished select is cancelled. A Complete status survives the switch,
                // so its points can still be read.
                if (m_status == GetStatusEnu.InProgress)
                {
                    m_status = GetStatusEnu.Cancelled;
                }
            }
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Any mode change cancels an unfinished select but leaves a completed one as it is.
            if (m_status == GetStatusEnu.InProgress)
                m_status = GetStatusEnu.Cancelled;
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas pActiveDocumentCanvas = ActiveDocumentCanvas;
            if (pActiveDocumentCanvas != null)
                pActiveDocumentCanvas.DrawBuffer.PageClick(e);

            // A press after Complete or Cancelled first repaints the old region's screen box,
            // grown by 2 pixels on each side, and then restarts as InProgress. The stored vertices
            // are not cleared here.
            if (m_status != GetStatusEnu.InProgress)
            {
                if (pActiveDocumentCanvas != null)
                {
                    BBRectangleF bbRectangleF = GraphicUtil.FindBoundingBoxPoints(m_ptfVerts);
                    BBRectangleF screen = pActiveDocumentCanvas.PDFToScreen(bbRectangleF);
                    screen.Inflate(2f, 2f);
                    using (Region region = new Region(screen.ToGDI()))
                        InvalidateC(region);
                }
                m_status = GetStatusEnu.InProgress;
            }
            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
            Redline.Core.UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, true, false, true);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Unlike a new press, Init also discards the stored vertices.
        /// </summary>
        public override void Init()
        {
            m_status = GetStatusEnu.InProgress;
            m_ptfVerts.Clear();
        }
        #endregion

        #region IGetPDF

        /// <summary>
        /// Returns the Status of the Interaction
        /// </summary>
        public GetStatusEnu Status
        {
            get
            {
                return m_status;
            }
        }

        /// <summary>
        /// Gets the captured Points
        /// </summary>
        public BBPointF[] AquirePoints()
        {
            // ToArray returns a new array, so callers cannot change the stored list through it.
            return m_ptfVerts.ToArray();
        }
        #endregion
        #region Private Helper Methods

        /// <summary>
        /// Called when the user selects a polygon.
        /// </summary>
        /// <param name="pVertices">Polygon vertices in PDF coords</param>
        private void SelectPoly(List<PolyPointItem> pVertices)
        {
            // Without an active page the event is ignored and the status stays as it was.
            Page page = Redline.Core.ActivePage;
            if (page == null)
                return;

            if (pVertices != null)
            {
                List<BBPointF> list = new List<BBPointF>();
                foreach (PolyPointItem current in pVertices)
                {
                    list.Add(current.Point);
                }
                Polygon rhs = Polygon.FromRectangle(page.CropBox);
                // Intersecting with the crop box keeps only the part of the shape that lies on the
                // page.
                Polygon polygon = Polygon.Clip(new Polygon(list), rhs, PolygonClipModeEnu.Intersection);
                // If nothing overlaps the page, no points are stored, the status goes back to
                // InProgress and the crop box area is repainted.
                if (polygon == null || polygon.IsEmpty())
                {
                    m_status = GetStatusEnu.InProgress;
                    using (Region region = new Region(page.CropBox.ToGDI()))
                        InvalidateC(region);
                    return;
                }

                m_ptfVerts = polygon.ToPointFs();

                // Coordinates that are exactly zero are nudged to 0.1.
                for (int i = 0; i < m_ptfVerts.Count; i++)
                {
                    BBPointF ptf = m_ptfVerts[i];

                    if (BBMath.IsZero(ptf.X))
                    {
                        ptf.X = 0.1f;
                    }

                    if (BBMath.IsZero(ptf.Y))
                    {
                        ptf.Y = 0.1f;
                    }
                    m_ptfVerts[i] = ptf;
                }
            }
            else
            {
                // A null list stands for the whole crop box. Its corners are stored in the order
                // bottom-left, bottom-right, top-right, top-left.
                m_ptfVerts = new List<BBPointF>();
                BBRectangleF cropBox = page.CropBox;
                m_ptfVerts.Add(new BBPointF(cropBox.Left, cropBox.Bottom));
                m_ptfVerts.Add(new BBPointF(cropBox.Right, cropBox.Bottom));
                m_ptfVerts.Add(new BBPointF(cropBox.Right, cropBox.Top));
                m_ptfVerts.Add(new BBPointF(cropBox.Left, cropBox.Top));
            }
            // Reset follows, but m_ptfVerts is private to this class, so the base Reset cannot
            // clear it and the points stay available to AquirePoints.
            m_status = GetStatusEnu.Complete;
            Reset();
        }

        private delegate void InvalidateDelegate(Region reg);

        /// <summary>
        /// Called off the invoker's thread, it calls itself again through Invoke and returns, so
        /// Invalidate always runs on the invoker's thread.
        /// </summary>
        private void InvalidateC(Region reg)
        {
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().Invoke(new InvalidateDelegate(InvalidateC), new[] {reg});
                return;
            }
            ActiveDocumentCanvas.Invalidate(reg);
        }
        #endregion

        #region Paint

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // A cancelled select draws nothing, which hides a region left behind by a mode or
            // document switch.
            switch (m_status)
            {
                    case GetStatusEnu.InProgress:
                    case GetStatusEnu.Complete:
                    base.Paint(pDocumentCanvas, pGraphics);
                    break;
            }
        }
        #endregion
    }
}
