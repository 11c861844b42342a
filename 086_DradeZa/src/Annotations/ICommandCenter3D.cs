/*
 * Declares what a 3D view's host must supply: releasing and redrawing graphics, state flags for
 * transforms and selection, image capture and markup hit checks, the cross-section transformer
 * lifecycle, clipping adjustment and part-selection callbacks. Each cross-section transformer call
 * takes the SectionPlane it acts on, so one host can serve several planes. SceneDraw and
 * OverlayDraw share a flag that picks an image target over the display.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.Annotations
{
    public interface ICommandCenter3D
    {
        void ReleaseGraphics(A3DRenderer pRenderer);

        int ActiveDocumentContextRotation { get; }

        void RefreshDisplay();

        IEnumerable<SceneNode> TransformingParts { get; }
        bool ReleasePartTransformer();
        void ReorientPartTransformer();
        bool TransformerEnabled { get; }

        bool IsMidSelectionInteraction { get; }

        IPDFBitmap GetImage();
        bool IsMarkupIn3DContent(BBRectangleF pBBox);

        bool IsMidTransform { get; }
        string LastOverMarkup2D { get; }
        void SceneDraw(bool pToImage);
        void OverlayDraw(bool pToImage);

        /// <summary>
        /// Later update, translate, rotate, draw, center and release calls name the same
        /// SectionPlane that is passed here.
        /// </summary>
        void CreateCSTransformer(SectionPlane pCrossSection, A3DRenderer pRenderer, SceneNode pParts, CrossSectionManager.CrossSectionType pMode);
        void ReleaseCSTransformer(SectionPlane pCrossSection);
        void UpdateCSTransformerPosition(SectionPlane pSectionPlane);
        void TranslateCSTransformer(SectionPlane pCrossSection, BBVector3 pTranslation);
        void RotateCSTransformer(SectionPlane pCrossSection, BBVector3 pAxis, float pAmount);
        void DrawCSTransformer(SectionPlane pSectionPlane, RenderState3D pRenderState);
        
        void SetCSTransformerCenter(SectionPlane pSectionPlane, BBVector3 pCenter);
        void UpdateCSOffset(SectionPlane.CrossSectionValueID pValueID, float pPercent);

        /// <summary>
        /// Takes an input and an output file path and reports the outcome only as a bool.
        /// </summary>
        bool ConvertToU3D(string pIFCFilename, string pU3DFilename);

        /// <summary>
        /// distance is passed by ref, so an implementation can change the caller's clipping
        /// distance in place.
        /// </summary>
        void AdjustClippingDistance(RenderState3D pRenderState, BBVector3 pScenter, ref double distance);
        /// <summary>
        /// Receives the hit part, the full list of selected parts, the screen point, the 3D point
        /// of the click and whether it was a right click.
        /// </summary>
        void OnPartSelected(SceneNode pPart, List<SceneNode> pSelectedParts, BBPoint pScreenPoint, BBVector3 pClickedPoint, bool pRightClick);
        void OnPartsUnselected();
        IBB3DControl TryGetActiveBB3DControl();
    }
}
