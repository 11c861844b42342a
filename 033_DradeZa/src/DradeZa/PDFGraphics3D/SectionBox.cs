using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.Framework.Redline.Core;

namespace DradeZa.PDFGraphics3D
{
	/// <summary>
	/// This class represents a box made up of 6 cross section planes arranged in a cube.  Basically it is 6 planes creating a section rendering
	/// and this class manages those planes and the section being seen.  The 6 planes allow creating any possible directional section menas the user
	/// is able to section into the model in any direction desired.
	/// </summary>
	public class SectionBox
	{
		// CrossSectionManager to which this instance belongs
		private CrossSectionManager _ownerManager;
		// Lengths of the cross section planes making up this box.  They are computed dynamically depending on the boundings of the viewed model
		private float _pZLength;
		private float _nZLength;
		private float _pXLength;
		private float _nXLength;
		private float _pYLength;
		private float _nYLength;
		// Whether or not the section box is selected in the Cross Section UI.
		private bool _selected;
		// Indexes into the CrossSectionManager's crossSections collection.  This allows us to map cross sections to the box faces and reset them if the box is rebuilt
		// by CrossSectionManager.
		private int _pXIndex;
		private int _nXIndex;
		private int _pYIndex;
		private int _nYIndex;
		private int _pZIndex;
		private int _nZIndex;

		/// <summary>
		/// This sets or gets the index of the cross section cut off which is on the Positive X axis.  The planes are set in a collection called crossSections
		/// by the CrossSectionManager.  This index is used to pull the right plane from that collection as CrossSectionManager might rebuild that list and if
		/// that happens, the indexes needed for the cross sections representing this section box plane may have changed.
		/// </summary>
		public int PXIndex
		{
			get { return _pXIndex; }
			private set { _pXIndex = value; }
		}

		/// <summary>
		/// This sets or gets the index of the cross section cut off which is on the Negative X axis.  The planes are set in a collection called crossSections
		/// by the CrossSectionManager.  This index is used to pull the right plane from that collection as CrossSectionManager might rebuild that list and if
		/// that happens, the indexes needed for the cross sections representing this section box plane may have changed.
		/// </summary>
		public int NXIndex
		{
			get { return _nXIndex; }
			private set { _nXIndex = value; }
		}

		/// <summary>
		/// This sets or gets the index of the cross section cut off which is on the Positive Y axis.  The planes are set in a collection called crossSections
		/// by the CrossSectionManager.  This index is used to pull the right plane from that collection as CrossSectionManager might rebuild that list and if
		/// that happens, the indexes needed for the cross sections representing this section box plane may have changed.
		/// </summary>
		public int PYIndex
		{
			get { return _pYIndex; }
			private set { _pYIndex = value; }
		}

		/// <summary>
		/// This sets or gets the index of the cross section cut off which is on the Negative Y axis.  The planes are set in a collection called crossSections
		/// by the CrossSectionManager.  This index is used to pull the right plane from that collection as CrossSectionManager might rebuild that list and if
		/// that happens, the indexes needed for the cross sections representing this section box plane may have changed.
		/// </summary>
		public int NYIndex
		{
			get { return _nYIndex; }
			private set { _nYIndex = value; }
		}

		/// <summary>
		/// This sets or gets the index of the cross section cut off which is on the Positive Z axis.  The planes are set in a collection called crossSections
		/// by the CrossSectionManager.  This index is used to pull the right plane from that collection as CrossSectionManager might rebuild that list and if
		/// that happens, the indexes needed for the cross sections representing this section box plane may have changed.
		/// </summary>
		public int PZIndex
		{
			get { return _pZIndex; }
			private set { _pZIndex = value; }
		}

		/// <summary>
		/// This sets or gets the index of the cross section cut off which is on the Negative Z axis.  The planes are set in a collection called crossSections
		/// by the CrossSectionManager.  This index is used to pull the right plane from that collection as CrossSectionManager might rebuild that list and if
		/// that happens, the indexes needed for the cross sections representing this section box plane may have changed.
		/// </summary>
		public int NZIndex
		{
			get { return _nZIndex; }
			private set { _nZIndex = value; }
		}

		/// <summary>
		/// This returns the Positive X cross section or the &quot;cut off&quot; which causes this whole section box to shift along the X axis.
		/// </summary>
		public CrossSection3D CrossSectionPX
		{
			get { return _ownerManager.CrossSectionList[PXIndex]; }
		}

		/// <summary>
		/// This returns the Negative X cross section or the &quot;cut off&quot; which causes this whole section box to shift along the -X axis.
		/// </summary>
		public CrossSection3D CrossSectionNX
		{
			get { return _ownerManager.CrossSectionList[NXIndex]; }
		}

