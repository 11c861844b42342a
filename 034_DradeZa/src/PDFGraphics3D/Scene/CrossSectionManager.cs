/*
 * Keeps the cross-section state of a 3D scene: either a list of section planes or a section box
 * built over six planes, with the current type deciding which one is drawn, picked and activated.
 * Planes and the box register their rendered scene nodes here under string keys made of a prefix
 * constant plus the plane index. The release methods dispose those nodes and first record whether
 * each fill mesh was selected, so a rebuilt mesh can get its selection back. Changes call
 * Invalidate, and RebuildPartsIfNecessary later rebuilds everything or only the invalidated
 * planes, then raises CrossSectionActivated. Clip planes reach the renderer as a bit mask with one
 * bit per plane index.
 */
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>Manager of cross sections in a 3D model scene.</summary>
    public class CrossSectionManager
    {
        /// <summary>
        /// Key prefixes for m_oPartDict. Plane keys append the plane index, so plane 2's fill is
        /// stored under "SECTIONPLANE2" and its border under "SECTIONPLANE_BORDER2", while
        /// SECTIONBOX is used as it stands.
        /// </summary>
        public const String SECTIONPLANE = "SECTIONPLANE";
        public const String SECTIONPLANE_INTERSECTION = "SECTIONPLANE_INTERSECTION";
        public const String SECTIONPLANE_BORDER = "SECTIONPLANE_BORDER";
        public const String SECTIONPLANE_TRANSFORMER = "SECTIONPLANE_TRANSFORMER";
        public const String SECTIONBOX = "SECTIONBOX";
        /// <summary>
        /// Set once by the constructor; the RenderState and Scene properties read through it.
        /// </summary>
        private RenderState3D m_oRenderState;

        /// <summary>
        /// Null until EnableSectionPlane, EnableSectionBox or LoadCrossSections creates it, so the
        /// methods below test it before iterating.
        /// </summary>
        private List<SectionPlane> m_oSectionPlaneList;
        private bool m_bHasClipping;

        private CrossSectionType m_eType;
        /// <summary>
        /// Scene nodes built for planes and the box, keyed by prefix plus index. AddPart disposes
        /// any node already under a key before storing the new one.
        /// </summary>
        private Dictionary<String, SceneNode> m_oPartDict;

        // When switching cs state dispose and rebuild MVSO, so need
        // additional dictionary to remember which planes/call out where
        // slected before switching state
        private Dictionary<int, bool> m_oPlaneWasSelectedDict;

        public CrossSectionType CurrentType { get { return m_eType; } }
        public List<SectionPlane> SectionPlaneList { get { return m_oSectionPlaneList; } }
        /// <summary>
        /// Set by Invalidate and cleared by RebuildPartsIfNecessary once it has done a full
        /// Rebuild.
        /// </summary>
        private bool _isInvalid = false;
        private SectionBox m_oSectionBox;
        public SectionBox SectionBox { get { return m_oSectionBox; } }

        public RenderState3D RenderState { get { return m_oRenderState; } }
        /// <summary>
        /// Yields null when no render state was given.
        /// </summary>
        public Scene3D Scene { get { return m_oRenderState?.Scene; } }

        /// <summary>
        /// Raised from RebuildPartsIfNecessary: once per selected plane in plane mode, or once per
        /// listed plane in box mode while the box is selected.
        /// </summary>
        public event Action<SectionPlane, A3DRenderer, SceneNode, CrossSectionType> CrossSectionActivated;
        public event Action CrossSectionSelected;
        /// <summary>
        /// Raised through OnCrossSectionUpdated, which invalidates the whole manager before
        /// notifying.
        /// </summary>
        public event Action<SectionPlane, UpdateType, BBVector3, float> CrossSectionUpdated;
        public event Action<SectionPlane> CrossSectionReset;

        public enum CrossSectionType
        {
            SectionPlane,
            SectionBox
        }

        public enum UpdateType
        {
            Rotate,
            Translate
        }

        #region CrossSectionManager

        /// <summary>
        /// Starts in plane mode with no planes and no box; only the two dictionaries are allocated
        /// here.
        /// </summary>
        public CrossSectionManager(RenderState3D pRenderState)
        {
            m_oRenderState = pRenderState;

            m_oSectionPlaneList = null;
            m_bHasClipping = false;
            m_eType = CrossSectionType.SectionPlane;
            m_oSectionBox = null;

            m_oPartDict = new Dictionary<String, SceneNode>();
            m_oPlaneWasSelectedDict = new Dictionary<int, bool>();
        }

        #endregion CrossSectionManager



        //-----------------------------------------------------------------------------
        //  ReleaseGraphics
        //-----------------------------------------------------------------------------
        public void ReleaseGraphics()
        {
            // Each plane and the box drop their graphics parts, but the plane list and the box
            // object stay, so a later Rebuild can build them again.
            if (m_oSectionPlaneList != null && m_oSectionPlaneList.Count > 0)
            {
                for (int a = 0; a < m_oSectionPlaneList.Count; a++)
                {
                    m_oSectionPlaneList[a].ReleaseParts();
                }
            }

            // Release cross section box parts
            if (m_oSectionBox != null)
            {
                m_oSectionBox.ReleaseParts();
            }
        }

        //-----------------------------------------------------------------------------
        //  SnapToMaxOffset
        //-----------------------------------------------------------------------------
        public void SnapToMaxOffset(BBBoundingBox pSceneBB)
        {
            // Passes the scene bounding box on to each plane, which does its own snapping.
            if (m_oSectionPlaneList != null && m_oSectionPlaneList.Count > 0)
            {
                for(int a = 0;a<m_oSectionPlaneList.Count;a++) {
                    m_oSectionPlaneList[a].SnapToMaxOffset(pSceneBB);
                }
            }
        }

        //-----------------------------------------------------------------------------
        //  Rebuild
        //-----------------------------------------------------------------------------
        public void Rebuild(A3DRenderer pRenderer, SceneNode pSceneRoot, bool pMidInteraction)
        {
            // Box parts are always released first, so a box left from box mode does not keep its
            // nodes once the type is planes; they are rebuilt only in box mode. Planes are rebuilt
            // in either mode, with pMidInteraction passed through.
            if (m_oSectionBox != null)
            {
                // This gets rid of extra parts in case of State Change.
                m_oSectionBox.ReleaseParts();

                if (CurrentType == CrossSectionType.SectionBox)
                {
                    m_oSectionBox.BuildParts(pRenderer, pSceneRoot);
                }
            }

            if (m_oSectionPlaneList != null)
            {
                foreach (SectionPlane plane in m_oSectionPlaneList)
                {
                    plane.Rebuild(pSceneRoot, pMidInteraction);
                }
            }
        }

        /// <summary>
        /// Each plane and the box are cloned with the new manager passed as owner. The part
        /// dictionary, the was-selected records and the invalid flag are not copied: the clone
        /// starts with empty dictionaries and _isInvalid false.
        /// </summary>
        public CrossSectionManager Clone(RenderState3D pRenderState)
        {
            var cs = new CrossSectionManager(pRenderState);
            if (m_oSectionPlaneList != null)
            {
                cs.m_oSectionPlaneList = new List<SectionPlane>(m_oSectionPlaneList.Count);
                foreach (var p in m_oSectionPlaneList)
                {
                    cs.m_oSectionPlaneList.Add(p.Clone(cs));
                }
            }
            cs.m_bHasClipping = m_bHasClipping;
            cs.m_eType = m_eType;
            if (m_oSectionBox != null)
            {
                cs.m_oSectionBox = m_oSectionBox.Clone(cs);
            }

            return cs;
        }

        /// <summary>
        /// True as soon as any plane is enabled. The box is counted only through the planes in the
        /// list.
        /// </summary>
        public bool IsCrossSectionEnabled
        {
            get
            {
                if(m_oSectionPlaneList != null)
                {
                    foreach (var p in m_oSectionPlaneList)
                    {
                        if (p.Enabled)
                            return true;
                    }
                }
                return false;
            }
        }

        public bool IsCrossSectionSelected
        {
            get
            {
                if (IsCrossSectionEnabled)
                {
                    // Plane mode looks for any selected plane; box mode reports the box's own
                    // Selected flag. Both answer false when no plane is enabled.
                    switch (m_eType)
                    {
                        case CrossSectionType.SectionPlane:
                            foreach (var p in m_oSectionPlaneList)
                            {
                                if (p.Selected)
                                    return true;
                            }
                            break;
                        case CrossSectionType.SectionBox:
                            return m_oSectionBox.Selected;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Applies one flag to all planes; with no planes it does nothing.
        /// </summary>
        public void SetEnabled(bool pEnable)
        {
            if (m_oSectionPlaneList != null && m_oSectionPlaneList.Count > 0)
            {
                foreach (var p in m_oSectionPlaneList)
                {
                    p.Enabled = pEnable;
                }
            }
        }

        public void EnableSectionPlane(BBVector3 pCenter, bool pEnable)
        {
            // A fresh single plane at pCenter with index 0 replaces the list when leaving box mode
            // or when no plane exists. In that case pEnable is forced to true, so the first call
            // always turns the plane on. Otherwise only the enabled flag of the existing planes
            // changes. Example: in box mode with six planes, a call with false releases the old
            // graphics and leaves one enabled plane.
            if (m_eType != CrossSectionType.SectionPlane || m_oSectionPlaneList == null || m_oSectionPlaneList.Count == 0)
            {
                // This gets rid of extra parts in case of State Change, or if this is our first time being enabled
                ReleaseGraphics();
                m_eType = CrossSectionType.SectionPlane;
                pEnable = true;
                
                m_oSectionPlaneList = new List<SectionPlane>();
                var plane = new SectionPlane(this, pCenter, 0);
                m_oSectionPlaneList.Add(plane);
                this.Invalidate();
            }

            SetEnabled(pEnable);
        }

        public void EnableSectionBox(BBBoundingBox pSceneBB, bool pEnable)
        {
                   
            // A new box is built when leaving plane mode or when no box or list exists, and
            // pEnable is then forced to true. The list starts empty with room for six, and this
            // method adds no planes to it itself.
            if (m_eType != CrossSectionType.SectionBox || m_oSectionPlaneList == null || m_oSectionBox == null)
            {
                // This gets rid of extra parts in case of State Change, or if this is our first time being enabled
                ReleaseGraphics();
        
                m_eType = CrossSectionType.SectionBox;
                pEnable = true;
                m_oSectionPlaneList = new List<SectionPlane>(6);
                // Add section box additional assets to dictionary
                m_oSectionBox = new SectionBox(pSceneBB, this);

                this.Invalidate();
            }

            // Mainly need to do this for new models becoming visibile while CS Box is already enabled
            SetEnabled(pEnable);
        }

        
        /// <summary>
        /// pDistance starts at float.MaxValue, and null is returned with no change to selection
        /// when no plane is enabled.
        /// </summary>
        public APart3D SelectPart(View3DSelectRay pViewSelectRay, out double pDistance)
        {
            pDistance = float.MaxValue;
            if (IsCrossSectionEnabled == false)
                return null;

            if (m_oSectionPlaneList != null)
            {
                switch (m_eType)
                {
                    case CrossSectionType.SectionPlane:

                        // Holds the winning plane's Index, which is then used as a position in the
                        // list.
                        int selectedSection = -1;
                        APart3D part = null;

                        // Select closest part
                        double minDistance = double.MaxValue;
                        // Each plane's FindClosestPart overwrites pDistance, so the nearest
                        // non-null hit is kept in minDistance. Example: hits at 5 and then 3
                        // choose the second plane with distance 3. With no hit, double.MaxValue is
                        // returned and selection is left as it was.
                        foreach (var sectionPlane in m_oSectionPlaneList)
                        {
                            var pickedPart = sectionPlane.FindClosestPart(pViewSelectRay, out pDistance);
                            if (pickedPart != null && pDistance < minDistance)
                            {
                                selectedSection = sectionPlane.Index;
                                part = pickedPart;
                                minDistance = pDistance;
                            }
                        }

                        // Select target cross section plane
                        if (selectedSection > -1)
                        {
                            // All planes and the box are cleared before the winner is marked, so
                            // at most one section is selected after a hit, and then
                            // CrossSectionSelected is raised.
                            this.Deselect();
                            m_oSectionPlaneList[selectedSection].Selected = true;
                            OnCrossSectionSelected();
                        }

                        // send back
                        pDistance = minDistance;
                        return part;

                    case CrossSectionType.SectionBox:

                        // Select closest part
                        APart3D boxPart = null;
                        double minBoxDistance = double.MaxValue;
                        // With one candidate, the comparison only accepts a hit nearer than
                        // double.MaxValue. A hit clears all selection, marks the box and raises
                        // CrossSectionSelected.
                        var foundBoxPart = m_oSectionBox.FindClosestPart(pViewSelectRay, out pDistance);
                        if (foundBoxPart != null && pDistance < minBoxDistance)
                        {
                            boxPart = foundBoxPart;
                            minBoxDistance = pDistance;
                        }

                        // Select box
                        if(boxPart != null)
                        {
                            this.Deselect();
                            m_oSectionBox.Selected = true;
                            OnCrossSectionSelected();
                        }

                        // send back
                        pDistance = minBoxDistance;
                        return boxPart;
                }
            }
            return null;
        }
        

        /// <summary>
        /// Clears each plane's flag, and clears the box through its own Deselect.
        /// </summary>
        public void Deselect()
        {
            if (m_oSectionPlaneList != null)
            {
                foreach (var plane in m_oSectionPlaneList)
                {
                    plane.Selected = false;
                }
            }
            if (m_oSectionBox != null)
            {
                m_oSectionBox.Deselect();
            }
        }

        /// <summary>
        /// So after we rebuild a part collection HKS might reset the state of selection.
        /// We need to sync each section mesh selection state with renderer HKS has it's
        /// own collection of parts keyed to node.Id so rebuilding section mesh won't change it's index
        /// </summary>
        internal void DeselectCrossSectionMeshAcrossDevices(int pIndex)
        {
            // Clears Selected on the fill node stored under SECTIONPLANE plus the index; a missing
            // key is ignored.
            SceneNode part = null;
            if (m_oPartDict.TryGetValue(SECTIONPLANE + pIndex.ToString(), out part))
            {
                part.Selected = false;
            }
        }

        internal void DeselectSectionBoxMeshAcrossDevices()
        {
            SceneNode part = null;
            // Same as the plane version, for the node stored under SECTIONBOX.
            if (m_oPartDict.TryGetValue(SECTIONBOX, out part))
            {
                part.Selected = false;
            }
        }

        public void Draw(RenderState3D pRenderState, Action<SectionPlane, RenderState3D> drawCSTransformer)
        {
            // Nothing is drawn when the plane list is empty, even in box mode. Lighting is
            // switched to UCS lighting for the drawing and reset afterwards.
            if (m_oSectionPlaneList != null && m_oSectionPlaneList.Count > 0)
            {
                // Some gouraud-lit wire frame graphics
                pRenderState.CurrentRenderer.Lighting.UCSLightingOn();

                switch (m_eType)
                {
                    case CrossSectionType.SectionPlane:


                        foreach (SectionPlane pCS in m_oSectionPlaneList)
                        {
                            pCS.Draw(pRenderState, drawCSTransformer);
                        }
                        break;

                    case CrossSectionType.SectionBox:
                        // In box mode the box is drawn only while some plane is enabled and the
                        // box exists.
                        if (IsCrossSectionEnabled && m_oSectionBox != null)
                        {
                            m_oSectionBox.Draw(pRenderState, drawCSTransformer);
                        }
                        break;
                }

                pRenderState.CurrentRenderer.Lighting.LightingReset();
            }
        }

        /// <summary>
        /// A missing list or an index outside 0..Count-1 yields null instead of an exception.
        /// </summary>
        public SectionPlane GetSectionPlane(int pIndex)
        {
            if(m_oSectionPlaneList != null)
            {
                if (pIndex >= 0 && pIndex < m_oSectionPlaneList.Count)
                    return m_oSectionPlaneList[pIndex];
            }
            return null;
        }

        public void PushClippingInfoToRenderer(A3DRenderer pRenderer)
        {
            if (m_oSectionPlaneList != null && pRenderer != null)
            {
                // Every plane's equation is sent, enabled or not, but only enabled planes set
                // their bit. Example: planes 0 and 2 enabled and plane 1 disabled give mask 0b101
                // = 5.
                int bitCS = 0;
                foreach (var plane in m_oSectionPlaneList)
                {
                    pRenderer.SetClipPlane(plane.Index, plane.Plane);
                    bitCS |= (plane.Enabled == true ? 1 : 0) << (plane.Index);
                }
                pRenderer.EnableClipPlane(bitCS);
            }
        }

        public void ActivateSelection(A3DRenderer pRenderer)
        {
            if (m_oSectionPlaneList != null)
            {
                // Builds the same mask as PushClippingInfoToRenderer, but it also clears the bit
                // of planes that ignore selected parts; only the mask is sent, not the plane
                // equations.
                int bitCS = 0;
                foreach (var plane in m_oSectionPlaneList)
                {
                    bitCS |= (plane.Enabled && !plane.GetIgnoreSelectedParts() ? 1 : 0) << (plane.Index);
                }
                pRenderer.EnableClipPlane(bitCS);
            }
        }

        internal bool SetupTransparent(A3DRenderer pRenderer)
        {
            if (m_oSectionPlaneList != null && pRenderer != null)
            {
                // The transparent pass runs only if at least one plane asks for it; false is
                // returned and no plane is touched otherwise.
                bool showTransparent = false;
                // The transparent pass runs when any plane asks for transparent clipped display.
                foreach (SectionPlane plane in m_oSectionPlaneList)
                {
                    showTransparent |= plane.GetShowClippedAsTransparent();
                }

                if (!showTransparent)
                    return false;

                // When it runs, every plane is set up, including planes that did not ask for
                // transparency.
                foreach (var plane in m_oSectionPlaneList)
                {
                    plane.SetupTransparent(pRenderer);
                }
                return true;
            }

            return false;
        }

        internal void ResetTransparent(A3DRenderer pRenderer)
        {
            // Every plane resets its transparent setup on the given renderer.
            if (m_oSectionPlaneList != null && pRenderer != null)
            {
                foreach (var plane in m_oSectionPlaneList)
                {
                    plane.ResetTransparent(pRenderer);
                }
            }
        }

        internal void ProcessViewSelectRay(View3DSelectRay pVSR)
        {
            // The ray gets each plane only while at least one plane is enabled.
            if (m_oSectionPlaneList != null && IsCrossSectionEnabled)
            {
                foreach (var plane in m_oSectionPlaneList)
                {
                    pVSR.ProcessCrossSection(plane);
                }
            }
        }

        private int GetPlaneSelectedKey(int pIndex)
        {
            // Maps a plane index to a was-selected key: plane 0 gives 7, plane 2 gives 9, and the
            // box, stored as index 6, gives 13.
            return 7 + pIndex;
        }

        internal bool GetSectionBoxWasSelected()
        {
            // Yields false when nothing has been recorded for the box.
            bool wasSelected = false;
            m_oPlaneWasSelectedDict.TryGetValue(GetPlaneSelectedKey(6), out wasSelected);
            return wasSelected;
        }

        internal void SetSectionBoxWasSelected(bool pValue)
        {
            // Adds the entry or overwrites it; ReleaseBoxParts writes it just before disposing the
            // box mesh.
            var key = GetPlaneSelectedKey(6);
            if (!m_oPlaneWasSelectedDict.ContainsKey(key))
            {
                m_oPlaneWasSelectedDict.Add(key, pValue);
                return;
            }
            m_oPlaneWasSelectedDict[key] = pValue;
        }

        internal bool GetPlaneWasSelected(int pIndex)
        {
            bool wasSelected = false;
            // Yields false when nothing was recorded for this plane.
            m_oPlaneWasSelectedDict.TryGetValue(GetPlaneSelectedKey(pIndex), out wasSelected);
            return wasSelected;
        }

        internal void SetPlaneWasSeletcted(int pIndex, bool pValue)
        {
            // Adds the entry or overwrites it; ReleasePlaneParts writes it from the fill mesh
            // before disposing that mesh.
            var key = GetPlaneSelectedKey(pIndex);
            if (!m_oPlaneWasSelectedDict.ContainsKey(key))
            {
                m_oPlaneWasSelectedDict.Add(key, pValue);
                return;
            }
            m_oPlaneWasSelectedDict[key] = pValue;
        }

        internal bool GetClippingDistance(BBMatrix44 pActiveView, BBVector3 pCenter, out double pDistance)
        {
            // pDistance defaults to 100000 and stays so when false is returned. Box mode asks the
            // box; plane mode asks only the plane at list position 0.
            pDistance = 100000;
            if (m_eType == CrossSectionType.SectionBox)
            {
                if (m_oSectionBox != null)
                {
                    m_oSectionBox.GetClippingDistance(pActiveView, pCenter, out pDistance);
                    return true;
                }
                return false;
            }

            var sectionPlane = GetSectionPlane(0);
            if (sectionPlane != null)
            {
                sectionPlane.GetClippingDistance(pActiveView, pCenter, out pDistance);
                return true;
            }
            return false;
        }

        internal SceneNode GetPart(String pPartID)
        {
            // Yields null for an unknown key.
            SceneNode result = null;
            m_oPartDict.TryGetValue(pPartID, out result);
            return result;
        }

        internal void AddPart(String pPartID, SceneNode pPart)
        {
            // A null part is ignored, so any node already stored under that key stays in place.
            if (pPart == null)
                return;
            if (m_oPartDict.ContainsKey(pPartID))
            {
                m_oPartDict[pPartID].Dispose();
                m_oPartDict.Remove(pPartID);
            }

            m_oPartDict.Add(pPartID, pPart);
        }

        internal void RemovePart(String pPartID)
        {
            // Removes the entry without disposing the node, unlike AddPart and the release
            // methods.
            m_oPartDict.Remove(pPartID);
        }

        internal void ReleaseBoxParts()
        {
            // Check if box fill is in our collection
            SceneNode tmpPart = null;
            if (m_oPartDict.TryGetValue(SECTIONBOX, out tmpPart))
            {
                // The fill's selection is recorded before the node is disposed, so
                // GetSectionBoxWasSelected can report it once the box mesh is rebuilt.
                SetSectionBoxWasSelected(tmpPart.Selected);
                tmpPart.Dispose();
                m_oPartDict.Remove(SECTIONBOX);
            }
        }

        internal void ReleasePlaneParts(int pIndex)
        {
            SceneNode tmpPart = null;
            // Check if intersection mesh is in our collection
            
            if (m_oPartDict.TryGetValue((SECTIONPLANE_INTERSECTION + pIndex.ToString()), out tmpPart))
            {
                tmpPart.Dispose();
                m_oPartDict.Remove(SECTIONPLANE_INTERSECTION + pIndex.ToString());
            }

            tmpPart = null;
            // Check if section fill is in our collection
            if (m_oPartDict.TryGetValue((SECTIONPLANE + pIndex.ToString()), out tmpPart))
            {
                SetPlaneWasSeletcted(pIndex, tmpPart.Selected);
                tmpPart.Dispose();
                m_oPartDict.Remove(SECTIONPLANE + pIndex.ToString());
            }

            tmpPart = null;
            // Check if section border is in our collection
            if (m_oPartDict.TryGetValue((SECTIONPLANE_BORDER + pIndex.ToString()), out tmpPart))
            {
                tmpPart.Dispose();
                m_oPartDict.Remove(SECTIONPLANE_BORDER + pIndex.ToString());
            }
        }

        internal void LoadCrossSections(IReadOnlyList<CrossSection3D> pCrossSectionList)
        {
            // Old graphics are released and the box dropped; each incoming section becomes a plane
            // whose index is its list position.
            ReleaseGraphics();
            m_oSectionBox = null;

            // Make sections
            m_oSectionPlaneList = pCrossSectionList.Select((x, i) => new SectionPlane(this, x, i)).ToList();
            m_eType = CrossSectionType.SectionPlane;

            // if there are six cross sections, lock them together as a box.
            if (m_oSectionPlaneList.Count == 6)
            {
                m_oSectionBox = SectionBox.BuildFromList(this);

                // Make sure we actually were able to create the section box...
                if (m_oSectionBox != null)
                {
                    m_eType = CrossSectionType.SectionBox;
                }
            }
        }

        public void Invalidate()
        {
            // Makes the next RebuildPartsIfNecessary rebuild all planes and the box.
            _isInvalid = true;
        }

        public void RebuildPartsIfNecessary(A3DRenderer renderer, SceneNode sceneRoot, bool pMidInteraction)
        {
            // A full rebuild when the manager is invalid. Otherwise only the planes that
            // invalidated themselves are rebuilt.
            if (_isInvalid)
            {
                Rebuild(renderer, sceneRoot, pMidInteraction);
                _isInvalid = false;
            }
            else if(m_oSectionPlaneList != null)
            {
                // Individual planes can be invalidated, we only want to rebuild the ones that changed. If we're in box mode
                // the manager will be invalidated and all planes will be rebuilt when it's their turn.
                foreach (var plane in m_oSectionPlaneList)
                {
                    if (plane.IsInvalidated)
                    {
                        plane.Rebuild(sceneRoot, pMidInteraction);
                    }
                }
            }

            // Plane mode raises the event per selected plane with RenderState.SelectedRenderer,
            // while box mode raises it for every plane with the renderer argument.
            switch (m_eType)
            {
            case CrossSectionType.SectionPlane:
                if (m_oSectionPlaneList != null)
                {
                    foreach (var plane in m_oSectionPlaneList)
                    {
                        if (plane.Selected)
                        {
                            CrossSectionActivated?.Invoke(plane, this.RenderState.SelectedRenderer, sceneRoot, CrossSectionType.SectionPlane);
                        }
                    }
                }
                break;
            case CrossSectionType.SectionBox:
                if (m_oSectionBox != null && m_oSectionBox.Selected && m_oSectionPlaneList != null)
                {
                    foreach (var plane in m_oSectionPlaneList)
                    {
                        CrossSectionActivated?.Invoke(plane, renderer, sceneRoot, CrossSectionType.SectionBox);
                    }
                }
                break;
            }
        }

        private void OnCrossSectionSelected()
        {
            // Raised by SelectPart after a plane or the box has been marked selected.
            CrossSectionSelected?.Invoke();
        }

        internal void OnCrossSectionUpdated(SectionPlane sp, UpdateType type, BBVector3 direction, float magnitude)
        {
            // The whole manager is invalidated rather than just sp, so the next
            // RebuildPartsIfNecessary does a full Rebuild.
            this.Invalidate();
            CrossSectionUpdated?.Invoke(sp, type, direction, magnitude);
        }

        internal void OnCrossSectionReset(SectionPlane sp)
        {
            // Passes sp to subscribers without invalidating anything.
            CrossSectionReset?.Invoke(sp);
        }
    }

}
