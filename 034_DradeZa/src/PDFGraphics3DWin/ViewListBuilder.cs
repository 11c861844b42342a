using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3DWin.RSharpDX;
using DradeZa.Properties;
using System.Collections.Generic;
using System;

namespace DradeZa.PDFGraphics3DWin {
	/// <summary>
	/// Class 3D Render View List Builder
	/// </summary>
	public static class ViewListBuilder {
		/// <summary>
		/// Creates a list of 3D views. This list is used during the initial load.
		/// Contains only supported View3Ds. (if set)
		/// </summary>
		/// <returns></returns>
		public static List<View3D> BuildViews(Annotation3D pAnn3D, bool pAddFileViews, View3DAddType pView3DAddType, BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode, out bool pHasFileViews, string pViewDictString = null) {
			List<View3D> loRetView = new List<View3D>();
			pHasFileViews = false;

			Scene3D scene3D = pAnn3D.Scene;
			using (SharpDXTextureRenderer renderer = new SharpDXTextureRenderer(scene3D, null)) {
				//Do a minimum Init to be able to load the scene and set its initial State.
				bool bInitialized = false;
				// A 100x100 surface is enough because the renderer is only used to load the scene
				// and fit views, never to draw them.
				if (renderer.InitDirect3D(100, 100, false, out bInitialized) && bInitialized) {
					scene3D.InitScene(renderer, false, false);
				}
				// Returning here hands back an empty list and leaves pHasFileViews false, so
				// callers must handle an empty result; this also happens when Direct3D init fails
				// and InitScene never runs.
				if (scene3D.PartGroup == null) {
					//Error. PartGroup not extracted
					return loRetView;
				}

				// get more information information
				pHasFileViews = scene3D.HasFileViews;

				// The saved view, when given, is always placed first, ahead of file views and
				// standard views.
				if (pViewDictString != null) {
					View3D loView3DDict = View3D.CreateFromDictString(pAnn3D, pViewDictString);
					loView3DDict.SetRenderParameters(pBackground, pLighting, pRenderMode);
					loRetView.Add(loView3DDict);
				}

				// File views are added only when requested and present; pHasFileViews is still
				// reported even when they are not added.
				if (pAddFileViews && scene3D.View3DDataList != null && scene3D.View3DDataList.Count > 0) {
					foreach (View3DData view3DData in scene3D.View3DDataList) {
						loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, view3DData, pBackground, pLighting, pRenderMode));
					}
				}