		/// <summary>
		/// This returns the Positive Y cross section or the &quot;cut off&quot; which causes this whole section box to shift along the Y axis.
		/// </summary>
		public CrossSection3D CrossSectionPY
		{
			get { return _ownerManager.CrossSectionList[PYIndex]; }
		}

		/// <summary>
		/// This returns the Negative Y cross section or the &quot;cut off&quot; which causes this whole section box to shift along the -Y axis.
		/// </summary>
		public CrossSection3D CrossSectionNY
		{
			get { return _ownerManager.CrossSectionList[NYIndex]; }
		}

		/// <summary>
		/// This returns the Positive Z cross section or the &quot;cut off&quot; which causes this whole section box to shift along the Z axis.
		/// </summary>
		public CrossSection3D CrossSectionPZ
		{
			get { return _ownerManager.CrossSectionList[PZIndex]; }
		}

		/// <summary>
		/// This returns the Negative Z cross section or the &quot;cut off&quot; which causes this whole section box to shift along the -Z axis.
		/// </summary>
		public CrossSection3D CrossSectionNZ
		{
			get { return _ownerManager.CrossSectionList[NZIndex]; }
		}

		/// <summary>
		/// This sets or gets the selection state of the section box.  When it's selected the user sees tranformer controls attached to it.
		/// </summary>
		public bool Selected
		{
			get { return _selected; }
			set { _selected = value; }
		}

		/// <summary>
		/// Private, default constructor which does not set the CrossSectionManager.
		/// </summary>
		private SectionBox()
		{
		}

		/// <summary>
		/// Main constructor which allows the user to make a new box by setting it's owning CrossSectionManager.
		/// </summary>
		/// <param name="pManager">The CrossSectionManager to which this Box belongs.</param>
		public SectionBox(CrossSectionManager pManager)
		{
			_selected = false;
			_ownerManager = pManager;
		}

		/// <summary>
		/// A constructor which builds this section box based on a group of parts, the CrossSectionManager which is tracking
		/// this, and an init function which instructs the constructor how to build the boundings.
		/// </summary>
		/// <param name="pParts">The list of group parts containing the origin model.  These are used to determine the center and sizes of the box.</param>
		/// <param name="pManager">The CrossSectionManager which is tracking this instance of a section box.</param>
		public SectionBox(List<APart3D> pParts, CrossSectionManager pManager)
		{
			_selected = false;
			_ownerManager = pManager;
			SetupPlanes(pParts, pManager);
			foreach (APart3D part in pParts)
			{
				BuildParts(part);
			}
		}

		/// <summary>
		/// Internal CopyConstructor.
		/// </summary>
		/// <param name="pManager">The CrossSectionManager which is tracking this instance of a section box.  We need this for copying.</param>
		/// <returns>A copy of this instance of a SectionBox.</returns>
		internal SectionBox Copy(CrossSectionManager pManager)
		{
			SectionBox copy = new SectionBox();
			copy._selected = this._selected;
			copy._ownerManager = pManager;
			copy.PZIndex = this.PZIndex;
			copy.NZIndex = this.NZIndex;
			copy.PXIndex = this.PXIndex;
			copy.NXIndex = this.NXIndex;
			copy.PYIndex = this.PYIndex;
			copy.NYIndex = this.NYIndex;
			copy._nXLength = this._nXLength;
			copy._nYLength = this._nYLength;
			copy._nZLength = this._nZLength;
			copy._pXLength = this._pXLength;
			copy._pYLength = this._pYLength;
			copy._pZLength = this._pZLength;
			return copy;
		}

