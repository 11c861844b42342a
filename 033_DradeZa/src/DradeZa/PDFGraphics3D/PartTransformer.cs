using System.Collections.Generic;
using System.Linq;
using Mirilix.Util._3D;
using Mirilix.NORTEVEX;
using Mirilix.Framework.View.BB3D;
using Mirilix.Framework.View.BB3D.Renderers;

namespace DradeZa.PDFGraphics3D
{
	using Mirilix.Framework.Redline.Core;

	/// <summary>
	/// Transforms a list of parts, saving the transforms of each individual part
	/// so that each part is transformed relative to its own transform.
	/// </summary>
	public class PartTransformer : APart3DTransformer
	{
		public IEnumerable<APart3D> Parts
		{
			get { return m_oParts; }
		}

		/// <summary>
		/// Creates a PartTransformer from the list of parts.
		/// All leaves are collected for each of these parts
		/// and then the highest parents are grouped into a PartTransformer.
		/// </summary>
		public static PartTransformer CreateFromList(A3DRenderer pRenderer, List<APart3D> pParts)
		{
			// An empty list gives null and not a transformer, so callers must check for it.
			if (pParts.Count == 0)
				return null;

			// First collect all the parts
			HashSet<APart3D> vGroupLeaves = new HashSet<APart3D>();
			foreach (APart3D p in pParts)
			{
				IEnumerable<APart3D> vChildren = p.GetLeafParts();

				foreach (APart3D c in vChildren)
				{
					vGroupLeaves.Add(c);
				}
			}

			// Now traverse some number of levels to collect the appropriate parts
			List<APart3D> vTopmostParts = new List<APart3D>(vGroupLeaves.Count);
			foreach (APart3D p in vGroupLeaves)
			{
				// Each leaf is replaced by its direct parent only. Deeper ancestors are not
				// reached, and siblings add their shared parent once.
				if (p.Parent != null)
				{
					if (!vTopmostParts.Contains(p.Parent))
						vTopmostParts.Add(p.Parent);
				}

				else
					vTopmostParts.Add(p);
			}

			// Compute the local rotation by checking that all matricies are the same.
			BBMatrix44 vLocalRotation = vTopmostParts[0].PositionMatrix;
			BBMatrix44 vGlobalRotation = BBMatrix44.Identity;

			foreach (APart3D vPart in vTopmostParts)
			{
				// The parts' own orientation is kept only when all parts share exactly the same
				// matrix; otherwise the tool uses world axes.
				if (vLocalRotation != vPart.PositionMatrix)
				{
					vLocalRotation = BBMatrix44.Identity;
					break;
				}
			}

			vLocalRotation = MatrixUtil.GetRotationOnly(vLocalRotation);

			// Find the average center
			BBVector3 vCenter = BBVector3.Zero;
			foreach (APart3D p in vTopmostParts)
				vCenter += p.Center;

			// The center is the plain mean of the part centers.
			vCenter /= vTopmostParts.Count;

			// Create the transform
			return new PartTransformer(vTopmostParts, pRenderer, vLocalRotation, vGlobalRotation, vCenter);
		}

		/// <summary>
		/// Create a transformer around an existing part.
		/// This preserves the orientation of the local parts in case the parts or their children
		/// have an orientation already created.
		/// </summary>
		public PartTransformer(A3DRenderer pRenderer, APart3D pPart)
		   : base(pRenderer, MatrixUtil.GetRotationOnly(pPart.PositionMatrix), BBMatrix44.Identity, pPart.Center, 30f, false)
		{
			m_oParts = new List<APart3D>(1);
			m_oParts.Add(pPart);
		}

		private PartTransformer(List<APart3D> pParts, A3DRenderer pRenderer, BBMatrix44 pLocalRotation, BBMatrix44 pGlobalRotation, BBVector3 pCenter)
		   : base(pRenderer, pLocalRotation, pGlobalRotation, pCenter, 30f, false)
		{
			m_oParts = pParts;
		}

		internal void RecomputeOrientation()
		{
			BBMatrix44 vLocalRotation = BBMatrix44.Identity;
			BBMatrix44 vGlobalRotation = BBMatrix44.Identity;

			// Only a single part keeps its own orientation, as in the single-part constructor.
			if (m_oParts.Count == 1)
			{
				vLocalRotation = MatrixUtil.GetRotationOnly(m_oParts[0].PositionMatrix);
			}

			BBVector3 vCenter = BBVector3.Zero;
			foreach (APart3D p in m_oParts)
				vCenter += p.Center;

			vCenter /= m_oParts.Count;

			ResetOrientation(vLocalRotation, vGlobalRotation, vCenter);
		}

		#region Overides

		/// <summary>
		/// Save off what the transform matrix was when rotation was starting.
		/// </summary>
		protected override void RotationBegin()
		{
			SaveTransformsBeforeMove();
		}

		/// <summary>
		/// Save off what the transform matrix was when translation was starting.
		/// </summary>
		protected override void TranslationBegin()
		{
			SaveTransformsBeforeMove();
		}

		/// <summary>
		/// Save what the transform matrix was before the move.
		/// Called when a move action from moving the transformer around.
		/// </summary>
		private void SaveTransformsBeforeMove()
		{
			// The saved matrices follow m_oParts by index, and Translate and Rotate read them in
			// that order, so they must be saved at the start of every move.
			m_oOldTransforms = new List<BBMatrix44>(m_oParts.Count);

			// Save off what things were before the transformer started messing around with them
			foreach (APart3D p in m_oParts)
			{
				m_oOldTransforms.Add(p.PositionMatrix);
			}
		}

		/// <summary>
		/// Translate this tool
		/// </summary>
		/// <param name="pTranslation"></param>
		protected override BBVector3 Translate(BBVector3 pTranslation)
		{
			for (int i = 0; i < m_oParts.Count; i++)
			{
				APart3D vPart = m_oParts[i];
				// Each step starts again from the saved matrix, so the translation is the total
				// since the move began and does not build up from frame to frame.
				vPart.SetPosition(m_oOldTransforms[i] * BBMatrix44.Translation(pTranslation), false);
				vPart.UpdateBB(false);
			}

			return pTranslation;
		}

		/// <summary>
		/// Rotate this tool
		/// </summary>
		protected override BBMatrix44 Rotate(BBVector3 pRotationAxis, double pAngle)
		{
			// Create the rotation matrix
			BBMatrix44 vRotation = BBMatrix44.RotationAxis(pRotationAxis, pAngle);

			// Snap?
			if (InputManager.CTRLDown)
				SnapRotate(ref vRotation);

			// The rotation turns around the center from the start of the move, so all parts rotate
			// together as a group. A center of (1,0,0) is moved to the origin, rotated, then moved
			// back.
			BBMatrix44 vTranslateToOrigin = BBMatrix44.Translation(-InteractionStart.Center);
			BBMatrix44 vTranslateBack = BBMatrix44.Translation(InteractionStart.Center);

			// For each part, apply the transform to the original matrix
			for (int i = 0; i < m_oParts.Count; i++)
			{
				APart3D vPart = m_oParts[i];

				// With row vectors the matrices apply from left to right: the old transform first,
				// then the turn around the center.
				vPart.SetPosition(m_oOldTransforms[i] * vTranslateToOrigin * vRotation * vTranslateBack, false);
				vPart.UpdateBB(false);
			}

			return vRotation;
		}

		#endregion

		#region Variables

		private List<APart3D> m_oParts;
		private List<BBMatrix44> m_oOldTransforms;

		#endregion Variables
	}
}
