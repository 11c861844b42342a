/*
 * Draws a preview of repeated placements of a copied item along a path of offsets given in PDF
 * coordinates. Callers must provide the item and the list through SetCopyItem and SetOffsets
 * before painting. Reset, which also runs when the interaction mode switches, clears both, so
 * nothing is drawn until they are set again. For each offset after the first, Paint draws a
 * translucent copy of the item there, plus a dashed blue line ending in a round handle that links
 * it to the previous offset. Clicks do nothing and annotation selection is off.
 */
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

using G = Mirilix.Core.Graphics;
using R = Mirilix.Framework.Redline;
using Mirilix.Core.Utilities.UI.Support;
using System.Windows.Forms;
using Mirilix.Windows.UI;

namespace Mirilix.Windows.View.Input.Add
{
    using PDF = DradeZa;
    /// <summary>
    /// Editable interaction that allows user to see custom offsets for the copy/paste along a guided path
    /// </summary>
    internal class AddCopyItemOffset : AInteraction
    {
        #region Dash

        /// <summary>
        /// The dash size
        /// </summary>
        private const float DASH_SIZE = 1;

        /// <summary>
        /// The line width
        /// </summary>
        private const float LINE_WIDTH = 2;

        /// <summary>
        /// The control point size
        /// </summary>
        private const float CONTROL_POINT_SIZE = 8;

        #endregion

        #region Fields and Constructors

        /// <summary>
        /// Item previewed at each offset. While it is null, Paint draws nothing.
        /// </summary>
        protected BBCopyItem _copyItem;
        /// <summary>
        /// PDF-space anchor points. Index 0 only starts the first connecting line, and no copy is
        /// drawn there.
        /// </summary>
        protected List<G.BBPointF> _offsets = null;

        public AddCopyItemOffset(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) :
            base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            Reset();
        }

        #endregion

        /// <summary>
        /// Allowed only when the document permits commenting. Null flags deny it.
        /// </summary>
        public override bool ValidateSecurity(PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Sets the copy item.
        /// </summary>
        /// <param name="copyItem">The copy item.</param>
        public void SetCopyItem(BBCopyItem copyItem)
        {
            _copyItem = copyItem;
        }

        /// <summary>
        /// Sets the offsets.
        /// </summary>
        /// <param name="pOffsets">The offsets.</param>
        public void SetOffsets(List<G.BBPointF> pOffsets)
        {
            // The list is stored by reference, so changes the caller makes to it show on the next
            // paint.
            _offsets = pOffsets;
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Clearing item and offsets here stops a stale path from being painted after another
            // interaction takes over.
            Reset();
        }

        public override void Reset()
        {
            base.Reset();

            _copyItem = null;
            _offsets = null;
        }

        public override bool IsMarkupIn3DContent(G.BBRectangleF pBBox)
        {
            // Always ok to markup 3D Content
            return true;
        }

        #region Properties

        public override bool IsMarkup { get { return true; } }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Mouse Events

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Do nothing
        }

        #endregion

        #region Paint Methods

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            DocumentContext documentContext = pDocumentCanvas.DocumentContext;
            if (documentContext == null) return;
            float fScaleDash = FormsUtil.ScaleUIHiRes(DASH_SIZE);
            float fScaleLineWidth = FormsUtil.ScaleUIHiRes(LINE_WIDTH);
            // Sizes are scaled for the display's UI scale. offsetForCircle is minus half the
            // handle size, so the handle is centred on its point: 8 gives -4 before scaling.
            float offsetForCircle = FormsUtil.ScaleUIHiRes(-CONTROL_POINT_SIZE/2);
            float fScaleControlPoint = FormsUtil.ScaleUIHiRes(CONTROL_POINT_SIZE);