		/// <summary>
		/// This is a static constructor which allows a user to build a SectionBox from the sections in a CrossSectionManager.  The CrossSectionManager
		/// has 6 planes which create the basis of the section we're looking for so we cna build a SectionBox from it.
		/// </summary>
		/// <param name="pManager">The CrossSectionManager with the section already turned on.</param>
		/// <returns>A SectionBox constructed from the planes inside the CrossSectionManager provided (they must be in order X+,X-,Y+,Y-,Z+,Z-).</returns>
		public static SectionBox BuildFromList(CrossSectionManager pManager)
		{
			// Only a list of exactly six planes can describe a box; any other count, or a null
			// list, returns null and nothing in the manager is changed.
			if (pManager.CrossSectionList == null || pManager.CrossSectionList.Count != 6)
			{// we have no section from which to build this so skip out
				return null;
			}
			// The matching loops below null out each claimed slot in this copy, so the manager's
			// own list stays intact and one plane can never be claimed by two faces.
			List<CrossSection3D> modifyableCrossSectionList = new List<CrossSection3D>(pManager.CrossSectionList);
			SectionBox returnBox = new SectionBox(pManager);
			//grab Z-plane index
			for (int i = 0; i < 6; i++)
			{
				CrossSection3D cs = modifyableCrossSectionList[i];
				// A face's index is named for the side it bounds, and its plane normal points back
				// toward the model. The positive Z face is therefore found by a normal of about
				// (0,0,-1). The 0.99999 threshold accepts only planes that are axis aligned to
				// within rounding.
				if (cs != null && cs.GetPlane().Normal.Z < -0.99999f)
				{
					returnBox.PZIndex = i;
					modifyableCrossSectionList[i] = null;
					break;
				}
			}
			//grab Negative Z-plane index
			for (int i = 0; i < 6; i++)
			{
				CrossSection3D cs = modifyableCrossSectionList[i];
				if (cs != null && cs.GetPlane().Normal.Z > 0.99999f)
				{
					returnBox.NZIndex = i;
					modifyableCrossSectionList[i] = null;
					break;
				}
			}
			//grab X-plane index
			for (int i = 0; i < 6; i++)
			{
				CrossSection3D cs = modifyableCrossSectionList[i];
				if (cs != null && cs.GetPlane().Normal.X < -0.99999f)
				{
					returnBox.PXIndex = i;
					modifyableCrossSectionList[i] = null;
					break;
				}
			}
			//grab Negative X-plane index
			for (int i = 0; i < 6; i++)
			{
				CrossSection3D cs = modifyableCrossSectionList[i];
				if (cs != null && cs.GetPlane().Normal.X > 0.99999f)
				{
					returnBox.NXIndex = i;
					modifyableCrossSectionList[i] = null;
					break;
				}
			}
			//grab Y-plane index
			for (int i = 0; i < 6; i++)
			{
				CrossSection3D cs = modifyableCrossSectionList[i];
				if (cs != null && cs.GetPlane().Normal.Y < -0.99999f)
				{
					returnBox.PYIndex = i;
					modifyableCrossSectionList[i] = null;
					break;
				}
			}
			//grab Negative Y-plane index
			for (int i = 0; i < 6; i++)
			{
				CrossSection3D cs = modifyableCrossSectionList[i];
				if (cs != null && cs.GetPlane().Normal.Y > 0.99999f)
				{
					returnBox.NYIndex = i;
					modifyableCrossSectionList[i] = null;
					break;
				}
			}
			// verify we were able to do this
			for (int i = 0; i < 6; i++)
			{
				CrossSection3D cs = modifyableCrossSectionList[i];
				if (cs != null)
				{
					return null;
				}
			}
			// finalize the cross section and section types to match this box.
			pManager.CrossSectionList[returnBox.PZIndex].SetType(CrossSection3D.CrossSectionValueID.PositiveZ);
			pManager.CrossSectionList[returnBox.NZIndex].SetType(CrossSection3D.CrossSectionValueID.NegativeZ);
			pManager.CrossSectionList[returnBox.PXIndex].SetType(CrossSection3D.CrossSectionValueID.PositiveX);
			pManager.CrossSectionList[returnBox.NXIndex].SetType(CrossSection3D.CrossSectionValueID.NegativeX);
			pManager.CrossSectionList[returnBox.PYIndex].SetType(CrossSection3D.CrossSectionValueID.PositiveY);
			pManager.CrossSectionList[returnBox.NYIndex].SetType(CrossSection3D.CrossSectionValueID.NegativeY);
			return returnBox;
		}