				// Each flag is tested on its own, so several views can be added from one combined
				// value; the order of these checks fixes the order of the views in the list.
				if ((pView3DAddType & View3DAddType.Left_Orthoginal) == View3DAddType.Left_Orthoginal) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Left_Orthoginal, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Left_Perspective) == View3DAddType.Left_Perspective) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Left_Perspective, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Top_Orthoginal) == View3DAddType.Top_Orthoginal) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Top_Orthoginal, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Top_Perspective) == View3DAddType.Top_Perspective) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Top_Perspective, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Front_Orthoginal) == View3DAddType.Front_Orthoginal) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Front_Orthoginal, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Front_Perspective) == View3DAddType.Front_Perspective) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Front_Perspective, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Right_Orthoginal) == View3DAddType.Right_Orthoginal) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Right_Orthoginal, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Right_Perspective) == View3DAddType.Right_Perspective) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Right_Perspective, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Bottom_Orthoginal) == View3DAddType.Bottom_Orthoginal) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Bottom_Orthoginal, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Bottom_Perspective) == View3DAddType.Bottom_Perspective) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Bottom_Perspective, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Back_Orthoginal) == View3DAddType.Back_Orthoginal) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Back_Orthoginal, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Back_Perspective) == View3DAddType.Back_Perspective) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Back_Perspective, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Iso_Orthoginal) == View3DAddType.Iso_Orthoginal) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Iso_Orthoginal, pBackground, pLighting, pRenderMode));
				if ((pView3DAddType & View3DAddType.Iso_Perspective) == View3DAddType.Iso_Perspective) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Iso_Perspective, pBackground, pLighting, pRenderMode));
				// When no saved view, file view or standard view was added, an orthographic-free
				// default keeps the list from ever being empty: an Iso_Perspective view is added
				// as the single entry.
				if (loRetView.Count == 0) loRetView.Add(BuildView3D(scene3D, renderer, pAnn3D, View3DAddType.Iso_Perspective, pBackground, pLighting, pRenderMode));
			}
			return loRetView;
		}

		/// <summary>
		/// Fit's the parts into the camera, this does not perform a render of any parts, style changes or renderer changes.
		/// </summary>
		/// <param name="renderer">The Actual renderer to load the view for checking viewvolumes.</param>
		/// <param name="factor">Factor of distance to loosen the distance</param>
		/// <returns>The fitted RenderState3D for use within view3d.</returns>
		private static RenderState3D FitParts(Scene3D scene, A3DRenderer renderer, View3D pView, float factor) {
			// Create a LoadedRenderState to fit.
			RenderState3D loState = scene.RenderState.Clone();
			// Load Current View
			loState.LoadView(pView);
			// The renderer must be set before fitting because the fit checks view volumes through
			// it.
			loState.SelectedRenderer = renderer;
			loState.FitParts(null, factor, null, null);

            return loState;
            
        }

		/// <summary>
		/// Creates a projection based upon the passed scene state.
		/// </summary>
		/// <param name="pAnnotation3D">3d object for these bounds.</param>
		/// <param name="pRenderState"></param>
		/// <returns></returns>
		private static Projection3D BuildProjection3D(Annotation3D pAnnotation3D, RenderState3D pRenderState) {
			// The final argument comes from the loaded view rather than the fitted projection, so
			// the view's projection type is carried through the refit.
			return new Projection3D(null, pAnnotation3D, pRenderState.Projection.Type, pRenderState.Projection.ClippingStyle,
                pRenderState.Projection.ClipNear, pRenderState.Projection.ClipFar, pRenderState.Projection.NoFarClip, pRenderState.Projection.FieldOfViewAngle, 
                pRenderState.Projection.DiameterDistanceType, pRenderState.Projection.OrthographicBindingScale, pRenderState.Projection.OrthographicBindingType,
                pRenderState.CurrentView.Projection3D.ProjectionType);
		}

		/// <summary>
		/// Create View3D from a ViewData
		/// </summary>
		/// <param name="scene">the Scene3D</param>
		/// <param name="renderer">a renderer - assumet to be normalized already</param>
		/// <param name="pAnnotation3D"></param>
		/// <param name="pView3DData"></param>
		/// <param name="pBackground"></param>
		/// <param name="pLighting"></param>
		/// <param name="pRenderMode"></param>
		/// <returns></returns>
		private static View3D BuildView3D(Scene3D scene, A3DRenderer renderer, Annotation3D pAnnotation3D, View3DData pView3DData, BBColor pBackground,
			Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode) {
            BBMatrix44 loMatrix = pView3DData.Camera;
            loMatrix.Invert();
            // The camera is inverted and then turned by pi around the yaw axis, so a file camera
            // faces the opposite way from the raw inverted matrix before the orbit distance is
            // computed from it.
            loMatrix *= BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0.0, 0.0);
			float loCenterOfOrbitDistance = (float)pAnnotation3D.Scene.ComputeCenterOfOrbitDistance(renderer, loMatrix);
			Projection3D loProjection3D = new Projection3D(pAnnotation3D, null, pView3DData);

			// Only views whose resource name is exactly "camera_revit" are refitted to the parts;
			// all other file views keep their stored camera and projection.
			if (pView3DData.ResourceName == "camera_revit")
			{
				View3D loView3D = new View3D(pAnnotation3D, loMatrix, pView3DData.Name, loCenterOfOrbitDistance, loProjection3D, pBackground, pLighting, pRenderMode);
				RenderState3D renderState;
				// A temporary View3D is needed because FitParts loads its state from a view; only
				// its fitted matrix, orbit distance and projection are kept.
				renderState = ViewListBuilder.FitParts(scene, renderer, loView3D, 1.0f);
				loMatrix = renderState.View;
				loCenterOfOrbitDistance = renderState.CenterOfOrbitDistance;
                loProjection3D = ViewListBuilder.BuildProjection3D(pAnnotation3D, renderState);

			}
			return new View3D(pAnnotation3D, loMatrix, pView3DData.Name, loCenterOfOrbitDistance, loProjection3D, pBackground, pLighting, pRenderMode);
		}

		/// <summary>
		/// Create View3D from a view3D type
		/// </summary>
		/// <param name="scene">the Scene3D</param>
		/// <param name="renderer">a renderer - assumet to be normalized already</param>
		/// <param name="pAnnotation3D"></param>
		/// <param name="pView3DAddType"></param>
		/// <param name="pBackground"></param>
		/// <param name="pLighting"></param>
		/// <param name="pRenderMode"></param>
		/// <returns></returns>
		private static View3D BuildView3D(Scene3D scene, A3DRenderer renderer, Annotation3D pAnnotation3D, View3DAddType pView3DAddType, BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode) {
			string loTitel = "";
			BBVector3 loCenter = scene.PartGroup.Center;
			BBVector3 loEye = loCenter;
			BBVector3 loUp = loCenter;
			// The start distance only sets the viewing direction; FitParts moves the eye to the
			// real distance afterwards.
			float loDistance = 1000;
			// A larger factor leaves more room around the parts: 1.25 for axis views and 1.0 for
			// the isometric view.
			float loFactor = 1.25f; // fit factor for isometric view must be smaller than for normal views

			// ensure that the eye stares in a direction orhogonal to the coord system's axes.
			switch (pView3DAddType) {
				case View3DAddType.Left_Orthoginal:
				case View3DAddType.Left_Perspective:
					loEye.Y -= loDistance;
					loUp = BBVector3.UnitX;
					loTitel = Resources.StrLeft;
					break;
				case View3DAddType.Top_Orthoginal:
				case View3DAddType.Top_Perspective:
					loEye.Z += loDistance;
					loUp = BBVector3.UnitY;
					loTitel = Resources.StrTop;
					break;
				case View3DAddType.Front_Orthoginal:
				case View3DAddType.Front_Perspective:
				// Any value not matched, including a combination of several flags, falls back to
				// the front view with perspective.
				default:
					loEye.Y -= loDistance;
					loUp = BBVector3.UnitZ;
					loTitel = Resources.StrFront;
					break;
				case View3DAddType.Iso_Orthoginal:
				case View3DAddType.Iso_Perspective:
					loEye.Y -= loDistance;
					// The eye rises by a fifth of the distance, 200 for a distance of 1000, to
					// look down on the model at a slant.
					loEye.Z += loDistance / 5.0f;
					loUp = new BBVector3(1, 0.2f, 0.45f);
					loFactor = 1.0f; // fit factor for isometric view must be smaller than for normal views
					loTitel = Resources.StrIso;
					break;
				case View3DAddType.Right_Orthoginal:
				case View3DAddType.Right_Perspective:
					// Right and back keep the same eye as front and left and differ only by the up
					// vector. The inverted look-at matrix is loaded as the view itself, so the up
					// vector chooses the viewing direction: -X looks along -X and -Z along -Y.
					loEye.Y -= loDistance;
					loUp = -BBVector3.UnitX;
					loTitel = Resources.StrRight;
					break;
				case View3DAddType.Back_Orthoginal:
				case View3DAddType.Back_Perspective:
					loEye.Y -= loDistance;
					loUp = -BBVector3.UnitZ;
					loTitel = Resources.StrBack;
					break;
				case View3DAddType.Bottom_Orthoginal:
				case View3DAddType.Bottom_Perspective:
					loEye.Z -= loDistance;
					loUp = -BBVector3.UnitY;
					loTitel = Resources.StrBottom;
					break;
			}

			// set Optical / Projection type
			Projection3D.ProjectionTypeEnum loProjectionType = Projection3D.ProjectionTypeEnum.Perspective;
			// Anything not listed here, including every perspective flag and combined values,
			// stays perspective.
			switch (pView3DAddType) {
				case View3DAddType.Left_Orthoginal:
				case View3DAddType.Top_Orthoginal:
				case View3DAddType.Front_Orthoginal:
				case View3DAddType.Iso_Orthoginal:
				case View3DAddType.Right_Orthoginal:
				case View3DAddType.Back_Orthoginal:
				case View3DAddType.Bottom_Orthoginal:
					loProjectionType = Projection3D.ProjectionTypeEnum.Orthographic;
					break;
				default:
					break;
			}

			BBMatrix44 loMatrix = BBMatrix44.LookAtLH(loEye, loCenter, loUp);
			// LookAtLH gives a view matrix; inverting it yields the camera matrix that View3D and
			// the file-view path both work with.
			loMatrix.Invert();
			Projection3D loProjection3D = new Projection3D(pAnnotation3D, null, loProjectionType);

			// This orbit distance is only a start value and is replaced by the one from the fitted
			// state.
			float loCenterOfOrbitDistance = 1000.0f;
			View3D loView3D = new View3D(pAnnotation3D, loMatrix, loTitel, loCenterOfOrbitDistance, loProjection3D, pBackground, pLighting, pRenderMode);
			RenderState3D renderState;
			renderState = ViewListBuilder.FitParts(scene, renderer, loView3D, loFactor);
			loMatrix = renderState.View;
			loCenterOfOrbitDistance = renderState.CenterOfOrbitDistance;
			loProjection3D = ViewListBuilder.BuildProjection3D(pAnnotation3D, renderState);
            
			// return a filled view3D
			return new View3D(pAnnotation3D, loMatrix, loTitel, loCenterOfOrbitDistance, loProjection3D, pBackground, pLighting, pRenderMode);
		}
	}
}
