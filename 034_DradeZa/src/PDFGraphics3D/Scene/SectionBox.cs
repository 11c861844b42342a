/*
 * Keeps six axis-aligned clipping planes that together bound a box, storing for each direction an
 * index into the shared CrossSectionManager.SectionPlaneList rather than the plane itself.
 * SetupPlanes creates the six planes around a scene bounding box, and BuildFromList adopts an
 * existing six-plane list by sorting the planes by normal. BuildParts then builds, once, a
 * translucent mesh and optional edge lines for the box and caches them in the manager under
 * "SECTIONBOX". Draw, FindClosestPart and GetClippingDistance all read that cached node, so they
 * do nothing useful until BuildParts has run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.Sections;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Scene
{
	public class SectionBox
	{
		/// <summary>
		/// Owns the plane list and the cached box scene node; every index property and
		/// CrossSection* getter reads through it, so it must be set before any of them are used.
		/// </summary>
		private CrossSectionManager m_oManager = null;

		/// <summary>
		/// The six defaults stay 0 until SetupPlanes records each plane's GetOffsetPercent right
		/// after placing it; Clone copies them and BuildFromList leaves them at 0.
		/// </summary>
		private double m_fOffsetPZDefault = 0.0f;
		private double m_fOffsetNZDefault = 0.0f;

		private double m_fOffsetPXDefault = 0.0f;
		private double m_fOffsetNXDefault = 0.0f;

		private double m_fOffsetPYDefault = 0.0f;
		private double m_fOffsetNYDefault = 0.0f;

		private bool m_bSelected = false;
		/// <summary>
		/// plane with normal (-1,  0,  0)
		/// </summary>
		public int PXIndex { get; private set; }
		/// <summary>
		/// plane with normal ( 1,  0,  0)
		/// </summary>
		public int NXIndex { get; private set; }

		/// <summary>
		/// plane with normal ( 0, -1,  0)
		/// </summary>
		public int PYIndex { get; private set; }
		/// <summary>
		/// plane with normal ( 0,  1,  0)
		/// </summary>
		public int NYIndex { get; private set; }

		/// <summary>
		/// plane with normal ( 0,  0, -1)
		/// </summary>
		public int PZIndex { get; private set; }
		/// <summary>
		/// plane with normal ( 0,  0, +1)
		/// </summary>
		public int NZIndex { get; private set; }

		/// <summary>
		/// plane with normal (-1,  0,  0)
		/// </summary>
		public SectionPlane CrossSectionPX
		{
			get
			{
				return m_oManager.SectionPlaneList[PXIndex];
			}
		}
		/// <summary>
		/// plane with normal ( 1,  0,  0)
		/// </summary>
		public SectionPlane CrossSectionNX
		{
			get
			{
				return m_oManager.SectionPlaneList[NXIndex];
			}
		}

		/// <summary>
		/// plane with normal ( 0, -1,  0)
		/// </summary>
		public SectionPlane CrossSectionPY
		{
			get
			{
				return m_oManager.SectionPlaneList[PYIndex];
			}
		}
		/// <summary>
		/// plane with normal ( 0,  1,  0)
		/// </summary>
		public SectionPlane CrossSectionNY
		{
			get
			{
				return m_oManager.SectionPlaneList[NYIndex];
			}
		}

		/// <summary>
		/// plane with normal ( 0,  0, -1)
		/// </summary>
		public SectionPlane CrossSectionPZ
		{
			get
			{
				return m_oManager.SectionPlaneList[PZIndex];
			}
		}
		/// <summary>
		/// plane with normal ( 0,  0, +1)
		/// </summary>
		public SectionPlane CrossSectionNZ
		{
			get
			{
				return m_oManager.SectionPlaneList[NZIndex];
			}
		}

		public double OffsetPZDefault
		{
			get
			{
				return m_fOffsetPZDefault;
			}
		}
		public double OffsetNZDefault
		{
			get
			{
				return m_fOffsetNZDefault;
			}
		}

		public double OffsetPXDefault
		{
			get
			{
				return m_fOffsetPXDefault;
			}
		}
		public double OffsetNXDefault
		{
			get
			{
				return m_fOffsetNXDefault;
			}
		}

		public double OffsetPYDefault
		{
			get
			{
				return m_fOffsetPYDefault;
			}
		}
		public double OffsetNYDefault
		{
			get
			{
				return m_fOffsetNYDefault;
			}
		}

        public bool Selected
        {
            set
            {
				m_bSelected = value;
            }
            get
            {
				return m_bSelected;
            }
		}

        /// <summary>
        /// Parameterless constructor used only by Clone, which fills every field through the object
        /// initializer.
        /// </summary>
        private SectionBox()
		{
	
		}

		public SectionBox(CrossSectionManager pManager)
		{
			m_bSelected = false;
			m_oManager = pManager;
		}
		public SectionBox(BBBoundingBox pSceneBB, CrossSectionManager pManager)
		{
			m_bSelected = false; 
			m_oManager = pManager;
			SetupPlanes(pSceneBB, pManager);
		}
		/// <summary>
		/// Copies the selection flag, all six indices and all six default offsets, but binds the
		/// copy to pManager. The indices therefore assume pManager's list has the same order as the
		/// source manager's.
		/// </summary>
		internal SectionBox Clone(CrossSectionManager pManager)
		{
				return new SectionBox()
				{
					m_bSelected = m_bSelected,
					m_oManager = pManager,
					PZIndex = PZIndex,
					NZIndex = NZIndex,
					PXIndex = PXIndex,
					NXIndex = NXIndex,
					PYIndex = PYIndex,
					NYIndex = NYIndex,
					m_fOffsetNXDefault = m_fOffsetNXDefault,
					m_fOffsetNYDefault = m_fOffsetNYDefault,
					m_fOffsetNZDefault = m_fOffsetNZDefault,
					m_fOffsetPXDefault = m_fOffsetPXDefault,
					m_fOffsetPYDefault = m_fOffsetPYDefault,
					m_fOffsetPZDefault = m_fOffsetPZDefault
				};
		}
		/// <summary>
		/// Returns null unless the manager holds exactly six planes. Planes are claimed in the
		/// order PZ, NZ, PX, NX, PY, NY, and each direction takes the first unclaimed plane whose
		/// normal component passes the threshold. Any plane left unclaimed makes the method return
		/// null, so a non-null result has six distinct indices.
		/// </summary>
		public static SectionBox BuildFromList(CrossSectionManager pManager)
		{
			if(pManager.SectionPlaneList == null || pManager.SectionPlaneList.Count != 6)
			{
				return null;
			}
			// A working copy, so that claimed slots can be set to null without touching the
			// manager's list. Nulling a slot stops a later loop from claiming the same plane
			// twice.
			var remaining_planes = new List<SectionPlane>(pManager.SectionPlaneList);

			SectionBox sb = new SectionBox(pManager);

			for (int i = 0; i < 6; ++i)
			{
				var pln = remaining_planes[i];
				// A near-unit threshold rather than exact equality, so normals with small
				// floating-point error still count as axis-aligned.
				if(pln != null && pln.Plane.Normal.Z < -0.999989986419677734375)
				{
					sb.PZIndex = i;
					remaining_planes[i] = null;
					break;
				}
			}
			for (int i = 0; i < 6; ++i)
			{
				var pln = remaining_planes[i];
				if (pln != null && pln.Plane.Normal.Z > 0.999989986419677734375)
				{
					sb.NZIndex = i;
					remaining_planes[i] = null;
					break;
				}
			}

			for (int i = 0; i < 6; ++i)
			{
				var pln = remaining_planes[i];
				if (pln != null && pln.Plane.Normal.X < -0.999989986419677734375)
				{
					sb.PXIndex = i;
					remaining_planes[i] = null;
					break;
				}
			}
			for (int i = 0; i < 6; ++i)
			{
				var pln = remaining_planes[i];
				if (pln != null && pln.Plane.Normal.X > 0.999989986419677734375)
				{
					sb.NXIndex = i;
					remaining_planes[i] = null;
					break;
				}
			}

			for (int i = 0; i < 6; ++i)
			{
				var pln = remaining_planes[i];
				if (pln != null && pln.Plane.Normal.Y < -0.999989986419677734375)
				{
					sb.PYIndex = i;
					remaining_planes[i] = null;
					break;
				}
			}
			for (int i = 0; i < 6; ++i)
			{
				var pln = remaining_planes[i];
				if (pln != null && pln.Plane.Normal.Y > 0.999989986419677734375)
				{
					sb.NYIndex = i;
					remaining_planes[i] = null;
					break;
				}
			}

			// All six loops ran, and each claimed at most one plane. A slot still set here is a
			// plane that no direction accepted, such as a tilted one.
			for (int i = 0; i < 6; ++i)
			{
				var pln = remaining_planes[i];
				if (pln != null)
				{
					System.Diagnostics.Debug.Assert(false);// should not get here
					return null;
				}
			}

			// Re-tags each plane in the manager's own list with the ID of the direction it was
			// sorted into, overwriting whatever ID it carried before.
			pManager.SectionPlaneList[sb.PZIndex].SetValueID(SectionPlane.CrossSectionValueID.PositiveZ);
			pManager.SectionPlaneList[sb.NZIndex].SetValueID(SectionPlane.CrossSectionValueID.NegativeZ);

			pManager.SectionPlaneList[sb.PXIndex].SetValueID(SectionPlane.CrossSectionValueID.PositiveX);
			pManager.SectionPlaneList[sb.NXIndex].SetValueID(SectionPlane.CrossSectionValueID.NegativeX);

			pManager.SectionPlaneList[sb.PYIndex].SetValueID(SectionPlane.CrossSectionValueID.PositiveY);
			pManager.SectionPlaneList[sb.NYIndex].SetValueID(SectionPlane.CrossSectionValueID.NegativeY);
			return sb;
		}

		/// <summary>
		/// Rebuilds the list in place, so other holders of the same list object see the new planes.
		/// Planes are built from pManager, but the list is taken from m_oManager; both are the same
		/// object when called from the constructor or ResetOffsets.
		/// </summary>
		public void SetupPlanes(BBBoundingBox pSceneBB, CrossSectionManager pManager)
		{
			List<SectionPlane> listPlanes = m_oManager.SectionPlaneList;
			if (listPlanes == null)
			{
				// With no list there is nothing to rebuild. The indices and defaults keep their
				// previous values.
				return;
			}
			// Releases the graphics before Clear, while the old planes are still in the list.
			m_oManager.ReleaseGraphics();
			listPlanes.Clear();

            // Places each plane 10% beyond the box face on its side. Example: Z from 0 to 10 gives
            // center 5 and offsetP.Z = 5 × 1.1 = 5.5, so PZ sits at Z 10.5. Likewise offsetN.Z =
            // -5.5 puts NZ at Z -0.5.
            BBVector3 offsetP = (pSceneBB.Maximum - pSceneBB.Center) * 1.1f;
            BBVector3 offsetN = (pSceneBB.Minimum - pSceneBB.Center) * 1.1f;

            // The indices here are fixed at 0..5 in the order PZ, NZ, PX, NX, PY, NY. The
            // Get*OffsetPercent methods read the list by these literal positions.
            PZIndex = 0;
            var cs = new SectionPlane(pManager, pSceneBB.Center, PZIndex);
            cs.SetAlignmentPlane(SectionPlane.PlaneAlignment.ZPlane, pSceneBB.Center + new BBVector3(0, 0, offsetP.Z));
			cs.SetValueID(SectionPlane.CrossSectionValueID.PositiveZ);
			listPlanes.Add(cs);
			// Recorded right after placement, so each default is that plane's offset percent at
			// the 1.1 margin.
			m_fOffsetPZDefault = cs.GetOffsetPercent(pSceneBB);

            NZIndex = 1;
            cs = new SectionPlane(pManager, pSceneBB.Center, NZIndex);
            cs.SetAlignmentPlane(SectionPlane.PlaneAlignment.ZPlaneFlipped, pSceneBB.Center + new BBVector3(0, 0, offsetN.Z));
			cs.SetValueID(SectionPlane.CrossSectionValueID.NegativeZ);
			listPlanes.Add(cs);
			m_fOffsetNZDefault = cs.GetOffsetPercent(pSceneBB);

            PXIndex = 2;
            cs = new SectionPlane(pManager, pSceneBB.Center, PXIndex);
            cs.SetAlignmentPlane(SectionPlane.PlaneAlignment.XPlane, pSceneBB.Center + new BBVector3(offsetP.X, 0, 0));
			cs.SetValueID(SectionPlane.CrossSectionValueID.PositiveX);
			listPlanes.Add(cs);
			m_fOffsetPXDefault = cs.GetOffsetPercent(pSceneBB);

            NXIndex = 3;
            cs = new SectionPlane(pManager, pSceneBB.Center, NXIndex);
            cs.SetAlignmentPlane(SectionPlane.PlaneAlignment.XPlaneFlipped, pSceneBB.Center + new BBVector3(offsetN.X, 0, 0));
			cs.SetValueID(SectionPlane.CrossSectionValueID.NegativeX);
			listPlanes.Add(cs);
			m_fOffsetNXDefault = cs.GetOffsetPercent(pSceneBB);

            PYIndex = 4;
            cs = new SectionPlane(pManager, pSceneBB.Center, PYIndex);
            cs.SetAlignmentPlane(SectionPlane.PlaneAlignment.YPlane, pSceneBB.Center + new BBVector3(0, offsetP.Y, 0));
			cs.SetValueID(SectionPlane.CrossSectionValueID.PositiveY);
			listPlanes.Add(cs);
			m_fOffsetPYDefault = cs.GetOffsetPercent(pSceneBB);

            NYIndex = 5;
            cs = new SectionPlane(pManager, pSceneBB.Center, NYIndex);
            cs.SetAlignmentPlane(SectionPlane.PlaneAlignment.YPlaneFlipped, pSceneBB.Center + new BBVector3(0, offsetN.Y, 0));
			cs.SetValueID(SectionPlane.CrossSectionValueID.NegativeY);
			listPlanes.Add(cs);
			m_fOffsetNYDefault = cs.GetOffsetPercent(pSceneBB);
		}
		/// <summary>
		/// Returns the cached "SECTIONBOX" node if one exists; otherwise builds it from the current
		/// plane centers relative to the parts' world bounds. The cache is never rebuilt here, so
		/// later plane moves need ReleaseParts before they show. A null pParts returns null before
		/// the cache is checked.
		/// </summary>
		public SceneNode BuildParts(A3DRenderer pSelectedRenderer, SceneNode pParts)
        {
			if(pParts == null)
			{
				return null;
			}
			var listPlanes = m_oManager.SectionPlaneList;
			var root = m_oManager.GetPart("SECTIONBOX");
			if (root == null && listPlanes != null) // build the box if it hasn't been build yet.
			{
				var partBB = pParts.WorldBB;
				BBVector3 center = partBB.Center;

				// Each offset keeps only its own axis, so a plane center's drift along the other
				// axes does not skew the box.
				BBVector3 offsetPX = new BBVector3((listPlanes[PXIndex].Center - center).X, 0.0f, 0.0f);
				BBVector3 offsetNX = new BBVector3((listPlanes[NXIndex].Center - center).X, 0.0f, 0.0f);

				BBVector3 offsetPY = new BBVector3(0.0f, (listPlanes[PYIndex].Center - center).Y, 0.0f);
				BBVector3 offsetNY = new BBVector3(0.0f, (listPlanes[NYIndex].Center - center).Y, 0.0f);

				BBVector3 offsetPZ = new BBVector3(0.0f, 0.0f, (listPlanes[PZIndex].Center - center).Z);
				BBVector3 offsetNZ = new BBVector3(0.0f, 0.0f, (listPlanes[NZIndex].Center - center).Z);

				// Clamps every half-extent to the length GetMaxOffset gives for the parts' world
				// bounds. The squared comparison avoids six square roots, and Normalize keeps the
				// sign, so a too-far plane is pulled in along its own axis.
				double pteMax = SectionPlane.GetMaxOffset(pParts.WorldBB);
				double pteMaxSquared = pteMax * pteMax;

				if (offsetPX.LengthSquared() > pteMaxSquared)
				{
					offsetPX = BBVector3.Normalize(offsetPX) * pteMax;
				}
				if (offsetPY.LengthSquared() > pteMaxSquared)
				{
					offsetPY = BBVector3.Normalize(offsetPY) * pteMax;
				}
				if (offsetPZ.LengthSquared() > pteMaxSquared)
				{
					offsetPZ = BBVector3.Normalize(offsetPZ) * pteMax;
				}
				if (offsetNX.LengthSquared() > pteMaxSquared)
				{
					offsetNX = BBVector3.Normalize(offsetNX) * pteMax;
				}
				if (offsetNY.LengthSquared() > pteMaxSquared)
				{
					offsetNY = BBVector3.Normalize(offsetNY) * pteMax;
				}
				if (offsetNZ.LengthSquared() > pteMaxSquared)
				{
					offsetNZ = BBVector3.Normalize(offsetNZ) * pteMax;
				}
				// Vertex index bits: 4 selects NX over PX, 2 selects NY over PY, 1 selects NZ over
				// PZ. For example, vertex 5 is center + NX + PY + NZ.
				List<BBVector3> vertices = new List<BBVector3>(8);
				vertices.Add(center + offsetPX + offsetPY + offsetPZ);
				vertices.Add(center + offsetPX + offsetPY + offsetNZ);
				vertices.Add(center + offsetPX + offsetNY + offsetPZ);
				vertices.Add(center + offsetPX + offsetNY + offsetNZ);
				vertices.Add(center + offsetNX + offsetPY + offsetPZ);
				vertices.Add(center + offsetNX + offsetPY + offsetNZ);
				vertices.Add(center + offsetNX + offsetNY + offsetPZ);
				vertices.Add(center + offsetNX + offsetNY + offsetNZ);

				// Moves every plane onto the center of its face of the clamped box, so the planes
				// and the drawn mesh agree. The X/Y/Z midpoints (P + N) / 2 center each face on
				// the other two axes.
				listPlanes[PZIndex].SetCenter(new BBVector3(center.X + (offsetPX.X + offsetNX.X) / 2.0f, center.Y + (offsetPY.Y + offsetNY.Y) / 2.0f, center.Z + (offsetPZ.Z)), pParts.WorldBB, true);
				listPlanes[NZIndex].SetCenter(new BBVector3(center.X + (offsetPX.X + offsetNX.X) / 2.0f, center.Y + (offsetPY.Y + offsetNY.Y) / 2.0f, center.Z + (offsetNZ.Z)), pParts.WorldBB, true);

				listPlanes[PXIndex].SetCenter(new BBVector3(center.X + (offsetPX.X), center.Y + (offsetPY.Y + offsetNY.Y) / 2.0f, center.Z + (offsetPZ.Z + offsetNZ.Z) / 2.0f), pParts.WorldBB, true);
				listPlanes[NXIndex].SetCenter(new BBVector3(center.X + (offsetNX.X), center.Y + (offsetPY.Y + offsetNY.Y) / 2.0f, center.Z + (offsetPZ.Z + offsetNZ.Z) / 2.0f), pParts.WorldBB, true);

				listPlanes[PYIndex].SetCenter(new BBVector3(center.X + (offsetPX.X + offsetNX.X) / 2.0f, center.Y + (offsetPY.Y), center.Z + (offsetPZ.Z + offsetNZ.Z) / 2.0f), pParts.WorldBB, true);
				listPlanes[NYIndex].SetCenter(new BBVector3(center.X + (offsetPX.X + offsetNX.X) / 2.0f, center.Y + (offsetNY.Y), center.Z + (offsetPZ.Z + offsetNZ.Z) / 2.0f), pParts.WorldBB, true);


				// Two triangles per face, in the order PX, NZ, NX, PZ, PY, NY faces, following the
				// bit layout of the vertices.
				int[] pindex = new int[]
				{
					0, 2, 1,
					2, 3, 1,

					1, 3, 5,
					3, 7, 5,

					5, 7, 4,
					7, 6, 4,

					4, 6, 0,
					6, 2, 0,

					4, 0, 1,
					4, 1, 5,

					3, 2, 7,
					2, 6, 7,
				};



				// The first renderer popped builds the mesh and lines, and the rest are attached
				// to the root further down. pParts must have at least one renderer, because
				// Stack.Pop throws on an empty stack.
				var pass2Parts = new Stack<A3DRenderer>(pParts.Renderers);
				var r = pass2Parts.Pop();
				var nd = Part3DMesh.CreateMeshAndCalculateNormals(r.Factory, vertices, new List<int>(pindex));
				// The box takes plane 0's color and opacity for every face. Example: 50% opacity
				// gives 0.5 × 255 = 127.5, which the byte cast truncates to 127. A transparent
				// plane color forces alpha 0.
				var crossSectionColorForPlanes = listPlanes[0].GetPlaneColor();
				var crossSectionColorByte = crossSectionColorForPlanes == BBColor.Transparent ? (byte)0 : (byte)(listPlanes[0].GetOpacityPercent() / 100.0f * 255.0f);
				var crossSectionColorForBox = BBColor4.FromArgb(crossSectionColorByte, crossSectionColorForPlanes.ToArgb());
				var shaders = new List<Shader3D>(1);
				var material = new Material3D { Ambient = crossSectionColorForBox, Diffuse = crossSectionColorForBox }; 
				shaders.Add(new Shader3D(material, null));

				// Front-only visibility, so only one side of each triangle is drawn, as set by the
				// winding above.
				var part = new Part3DMesh(pSelectedRenderer.Scene, "SectionBoxMesh", nd, ModelVisible.Front, shaders);
				var partNode = new SceneNode(pSelectedRenderer.Scene, "SectionBoxMesh", BBMatrix44.Identity);
				partNode.SetPart(part);
				var chidlren = new List<SceneNode>(2);
				chidlren.Add(partNode);

				// Edge lines are added only when the intersection color is not transparent.
				var crossSectionColorForIntersection = listPlanes[0].GetIntersectionColor();

                if(crossSectionColorForIntersection != BBColor.Transparent)
                {
                    // additionally add the cross lines.
                    PositionColored[] pLines = new PositionColored[24];
					// Twelve segments as vertex pairs: the PX face loop (0,1,3,2), then the NX
					// face loop (4,5,7,6), then the four edges joining them (4-0, 5-1, 7-3, 6-2).
					pLines[0] = new PositionColored(vertices[0], crossSectionColorForIntersection);
					pLines[1] = new PositionColored(vertices[1], crossSectionColorForIntersection);

					pLines[2] = new PositionColored(vertices[1], crossSectionColorForIntersection);
					pLines[3] = new PositionColored(vertices[3], crossSectionColorForIntersection);

					pLines[4] = new PositionColored(vertices[3], crossSectionColorForIntersection);
					pLines[5] = new PositionColored(vertices[2], crossSectionColorForIntersection);

					pLines[6] = new PositionColored(vertices[2], crossSectionColorForIntersection);
					pLines[7] = new PositionColored(vertices[0], crossSectionColorForIntersection);

					pLines[8] = new PositionColored(vertices[4], crossSectionColorForIntersection);
					pLines[9] = new PositionColored(vertices[5], crossSectionColorForIntersection);

					pLines[10] = new PositionColored(vertices[5], crossSectionColorForIntersection);
					pLines[11] = new PositionColored(vertices[7], crossSectionColorForIntersection);

					pLines[12] = new PositionColored(vertices[7], crossSectionColorForIntersection);
					pLines[13] = new PositionColored(vertices[6], crossSectionColorForIntersection);

					pLines[14] = new PositionColored(vertices[6], crossSectionColorForIntersection);
					pLines[15] = new PositionColored(vertices[4], crossSectionColorForIntersection);

					pLines[16] = new PositionColored(vertices[4], crossSectionColorForIntersection);
					pLines[17] = new PositionColored(vertices[0], crossSectionColorForIntersection);

					pLines[18] = new PositionColored(vertices[5], crossSectionColorForIntersection);
					pLines[19] = new PositionColored(vertices[1], crossSectionColorForIntersection);

					pLines[20] = new PositionColored(vertices[7], crossSectionColorForIntersection);
					pLines[21] = new PositionColored(vertices[3], crossSectionColorForIntersection);

					pLines[22] = new PositionColored(vertices[6], crossSectionColorForIntersection);
					pLines[23] = new PositionColored(vertices[2], crossSectionColorForIntersection);
						
					Part3DLines lines = new Part3DLines(r, "SectionBoxLines", pLines);
                    var linesNode = new SceneNode(pSelectedRenderer.Scene, "SectionBoxLines", BBMatrix44.Identity);
                    linesNode.SetPart(lines);
                    chidlren.Add(linesNode);
                }


				root = new SceneNode(r.Scene, "SectionBox", BBMatrix44.Identity);
                root.AddChildren(chidlren);
                // A fresh node takes the selection state the manager recorded for the previous
                // box.
                if (m_oManager.GetSectionBoxWasSelected())
                {
                    root.Selected = true;
                }
                // Initializes the root on every remaining renderer, so the same node can be drawn
                // by each device.
                while (pass2Parts.Count > 0)
				{
					root.InitRenderer(pass2Parts.Pop());
				}
				// Caching under "SECTIONBOX" is what makes later BuildParts calls return early and
				// what Draw, FindClosestPart and GetClippingDistance look up.
				m_oManager.AddPart("SECTIONBOX", root);
            }
			return root;
        }
		/// <summary>
		/// Drops the box parts through the manager, so the next BuildParts call rebuilds them from
		/// the current planes.
		/// </summary>
		public void ReleaseParts()
        {
			m_oManager.ReleaseBoxParts();
		}
		/// <summary>
		/// First draws each plane's intersection with that plane disabled, so the other planes
		/// still clip it but it does not clip itself. The plane is re-enabled after each pass. Then
		/// it draws the cached box with clipping off and, while selected, calls drawCSTransformer
		/// for every plane.
		/// </summary>
		public void Draw(RenderState3D pRenderState, Action<SectionPlane, RenderState3D> drawCSTransformer)
		{
			foreach(var plane in m_oManager.SectionPlaneList)
			{
				plane.Enabled = false;
				m_oManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
				plane.DrawIntersectionOnly(pRenderState);
				plane.Enabled = true;
			}
			var box = m_oManager.GetPart("SECTIONBOX");
            if(box != null)
            {
                // Clip planes are turned off before the box mesh is drawn, so the box's own faces
                // are not clipped away by the planes that sit on them.
                pRenderState.CurrentRenderer.DisableClipPlane();
				// Only sets the node's flag to true; a deselected box is cleared through Deselect
				// instead.
				if(Selected)
				{
					box.Selected = true;
				}
				box.DrawParts(0, pRenderState, false);
                if(Selected)
                {
					foreach (var plane in m_oManager.SectionPlaneList)
					{
						drawCSTransformer?.Invoke(plane, pRenderState);
					}
                }
            }
		}
		/// <summary>
		/// With no cached box the distance stays double.MaxValue and the result is null. Otherwise
		/// the node's own search supplies both the part and the distance.
		/// </summary>
		internal APart3D FindClosestPart(View3DSelectRay pViewSelectRay, out double pDistance)
		{
			pDistance = double.MaxValue;
			var box = m_oManager.GetPart("SECTIONBOX");
			if (box == null)
			{
				return null;
			}
			return box.FindClosestPart(pViewSelectRay, false, out pDistance, null);
		}
		/// <summary>
		/// Clears both the local flag and the mesh selection the manager tracks on each device.
		/// </summary>
		internal void Deselect()
        {
            Selected = false;
			m_oManager.DeselectSectionBoxMeshAcrossDevices();
		}
		/// <summary>
		/// Falls back to 1.0 when the manager has no plane at pIndex.
		/// </summary>
		private float GetCSOffsetPercent(int pIndex, BBBoundingBox pSceneBB)
		{
			var cs = m_oManager.GetSectionPlane(pIndex);
			if (cs != null)
			{
				return (float)cs.GetOffsetPercent(pSceneBB);
			}
			return 1.0f;
		}
		public float GetPXOffsetPercent(BBBoundingBox pSceneBB)
		{
			return GetCSOffsetPercent(2, pSceneBB);
		}
		public float GetNXOffsetPercent(BBBoundingBox pSceneBB)
		{
			return GetCSOffsetPercent(3, pSceneBB);
		}
		public float GetPYOffsetPercent(BBBoundingBox pSceneBB)
		{
			return GetCSOffsetPercent(4, pSceneBB);
		}
		public float GetNYOffsetPercent(BBBoundingBox pSceneBB)
        {
			return GetCSOffsetPercent(5, pSceneBB);
		}
		public float GetPZOffsetPercent(BBBoundingBox pSceneBB)
		{
			return GetCSOffsetPercent(0, pSceneBB);
		}
		public float GetNZOffsetPercent(BBBoundingBox pSceneBB)
        {
			return GetCSOffsetPercent(1, pSceneBB);
		}
		/// <summary>
		/// Defaults to 100 when no box node is cached. Otherwise it takes the box's bounds as seen
		/// through pActiveView and returns the larger of the distances from pCenter to the two
		/// corners.
		/// </summary>
		internal void GetClippingDistance(BBMatrix44 pActiveView, BBVector3 pCenter, out double pDistance)
		{
			pDistance = 100.0;
            SceneNode box = m_oManager.GetPart("SECTIONBOX");
            if (box != null)
            {
                BBVector3 bbBottomLeft, bbTopRight;
                box.WorldBB.GetBoundingLimits(pActiveView, out bbBottomLeft, out bbTopRight);
                // distance to both corners, take greater
                pDistance = Math.Max(BBVector3.Distance(bbTopRight, pCenter),
                                     BBVector3.Distance(bbBottomLeft, pCenter));
            }
		}
		/// <summary>
		/// Rebuilds all six planes at the 1.1 margin, which also refreshes the default offsets,
		/// then invalidates the manager so the new planes get redrawn.
		/// </summary>
		public void ResetOffsets(BBBoundingBox pSceneBB)
        {
			SetupPlanes(pSceneBB, m_oManager);
            m_oManager.Invalidate();
		}
	}
}
