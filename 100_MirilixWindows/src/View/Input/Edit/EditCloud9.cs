using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Framework.Support.Units;
using DradeZa.Util;

using Mirilix.Windows.Support.Annotations;

namespace Mirilix.Windows.View.Input.Edit
{
    using PDF = DradeZa;
    /// <summary>
    /// This class provides editing functionality for a Cloud9 annotation.
    /// </summary>
    public class EditCloud9 : EditMarkup
    {
        #region Private Members
        
        // This class acts as a wrapper for polygon and free text annotations together.
        EditPoly m_oEditPoly;
        /// <summary>
        /// Both inner editors exist for the whole life of this wrapper. Only one is active at a
        /// time, chosen on mouse down.
        /// </summary>
        EditFreeTextBox m_oEditFreeText;

        //This subclass will be used for editing.
        EditMarkup m_oCurrentEditor;

        //Need a reference to these for checks.
        AnnotationFreeText m_oAnnotFreeText;
        /// <summary>
        /// The text and cloud members are always set as a pair from the friend link of whichever
        /// part was clicked.
        /// </summary>
        AnnotationPolygon m_oAnnotCloud;

        #endregion // Private Members

        #region Constructor

        public EditCloud9(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Create our internal edit classes
            m_oEditPoly = new EditPoly(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
            m_oEditFreeText = new EditFreeTextBox(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey);
        }
        #endregion // Constructor

        #region Overrides

        /// <summary>
        /// Initializes the edit class. Called in ActivateInteraction()
        /// </summary>
        public override void Init()
        {
            // Both inner editors must be initialized and reset together, because either one may be
            // picked on the next mouse down.
            m_oEditPoly.Init();
            m_oEditFreeText.Init();
        }

        /// <summary>
        /// Clean up any edit variables for further edit ops.
        /// </summary>
        public override void Reset()
        {
            m_oEditPoly.Reset();
            m_oEditFreeText.Reset();
        }

        /// <summary>
        /// A free text is checked first. Any other annotation clears the editor, so mouse events go
        /// to the base class.
        /// </summary>
        private void SelectEditor(Annotation pAnnotation)
        {
            if (pAnnotation is AnnotationFreeText)
            {
                m_oCurrentEditor = m_oEditFreeText;
                m_oAnnotFreeText = pAnnotation as AnnotationFreeText;
                // The friend may be null when the free text is not paired with a cloud.
                m_oAnnotCloud = m_oAnnotFreeText.Cloud9Friend;
            }
            else if (pAnnotation is AnnotationPolygon)
            {
                m_oCurrentEditor = m_oEditPoly;
                m_oAnnotCloud = pAnnotation as AnnotationPolygon;
                m_oAnnotFreeText = m_oAnnotCloud.Cloud9Friend;
            }
            else
            {
                m_oCurrentEditor = null;  // Safe to assume I won't reset this between calls to this method
                m_oAnnotFreeText = null;
                m_oAnnotCloud = null;
            }
        }

        /// <summary>
        /// Handles the left mouse button being pressed.  If the edit operation is targetting a
        /// Cloud superstructure, pass the message on to the monitored editor, that should handle
        /// a cloud or a cloud/textbox combo.  If a FreeText/Callout, then pass on the message to the
        /// base to smoothly move both the cloud and the textbox together, cloud first.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pAnnotation"></param>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // The editor is chosen only here. The move and up handlers reuse the choice, so they
            // depend on a mouse down having come first.
            SelectEditor(pAnnotation);

            if (m_oCurrentEditor != null)
            {
                m_oCurrentEditor.MouseDownLeft(e, pAnnotation);
            }
            else
            {
                base.MouseDownLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Handle the MouseMoveLeft message by passing it on to the target editor, if any, or up to base,
        /// if a FreeText/Callout.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pAnnotation"></param>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oCurrentEditor != null)
            {
                m_oCurrentEditor.MouseMoveLeft(e, pAnnotation);
            }
            else
            {
                base.MouseMoveLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// On the MouseUp operation, pass it on to the target editor, if any, or up to the base, if a 
        /// FreeText/Callout.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pAnnotation"></param>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oCurrentEditor != null)
            {
                // With no open document, the inner editor is never told about the release.
                if (ActiveDocumentCanvas.DocumentContext == null)
                {
                    return; //do not have a valid document so just return
                }

                m_oCurrentEditor.MouseUpLeft(e, pAnnotation);
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Keeps the knee point, so extra routing points stay in place, and moves only the end
        /// point and the anchor on the cloud.
        /// </summary>
        public static void UpdateCalloutAnchorAndStart(AnnotationFreeText pAnnFreeText, InputManager inputManager)
        {
            // if there is no anchor (aka the callout is a textbox), do nothing
            if (!pAnnFreeText.IsValidCloud9())
            {
                // A free text that is not a valid cloud pair has no cloud anchor to move, so
                // nothing changes.
                return;
            }

            // Find the anchor on the CLOUD that corresponds to the anchor on the TEXT. Find this cloud anchor
            // for the rest of the process to proceed
            List<BBPointF> cornerPoints;
            BBMatrix inverseCloudMatrix;

            // Only the first callout leg is used, so a valid pair is expected to have at least one
            // joint.
            BBPointF cloudAnchorScreenPoint = pAnnFreeText.Cloud9Friend
                .CalculateLeaderStartPoly(pAnnFreeText.CalloutLegs.Joints[0].KneePoint,
                    out cornerPoints, out inverseCloudMatrix);

            // Reposition the Knee/End points when the textbox size changes (like word wrap).
            // Keep the KneePoint so the additional routing points are preserved and just
            // reposition the EndPoint
            BBPointF knee, end;
            // The current distance from knee to end is passed in, so the leg keeps its length
            // while the text box is resized.
            CalloutLegs.CalculateKneeAndEnd(pAnnFreeText.RectangleF,
                pAnnFreeText.CalloutLegs.Joints[0].KneePoint.LineLength(pAnnFreeText.CalloutLegs.Joints[0].EndPoint),
                cloudAnchorScreenPoint, out knee, out end);

            // Find the scrren point on the CLOUD that will result in the final position of the anchor
            // we are going to move the anchor to. This place will be unstuck to the text callout anchor and both
            // will move the distance needed for the text box to be centered on the cloud and anchor again attached
            // to the Poly
            BBPointF newScreenPoint = pAnnFreeText.Cloud9Friend.CalculateLeaderStartCloud(knee,
                cornerPoints, inverseCloudMatrix, cloudAnchorScreenPoint);

            // Reset the knee and end so both converge at a LineLength of 0
            pAnnFreeText.CalloutLegs.Joints[0].EndPoint = end;
            // The end point is set before the knee point.
            pAnnFreeText.CalloutLegs.Joints[0].KneePoint = knee;

            // do the final move of the cloud anchor
            pAnnFreeText.MoveControlPoint(pAnnFreeText.ControlPointsCalloutStart[0], newScreenPoint);
        }

        /// <summary>
        /// Draws the editor if displaying a grip widget.
        /// </summary>
        /// <param name="pDocumentCanvas"></param>
        /// <param name="pDeviceContext"></param>
        public override void Paint(DocumentCanvas pDocumentCanvas, PDF.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            if (m_oCurrentEditor != null)
            {
                m_oCurrentEditor.Paint(pDocumentCanvas, pGraphics);
            }
            else
            {
                base.Paint(pDocumentCanvas, pGraphics);
            }
        }

        #endregion // Overrides

        #region Public Methods

        /// <summary>
        /// Exactly two annotations are required, one free text and one polygon, in either order.
        /// </summary>
        internal static bool IsCloud9Markup(List<Annotation> pActiveAnnotations, InputManager inputManager)
        {
            // It requires that all 3 of these be true:
            // 1) that the selection contains exactly 2 annotations
            // 2) one of which is a FreeText, the other a polygon
            // 3) that they are friends (partners)
            if (pActiveAnnotations.Count != 2)
            {
                return false;
            }

            Annotation pAnnotation1 = pActiveAnnotations[0];
            Annotation pAnnotation2 = pActiveAnnotations[1];

            AnnotationFreeText pAnnFreeText;
            AnnotationPolygon pAnnPolygon;

            if (pAnnotation1 is AnnotationFreeText && pAnnotation2 is AnnotationPolygon)
            {
                pAnnFreeText = pAnnotation1 as AnnotationFreeText;
                pAnnPolygon = pAnnotation2 as AnnotationPolygon;
            }
            else if (pAnnotation1 is AnnotationPolygon && pAnnotation2 is AnnotationFreeText)
            {
                pAnnFreeText = pAnnotation2 as AnnotationFreeText;
                pAnnPolygon = pAnnotation1 as AnnotationPolygon;
            }
            else
            {
                return false;
            }

            bool isFriendlyFreeText = false;
            // The AddCloudCallout interaction creates these annotations in a doc marked isTemp.
            // Since the annotations are fresh out of the box they will not have friends yet.
            // We can use the additional interaction check to know we are looking at AddCloudCallout
            // while the text box is in the isTemp doc and give them a pass.
            if (pAnnFreeText.Document.IsTemp)
            {
                // New pairs in a temporary document have no friend link yet, so a free text of the
                // AddCloudCallout type is accepted instead.
                isFriendlyFreeText = pAnnFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9;
            }
            else
            {
                isFriendlyFreeText = pAnnFreeText.IsValidCloud9();
            }

            bool isFriendlyPolygon = false;
            // The AddCloudCallout interaction creates these annotations in a doc marked isTemp.
            // Since the annotations are fresh out of the box they will not have friends yet.
            // We can use the additional interaction check to know we are looking at AddCloudCallout
            // while the text box is in the isTemp doc and give them a pass
            if (pAnnPolygon.Document.IsTemp || inputManager.CurrentInteraction.Key == "AddCloud9Callout")
            {
                isFriendlyPolygon = pAnnPolygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.None;
            }
            else
            {
                isFriendlyPolygon = pAnnPolygon.Cloud9Friend != null;
            }
            return isFriendlyFreeText && isFriendlyPolygon;
        }

        /// <summary>
        /// When a free text is edited without Alt, an empty offset is returned; only the cloud
        /// editor, or an Alt drag, reports a move offset.
        /// </summary>
        public override BBPointF MoveOffsetScreen
        {
            get
            {
                if (m_oCurrentEditor != null)
                {
                    // if editing a FreeText (and not using the ALT key--do a Text only move), or if 
                    // editing the cloud
                    if ((m_oCurrentEditor == m_oEditPoly) || InputManager.ALTDown)
                    {
                        //Swap trick to get the polygon to behave
                        return m_oCurrentEditor.MoveOffsetScreen;
                    }
                }
                return BBPointF.Empty;
            }
        }
        #endregion // Public Methods
    }
}