            // At least two offsets are needed for anything to appear, since the loop starts at
            // index 1.
            if (_copyItem != null && _offsets != null && _offsets.Count > 0)
            {
                // Centre of the item's bounding box in the item's own space, used as the end point
                // of the connecting line.
                G.BBPointF offsetForBoundingBox = new G.BBPointF(_copyItem.BBox.Width / 2, _copyItem.BBox.Height / 2) + _copyItem.BBox.Location;

                
                for (int k = 1; k < _offsets.Count; k++)
                {
                    G.BBPointF pdfloc = documentContext.DocumentCanvas.PDFToScreen(_offsets[k]);
                    G.BBMatrix oTransform = pGraphics.Transform;
                    // Same transform as the single-item preview: translate to the offset's screen
                    // point, scale by zoom with Y flipped, and undo the view rotation.
                    pGraphics.TranslateTransform(pdfloc.X, pdfloc.Y);
                    float fScaleFactor = R.BaseScaleX * documentContext.Scale;
                    pGraphics.ScaleTransform(fScaleFactor, -fScaleFactor);
                    pGraphics.RotateTransform(-documentContext.Rotation);

                    // PushGS/PopGS keep the opacity changes from leaking into later drawing. The
                    // item is drawn into a layer and flattened with opacity 128.
                    pGraphics.PushGS(GSCloneEnum.Full);
                    APDFGraphics oLayerGraphics = pGraphics.NewGraphicsLayer(_copyItem.BBox, false);
                    // If no layer is created, the copy is skipped but its connecting line and
                    // handle are still drawn.
                    if (oLayerGraphics != null)
                    {
                        pGraphics.StrokeOpacity = 128;
                        pGraphics.FillOpacity = 128;

                        _copyItem.Draw(oLayerGraphics, 1f, 1f);                        
                        pGraphics.FlattenLayer(oLayerGraphics, _copyItem.BBox);                        
                    }
                    
                    pGraphics.PopGS();
                    G.BBMatrix oIOITransform = oTransform.Clone();
                    oIOITransform.Invert();
                    // Combining the current transform with the inverse of the saved one gives the
                    // item-space mapping relative to oTransform. This lets the line points be
                    // computed here and drawn after the saved transform is restored.
                    G.BBMatrix oCumulativeTransform = pGraphics.Transform * oIOITransform;

                    // The step back to the previous offset is rotated by the negative page
                    // rotation into the item's unrotated space. Added to the box centre, it gives
                    // point1 at the previous copy's centre and point2 at this copy's centre. For
                    // example, offsets (100,100) then (150,100) on an unrotated page give relative
                    // (-50,0).
                    G.BBPointF relative = G.BBMatrix.Rotation(-documentContext.ActivePage.Rotate).TransformPoint(_offsets[k - 1] - _offsets[k]);
                    G.BBPointF point1 = oCumulativeTransform.TransformPoint(relative + offsetForBoundingBox);
                    G.BBPointF point2 = oCumulativeTransform.TransformPoint(offsetForBoundingBox);
                    // Restoring first means the line and handle are drawn in screen units, so
                    // their widths are not scaled by the zoom.
                    pGraphics.Transform = oTransform;

                    pGraphics.PushGS(GSCloneEnum.Full);

                    pGraphics.StrokeColor = G.BBColor.BB_BLUE10;
                    pGraphics.StrokeWidth = fScaleLineWidth;
                    pGraphics.StrokeDashPattern = new float[] { fScaleDash, fScaleDash };
                    pGraphics.DrawLine(point1, point2);

                    pGraphics.StrokeDashPattern = null;
                    pGraphics.FillColor = G.BBColor.BB_BLUE10;
                    // The handle marks the current copy's centre: filled blue, then outlined in
                    // black.
                    pGraphics.FillEllipse(new G.BBRectangleF(point2 + new G.BBPointF(offsetForCircle, offsetForCircle), new G.BBSizeF(fScaleControlPoint, fScaleControlPoint)));
                    pGraphics.StrokeColor = G.BBColor.Black;
                    pGraphics.DrawEllipse(new G.BBRectangleF(point2 + new G.BBPointF(offsetForCircle, offsetForCircle), new G.BBSizeF(fScaleControlPoint, fScaleControlPoint)));

                    pGraphics.PopGS();
                }

            }
        }

        #endregion
    }
}
