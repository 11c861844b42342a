/*
 * Previews a copied item under the cursor while the user moves over a document canvas, and reports
 * what the interaction permits. MouseMove snaps the cursor to a screen point and hands it to
 * TrackCopyItem, which works out the item's screen footprint for the view and page rotation,
 * invalidates the old and new areas and stores the point. Paint then draws m_oCopyItem at that
 * point on the next repaint. m_oLastRegion links successive moves so each repaint also erases the
 * previous preview, and Reset disposes it and clears the point. BuildTempAnnotation copies the
 * Tool Chest's selected annotations into the core temp annotations.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using R=Mirilix.Framework.Redline;
using G=Mirilix.Core.Graphics;
using U=Mirilix.Core.Utilities;
using Mirilix.Windows;
using Mirilix.Windows.View;
using Mirilix.Windows.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using System.ServiceModel.Dispatcher;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Logger;
using Mirilix.Framework.View.Input.Select;
using DradeZa.Security;
using Mirilix.Windows.Dialogs;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Controls;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;

namespace Mirilix.Windows.View.Input.Add
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;
    public class AAddCopyItem : AInteraction, IAddAnnotation
    {
        #region Fields and Constructors

        /// <summary>
        /// Item drawn as the preview. While it is null, Paint and TrackCopyItem return without
        /// doing anything.
        /// </summary>
        protected BBCopyItem m_oCopyItem;
        /// <summary>
        /// Screen point where the preview is anchored. Empty means no preview, which Paint checks
        /// before drawing.
        /// </summary>
        protected G.BBPointF m_oMousePoint;

        /// <summary>
        /// Screen region invalidated by the last tracking step, kept so the next step repaints the
        /// old area as well as the new one. This class owns it and disposes it when replacing or
        /// resetting it.
        /// </summary>
        protected System.Drawing.Region m_oLastRegion;

        public AAddCopyItem(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Running Reset here starts the interaction with an Empty point and no region.
            Reset();
        }

        #endregion

        /// <summary>
        /// The interaction is allowed only when the document permits commenting. Null flags deny
        /// it.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanComment;
        }

        public override void Reset()
        {
            base.Reset();
            m_oMousePoint = G.BBPointF.Empty;
            // The region is disposed and dropped here. OnMouseLeave invalidates it
            // before calling Reset so the last preview is erased.
            if (m_oLastRegion != null)
                m_oLastRegion.Dispose();
            m_oLastRegion = null;
        }

        public override bool IsMarkupIn3DContent(G.BBRectangleF pBBox)
        {
            // Always ok to markup 3D Content
            return true;
        }

        #region Properties

        public override bool IsMarkup { get { return true; } }

        public override Cursor Cursor
        {
            get { return CursorManager.CrossHair; }
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                // Selection is off so clicks over existing annotations do not pick them while an
                // item is being placed.
                return false;
            }
        }
        #endregion

        #region Mouse Events

        public override void MouseDownLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation)
        {
            // Do nothing
        }

        public override void OnMouseLeave(Control pControl)
        {
            if (m_oLastRegion != null)
            {
                ActiveDocumentCanvas.Invalidate(m_oLastRegion);
            }
            // Because Reset also clears m_oMousePoint, the repaint triggered by the invalidation
            // draws no preview.
            Reset();
        }

        public override void OnMouseEnter(Control pControl)
        {
            // Entering a canvas that is not the active one activates its document view, so
            // ActiveDocumentCanvas, which TrackCopyItem uses, refers to the canvas under the
            // mouse.
            if (pControl is DocumentCanvas)
            {
                DocumentCanvas oDocumentCanvas = pControl as DocumentCanvas;
                if (oDocumentCanvas != R.Core.ActiveDocumentCanvas)
                {
                    R.Core.DoActivate(oDocumentCanvas.DocumentView);
                }
            }
        }

        /// <summary>
        /// Clears only the point and leaves the region, so Paint stops drawing while the next
        /// tracking step still invalidates the old area.
        /// </summary>
        internal void ResetPoint()
        {
            m_oMousePoint = G.BBPointF.Empty;
        }

        #endregion

        #region Paint Methods

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            DocumentContext oDocumentContext = pDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return;
            if (m_oCopyItem != null && !m_oMousePoint.IsEmpty)
            {
                // The transform is saved and restored at the end so later painting on the same
                // graphics is unaffected.
                G.BBMatrix oTransform = pGraphics.Transform;
                pGraphics.TranslateTransform(m_oMousePoint.X, m_oMousePoint.Y);
                float fScaleFactor = R.BaseScaleX * oDocumentContext.Scale;
                int iRotation = oDocumentContext.Rotation;
                // The negative Y scale flips PDF's upward Y axis to the screen's downward one, and
                // the negative angle undoes the view rotation. For example, a document scale of 2
                // gives a factor of 2 × BaseScaleX.
                pGraphics.ScaleTransform(fScaleFactor, -fScaleFactor);
                pGraphics.RotateTransform(-iRotation);
                
                // The item is drawn at the translated origin with unit scale because the transform
                // already carries zoom and rotation.
                m_oCopyItem.Draw(pGraphics, 1f, 1f);
                
                pGraphics.Transform = oTransform;
            }
        }
        #endregion

        #region Track Item

        protected void TrackCopyItem(MouseEventArgs e, G.BBPoint endPoint)
        {
            DocumentCanvas oDocumentCanvas = this.ActiveDocumentCanvas;
            DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
            if (oDocumentContext == null || m_oCopyItem == null) return;
            
            // The % 360 maps a value such as 450 to 90. Negative values keep their sign in C#, so
            // they match no case: no width/height swap is made for the page, and the view switch
            // falls to its default.
            int iRotation = oDocumentContext.Rotation % 360;
            int iPageRotate = oDocumentContext.ActivePage.Rotate % 360;

            G.BBRectangleF oRectangle = m_oCopyItem.BBox;
            G.BBPointF oPDFCalculatedScreenLocation = oDocumentCanvas.PDFToScreen(oRectangle.Location);
            G.BBPointF oCacluatedScreenOriginLocation = (G.BBPointF)oDocumentCanvas.PDFToScreen(G.BBPoint.Empty);
            // Screen offset of the item's bounding-box corner from the screen position of the PDF
            // origin. For example, if the origin maps to (100,500) and the corner to (130,470),
            // the offset is (30,-30).
            G.BBPointF oTranslateToLocation = new G.BBPointF(oPDFCalculatedScreenLocation.X - oCacluatedScreenOriginLocation.X, oPDFCalculatedScreenLocation.Y - oCacluatedScreenOriginLocation.Y);
            G.BBRectangleF oScreenRectangle = oDocumentCanvas.PDFToScreen(oRectangle);
                                        
            // A page turned 90 or 270 swaps width and height and turns the offset a quarter turn,
            // and 180 negates it. For example, (30,-30) on a 90° page becomes (-30,-30).
            switch (iPageRotate)
            {
                case 90:
                    oScreenRectangle = new G.BBRectangleF(oScreenRectangle.X, oScreenRectangle.Y, oScreenRectangle.Height, oScreenRectangle.Width);
                    oTranslateToLocation = new G.BBPointF(oTranslateToLocation.Y, -oTranslateToLocation.X);
                    break;
                case 180:
                    oTranslateToLocation = new G.BBPointF(-oTranslateToLocation.X, -oTranslateToLocation.Y);
                    break;
                case 270:
                    oScreenRectangle = new G.BBRectangleF(oScreenRectangle.X, oScreenRectangle.Y, oScreenRectangle.Height, oScreenRectangle.Width);
                    oTranslateToLocation = new G.BBPointF(-oTranslateToLocation.Y, oTranslateToLocation.X);
                    break;
            }

            // The view rotation picks which rectangle corner sits at endPoint: bottom-left at 0,
            // top-left at 90, top-right at 180 and bottom-right at 270, each shifted by the
            // offset.
            switch (iRotation)
            {
                case 90:
                    oScreenRectangle.Location = new G.BBPointF(endPoint.X + oTranslateToLocation.X, endPoint.Y + oTranslateToLocation.Y);
                    break;
                case 180:
                    oScreenRectangle.Location = new G.BBPointF(endPoint.X - oScreenRectangle.Width + oTranslateToLocation.X, endPoint.Y + oTranslateToLocation.Y);
                    break;
                case 270:
                    oScreenRectangle.Location = new G.BBPointF(endPoint.X - oScreenRectangle.Width + oTranslateToLocation.X, endPoint.Y - oScreenRectangle.Height + oTranslateToLocation.Y);
                    break;
                case 0:
                default:
                    oScreenRectangle.Location = new G.BBPointF(endPoint.X + oTranslateToLocation.X, endPoint.Y - oScreenRectangle.Height + oTranslateToLocation.Y);
                    break;
            }

            // The area grows by the distance between the snapped and raw mouse points plus 4
            // pixels on each side. For example, a 3‑pixel snap in X inflates it by 7 and 4.
            oScreenRectangle.Inflate(Math.Abs(endPoint.X - e.Location.X) + 4, Math.Abs(endPoint.Y - e.Location.Y) + 4);

            System.Drawing.Region oNewRegion = new System.Drawing.Region(WinExtentions.ToGDI(oScreenRectangle));
            // The clone lets the new region be kept as m_oLastRegion while the union of old and
            // new is invalidated and then disposed.
            System.Drawing.Region oRegion = oNewRegion.Clone();
            if (m_oLastRegion != null)
            {
                oRegion.Union(m_oLastRegion);
                m_oLastRegion.Dispose();
            }
            m_oLastRegion = oNewRegion;
            oDocumentCanvas.Invalidate(oRegion);
            oRegion.Dispose();

            // The point is stored after the invalidation, and Paint reads it on the repaint that
            // follows.
            m_oMousePoint = (G.BBPointF)endPoint;
        }

        #endregion

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, PDF.Annotations.Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
            // The raw mouse location is snapped before tracking. TrackCopyItem still receives e so
            // it can size the inflation from the snap distance.
            G.BBPoint oCurrentPoint = (G.BBPoint)UnitsManager.GetSnapPointScreen(pDocumentCanvas, e.Location.ToBB());
            TrackCopyItem(e, oCurrentPoint);
        }

        public void BuildTempAnnotation()
        {
            // If the "Tool Chest" tab is missing or is not a DockTabToolChest, nothing changes.
            DockTabToolChest toolChest = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
            if (toolChest != null)
            {
                ToolChestItem selectedItem = toolChest.SelectedItem;
                if (selectedItem != null)
                {
                    List<Annotation> annotations = selectedItem.Annotations;
                    // Only drawing-mode items become temp annotations. Other modes leave
                    // the previous TempAnnotations in place.
                    if (selectedItem.DisplayMode == ToolChestItemDisplayMode.drawing)
                        Redline.Core.TempAnnotations = annotations;
                }
            }
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
