/*
 * Lets the user place the tool chest's selected item on the active PDF page. Each mouse move takes
 * the item's bounding box, adjusts it for page and view rotation and anchors it at the snapped
 * cursor. It then invalidates the old and new screen areas so Paint can draw the item at the last
 * recorded point. Releasing the left button converts the cursor to PDF coordinates, snaps it and
 * uploads the item's annotations to the current page. The item, the point and the region are
 * shared between these calls, and Reset or ClearLastDraw drop them.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.ToolChest;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Redline.View.Input.Add
{
    /// <summary>
    /// Logic to add arbitrary annotations at arbitrary points to the active document
    /// </summary>
    public class AddMyToolChest : DefaultInteraction, IAddAnnotation
    {
        /// <summary>
        /// Item taken from the selected tool on the last move; while it is null, Paint draws no
        /// preview.
        /// </summary>
        private BBCopyItem m_oLastItem;
        /// <summary>
        /// Screen point where the preview is anchored; PointF.IsEmpty is true only for (0,0), so
        /// that value means no position and Paint skips drawing.
        /// </summary>
        private PointF m_oLastPoint;
        /// <summary>
        /// Screen area covered by the last preview; this class disposes it when it is replaced or
        /// reset.
        /// </summary>
        private Region m_lastRegion;

        public AddMyToolChest(Redline pRedline)
            : base(pRedline)
        {
            // Starts the instance with cleared fields, the same state Reset gives after a
            // placement is cancelled.
            Reset();
        }

        /// <summary>
        /// Resets modifiers
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_oLastItem = null;
            m_oLastPoint = PointF.Empty;
            // Region holds a GDI+ handle, so it is disposed before the reference is dropped.
            if (m_lastRegion != null) m_lastRegion.Dispose();
            m_lastRegion = null;
        }

        /// <summary>
        /// Message to display to the user
        /// </summary>
        public override string Message
        {
            get { return Resources.AddStampNotification; }
        }

        /// <summary>
        /// Display arrow for adding a note
        /// </summary>
        public override Cursor Cursor
        {
            get { return DefaultInteraction.DefaultCursor; }
        }

        /// <summary>
        /// User is unable to select annotations in this mode
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        /// <summary>
        /// Disable all annotation selection actions
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation) { }

        /// <summary>
        /// Clears the last draw job
        /// </summary>
        public void ClearLastDraw()
        {
            if (m_lastRegion != null)
            {
                // Invalidation must come before Reset, which disposes the region; the next paint
                // then draws no preview in that area.
                ActiveDocumentView.Invalidate(m_lastRegion);
            }
            Reset();
        }

        /// <summary>
        /// Update the screen with a representation of the selected tool chest item
        /// </summary>
        private void DrawDragAnnotation(MouseEventArgs e)
        {
            DocumentView documentView = ActiveDocumentView;
            PDFDocumentTab pdfTab = documentView.DocumentTab as PDFDocumentTab;
            if (pdfTab == null) return;

            // The tool chest tab is looked up on every move; if there is no tab or no selected
            // tool, the previous state and preview stay as they are.
            DockTabToolChest dockTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
            if (dockTab != null)
            {
                ToolChestItem toolChestItem = dockTab.GetSelectedTool();
                if (toolChestItem != null)
                {
                    m_oLastItem = toolChestItem.CopyItem;
                    Point docLoc = m_oRedline.AnnotationSnapping.GetSnapPointScreen(documentView, e.Location);

                    // Angles are reduced modulo 360, so 450 becomes 90; a negative value stays
                    // negative and falls to the default cases below.
                    int scrollAngle = pdfTab.PDFTabInfo.Rotation % 360;
                    int pageAngle = pdfTab.PDFTabInfo.CurrentPage.Rotate % 360;

                    RectangleF itemRect = m_oLastItem.BBox;
                    PointF newLocation = documentView.PDFToScreen(itemRect.Location);
                    PointF pageRotVec = (PointF)documentView.PDFToScreen(Point.Empty);
                    // rotVec is the screen offset of the box origin from the PDF origin, e.g.
                    // origin at (100,500) and box corner at (120,480) give (20,-20).
                    PointF rotVec = new PointF(newLocation.X - pageRotVec.X, newLocation.Y - pageRotVec.Y);

                    RectangleF rectf = documentView.PDFToScreen(itemRect);
                    // For 90 and 270 the width and height are swapped and the offset turns a
                    // quarter turn; 180 negates it, e.g. (20,-20) becomes (-20,-20) at 90.
                    switch (pageAngle) {
                        case 90: 
                            rectf = new RectangleF(rectf.X, rectf.Y, rectf.Height, rectf.Width);
                            rotVec = new PointF(rotVec.Y, -rotVec.X);                            
                            break;
                        case 180:
                            rotVec = new PointF(-rotVec.X, -rotVec.Y);
                            break;
                        case 270:
                            rectf = new RectangleF(rectf.X, rectf.Y, rectf.Height, rectf.Width);
                            rotVec = new PointF(-rotVec.Y, rotVec.X);
                            break;
                        default:
                            break;
                    }                                        
                    
                    // View rotation chooses which corner of the box sits at the cursor:
                    // bottom-left by default, top-left at 90, top-right at 180 and bottom-right at
                    // 270.
                    switch (scrollAngle) {
                        case 90:
                            rectf.Location = new PointF(docLoc.X + rotVec.X, docLoc.Y + rotVec.Y); break;
                        case 180:
                            rectf.Location = new PointF(docLoc.X - rectf.Width + rotVec.X, docLoc.Y + rotVec.Y); break;
                        case 270: 
                            rectf.Location = new PointF(docLoc.X - rectf.Width + rotVec.X, docLoc.Y - rectf.Height + rotVec.Y); break;
                        default: 
                            rectf.Location = new PointF(docLoc.X + rotVec.X, docLoc.Y - rectf.Height + rotVec.Y); break;
                    }

                    // Adds 4 pixels on each side, so a 50-wide box becomes 58 wide.
                    rectf.Inflate(4, 4);

                    Region currentRegion = new Region(rectf);
                    // The clone is unioned with the old area and disposed after invalidating, and
                    // the unchanged current region is kept for the next move.
                    Region invalidRegion = currentRegion.Clone();

                    if (m_lastRegion != null)
                    {
                        invalidRegion.Union(m_lastRegion);
                        m_lastRegion.Dispose();
                    }
                    m_lastRegion = currentRegion;
                    documentView.Invalidate(invalidRegion);
                    invalidRegion.Dispose();

                    m_oLastPoint = docLoc;
                }
            }
        }

        public override void OnMouseEnter(Control pControl)
        {
            // Entering a document view of another tab makes that tab the active document manager,
            // so later moves and drops use the view under the cursor.
            if (pControl is DocumentView)
            {
                DocumentView view = pControl as DocumentView;
                if (view.DocumentTab != m_oRedline.ActiveViewManager)
                {
                    m_oRedline.DockContainer.DocumentManager.ActiveDocumentManager = view.DocumentTab;
                }
            }
        }

        /// <summary>
        /// Clear the last annotation position
        /// </summary>
        internal void ActivateViewManager()
        {
            // Clearing only the point stops Paint from drawing the preview until the next move,
            // but keeps the item.
            m_oLastPoint = PointF.Empty;
        }

        public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentView, e, pAnnotation);
            // Both this move handler and MouseMoveLeft redraw the preview, so it follows the
            // cursor during a drag too.
            DrawDragAnnotation(e);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMoveLeft(e, pAnnotation);
            DrawDragAnnotation(e);
        }

        /// <summary>
        /// Add the selected tool chest item to the document
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentView documentView = ActiveDocumentView;
            PDFDocumentTab pdfTab = documentView.DocumentTab as PDFDocumentTab;
            if (pdfTab == null) return;

            // Passes the release position to the view's input as a left-button move before the
            // item is added.
            documentView.ViewInput.MouseMoveLeft(e);

            // Stores the raw, unsnapped position; snapping is applied after the conversion to PDF
            // coordinates below.
            m_oLastPoint = (PointF)e.Location;
            DockTabToolChest dockTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
            {
                if (dockTab != null)
                {
                    ToolChestItem toolChestItem = dockTab.GetSelectedTool();
                    if (toolChestItem != null)
                    {
                        Page annotPage = pdfTab.PDFTabInfo.CurrentPage;
                        if (annotPage != null)
                        {
                            PDFTabInfo tabInfo = pdfTab.PDFTabInfo;
                            BBCopyItem newAnnotation = toolChestItem.CopyItem;
                            // At first this holds the item's own annotations, used only for the
                            // image and tooltip; UploadToPage then overwrites it through its out
                            // parameter.
                            List<Annotation> outItems = newAnnotation.Annotations;
                            PointF newPoint = documentView.ScreenToPDF(m_oLastPoint);
                            newPoint = m_oRedline.AnnotationSnapping.GetSnapPointPDF(documentView, newPoint);
                            Image image = null;
                            string imageToolTip = Resources.UntitledStamp;
                            // The tooltip defaults to the untitled-stamp text; if the first
                            // annotation is an AnnotationMarkup, its image and subject are used
                            // instead.
                            if (outItems.Count > 0)
                            {
                                AnnotationMarkup cloud = outItems[0] as AnnotationMarkup;
                                if (cloud != null)
                                {
                                    image = m_oRedline.GetAnnotationImage(cloud);
                                    imageToolTip = Resources.Untitled + ' ' + cloud.Subject;
                                }
                            }

                            // The result of ShowPasswordDialog is passed to UploadToPage negated.
                            bool useCache = m_oRedline.ShowPasswordDialog();
                            newAnnotation.UploadToPage(m_oRedline, annotPage, pdfTab, newPoint, imageToolTip, image, !useCache, false, out outItems);
                            // Runs after the upload, for the document that owns the target page.
                            m_oRedline.AttachAnnotationActivity(annotPage.Doc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle painting of the tool chest item preview with transforms
        /// </summary>
        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            PDFDocumentTab pdfTab = pDocumentView.DocumentTab as PDFDocumentTab;
            if (pdfTab == null) return;

            if (m_oLastItem != null && !m_oLastPoint.IsEmpty)
            {
                // Saves the current transform so it can be restored after the item is painted;
                // otherwise later drawing would keep the translation, scale and rotation.
                Matrix transform = pGraphics.Transform;
                PDFTabInfo tabInfo = pdfTab.PDFTabInfo;
                pGraphics.TranslateTransform(m_oLastPoint.X, m_oLastPoint.Y);
                float scaleX = Redline.BaseScaleX * tabInfo.Scale;
                // The same factor on both axes keeps the item's aspect ratio, and the negative Y
                // flips PDF's upward y axis to the screen's downward one.
                pGraphics.ScaleTransform(scaleX, -scaleX);
                // Rotates opposite to the tab's view rotation.
                pGraphics.RotateTransform(-tabInfo.Rotation);

                // Scale factors of 1 are passed because the zoom is already in the graphics
                // transform.
                m_oLastItem.Paint(pGraphics, 1, 1);
                pGraphics.Transform = transform;
            }
        }

        /// <summary>
        /// Only when the selected tool shows in Graphics mode are its annotations passed to
        /// DisconnectAnnotationGUIDs; no tab, no selection or any other mode does nothing.
        /// </summary>
        public void BuildTempAnnotation()
        {
            DockTabToolChest dockTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
            if (dockTab != null)
            {
                ToolChestItem toolChestItem = dockTab.GetSelectedTool();
                if (toolChestItem != null)
                {
                    List<Annotation> annotations = toolChestItem.Annotations;
                    if (toolChestItem.DisplayMode == ToolChestDisplayMode.Graphics) m_oRedline.DisconnectAnnotationGUIDs(annotations);
                }
            }
        }
    }
}