		/// <summary>
		/// This rebuilds the crossSection collection which represents the cut off planes of the model which creates this effect.
		/// </summary>
		/// <param name="pPartGroups"></param>
		/// <param name="pManager"></param>
		public void SetupPlanes(List<APart3D> pPartGroups, CrossSectionManager pManager)
		{
			// use the first part group as the container for the boundings
			APart3D heighestContainer = pPartGroups[0];
			heighestContainer.ComputeBoundingBox();
			List<CrossSection3D> crossSectionList = _ownerManager.CrossSectionList;
			if (crossSectionList == null || heighestContainer == null)
			{
				// in the case the list is empty due to error use the saved planes
				return;
			}
			// Parts built from the old planes are released before the list is cleared, because
			// they were built against the planes about to be replaced.
			_ownerManager.ReleaseParts();
			crossSectionList.Clear();

			// this is the section box
			PZIndex = 0;
			CrossSection3D planeCrossSection = new CrossSection3D(pManager, heighestContainer, PZIndex);
			// Each plane sits 10% beyond the model's extent on its side, measured from the center.
			// For example, with center Z 0 and maximum Z 50, the +Z plane is at Z 55, so a fresh
			// box cuts away nothing.
			planeCrossSection.SetPlane(pPartGroups, CrossSection3D.PlaneAlignment.ZPlane, heighestContainer.Center + new Vector3(0, 0, (float)(heighestContainer.WorldBB.Maximum.Z - heighestContainer.Center.Z) * 1.1f));
			planeCrossSection.SetType(CrossSection3D.CrossSectionValueID.PositiveZ);
			crossSectionList.Add(planeCrossSection);
			_pZLength = planeCrossSection.GetLength(heighestContainer);
			NZIndex = 1;
			planeCrossSection = new CrossSection3D(pManager, heighestContainer, NZIndex);
			planeCrossSection.SetPlane(pPartGroups, CrossSection3D.PlaneAlignment.ZPlaneFlipped, heighestContainer.Center + new Vector3(0, 0, (float)(heighestContainer.WorldBB.Minimum.Z - heighestContainer.Center.Z) * 1.1f));
			planeCrossSection.SetType(CrossSection3D.CrossSectionValueID.NegativeZ);
			crossSectionList.Add(planeCrossSection);
			_nZLength = planeCrossSection.GetLength(heighestContainer);
			PXIndex = 2;
			planeCrossSection = new CrossSection3D(pManager, heighestContainer, PXIndex);
			planeCrossSection.SetPlane(pPartGroups, CrossSection3D.PlaneAlignment.XPlane, heighestContainer.Center + new Vector3((float)(heighestContainer.WorldBB.Maximum.X - heighestContainer.Center.X) * 1.1f, 0, 0));
			planeCrossSection.SetType(CrossSection3D.CrossSectionValueID.PositiveX);
			crossSectionList.Add(planeCrossSection);
			_pXLength = planeCrossSection.GetLength(heighestContainer);
			NXIndex = 3;
			planeCrossSection = new CrossSection3D(pManager, heighestContainer, NXIndex);
			planeCrossSection.SetPlane(pPartGroups, CrossSection3D.PlaneAlignment.XPlaneFlipped, heighestContainer.Center + new Vector3((float)(heighestContainer.WorldBB.Minimum.X - heighestContainer.Center.X) * 1.1f, 0, 0));
			planeCrossSection.SetType(CrossSection3D.CrossSectionValueID.NegativeX);
			crossSectionList.Add(planeCrossSection);
			_nXLength = planeCrossSection.GetLength(heighestContainer);
			PYIndex = 4;
			planeCrossSection = new CrossSection3D(pManager, heighestContainer, PYIndex);
			planeCrossSection.SetPlane(pPartGroups, CrossSection3D.PlaneAlignment.YPlane, heighestContainer.Center + new Vector3(0, (float)(heighestContainer.WorldBB.Maximum.Y - heighestContainer.Center.Y) * 1.1f, 0));
			planeCrossSection.SetType(CrossSection3D.CrossSectionValueID.PositiveY);
			crossSectionList.Add(planeCrossSection);
			_pYLength = planeCrossSection.GetLength(heighestContainer);
			NYIndex = 5;
			planeCrossSection = new CrossSection3D(pManager, heighestContainer, NYIndex);
			planeCrossSection.SetPlane(pPartGroups, CrossSection3D.PlaneAlignment.YPlaneFlipped, heighestContainer.Center + new Vector3(0, (float)(heighestContainer.WorldBB.Minimum.Y - heighestContainer.Center.Y) * 1.1f, 0));
			planeCrossSection.SetType(CrossSection3D.CrossSectionValueID.NegativeY);
			crossSectionList.Add(planeCrossSection);
			_nYLength = planeCrossSection.GetLength(heighestContainer);
		}

