/*
 * Runs an interaction mode in which the user clicks points on the active PDF page until PointCount
 * of them have been picked. Init sets the status to InProgress and clears any earlier picks. Each
 * left click is snapped, stored in PDF coordinates and may move the status to Complete. Closing
 * the program, switching interaction mode or switching document (under the conditions in
 * OnBeforeDocumentContextSwitch) turns an in-progress get into Cancelled. The caller then reads
 * Status, AquirePoints and PointsUnique, while Paint draws earlier points in gray and the current
 * picks in red.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Properties;
using DradeZa.Security;

namespace Mirilix.Framework.View.Input.Get
{

    /// <summary>
    /// This interactivity mode allows the user to click N number of points.
    /// </summary>
    public class GetPDFPoints : AInteraction, IGetPDF
    {
        #region Class Variables
        /// <summary>
        /// Starts as Cancelled, so a result read before Init reports no valid get.
        /// </summary>
        private GetStatusEnu status = GetStatusEnu.Cancelled;
        private List<BBPointF> points = new List<BBPointF>();

        /// <summary>
        /// Points from an earlier pick, shown only as gray marks in Paint; null means there are
        /// none to draw.
        /// </summary>
        private List<BBPointF> pointsOld = null;
        /// <summary>
        /// Page rotation in effect when OldPoints were taken, used to rotate them onto the current
        /// page orientation.
        /// </summary>
        private int pointsOldRotation = 0;
        #endregion

        public GetPDFPoints(string pKey) : base(pKey)
        {
            // Closing the program while a pick is in progress cancels it rather than leaving it in
            // progress.
            Redline.Core.OnRedlineClosing += new Handler(this.OnRedlineClosingHandler);
        }

        #region Properties
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // The mode is allowed whatever the document security flags are.
            return true;
        }
        public override Cursor Cursor
        {
            get
            {
                return AInteraction.CURSOR_CROSSHAIR;
            }
        }
        public override string Message
        {
            get
            {
                return Resources.StrSelectPoints;
            }
        }
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        #region Num Points Required
        private int pointCount = 1;
        public int PointCount
        {
            get
            {
                return this.pointCount;
            }
            set
            {
                this.pointCount = value;
            }
        }
        #endregion

        #region Allow doc switching
        private bool allowDocumentSwitching = false;
        public bool AllowDocumentSwitching
        {
            get
            {
                return allowDocumentSwitching;
            }
            set
            {
                allowDocumentSwitching = value;
            }
        }
        #endregion

        #region Old PointsList
        public List<BBPointF> OldPoints
        {
            get
            {
                return this.pointsOld;
            }
            set
            {
                this.pointsOld = value;
            }
        }
        #endregion

        /// <summary>
        /// Whether the old points (gray) and the picked points (red) are drawn; true unless the
        /// caller turns it off.
        /// </summary>
        public bool DrawPoints { get; set; } = true;

        #region OldRotation
        public int OldRotation
        {
            get
            {
                return this.pointsOldRotation;
            }
            set
            {
                this.pointsOldRotation = value;
            }
        }
        #endregion

        public override bool SupportSnapToContent
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Event Overloads
        private void OnRedlineClosingHandler()
        {
            if (this.status == GetStatusEnu.InProgress)
            {
                this.status = GetStatusEnu.Cancelled;
            }
        }

        public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
        {
            // Switching is tolerated only when allowed and nothing has been picked yet; once a
            // point exists, the points belong to the old document.
            if (!this.allowDocumentSwitching || this.points.Count > 0)
            {
                // If either context is null, the first test is already true and the short-circuit
                // skips the Document comparison, so no null is dereferenced.
                if (!(pDocumentContextOld != null && pDocumentContextNew != null) || (pDocumentContextOld.Document != pDocumentContextNew.Document))
                {
                    if (this.status == GetStatusEnu.InProgress)
                    {
                        this.status = GetStatusEnu.Cancelled;
                    }
                }
            }
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            if (this.status == GetStatusEnu.InProgress)
            {
                this.status = GetStatusEnu.Cancelled;
            }
        }
        
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Clicks after completion or cancellation are ignored, so the list never grows past
            // the count reached at completion.
            if (this.status == GetStatusEnu.InProgress)
            {
                // The click is converted from screen to PDF space before snapping, so stored
                // points stay valid under zoom and scroll; Paint converts them back with
                // PDFToScreen.
                BBPointF point = Redline.Core.UnitsManager.GetSnapPointPDF(this.ActiveDocumentCanvas, this.ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB()), true, false, true);
                this.points.Add(point);

                // Check to see if need to complete.
                if(this.points.Count == pointCount)
                {
                    this.status = GetStatusEnu.Complete;
                }

                // Repaints a 30 by 30 pixel box whose corner is 5 pixels up and left of the click,
                // covering the new cross and part of the area to its lower right where the index
                // label is drawn.
                this.ActiveDocumentCanvas.Invalidate(new System.Drawing.Rectangle(e.Location.X - 5, e.Location.Y - 5, 30, 30));
            }
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
            // Snaps with the same three flags as MouseDownLeft, so moving and clicking follow the
            // same snap settings.
            Redline.Core.UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, true, false, true);
        }
        public override void Init()
        {
            this.status = GetStatusEnu.InProgress;
            // Clears the previous picks so AquirePoints returns only the points from this run.
            this.points.Clear();
        }
        #endregion

        #region Acquire Results
        public GetStatusEnu Status
        {
            get
            {
                return this.status;
            }
        }

        public BBPointF[] AquirePoints()
        {
            return this.points.ToArray();
        }

        /// <summary>
        /// Checks to make sure the points selected are not on top of each other.
        /// </summary>
        /// <returns>True: Points are unique and not on top of each other. False: 2+ points are on top of each other.</returns>
        public bool PointsUnique()
        {
            // Groups by exact float X and Y, so only identical coordinates count as duplicates;
            // points a fraction apart are treated as unique, and an empty list yields true.
            var duplicatePoints = from pt in this.points
                                  group pt by new Tuple<float, float>(pt.X, pt.Y) into grp
                                  where grp.Count() > 1
                                  select grp.Key;
            var dupe = duplicatePoints.ToList();
            if (dupe.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // The snap widget is drawn even when DrawPoints is false.
            Redline.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
            if (!this.DrawPoints)
            {
                return;
            }
            if (this.pointsOld != null && this.pointsOld.Count > 0)
            {
                // Old points are rotated by the change in page rotation since they were taken;
                // with the page now at 90 and OldRotation 0, they turn 90 degrees about the crop
                // box centre.
                PointsPaint(pDocumentCanvas, pGraphics, this.pointsOld, Redline.Core.ActivePage.Rotate - this.pointsOldRotation, BBColor.Gray);
            }

            // Current picks were made on the page as it is now, so they need no rotation.
            PointsPaint(pDocumentCanvas, pGraphics, this.points, 0, BBColor.Red);
        }

        private void PointsPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, List<BBPointF> pointsList, int rotation, BBColor color)
        {
            using(var pen = pGraphics.CreatePen(color))
            {
                using(var brush = pGraphics.CreateBrush(color))
                {
                    var page = Redline.Core.ActivePage;
                    var matrix = BBMatrix.Identity;
                    // Rotation is about the crop box centre, matching how the page itself turns.
                    matrix.RotateAt(rotation, GraphicUtil.FindCenter(page.CropBox));

                    // A one-element array is reused for each point so every point goes through the
                    // matrix separately.
                    var tmpPts = new BBPointF[1];
                    for (int i = 0; i < pointsList.Count; i++)
                    {
                        tmpPts[0] = pointsList[i];
                        matrix.TransformPoints(tmpPts);
                        var pnt = pDocumentCanvas.PDFToScreen(tmpPts[0]);

                        // Draws an X of two diagonals, each spanning 5 pixels either side of the
                        // point in screen space.
                        pGraphics.DrawLine(pen, pnt.X - 5, pnt.Y - 5, pnt.X + 5, pnt.Y + 5);
                        pGraphics.DrawLine(pen, pnt.X + 5, pnt.Y - 5, pnt.X - 5, pnt.Y + 5);

                        // write index
                        float x = pnt.X + 10, y = pnt.Y + 20;
                        AFontItem font = Factory.Worker.GetFontCache().Helvetica;
                        Mirilix.Fonts.AFont f = font.Font;

                        int fontSize = 16;
                        // The transform is saved here and restored after each label, so each
                        // label's translate and scale do not pile up onto the next.
                        var oldMatrix = pGraphics.Transform;
                        // set local transform
                        pGraphics.TranslateTransform(x, y);
                        pGraphics.ScaleTransform(fontSize, fontSize);
                        // Draw the text.
                        FontRenderer.DrawString(pGraphics, f, brush, (i + 1).ToString(), fontSize);
                        // restore matrix
                        pGraphics.Transform = oldMatrix;
                    }
                }
            }

        }
    }
}
