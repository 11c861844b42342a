/*
 * Keeps the working projection for a 3D view and builds its projection matrix and a fixed
 * orthographic UCS matrix from it. Settings are copied from a base Projection3D, and the current
 * Type may later differ from the base type. When they differ, an orthographic scale and a
 * perspective camera distance are converted into each other through the field of view, so the
 * on-screen size stays about the same. Every matrix build first recomputes the near and far clip
 * planes from the scene and the orbit distance, and stores them back. The shared RenderState3D
 * holds both the perspective and orthographic orbit distances, which this class reads and sets.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics3D.Scene;

public class ProjectionState3D
{
	/// <summary>
	/// Height of the orthographic volume built by UpdateProjectionUCS; its width comes from this
	/// times the negated view aspect.
	/// </summary>
	public const float UCS_GRID_SIZE = 400f;

	public const float UCS_GRID_OFFSET = 25f;

	/// <summary>
	/// Main projection matrix, rebuilt by UpdateProjection from the current type, scale and clip
	/// planes.
	/// </summary>
	public BBMatrix44 Matrix;

	/// <summary>
	/// Matrix for the UCS overlay; it depends only on the view box aspect, not on clipping or
	/// scale.
	/// </summary>
	public BBMatrix44 MatrixUCS;

	/// <summary>
	/// Current projection type. SetProjectionType changes it and ResetProjectionType restores it;
	/// its difference from the base type picks which conversion formulas run.
	/// </summary>
	public Projection3D.ProjectionTypeEnum Type;

	public Projection3D.ClippingStyleEnum ClippingStyle;

	public Projection3D.OrthographicBindingEnum DiameterDistanceType;

	public Projection3D.OrthographicBindingEnum OrthographicBindingType;

	/// <summary>
	/// Every matrix build overwrites this and ClipNear, so they hold the last computed planes. The
	/// explicit clipping style builds on them the next time; ResetClipping restores the base
	/// values.
	/// </summary>
	public float ClipFar;

	public float ClipNear;

	/// <summary>
	/// Orthographic zoom factor, used as a divisor throughout. Each GetProjectionMatrix call
	/// multiplies it by pScale, so the change persists. A value of zero gives infinite float
	/// results.
	/// </summary>
	public float OrthographicBindingScale;

	/// <summary>
	/// Field of view in radians, as passed to Math.Tan. FieldOfViewDegrees is only copied and
	/// cloned here and plays no part in the math.
	/// </summary>
	public float FieldOfViewAngle;

	public float FieldOfViewDegrees;

	/// <summary>
	/// Under the explicit clipping style, this makes the planes come from the scene's extent
	/// instead of the stored ClipNear and ClipFar.
	/// </summary>
	public bool NoFarClip;

	/// <summary>
	/// Owner of the view, the scene and both orbit distances; this class reads and writes those
	/// distances.
	/// </summary>
	private RenderState3D m_oRenderState;

	/// <summary>
	/// Projection the view was loaded with. It is the reference for resets and for InView, and its
	/// type selects which conversion formulas apply.
	/// </summary>
	private Projection3D m_oBaseProjection;

	/// <summary>
	/// Starts from a default perspective projection for the current view, so both matrices are
	/// valid right after construction. Clone then overwrites the fields.
	/// </summary>
	public ProjectionState3D(RenderState3D pRenderState)
	{
		m_oRenderState = pRenderState;
		Initialize(new Projection3D(pRenderState.Scene.Annotation3D, pRenderState.CurrentView, Projection3D.ProjectionTypeEnum.Perspective));
	}

	/// <summary>
	/// Copies every setting from the given projection, then builds both matrices. This must run
	/// before any matrix call because it sets the base projection.
	/// </summary>
	public void Initialize(Projection3D pPDFProjection)
	{
		m_oBaseProjection = pPDFProjection;
		Type = pPDFProjection.ProjectionType;
		ClippingStyle = pPDFProjection.ClippingStyle;
		DiameterDistanceType = pPDFProjection.DiameterDistanceType;
		OrthographicBindingType = pPDFProjection.OrthographicBinding;
		ClipFar = pPDFProjection.ClipFar;
		ClipNear = pPDFProjection.ClipNear;
		OrthographicBindingScale = pPDFProjection.OrthographicBindingScale;
		FieldOfViewAngle = (float)pPDFProjection.FieldOfView;
		FieldOfViewDegrees = pPDFProjection.FieldOfViewDegrees;
		NoFarClip = pPDFProjection.NoClipFar;
		// For an orthographic projection with parts, the orthographic distance is first set from
		// the world bounds. The clipping step then reads it as the old distance.
		if (Type == Projection3D.ProjectionTypeEnum.Orthographic && m_oRenderState.Scene.PartGroup != null)
		{
			m_oRenderState.InitDistanceOrthoginal(m_oRenderState.Scene.PartGroup.WorldBB);
		}
		UpdateProjection(pResetDefault: false, null, null);
	}

	/// <summary>
	/// Optionally restores the base type, then rebuilds. Passing scale 1 leaves
	/// OrthographicBindingScale unchanged, and a zero distance change adds no clip offset.
	/// </summary>
	public void UpdateProjection(bool pResetDefault, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed)
	{
		if (pResetDefault)
		{
			ResetProjectionType();
		}
		Matrix = GetProjectionMatrix(1f, 0f, m_oRenderState.Scene, worldSelectMesh, partsBeingTransformed);
		MatrixUCS = UpdateProjectionUCS();
	}

	/// <summary>
	/// True when the type matches the base and, for non-perspective types, the scale equals the
	/// base scale. A perspective view ignores the scale because its matrix does not use it.
	/// </summary>
	internal bool InView()
	{
		if (Type != m_oBaseProjection.ProjectionType)
		{
			return false;
		}
		if (Type != Projection3D.ProjectionTypeEnum.Perspective)
		{
			return BBMath.Equals(OrthographicBindingScale, m_oBaseProjection.OrthographicBindingScale);
		}
		return true;
	}

	/// <summary>
	/// Rotates the annotation's 3D view box by the page rotation and then by the selected
	/// renderer's rotation, or 0 when there is none. Every aspect ratio below is taken from this
	/// box.
	/// </summary>
	private BBRectangleF GetViewBox()
	{
		return PDFRectangle.Rotate(PDFRectangle.Rotate(m_oRenderState.Scene.Annotation3D.ViewBox3D, m_oRenderState.Scene.Annotation3D.Page.Rotate, false), m_oRenderState.SelectedRenderer?.Rotation ?? 0, false);
	}

	/// <summary>
	/// Converts zoom state before assigning Type last, because every condition compares against the
	/// old type. Asking for the type already set only reassigns Type.
	/// </summary>
	public void SetProjectionType(BBBoundingBox sceneBounds, Projection3D.ProjectionTypeEnum pProjectionType)
	{
		if (pProjectionType == Projection3D.ProjectionTypeEnum.Perspective && Type == Projection3D.ProjectionTypeEnum.Orthographic)
		{
			// Leaving orthographic for perspective resets the orthographic distance before any
			// conversion.
			m_oRenderState.ResetDistanceFromOrthoginal();
		}
		BBRectangleF viewBox = GetViewBox();
		switch (pProjectionType)
		{
		case Projection3D.ProjectionTypeEnum.Orthographic:
			if (Type != Projection3D.ProjectionTypeEnum.Orthographic)
			{
				// The formula depends on the base type: the ...Scale2 formulas are used when the
				// base is orthographic, and the distance-based inverse when it is perspective.
				switch (m_oBaseProjection.ProjectionType)
				{
				case Projection3D.ProjectionTypeEnum.Orthographic:
					OrthographicBindingScale = GetPerspectiveToOrthographicScale2(viewBox);
					break;
				case Projection3D.ProjectionTypeEnum.Perspective:
					OrthographicBindingScale = GetPerspectiveToOrthographicScale(viewBox, pUsedOrthoginalDistance: false);
					break;
				}
			}
			break;
		case Projection3D.ProjectionTypeEnum.Perspective:
			// Only a perspective base gets its distance back from the scale. An orthographic base
			// keeps the render state's distance as reset above.
			if (m_oBaseProjection.ProjectionType == Projection3D.ProjectionTypeEnum.Perspective && Type != Projection3D.ProjectionTypeEnum.Perspective)
			{
				float pDistance = GetOrthographicToPerspectiveDistance2(viewBox);
				m_oRenderState.SetDistance(pDistance);
			}
			break;
		}
		// Runs after the scale was computed from the perspective distance, so seeding the
		// orthographic distance from sceneBounds does not change that scale.
		if (pProjectionType == Projection3D.ProjectionTypeEnum.Orthographic && Type == Projection3D.ProjectionTypeEnum.Perspective)
		{
			m_oRenderState.InitDistanceOrthoginal(sceneBounds);
		}
		Type = pProjectionType;
	}

	public void ResetClipping()
	{
		ClipNear = m_oBaseProjection.ClipNear;
		ClipFar = m_oBaseProjection.ClipFar;
	}

	/// <summary>
	/// Moves the orbit distance to pNewDistance and remembers the change in distanceDelta. The old
	/// distance is the orthographic or perspective one, chosen by the current Type. It then derives
	/// the clip planes, with fallbacks of 1 and 100000, and stores them in ClipNear and ClipFar.
	/// </summary>
	private void AdjustClippingToMatchDistance(Scene3D pScene, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed, float pNewDistance, float pDistanceChange, ProjectionState3D pPreviousProjectionState, out float pClipNear, out float pClipFar)
	{
		float distanceDelta = 0f;
		float oldDistance;
		if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
		{
			oldDistance = m_oRenderState.CenterOfOrbitDistanceOrthoginal;
		}
		else
		{
			oldDistance = m_oRenderState.CenterOfOrbitDistance;
		}
		if (oldDistance != pNewDistance)
		{
			m_oRenderState.SetDistance(pNewDistance);
			distanceDelta = pNewDistance - oldDistance;
		}
		pClipNear = 1f;
		pClipFar = 100000f;
		float farAbs = 0f;
		BBVector3 nearPoint = new BBVector3(0.0, 0.0, 0.0);
		BBVector3 farPoint = new BBVector3(0.0, 0.0, 1000.0);
		// The scene gives a clipping center and radius along Z. For example, a center Z of 500 and
		// a distance of 200 give near 300 and far 700; without a result the points stay at 0 and
		// 1000.
		if (pScene != null)
		{
			BBVector3 pCenter = new BBVector3(0.0, 0.0, 500.0);
			if (pScene.GetClippingCenterAndDistance(m_oRenderState, worldSelectMesh, partsBeingTransformed, out pCenter, out double pDist))
			{
				farPoint.Z = pCenter.Z + pDist;
				nearPoint.Z = pCenter.Z - pDist;
			}
		}
		Projection3D.ClippingStyleEnum clippingStyle = ClippingStyle;
		// A scene with a part group always uses automatic clipping, so the explicit values apply
		// only to scenes without one.
		if (pScene != null && pScene.PartGroup != null)
		{
			clippingStyle = Projection3D.ClippingStyleEnum.Automatic;
		}
		switch (clippingStyle)
		{
		case Projection3D.ClippingStyleEnum.Explicit:
			if (NoFarClip)
			{
				pClipFar = (float)farPoint.Z;
				pClipNear = (float)nearPoint.Z;
			}
			else
			{
				// The distance change moves orthographic planes with the delta and perspective
				// planes against it. For example, perspective planes of 30 and 80 with a delta of
				// 20 become 10 and 60; pDistanceChange is added in both cases.
				if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
				{
					pClipNear = ClipNear + distanceDelta + pDistanceChange;
					pClipFar = ClipFar + distanceDelta + pDistanceChange;
				}
				else
				{
					pClipNear = ClipNear - distanceDelta + pDistanceChange;
					pClipFar = ClipFar - distanceDelta + pDistanceChange;
				}
				// If the current range is narrower than the base range, near is pulled back so the
				// range is at least the base width. For example, a base of 0..100 and a current
				// range of 20..60 lower near by 60.
				if (m_oBaseProjection.ClipFar - m_oBaseProjection.ClipNear > ClipFar - ClipNear)
				{
					pClipNear -= m_oBaseProjection.ClipFar - m_oBaseProjection.ClipNear - (ClipFar - ClipNear);
				}
			}
			farAbs = Math.Abs(pClipFar);
			// A near plane below 1 becomes 0.01 for orthographic views or a far plane under 1.
			// Otherwise it becomes one hundredth of the far distance, so a far plane of 500 gives
			// near 5.
			if (pClipNear < 1f)
			{
				if (farAbs < 1f || Type == Projection3D.ProjectionTypeEnum.Orthographic)
				{
					pClipNear = 0.01f;
				}
				else
				{
					pClipNear = Math.Max(0.01f, farAbs / 100f);
				}
			}
			// If far still lies in front of near, it is set beyond near by the far plane's
			// magnitude.
			if (pClipFar < pClipNear)
			{
				pClipFar = pClipNear + farAbs;
			}
			break;
		default:
			// Without a part group, non-explicit styles keep the fallback planes of 1 and 100000.
			if (pScene != null && pScene.PartGroup != null)
			{
				// In orthographic views, a near point behind the origin triggers a reset of the
				// orthographic distance and a fresh query of the clipping center.
				if (Type == Projection3D.ProjectionTypeEnum.Orthographic && nearPoint.Z < 0.0)
				{
					m_oRenderState.ResetDistanceFromOrthoginal();
					BBVector3 pCenter2 = new BBVector3(0.0, 0.0, 500.0);
					if (pScene.GetClippingCenterAndDistance(m_oRenderState, worldSelectMesh, partsBeingTransformed, out pCenter2, out double pDist2))
					{
						pScene.Annotation3D.Document.Documents.DoDebug("Center", pCenter2.ToString());
						pScene.Annotation3D.Document.Documents.DoDebug("Distance", pDist2.ToString());
						farPoint.Z = pCenter2.Z + pDist2;
						nearPoint.Z = pCenter2.Z - pDist2;
					}
				}
				pClipNear = (float)nearPoint.Z;
				pClipFar = (float)farPoint.Z;
				farAbs = Math.Abs(pClipFar);
				if (pClipNear < 1f)
				{
					if (farAbs < 1f || Type == Projection3D.ProjectionTypeEnum.Orthographic)
					{
						pClipNear = 0.01f;
					}
					else
					{
						pClipNear = Math.Max(0.01f, Math.Max(farAbs / 100f, pClipNear));
					}
				}
				if (pClipFar < pClipNear)
				{
					pClipFar = pClipNear + farAbs;
				}
			}
			break;
		}
		// With a previous state, the range becomes the union of the old and new planes, padded at
		// each end by half the near-to-far extent. For example, old planes 10..90, new 20..100 and
		// extent 400 give near below 1, which is then clamped, and far 300.
		if (pPreviousProjectionState != null)
		{
			double halfExtent = Math.Abs(BBVector3.Distance(nearPoint, farPoint)) / 2.0;
			pClipNear = Math.Min(pPreviousProjectionState.ClipNear, pClipNear) - (float)halfExtent;
			pClipFar = Math.Max(pPreviousProjectionState.ClipFar, pClipFar) + (float)halfExtent;
			if (pClipNear < 1f)
			{
				// farAbs is still 0 when neither branch above assigned it, which makes near 0.01.
				if (farAbs < 1f || Type == Projection3D.ProjectionTypeEnum.Orthographic)
				{
					pClipNear = 0.01f;
				}
				else
				{
					pClipNear = Math.Max(0.01f, farAbs / 100f);
				}
			}
		}
		// Stored values feed the explicit-style arithmetic of the next call.
		ClipNear = pClipNear;
		ClipFar = pClipFar;
	}

	internal BBMatrix44 GetProjectionMatrix(float pScale, float pDistanceChanged, Scene3D pScene, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed)
	{
		return GetProjectionMatrix(pScale, pDistanceChanged, pScene, null, worldSelectMesh, partsBeingTransformed);
	}

	/// <summary>
	/// Picks one of four paths from the base type and the current type. The perspective paths
	/// divide the field of view by the aspect when the bound dimension calls for it; with aspect 2
	/// and FOV 0.8, 0.4 is passed. Every perspective matrix gets the negated aspect.
	/// </summary>
	internal BBMatrix44 GetProjectionMatrix(float pScale, float pDistanceChanged, Scene3D pScene, ProjectionState3D pPreviousProjectionState, SceneNode worldSelectMesh = null, IEnumerable<SceneNode> partsBeingTransformed = null)
	{
		OrthographicBindingScale *= pScale;
		float pClipNear = 1f;
		float pClipFar = 100000f;
		BBRectangleF viewBox = GetViewBox();
		float width = viewBox.Width / (float)viewBox.Height;
		float pNewDistance;
		if (m_oBaseProjection.ProjectionType == Projection3D.ProjectionTypeEnum.Perspective)
		{
			if (Type == Projection3D.ProjectionTypeEnum.Perspective)
			{
				AdjustClippingToMatchDistance(pScene, worldSelectMesh, partsBeingTransformed, m_oRenderState.CenterOfOrbitDistance, pDistanceChanged, pPreviousProjectionState, out pClipNear, out pClipFar);
				// Width divides only when the view is at least as wide as tall. Height and Min
				// divide only when it is taller than wide, and Max divides when it is wider than
				// tall.
				switch (DiameterDistanceType)
				{
				default:
					return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
				case Projection3D.OrthographicBindingEnum.Width:
					if (!(width < 1f))
					{
						return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
					}
					return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, -width, pClipNear, pClipFar);
				case Projection3D.OrthographicBindingEnum.Height:
					if (!(width < 1f))
					{
						return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, -width, pClipNear, pClipFar);
					}
					return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
				case Projection3D.OrthographicBindingEnum.Min:
					if (!(width < 1f))
					{
						return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, -width, pClipNear, pClipFar);
					}
					return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
				case Projection3D.OrthographicBindingEnum.Max:
					if (!(width > 1f))
					{
						return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, -width, pClipNear, pClipFar);
					}
					return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
				}
			}
			// For an orthographic view over a perspective base, the distance equivalent to the
			// scale is applied first. The scale is then recomputed from the orthographic distance,
			// and the view box edges are divided by it.
			pNewDistance = GetOrthographicToPerspectiveDistance2(viewBox);
			AdjustClippingToMatchDistance(pScene, worldSelectMesh, partsBeingTransformed, pNewDistance, pDistanceChanged, pPreviousProjectionState, out pClipNear, out pClipFar);
			OrthographicBindingScale = GetPerspectiveToOrthographicScale(viewBox, pUsedOrthoginalDistance: true);
			return BBMatrix44.OrthoOffCenterLH(viewBox.Right / OrthographicBindingScale, viewBox.Left / OrthographicBindingScale, viewBox.Top / OrthographicBindingScale, viewBox.Bottom / OrthographicBindingScale, pClipNear, pClipFar);
		}
		if (Type == Projection3D.ProjectionTypeEnum.Perspective)
		{
			AdjustClippingToMatchDistance(pScene, worldSelectMesh, partsBeingTransformed, m_oRenderState.CenterOfOrbitDistance, pDistanceChanged, pPreviousProjectionState, out pClipNear, out pClipFar);
			// Here the binding comes from OrthographicBindingType, and Width falls into the
			// dividing default.
			switch (OrthographicBindingType)
			{
			default:
				return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
			case Projection3D.OrthographicBindingEnum.Height:
				return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, -width, pClipNear, pClipFar);
			case Projection3D.OrthographicBindingEnum.Min:
				if (viewBox.Width <= viewBox.Height)
				{
					return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
				}
				return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, -width, pClipNear, pClipFar);
			case Projection3D.OrthographicBindingEnum.Max:
				if (viewBox.Width >= viewBox.Height)
				{
					return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle / width, -width, pClipNear, pClipFar);
				}
				return BBMatrix44.PerspectiveFovLH(FieldOfViewAngle, -width, pClipNear, pClipFar);
			}
		}
		// The bound dimension spans 1/scale and the other is scaled by the box ratio. For example,
		// scale 0.01, Width binding and a 400×200 box give -100 by 50.
		pNewDistance = GetOrthographicToPerspectiveDistance(viewBox, width);
		AdjustClippingToMatchDistance(pScene, worldSelectMesh, partsBeingTransformed, pNewDistance, pDistanceChanged, pPreviousProjectionState, out pClipNear, out pClipFar);
		switch (OrthographicBindingType)
		{
		case Projection3D.OrthographicBindingEnum.Width:
			if (width < 1f)
			{
				return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale * (viewBox.Width / viewBox.Height), 1f / OrthographicBindingScale, pClipNear, pClipFar);
			}
			return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale, 1f / OrthographicBindingScale * (viewBox.Height / viewBox.Width), pClipNear, pClipFar);
		case Projection3D.OrthographicBindingEnum.Height:
			if (width < 1f)
			{
				return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale, 1f / OrthographicBindingScale * (viewBox.Height / viewBox.Width), pClipNear, pClipFar);
			}
			return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale * (viewBox.Width / viewBox.Height), 1f / OrthographicBindingScale, pClipNear, pClipFar);
		case Projection3D.OrthographicBindingEnum.Min:
			if (viewBox.Width <= viewBox.Height)
			{
				return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale, 1f / OrthographicBindingScale * (viewBox.Height / viewBox.Width), pClipNear, pClipFar);
			}
			return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale * (viewBox.Width / viewBox.Height), 1f / OrthographicBindingScale, pClipNear, pClipFar);
		case Projection3D.OrthographicBindingEnum.Max:
			if (viewBox.Width >= viewBox.Height)
			{
				return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale, 1f / OrthographicBindingScale * (viewBox.Height / viewBox.Width), pClipNear, pClipFar);
			}
			return BBMatrix44.OrthoLH(-1f / OrthographicBindingScale * (viewBox.Width / viewBox.Height), 1f / OrthographicBindingScale, pClipNear, pClipFar);
		default:
			// Other bindings, such as Absolute, map the view box edges divided by the scale.
			return BBMatrix44.OrthoOffCenterLH(viewBox.Right / OrthographicBindingScale, viewBox.Left / OrthographicBindingScale, viewBox.Top / OrthographicBindingScale, viewBox.Bottom / OrthographicBindingScale, pClipNear, pClipFar);
		}
	}

	/// <summary>
	/// Recomputes the scale from the current perspective distance while an orthographic view is
	/// shown. It has no effect in perspective.
	/// </summary>
	public void AdjustScaleToDistance()
	{
		BBRectangleF viewBox = GetViewBox();
		switch (m_oBaseProjection.ProjectionType)
		{
		case Projection3D.ProjectionTypeEnum.Orthographic:
			if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
			{
				OrthographicBindingScale = GetPerspectiveToOrthographicScale2(viewBox);
			}
			break;
		case Projection3D.ProjectionTypeEnum.Perspective:
			if (Type == Projection3D.ProjectionTypeEnum.Orthographic)
			{
				OrthographicBindingScale = GetPerspectiveToOrthographicScale(viewBox, pUsedOrthoginalDistance: false);
			}
			break;
		}
	}

	/// <summary>
	/// Turns the scale into a camera distance: extent / (2 × scale × tan(fov/2)). For example, Min
	/// with scale 0.01 and fov 1 gives 50 / 0.5463, about 91.5; the default uses the view box width
	/// as the extent.
	/// </summary>
	private float GetOrthographicToPerspectiveDistance(BBRectangleF pViewBox, float pAspect)
	{
		switch (OrthographicBindingType)
		{
		default:
			return pViewBox.Width / (OrthographicBindingScale * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
		case Projection3D.OrthographicBindingEnum.Width:
			if (!(pAspect < 1f))
			{
				return 1f / (OrthographicBindingScale * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
			}
			return 1f * pAspect / (OrthographicBindingScale * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
		case Projection3D.OrthographicBindingEnum.Height:
			if (!(pAspect < 1f))
			{
				return 1f / (OrthographicBindingScale * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
			}
			return 1f / (OrthographicBindingScale * 2f * pAspect) / (float)Math.Tan(FieldOfViewAngle / 2f);
		case Projection3D.OrthographicBindingEnum.Min:
			return 1f / (OrthographicBindingScale * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
		case Projection3D.OrthographicBindingEnum.Max:
			// Max replaces the aspect with the shorter side over the longer side, which is at most
			// 1. That ratio scales both the result and the angle.
			if (pViewBox.Width < pViewBox.Height)
			{
				pAspect = pViewBox.Width / pViewBox.Height;
			}
			else
			{
				pAspect = pViewBox.Height / pViewBox.Width;
			}
			return 1f / (OrthographicBindingScale * 2f) * pAspect / (float)Math.Tan(FieldOfViewAngle * pAspect / 2f);
		}
	}

	/// <summary>
	/// Here aspect is height over width, so the height divided by aspect equals the width. Each
	/// branch is the exact inverse of the same branch in GetPerspectiveToOrthographicScale.
	/// </summary>
	private float GetOrthographicToPerspectiveDistance2(BBRectangleF pViewBox)
	{
		float aspect = pViewBox.Height / pViewBox.Width;
		switch (DiameterDistanceType)
		{
		default:
			return pViewBox.Height / (OrthographicBindingScale * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Width:
			if (!(aspect < 1f))
			{
				return pViewBox.Height / (OrthographicBindingScale * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (OrthographicBindingScale * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Height:
			if (!(aspect < 1f))
			{
				return pViewBox.Height / (OrthographicBindingScale * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (OrthographicBindingScale * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Min:
			if (!(aspect > 1f))
			{
				return pViewBox.Height / (OrthographicBindingScale * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (OrthographicBindingScale * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Max:
			if (!(aspect < 1f))
			{
				return pViewBox.Height / (OrthographicBindingScale * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (OrthographicBindingScale * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		}
	}

	/// <summary>
	/// Mirrors GetOrthographicToPerspectiveDistance2 with the distance in place of the scale.
	/// Feeding this result back into it for the same view box returns the original distance. The
	/// flag chooses the orthographic or the perspective orbit distance.
	/// </summary>
	private float GetPerspectiveToOrthographicScale(BBRectangleF pViewBox, bool pUsedOrthoginalDistance)
	{
		float distance = (pUsedOrthoginalDistance ? m_oRenderState.CenterOfOrbitDistanceOrthoginal : m_oRenderState.CenterOfOrbitDistance);
		float aspect = pViewBox.Height / pViewBox.Width;
		switch (DiameterDistanceType)
		{
		default:
			return pViewBox.Height / (distance * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Width:
			if (!(aspect < 1f))
			{
				return pViewBox.Height / (distance * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (distance * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Height:
			if (!(aspect < 1f))
			{
				return pViewBox.Height / (distance * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (distance * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Min:
			if (!(aspect > 1f))
			{
				return pViewBox.Height / (distance * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (distance * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		case Projection3D.OrthographicBindingEnum.Max:
			if (!(aspect < 1f))
			{
				return pViewBox.Height / (distance * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
			}
			return pViewBox.Height / (distance * 2f * aspect * (float)Math.Tan(FieldOfViewAngle / 2f));
		}
	}

	/// <summary>
	/// Scale formulas for an orthographic base, keyed by OrthographicBindingType. Width falls into
	/// the default, and Absolute uses the view box height like the perspective-base formulas.
	/// </summary>
	private float GetPerspectiveToOrthographicScale2(BBRectangleF pViewBox)
	{
		float distance = m_oRenderState.CenterOfOrbitDistance;
		float aspect = pViewBox.Height / pViewBox.Width;
		switch (OrthographicBindingType)
		{
		default:
			if (!(aspect < 1f))
			{
				return 1f / (distance * 2f * aspect) / (float)Math.Tan(FieldOfViewAngle / 2f);
			}
			return 1f / (distance * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
		case Projection3D.OrthographicBindingEnum.Height:
			if (!(aspect < 1f))
			{
				return 1f * aspect / (distance * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
			}
			return 1f / (distance * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
		case Projection3D.OrthographicBindingEnum.Min:
			return 1f / (distance * 2f) / (float)Math.Tan(FieldOfViewAngle / 2f);
		case Projection3D.OrthographicBindingEnum.Max:
			if (pViewBox.Width < pViewBox.Height)
			{
				aspect = pViewBox.Width / pViewBox.Height;
			}
			else
			{
				aspect = pViewBox.Height / pViewBox.Width;
			}
			return 1f / (distance * 2f) * aspect / (float)Math.Tan(FieldOfViewAngle * aspect / 2f);
		case Projection3D.OrthographicBindingEnum.Absolute:
			return pViewBox.Height / (distance * aspect * 2f * (float)Math.Tan(FieldOfViewAngle / 2f));
		}
	}

	/// <summary>
	/// Uses fixed planes of 0.1 and 100 and a height of 400, with the width being 400 times the
	/// negated aspect. An 800×400 box gives -800 by 400.
	/// </summary>
	internal BBMatrix44 UpdateProjectionUCS()
	{
		float pClipNear = 0.1f;
		float pClipFar = 100f;
		BBRectangleF viewBox = GetViewBox();
		float viewWidth = viewBox.Width;
		float viewHeight = viewBox.Height;
		float aspect = viewWidth / viewHeight;
		float pViewWidth = UCS_GRID_SIZE * -aspect;
		float pViewHeight = UCS_GRID_SIZE;
		return BBMatrix44.OrthoLH(pViewWidth, pViewHeight, pClipNear, pClipFar);
	}

	/// <summary>
	/// Restores only the type; distances and scale stay as they are.
	/// </summary>
	internal void ResetProjectionType()
	{
		Type = m_oBaseProjection.ProjectionType;
	}

	/// <summary>
	/// The constructor first builds default matrices against the new render state, then the
	/// initializer replaces every field. The base projection is cloned against the new state's
	/// annotation and view.
	/// </summary>
	internal ProjectionState3D Clone(RenderState3D pRenderState)
	{
		return new ProjectionState3D(pRenderState)
		{
			m_oBaseProjection = m_oBaseProjection.Clone(pRenderState.Scene.Annotation3D, pRenderState.CurrentView),
			Matrix = Matrix,
			MatrixUCS = MatrixUCS,
			Type = Type,
			ClippingStyle = ClippingStyle,
			DiameterDistanceType = DiameterDistanceType,
			OrthographicBindingType = OrthographicBindingType,
			ClipFar = ClipFar,
			ClipNear = ClipNear,
			OrthographicBindingScale = OrthographicBindingScale,
			FieldOfViewAngle = FieldOfViewAngle,
			FieldOfViewDegrees = FieldOfViewDegrees,
			NoFarClip = NoFarClip
		};
	}
}
