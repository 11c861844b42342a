using System;
using System.Collections.Generic;
using DradeZa.Util._3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace DradeZa.PDFGraphics3D.Scene
{
	/// <summary>
	/// Groups the index-buffer corners that share one original vertex. A corner whose normal is
	/// close enough to the first corner's normal joins this group. Any other corner goes to a
	/// chained friend with the same OriginalVBIndex.
	/// </summary>
	public class SharedCorner
	{
		private int m_iOriginalVBIndex;
		private List<Corner> m_oCorners;
		private SharedCorner m_oSharedCornerFriend;

		public SharedCorner(int pOriginalVBIndex)
		{
			m_iOriginalVBIndex = pOriginalVBIndex;
			m_oCorners = new List<Corner>();
		}

		public int OriginalVBIndex { get { return m_iOriginalVBIndex; } }

		/// <summary>
		/// Mean of the corner normals, normalized to unit length; an empty group gives zero.
		/// </summary>
		public BBVector3 Normal
		{
			get
			{
				int cornerCount = m_oCorners.Count;

				switch (cornerCount)
				{
					case 0:
						return BBVector3.Zero;
					case 1:
						return m_oCorners[0].Normal;
					default:
						BBVector3 lNormal = BBVector3.Zero;

						foreach (Corner item in m_oCorners)
						{
							lNormal += item.Normal;
						}

						lNormal /= m_oCorners.Count;
						lNormal.Normalize();
						return lNormal;
				}
			}
		}

		public struct Corner
		{
			public int IBIndex;
			public BBVector3 Normal;
		}
		public List<Corner> Corners { get { return m_oCorners; } }

		public void AddCorner(int pIBIndex, BBVector3 pNormal, float pCreaseMinimum)
		{
			// NaN or zero normals are replaced by UnitZ before the crease test, so every stored
			// corner has a usable direction.
			if (BBVector3.HasNaN(pNormal))
				pNormal = BBVector3.UnitZ;
			if (BBVector3.Equals(pNormal, BBVector3.Zero))
				pNormal = BBVector3.UnitZ;

			if (m_oCorners.Count == 0)
			{
				m_oCorners.Add(new Corner { IBIndex = pIBIndex, Normal = pNormal });
			}
			else if (BBVector3.Dot(m_oCorners[0].Normal, pNormal) >= pCreaseMinimum)
			{
				m_oCorners.Add(new Corner { IBIndex = pIBIndex, Normal = pNormal });
			}
			else
			{
				if (m_oSharedCornerFriend == null)
					m_oSharedCornerFriend = new SharedCorner(m_iOriginalVBIndex);

				// The friend applies the same rule recursively, so each diverging direction starts
				// a further link in the chain.
				m_oSharedCornerFriend.AddCorner(pIBIndex, pNormal, pCreaseMinimum);
			}
		}

		public SharedCorner GetSharedcornerFriend()
		{
			return m_oSharedCornerFriend;
		}
	}

	public class View3DSelectRay
	{
		private BBVector3 m_oNear;
		private BBRay m_oRay;
		private double m_fMaxDistance;
		private BBRay m_oSelectedPartRay;
		private double m_fSelectedPartMaxDistance;

		public View3DSelectRay(BBVector3 pNear, BBVector3 pFar)
		{
			m_oNear = pNear;

			//calculate a direction.  BBRay requires a direction,
			//having the direction be (pFar-pNear) is a side effect.
			BBVector3 lDir = pFar - pNear;
			lDir.Normalize();
			m_oRay = new BBRay(pNear, lDir);

			// Both distances start unbounded and only shrink when a cutting section is processed.
			m_fMaxDistance = double.MaxValue;

			m_oSelectedPartRay = m_oRay;
			m_fSelectedPartMaxDistance = double.MaxValue;
		}

		/// <summary>
		/// A clipping 3d object is a plane.The indicies and normal of the plane are used to determine
		/// if there is an intersection between the 3d object ( a plane ) and a float ray.  Intersection 
		/// between a plane and a float ray is the only method to determine intersect.(A clip cannot be 
		/// setup for a box for example).
		/// </summary>
		/// <param name="pCrossSection"></param>
		internal void ProcessCrossSection(SectionPlane pCrossSection)
		{
			//cross sections that are cutting must update the ray.
			if (pCrossSection.Enabled && !pCrossSection.GetShowClippedAsTransparent())
			{
				// The max distance is passed by reference so the section can shorten it along with
				// the ray it returns.
				m_oRay = pCrossSection.CheckRayIntersection(this, m_oRay, ref m_fMaxDistance);

				// The selected-part ray is cut separately, so a section that ignores selected
				// parts still lets them be picked through the cut.
				if (!pCrossSection.GetIgnoreSelectedParts())
					m_oSelectedPartRay = pCrossSection.CheckRayIntersection(this, m_oSelectedPartRay, ref m_fSelectedPartMaxDistance);
			}

		}

		public BBVector3 GetNear()
		{
			return m_oNear;
		}

		public BBRay GetRay(bool pSelected)
		{
			if (!pSelected)
				return m_oRay;
			else
				return m_oSelectedPartRay;
		}

		internal double GetMaxDistance(bool pSelected)
		{
			if (!pSelected)
				return m_fMaxDistance;
			else
				return m_fSelectedPartMaxDistance;
		}

		//distance is in 3d world space.. a process dependent on near and far, not the clipping geometry.
		internal double GetTotalDistance(BBVector3 pPosition)
		{
			// Measured from the original near point, even after a section has replaced the ray.
			return BBVector3.Distance(m_oNear, pPosition);
		}
	}
}
