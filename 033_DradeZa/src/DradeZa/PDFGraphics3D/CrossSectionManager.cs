/*
 * Manages the cross sections of one 3D annotation in one of two modes, a list of section planes or
 * a section box, and turns the enabled sections into Direct3D 9 user clip planes on each device.
 * Sections come from import when an annotation is loaded or from EnableSectionPlane and
 * EnableSectionBox, and export writes the list back. Mouse work runs through SelectPart and
 * through SetCuttingPlane, UpdateCuttingPlane and EndCuttingPlane, which hold the dragged section
 * until the end call. Helper geometry parts live in a per-device bank keyed by the string
 * constants plus a plane index, which disposes parts it replaces; border visibility is kept per
 * device and index in an integer-keyed dictionary.
 */
using DradeZa.Annotations;
using DradeZa.DocComponents;
using DradeZa.PDFTypes;
using Mirilix.Framework.Tabs;
using System;
using System.Drawing;
using System.Collections.Generic;
using Mirilix.Framework.View.Elements;
using Mirilix.Framework.Redline;
using SlimDX;
using SlimDX.Direct3D9;

namespace DradeZa.PDFGraphics3D
{
    using Mirilix.Framework;
    using Mirilix.Framework.View;

    public class CrossSectionManager
    {
        /// <summary>
        /// Section plane indices are appended onto components
        /// </summary>
        public const string SECTIONPLANE = "SECTIONPLANE";
        /// <summary>
        /// Like SECTIONPLANE and SECTIONPLANE_BORDER, suffixed with a plane index to form part-bank
        /// keys, for example "SECTIONPLANE_INTERSECTION2" for index 2; intersection keys are also
        /// cleared for box faces 0 to 5.
        /// </summary>
        public const string SECTIONPLANE_INTERSECTION = "SECTIONPLANE_INTERSECTION";
        public const string SECTIONPLANE_BORDER = "SECTIONPLANE_BORDER";
        public const string SECTIONPLANE_TRANSFORMER = "SECTIONPLANE_TRANSFORMER";
        /// <summary>
        /// Used without an index, so each device bank holds at most one section-box part.
        /// </summary>
        public const string SECTIONBOX = "SECTIONBOX";

        public enum CrossSectionType
        {
            SectionPlane,
            SectionBox
        }

        private Annotation3D m_PDFAnnot3D;
        /// <summary>
        /// Null until import or an Enable call fills it; EnableSectionBox replaces it with an empty
        /// list of capacity 6.
        /// </summary>
        private List<CrossSection3D> m_CrossSectionList;
        /// <summary>
        /// Set true whenever a non-zero clip mask is applied and false by Deactivate;
        /// ResetProgrammable and UpdateProgrammable do nothing while it is false.
        /// </summary>
        private bool m_Enable;
        private CrossSectionType m_CurrentType;
        // Device specific store of parts
        private Dictionary<Device, Dictionary<string, APart3D>> m_DevicePartBank;
        // persistent store of if we should try and draw the arbitrary cross section border
        private Dictionary<int, bool> m_DrawCrossSectionBorder;
        private SectionBox m_oSectionBox;
        /// <summary>
        /// Section currently being dragged; non-null from a successful SetCuttingPlane until
        /// EndCuttingPlane, and reported through MidInteraction.
        /// </summary>
        private CrossSection3D m_CuttingCrossSection;

        public CrossSectionType CurrentType
        {
            get
            {
                return this.m_CurrentType;
            }
        }

        public List<CrossSection3D> CrossSectionList
        {
            get
            {
                return this.m_CrossSectionList;
            }
        }

        public SectionBox SectionBox
        {
            get
            {
                return this.m_oSectionBox;
            }
        }

        public bool MidInteraction
        {
            get
            {
                return (this.m_CuttingCrossSection != null);
            }
        }

        public Annotation3D ParentAnnotation3D
        {
            get
            {
                return this.m_PDFAnnot3D;
            }
        }

        public CrossSectionManager(Annotation3D pAnnotation3D)
        {
            // Starts in section-plane mode with no sections, no box, no drag and empty per-device
            // stores.
            this.m_PDFAnnot3D = pAnnotation3D;
            this.m_CrossSectionList = null;
            this.m_Enable = false;
            this.m_CurrentType = CrossSectionType.SectionPlane;
            this.m_oSectionBox = null;
            this.m_CuttingCrossSection = null;
            this.m_DevicePartBank = new Dictionary<Device, Dictionary<string, APart3D>>();
            this.m_DrawCrossSectionBorder = new Dictionary<int, bool>();
        }

