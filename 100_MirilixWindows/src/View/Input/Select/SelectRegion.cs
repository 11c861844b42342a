/*
 * Lets the user outline a region on the active page and reports it as points in PDF coordinates,
 * together with a status, through IGetPDF. The status starts as InProgress. SelectPolygon sets it
 * to Complete once the drawn shape, clipped to the page crop box, is not empty. Closing Redline,
 * switching interaction mode or moving to another document sets it to Cancelled. A new left click
 * after a finished or cancelled selection erases the old outline and starts over. Paint leaves
 * drawing to the base class only while the status is InProgress or Cancelled, so no outline is
 * drawn once it is Complete.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.Support.Annotations;
using DradeZa;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.View.Input.Get;
using Mirilix.Core.Localization;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.UI.Utilities;
using DradeZa.Annotations;
using DradeZa.Security;

namespace Mirilix.Windows.View.Input.Select
{
    using Redline = Mirilix.Framework.Redline;

    public class SelectRegion : SelectPolyOrRectangle, IGetPDF
    {
        #region Private Variables
        /// <summary>
        /// Read only in OnBeforeDocumentContextSwitch, and false unless a caller sets
        /// AllowDocumentSwitching.
        /// </summary>
        private bool m_bAllowDocumentSwitching;
        /// <summary>
        /// The selected region in PDF coordinates. SelectPolygon replaces this list and Init
        /// empties it.
        /// </summary>
        private List<BBPointF> m_oPoints;
        /// <summary>
        /// Exposed through Status, and it decides what MouseDownLeft and Paint do.
        /// </summary>
        private GetStatusEnu m_eStatus;
        #endregion // Private Variables

        #region Constructor

        public SelectRegion(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_eStatus = GetStatusEnu.InProgress;
            m_oPoints = new List<BBPointF>();
            m_bAllowDocumentSwitching = false;

            // Cancels a selection that is still pending when Redline closes.
            Redline.Core.OnRedlineClosing += m_oRedline_OnRedlineClosing;

            Reset();
        }

        #endregion // Constructor

        #region ISelect Overrides

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // This tool passes the security check for every set of document flags.
            return true;
        }

        #endregion //ISelect Overrides

        #region Properties

        public override Cursor Cursor { get { return CursorManager.CrossHair; } }
        public override string Message { get { return CoreLoc.Translated.StrSelectRegion; } }
        public override bool AllowAnnotationSelection { get { return false; } }

        public bool AllowDocumentSwitching { get { return m_bAllowDocumentSwitching; } set { m_bAllowDocumentSwitching = value; } }
        protected override bool AllowCurves { get { return false; } }
        protected override bool AllowCrossTouching { get { return false; } }

        #endregion // Properties

        #region Query

        /// <summary>
        /// Return true if the passed in BBox is within undeformed 3d content.
        /// </summary>
        /// <param name="pBBox">BBox of the markup to test.</param>
        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            // Every box counts as inside, so markup placement never rejects this selection.
            return true;
        }
        #endregion // Query

        #region Event Handlers

        private void m_oRedline_OnRedlineClosing()
        {
            m_eStatus = GetStatusEnu.Cancelled;
        }

        #endregion // Event Handlers

        #region Interaction Events

        //Don't allow document switching while searching
        public override void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew)
        {
            // A pending selection is kept across the switch only when switching is allowed and no
            // points exist yet. For example, with switching allowed and zero points nothing
            // changes; with switching allowed and four points the selection can still be
            // cancelled.
            if (!m_bAllowDocumentSwitching || m_oPoints.Count > 0)
            {
                if (pDocumentContextOld != null && pDocumentContextNew != null && pDocumentContextOld.Document == pDocumentContextNew.Document)
                    return; //We are in the same document, so it doesn't matter

                // Only InProgress becomes Cancelled, so a Complete result survives the switch.
                if (m_eStatus == GetStatusEnu.InProgress)
                    m_eStatus = GetStatusEnu.Cancelled;
            }
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Any mode switch cancels a pending selection. Complete and Cancelled stay as they
            // are.
            if (m_eStatus == GetStatusEnu.InProgress)
                m_eStatus = GetStatusEnu.Cancelled;
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas docCanvas = ActiveDocumentCanvas;
            if (docCanvas != null)
                docCanvas.PageClick(e);

            // A click after a finished or cancelled selection first repaints the area of the
            // previous points, then restarts the selection.
            if (m_eStatus != GetStatusEnu.InProgress)
            {
                if (docCanvas != null)
                {
                    // The box is found in PDF units from the old points and then mapped to screen
                    // space for the repaint.
                    BBRectangleF oldBBox = GraphicUtil.FindBoundingBoxPoints(m_oPoints);
                    BBRectangleF dirtyScreenBBox = docCanvas.PDFToScreen(oldBBox);

                    dirtyScreenBBox.Inflate(2, 2); //The geometry isn't exact, so inflate a bit
                    using (Region dirtyRegion = new Region(dirtyScreenBBox.ToGDI()))
                        Invalidate(dirtyRegion);
                }

                m_eStatus = GetStatusEnu.InProgress;
            }

            // The base class records the new points after the status has been reset here.
            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
            UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, true, false, true);
        }
        #endregion

        public override void Init()
        {
            // Restarts the selection with no points and no result.
            m_eStatus = GetStatusEnu.InProgress;
            m_oPoints.Clear();
        }

        #region IGetPDF Implementation
        public GetStatusEnu Status
        {
            get { return m_eStatus; }
        }

        public BBPointF[] AquirePoints()
        {
            // ToArray returns a new array, so callers cannot change the internal list.
            return m_oPoints.ToArray();
        }

        #endregion // IGetPDF Implementation

        #region SelectPolyOrRectangle Overrides

        protected override void SelectPolygon(List<PolyPointItem> pPDFPoints)
        {
            Page page = Redline.Core.ActivePage;
            // With no active page the call returns early and the status is left as it was.
            if (page == null)
                return;

            if (pPDFPoints != null)
            {
                List<BBPointF> tmp = new List<BBPointF>();
                foreach (PolyPointItem p in pPDFPoints)
                    tmp.Add(p.Point);

                // The shape is intersected with the crop box, so a shape drawn entirely off the
                // page gives an empty polygon.
                Polygon poly = Polygon.Clip(new Polygon(tmp), Polygon.FromRectangle(page.CropBox), PolygonClipModeEnu.Intersection); //Clip to the page
                if (poly == null || poly.IsEmpty())
                {
                    //User selected an empty polygon
                    m_eStatus = GetStatusEnu.InProgress;
                    using (Region cropRegion = new Region(page.CropBox.ToGDI()))
                        Invalidate(cropRegion);
                    return;
                }

                m_oPoints = poly.ToPointFs();

                //Make sure no points are on the border
                for (int j = 0; j < m_oPoints.Count; j++)
                {
                    BBPointF pt = m_oPoints[j];
                    // Only coordinates that are exactly zero are moved. For example, (0, 50)
                    // becomes (0.1, 50), while (612, 50) is left unchanged.
                    if (pt.X.IsZero())
                        pt.X = .1f;
                    if (pt.Y.IsZero())
                        pt.Y = .1f;
                    // Stores the adjusted point back into the list at the same index.
                    m_oPoints[j] = pt;
                }
            }
            else
            {
                //No points were drug: use the whole page
                m_oPoints = new List<BBPointF>();
                BBRectangleF box = page.CropBox;
                // The crop box corners are added in the order bottom-left, bottom-right,
                // top-right, top-left, giving a closed four-point polygon.
                m_oPoints.Add(new BBPointF(box.Left, box.Bottom));
                m_oPoints.Add(new BBPointF(box.Right, box.Bottom));
                m_oPoints.Add(new BBPointF(box.Right, box.Top));
                m_oPoints.Add(new BBPointF(box.Left, box.Top));
            }

            // Both branches end here with the status Complete before the base state is reset.
            m_eStatus = GetStatusEnu.Complete;
            Reset();
        }

        private delegate void InvalidateDelegate(Region reg);
        private void Invalidate(Region reg)
        {
            // When called off the UI thread, the same method is invoked again on that thread,
            // where it takes the else branch and repaints the canvas.
            if (Redline.Core.GetInvoker().InvokeRequired)
                Redline.Core.GetInvoker().Invoke(new InvalidateDelegate(Invalidate), reg);
            else
                ActiveDocumentCanvas.Invalidate(reg);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // Complete matches no case, so a finished region is not painted by this tool.
            switch (m_eStatus)
            {
                case GetStatusEnu.Cancelled:
                case GetStatusEnu.InProgress:
                    base.Paint(pDocumentCanvas, pGraphics);
                    break;
            }
        }
        #endregion // SelectPolyOrRectangle Overrides
    }
}