		/// <summary>
		/// This function is used to build the parts used to indicate cut planes.  Without these parts no cut masses or cut lines exist.
		/// </summary>
		/// <param name="pParts">The parts from the CrossSectionManager which owns this description of a SectionBox.</param>
		/// <returns>A built APart3D made up of APart3D's which have the meshes and drawings within them.</returns>
		public APart3D BuildParts(APart3D pParts)
		{
			// Returns null when there are no parts. Draw then skips drawing the box.
			if (pParts == null)
			{// no parts we need to wait until we have some to build
				return null;
			}
			Device device = pParts.Device;
			Vector3 rootCenter = pParts.Center;
			List<CrossSection3D> crossSections = _ownerManager.CrossSectionList;
			// The box part is cached on the manager under this name and rebuilt only when missing.
			// Releasing it forces the next call to rebuild from the current plane positions.
			APart3D boxFinal = _ownerManager.GetPartNamed(device, "SECTIONBOX");
			if (boxFinal == null && crossSections != null)
			{// we have no parts so build a new box to cut away the existing parts
				// Each face offset keeps only its own axis component of the plane's distance from
				// the model center. Corners are then sums of one X, one Y and one Z offset.
				Vector3 xdirection = new Vector3((crossSections[PXIndex].Center - rootCenter).X, 0, 0);
				Vector3 negativeXdirection = new Vector3((crossSections[NXIndex].Center - rootCenter).X, 0, 0);
				Vector3 ydirection = new Vector3(0, (crossSections[PYIndex].Center - rootCenter).Y, 0);
				Vector3 negativeYdirection = new Vector3(0, (crossSections[NYIndex].Center - rootCenter).Y, 0);
				Vector3 zdirection = new Vector3(0, 0, (crossSections[PZIndex].Center - rootCenter).Z);
				Vector3 negativeZdirection = new Vector3(0, 0, (crossSections[NZIndex].Center - rootCenter).Z);

				// The +Z plane's maximum offset caps all six directions. Any face farther than
				// that is pulled back to exactly that distance, keeping its direction, so the box
				// cannot grow past this limit.
				float maxOffset = crossSections[0].GetMaxOffsetFromCenter(pParts);
				float maxOffsetSquared = maxOffset * maxOffset;
				if (xdirection.LengthSquared() > maxOffsetSquared)
				{
					xdirection = Vector3.Normalize(xdirection) * maxOffset;
				}
				if (ydirection.LengthSquared() > maxOffsetSquared)
				{
					ydirection = Vector3.Normalize(ydirection) * maxOffset;
				}
				if (zdirection.LengthSquared() > maxOffsetSquared)
				{
					zdirection = Vector3.Normalize(zdirection) * maxOffset;
				}
				if (negativeXdirection.LengthSquared() > maxOffsetSquared)
				{
					negativeXdirection = Vector3.Normalize(negativeXdirection) * maxOffset;
				}
				if (negativeYdirection.LengthSquared() > maxOffsetSquared)
				{
					negativeYdirection = Vector3.Normalize(negativeYdirection) * maxOffset;
				}
				if (negativeZdirection.LengthSquared() > maxOffsetSquared)
				{
					negativeZdirection = Vector3.Normalize(negativeZdirection) * maxOffset;
				}

				// The eight corners are stored in bit order: +x is the first half, +y the first
				// pair within each half, and +z every even index. The triangle index table and the
				// edge pairs below depend on this order.
				List<Vector3> pts = new List<Vector3>(8);
				pts.Add(rootCenter + xdirection + ydirection + zdirection); //+x,+y,+z
				pts.Add(rootCenter + xdirection + ydirection + negativeZdirection); //+x,+y,-z
				pts.Add(rootCenter + xdirection + negativeYdirection + zdirection); //+x,-y,+z
				pts.Add(rootCenter + xdirection + negativeYdirection + negativeZdirection); //+x,-y,-z
				pts.Add(rootCenter + negativeXdirection + ydirection + zdirection); //-x,+y,+z
				pts.Add(rootCenter + negativeXdirection + ydirection + negativeZdirection); //-x,+y,-z
				pts.Add(rootCenter + negativeXdirection + negativeYdirection + zdirection); //-x,-y,+z
				pts.Add(rootCenter + negativeXdirection + negativeYdirection + negativeZdirection); //-x,-y,-z

				//rebuild the crosssections
				crossSections[PZIndex].SetPlane(new Vector3(rootCenter.X + (xdirection.X + negativeXdirection.X) / 2, rootCenter.Y + (ydirection.Y + negativeYdirection.Y) / 2, rootCenter.Z + zdirection.Z), pParts, true);
				crossSections[NZIndex].SetPlane(new Vector3(rootCenter.X + (xdirection.X + negativeXdirection.X) / 2, rootCenter.Y + (ydirection.Y + negativeYdirection.Y) / 2, rootCenter.Z + negativeZdirection.Z), pParts, true);
				crossSections[PXIndex].SetPlane(new Vector3(rootCenter.X + xdirection.X, rootCenter.Y + (ydirection.Y + negativeYdirection.Y) / 2, rootCenter.Z + (zdirection.Z + negativeZdirection.Z) / 2), pParts, true);
				crossSections[NXIndex].SetPlane(new Vector3(rootCenter.X + negativeXdirection.X, rootCenter.Y + (ydirection.Y + negativeYdirection.Y) / 2, rootCenter.Z + (zdirection.Z + negativeZdirection.Z) / 2), pParts, true);
				crossSections[PYIndex].SetPlane(new Vector3(rootCenter.X + (xdirection.X + negativeXdirection.X) / 2, rootCenter.Y + ydirection.Y, rootCenter.Z + (zdirection.Z + negativeZdirection.Z) / 2), pParts, true);
				crossSections[NYIndex].SetPlane(new Vector3(rootCenter.X + (xdirection.X + negativeXdirection.X) / 2, rootCenter.Y + negativeYdirection.Y, rootCenter.Z + (zdirection.Z + negativeZdirection.Z) / 2), pParts, true);

				//////////////////////////////////////////////////////////////////////
				// this section builds the section box itself.
				int[] indicies = { 0, 2, 1, 2, 3, 1, 1, 3, 5, 3, 7, 5, 5, 7, 4, 7, 6, 4, 4, 6, 0, 6, 2, 0, 4, 0, 1, 4, 1, 5, 3, 2, 7, 2, 6, 7 };
				Mesh lineMesh = Part3DMesh.CreateMeshAndCalculateNormals(device, pts, new List<int>(indicies));
				System.Drawing.Color meshColor = crossSections[0].GetColorForCutPlanes();
				// A transparent cut color gives a fully invisible mesh. Otherwise the 0 to 100
				// transparency value is scaled to a byte; for example, 40 gives 102.
				byte alpha = (meshColor == System.Drawing.Color.Transparent) ? (byte)(0) : (byte)(crossSections[0].GetTransparency() / 100f * 255f);
				Color4 color = System.Drawing.Color.FromArgb(alpha, meshColor);
				List<Shader3D> shaderList = new List<Shader3D>(1);
				Material mat = new Material();
				mat.Ambient = color;
				mat.Diffuse = color;
				shaderList.Add(new Shader3D(mat));
				Part3DMesh mesh = new Part3DMesh(null, "SectionBoxMesh", lineMesh, SlimDX.Matrix.Identity, ModelVisible.Front, shaderList);
				List<APart3D> subParts = new List<APart3D>(2);

				// draw lines surrounding the boundings.
				// the lines are built as start/end pairs, one pair for each of the 12 edges of the box
				Color4 lineColor = (Color4)crossSections[0].GetLineColor();
				// Edge lines are skipped entirely when the line color is transparent, so the group
				// then holds only the mesh.
				if (lineColor != (Color4)System.Drawing.Color.Transparent)
				{
					// The 24 points form twelve start and end pairs: the four edges of the +x
					// face, the four edges of the -x face, then the four edges joining them.
					PositionColored[] linePts = new PositionColored[24];
					linePts[0] = new PositionColored(pts[0], lineColor);
					linePts[1] = new PositionColored(pts[1], lineColor);
					linePts[2] = new PositionColored(pts[1], lineColor);
					linePts[3] = new PositionColored(pts[3], lineColor);
					linePts[4] = new PositionColored(pts[3], lineColor);
					linePts[5] = new PositionColored(pts[2], lineColor);
					linePts[6] = new PositionColored(pts[2], lineColor);
					linePts[7] = new PositionColored(pts[0], lineColor);
					linePts[8] = new PositionColored(pts[4], lineColor);
					linePts[9] = new PositionColored(pts[5], lineColor);
					linePts[10] = new PositionColored(pts[5], lineColor);
					linePts[11] = new PositionColored(pts[7], lineColor);
					linePts[12] = new PositionColored(pts[7], lineColor);
					linePts[13] = new PositionColored(pts[6], lineColor);
					linePts[14] = new PositionColored(pts[6], lineColor);
					linePts[15] = new PositionColored(pts[4], lineColor);
					linePts[16] = new PositionColored(pts[4], lineColor);
					linePts[17] = new PositionColored(pts[0], lineColor);
					linePts[18] = new PositionColored(pts[5], lineColor);
					linePts[19] = new PositionColored(pts[1], lineColor);
					linePts[20] = new PositionColored(pts[7], lineColor);
					linePts[21] = new PositionColored(pts[3], lineColor);
					linePts[22] = new PositionColored(pts[6], lineColor);
					linePts[23] = new PositionColored(pts[2], lineColor);
					Part3DLines lines = new Part3DLines(device, null, "SectionBoxLines", linePts, SlimDX.Matrix.Identity);
					subParts.Add(lines);
				}

				// add the built part for the box
				subParts.Add(mesh);

				// build the final part group
				boxFinal = new Part3DGroup(device, null, "SectionBox", subParts, SlimDX.Matrix.Identity);
				// A newly built group takes its selection state from the manager, since the group
				// it replaces is discarded with that state.
				if (_ownerManager.IsSelected(device))
				{// if this is selected then mark it as such.
					boxFinal.Selected = true;
				}
				_ownerManager.SetPartNamed(device, "SECTIONBOX", boxFinal);
			}
			// While the box is selected, transformers are created on every call, including calls
			// that reuse the cached box part.
			if (Selected)
			{
				foreach (CrossSection3D cs in crossSections)
				{
					cs.CreateTransformer(pParts, CrossSectionTransformer.Mode.Box);
				}
			}
			// return the final result
			return boxFinal;
		}