        /// <summary>
        /// Release every crossSection parts
        /// </summary>
        public void ReleaseParts()
        {
            // Both the plane parts and the box parts are released, whatever the current mode.
            if (this.m_CrossSectionList != null && this.m_CrossSectionList.Count > 0)
            {
                for (int i = 0; i < this.m_CrossSectionList.Count; i++)
                {
                    this.m_CrossSectionList[i].ReleaseParts();
                }
            }
            if (this.m_oSectionBox != null)
            {
                this.m_oSectionBox.ReleaseParts();
            }
        }
        internal void SnapToMaxOffset(Part3DGroup pParts)
        {
            // Only the planes are snapped; the section box is not touched.
            if (this.m_CrossSectionList != null && this.m_CrossSectionList.Count > 0)
            {
                for (int i = 0; i < this.m_CrossSectionList.Count; i++)
                {
                    this.m_CrossSectionList[i].SnapToMaxOffset(pParts);
                }
            }
        }

        public void Rebuild(APart3D pParts, bool pMidInteraction)
        {
            // Plane mode rebuilds every plane and passes the mid-interaction flag on; box mode
            // releases and rebuilds the box parts from pParts. A missing list or box leaves
            // everything unchanged.
            switch (this.m_CurrentType)
            {
                case CrossSectionType.SectionPlane:
                    if (this.m_CrossSectionList != null)
                    {
                        foreach (CrossSection3D cs in this.m_CrossSectionList)
                        {
                            cs.rebuild(pParts, pMidInteraction);
                        }
                        return;
                    }
                    break;
                case CrossSectionType.SectionBox:
                    if (this.m_oSectionBox != null)
                    {
                        this.m_oSectionBox.ReleaseParts();
                        this.m_oSectionBox.BuildParts(pParts);
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Clone this CSM.  This should really only be used
        /// during a copy/paste operation.  After this single use,
        /// the new CSM should be checked out of reference entirely
        /// </summary>
        public CrossSectionManager Clone(Annotation3D pAnnotation3D)
        {
            // The clone gets new copies of each plane and of the box, each cloned against the new
            // manager; its part banks and border flags start empty from the constructor, and it is
            // never mid-interaction.
            CrossSectionManager cloneCSM = new CrossSectionManager(pAnnotation3D);

            if (this.CrossSectionList != null)
            {
                cloneCSM.m_CrossSectionList = new List<CrossSection3D>( this.CrossSectionList.Count);
                foreach (CrossSection3D cs in this.CrossSectionList)
                {
                    cloneCSM.m_CrossSectionList.Add(cs.Clone(cloneCSM));
                }
            }
            cloneCSM.m_Enable = this.m_Enable;
            cloneCSM.m_CurrentType = this.m_CurrentType;
            if (this.m_oSectionBox != null)
            {
                cloneCSM.m_oSectionBox = this.m_oSectionBox.Clone(cloneCSM);
            }
            cloneCSM.m_CuttingCrossSection = null;
            return cloneCSM;
        }

        /// <summary>
        /// import cross sections from an array when loading a 3D media annotation
        /// </summary>
        internal void import(Document pDocument, PDFArray pArray)
        {

            // Replaces any existing list; each entry is dereferenced through the document, and its
            // index is its position in the list, so the first entry becomes index 0.
            this.m_CrossSectionList = new List<CrossSection3D>(pArray.Length);
            foreach (PDFObject crossSectionObject in pArray)
            {
                PDFDictionary crossSectionDict = pDocument.DereferenceObject(crossSectionObject) as PDFDictionary;
                this.m_CrossSectionList.Add(new CrossSection3D(this, crossSectionDict, this.m_CrossSectionList.Count));
            }

            // Exactly six imported sections are offered to SectionBox.BuildFromList; only a
            // non-null box switches to box mode, otherwise the current mode is kept. Any other
            // count leaves the box field as it was.
            if (this.m_CrossSectionList.Count == 6)
            {
                this.m_oSectionBox = SectionBox.BuildFromList(this);
                if (this.m_oSectionBox != null)
                {
                    this.m_CurrentType = CrossSectionType.SectionBox;
                }
            }
        }

        /// <summary>
        /// export cross sections to an array for saving a 3D media annotation
        /// </summary>
        internal PDFArray export()
        {
            // A null or empty list gives null rather than an empty array; sections whose Export
            // returns null are skipped, so the array can be shorter than the list.
            if (this.CrossSectionList != null && this.CrossSectionList.Count > 0)
            {
                PDFArray array = new PDFArray();
                foreach (CrossSection3D cs in this.CrossSectionList)
                {
                    PDFDictionary pDict = cs.Export();
                    if (pDict != null)
                    {
                        array.Add(pDict);
                    }
                }
                return array;
            }
            return null;
        }

        /// <summary>
        /// Is any cross section enabled
        /// </summary>
        public bool IsCrossSectionEnabled
        {
            get
            {
                // True as soon as one section in the list is enabled; the box object is not asked.
                if (this.m_CrossSectionList != null)
                {
                    foreach (CrossSection3D cs in this.m_CrossSectionList)
                    {
                        if (cs.Enabled)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Is any cross section selected
        /// </summary>
        public bool IsCrossSectionSelected
        {
            get
            {
                // Selection only counts while some section is enabled; box mode then reports the
                // box's own flag, plane mode whether any plane is selected.
                if (this.IsCrossSectionEnabled)
                {
                    switch (this.m_CurrentType)
                    {
                        case CrossSectionType.SectionBox:
                            return this.m_oSectionBox.Selected;

                        case CrossSectionType.SectionPlane:
                            foreach (CrossSection3D cs in this.m_CrossSectionList)
                            {
                                if (cs.Selected)
                                {
                                    return true;
                                }
                            }
                            break;
                    }
                }
                return false;
            }
        }

        public void SetEnabled(List<APart3D> pParts, bool pEnable)
        {
            // Every section gets the same flag, then the clip mask is recomputed on the device of
            // each non-null part through Activate(Device).
            if (this.m_CrossSectionList != null && this.m_CrossSectionList.Count > 0)
            {
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    cs.Enabled = pEnable;
                }
            }
            foreach (APart3D p in pParts)
            {
                if (p != null)
                {
                    Activate(p.Device);
                }
            }
        }

        /// <summary>
        /// Configures the manager in section plane mode and enables that mode
        /// releasing any old type parts.  If the document is new (this is the first
        /// time enablingCrossSecitonsInMano), a default cross section is added to the 
        /// list
        /// </summary>
        public void EnableSectionPlane(List<APart3D> pParts, bool pEnable)
        {
            // An empty part list changes nothing, not even the enabled flags.
            if (pParts.Count == 0)
            {
                return;
            }

            // The plane list is rebuilt only when leaving box mode or when no plane exists;
            // otherwise only the enabled flag is applied.
            if (this.m_CurrentType != CrossSectionType.SectionPlane ||
                this.m_CrossSectionList == null || this.m_CrossSectionList.Count == 0)
            {
                DockTabModel3DTree docktab = Core.DockTabs["3D Model tree"] as DockTabModel3DTree;

                // True only when the tree tab exists and the old mode was the box, so the panel
                // toggle happens just on an actual mode switch.
                bool wasBoxMode = docktab != null && this.m_CurrentType != CrossSectionType.SectionPlane;

                ReleaseParts();
                this.m_CurrentType = CrossSectionType.SectionPlane;
                // Forcing pEnable means a freshly created default plane always starts enabled,
                // whatever the caller passed.
                pEnable = true;
                this.m_CrossSectionList = new List<CrossSection3D>();
                // The default plane gets index 0 and is built from the first part; the tree is
                // pointed at that index, and the whole part list is then applied to its clip
                // pipeline.
                CrossSection3D cs = new CrossSection3D(this, pParts[0], 0);
                this.m_CrossSectionList.Add(cs);
                updateCrossSectionIndexForCrossSectionTree(0);
                cs.ApplyPartToCrossSectionPipeline(pParts, false);

                if (wasBoxMode)
                {
                    docktab.ToggleCrossSectionPanel();
                }
            }

            this.SetEnabled(pParts, pEnable);
        }

        /// <summary>
        /// Configures the manager in box mode and enables that mode
        /// releasing any old type parts.  If the document is new (this is the first
        /// time enablingCrossSecitonsInMano), a default cross section is added to the 
        /// list
        /// </summary>
        public void EnableSectionBox(List<APart3D> pParts, bool pEnable)
        {
            if (pParts.Count == 0)
            {
                return;
            }

            // A new box is built when leaving plane mode or when the list or box is missing;
            // otherwise only the enabled flag is applied.
            if (this.m_CurrentType != CrossSectionType.SectionBox ||
                this.m_CrossSectionList == null || this.m_oSectionBox == null)
            {

                DockTabModel3DTree docktab = Core.DockTabs["3D Model tree"] as DockTabModel3DTree;

                // True when the tree tab exists and the old mode was plane mode, so the panel is
                // toggled only on a real switch.
                bool wasBoxMode = docktab != null && this.m_CurrentType != CrossSectionType.SectionBox;

                ReleaseParts();
                this.m_CurrentType = CrossSectionType.SectionBox;
                pEnable = true;
                // Old plane and box parts were released above; the plane list becomes empty with
                // room for six, and the box is then built from the whole part list.
                this.m_CrossSectionList = new List<CrossSection3D>(6);

                this.m_oSectionBox = new SectionBox(pParts, this);

                if (wasBoxMode)
                {
                    docktab.ToggleCrossSectionPanel();
                }
            }

            this.SetEnabled(pParts, pEnable);
        }

        private void updateCrossSectionIndexForCrossSectionTree(int pIndex)
        {
            // Does nothing if the tab named "3D Model tree" is missing or of another type.
            DockTabModel3DTree docktab = Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
            if (docktab != null)
            {
                docktab.SetCurrentCrossSectionIndex(pIndex);
            }
        }

        /// <summary>
        /// Process a mouse down - try and figure out which cross section was clicked on
        /// and select it, deselecting the other cross sections anywhere in the parts
        /// bank.
        /// </summary>
        public APart3D SelectPart(Device pDevice, View3DSelectRay pViewSelectRay, out float pDistance)
        {
            // Stays float.MaxValue when nothing is hit or the list is null.
            pDistance = float.MaxValue;

            if (this.m_CrossSectionList != null)
            {
                switch (this.m_CurrentType)
                {
                    case CrossSectionType.SectionPlane:
                        {
                            int selectedCrossSection = -1;
                            APart3D bestSelectedPart = null;
                            float bestSelectedDistance = float.MaxValue;
                            // Each plane's SelectPart overwrites pDistance, so the best hit is
                            // tracked separately and copied back at the end. Example: plane 0 hit
                            // at 4.0 and plane 1 at 2.5 selects plane 1 with distance 2.5.
                            foreach (CrossSection3D cs in this.m_CrossSectionList)
                            {
                                APart3D part = cs.SelectPart(pViewSelectRay, pDevice, out pDistance);
                                if (part != null && pDistance < bestSelectedDistance)
                                {
                                    selectedCrossSection = cs.Index;
                                    bestSelectedPart = part;
                                    bestSelectedDistance = pDistance;
                                }
                            }
                            // Only a hit changes selection: the tree index is updated, all planes
                            // and the box are deselected, and the winner is selected; a miss keeps
                            // the old selection.
                            if (selectedCrossSection > -1)
                            {
                                this.updateCrossSectionIndexForCrossSectionTree(selectedCrossSection);
                                this.Deselect();
                                this.selectPart(selectedCrossSection);
                            }

                            pDistance = bestSelectedDistance;
                            return bestSelectedPart;
                        }

                    case CrossSectionType.SectionBox:
                        {
                            APart3D bestSelectedPart = null;
                            float bestSelectedDistance = float.MaxValue;
                            // Box mode still requires the list to be non-null before the box is
                            // tested.
                            APart3D part = this.m_oSectionBox.SelectPart(pDevice, pViewSelectRay, out pDistance);
                            if (part != null && pDistance < bestSelectedDistance)
                            {
                                bestSelectedPart = part;
                                bestSelectedDistance = pDistance;
                            }

                            // A hit clears the selection of every plane and of the box, then marks
                            // the box as the one selected.
                            if (bestSelectedPart != null)
                            {   // deselect everything; our part is the only selected one
                                this.Deselect();
                                this.m_oSectionBox.Selected = true;
                            }
                            pDistance = bestSelectedDistance;
                            return bestSelectedPart;
                        }
                }
            }
            return null;
        }

        private void selectPart(int pIndex)
        {
            // The index is used as a list position, which matches because import and
            // EnableSectionPlane pass each section's list position as its index.
            this.m_CrossSectionList[pIndex].Selected = true;
        }

        public void Deselect()
        {
            // Clears the selection flags of planes and box only; parts in the bank keep their own
            // Selected state, which the unselectAny methods clear.
            if (this.m_CrossSectionList != null)
            {
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    cs.Selected = false;
                }
            }
            if (this.m_oSectionBox != null)
            {
                this.m_oSectionBox.Deselect();
            }
        }

        internal void unselectAnySectionPlanePart(int pIndex)
        {
            APart3D part;

            // Clears Selected on this plane's part in every device bank; index 1 looks up
            // "SECTIONPLANE1", and devices without that key are skipped.
            foreach (var pDictionary in this.m_DevicePartBank.Values)
            {
                part = null;
                if (pDictionary.TryGetValue(SECTIONPLANE + pIndex, out part))
                {
                    part.Selected = false;
                }
            }
        }

        internal void unselectAnySectionBoxPart()
        {
            APart3D part;

            // Same as above for the single box part stored under SECTIONBOX.
            foreach (var pDictionary in this.m_DevicePartBank.Values)
            {
                part = null;
                if (pDictionary.TryGetValue(SECTIONBOX, out part))
                {
                    part.Selected = false;
                }
            }
        }

        /// <summary>
        /// Draw the current cross section settings.
        /// </summary>
        public void Draw(APart3D pParts, RenderState3D pRenderState, BB3DControl pControl, bool pMidInteraction = false)
        {
            // Nothing is drawn without a non-empty list and a part, even in box mode.
            if (this.m_CrossSectionList != null && this.m_CrossSectionList.Count > 0 && pParts != null)
            {
                // Clip planes are switched off on the device while the section geometry is drawn,
                // and are restored afterwards from the current enabled flags.
                this.Deactivate(pParts.Device);
                switch (this.m_CurrentType)
                {
                    case CrossSectionType.SectionPlane:
                        foreach (CrossSection3D cs in this.m_CrossSectionList)
                        {
                            cs.Draw(pParts, pRenderState, pControl, pMidInteraction);
                        }
                        break;

                    case CrossSectionType.SectionBox:
                        // The box is drawn only while some section in the list is enabled.
                        if (this.IsCrossSectionEnabled && this.m_oSectionBox != null)
                        {
                            this.m_oSectionBox.Draw(pParts, pRenderState, pControl);
                        }
                        break;
                }
                this.Activate(pParts.Device);
            }
        }

        /// <summary>
        /// Get the cross section at the given index
        /// </summary>
        internal CrossSection3D GetCSatIdex(int pIndex)
        {
            // Negative or out-of-range indices give null.
            if (this.m_CrossSectionList != null && pIndex >= 0 && pIndex < this.m_CrossSectionList.Count)
            {
                return this.m_CrossSectionList[pIndex];
            }
            return null;
        }

        /// <summary>
        /// Get the cross section intersected by a given ray (in lieu of a straight up
        /// selection)
        /// </summary>
        internal CrossSection3D GetCSAtPoint(View3D pView, float pX, float pY, Point pClickPoint, bool pJustRay)
        {
            if (this.m_CrossSectionList != null)
            {
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    // for section plane, the cross section needs to be selected, otherwise we'll just be grabbing the cross section plane that is closer to the 
                    // view plane, not necessarily the one that we are positioned at
                    if (cs.Selected || this.m_CurrentType == CrossSectionType.SectionBox)
                    {
                        // The first section in list order that reports a hit wins.
                        CrossSection3D returnCS = cs.GetCrossSectionAtPoint(pView, pX, pY, pClickPoint, pJustRay);
                        if (returnCS != null)
                        {
                            return returnCS;
                        }
                    }
                }
            }
            return null;
        }

        public void Activate(List<APart3D> pParts, bool pApply)
        {
            if (this.m_CrossSectionList != null && pParts != null)
            {
                // Bit n of the mask is set for each enabled section with index n; planes 0 and 2
                // enabled give 1 | 4 = 5, and ClipPlaneEnable takes this mask to switch on those
                // user clip planes.
                int drawCrossSectionsFlag = 0;
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    // With pApply, the part list is pushed into each section's pipeline before the
                    // mask is built.
                    if (pApply)
                    {
                        cs.ApplyPartToCrossSectionPipeline(pParts, false);
                    }

                    drawCrossSectionsFlag = drawCrossSectionsFlag | ((cs.Enabled ? 1 : 0) << cs.Index);
                }

                foreach (APart3D part in pParts)
                {
                    if (part != null && part.Device != null)
                    {
                        // The same mask goes to the device of every non-null part that has a
                        // device; a zero mask deactivates clipping on each such device instead.
                        if (drawCrossSectionsFlag > 0)
                        {
                            part.Device.SetRenderState(RenderState.Clipping, true);
                            this.m_Enable = true;
                            part.Device.SetRenderState(RenderState.ClipPlaneEnable, drawCrossSectionsFlag);
                        }
                        else
                        {
                            this.Deactivate(part.Device);
                        }
                    }
                }
            }
        }

        public void Activate(Device pDevice)
        {
            if (this.m_CrossSectionList != null && pDevice != null)
            {
                // Same mask as the list overload, built without touching the pipelines.
                int drawCrossSectionsFlag = 0;
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    drawCrossSectionsFlag = drawCrossSectionsFlag | ((cs.Enabled ? 1 : 0) << cs.Index);
                }
                if (drawCrossSectionsFlag > 0)
                {
                    pDevice.SetRenderState(RenderState.Clipping, true);
                    this.m_Enable = true;
                    pDevice.SetRenderState(RenderState.ClipPlaneEnable, drawCrossSectionsFlag);
                }
                else
                {
                    this.Deactivate(pDevice);
                }
            }
        }
        public void Deactivate(Device pDevice)
        {
            // Only ClipPlaneEnable is zeroed, and RenderState.Clipping keeps its value; pDevice
            // must be non-null.
            this.m_Enable = false;
            pDevice.SetRenderState(RenderState.ClipPlaneEnable, 0);
        }

        public void ActivateSelection(Device pDevice)
        {
            if (this.m_CrossSectionList != null && pDevice != null)
            {
                // Orthogonal planes are left out of the mask: with plane 0 orthogonal and plane 1
                // not, both enabled, the mask is 2.
                int drawCrossSectionsFlag = 0;
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    drawCrossSectionsFlag = drawCrossSectionsFlag |
                        ((cs.Enabled && !cs.IsOrthogonal() ? 1 : 0) << cs.Index);
                }
                if (drawCrossSectionsFlag > 0)
                {
                    this.m_Enable = true;
                    pDevice.SetRenderState(RenderState.Clipping, true);
                    pDevice.SetRenderState(RenderState.ClipPlaneEnable, drawCrossSectionsFlag);
                }
                else
                {
                    this.Deactivate(pDevice);
                }
            }
        }

        internal bool HasPartBank(Device pDevice)
        {
            if (this.m_CrossSectionList != null && pDevice != null)
            {
                // If no section reports a bank, nothing is initialized and false is returned;
                // otherwise InitPartBank is called for pDevice on every section, including those
                // without a bank.
                bool found = false;
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    // Any plane with a part bank makes the result true.
                    found |= cs.HasPartBank();
                }
                if (!found)
                {
                    return false;
                }
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    cs.InitPartBank(pDevice);
                }
                return true;
            }
            return false;
        }


