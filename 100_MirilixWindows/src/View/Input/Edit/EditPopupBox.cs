/*
 * Lets the user drag a popup annotation on the document canvas to move it, resize it from either
 * bottom corner, or close it with its close box, and hands a press in its text area to another
 * interaction. MouseDownLeft hit-tests the press against popup metrics from the input manager's
 * popup handler. It records StartPoint and EndPoint in screen pixels and sets the resize, move and
 * close-box flags. MouseMoveLeft updates EndPoint and invalidates the old and new preview areas,
 * and Paint draws an outline or a shifted popup. MouseUpLeft converts the result to PDF space,
 * applies it and switches to the stored return interaction.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;

    public class EditPopupBox : EditMarkup
    {
        /// <summary>
        /// Popup under the last press, or null when the pressed annotation isn't a popup, in which
        /// case MouseUpLeft and Paint leave it alone.
        /// </summary>
        private AnnotationPopup m_oAnnotationPopup;
        /// <summary>
        /// True during a corner drag; it picks the outline preview over the shifted-popup preview
        /// in GetInvalidRectangle and Paint.
        /// </summary>
        private bool m_bResizing;
        /// <summary>
        /// Interaction that MouseUpLeft switches back to; Reset sets it to "PanZoom" again.
        /// </summary>
        private string m_sReturnInterractionMode;

        /// <summary>
        /// Set when the press lands in the close box, so MouseMoveLeft ignores the drag.
        /// </summary>
        private bool m_bInsideCloseBox;

        public EditPopupBox(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oAnnotationPopup = null;
            m_sReturnInterractionMode = "PanZoom";
        }

        /// <summary>
        /// No flags are checked here; MouseUpLeft decides whether to edit the annotation from
        /// CanComment and the parent's ReadOnly flag.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }

        public override Cursor Cursor
        {
            get
            {
                // The canvas cursor is what MouseDownLeft and MouseMoveLeft set through the input
                // manager.
                return ActiveDocumentCanvas.Cursor;
            }
        }

        public override void Reset()
        {
            base.Reset();

            m_sReturnInterractionMode = "PanZoom";

            m_bInsideCloseBox = false;
        }

        public string ReturnInterractionMode
        {
            get
            {
                return m_sReturnInterractionMode;
            }
            internal set
            {
                m_sReturnInterractionMode = value;
            }
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas activeDocumentCanvas = this.ActiveDocumentCanvas;
            // Without a document context there is nothing to hit-test, and all state stays as it
            // was.
            if (activeDocumentCanvas.DocumentContext == null)
            {
                return;
            }

            m_oActiveAnnotations = new List<Annotation>();
            m_bInsideCloseBox = false;

            m_oAnnotationPopup = pAnnotation as AnnotationPopup;
            if (m_oAnnotationPopup != null)
            {
                BBRectangle popupWindow, popupContext, closePopupWindow, expandedPopupWindow;
                // Zero offsets give the popup's current screen rectangles: the whole window, the
                // text area and the close box.
                InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, 0, 0, out popupWindow, out popupContext, out closePopupWindow, out expandedPopupWindow);
                // Each handle is 12 by 12 pixels, centred on a bottom corner; a window at X=100,
                // Y=50, W=200, H=150 gets a bottom-left handle spanning 94..106 by 194..206.
                BBRectangle resizeBLRect = new BBRectangle(popupWindow.X - 6, popupWindow.Y + popupWindow.Height - 6, 12, 12);
                BBRectangle resizeBRRect = new BBRectangle(popupWindow.X + popupWindow.Width - 6, popupWindow.Y + popupWindow.Height - 6, 12, 12);
                m_bResizing = false;

                BBPoint mouseLocation = e.Location.ToBB();
                // The handles are tested first, so a press where a handle overlaps the text area
                // or close box resizes.
                if (resizeBLRect.Contains(mouseLocation))
                {
                    m_bResizing = true;
                    // StartPoint is the fixed opposite corner, here the top-right; EndPoint is the
                    // dragged corner.
                    base.StartPoint = new BBPoint(popupWindow.X + popupWindow.Width, popupWindow.Y);
                    base.EndPoint = mouseLocation;
                    this.InputManager.SetDocumentViewCursor(AInteraction.CURSOR_MOVE_POINT_ALL);
                }
                else if (resizeBRRect.Contains(mouseLocation))
                {
                    m_bResizing = true;
                    // The bottom-right handle is anchored at the top-left corner.
                    base.StartPoint = new BBPoint(popupWindow.X, popupWindow.Y);
                    base.EndPoint = mouseLocation;
                    this.InputManager.SetDocumentViewCursor(AInteraction.CURSOR_MOVE_POINT_ALL);
                }
                else if (popupContext.Contains(mouseLocation))
                {
                    this.InputManager.SetDocumentViewCursor(CursorManager.SelectText);
                    // The same press is forwarded so the new interaction starts its own gesture.
                    this.InputManager.SetCurrentInteraction("EditPopupContent");
                    this.InputManager.CurrentInteraction.MouseDownLeft(e, pAnnotation);
                }
                else if (closePopupWindow.Contains(mouseLocation))
                {
                    // Closing waits for the release in MouseUpLeft.
                    m_bInsideCloseBox = true;
                }
                else
                {
                    // Any other spot on the popup starts a move; StartPoint equals EndPoint, so
                    // the offset is zero until the mouse moves.
                    m_oActiveAnnotations.Add(m_oAnnotationPopup);
                    m_oAnnotationPopup.Moving = true;
                    base.StartPoint = mouseLocation;
                    base.EndPoint = mouseLocation;
                    this.InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);

                    ((IRefreshView)Redline.Core).DoViewRefresh(activeDocumentCanvas.DocumentContext.Document, GraphicsUtil.RefreshFlags.OverlayInvalidate);
                }
            }
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (!m_bInsideCloseBox)
            {
                // The region starts with the old preview area so the union below also repaints
                // what the previous preview covered.
                Region oChangeRegion = new Region(GetInvalidRectangle().ToGDI());

                BBPointF newCornerPoint = base.EndPoint;
                BBPointF staticCornerPoint = base.StartPoint;

                if (m_bResizing)
                {
                    // Make sure it doesn't get too small
                    float deltaX = Math.Abs(staticCornerPoint.X - e.Location.X) / (float)Redline.BaseScaleX;
                    float deltaY = Math.Abs(staticCornerPoint.Y - e.Location.Y) / (float)Redline.BaseScaleY;
                    // The span is divided by the base scale and kept above 72 units per axis. With
                    // BaseScaleX 2 and the anchor at X=100, a mouse at X=180 gives a span of 40,
                    // so the corner clamps to 100+144=244; at X=300 the span is 100 and the corner
                    // follows the mouse.
                    if (deltaX > 72f)
                    {
                        newCornerPoint.X = e.Location.X;
                    }
                    else if (staticCornerPoint.X < e.Location.X)
                    {
                        newCornerPoint.X = staticCornerPoint.X + 72f * (float)Redline.BaseScaleX;
                    }
                    else
                    {
                        newCornerPoint.X = staticCornerPoint.X - 72f * (float)Redline.BaseScaleX;
                    }

                    if (deltaY > 72f)
                    {
                        newCornerPoint.Y = e.Location.Y;
                    }
                    else if (staticCornerPoint.Y < e.Location.Y)
                    {
                        newCornerPoint.Y = staticCornerPoint.Y + 72f * (float)Redline.BaseScaleY;
                    }
                    else
                    {
                        newCornerPoint.Y = staticCornerPoint.Y - 72f * (float)Redline.BaseScaleY;
                    }
                }
                else
                {
                    // The cursor is left unchanged while the base class reports panning.
                    if (!m_bPanning)
                    {
                        this.InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
                    }

                    // While moving, the offset used by Paint and GetInvalidRectangle is EndPoint
                    // minus StartPoint.
                    newCornerPoint = e.Location.ToBB();
                }

                base.EndPoint = newCornerPoint;

                // Update area
                oChangeRegion.Union(GetInvalidRectangle().ToGDI());
                ActiveDocumentCanvas.Invalidate(oChangeRegion);
                // The GDI region is disposed after use.
                oChangeRegion.Dispose();
            }
        }

        /// <summary>
        /// Returns, in whole screen pixels, the area the current preview covers.
        /// </summary>
        private BBRectangle GetInvalidRectangle()
        {
            BBPoint startPoint = BBPoint.Round(base.StartPoint);
            BBPoint endPoint = BBPoint.Round(base.EndPoint);

            if (m_bResizing)
            {
                BBRectangle oRect = new BBRectangle(Math.Min(startPoint.X, endPoint.X),
                                                    Math.Min(startPoint.Y, endPoint.Y),
                                                    Math.Abs(startPoint.X - endPoint.X),
                                                    Math.Abs(startPoint.Y - endPoint.Y));

                // The 2-pixel margin keeps the outline's edge pixels inside the invalidated area.
                oRect.Inflate(2, 2);

                return oRect;
            }
            else
            {
                BBRectangle popupWindow, popupContext, closePopupWindow, expandedPopupWindow;
                InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, 0, 0, out popupWindow, out popupContext, out closePopupWindow, out expandedPopupWindow);
                // The same offset Paint passes to DrawPopup, so the invalidated area matches the
                // drawn popup.
                popupWindow.Offset(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y);
                popupWindow.Inflate(2, 2);

                return popupWindow;
            }
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oAnnotationPopup != null)
            {
                BBPointF oStartPoint = base.StartPoint;
                BBPointF oEndPoint = base.EndPoint;
                // Edit and Rebuild are called only when the document allows comments and the
                // parent annotation is writable.
                bool isReadWrite = m_oAnnotationPopup.Document.DocSecurityFlags.CanComment && !m_oAnnotationPopup.PopupParent.ReadOnly;
                DocumentCanvas oActiveDocumentCanvas = ActiveDocumentCanvas;

                if (m_bResizing)
                {
                    // Move the top left corner to the new location.  
                    float newLeft = Math.Min(oStartPoint.X, oEndPoint.X);
                    // Despite its name, newRight holds the smaller Y, the top edge on screen.
                    float newRight = Math.Min(oStartPoint.Y, oEndPoint.Y);
                    float w = Math.Abs(oStartPoint.X - oEndPoint.X);
                    float h = Math.Abs(oStartPoint.Y - oEndPoint.Y);

                    BBPointF pdfPoint = oActiveDocumentCanvas.ScreenToPDF(new BBPointF(newLeft, newRight));
                    // Pixel size becomes PDF size by dividing by the base scale.
                    BBSizeF pdfSize = new BBSizeF(w / Redline.BaseScaleX, h / Redline.BaseScaleY);
                    // The top-left corner is converted, then the height is subtracted to reach the
                    // rectangle's lower corner; a top at PDF y 700 with h=300 pixels at BaseScaleY
                    // 1.5 gives height 200 and y 500.
                    pdfPoint.Y -= pdfSize.Height;

                    if (isReadWrite)
                    {
                        m_oAnnotationPopup.Edit();
                        m_oAnnotationPopup.Rectangle = new BBRectangleF(pdfPoint, pdfSize);
                        m_oAnnotationPopup.Rebuild();
                    }
                    else
                    {
                        m_oAnnotationPopup.Rectangle = new BBRectangleF(pdfPoint, pdfSize);
                    }
                }
                else if (m_oAnnotationPopup.Moving)
                {                    
                    m_oAnnotationPopup.Moving = false;

                    // Make sure it moved at least a little bit
                    if (Math.Abs(oStartPoint.X - oEndPoint.X) >= 2f || Math.Abs(oStartPoint.Y - oEndPoint.Y) >= 2f)
                    {                        
                        float deltaX = oEndPoint.X - oStartPoint.X;
                        float deltaY = oEndPoint.Y - oStartPoint.Y;

                        // The screen delta is added to the popup's screen position and converted
                        // back, so the canvas conversions account for zoom.
                        BBPointF screenPoint = oActiveDocumentCanvas.PDFToScreen(m_oAnnotationPopup.Location);
                        float tranX = screenPoint.X + deltaX;
                        float tranY = screenPoint.Y + deltaY;
                        BBPointF pdfPoint = oActiveDocumentCanvas.ScreenToPDF(new BBPointF(tranX, tranY));

                        if (isReadWrite)
                        {
                            m_oAnnotationPopup.MoveTo(pdfPoint, false, false);
                        }
                        else
                        {
                            m_oAnnotationPopup.MoveToNoEdit(pdfPoint);
                        }
                    }
                }
                else
                {
                    BBRectangle popupWindow, popupContext, closePopupWindow, expandedPopupWindow;
                    InputManager.PopupHandler.GetPopupMetrics(ActiveDocumentCanvas, m_oAnnotationPopup, 0, 0, out popupWindow, out popupContext, out closePopupWindow, out expandedPopupWindow);
                    // The release must also lie inside the close box, so dragging off it cancels
                    // the close.
                    if (closePopupWindow.Contains(e.Location.ToBB()))
                    {
                        if (isReadWrite)
                        {
                            m_oAnnotationPopup.Edit();
                        }
                        m_oAnnotationPopup.Open = false;
                        if (isReadWrite)
                        {
                            m_oAnnotationPopup.Rebuild();
                        }
                    }
                }
            }
            // These run even when no popup was pressed, so the tool always returns to the stored
            // interaction.
            m_bInsideCloseBox = false;
            this.InputManager.SetCurrentInteraction(m_sReturnInterractionMode);

            ((IRefreshView)Redline.Core).DoViewRefresh(m_oAnnotationPopup?.Document, GraphicsUtil.RefreshFlags.OverlayInvalidate);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (m_oAnnotationPopup != null)
            {
                BBPointF oStartPoint = StartPoint;
                BBPointF oEndPoint = EndPoint;

                if (m_bResizing)
                {
                    // Move the top left corner to the new location.  
                    float newLeft = Math.Min(oStartPoint.X, oEndPoint.X);
                    float newRight = Math.Min(oStartPoint.Y, oEndPoint.Y);
                    float w = Math.Abs(oStartPoint.X - oEndPoint.X);
                    float h = Math.Abs(oStartPoint.Y - oEndPoint.Y);

                    using (PDFGraphicsTypes.IPDFPen oPen = GetSelectPen(pGraphics))
                    {
                        pGraphics.DrawRectangle(oPen, newLeft, newRight, w, h);
                    }
                }
                else
                {
                    // The offset is rounded to whole pixels, as in GetInvalidRectangle, so the
                    // drawn popup stays inside the invalidated area.
                    int deltaX = (int)Math.Round(oEndPoint.X - oStartPoint.X);
                    int deltaY = (int)Math.Round(oEndPoint.Y - oStartPoint.Y);
                    InputManager.PopupHandler.DrawPopup(pGraphics, BBRectangleF.Empty, pDocumentCanvas, m_oAnnotationPopup, deltaX, deltaY, false);
                }
            }
        }
    }
}