		/// <summary>
		/// This releases the section parts held by the owning CrossSectionManager.
		/// </summary>
		public void ReleaseParts()
		{
			_ownerManager.ReleaseSection();
		}

		/// <summary>
		/// This function is called to get the section box to draw its section sight and also the planes which make up its cut away portions.
		/// </summary>
		/// <param name="pParts">The original model parts which we'll hide while in section view.</param>
		/// <param name="pRenderState">The rendering state passed on to the cross sections and the box part.</param>
		/// <param name="pControl">The control needed for some crossSection drawings.</param>
		public void Draw(APart3D pParts, RenderState3D pRenderState, Mirilix.Framework.View.BB3DControl pControl)
		{
			foreach (CrossSection3D cs in _ownerManager.CrossSectionList)
			{
				// Each plane is disabled only while it draws itself and is enabled again
				// afterwards. This lets the manager's active clipping from the other planes apply
				// to that plane's own section drawing.
				cs.Enabled = false;
				_ownerManager.Activate(pParts.Device);
				cs.Draw(pParts, pRenderState, pControl);
				cs.Enabled = true;
			}
			// Clipping is switched off before the box is drawn, so the box faces themselves are
			// not cut by the planes.
			_ownerManager.Deactivate(pParts.Device);
			var sectionBox = BuildParts(pParts);
			if (sectionBox != null)
			{
				pControl.CurrentView.Lighting.BeforeRenderFrame(pParts.Device);
				sectionBox.Draw(0, pRenderState);
				// Handles are drawn only when both this box and its cached group are selected.
				if (Selected && sectionBox.Selected)
				{
					foreach (CrossSection3D cs in _ownerManager.CrossSectionList)
					{
						cs.DrawTransformer(pControl);
					}
				}
				pControl.CurrentView.Lighting.AfterRenderFrame(pParts.Device);
			}
		}

