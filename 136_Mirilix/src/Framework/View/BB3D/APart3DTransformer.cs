/*
 * Implements an on-screen 3D manipulator with three axis arrows for moving, three rings for
 * turning and a center sphere, all placed by one combined rotation-and-position matrix. BuildParts
 * creates the visible scene nodes and matching invisible pick geometry. MouseDown hit-tests the
 * arrow pick cylinders first and the ring pick discs second: with pSend false it only records a
 * hover, and with pSend true it builds a plane through the center and saves an
 * InteractionStartState. MouseMove intersects the cursor ray with that plane and turns the offset
 * into an axis translation or a signed angle, passing it through the abstract Translate/Rotate
 * hooks before applying it relative to the saved start. Draw refreshes the matrix on every frame,
 * highlights the hovered handle, draws the overlays and then undoes the highlight; the Shift key
 * chooses between the local and global orientation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using System.Drawing;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.Rendering;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Framework.View.BB3D;
using DradeZa.Util._3D;

namespace Mirilix.Framework.View.BB3D
{
	/// <summary>
	/// Abstract base for the manipulator. Subclasses supply Translate and Rotate to adjust or apply
	/// each drag delta, and may override the begin, end and handle-visibility hooks, which are
	/// empty here.
	/// </summary>
	public abstract class APart3DTransformer
	{
		#region Enums + Nested Classes

		/// <summary>
		/// Snapshot filled when a drag starts. MouseMove measures each delta against this snapshot
		/// instead of adding up per-move steps, so every move replaces the previous result rather
		/// than compounding it.
		/// </summary>
		protected class InteractionStartState
		{
			/// <summary>
			/// Shift state at the moment the drag started. It fixes local versus global orientation
			/// for the whole drag and turns off combined XY translation.
			/// </summary>
			public bool ShiftDown = false;
			public BBVector3 Center = BBVector3.Zero;
			public BBMatrix44 LocalRotation = BBMatrix44.Identity;
			/// <summary>
			/// Unit vector from the center to the point where the press ray hit the rotation plane;
			/// rotation angles are measured from it.
			/// </summary>
			public BBVector3 RotationNormal = BBVector3.UnitZ;
			/// <summary>
			/// Point where the press ray hit the translation plane; MouseMove subtracts it from the
			/// current hit point to get the drag offset.
			/// </summary>
			public BBVector3 TranslationVector = BBVector3.Zero;
		}

		/// <summary>
		/// Used both for the hovered handle and for the active drag; None means neither.
		/// </summary>
		public enum TransformationType
		{
			XTranslate,
			YTranslate,
			ZTranslate,
			XRotate,
			YRotate,
			ZRotate,
			None
		}

		#endregion

		#region Members

		#region ROTATIONS/TRANSLATIONS
		/// <summary>
		/// Visible nodes, created by BuildParts and rebuilt after DisposeParts. Each node gets its
		/// own offset matrix times the current pose.
		/// </summary>
		protected SceneNode m_oCenterSphere;
		protected SceneNode m_oSphereGroup;
		protected SceneNode m_oXCylinder;
		protected SceneNode m_oXArrow;
		protected SceneNode m_oYCylinder;
		protected SceneNode m_oYArrow;
		protected SceneNode m_oZCylinder;
		protected SceneNode m_oZArrow;
		protected SceneNode m_oTranslationParts;

		/// <summary>
		/// Pick-only cylinders, wider than the visible ones (radius 5 against 1). Draw never
		/// renders them; MouseDown only tests them for hits.
		/// </summary>
		protected SceneNode m_oXHitTest;
		protected SceneNode m_oYHitTest;
		protected SceneNode m_oZHitTest;
		protected SceneNode m_oTranslationHitTestParts;

		/// <summary>
		/// Normal rings. Draw swaps them in and out of m_oRotationParts.Children by index, so they
		/// must stay at slots 0, 1 and 2 in X, Y, Z order.
		/// </summary>
		protected SceneNode m_oXRotation;
		protected SceneNode m_oYRotation;
		protected SceneNode m_oZRotation;
		protected SceneNode m_oRotationParts;

		/// <summary>
		/// Highlight rings built from a torus with a larger first argument. They belong to no group
		/// and appear only while Draw has swapped them into the ring group.
		/// </summary>
		protected SceneNode m_oXRotationSelected;
		protected SceneNode m_oYRotationSelected;
		protected SceneNode m_oZRotationSelected;

		/// <summary>
		/// Flat discs built from one shared fan mesh. Used only to pick a ring.
		/// </summary>
		protected SceneNode m_oXRotationHitTest;
		protected SceneNode m_oYRotationHitTest;
		protected SceneNode m_oZRotationHitTest;
		protected SceneNode m_oRotationHitTestParts;

		/// <summary>
		/// Ring radius. It also sets the arrow offsets and the cylinder length.
		/// </summary>
		private float m_fRadius;
		/// <summary>
		/// Snap guide line built by the SnapNormalTo overloads. It is drawn by Draw when present
		/// and disposed by every MouseMove and MouseUp.
		/// </summary>
		private SceneNode m_oAxisLine;
		#endregion

		/// <summary>
		/// Local placement of each arrow cylinder and cone. It is multiplied in front of the pose
		/// so the handle follows the manipulator.
		/// </summary>
		protected BBMatrix44 m_oXCylinderTransform;
		protected BBMatrix44 m_oXArrowTransform;
		protected BBMatrix44 m_oYCylinderTransform;
		protected BBMatrix44 m_oYArrowTransform;
		protected BBMatrix44 m_oZCylinderTransform;
		protected BBMatrix44 m_oZArrowTransform;
		private A3DRenderer m_oRenderer;
		/// <summary>
		/// When true, and Shift was not held at press, the X and Y handles both drag within the
		/// plane normal to the Z axis, moving freely in X and Y.
		/// </summary>
		private bool m_bCombineLocalTranslations;

		/// <summary>
		/// Non-None from a sending MouseDown until MouseUp.
		/// </summary>
		private TransformationType m_eCurrentTransformationType;

		/// <summary>
		/// Set by non-sending MouseDown calls. It is cleared only when a MouseDown hits no handle
		/// and no drag is active.
		/// </summary>
		private TransformationType m_eTransHover;
		/// <summary>
		/// White or black depending on how dark the background is, so the snap guide stays visible.
		/// </summary>
		private BBColor m_oAxisLineColor;
		#region ROTATIONS/TRANSLATIONS
		/// <summary>
		/// Draws use m_oLocalRotation in local mode and m_oGlobalRotation otherwise; rotation drags
		/// always rewrite the local one.
		/// </summary>
		private BBMatrix44 m_oLocalRotation;
		private BBMatrix44 m_oGlobalRotation;
		private BBVector3 m_oPosition;
		/// <summary>
		/// Rotation times translation of m_oPosition. It is reassigned only in
		/// UpdateCombinedMatrix, which also refreshes the axis vectors.
		/// </summary>
		private BBMatrix44 m_oCombinedRotationAndPosition;

		/// <summary>
		/// Both planes are built at the start of a drag and pass through the center.
		/// </summary>
		private BBPlane m_oTranslationPlane;
		private BBPlane m_oRotationPlane;

		private InteractionStartState m_oInteractionStart;


		/// <summary>
		/// World directions of the combined matrix's unit axes, read by the plane setup and by
		/// every drag delta.
		/// </summary>
		private BBVector3 m_vXAxis;
		private BBVector3 m_vYAxis;
		private BBVector3 m_vZAxis;
		#endregion
		#endregion


		#region Properties

		public TransformationType CurrentTransformationType
		{
			get { return m_eCurrentTransformationType; }
		}

		/// <summary>
		/// Reflects the last UpdateCombinedMatrix call; it may lag behind position changes until
		/// UpdatePosition or Draw runs.
		/// </summary>
		public BBMatrix44 CurrentTransform
		{
			get { return m_oCombinedRotationAndPosition; }
		}

		public BBVector3 XAxis
		{
			get { return m_vXAxis; }
			protected set { m_vXAxis = value; }
		}

		public BBVector3 YAxis
		{
			get { return m_vYAxis; }
			protected set { m_vYAxis = value; }
		}

		public BBVector3 ZAxis
		{
			get { return m_vZAxis; }
			protected set { m_vZAxis = value; }
		}

		public A3DRenderer Renderer
		{
			get { return m_oRenderer; }
		}

		public bool MidInteraction
		{
			get { return m_eCurrentTransformationType != TransformationType.None; }
		}

		protected BBPlane TranslationPlane
		{
			get { return m_oTranslationPlane; }
		}

		protected BBPlane RotationPlane
		{
			get { return m_oRotationPlane; }
		}

		protected InteractionStartState InteractionStart
		{
			get { return m_oInteractionStart; }
		}

		/// <summary>
		/// While idle this follows the live Shift key. During a drag it uses the Shift state saved
		/// at press, so pressing or releasing Shift mid-drag does not switch frames. Holding Shift
		/// means global mode.
		/// </summary>
		public bool InLocalMode { get { return (m_eCurrentTransformationType == TransformationType.None && !Redline.Core.InputManager.SHIFTDown) || (m_eCurrentTransformationType != TransformationType.None && !InteractionStart.ShiftDown); } }

		public bool InRotation { get { return m_eCurrentTransformationType == TransformationType.XRotate || m_eCurrentTransformationType == TransformationType.YRotate || m_eCurrentTransformationType == TransformationType.ZRotate; } }

		#endregion

		#region Constructors

		/// <summary>
		/// For pRadius 30, fAxisLength is 32, so the cylinders are centered at 16 along their axis
		/// and the cones sit at 34. The X and Y handles take the Z-aligned placement and turn it a
		/// quarter turn about Y or X; the Z handles need no turn.
		/// </summary>
		public APart3DTransformer(A3DRenderer pRenderer, BBMatrix44 pLocalRotation, BBMatrix44 pGlobalRotation, BBVector3 pCenter, float pRadius, bool pCombineLocalXYTranslations = false)
		{
			m_oRenderer = pRenderer;
			m_oLocalRotation = pLocalRotation;
			m_oGlobalRotation = pGlobalRotation;
			m_oPosition = pCenter;
			m_bCombineLocalTranslations = pCombineLocalXYTranslations;

			m_eCurrentTransformationType = TransformationType.None;
			m_eTransHover = TransformationType.None;
			m_oInteractionStart = new InteractionStartState();

			m_oAxisLine = null;
			m_oAxisLineColor = BBColor.White;

			m_fRadius = pRadius;
			float fAxisLength = m_fRadius * 32.0f / 30.0f;
			float fAxisArrowOffset = m_fRadius * 34.0f / 30.0f;
			m_oXCylinderTransform = BBMatrix44.Translation(0, 0, fAxisLength * 0.5) * BBMatrix44.RotationY((float)Math.PI / 2);
			m_oXArrowTransform = BBMatrix44.Translation(0, 0, fAxisArrowOffset) * BBMatrix44.RotationY((float)Math.PI / 2);
			m_oYCylinderTransform = BBMatrix44.Translation(0, 0, fAxisLength * 0.5) * BBMatrix44.RotationX(-(float)Math.PI / 2);
			m_oYArrowTransform = BBMatrix44.Translation(0, 0, fAxisArrowOffset) * BBMatrix44.RotationX(-(float)Math.PI / 2);
			m_oZCylinderTransform = BBMatrix44.Translation(0, 0, fAxisLength * 0.5);
			m_oZArrowTransform = BBMatrix44.Translation(0, 0, fAxisArrowOffset);

			// BuildParts must run after the radius and the handle matrices are set, because every
			// node is created from them.
			BuildParts(m_oRenderer.Factory);
		}

		#endregion

		#region Transformation

		/// <summary>
		/// Updates only the stored state; neither the matrix nor the nodes change until
		/// UpdatePosition or Draw runs.
		/// </summary>
		protected void ResetOrientation(BBMatrix44 pLocalRotation, BBMatrix44 pGlobalRotation, BBVector3 pCenter)
		{
			m_oLocalRotation = pLocalRotation;
			m_oGlobalRotation = pGlobalRotation;
			m_oPosition = pCenter;
		}

		/// <summary>
		/// Accumulates onto the current local rotation, unlike RotateLocalFromInteractionStart,
		/// which replaces it.
		/// </summary>
		public void RotateLocal(BBVector3 pAxis, float pAmount)
		{
			m_oLocalRotation *= BBMatrix44.RotationAxis(pAxis, pAmount);
		}

		public void RotateLocalFromInteractionStart(BBMatrix44 pRotation)
		{
			// Replaces the rotation with start times pRotation, so repeated calls during a drag do
			// not compound. Example: two moves giving 10° and then 15° leave a net 15°.
			m_oLocalRotation = m_oInteractionStart.LocalRotation * pRotation;
		}

		public void TranslateLocal(BBVector3 pTranslation)
		{
			// Adds onto the current position. The drag path uses
			// TranslateLocalFromInteractionStart instead.
			m_oPosition += pTranslation;
		}

		public void TranslateLocalFromInteractionStart(BBVector3 pTranslation)
		{
			// Replaces the position with start center plus pTranslation, so it must follow a
			// MouseDown that saved Center.
			m_oPosition = m_oInteractionStart.Center + pTranslation;
		}

		/// <summary>
		/// Called only at the end of UpdateCombinedMatrix, so the axes match the matrix set there.
		/// </summary>
		private void UpdateAxes()
		{
			//read directly from matrix, orthonormal so no need for inverse transpose
			m_vXAxis = BBVector3.TransformNormal(BBVector3.UnitX, ref m_oCombinedRotationAndPosition);
			m_vYAxis = BBVector3.TransformNormal(BBVector3.UnitY, ref m_oCombinedRotationAndPosition);
			m_vZAxis = BBVector3.TransformNormal(BBVector3.UnitZ, ref m_oCombinedRotationAndPosition);
		}

		#endregion

		#region Creation

		/// <summary>
		/// Takes the renderer from the factory, then computes the current pose first so every node
		/// is created in place. Nodes are grouped as sphere, visible rings, ring pick discs,
		/// visible arrows and arrow pick cylinders.
		/// </summary>
		protected void BuildParts(A3DFactory pFactory)
		{
			m_oRenderer = pFactory.Renderer;

			List<SceneNode> transformParts = new List<SceneNode>();
			UpdateCombinedMatrix();
			m_oCenterSphere = Part3DMesh.CreateSphere(pFactory, "CenterSphere", m_fRadius, 25, 25, new BBColor4(0.25f, 1.0f, 1.0f, 1.0f)).CreateParentNode(m_oCombinedRotationAndPosition);
			transformParts.Add(m_oCenterSphere);

			m_oSphereGroup = new SceneNode(pFactory.Renderer.Scene, "SpherePart", m_oCombinedRotationAndPosition, transformParts);

			float fTwoPi = (float)Math.PI * 2;
			transformParts = new List<SceneNode>(2);
			// xzVertices holds 25 outer and 25 inner points (radius and 0.9 × radius) in the YZ
			// plane. lineIndices joins neighboring pairs with two triangles into a band.
			List<BBVector3> xzVertices = new List<BBVector3>(25 * 2 + 2);
			BBVector3[] arrows = new BBVector3[26];
			List<int> arrowIndices = new List<int>(74 + 1);
			List<int> lineIndices = new List<int>(148 + 2);

			// Each step i fills one angle. For i ≥ 2 it adds fan triangle (0, i−1, i), giving 23
			// triangles that cover the disc. For i ≥ 1 it adds band triangles; for example, i = 1
			// gives (0,1,2) and (1,3,2).
			for (int i = 0; i < 25; ++i)
			{
				float fCosAngle = (float)(Math.Cos(i * fTwoPi / 25));
				float fSinAngle = (float)(Math.Sin(i * fTwoPi / 25));

				xzVertices.Add(new BBVector3(0, m_fRadius * fCosAngle, m_fRadius * fSinAngle));
				xzVertices.Add(new BBVector3(0, m_fRadius * 0.9f * fCosAngle, m_fRadius * 0.9f * fSinAngle));

				arrows[i] = new BBVector3(0, 1.0f * m_fRadius * fCosAngle, 1.0f * m_fRadius * fSinAngle);

				if (i > 1)
				{
					arrowIndices.Add(0);
					arrowIndices.Add(i - 1);
					arrowIndices.Add(i);
				}

				//joining some of them with two triangles
				if (i > 0)
				{
					lineIndices.Add(i * 2 - 2);
					lineIndices.Add(i * 2 - 1);
					lineIndices.Add(i * 2);

					lineIndices.Add(i * 2 - 1);
					lineIndices.Add(i * 2 + 1);
					lineIndices.Add(i * 2);
				}
			}

			//for the middle torus segment, we could re-use the vertices in the wrong order to make it, 
			//but that would lead to an inside out torus segment
			//so just join it up normally as if it were just another segment in the middle
			lineIndices.Add(48);
			lineIndices.Add(49);
			lineIndices.Add(0);

			lineIndices.Add(49);
			lineIndices.Add(1);
			lineIndices.Add(0);

			//add an extra arrow vertex at the end so that the arrow can scale appropriately
			arrows[25] = arrows[0];

			// The ring mesh is shared by the three colored rings; only their placement matrices
			// differ.
			A3DMesh rotationTorus = pFactory.CreateTorus(0.75f, m_fRadius, 12, 32);

			// Added in X, Y, Z order, which Draw's index swaps rely on. The quarter-turn rotations
			// here must match those in UpdatePartPositions.
			transformParts.Add(m_oXRotation = new Part3DMesh(null, "X Rotation", rotationTorus, ModelVisible.FrontAndBack, new List<Shader3D>(1) { new Shader3D(BBColor.Red) }).CreateParentNode(BBMatrix44.RotationY((float)Math.PI / 2) * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oYRotation = new Part3DMesh(null, "Y Rotation", rotationTorus, ModelVisible.FrontAndBack, new List<Shader3D>(1) { new Shader3D(BBColor.LightGreen) }).CreateParentNode(BBMatrix44.RotationX((float)Math.PI / 2) * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oZRotation = new Part3DMesh(null, "Z Rotation", rotationTorus, ModelVisible.FrontAndBack, new List<Shader3D>(1) { new Shader3D(BBColor.Blue) }).CreateParentNode(m_oCombinedRotationAndPosition));

			m_oRotationParts = new SceneNode(pFactory.Renderer.Scene, "RotationParts", m_oCombinedRotationAndPosition, transformParts);

			rotationTorus = pFactory.CreateTorus(1.25f, m_fRadius, 12, 32);

			m_oXRotationSelected = new Part3DMesh(null, "X Rotation Selected", rotationTorus, ModelVisible.FrontAndBack, new List<Shader3D>(1) { new Shader3D(BBColor.BB_BLUE10) }).CreateParentNode(BBMatrix44.RotationY((float)Math.PI / 2) * m_oCombinedRotationAndPosition);
			m_oYRotationSelected = new Part3DMesh(null, "Y Rotation Selected", rotationTorus, ModelVisible.FrontAndBack, new List<Shader3D>(1) { new Shader3D(BBColor.BB_BLUE10) }).CreateParentNode(BBMatrix44.RotationX((float)Math.PI / 2) * m_oCombinedRotationAndPosition);
			m_oZRotationSelected = new Part3DMesh(null, "Z Rotation Selected", rotationTorus, ModelVisible.FrontAndBack, new List<Shader3D>(1) { new Shader3D(BBColor.BB_BLUE10) }).CreateParentNode(m_oCombinedRotationAndPosition);

			// The fan disc lies in the YZ plane, facing X. The Y and Z pick discs rotate it to
			// face their own axes.
			A3DMesh arrowMesh = pFactory.CreateMesh(arrows, arrowIndices.ToArray());

			transformParts = new List<SceneNode>(3);
			// No shaders are passed, since these nodes are only hit-tested.
			transformParts.Add(m_oXRotationHitTest = new Part3DMesh(null, "X Rotation Hit", arrowMesh, ModelVisible.FrontAndBack, null).CreateParentNode(m_oCombinedRotationAndPosition));
			transformParts.Add(m_oYRotationHitTest = new Part3DMesh(null, "Y Rotation Hit", arrowMesh, ModelVisible.FrontAndBack, null).CreateParentNode(BBMatrix44.RotationZ((float)Math.PI / 2) * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oZRotationHitTest = new Part3DMesh(null, "Z Rotation Hit", arrowMesh, ModelVisible.FrontAndBack, null).CreateParentNode(BBMatrix44.RotationY((float)Math.PI / 2) * m_oCombinedRotationAndPosition));
			m_oRotationHitTestParts = new SceneNode(pFactory.Renderer.Scene, "Rotation Hit Test Parts", m_oCombinedRotationAndPosition, transformParts);

			transformParts = new List<SceneNode>(6);
			// Pick cylinders have radius 5, visible shafts radius 1 and cones base radius 2.75.
			// Each cone is 5.5 long, narrowing to a point.
			float fHitCylinderRadius = 1.0f * 5, fCylinderRadius = 1.0f, fArrowRadius = 1.0f * 2.75f;
			float fHitCylinderLength = m_fRadius * 1.0f;
			const uint iSlices = 36;

			transformParts.Add(m_oXCylinder = Part3DMesh.CreateCylinder(pFactory, "X Cylindar", fCylinderRadius, fCylinderRadius, fHitCylinderLength, (int)iSlices, 1, BBColor.Red).CreateParentNode(m_oXCylinderTransform * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oXArrow = Part3DMesh.CreateCylinder(pFactory, "X Arrow", fArrowRadius, 0, fArrowRadius * 2.0f, (int)iSlices, 1, BBColor.Red).CreateParentNode(m_oXArrowTransform * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oYCylinder = Part3DMesh.CreateCylinder(pFactory, "Y Cylindar", fCylinderRadius, fCylinderRadius, fHitCylinderLength, (int)iSlices, 1, BBColor.LightGreen).CreateParentNode(m_oYCylinderTransform * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oYArrow = Part3DMesh.CreateCylinder(pFactory, "Y Arrow", fArrowRadius, 0, fArrowRadius * 2.0f, (int)iSlices, 1, BBColor.LightGreen).CreateParentNode(m_oYArrowTransform * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oZCylinder = Part3DMesh.CreateCylinder(pFactory, "Z Cylindar", fCylinderRadius, fCylinderRadius, fHitCylinderLength, (int)iSlices, 1, BBColor.Blue).CreateParentNode(m_oZCylinderTransform * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oZArrow = Part3DMesh.CreateCylinder(pFactory, "Z Arrow", fArrowRadius, 0, fArrowRadius * 2.0f, (int)iSlices, 1, BBColor.Blue).CreateParentNode(m_oZArrowTransform * m_oCombinedRotationAndPosition));

			m_oTranslationParts = new SceneNode(pFactory.Renderer.Scene, "TranslationParts", m_oCombinedRotationAndPosition, transformParts);

			fHitCylinderLength = m_fRadius * 1.0f;

			transformParts = new List<SceneNode>(3);
			transformParts.Add(m_oXHitTest = Part3DMesh.CreateCylinder(pFactory, "X Translate Hit", fHitCylinderRadius, fHitCylinderRadius, fHitCylinderLength, (int)iSlices, 1, BBColor.Red).CreateParentNode(m_oXCylinderTransform * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oYHitTest = Part3DMesh.CreateCylinder(pFactory, "Y Translate Hit", fHitCylinderRadius, fHitCylinderRadius, fHitCylinderLength, (int)iSlices, 1, BBColor.LightGreen).CreateParentNode(m_oYCylinderTransform * m_oCombinedRotationAndPosition));
			transformParts.Add(m_oZHitTest = Part3DMesh.CreateCylinder(pFactory, "Z Translate Hit", fHitCylinderRadius, fHitCylinderRadius, fHitCylinderLength, (int)iSlices, 1, BBColor.Blue).CreateParentNode(m_oZCylinderTransform * m_oCombinedRotationAndPosition));

			m_oTranslationHitTestParts = new SceneNode(pFactory.Renderer.Scene, "Translation Hit Test Parts", m_oCombinedRotationAndPosition, transformParts);

			// The hook runs after every node exists, so subclasses can hide or show any of them.
			UpdateVisibleHandles();
		}

		#endregion

		#region Update

		/// <summary>
		/// Rotation comes first, then translation. While idle, pressing Shift therefore switches
		/// the frame at the next Draw.
		/// </summary>
		private void UpdateCombinedMatrix()
		{
			if (InLocalMode)
			{
				m_oCombinedRotationAndPosition = m_oLocalRotation * BBMatrix44.Translation(m_oPosition);
			}
			else
			{
				m_oCombinedRotationAndPosition = m_oGlobalRotation * BBMatrix44.Translation(m_oPosition);
			}

			UpdateAxes();
		}

		public void UpdatePosition()
		{
			UpdateCombinedMatrix();
			UpdatePartPositions(m_oCombinedRotationAndPosition);
		}

		/// <summary>
		/// Moves only the matrix and axes; the nodes catch up at the next Draw, which calls
		/// UpdatePosition.
		/// </summary>
		internal void UpdatePositionOnly(BBVector3 pPosition)
		{
			m_oPosition = pPosition;
			UpdateCombinedMatrix();
		}

		/// <summary>
		/// Sets each group and each child to its own offset times pPosition. The per-part offsets
		/// must match the ones used in BuildParts.
		/// </summary>
		private void UpdatePartPositions(BBMatrix44 pPosition)
		{
			m_oSphereGroup.SetPosition(pPosition, true);
			m_oTranslationParts.SetPosition(pPosition, true);
			m_oTranslationHitTestParts.SetPosition(pPosition, true);
			m_oRotationParts.SetPosition(pPosition, true);
			m_oRotationHitTestParts.SetPosition(pPosition, true);

			m_oCenterSphere.SetPosition(pPosition, true);
			m_oXCylinder.SetPosition(m_oXCylinderTransform * pPosition, true);
			m_oXArrow.SetPosition(m_oXArrowTransform * pPosition, true);
			m_oYCylinder.SetPosition(m_oYCylinderTransform * pPosition, true);
			m_oYArrow.SetPosition(m_oYArrowTransform * pPosition, true);
			m_oZCylinder.SetPosition(m_oZCylinderTransform * pPosition, true);
			m_oZArrow.SetPosition(m_oZArrowTransform * pPosition, true);
			m_oXHitTest.SetPosition(m_oXCylinderTransform * pPosition, true);
			m_oYHitTest.SetPosition(m_oYCylinderTransform * pPosition, true);
			m_oZHitTest.SetPosition(m_oZCylinderTransform * pPosition, true);

			float fPiOverTwo = (float)Math.PI / 2;

			m_oXRotation.SetPosition(BBMatrix44.RotationY(fPiOverTwo) * pPosition, true);
			m_oYRotation.SetPosition(BBMatrix44.RotationX(fPiOverTwo) * pPosition, true);
			m_oZRotation.SetPosition(pPosition, true);

			m_oXRotationSelected.SetPosition(BBMatrix44.RotationY(fPiOverTwo) * pPosition, true);
			m_oYRotationSelected.SetPosition(BBMatrix44.RotationX(fPiOverTwo) * pPosition, true);
			m_oZRotationSelected.SetPosition(pPosition, true);

			m_oXRotationHitTest.SetPosition(pPosition, true);
			m_oYRotationHitTest.SetPosition(BBMatrix44.RotationZ(fPiOverTwo) * pPosition, true);
			m_oZRotationHitTest.SetPosition(BBMatrix44.RotationY(fPiOverTwo) * pPosition, true);
		}


		/// <summary>
		/// Clears depth first so the manipulator draws over the scene. Highlights are applied, the
		/// arrows and rings are drawn, the highlights are undone, and the sphere is drawn last.
		/// </summary>
		public void Draw(RenderState3D pRenderState)
		{
			UpdatePosition();

			pRenderState.CurrentRenderer.ClearDepthBuffer(pRenderState);

			float fAspect = (float)pRenderState.CurrentRenderer.Width / (float)pRenderState.CurrentRenderer.Height;

			if (m_oAxisLine != null)
			{
				pRenderState.CurrentRenderer.DrawAsOverlay(m_oAxisLine, pRenderState, fAspect, 0f);
			}

			// Scale sits between the handle offset and the pose, so the offset grows too. For
			// radius 30, the hovered shaft center moves from 16 to 17.6 and the cone from 34 to
			// 37.4.
			float fSelectedScale = 1.1f;
			BBColor oSelectionColor = BBColor.BB_BLUE10;

			switch (m_eTransHover)
			{
				#region Select different parts when transforming
				case TransformationType.XRotate:
					// Swaps by index, relying on the X, Y, Z child order set in BuildParts.
					m_oRotationParts.Children[0] = m_oXRotationSelected;
					break;
				case TransformationType.YRotate:
					m_oRotationParts.Children[1] = m_oYRotationSelected;
					break;
				case TransformationType.ZRotate:
					m_oRotationParts.Children[2] = m_oZRotationSelected;
					break;
				case TransformationType.XTranslate:
					// In combined mode, hovering X falls into the Y case, which highlights both X
					// and Y since they move together.
					if (m_bCombineLocalTranslations && !InteractionStart.ShiftDown)
					{
						goto case TransformationType.YTranslate;
					}

					m_oXCylinder.SetPosition(m_oXCylinderTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);
					m_oXArrow.SetPosition(m_oXArrowTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);

					m_oXCylinder.SetColorOverride(oSelectionColor);
					m_oXArrow.SetColorOverride(oSelectionColor);
					break;
				case TransformationType.YTranslate:
					if (m_bCombineLocalTranslations && !InteractionStart.ShiftDown)
					{
						m_oXCylinder.SetPosition(m_oXCylinderTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);
						m_oXArrow.SetPosition(m_oXArrowTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);

						m_oXCylinder.SetColorOverride(oSelectionColor);
						m_oXArrow.SetColorOverride(oSelectionColor);
					}

					m_oYCylinder.SetPosition(m_oYCylinderTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);
					m_oYArrow.SetPosition(m_oYArrowTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);

					m_oYCylinder.SetColorOverride(oSelectionColor);
					m_oYArrow.SetColorOverride(oSelectionColor);
					break;
				case TransformationType.ZTranslate:
					m_oZCylinder.SetPosition(m_oZCylinderTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);
					m_oZArrow.SetPosition(m_oZArrowTransform * BBMatrix44.Scaling(fSelectedScale, fSelectedScale, fSelectedScale) * m_oCombinedRotationAndPosition, true);

					m_oZCylinder.SetColorOverride(oSelectionColor);
					m_oZArrow.SetColorOverride(oSelectionColor);
					break;
					#endregion
			}

			pRenderState.CurrentRenderer.DrawAsOverlay(m_oTranslationParts, pRenderState, fAspect, 0.1f);
			pRenderState.CurrentRenderer.DrawAsOverlay(m_oRotationParts, pRenderState, fAspect, 0.1f);

			// Mirrors the first switch: the normal rings go back into their slots, and Reset is
			// called on each node that was scaled and recolored for this frame.
			switch (m_eTransHover)
			{
				#region Reset the parts after drawing
				case TransformationType.XRotate:
					m_oRotationParts.Children[0] = m_oXRotation;
					break;
				case TransformationType.YRotate:
					m_oRotationParts.Children[1] = m_oYRotation;
					break;
				case TransformationType.ZRotate:
					m_oRotationParts.Children[2] = m_oZRotation;
					break;
				case TransformationType.XTranslate:
					if (m_bCombineLocalTranslations && !InteractionStart.ShiftDown)
					{
						goto case TransformationType.YTranslate;
					}
					m_oXCylinder.Reset(true, true);
					m_oXArrow.Reset(true, true);
					break;
				case TransformationType.YTranslate:
					if (m_bCombineLocalTranslations && !InteractionStart.ShiftDown)
					{
						m_oXCylinder.Reset(true, true);
						m_oXArrow.Reset(true, true);
					}
					m_oYCylinder.Reset(true, true);
					m_oYArrow.Reset(true, true);
					break;
				case TransformationType.ZTranslate:
					m_oZCylinder.Reset(true, true);
					m_oZArrow.Reset(true, true);
					break;
					#endregion
			}

			// The sphere is drawn with EnableDepthBuffer(false) around it, and the state is
			// restored for later drawing.
			pRenderState.CurrentRenderer.EnableDepthBuffer(false);
			pRenderState.CurrentRenderer.DrawAsOverlay(m_oSphereGroup, pRenderState, fAspect, 0.1f);
			pRenderState.CurrentRenderer.EnableDepthBuffer(true);
		}

		#endregion

		#region Parts and colors

		/// <summary>
		/// Disposes each group and the nodes held outside any group (the highlight rings and the
		/// guide line), nulling each field. The null checks let the method run again after an
		/// earlier call.
		/// </summary>
		internal void DisposeParts()
		{
			if (m_oTranslationParts != null)
				m_oTranslationParts.Dispose();
			m_oTranslationParts = null;
			if (m_oTranslationHitTestParts != null)
				m_oTranslationHitTestParts.Dispose();
			m_oTranslationHitTestParts = null;
			if (m_oRotationParts != null)
				m_oRotationParts.Dispose();
			m_oRotationParts = null;
			if (m_oXRotationSelected != null)
				m_oXRotationSelected.Dispose();
			m_oXRotationSelected = null;
			if (m_oYRotationSelected != null)
				m_oYRotationSelected.Dispose();
			m_oYRotationSelected = null;
			if (m_oZRotationSelected != null)
				m_oZRotationSelected.Dispose();
			m_oZRotationSelected = null;
			if (m_oRotationHitTestParts != null)
				m_oRotationHitTestParts.Dispose();
			m_oRotationHitTestParts = null;
			if (m_oSphereGroup != null)
				m_oSphereGroup.Dispose();
			m_oSphereGroup = null;
			if (m_oAxisLine != null)
				m_oAxisLine.Dispose();
			m_oAxisLine = null;
		}

		internal void rebuildForVisiblity(A3DFactory fact)
		{
			// Dispose comes first so the old nodes are released before BuildParts replaces the
			// fields.
			DisposeParts();
			BuildParts(fact);
		}

		#endregion


		#region Mouse/Touch

		/// <summary>
		/// Only the translation pick cylinders set a hover here; any other node leaves the hover
		/// unchanged.
		/// </summary>
		internal void ApplyTransformationType(SceneNode pPart)
		{
			if (pPart == m_oXHitTest)
			{
				m_eTransHover = TransformationType.XTranslate;
			}
			else if (pPart == m_oYHitTest)
			{
				m_eTransHover = TransformationType.YTranslate;
			}
			else if (pPart == m_oZHitTest)
			{
				m_eTransHover = TransformationType.ZTranslate;
			}
		}

		/// <summary>
		/// Starts a translation drag with a plane through the center that contains the dragged
		/// axis. The plane is turned toward the camera so ray hits stay well defined. In combined
		/// mode, X and Y instead use the plane normal to Z; Z always uses the camera-facing plane.
		/// </summary>
		internal void UpdateWithNewRenderState(SceneNode pPart, RenderState3D pState)
		{
			BBVector3 vPosition = MatrixUtil.GetTranslationVector(m_oCombinedRotationAndPosition);
			if (pPart == m_oXHitTest)
			{
				m_eCurrentTransformationType = TransformationType.XTranslate;
				if (!this.m_bCombineLocalTranslations || InteractionStart.ShiftDown)
				{
					m_oTranslationPlane = new BBPlane(vPosition, this.GetPlaneNormalParallelToCamera(pState, this.XAxis));
				}
				else
				{
					m_oTranslationPlane = new BBPlane(vPosition, this.ZAxis);
				}
			}
			else if (pPart == m_oYHitTest)
			{
				m_eCurrentTransformationType = TransformationType.YTranslate;
				if (!this.m_bCombineLocalTranslations || InteractionStart.ShiftDown)
				{
					m_oTranslationPlane = new BBPlane(vPosition, this.GetPlaneNormalParallelToCamera(pState, this.YAxis));
				}
				else
				{
					m_oTranslationPlane = new BBPlane(vPosition, this.ZAxis);
				}
			}
			else if (pPart == m_oZHitTest)
			{
				m_eCurrentTransformationType = TransformationType.ZTranslate;
				m_oTranslationPlane = new BBPlane(vPosition, this.GetPlaneNormalParallelToCamera(pState, this.ZAxis));
			}
		}

		/// <summary>
		/// With pSend false it only records a hover; with true it starts a drag. It returns true
		/// when a handle was hit or a drag is already active; otherwise it returns whether a hover
		/// was just cleared.
		/// </summary>
		internal bool MouseDown(RenderState3D pRenderState, System.Drawing.Point pPosition, bool pSend)
		{
			// A second press during a drag changes nothing.
			if (this.CurrentTransformationType != TransformationType.None)
			{
				return true;
			}
			SceneNode part = pRenderState.CheckOverTransformer(this.m_oTranslationHitTestParts, pPosition.ToBB(), pRenderState.SelectedRenderer.Width, pRenderState.SelectedRenderer.Height);
			this.m_oAxisLineColor = BBColor.IsDark(pRenderState.BackgroundColor) ? BBColor.White : BBColor.Black;
			if (part != null)
			{
				// Must be set before UpdateWithNewRenderState and before the drag type becomes
				// non-None, because both that method and InLocalMode read it from then on.
				this.m_oInteractionStart.ShiftDown = Redline.Core.InputManager.SHIFTDown;
				if (!pSend)
				{
					this.ApplyTransformationType(part);
				}
				else
				{
					this.UpdateWithNewRenderState(part, pRenderState);
					BBVector3 pStart = default(BBVector3), pEnd = default(BBVector3);
					pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pPosition.ToBB(), out pStart, out pEnd);
					BBVector3 oTranslationVector;
					// The press ray's hit point is the reference for every later MouseMove offset.
					BBPlane.Intersects(this.m_oTranslationPlane, pStart, pEnd, out oTranslationVector);
					this.m_oInteractionStart.TranslationVector = oTranslationVector;
					this.m_oInteractionStart.Center = this.m_oPosition;
					this.TranslationBegin();
				}
				return true;
			}

			// Rings are tested only after the arrows miss, so an arrow wins where the two overlap.
			part = pRenderState.CheckOverTransformer(this.m_oRotationHitTestParts, pPosition.ToBB(), pRenderState.SelectedRenderer.Width, pRenderState.SelectedRenderer.Height);

			if (part != null)
			{
				this.m_oInteractionStart.ShiftDown = Redline.Core.InputManager.SHIFTDown;
				if (part == this.m_oXRotationHitTest)
				{
					if (!pSend)
					{
						m_eTransHover = TransformationType.XRotate;
					}
					else
					{
						m_eCurrentTransformationType = TransformationType.XRotate;
						// Plane normal is the ring's axis, local or global by mode. Example:
						// center at the origin on the Z ring, a hit at (10,0,0) gives a
						// RotationNormal of (1,0,0).
						this.m_oRotationPlane = new BBPlane(this.m_oPosition, this.XAxis);
						BBVector3 pStart = default(BBVector3), pEnd = default(BBVector3);
						pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pPosition.ToBB(), out pStart, out pEnd);
						BBVector3 result;
						BBPlane.Intersects(this.m_oRotationPlane, pStart, pEnd, out result);
						this.m_oInteractionStart.RotationNormal = BBVector3.Normalize(result - this.m_oPosition);
						// Even when the axis is global, the resulting turn is composed onto this
						// saved local rotation.
						this.m_oInteractionStart.LocalRotation = this.m_oLocalRotation;
						this.m_oInteractionStart.Center = this.m_oPosition;
						this.RotationBegin();
					}
				}
				else if (part == this.m_oYRotationHitTest)
				{
					if (!pSend)
					{
						m_eTransHover = TransformationType.YRotate;
					}
					else
					{
						m_eCurrentTransformationType = TransformationType.YRotate;
						this.m_oRotationPlane = new BBPlane(this.m_oPosition, this.YAxis);
						BBVector3 pStart = default(BBVector3), pEnd = default(BBVector3);
						pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pPosition.ToBB(), out pStart, out pEnd);
						BBVector3 result;
						BBPlane.Intersects(this.m_oRotationPlane, pStart, pEnd, out result);
						this.m_oInteractionStart.RotationNormal = BBVector3.Normalize(result - this.m_oPosition);
						this.m_oInteractionStart.LocalRotation = this.m_oLocalRotation;
						this.m_oInteractionStart.Center = this.m_oPosition;
						this.RotationBegin();
					}
				}
				else if (part == this.m_oZRotationHitTest)
				{
					if (!pSend)
					{
						m_eTransHover = TransformationType.ZRotate;
					}
					else
					{
						m_eCurrentTransformationType = TransformationType.ZRotate;
						this.m_oRotationPlane = new BBPlane(this.m_oPosition, this.ZAxis);
						BBVector3 pStart = default(BBVector3), pEnd = default(BBVector3);
						pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pPosition.ToBB(), out pStart, out pEnd);
						BBVector3 result;
						BBPlane.Intersects(this.m_oRotationPlane, pStart, pEnd, out result);
						this.m_oInteractionStart.RotationNormal = BBVector3.Normalize(result - this.m_oPosition);
						this.m_oInteractionStart.LocalRotation = this.m_oLocalRotation;
						this.m_oInteractionStart.Center = this.m_oPosition;

						this.RotationBegin();
					}
				}
				return true;
			}

			if (this.CurrentTransformationType != TransformationType.None)
			{
				return true;
			}

			// Reached only when nothing was hit. It clears both the hover and the drag type and
			// reports whether a hover existed.
			bool bWasHovering = this.m_eTransHover != TransformationType.None;
			this.m_eCurrentTransformationType = (this.m_eTransHover = TransformationType.None);
			return bWasHovering;
		}

		/// <summary>
		/// The end hook runs only when a drag was active; the snap guide is removed either way.
		/// </summary>
		internal void MouseUp()
		{
			if (this.m_eCurrentTransformationType != TransformationType.None)
			{
				this.EndInteraction();
			}
			this.m_eCurrentTransformationType = TransformationType.None;

			if (m_oAxisLine != null)
				m_oAxisLine.Dispose();
			m_oAxisLine = null;
		}

		internal void MouseMove(RenderState3D pRenderState, System.Drawing.Point pLastPosition, System.Drawing.Point pPosition)
		{
			BBVector3 pLastStart = default(BBVector3), pLastEnd = default(BBVector3);
			pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pLastPosition.ToBB(), out pLastStart, out pLastEnd);

			BBVector3 pStart = default(BBVector3), pEnd = default(BBVector3);
			pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pPosition.ToBB(), out pStart, out pEnd);

			BBVector3 center = this.m_oPosition;

			// The old guide is dropped on every move, so a guide exists only if a snap succeeds
			// during this move.
			if (this.m_oAxisLine != null)
				this.m_oAxisLine.Dispose();
			this.m_oAxisLine = null;

			switch (this.m_eCurrentTransformationType)
			{
				case TransformationType.XTranslate:
					if (this.m_bCombineLocalTranslations && !this.InteractionStart.ShiftDown)
					{
						goto case TransformationType.YTranslate;
					}
					BBVector3 vIntersection;
					BBPlane.Intersects(this.m_oTranslationPlane, pStart, pEnd, out vIntersection);
					// The plane offset is projected onto the unit axis. Example: X = (1,0,0),
					// press hit (5,0,0), current hit (12,3,0) gives a dot of 7 and a delta of
					// (7,0,0). Translate may adjust it before it is added to the start center.
					BBVector3 vXTranslation = this.Translate(this.XAxis * BBVector3.Dot(this.XAxis, vIntersection - this.InteractionStart.TranslationVector));
					this.TranslateLocalFromInteractionStart(vXTranslation);
					break;
				case TransformationType.YTranslate:
					BBPlane.Intersects(this.m_oTranslationPlane, pStart, pEnd, out vIntersection);
					BBVector3 vYDelta = this.YAxis * BBVector3.Dot(this.YAxis, vIntersection - this.InteractionStart.TranslationVector);
					if (this.m_bCombineLocalTranslations && !this.InteractionStart.ShiftDown)
					{
						// Combined mode keeps the X part as well. An offset of (4,2,0) with X and
						// Y as the unit axes stays (4,2,0), moving freely in the plane.
						vYDelta += this.XAxis * BBVector3.Dot(this.XAxis, vIntersection - this.InteractionStart.TranslationVector);
					}
					BBVector3 vYTranslation = this.Translate(vYDelta);
					this.TranslateLocalFromInteractionStart(vYTranslation);
					break;
				case TransformationType.ZTranslate:
					BBPlane.Intersects(this.m_oTranslationPlane, pStart, pEnd, out vIntersection);
					BBVector3 vZTranslation = this.Translate(this.ZAxis * BBVector3.Dot(this.ZAxis, vIntersection - this.InteractionStart.TranslationVector));
					this.TranslateLocalFromInteractionStart(vZTranslation);
					break;
				case TransformationType.XRotate:
					BBPlane.Intersects(this.m_oRotationPlane, pStart, pEnd, out vIntersection);
					// Current direction from the center to the cursor's plane hit. The signed
					// angle from the start direction about the plane normal goes to Rotate.
					BBVector3 vXEndNormal = BBVector3.Normalize(vIntersection - center);
					BBVector3 vXRotationAxis;
					vXRotationAxis = this.RotationPlane.Normal;
					double fXAngle = this.CalculateRotationDifference(vXRotationAxis, this.InteractionStart.RotationNormal, vXEndNormal);
					BBMatrix44 rotation = this.Rotate(vXRotationAxis, fXAngle);
					this.RotateLocalFromInteractionStart(rotation);
					break;
				case TransformationType.YRotate:
					BBPlane.Intersects(this.m_oRotationPlane, pStart, pEnd, out vIntersection);
					BBVector3 vYEndNormal = BBVector3.Normalize(vIntersection - center);
					BBVector3 vYRotationAxis;
					vYRotationAxis = this.RotationPlane.Normal;
					double fYAngle = this.CalculateRotationDifference(vYRotationAxis, this.InteractionStart.RotationNormal, vYEndNormal);
					BBMatrix44 rotation2 = this.Rotate(vYRotationAxis, fYAngle);
					this.RotateLocalFromInteractionStart(rotation2);
					break;
				case TransformationType.ZRotate:
					BBPlane.Intersects(this.m_oRotationPlane, pStart, pEnd, out vIntersection);
					BBVector3 vZEndNormal = BBVector3.Normalize(vIntersection - center);
					BBVector3 normal = this.m_oRotationPlane.Normal;
					double fZAngle = this.CalculateRotationDifference(normal, this.InteractionStart.RotationNormal, vZEndNormal);
					BBMatrix44 rotation3 = this.Rotate(normal, fZAngle);
					this.RotateLocalFromInteractionStart(rotation3);
					break;
			}
		}

		/// <summary>
		/// Tries to snap a rotation so that one of the start local axes, once rotated, lines up
		/// with a world axis flattened into the rotation plane. The axis being turned about is
		/// skipped because it does not move. Checks run X, Y, Z and the first match wins; true
		/// means pRotation was replaced and a guide was built.
		/// </summary>
		protected bool SnapRotate(ref BBMatrix44 pRotation)
		{
			// Zero vectors mark world axes lying within 45° of the plane normal; SnapNormalTo
			// rejects them.
			BBVector3 oEndX = this.SnapPlanePerpendicularity(BBVector3.UnitX, this.m_oRotationPlane);
			BBVector3 oEndY = this.SnapPlanePerpendicularity(BBVector3.UnitY, this.m_oRotationPlane);
			BBVector3 oEndZ = this.SnapPlanePerpendicularity(BBVector3.UnitZ, this.m_oRotationPlane);
			BBVector3 oNormalX = BBVector3.TransformNormal(BBVector3.UnitX, this.InteractionStart.LocalRotation);
			BBVector3 oNormalY = BBVector3.TransformNormal(BBVector3.UnitY, this.InteractionStart.LocalRotation);
			BBVector3 oNormalZ = BBVector3.TransformNormal(BBVector3.UnitZ, this.InteractionStart.LocalRotation);
			if (this.m_eCurrentTransformationType != TransformationType.XRotate)
			{
				if (this.SnapNormalTo(ref pRotation, oNormalX, oEndX, BBVector3.UnitX, System.Drawing.Color.Red))
				{
					return true;
				}
				if (this.SnapNormalTo(ref pRotation, oNormalX, oEndY, BBVector3.UnitY, System.Drawing.Color.LightGreen))
				{
					return true;
				}
				if (this.SnapNormalTo(ref pRotation, oNormalX, oEndZ, BBVector3.UnitZ, System.Drawing.Color.Blue))
				{
					return true;
				}
			}
			if (this.m_eCurrentTransformationType != TransformationType.YRotate)
			{
				if (this.SnapNormalTo(ref pRotation, oNormalY, oEndX, BBVector3.UnitX, System.Drawing.Color.Red))
				{
					return true;
				}
				if (this.SnapNormalTo(ref pRotation, oNormalY, oEndY, BBVector3.UnitY, System.Drawing.Color.LightGreen))
				{
					return true;
				}
				if (this.SnapNormalTo(ref pRotation, oNormalY, oEndZ, BBVector3.UnitZ, System.Drawing.Color.Blue))
				{
					return true;
				}
			}
			if (this.m_eCurrentTransformationType != TransformationType.ZRotate)
			{
				if (this.SnapNormalTo(ref pRotation, oNormalZ, oEndX, BBVector3.UnitX, System.Drawing.Color.Red))
				{
					return true;
				}
				if (this.SnapNormalTo(ref pRotation, oNormalZ, oEndY, BBVector3.UnitY, System.Drawing.Color.LightGreen))
				{
					return true;
				}
				if (this.SnapNormalTo(ref pRotation, oNormalZ, oEndZ, BBVector3.UnitZ, System.Drawing.Color.Blue))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the part along the plane normal and keeps the rest only if its squared length
		/// exceeds 0.5, meaning the axis is more than 45° from the normal. Example: normal Z and
		/// input (0.6,0,0.8) leave (0.6,0,0) at 0.36, so Zero is returned.
		/// </summary>
		private BBVector3 SnapPlanePerpendicularity(BBVector3 pNormal, BBPlane pPlane)
		{
			BBVector3 pToSnap = pNormal - pPlane.Normal * BBVector3.Dot(pPlane.Normal, pNormal);
			if (pToSnap.LengthSquared() > 0.5)
				pToSnap.Normalize();
			else
				pToSnap = BBVector3.Zero;
			return pToSnap;
		}

		/// <summary>
		/// A cosine of 0.95 is about 18°; directions closer than that snap.
		/// </summary>
		private static float m_fSnapCosThreshold = 0.95f;
		/// <summary>
		/// Compares the rotated start direction with the target. Within the threshold, it flips the
		/// target to whichever sign is nearer and replaces pRotation with the exact turn about the
		/// plane normal. It then builds a guide: the world axis line, plus a line along the target
		/// when that differs from the axis by more than about 8° (cosine 0.99).
		/// </summary>
		private bool SnapNormalTo(ref BBMatrix44 pRotation, BBVector3 pStart, BBVector3 pEnd, BBVector3 pSnapAxis, System.Drawing.Color pAxisColor)
		{
			if (pEnd == BBVector3.Zero)
				return false;

			BBVector3 vRotatedStart = BBVector3.TransformNormal(pStart, pRotation);
			double numDot = BBVector3.Dot(vRotatedStart, pEnd);

			if (Math.Abs(numDot) > m_fSnapCosThreshold)
			{
				if (numDot < 0)
					pEnd = -pEnd;

				pRotation = BBMatrix44.RotationAxis(m_oRotationPlane.Normal, this.CalculateRotationDifference(m_oRotationPlane.Normal, pStart, pEnd));

				PositionColored[] oLinePoints = new PositionColored[4];
				oLinePoints[0] = new PositionColored(-pSnapAxis * 100000, pAxisColor.ToBBColor4());
				oLinePoints[1] = new PositionColored(pSnapAxis * 100000, pAxisColor.ToBBColor());
				if (Math.Abs(BBVector3.Dot(pEnd, pSnapAxis)) < 0.99)
				{
					oLinePoints[2] = new PositionColored(BBVector3.Zero, this.m_oAxisLineColor);
					oLinePoints[3] = new PositionColored(pEnd * 100000, this.m_oAxisLineColor);
				}

				// The lines are placed at the current center with translation only, so they stay
				// world-aligned.
				this.m_oAxisLine = new Part3DLines(this.m_oRenderer, "snap axis line", oLinePoints).CreateParentNode(BBMatrix44.Translation(this.m_oPosition));

				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the signed angle in [−π, π] from start to end about the axis, assuming unit
		/// inputs. Example: axis Z, start X, end Y gives π/2; end −Y gives 3π/2 after the
		/// cross-product check, which is then wrapped to −π/2.
		/// </summary>
		protected double CalculateRotationDifference(BBVector3 pRotationAxis, BBVector3 pStartNormal, BBVector3 pEndNormal)
		{
			double cosAngle = BBVector3.Dot(pStartNormal, pEndNormal);

			//rounding errors can lead to useless values out of range for Acos, so clamp
			cosAngle = Math.Min(Math.Max(-1, cosAngle), 1);

			double angle = Math.Acos(cosAngle);

			// Acos always return in range [0, pi]
			// therefor need to correct if we need to rotate the other way
			if (BBVector3.Dot(pRotationAxis, BBVector3.Cross(pStartNormal, pEndNormal)) < 0)
			{
				angle = 2 * Math.PI - angle;
			}

			// Make sure angle is in range [-pi, pi] instead of [0, 2pi]
			if (angle > Math.PI)
			{
				angle -= (2 * Math.PI);
			}

			if (angle < -Math.PI)
			{
				angle += (2 * Math.PI);
			}

			return angle;
		}

		/// <summary>
		/// Every call runs, and each reads pNormal as left by the one before, so a later axis can
		/// re-snap an already snapped value and replace the guide.
		/// </summary>
		protected void SnapNormal(ref BBVector3 pNormal)
		{
			SnapNormalTo(ref pNormal, BBVector3.UnitX, System.Drawing.Color.Red);
			SnapNormalTo(ref pNormal, BBVector3.UnitY, System.Drawing.Color.LightGreen);
			SnapNormalTo(ref pNormal, BBVector3.UnitZ, System.Drawing.Color.Blue);
		}

		/// <summary>
		/// Compares pNormal with the snap axis flattened into the rotation plane, skipping axes
		/// within 45° of the normal. Without Shift at press, pNormal is replaced by the unit
		/// target. With Shift, only its in-plane direction snaps; its in-plane length and
		/// out-of-plane part are kept.
		/// </summary>
		protected void SnapNormalTo(ref BBVector3 pNormal, BBVector3 pSnapAxis, System.Drawing.Color pAxisColor)
		{
			BBVector3 currentAxis = this.RotationPlane.Normal;
			BBVector3 result = pSnapAxis - currentAxis * BBVector3.Dot(currentAxis, pSnapAxis);

			if (result.LengthSquared() <= 0.5)
				return;

			result.Normalize();

			BBVector3 snapNormal = pNormal;

			BBVector3 protrusion = BBVector3.Zero;
			double lengthBeforeProtrusion = 1;
			// Example with normal Z and pNormal (0.98,0.1,0.5): the protrusion is (0,0,−0.5), and
			// the in-plane part has length about 0.985 and cosine about 0.995 with X. It snaps to
			// (0.985,0,0.5).
			if (this.InteractionStart.ShiftDown)
			{
				protrusion = -currentAxis * BBVector3.Dot(currentAxis, snapNormal);
				snapNormal = snapNormal + protrusion;
				lengthBeforeProtrusion = snapNormal.Length();
				snapNormal = snapNormal / lengthBeforeProtrusion;
			}

			double cosAngle = BBVector3.Dot(snapNormal, result);
			if (Math.Abs(cosAngle) > m_fSnapCosThreshold)
			{
				pNormal = cosAngle > 0 ? result * lengthBeforeProtrusion - protrusion : -result * lengthBeforeProtrusion - protrusion;

				PositionColored[] oLinePoints = new PositionColored[4];
				oLinePoints[0] = new PositionColored(-pSnapAxis * 100000, pAxisColor.ToBBColor4());
				oLinePoints[1] = new PositionColored(pSnapAxis * 100000, pAxisColor.ToBBColor4());
				if (Math.Abs(BBVector3.Dot(pNormal, pSnapAxis)) < 0.99)
				{
					oLinePoints[2] = new PositionColored(BBVector3.Zero, this.m_oAxisLineColor);
					oLinePoints[3] = new PositionColored(pNormal * 100000, this.m_oAxisLineColor);
				}

				this.m_oAxisLine = new Part3DLines(this.m_oRenderer, "snap axis line", oLinePoints).CreateParentNode(BBMatrix44.Translation(this.m_oPosition));
			}
		}

		/// <summary>
		/// Runs at the end of every BuildParts call.
		/// </summary>
		internal virtual void UpdateVisibleHandles() { }

		protected virtual void RotationBegin() { }
		protected virtual void TranslationBegin() { }
		protected virtual void EndInteraction() { }

		/// <summary>
		/// Receives the drag offset from the start center; the returned vector is added to that
		/// center.
		/// </summary>
		protected abstract BBVector3 Translate(BBVector3 pTranslation);
		/// <summary>
		/// Receives the plane normal and a signed angle in radians in [−π, π]; the returned matrix
		/// is composed after the saved start local rotation.
		/// </summary>
		protected abstract BBMatrix44 Rotate(BBVector3 pRotationAxis, double pAngle);

		/// <summary>
		/// Camera right and up in world space come from the inverse view. The method removes from
		/// the axis its part along whichever camera axis it aligns with less, then turns the
		/// remainder a quarter turn about that camera axis. The result is normal to both, so the
		/// dragged axis lies in the plane.
		/// </summary>
		protected BBVector3 GetPlaneNormalParallelToCamera(RenderState3D pRenderState, BBVector3 pTranslationAxis)
		{
			//find a plane normal that is perpendicular to the camera while still going through the translation axis
			BBVector3 vPlaneNormal;
			BBMatrix44 wtc = BBMatrix44.Invert(pRenderState.View);
			BBVector3 camX = BBVector3.TransformNormal(BBVector3.UnitX, wtc);
			BBVector3 camY = BBVector3.TransformNormal(BBVector3.UnitY, wtc);
			double fDotX = BBVector3.Dot(camX, pTranslationAxis);
			double fDotY = BBVector3.Dot(camY, pTranslationAxis);

			//pick the dot that is closer to the translation axis
			if (Math.Abs(fDotX) < Math.Abs(fDotY))
			{
				BBVector3 vDirection = pTranslationAxis - camX * fDotX;
				vDirection.Normalize();
				vPlaneNormal = BBVector3.TransformNormal(vDirection, BBMatrix44.RotationAxis(camX, Math.PI / 2));
			}
			else
			{
				BBVector3 vDirection = pTranslationAxis - camY * fDotY;
				vDirection.Normalize();
				vPlaneNormal = BBVector3.TransformNormal(vDirection, BBMatrix44.RotationAxis(camY, Math.PI / 2));
			}

			return vPlaneNormal;
		}
		#endregion
	}
}
