using System.Collections.Generic;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Windows.PDF.Dependencies.Annotation3D
{
    ///////////////////////////////////////////////////////////////////////
    /// WinCommandCenter3DDefault
    ///////////////////////////////////////////////////////////////////////

    /// <summary>
    /// This class contains callbacks to the various command center stuff that the rendering needs to call through
    /// on Windows.
    /// </summary>
    public class WinCommandCenter3DDefault : ICommandCenter3D
    {
        #region Constructors

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="pScene">Scene this command center will be for.</param>
        internal WinCommandCenter3DDefault(Scene3D pScene)
        {

        }
        #endregion

        #region Properties
        /// <summary> ///Number of degrees clockwise that the active document view port is rotated (0, 90, 180, or 270). </summary>
        public int ActiveDocumentContextRotation { get { return 0; } }

        /// <summary>
        /// Accessor for property.
        /// </summary>
        /// <value>True if in the middle of a transform, otherwise false.</value>
        public bool IsMidTransform
        {
            // Always false: this command center never reports a transform in progress.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Accessor for last 2D markup that was MouseOver'ed.
        /// </summary>
        /// <value>
        /// Accessor for last 2D markup that was MouseOver'ed.
        /// </value>
        public string LastOverMarkup2D
        {
            get
            {
                // Always null, so callers never get a last hovered 2D markup from this
                // implementation.
                return null;
            }
        }

        /// <summary>
        /// A collections of transformable parts that is currently being transformed.
        /// Note that, it is allowed for not all TransformingParts to be applied the
        /// same type of transform. For example, given three selected parts, it is 
        /// permitted for all three parts to be applied translation, the first two
        /// parts to be applied rotation and the last one only to be applied isolation.
        /// </summary>
        public IEnumerable<SceneNode> TransformingParts
        {
            get
            {
                // Builds a new empty list on every read. Callers get no parts and share no state
                // through it.
                return new List<SceneNode>();
            }
        }

        /// <summary>
        /// Accessor for the status of a transformer.
        /// </summary>
        /// <value>
        /// Returns true if transformation cube is on, otherwise returns false.
        /// </value>
        public bool TransformerEnabled
        {
            get
            {
                // Always false: the transformation cube is never reported as on.
                return false;
            }
        }

        /// <summary>
        /// Accessor for the status of a selection drag.
        /// </summary>
        /// <value>True while a selection drag is under way, otherwise false.</value>
        public bool IsMidSelectionInteraction
        {
            // Always false: this command center never reports a selection drag in progress.
            get
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Adjust the clipping distance for the given render state.
        /// </summary>
        /// <param name="pRenderState">The render state to use.</param>
        /// <param name="pScenter">Center of the scene.</param>
        /// <param name="distance">Clipping distance to adjust.</param>
        public void AdjustClippingDistance(RenderState3D pRenderState, BBVector3 pScenter, ref double distance)
        {

        }

        /// <summary>
        /// Check whether a 2D BBox is in the area of a 3D content that can be interacted with.
        /// </summary>
        /// <param name="pBBox">2D BBox to check.</param>
        /// <returns>True if the box is in the 3D content area and can be interacted with.</returns>
        public bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            // Always false: no 2D box is ever treated as inside interactive 3D content.
            return false;
        }

        /// <summary>
        /// Notify the client that we have clicked on a part.
        /// </summary>
        /// <param name="pPart">Part that was selected.</param>
        /// <param name="pSelectedParts">A list of parts that are currently selected.</param>
        /// <param name="pScreenPoint">Screen space point where the click was</param>
        /// <param name="pClickedPoint">World space point where the click occurred.</param>
        /// <param name="pRightClick">Flag for whether or not this was a right click event</param>
        public void OnPartSelected(SceneNode pPart, List<SceneNode> pSelectedParts, BBPoint pScreenPoint, BBVector3 pClickedPoint, bool pRightClick)
        {

        }

        /// <summary>
        /// Notify the client that we have clicked on an empty point or the current seleciton has been cancelled.
        /// </summary>
        public void OnPartsUnselected()
        {

        }

        /// <summary>
        /// Draw a crosssection. This is only really if there is a transformer, and it will cause the transformer
        /// to display.
        /// </summary>
        /// <param name="pSectionPlane">CrossSection that we want to draw.</param>
        /// <param name="pRenderState">the render state to use</param>
        public void DrawCSTransformer(SectionPlane pSectionPlane, RenderState3D pRenderState)
        {

        }

        /// <summary>
        /// A 3D rendering will need to do final rendering using own drawing functions.
        ///  This is done as a call back to us.
        /// </summary>
        /// <param name="pToImage">True if a rendered bitmap is needed from the final drawing.</param>
        public void SceneDraw(bool pToImage)
        {

        }

        /// <summary>
        /// A 3D rendering will need to do final overlay rendering using own drawing functions.
        ///  This is done as a call back to us.
        /// </summary>
        /// <param name="pToImage">True if a rendered bitmap is needed from the final drawing.</param>
        public void OverlayDraw(bool pToImage)
        {

        }

        /// <summary>
        /// Called to refresh the page display. This causes scene to be re-rendered.
        /// </summary>
        public void RefreshDisplay()
        {

        }

        /// <summary>
        /// Create a transformer for a cross section. We need to take the renderer
        /// accelerator instancing count so that he transformer can properly sort
        /// when drawing.
        /// </summary>
        /// <param name="pCrossSection">Cross section we are going to create transformer for.</param>
        /// <param name="pRenderer">Renderer with needed context.</param>
        /// <param name="pParts">Parts we are going to transform.</param>
        /// <param name="pMode">Crossection mode - transformer is different based on 2 or 3D crossectioning.</param>
        public void CreateCSTransformer(SectionPlane pCrossSection, A3DRenderer pRenderer, SceneNode pParts, CrossSectionManager.CrossSectionType pMode)
        {

        }

        /// <summary>
        /// Releease a transformer for a cross section.
        /// </summary>
        /// <param name="pCrossSection">Crossection we are releasing.</param>
        public void ReleaseCSTransformer(SectionPlane pCrossSection)
        {

        }

        /// <summary>
        /// Update the transform for the crossection.
        /// </summary>
        /// <param name="pSectionPlane">CrossSection we are going to update</param>
        public void UpdateCSTransformerPosition(SectionPlane pSectionPlane)
        {

        }

        /// <summary>
        /// Called to update the normal axes of a cross section, this results in the plane changing its orientation
        /// </summary>
        /// <param name="pSectionPlane">CrossSection that should be updated.</param>
        /// <param name="pTilt1">The first axis to update.</param>
        /// <param name="pTilt2">The second axis to update.</param>
        public void UpdateCSTilts(SectionPlane pSectionPlane, float pTilt1, float pTilt2)
        {

        }

        /// <summary>
        /// Called to update the offset of the cross section. This should update the bounding box assuming that there are
        /// no trnasforms, and trigger redraw.
        /// </summary>
        /// <param name="pValueID">Which value are we updating.</param>
        /// <param name="pPercent">What percentage we should offset the cross section by.</param>
        public void UpdateCSOffset(SectionPlane.CrossSectionValueID pValueID, float pPercent)
        {

        }

        /// <summary>
        /// Set the center of the cross section transformer.
        /// </summary>
        /// <param name="pSectionPlane">CrossSection we are setting the distance for.</param>
        /// <param name="pCenter">Center we are setting.</param>
        public void SetCSTransformerCenter(SectionPlane pSectionPlane, BBVector3 pCenter)
        {

        }

        /// <summary>
        /// Set the current crossection index.
        /// </summary>
        /// <param name="pIndex">Index we are setting to.</param>
        public void SetCurrentCrossSectionIndex(int pIndex)
        {

        }

        /// <summary>
        /// Trigger the cross section panel to toggle display.
        /// </summary>
        public void ToggleCrossSectionPanel()
        {

        }

        /// <summary>
        /// Apply a translation to the crossection transformer.
        /// </summary>
        /// <param name="pCrossSection">CrossSection we are going to translate the transformer for.</param>
        /// <param name="pTranslation">Translation to apply.</param>
        public void TranslateCSTransformer(SectionPlane pCrossSection, BBVector3 pTranslation)
        {

        }

        /// <summary>
        /// Apply a rotation to the crossection transformer.
        /// </summary>
        /// <param name="pCrossSection">CrossSection we are going to rotate the transformer for.</param>
        /// <param name="pAxis">Axis to rotate around.</param>
        /// <param name="pAmount">Amount to rotate by.</param>
        public void RotateCSTransformer(SectionPlane pCrossSection, BBVector3 pAxis, float pAmount)
        {

        }

        /// <summary>
        /// Release the part transformer.
        /// </summary>
        /// <returns>True if a transformer was released, otherwise false.</returns>
        public bool ReleasePartTransformer()
        {
            // Always false, because this class never holds a part transformer to release.
            return false;
        }

        /// <summary>
        /// Reorient the translation cube axes so that they point in the correct screen direction.
        /// </summary>
        public void ReorientPartTransformer()
        {

        }
        /// <summary>
        /// Does nothing. The renderer passed in is left as it is.
        /// </summary>
        public void ReleaseGraphics(A3DRenderer pRenderer)
        {
        }

        /// <summary>
        /// Always null: callers asking for a rendered image get none from this class.
        /// </summary>
        public IPDFBitmap GetImage()
        {
            return null;
        }

        /// <summary>
        /// Always null, whatever annotation, box or flip flag is given.
        /// </summary>
        public IPDFBitmap GetImageStatic(DradeZa.Annotations.Annotation3D pAnnoation3D, BBRectangleF pControlBox, bool pFlipImage)
        {
            return null;
        }

        /// <summary>
        /// Always false: this command center has no converter, so no IFC file is converted to U3D here.
        /// </summary>
        public bool ConvertToU3D(string pIFCFilename, string pU3DFilename)
        {
            return false;
        }

        /// <summary>
        /// Always null: this command center has no live 3D control.
        /// </summary>
        public IBB3DControl TryGetActiveBB3DControl()
        {
            return null;
        }

        /// <summary>
        /// Dispose method for class.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