        internal void DisposeCrossSectionParts(Device pDevice)
        {
            // Only the sections' own parts are disposed; this manager's bank is cleared by
            // DisposeAllCrossSectionParts.
            if (this.m_CrossSectionList != null && pDevice != null)
            {
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    cs.DisposeParts(pDevice);
                }
            }
        }

        internal void HandleOrthogonalViewMovement(View3DSelectRay pKeyboardSelectRay)
        {
            // Each section is handed to the keyboard ray while at least one section is enabled.
            if (this.m_CrossSectionList != null && IsCrossSectionEnabled)
            {
                foreach (CrossSection3D crossSection in this.m_CrossSectionList)
                {
                    pKeyboardSelectRay.ProcessCrossSection(crossSection);
                }
            }
        }

        internal void SetCuttingPlane(Point pCrossSectionPoint, float pHitX, float pHitY, bool pGrabOrtho)
        {
            // The section under the point comes from the current view and may be null; with
            // nothing enabled the cutting section is cleared, which ends any interaction.
            if (this.IsCrossSectionEnabled)
            {
                this.m_CuttingCrossSection = this.m_PDFAnnot3D.CurrentView.GetCrossSectionAtPoint(pCrossSectionPoint, pHitX, pHitY, pGrabOrtho);

                return;
            }
            this.m_CuttingCrossSection = null;
        }

        internal void UpdateCuttingPlane(List<APart3D> p3DParts, Point pCurrent, Point pDown, View3D incomingView, float pPreviousX, float pPreviousY)
        {
            // Moves only while a cutting section is set; in box mode the box parts are rebuilt
            // from the first part after each move, so p3DParts must not be empty.
            if (this.m_CuttingCrossSection != null)
            {
                this.m_CuttingCrossSection.UpdateCuttingPlane(p3DParts, pCurrent, pDown, incomingView, pPreviousX, pPreviousY);
                if (this.m_CurrentType == CrossSectionType.SectionBox)
                {
                    this.m_oSectionBox.ReleaseParts();
                    this.m_oSectionBox.BuildParts(p3DParts[0]);
                }
            }
        }

        internal void EndCuttingPlane(List<APart3D> p3DParts)
        {
            // Requires a cutting section set by SetCuttingPlane; clearing it afterwards makes
            // MidInteraction false.
            this.m_CuttingCrossSection.EndCuttingPlane(p3DParts);
            this.m_CuttingCrossSection = null;
        }

        internal void UpdateCrossSectionUnderMouseForMeasuringCursor(Point pCrossSectionPoint, float pHitX, float pHitY, BB3DControl myBB3DControl)
        {
            CrossSection3D newCrossSection;

            // Both branches store the section now under the point, which may be null; while
            // cutting, the control is always repainted, otherwise only when a section was found.
            if (this.m_CuttingCrossSection != null)
            {
                newCrossSection = this.m_PDFAnnot3D.CurrentView.GetCrossSectionAtPoint(pCrossSectionPoint, pHitX, pHitY, false);
                myBB3DControl.Invalidate();
                this.m_CuttingCrossSection = newCrossSection;
                return;
            }
            CrossSection3D oldCrossSection = this.m_PDFAnnot3D.CurrentView.GetCrossSectionAtPoint(pCrossSectionPoint, pHitX, pHitY, false);
            if (oldCrossSection != null)
            {
                myBB3DControl.Invalidate();
            }
            this.m_CuttingCrossSection = oldCrossSection;
        }

        internal bool FlipSelectedCrossSections()
        {
            bool flipped = false;
            // Box mode and a null list return false; each selected plane is flipped and has its
            // normal reset, and true means at least one plane was selected.
            if (this.m_CrossSectionList == null || this.m_CurrentType == CrossSectionType.SectionBox)
            {
                return false;
            }
            foreach (CrossSection3D cs in this.m_CrossSectionList)
            {
                if (cs.Selected)
                {
                    cs.FlipCrossSection();
                    cs.ResetNormal();
                    flipped = true;
                }
            }
            return flipped;
        }

        internal bool ResetSelectedCrossSections()
        {
            bool reset = false;
            // Runs the same flip-and-reset calls on each selected plane as
            // FlipSelectedCrossSections, and returns true if any plane was selected.
            if (this.m_CrossSectionList == null || this.m_CurrentType == CrossSectionType.SectionBox)
            {
                return false;
            }
            foreach (CrossSection3D cs in this.m_CrossSectionList)
            {
                if (cs.Selected)
                {
                    cs.FlipCrossSection();
                    cs.ResetNormal();
                    reset = true;
                }
            }
            return reset;
        }
        public void ResetProgrammable(Device pDevice)
        {
            // Only acts while clipping is active.
            if (this.m_CrossSectionList != null && this.m_Enable)
            {
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    cs.ResetProgrammable(pDevice);
                }
            }
        }
        public void UpdateProgrammable(Device pDevice, Matrix pViewProj)
        {
            // Passes the view-projection matrix to each section while clipping is active.
            if (this.m_CrossSectionList != null && this.m_Enable)
            {
                foreach (CrossSection3D cs in this.m_CrossSectionList)
                {
                    cs.ApplyCrossSectionProgrammable(pDevice, pViewProj);
                }
            }
        }

        private int getInternalCrossSectionFlag(Device pDevice, int pFlag)
        {
            // Key = device hash + 7 + flag; a device hashing to 1000 gets 1009 for plane index 2
            // and 1013 for flag 6, which the box border overloads use.
            return pDevice.GetHashCode() + 7 + pFlag;
        }

        internal bool GetDrawCrossSectionBorder(Device pDevice)
        {
            // The box border uses flag 6; a missing entry reads as false.
            bool val = false;
            this.m_DrawCrossSectionBorder.TryGetValue(this.getInternalCrossSectionFlag(pDevice, 6), out val);
            return val;
        }

        internal void SetDrawCrossSectionBorder(Device pDevice, bool pShow)
        {
            // Adds the entry on first use and overwrites it afterwards.
            int flag = this.getInternalCrossSectionFlag(pDevice, 6);
            if (!this.m_DrawCrossSectionBorder.ContainsKey(flag))
            {
                this.m_DrawCrossSectionBorder.Add(flag, pShow);
                return;
            }
            this.m_DrawCrossSectionBorder[flag] = pShow;
        }

        internal bool GetDrawCrossSectionBorder(Device pDevice, int pIndex)
        {
            // Per-plane border flag; false when it was never set for this device and index.
            bool val = false;
            this.m_DrawCrossSectionBorder.TryGetValue(this.getInternalCrossSectionFlag(pDevice, pIndex), out val);
            return val;
        }

        internal void SetDrawCrossSectionBorder(Device pDevice, int pIndex, bool pShow)
        {
            int flag = this.getInternalCrossSectionFlag(pDevice, pIndex);
            if (!this.m_DrawCrossSectionBorder.ContainsKey(flag))
            {
                this.m_DrawCrossSectionBorder.Add(flag, pShow);
                return;
            }
            this.m_DrawCrossSectionBorder[flag] = pShow;
        }


        internal bool GetIntersectionRayCSAxis(Device pDevice, Matrix pView, Vector3 pClickPoint, out float pDistance)
        {
            // Returns false with distance 500 when box mode has no box or plane mode has no
            // section at index 0; true means the test ran, not that it hit. Plane mode tests only
            // section 0.
            pDistance = 500f;

            if (this.m_CurrentType == CrossSectionType.SectionBox)
            {
                if (this.m_oSectionBox != null)
                {
                    this.m_oSectionBox.GetIntersectionRayAxis(pDevice, pView, pClickPoint, out pDistance);
                    return true;
                }
            }
            else
            {
                CrossSection3D crossSection = this.GetCSatIdex(0);
                if (crossSection != null)
                {
                    crossSection.GetIntersectionRayCSAxis(pDevice, pView, pClickPoint, out pDistance);
                    return true;
                }
            }
            return false;
        }

        internal APart3D GetPartInPartBank(Device pDevice, string pKey)
        {
            // Null when the device has no bank or the key is absent.
            APart3D part = null;
            Dictionary<string, APart3D> partBank = null;
            if (this.m_DevicePartBank.TryGetValue(pDevice, out partBank))
            {
                partBank.TryGetValue(pKey, out part);
            }

            return part;
        }

        internal void AddPartToPartBank(Device pDevice, string pKey, APart3D pPart)
        {
            // A null part leaves any existing entry in place.
            if (pPart == null)
            {
                return;
            }

            Dictionary<string, APart3D> partBank = null;
            // Each device's bank is created on first use.
            if (!this.m_DevicePartBank.TryGetValue(pDevice, out partBank))
            {
                partBank = new Dictionary<string, APart3D>();
                this.m_DevicePartBank.Add(pDevice, partBank);
            }
            // The bank owns its parts: a part already under the key is disposed before the new one
            // replaces it.
            if (partBank.ContainsKey(pKey))
            {
                partBank[pKey].Dispose();
                partBank.Remove(pKey);
            }

            partBank.Add(pKey, pPart);
        }

        internal void RemovePartFromPartBank(Device pDevice, string pKey)
        {
            Dictionary<string, APart3D> partBank = null;
            // Removes without disposing, so the caller keeps responsibility for that part; a
            // missing device or key is ignored.
            if (this.m_DevicePartBank.TryGetValue(pDevice, out partBank))
            {
                partBank.Remove(pKey);
            }
        }

        internal void UnselectSectionBoxParts()
        {
            Device threadDevice;
            Dictionary<string, APart3D> partBank;
            APart3D adjacentPart;

            // For each device, the box part's Selected state is stored as that device's box border
            // flag before the part is disposed and removed. Only the inner dictionaries change, so
            // enumerating the outer one stays valid.
            foreach (var pair in this.m_DevicePartBank)
            {
                threadDevice = pair.Key;
                partBank = pair.Value;
                adjacentPart = null;

                if (partBank.TryGetValue(SECTIONBOX, out adjacentPart))
                {
                    this.SetDrawCrossSectionBorder(threadDevice, adjacentPart.Selected);
                    adjacentPart.Dispose();
                    partBank.Remove(SECTIONBOX);
                }
            }
        }

        /// <summary>
        /// Remove all parts in the part bank for a given cross section index
        /// 
        /// More naive way of doing this through looping of possible intersection classes
        /// </summary>
        internal void SectionPlanePartsAreKaput(int pIndex)
        {
            Device threadDevice;
            Dictionary<string, APart3D> partBank;
            APart3D adjacentPart;

            // For index 2, the keys "SECTIONPLANE_INTERSECTION2", "SECTIONPLANE2" and
            // "SECTIONPLANE_BORDER2" are disposed and removed on every device; the plane part's
            // selection is saved first as that index's border flag.
            foreach (var pair in this.m_DevicePartBank)
            {
                threadDevice = pair.Key;
                partBank = pair.Value;
                adjacentPart = null;

                if (partBank.TryGetValue(SECTIONPLANE_INTERSECTION + pIndex, out adjacentPart))
                {
                    adjacentPart.Dispose();
                    partBank.Remove(SECTIONPLANE_INTERSECTION + pIndex);
                }

                adjacentPart = null;
                if (partBank.TryGetValue(SECTIONPLANE + pIndex, out adjacentPart))
                {
                    this.SetDrawCrossSectionBorder(threadDevice, pIndex, adjacentPart.Selected);
                    adjacentPart.Dispose();
                    partBank.Remove(SECTIONPLANE + pIndex);
                }

                adjacentPart = null;
                if (partBank.TryGetValue(SECTIONPLANE_BORDER + pIndex, out adjacentPart))
                {
                    adjacentPart.Dispose();
                    partBank.Remove(SECTIONPLANE_BORDER + pIndex);
                }
            }
        }

        /// <summary>
        /// Remove all parts in the PartBank and toss them
        /// </summary>
        internal void DisposeAllCrossSectionParts(Device pDevice)
        {
            // A null device is ignored.
            if (pDevice == null)
            {
                return;
            }
            if (this.m_DevicePartBank.ContainsKey(pDevice))
            {
                // Parts are disposed and then dropped from the bank.
                foreach (APart3D part in this.m_DevicePartBank[pDevice].Values)
                {
                    part.Dispose();
                }
                this.m_DevicePartBank.Remove(pDevice);
            }
            // Also drops the border flags for indices 0 to 5 of this device.
            for (int i = 0; i < 6; i++)
            {
                int flag = this.getInternalCrossSectionFlag(pDevice, i);
                if (this.m_DrawCrossSectionBorder.ContainsKey(flag))
                {
                    this.m_DrawCrossSectionBorder.Remove(flag);
                }
            }
        }

        internal void SectionBoxPartsAreKaput()
        {
            // Disposes the intersection parts of indices 0 to 5 on every device.
            for (int i = 0; i < 6; i++)
            {
                this.DisposeSectionBoxIntersectionParts(i);
            }
        }

        internal void DisposeSectionBoxIntersectionParts(int pIndex)
        {
            APart3D adjacentPart;
            // Uses the same intersection keys as plane mode, so index 2 also clears a plane's
            // "SECTIONPLANE_INTERSECTION2" part.
            foreach (var pDictionary in this.m_DevicePartBank.Values)
            {
                adjacentPart = null;
                if (pDictionary.TryGetValue(SECTIONPLANE_INTERSECTION + pIndex, out adjacentPart))
                {
                    adjacentPart.Dispose();
                    pDictionary.Remove(SECTIONPLANE_INTERSECTION + pIndex);
                }
            }
        }
    }
}