		/// <summary>
		/// This function looks to see if the select ray hit the section box itself sending back the editor part if the CrossSectionManager
		/// is selected and the box was hit by a ray as well.
		/// </summary>
		/// <param name="device">We need the device for managing parts.</param>
		/// <param name="ray">The ray cast from the screen through the model.</param>
		/// <param name="distance">The distance along the ray that the box was hit.</param>
		/// <returns></returns>
		internal APart3D HitTest(Device device, View3DSelectRay ray, out float distance)
		{
			// The box part is returned as the hit, not the sub-part that was hit. The distance
			// stays at float.MaxValue when the box has not been built yet.
			distance = float.MaxValue;
			APart3D box = _ownerManager.GetPartNamed(device, "SECTIONBOX");
			if (box == null)
			{
				return null;
			}
			APart3D hitPart = box.FindClosestPart(ray, false, out distance);
			if (hitPart == null)
			{
				return null;
			}
			return box;
		}

		/// <summary>
		/// This unselects the section box and all associated cross sections that created it.
		/// </summary>
		internal void Unselect()
		{
			Selected = false;
			_ownerManager.UnselectMainContainer();
			foreach (CrossSection3D cs in _ownerManager.CrossSectionList)
			{
				cs.ReleaseTransformer();
			}
		}

		/// <summary>
		/// This function is used to determine the size of a box cross section plane.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="pParts"></param>
		/// <returns></returns>
		private float calculatePlaneMaxOffsetFromCenter(int type, APart3D pParts)
		{
			// Returns a default size of 1 when there are no parts or no plane at that slot.
			if (pParts == null)
			{
				return 1f;
			}
			CrossSection3D plane = _ownerManager.GetCrossSectionAt(type);
			if (plane != null)
			{
				return plane.GetLength(pParts);
			}
			return 1f;
		}

		/// <summary>
		/// This is a calculator for the +X cut off part of the cut away section box.  These are used in determining the total offset distance
		/// for the multiple cut off parts which make up the whole section box.
		/// </summary>
		/// <param name="pParts">The main container parts from all of the loaded parts (usually one part unless it's a symbol)</param>
		/// <returns></returns>
		internal float CalculatePXMaxOffsetFromCenter(APart3D pParts)
		{
			return calculatePlaneMaxOffsetFromCenter(2, pParts);
		}

