/*
 * Collects a set number of clicked points in PDF coordinates for a caller that polls Status. Init
 * switches to InProgress and clears earlier picks. Each left click while InProgress stores one
 * point, and reaching PointCount sets Complete. A tab switch to another document, an interaction
 * mode switch or the application closing turns an unfinished pick into Cancelled. Paint marks each
 * point with a numbered red cross, and can show an earlier set of points in gray, rotated to
 * follow any change in page rotation since they were picked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Serializing.PDFBinary;
using DradeZa.Util;

using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Get
{
    /// <summary>
    /// GetPDFPoints is an example of an IGet interaction.
    /// The application enters the state when an external object calls:
    /// oRedline.PushIGetPDFPoints(myGetPDFPoints);
    /// and exits the state when:
    /// oRedline.PopInteraction();
    /// (More precisely - the above two calls do not directly Push and Pop the interactions - 
    /// but instead queue up the interactions to be pushed and popped when the event handler is finalized).
    /// The object checks the status as follows:
    /// while (oGetPDFPoints.Status == GetStatusEnu.InProgress)
    ///     Thread.Sleep(0);
    /// When the Status become true, the application has exited this interaction state and finalized an object.
    /// To get this object's value, call:
    /// PDFPoints = oGetPDFPoints.AquirePoints();
    /// </summary>
    public class GetPDFPoints : DefaultInteraction, IGetPDF
    {
        /// <summary>
        /// Starts as Cancelled, so Status does not read as in progress until Init runs.
        /// </summary>
        private GetStatusEnu
            m_eStatus;

        private List<PointF>
            m_oPoints;

        // Previously picked points, drawn for reference together with the current ones.
        private List<PointF>
            m_oPointsOld;

        /// <summary>
        /// Page rotation in effect when OldPoints were picked. Paint rotates those points by the
        /// difference to the current rotation.
        /// </summary>
        private int
            m_iRotationOld;

        /// <summary>
        /// Number of clicks that completes the pick; the default is 1. Completion is tested for
        /// equality, so the value needs to be at least 1 for Complete to be reached.
        /// </summary>
        private int
            m_iPointCount;

        /// <summary>
        /// When true, switching to another document is tolerated, but only until the first point is
        /// picked.
        /// </summary>
        private bool
            m_bAllowDocumentSwitching;

        #region Code

        public GetPDFPoints(
            Redline pRedline)
            : base(pRedline)
        {
            m_eStatus = GetStatusEnu.Cancelled;
            m_oPoints = new List<PointF>();
            m_oPointsOld = null;
            m_iRotationOld = 0;

            m_iPointCount = 1;

            m_bAllowDocumentSwitching = false;

            // Subscribed when the instance is created, so closing the application cancels a pick
            // that is in progress.
            m_oRedline.OnRedlineClosing +=
                new Redline.RedlineHandler(
                    RedlineClosingHandler);
        }

        public override Cursor Cursor
        {
            get { return DefaultInteraction.Cursor_Crosshair; }
        }

        public override string Message
        {
            get { return Properties.Resources.GetString("STR_994_INTERACTION_SELECT_POINT_MESSAGE"); }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public int PointCount
        {
            get { return m_iPointCount; }
            set { m_iPointCount = value; }
        }

        public bool AllowDocumentSwitching
        {
            get { return m_bAllowDocumentSwitching; }
            set { m_bAllowDocumentSwitching = value; }
        }

        public List<PointF> OldPoints
        {
            get { return m_oPointsOld; }
            set { m_oPointsOld = value; }
        }

        public int OldRotation
        {
            get { return m_iRotationOld; }
            set { m_iRotationOld = value; }
        }

        #endregion Code

        #region Events

        private void RedlineClosingHandler()
        {
            if (m_eStatus == GetStatusEnu.InProgress)
                m_eStatus = GetStatusEnu.Cancelled;
        }

        public override void OnBeforeDocumentTabSwitch(
            ADocumentTab pOldDocumentTab, 
            ADocumentTab pNewDocumentTab)
        {
            // Cancels unless switching is allowed and no point has been taken yet, or both tabs
            // show the same PDF document. For example, with switching allowed and one point
            // already picked, moving to a tab of another document cancels the pick.
            if (false == m_bAllowDocumentSwitching || m_oPoints.Count > 0)
            {
                // Allow document switching between pages of same document.
                //
                if (pOldDocumentTab is PDFDocumentTab &&
                    pNewDocumentTab is PDFDocumentTab &&
                    (pOldDocumentTab as PDFDocumentTab).Document == (pNewDocumentTab as PDFDocumentTab).Document)
                    return;

                if (m_eStatus == GetStatusEnu.InProgress)
                    m_eStatus = GetStatusEnu.Cancelled;
            }
        }

        public override void OnBeforeInterractionModeSwitch(InteractionModeEnu pOldMode, InteractionModeEnu pNewMode)
        {
            // Any mode switch ends an unfinished pick as Cancelled.
            if (m_eStatus == GetStatusEnu.InProgress)
                m_eStatus = GetStatusEnu.Cancelled;
        }

        public override void MouseDownLeft(
            MouseEventArgs e,
            Annotation pAnnotation)
        {
            // Clicks after completion or cancellation are ignored, so at most PointCount points
            // are stored after Init.
            if (m_eStatus == GetStatusEnu.InProgress)
            {
                m_oPoints.Add(
                    this.ActiveDocumentView.ScreenToPDF(e.Location));

                if (m_oPoints.Count == m_iPointCount)
                    m_eStatus = GetStatusEnu.Complete;

                // The rectangle covers the cross, which reaches 5 pixels either side of the click,
                // and the start of the number label drawn 10 right and 20 down. For a click at
                // (100, 100) it spans 95 to 125 on both axes.
                Rectangle oRect = new Rectangle(e.Location.X - 5, e.Location.Y - 5, 30, 30);
                ActiveDocumentView.Invalidate(oRect);
            }
        }

        #endregion Events

        #region IGetPDF Implementation

        public override void Init()
        {
            m_eStatus = GetStatusEnu.InProgress;
            // Clearing here lets a reused instance start a fresh pick. OldPoints are left
            // untouched.
            m_oPoints.Clear();
        }

        public GetStatusEnu Status
        {
            get { return m_eStatus; }
        }

        public PointF[] AquirePoints()
        {
            // Returns a copy in click order and leaves Status unchanged.
            return m_oPoints.ToArray();
        }

        public override void Paint(
            DocumentView pDocumentView,
            APDFGraphics pGraphics)
        {
            // Draw the old points, if any.
            //
            if (m_oPointsOld != null && m_oPointsOld.Count > 0)
            {
                // Gray old points are rotated by the current page rotation minus their stored
                // rotation. For example, 180 now and 90 then turns them by 90 degrees about the
                // crop box centre.
                InternalPaint(pDocumentView, pGraphics, m_oPointsOld, m_oRedline.ActivePage.Rotate - m_iRotationOld, Color.Gray);
            }

            // Draw the current points
            //
            InternalPaint(pDocumentView, pGraphics, m_oPoints, 0, Color.Red);
        }


        // Draws the X i at given rotation.
        //
        void InternalPaint(
            DocumentView pDocumentView,
            APDFGraphics pGraphics,
            List<PointF> pPoints,
            int pRotation,
            Color pColor)
        {
            Pen oPen = new Pen(pColor);
            Brush oBrush = new SolidBrush(pColor);

            Page pPage = m_oRedline.ActivePage;
            Matrix oMatrix = new Matrix();
            // Rotation is applied in PDF space around the centre of the active page's crop box,
            // before mapping to the screen.
            oMatrix.RotateAt(pRotation, GraphicUtil.FindCenter(pPage.CropBox));

            PointF[] pts = new PointF[1];
            DocumentView oDV = this.ActiveDocumentView;
            for (int i = 0; i < pPoints.Count; i++)
            {
                pts[0] = pPoints[i];

                oMatrix.TransformPoints(pts);

                PointF p = oDV.PDFToScreen(pts[0]);

                // Each cross is two 10-pixel diagonals centred on the point.
                pGraphics.DrawLine(oPen, p.X - 5, p.Y - 5, p.X + 5, p.Y + 5);
                pGraphics.DrawLine(oPen, p.X + 5, p.Y - 5, p.X - 5, p.Y + 5);

                float fX = p.X + 10;
                float fY = p.Y + 20;

                FontItem.AFontItem fii = m_oRedline.GetFontManager().DefaultFontItem;
                AFont f = fii.Font;

                int iSize = 16;
                // The transform is saved before the label is translated and scaled, and restored
                // afterwards, so labels do not inherit each other's offsets.
                Matrix om = pGraphics.Transform;
                pGraphics.TranslateTransform(fX, fY);
                pGraphics.ScaleTransform(iSize, iSize);
                // Labels are numbered from 1 in pick order.
                f.DrawString(pGraphics, oBrush,
                    (i + 1).ToString(), iSize);
                pGraphics.Transform = om;
            }

            // The matrix, pen and brush created for this call are disposed once all points are
            // drawn.
            oMatrix.Dispose();
            oPen.Dispose();
            oBrush.Dispose();
        }
        #endregion // IGetPDF Implementation

    }
}
