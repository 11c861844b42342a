/*
 * Models a section box made of six axis-aligned planes held in a CrossSectionManager's plane list.
 * It either creates the six planes around a scene bounding box or recognises six existing planes
 * by their normals, and it remembers which list slot holds each face. The manager owns the planes
 * and the cached "SECTIONBOX" scene node, and this class reads and moves the planes only through
 * that list. BuildParts turns the current plane positions into a clamped eight-corner mesh plus
 * optional edge lines, caches the node with the manager and re-centres the planes on the resulting
 * faces. Draw, FindClosestPart and GetClippingDistance all use that cached node and do less when
 * it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Util._3D;
using DradeZa.PDFGraphics3D.Rendering;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    /// Holds no planes of its own: the six *Index properties are slot numbers into the manager's
    /// SectionPlaneList, so replacing or reordering that list changes which plane each face
    /// property returns.
    /// </summary>
    public class SectionBox
    {
        /// <summary>
        /// The manager whose SectionPlaneList, part cache and renderer clipping state every method
        /// goes through; Clone can point a copy at a different manager.
        /// </summary>
        private CrossSectionManager m_oManager;
        /// <summary>
        /// The six default offsets are written by SetupPlanes or copied by Clone; a box made by
        /// BuildFromList or by the manager-only constructor leaves them at 0.
        /// </summary>
        private Double m_fOffsetPZDefault;
        private Double m_fOffsetNZDefault;
        private Double m_fOffsetPXDefault;
        private Double m_fOffsetNXDefault;
        private Double m_fOffsetPYDefault;
        private Double m_fOffsetNYDefault;
        /// <summary>
        /// Selection flag checked by Draw; Deselect clears it together with the mesh selection held
        /// by the manager.
        /// </summary>
        private Boolean m_bSelected;

        /// <summary>
        /// Slot numbers of each face in the manager's list; SetupPlanes assigns 0 to 5 in a fixed
        /// order, while BuildFromList assigns whatever slot matched each normal.
        /// </summary>
        public Int32 PXIndex { get; private set; }
        public Int32 NXIndex { get; private set; }
        public Int32 PYIndex { get; private set; }
        public Int32 NYIndex { get; private set; }
        public Int32 PZIndex { get; private set; }
        public Int32 NZIndex { get; private set; }

        /// <summary>
        /// Each face property indexes the manager's list directly, so the List indexer throws if
        /// the slot is outside a list that has been cleared or shortened.
        /// </summary>
        public SectionPlane CrossSectionPX { get { return m_oManager.SectionPlaneList[PXIndex]; } }
        public SectionPlane CrossSectionNX { get { return m_oManager.SectionPlaneList[NXIndex]; } }
        public SectionPlane CrossSectionPY { get { return m_oManager.SectionPlaneList[PYIndex]; } }
        public SectionPlane CrossSectionNY { get { return m_oManager.SectionPlaneList[NYIndex]; } }
        public SectionPlane CrossSectionPZ { get { return m_oManager.SectionPlaneList[PZIndex]; } }
        public SectionPlane CrossSectionNZ { get { return m_oManager.SectionPlaneList[NZIndex]; } }

        /// <summary>
        /// Offset of the positive Z plane as reported by GetOffsetPercent right after SetupPlanes
        /// placed it, the value ResetOffsets returns the plane to.
        /// </summary>
        public Double OffsetPZDefault
        {
            get { return m_fOffsetPZDefault; }
        }

        public Double OffsetNZDefault
        {
            get { return m_fOffsetNZDefault; }
        }

        public Double OffsetPXDefault
        {
            get { return m_fOffsetPXDefault; }
        }

        public Double OffsetNXDefault
        {
            get { return m_fOffsetNXDefault; }
        }

        public Double OffsetPYDefault
        {
            get { return m_fOffsetPYDefault; }
        }

        public Double OffsetNYDefault
        {
            get { return m_fOffsetNYDefault; }
        }

        /// <summary>
        /// Read by Draw to mark the mesh selected and to draw the transform arrows; setting it does
        /// not touch the cached scene node.
        /// </summary>
        public Boolean Selected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; }
        }

        /// <summary>
        /// Only Clone uses this constructor, filling every field through the object initializer.
        /// </summary>
        private SectionBox()
        {
        }

        /// <summary>
        /// Leaves the six indices at 0 and the defaults at 0; BuildFromList relies on this and
        /// assigns the indices afterwards.
        /// </summary>
        public SectionBox(CrossSectionManager pManager)
        {
            m_bSelected = false;
            m_oManager = pManager;
        }

        public SectionBox(BBBoundingBox pSceneBB, CrossSectionManager pManager)
        {
            m_bSelected = false;
            m_oManager = pManager;
            // Builds the six planes at once, replacing whatever the manager's list held before.
            SetupPlanes(pSceneBB, pManager);
        }

        /// <summary>
        /// Copies slot numbers and default offsets but no planes; the clone reads planes from
        /// pManager's list, so that list must hold the faces in the same slots.
        /// </summary>
        internal SectionBox Clone(CrossSectionManager pManager)
        {
            var pClone = new SectionBox()
            {
                m_bSelected = this.m_bSelected,
                m_oManager = pManager,
                PZIndex = this.PZIndex,
                NZIndex = this.NZIndex,
                PXIndex = this.PXIndex,
                NXIndex = this.NXIndex,
                PYIndex = this.PYIndex,
                NYIndex = this.NYIndex,
                m_fOffsetNXDefault = this.m_fOffsetNXDefault,
                m_fOffsetNYDefault = this.m_fOffsetNYDefault,
                m_fOffsetNZDefault = this.m_fOffsetNZDefault,
                m_fOffsetPXDefault = this.m_fOffsetPXDefault,
                m_fOffsetPYDefault = this.m_fOffsetPYDefault,
                m_fOffsetPZDefault = this.m_fOffsetPZDefault,
            };

            return pClone;
        }

        /// <summary>
        /// Builds a SectionBox out of an existing CrossSectionManager.  Returns null if one can't be built.
        /// </summary>
        public static SectionBox BuildFromList(CrossSectionManager pManager)
        {
            // Anything other than exactly six planes cannot form a box, so a list of 5 or 7 planes
            // yields null.
            if (pManager.SectionPlaneList == null || pManager.SectionPlaneList.Count != 6)
            {
                return null;
            }
            // A copy is searched so that matched slots can be nulled out without touching the
            // manager's list.
            List<SectionPlane> pPlanes = new List<SectionPlane>(pManager.SectionPlaneList);
            SectionBox pBox = new SectionBox(pManager);

            // search for the PZ plane
            for (int i = 0; i < 6; i++)
            {
                // Each search takes the first unmatched plane whose normal lies within 0.00001 of
                // the wanted axis direction and then nulls it so no later search can claim the
                // same slot.
                SectionPlane pCS = pPlanes[i];
                if (pCS != null)
                {
                    // The plane stored as PZ is the one whose normal points toward -Z, matching
                    // the flipped/unflipped pairing used in SetupPlanes.
                    if (pCS.Plane.Normal.Z < -0.99999F)
                    {
                        pBox.PZIndex = i;
                        pPlanes[i] = null;
                        break;
                    }
                }
            }

            // search for the NZ plane
            for (int i = 0; i < 6; i++)
            {
                SectionPlane pCS = pPlanes[i];
                if (pCS != null)
                {
                    // NZ is the plane whose normal points toward +Z.
                    if (pCS.Plane.Normal.Z > 0.99999F)
                    {
                        pBox.NZIndex = i;
                        pPlanes[i] = null;
                        break;
                    }
                }
            }

            // search for the PX plane
            for (int i = 0; i < 6; i++)
            {
                SectionPlane pCS = pPlanes[i];
                if (pCS != null)
                {
                    // Same test on X: the normal pointing toward -X is taken as PX.
                    if (pCS.Plane.Normal.X < -0.99999F)
                    {
                        pBox.PXIndex = i;
                        pPlanes[i] = null;
                        break;
                    }
                }
            }

            // search for the NX plane
            for (int i = 0; i < 6; i++)
            {
                SectionPlane pCS = pPlanes[i];
                if (pCS != null)
                {
                    if (pCS.Plane.Normal.X > 0.99999F)
                    {
                        pBox.NXIndex = i;
                        pPlanes[i] = null;
                        break;
                    }
                }
            }

            // search for the PY plane
            for (int i = 0; i < 6; i++)
            {
                SectionPlane pCS = pPlanes[i];
                if (pCS != null)
                {
                    // And on Y: the normal pointing toward -Y is taken as PY.
                    if (pCS.Plane.Normal.Y < -0.99999F)
                    {
                        pBox.PYIndex = i;
                        pPlanes[i] = null;
                        break;
                    }
                }
            }

            // search for the NY plane
            for (int i = 0; i < 6; i++)
            {
                SectionPlane pCS = pPlanes[i];
                if (pCS != null)
                {
                    if (pCS.Plane.Normal.Y > 0.99999F)
                    {
                        pBox.NYIndex = i;
                        pPlanes[i] = null;
                        break;
                    }
                }
            }

            // if we didn't find all 6 planes then no box can be built
            for (int i = 0; i < 6; i++)
            {
                // A slot still holding a plane was never matched, for example two planes both
                // facing +X or one tilted plane whose largest normal component is 0.9, so the list
                // is rejected.
                if (pPlanes[i] != null)
                {
                    return null;
                }
            }

            // Only after all six matched are the planes in the manager's own list tagged with
            // their face IDs; a rejected list is left untagged.
            pManager.SectionPlaneList[pBox.PZIndex].SetValueID(SectionPlane.CrossSectionValueID.PositiveZ);
            pManager.SectionPlaneList[pBox.NZIndex].SetValueID(SectionPlane.CrossSectionValueID.NegativeZ);
            pManager.SectionPlaneList[pBox.PXIndex].SetValueID(SectionPlane.CrossSectionValueID.PositiveX);
            pManager.SectionPlaneList[pBox.NXIndex].SetValueID(SectionPlane.CrossSectionValueID.NegativeX);
            pManager.SectionPlaneList[pBox.PYIndex].SetValueID(SectionPlane.CrossSectionValueID.PositiveY);
            pManager.SectionPlaneList[pBox.NYIndex].SetValueID(SectionPlane.CrossSectionValueID.NegativeY);

            return pBox;
        }

        /// <summary>
        /// Sets up the bounding box as a rectangular solid based off the supplied BBBoundingBox
        /// </summary>
        public void SetupPlanes(BBBoundingBox pSceneBB, CrossSectionManager pManager)
        {
            // The list is taken from the stored manager while the new planes are created with
            // pManager, so callers pass the same manager, as ResetOffsets does.
            List<SectionPlane> pPlanes = m_oManager.SectionPlaneList;
            if (pPlanes == null)
            {
                return;
            }

            // Graphics tied to the old planes are released before the list is cleared and the old
            // plane objects are dropped.
            m_oManager.ReleaseGraphics();

            pPlanes.Clear();
            // The slot order is fixed as PZ=0, NZ=1, PX=2, NX=3, PY=4, NY=5. The Get*OffsetPercent
            // methods read these slots by number, so the order must stay as it is.
            PZIndex = 0;
            // Each plane starts at the box centre and is then aligned and moved 10% beyond the box
            // along its axis; with centre Z 0 and maximum Z 10 the PZ plane sits at Z 11.
            SectionPlane pPlane = new SectionPlane(pManager, pSceneBB.Center, PZIndex);
            // default to planes with length of the BB...
            pPlane.SetAlignmentPlane(SectionPlane.PlaneAlignment.ZPlane, pSceneBB.Center + new BBVector3(0, 0, (pSceneBB.Maximum.Z - pSceneBB.Center.Z) * 1.1F));
            pPlane.SetValueID(SectionPlane.CrossSectionValueID.PositiveZ);
            pPlanes.Add(pPlane);
            // The default is measured immediately after placement, so it records the 10%-beyond
            // position that ResetOffsets restores.
            m_fOffsetPZDefault = pPlane.GetOffsetPercent(pSceneBB);

            NZIndex = 1;
            pPlane = new SectionPlane(pManager, pSceneBB.Center, NZIndex);
            // The minimum side uses the same 1.1 factor on a negative distance; with centre Z 0
            // and minimum Z -4 the plane lands at Z -4.4.
            pPlane.SetAlignmentPlane(SectionPlane.PlaneAlignment.ZPlaneFlipped, pSceneBB.Center + new BBVector3(0, 0, (pSceneBB.Minimum.Z - pSceneBB.Center.Z) * 1.1F));
            pPlane.SetValueID(SectionPlane.CrossSectionValueID.NegativeZ);
            pPlanes.Add(pPlane);
            m_fOffsetNZDefault = pPlane.GetOffsetPercent(pSceneBB);

            PXIndex = 2;
            pPlane = new SectionPlane(pManager, pSceneBB.Center, PXIndex);
            pPlane.SetAlignmentPlane(SectionPlane.PlaneAlignment.XPlane, pSceneBB.Center + new BBVector3((pSceneBB.Maximum.X - pSceneBB.Center.X) * 1.1F, 0, 0));
            pPlane.SetValueID(SectionPlane.CrossSectionValueID.PositiveX);
            pPlanes.Add(pPlane);
            m_fOffsetPXDefault = pPlane.GetOffsetPercent(pSceneBB);

            NXIndex = 3;
            pPlane = new SectionPlane(pManager, pSceneBB.Center, NXIndex);
            pPlane.SetAlignmentPlane(SectionPlane.PlaneAlignment.XPlaneFlipped, pSceneBB.Center + new BBVector3((pSceneBB.Minimum.X - pSceneBB.Center.X) * 1.1F, 0, 0));
            pPlane.SetValueID(SectionPlane.CrossSectionValueID.NegativeX);
            pPlanes.Add(pPlane);
            m_fOffsetNXDefault = pPlane.GetOffsetPercent(pSceneBB);

            PYIndex = 4;
            pPlane = new SectionPlane(pManager, pSceneBB.Center, PYIndex);
            pPlane.SetAlignmentPlane(SectionPlane.PlaneAlignment.YPlane, pSceneBB.Center + new BBVector3(0, (pSceneBB.Maximum.Y - pSceneBB.Center.Y) * 1.1F, 0));
            pPlane.SetValueID(SectionPlane.CrossSectionValueID.PositiveY);
            pPlanes.Add(pPlane);
            m_fOffsetPYDefault = pPlane.GetOffsetPercent(pSceneBB);

            NYIndex = 5;
            pPlane = new SectionPlane(pManager, pSceneBB.Center, NYIndex);
            pPlane.SetAlignmentPlane(SectionPlane.PlaneAlignment.YPlaneFlipped, pSceneBB.Center + new BBVector3(0, (pSceneBB.Minimum.Y - pSceneBB.Center.Y) * 1.1F, 0));
            pPlane.SetValueID(SectionPlane.CrossSectionValueID.NegativeY);
            pPlanes.Add(pPlane);
            m_fOffsetNYDefault = pPlane.GetOffsetPercent(pSceneBB);
        }

        /// <summary>
        /// Builds up a mesh for use in rendering.  The rendering methods rely on a scene node being available
        /// and that scene node has a part which is the actual meshes.  BuildParts returns the scene node
        /// stored as the "SECTIONBOX" part.
        /// </summary>
        public SceneNode BuildParts(A3DRenderer pSelectedRenderer, SceneNode pParts)
        {
            // Without a parent node there is no world bounding box to place the box in, so nothing
            // is built or cached.
            if (pParts == null)
            {
                return null;
            }
            List<SectionPlane> pPlanes = m_oManager.SectionPlaneList;
            // The box mesh is built once and cached with the manager; while a "SECTIONBOX" part
            // exists it is returned unchanged, even if the planes have moved since.
            SceneNode pSceneBoxNode = m_oManager.GetPart("SECTIONBOX");
            if (pSceneBoxNode == null && pPlanes != null)
            {
                BBVector3 pCenter = pParts.WorldBB.Center;
                // The slots are looked up through the *Index properties, so X, Y and Z planes are
                // found wherever they are stored. Only each plane's own axis is kept.
                BBVector3 pX1Offset = new BBVector3((pPlanes[PXIndex].Center - pCenter).X, 0, 0);
                // Each offset is the plane centre's distance from the parts' world centre along
                // that plane's own axis only, so every offset vector has a single nonzero
                // component.
                BBVector3 pX2Offset = new BBVector3((pPlanes[NXIndex].Center - pCenter).X, 0, 0);
                BBVector3 pY1Offset = new BBVector3(0, (pPlanes[PYIndex].Center - pCenter).Y, 0);
                BBVector3 pY2Offset = new BBVector3(0, (pPlanes[NYIndex].Center - pCenter).Y, 0);
                BBVector3 pZ1Offset = new BBVector3(0, 0, (pPlanes[PZIndex].Center - pCenter).Z);
                BBVector3 pZ2Offset = new BBVector3(0, 0, (pPlanes[NZIndex].Center - pCenter).Z);

                // Offsets longer than the allowed maximum are shortened to exactly that length;
                // squared lengths are compared so no square root is needed for the test.
                Double fMaxOffset = SectionPlane.GetMaxOffset(pParts.WorldBB);
                Double fMaxOffsetSquared = fMaxOffset * fMaxOffset;
                if (pX1Offset.LengthSquared() > fMaxOffsetSquared)
                {
                    // Normalising a single-axis vector keeps its sign, so an X offset of -20 with
                    // a maximum of 15 becomes -15 rather than +15.
                    pX1Offset = BBVector3.Normalize(pX1Offset) * fMaxOffset;
                }
                if (pY1Offset.LengthSquared() > fMaxOffsetSquared)
                {
                    pY1Offset = BBVector3.Normalize(pY1Offset) * fMaxOffset;
                }
                if (pZ1Offset.LengthSquared() > fMaxOffsetSquared)
                {
                    pZ1Offset = BBVector3.Normalize(pZ1Offset) * fMaxOffset;
                }
                if (pX2Offset.LengthSquared() > fMaxOffsetSquared)
                {
                    pX2Offset = BBVector3.Normalize(pX2Offset) * fMaxOffset;
                }
                if (pY2Offset.LengthSquared() > fMaxOffsetSquared)
                {
                    pY2Offset = BBVector3.Normalize(pY2Offset) * fMaxOffset;
                }
                if (pZ2Offset.LengthSquared() > fMaxOffsetSquared)
                {
                    pZ2Offset = BBVector3.Normalize(pZ2Offset) * fMaxOffset;
                }

                // Corner i takes X2 when bit 4 of i is set, Y2 when bit 2 is set and Z2 when bit 1
                // is set; corner 0 is X1 Y1 Z1 and corner 7 is X2 Y2 Z2.
                List<BBVector3> pVertices = new List<BBVector3>(8);
                pVertices.Add(pCenter + pX1Offset + pY1Offset + pZ1Offset);
                pVertices.Add(pCenter + pX1Offset + pY1Offset + pZ2Offset);
                pVertices.Add(pCenter + pX1Offset + pY2Offset + pZ1Offset);
                pVertices.Add(pCenter + pX1Offset + pY2Offset + pZ2Offset);
                pVertices.Add(pCenter + pX2Offset + pY1Offset + pZ1Offset);
                pVertices.Add(pCenter + pX2Offset + pY1Offset + pZ2Offset);
                pVertices.Add(pCenter + pX2Offset + pY2Offset + pZ1Offset);
                pVertices.Add(pCenter + pX2Offset + pY2Offset + pZ2Offset);
                // After clamping, each plane is re-centred on the middle of its face of the box so
                // the planes follow the drawn mesh; for a box from X -5 to 15 the Z planes get X
                // 5.
                pPlanes[PZIndex].SetCenter(new BBVector3(pCenter.X + (pX1Offset.X + pX2Offset.X) / 2.0F, pCenter.Y + (pY1Offset.Y + 
                    pY2Offset.Y) / 2.0F, pCenter.Z + pZ1Offset.Z), pParts.WorldBB, true);
                pPlanes[NZIndex].SetCenter(new BBVector3(pCenter.X + (pX1Offset.X + pX2Offset.X) / 2.0F, pCenter.Y + (pY1Offset.Y + 
                    pY2Offset.Y) / 2.0F, pCenter.Z + pZ2Offset.Z), pParts.WorldBB, true);
                pPlanes[PXIndex].SetCenter(new BBVector3(pCenter.X + pX1Offset.X, pCenter.Y + (pY1Offset.Y + pY2Offset.Y) / 2.0F, 
                    pCenter.Z + (pZ1Offset.Z + pZ2Offset.Z) / 2.0F), pParts.WorldBB, true);
                pPlanes[NXIndex].SetCenter(new BBVector3(pCenter.X + pX2Offset.X, pCenter.Y + (pY1Offset.Y + pY2Offset.Y) / 2.0F, 
                    pCenter.Z + (pZ1Offset.Z + pZ2Offset.Z) / 2.0F), pParts.WorldBB, true);
                pPlanes[PYIndex].SetCenter(new BBVector3(pCenter.X + (pX1Offset.X + pX2Offset.X) / 2.0F, pCenter.Y + pY1Offset.Y, 
                    pCenter.Z + (pZ1Offset.Z + pZ2Offset.Z) / 2.0F), pParts.WorldBB, true);
                pPlanes[NYIndex].SetCenter(new BBVector3(pCenter.X + (pX1Offset.X + pX2Offset.X) / 2.0F, pCenter.Y + pY2Offset.Y, 
                    pCenter.Z + (pZ1Offset.Z + pZ2Offset.Z) / 2.0F), pParts.WorldBB, true);

                // Twelve triangles, two per face, in the order X1 face (corners 0 to 3), Z2 face
                // (odd corners), X2 face (4 to 7), Z1 face (even corners), Y1 face (0, 1, 4, 5)
                // and Y2 face (2, 3, 6, 7).
                int[] pTriListIndices = {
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
                                            2, 6, 7
                                        };

                // The Stack constructor pushes the renderers in enumeration order, so Pop returns
                // the last one; it needs at least one renderer, because Pop on an empty stack
                // throws.
                Stack<A3DRenderer> pRenderers = new Stack<A3DRenderer>(pParts.Renderers);
                A3DRenderer pRenderer = pRenderers.Pop();
                // The popped renderer's factory builds the mesh, and the renderers still on the
                // stack are initialised on the finished node further down.
                A3DMesh pMesh = Part3DMesh.CreateMeshAndCalculateNormals(pRenderer.Factory, pVertices, new List<Int32>(pTriListIndices));
                // The first plane in the list supplies the colour and opacity for the whole box.
                BBColor pPlaneColor = pPlanes[0].GetPlaneColor();
                // Alpha is 0 for a transparent plane colour and otherwise opacity percent scaled
                // to 255, so 50% gives 127.5, which the byte cast truncates to 127.
                BBColor4 pAmbientColor = BBColor4.FromArgb(pPlaneColor == BBColor.Transparent 
                    ? (Byte)0 : (Byte)((pPlanes[0].GetOpacityPercent() / 100.0F) * 255), 
                    pPlaneColor.ToArgb());

                List<Shader3D> pShaderList = new List<Shader3D>(1);
                Material3D pMat = new Material3D()
                {
                    Ambient = pAmbientColor,
                    Diffuse = pAmbientColor,
                };
                pShaderList.Add(new Shader3D(pMat, null));

                // Only front faces are made visible, so the triangle winding above decides which
                // side of each face is drawn.
                Part3DMesh pPart = new Part3DMesh(pSelectedRenderer.Scene, "SectionBoxMesh", pMesh, ModelVisible.Front, pShaderList);
                SceneNode pSectionBoxNodeAndOutline = new SceneNode(pSelectedRenderer.Scene, "SectionBoxMesh", BBMatrix44.Identity);
                pSectionBoxNodeAndOutline.SetPart(pPart);

                // put into a list since scene nodes can be children but, just one level
                List<SceneNode> pSectionBoxNodes = new List<SceneNode>(2);
                // Both the mesh node and the optional outline node become direct children of one
                // parent, keeping the hierarchy one level deep.
                pSectionBoxNodes.Add(pSectionBoxNodeAndOutline);

                // add an extra set of lines to indicate the section box!
                BBColor pIntersectionColor = pPlanes[0].GetIntersectionColor();
                // The outline is skipped when the intersection colour is transparent, leaving the
                // box node with only the mesh child.
                if (pIntersectionColor != BBColor.Transparent)
                {
                    // Twelve edges as pairs of endpoints, 24 entries in all.
                    PositionColored[] pLines = new PositionColored[2 * 12];
                    // First group traces the X1 face as the loop 0-1-3-2-0.
                    pLines[0] = new PositionColored(pVertices[0], pIntersectionColor);
                    pLines[1] = new PositionColored(pVertices[1], pIntersectionColor);
                    pLines[2] = new PositionColored(pVertices[1], pIntersectionColor);
                    pLines[3] = new PositionColored(pVertices[3], pIntersectionColor);
                    pLines[4] = new PositionColored(pVertices[3], pIntersectionColor);
                    pLines[5] = new PositionColored(pVertices[2], pIntersectionColor);
                    pLines[6] = new PositionColored(pVertices[2], pIntersectionColor);
                    pLines[7] = new PositionColored(pVertices[0], pIntersectionColor);

                    // Second group traces the X2 face as the loop 4-5-7-6-4.
                    pLines[8] = new PositionColored(pVertices[4], pIntersectionColor);
                    pLines[9] = new PositionColored(pVertices[5], pIntersectionColor);
                    pLines[10] = new PositionColored(pVertices[5], pIntersectionColor);
                    pLines[11] = new PositionColored(pVertices[7], pIntersectionColor);
                    pLines[12] = new PositionColored(pVertices[7], pIntersectionColor);
                    pLines[13] = new PositionColored(pVertices[6], pIntersectionColor);
                    pLines[14] = new PositionColored(pVertices[6], pIntersectionColor);
                    pLines[15] = new PositionColored(pVertices[4], pIntersectionColor);

                    // Last group joins the two faces with the edges 4-0, 5-1, 7-3 and 6-2,
                    // completing the twelve edges of the box.
                    pLines[16] = new PositionColored(pVertices[4], pIntersectionColor);
                    pLines[17] = new PositionColored(pVertices[0], pIntersectionColor);
                    pLines[18] = new PositionColored(pVertices[5], pIntersectionColor);
                    pLines[19] = new PositionColored(pVertices[1], pIntersectionColor);
                    pLines[20] = new PositionColored(pVertices[7], pIntersectionColor);
                    pLines[21] = new PositionColored(pVertices[3], pIntersectionColor);
                    pLines[22] = new PositionColored(pVertices[6], pIntersectionColor);
                    pLines[23] = new PositionColored(pVertices[2], pIntersectionColor);

                    Part3DLines pPart2 = new Part3DLines(pRenderer, "SectionBoxLines", pLines);
                    SceneNode pSectionBoxOutlineNode = new SceneNode(pSelectedRenderer.Scene, "SectionBoxLines", BBMatrix44.Identity);
                    pSectionBoxOutlineNode.SetPart(pPart2);

                    pSectionBoxNodes.Add(pSectionBoxOutlineNode);
                }

                pSceneBoxNode = new SceneNode(pRenderer.Scene, "SectionBox", BBMatrix44.Identity);
                pSceneBoxNode.AddChildren(pSectionBoxNodes);
                
                // A rebuilt node takes over the selection state the manager remembers, so
                // selection survives the node being released and built again.
                if (m_oManager.GetSectionBoxWasSelected())
                {
                    pSceneBoxNode.Selected = true;
                }

                // Renderers left after the first Pop are initialised here, so every renderer of
                // the parent node gets the new box node.
                while (pRenderers.Count > 0)
                {
                    pSceneBoxNode.InitRenderer(pRenderers.Pop());
                }

                // Caching the node is what makes later calls return it directly and lets Draw,
                // FindClosestPart and GetClippingDistance find it.
                m_oManager.AddPart("SECTIONBOX", pSceneBoxNode);
            }
            return pSceneBoxNode;
        }

        /// <summary>
        /// Releases all the parts associated with the mesh drawn.
        /// </summary>
        public void ReleaseParts()
        {
            m_oManager.ReleaseBoxParts();
        }

        /// <summary>
        /// Draws the parts that make up the SectionBox based off the supplied render state.
        /// </summary>
        public void Draw(RenderState3D pRenderState, Action<SectionPlane, RenderState3D> drawCSTransformer)
        {
            // must disable the clipping plane!
            foreach (SectionPlane pSectionPlane in m_oManager.SectionPlaneList)
            {
                // Each plane is switched off and the clipping state pushed before its intersection
                // is drawn, so the plane's own clipping does not cut away its intersection
                // outline.
                pSectionPlane.Enabled = false;
                m_oManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
                pSectionPlane.DrawIntersectionOnly(pRenderState);
                // Re-enabling right away means only one plane is off at a time; the clipping state
                // is not pushed again after the last plane is turned back on.
                pSectionPlane.Enabled = true;

            }

            // we just want to draw the section  box
            SceneNode pSectionMesh = m_oManager.GetPart("SECTIONBOX");
            if (pSectionMesh != null)
            {
                // The box itself is drawn with clipping off so the planes do not clip away the
                // mesh that shows them.
                pRenderState.CurrentRenderer.DisableClipPlane();
                // Only sets selection here; clearing it on the node is left to Deselect through
                // the manager.
                if (Selected)
                {
                    pSectionMesh.Selected = true;
                }

                pSectionMesh.DrawParts(0, pRenderState, false);
                if (Selected)
                {
                    // Re-enable transform arrows
                    foreach (SectionPlane plane in m_oManager.SectionPlaneList)
                    {
                        // The callback may be null, in which case no transform arrows are drawn
                        // for any plane.
                        drawCSTransformer?.Invoke(plane, pRenderState);
                    }
                }
            }
        }

        internal APart3D FindClosestPart(View3DSelectRay pViewSelectRay, out Double pDistance)
        {
            // The distance stays at Double.MaxValue when no box node is cached, so a caller
            // comparing distances will prefer any other hit.
            pDistance = Double.MaxValue;
            SceneNode pSectionMesh = m_oManager.GetPart("SECTIONBOX");
            if (pSectionMesh == null)
            {
                return null;
            }
            return pSectionMesh.FindClosestPart(pViewSelectRay, false, out pDistance, null);
        }

        /// <summary>
        /// Clears both the local flag read by Draw and the mesh selection the manager keeps for
        /// each device.
        /// </summary>
        internal void Deselect()
        {
            Selected = false;
            m_oManager.DeselectSectionBoxMeshAcrossDevices();
        }    

        /// <summary>
        /// Returns the offset percent of the requested plane, or 1 if the plane doesn't exist.
        /// </summary>
        private float GetCSOffsetPercent(int pIndex, BBBoundingBox pSceneBB)
        {
            // Looks the plane up by the slot number passed in, not by the *Index properties.
            SectionPlane pCS = m_oManager.GetSectionPlane(pIndex);
            if (pCS != null)
            {
                return (float)pCS.GetOffsetPercent(pSceneBB);
            }
            // A missing plane reports 1.0, the same as a full offset.
            return 1.0F;
        }

        public float GetPXOffsetPercent(BBBoundingBox pSceneBB)
        {
            // Slot 2 is the PX slot in the fixed order SetupPlanes uses.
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
        /// The distance is the larger of the centre's distances to the box node's minimum and
        /// maximum limits under the active view; without a cached node it stays at the 100 default.
        /// </summary>
        internal void GetClippingDistance(BBMatrix44 pActiveView, BBVector3 pCenter, out Double pDistance)
        {
            // default to a really big number...
            pDistance = 100;

            SceneNode pSectionMesh = m_oManager.GetPart("SECTIONBOX");
            if (pSectionMesh != null)
            {
                pSectionMesh.WorldBB.GetBoundingLimits(pActiveView, out BBVector3 pMin, out BBVector3 pMax);
                pDistance = Math.Max(BBVector3.Distance(pMax, pCenter), BBVector3.Distance(pMin, pCenter));
            }
        }

        public void ResetOffsets(BBBoundingBox pSceneBB)
        {
            // Rebuilds all six planes at their default positions, which also resets the six slot
            // indices to 0 to 5.
            SetupPlanes(pSceneBB, m_oManager);
            // Invalidating the manager tells it the plane set changed after the rebuild.
            m_oManager.Invalidate();
        }
    }
}