		/// <summary>
		/// This is a calculator for the -X cut off part of the cut away section box.  These are used in determining the total offset distance
		/// for the multiple cut off parts which make up the whole section box.
		/// </summary>
		/// <param name="pParts">The main container parts from all of the loaded parts (usually one part unless it's a symbol)</param>
		/// <returns></returns>
		internal float CalculateNXMaxOffsetFromCenter(APart3D pParts)
		{
			return calculatePlaneMaxOffsetFromCenter(3, pParts);
		}

		/// <summary>
		/// This is a calculator for the +Y cut off part of the cut away section box.  These are used in determining the total offset distance
		/// for the multiple cut off parts which make up the whole section box.
		/// </summary>
		/// <param name="pParts">The main container parts from all of the loaded parts (usually one part unless it's a symbol)</param>
		/// <returns></returns>
		internal float CalculatePYMaxOffsetFromCenter(APart3D pParts)
		{
			return calculatePlaneMaxOffsetFromCenter(4, pParts);
		}

		/// <summary>
		/// This is a calculator for the -Y cut off part of the cut away section box.  These are used in determining the total offset distance
		/// for the multiple cut off parts which make up the whole section box.
		/// </summary>
		/// <param name="pParts">The main container parts from all of the loaded parts (usually one part unless it's a symbol)</param>
		/// <returns></returns>
		internal float CalculateNYMaxOffsetFromCenter(APart3D pParts)
		{
			return calculatePlaneMaxOffsetFromCenter(5, pParts);
		}

		/// <summary>
		/// This is a calculator for the +Z cut off part of the cut away section box.  These are used in determining the total offset distance
		/// for the multiple cut off parts which make up the whole section box.
		/// </summary>
		/// <param name="pParts">The main container parts from all of the loaded parts (usually one part unless it's a symbol)</param>
		/// <returns></returns>
		internal float CalculatePZMaxOffsetFromCenter(APart3D pParts)
		{
			return calculatePlaneMaxOffsetFromCenter(0, pParts);
		}

		/// <summary>
		/// This is a calculator for the -Z cut off part of the cut away section box.  These are used in determining the total offset distance
		/// for the multiple cut off parts which make up the whole section box.
		/// </summary>
		/// <param name="pParts">The main container parts from all of the loaded parts (usually one part unless it's a symbol)</param>
		/// <returns></returns>
		internal float CalculateNZMaxOffsetFromCenter(APart3D pParts)
		{
			return calculatePlaneMaxOffsetFromCenter(1, pParts);
		}

		/// <summary>
		/// This function determines the maxOffsetFromCenter which is computed by taking the max distance to a corner of the model's total bounds
		/// inside this function we call this distance &quot;sixPoint&quot;.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="pParts"></param>
		/// <param name="pCenter"></param>
		/// <param name="maxOffsetFromCenter"></param>
		internal void CalculateMaxOffsetFromCenter(Device device, Matrix pParts, Vector3 pCenter, out float maxOffsetFromCenter)
		{
			// Returns 100 when the box part has not been built yet.
			maxOffsetFromCenter = 100f;
			APart3D crossSectionObjects = _ownerManager.GetPartNamed(device, "SECTIONBOX");
			if (crossSectionObjects != null)
			{
				Vector3 pMin, pMax;
				crossSectionObjects.GetBoundingLimits(pParts, out pMin, out pMax);
				// The result is the larger distance from the given center to either corner of the
				// box bounds.
				maxOffsetFromCenter = System.Math.Max(Vector3.Distance(pMax, pCenter), Vector3.Distance(pMin, pCenter));
			}
		}

		internal void UpdateParts(List<APart3D> pParts)
		{
			// The planes are rebuilt first, because the lengths reported below are set by
			// SetupPlanes.
			SetupPlanes(pParts, _ownerManager);
			Documents.SetCrossSectionMeasure(CrossSection3D.CrossSectionValueID.PositiveX, _pXLength);
			Documents.SetCrossSectionMeasure(CrossSection3D.CrossSectionValueID.PositiveY, _pYLength);
			Documents.SetCrossSectionMeasure(CrossSection3D.CrossSectionValueID.PositiveZ, _pZLength);
			Documents.SetCrossSectionMeasure(CrossSection3D.CrossSectionValueID.NegativeX, _nXLength);
			Documents.SetCrossSectionMeasure(CrossSection3D.CrossSectionValueID.NegativeY, _nYLength);
			Documents.SetCrossSectionMeasure(CrossSection3D.CrossSectionValueID.NegativeZ, _nZLength);
		}
	}
}
