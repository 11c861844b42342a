/*
 * Manages cross-sectioning of a 3D view in one of two modes, a list of independent section planes
 * or a section box. It also reads 3D activation and animation-style settings from PDF dictionaries
 * and uses a timer to cycle through an annotation's views. CrossSectionManager owns the
 * SectionPlane list and the optional SectionBox, forwards rebuild, draw, selection and render
 * calls to them according to mCurrentType, and turns each plane's Enabled flag into a clip-plane
 * bitmask for renderers. It keeps a string-keyed registry of helper parts that are registered and
 * disposed through it, along with saved selection flags for parts that were disposed. A mouse drag
 * runs BeginInteraction or HitTest, then ContinueInteraction, then EndInteraction, and
 * mActivePlane carries the plane being moved between those calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX;
using System.Drawing;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.BB3D.Renderers;
using DradeZa.PDFGraphics3D;

namespace Mirilix.Framework.View.BB3D {
  /// <summary>
  /// mSectionPlanes stays null until a mode is enabled or cross sections are loaded, so most
  /// members check it first and do nothing while it is null.
  /// </summary>
  public class CrossSectionManager {
    public enum CrossSectionType : int
    {
      SectionPlane = 0,
      SectionBox = 1,
    }
    /// <summary>
    /// Keys into mParts; plane keys get the plane index appended, so SECTIONPLANE + 2 gives
    /// "SECTIONPLANE2" and each plane's parts stay apart.
    /// </summary>
    public const string SECTIONPLANE = "SECTIONPLANE";
    public const string SECTIONPLANE_INTERSECTION = "SECTIONPLANE_INTERSECTION";
    public const string SECTIONPLANE_BORDER = "SECTIONPLANE_BORDER";
    public const string SECTIONPLANE_TRANSFORMER = "SECTIONPLANE_TRANSFORMER";
    public const string SECTIONBOX = "SECTIONBOX";
    private RenderState3D mRenderState;
    private List<SectionPlane> mSectionPlanes;
    private bool mEnabled;
    private CrossSectionManager.CrossSectionType mCurrentType;
    /// <summary>
    /// Helper parts registered by key through SetPart; SetPart and the Dispose methods dispose
    /// entries when they are replaced or released, while RemovePart drops an entry without
    /// disposing it.
    /// </summary>
    private Dictionary<string, APart3D> mParts;
    /// <summary>
    /// Selection flags saved at the moment a part is disposed, keyed by GetSelectionKey, so the
    /// state can still be read after the part is gone.
    /// </summary>
    private Dictionary<int, bool> mPartSelection;
    private SectionBox mSectionBox;
    /// <summary>
    /// Plane being dragged; it is non-null only between a hit at the start of an interaction and
    /// EndInteraction, which is what MidInteraction reports.
    /// </summary>
    private SectionPlane mActivePlane;
    public CrossSectionManager.CrossSectionType CurrentType { get { return mCurrentType; } }
    public List<SectionPlane> SectionPlaneList { get { return mSectionPlanes; } }
    public SectionBox SectionBox { get { return mSectionBox; } }
    public bool MidInteraction { get { return mActivePlane != null; } }
    public RenderState3D RenderState { get { return mRenderState; } }
    /// <summary>
    /// Starts in plane mode with no planes and no box; both stay absent until EnableSectionPlane,
    /// EnableSectionBox or LoadCrossSections creates them.
    /// </summary>
    public CrossSectionManager(RenderState3D pRenderState) {
      mRenderState = pRenderState;
      mSectionPlanes = null;
      mEnabled = false;
      mCurrentType = CrossSectionType.SectionPlane;
      mSectionBox = null;
      mActivePlane = null;
      mParts = new Dictionary<string, APart3D>();
      mPartSelection = new Dictionary<int, bool>();
    }
    /// <summary>
    /// Releases the graphics of every plane and of the box but keeps the objects and the list
    /// themselves.
    /// </summary>
    public void ReleaseGraphics() {
      if (mSectionPlanes != null && mSectionPlanes.Count > 0) {
        for (int i = 0; i < mSectionPlanes.Count; i++) {
          mSectionPlanes[i].ReleaseParts();
        }
      }
      if (mSectionBox != null) {
        mSectionBox.ReleaseParts();
      }
    }
    /// <summary>
    /// Only the structure matching mCurrentType is rebuilt: planes rebuild themselves, while the
    /// box releases its parts and builds them again from pParts with pRenderer.
    /// </summary>
    public void Rebuild(A3DRenderer pRenderer, APart3D pParts, bool pMidInteraction) {
      switch (mCurrentType) {
        case CrossSectionType.SectionPlane:
          if (mSectionPlanes != null) {
            foreach (SectionPlane plane in mSectionPlanes) {
              plane.Rebuild(pParts, pMidInteraction);
            }
          }
          break;
        case CrossSectionType.SectionBox:
          if (mSectionBox != null) {
            mSectionBox.ReleaseParts();
            mSectionBox.BuildParts(pRenderer, pParts);
          }
          break;
      }
    }
    /// <summary>
    /// Planes and the box are cloned with the new manager as owner; the part registry and saved
    /// selection flags are not copied but start empty from the constructor, and any drag in
    /// progress is dropped.
    /// </summary>
    public CrossSectionManager Clone(RenderState3D pRenderState) {
      CrossSectionManager clone = new CrossSectionManager(pRenderState);
      if (mSectionPlanes != null) {
        clone.mSectionPlanes = new List<SectionPlane>(mSectionPlanes.Count);
        foreach (SectionPlane plane in mSectionPlanes) {
          clone.mSectionPlanes.Add(plane.Clone(clone));
        }
      }
      clone.mEnabled = mEnabled;
      clone.mCurrentType = mCurrentType;
      if (mSectionBox != null) {
        clone.mSectionBox = mSectionBox.Clone(clone);
      }
      clone.mActivePlane = null;
      return clone;
    }
    /// <summary>
    /// True when at least one plane is enabled; the box has no flag of its own here, so in box mode
    /// the answer depends only on what mSectionPlanes holds.
    /// </summary>
    public bool IsCrossSectionEnabled {
      get {
        if (mSectionPlanes != null) {
          foreach (SectionPlane plane in mSectionPlanes) {
            if (plane.Enabled) {
              return true;
            }
          }
        }
        return false;
      }
    }
    /// <summary>
    /// Returns false whenever nothing is enabled, even if a plane or the box has Selected set.
    /// </summary>
    public bool IsCrossSectionSelected {
      get {
        if (IsCrossSectionEnabled) {
          switch (mCurrentType) {
            case CrossSectionType.SectionBox:
              return mSectionBox.Selected;
            case CrossSectionType.SectionPlane:
              foreach (SectionPlane plane in mSectionPlanes) {
                if (plane.Selected) {
                  return true;
                }
              }
              return false;
          }
        }
        return false;
      }
    }
    /// <summary>
    /// Gives every plane the same enabled state, then rebuilds the clip mask on the group's
    /// renderers without applying plane geometry again.
    /// </summary>
    public void SetEnabled(APart3D pPartGroup, bool pEnable) {
      if (mSectionPlanes != null && mSectionPlanes.Count > 0) {
        foreach (SectionPlane plane in mSectionPlanes) {
          plane.Enabled = pEnable;
        }
      }
      Activate(pPartGroup, false);
    }
    /// <summary>
    /// Switching from box mode, or having no planes, discards the current section and starts over
    /// with one plane at index 0 that is enabled regardless of pEnable.
    /// </summary>
    public void EnableSectionPlane(APart3D pPartGroup, bool pEnable) {
      if (pPartGroup == null) {
        return;
      }
      if (mCurrentType != CrossSectionType.SectionPlane || mSectionPlanes == null || mSectionPlanes.Count == 0) {
        DockTabModel3DTree modelTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
        // Computed before mCurrentType changes, so the model tree panel is toggled only when
        // coming from box mode, not when plane mode merely had no planes.
        bool togglePanel = modelTree != null && mCurrentType != CrossSectionType.SectionPlane;
        ReleaseGraphics();
        mCurrentType = CrossSectionType.SectionPlane;
        pEnable = true;
        mSectionPlanes = new List<SectionPlane>();
        SectionPlane plane = new SectionPlane(this, pPartGroup, 0);
        mSectionPlanes.Add(plane);
        SetCurrentCrossSectionIndex(0);
        plane.Apply(pPartGroup, false);
        if (togglePanel) {
          modelTree.ToggleCrossSectionPanel();
        }
      }
      SetEnabled(pPartGroup, pEnable);
    }
    /// <summary>
    /// A new box is created when not already in box mode or when the plane list or box is missing;
    /// the plane list is replaced by an empty one with room for six, the enable flag is forced to
    /// true, and the panel toggles only when the mode actually changes.
    /// </summary>
    public void EnableSectionBox(APart3D pPartGroup, bool pEnable) {
      if (pPartGroup == null) {
        return;
      }
      if (mCurrentType != CrossSectionType.SectionBox || mSectionPlanes == null || mSectionBox == null) {
        DockTabModel3DTree modelTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
        bool togglePanel = modelTree != null && mCurrentType != CrossSectionType.SectionBox;
        ReleaseGraphics();
        mCurrentType = CrossSectionType.SectionBox;
        pEnable = true;
        mSectionPlanes = new List<SectionPlane>(6);
        mSectionBox = new SectionBox(pPartGroup, this);
        if (togglePanel) {
          modelTree.ToggleCrossSectionPanel();
        }
      }
      SetEnabled(pPartGroup, pEnable);
    }
    /// <summary>
    /// Returns the nearest hit part of the active mode and its distance; in plane mode the hit
    /// plane also becomes the current and only selected plane. With no hit pDistance ends as
    /// double.MaxValue, except without a plane list, where it keeps its initial value.
    /// </summary>
    public APart3D SelectPart(View3DSelectRay pViewSelectRay, out double pDistance) {
      pDistance = 3.4028234663852886e+38;
      if (mSectionPlanes == null) {
        return null;
      }
      switch (mCurrentType) {
        case CrossSectionType.SectionPlane: {
          int selectedIndex = -1;
          APart3D closestPart = null;
          double closestDistance = double.MaxValue;
          foreach (SectionPlane plane in mSectionPlanes) {
            // pDistance serves as scratch for each plane and is replaced by the closest distance
            // after the loop; for example, hits at 5 and 3 select the plane at distance 3.
            APart3D part = plane.SelectPart(pViewSelectRay, out pDistance);
            if (part != null && pDistance < closestDistance) {
              selectedIndex = plane.Index;
              closestPart = part;
              closestDistance = pDistance;
            }
          }
          if (selectedIndex > -1) {
            SetCurrentCrossSectionIndex(selectedIndex);
            // Deselect clears every plane and the box first, so only the winning plane is left
            // selected.
            Deselect();
            SelectSectionPlane(selectedIndex);
          }
          pDistance = closestDistance;
          return closestPart;
        }
        case CrossSectionType.SectionBox: {
          APart3D closestPart = null;
          double closestDistance = double.MaxValue;
          // The box is tested as a single target; a hit deselects everything before marking the
          // box selected.
          APart3D part = mSectionBox.SelectPart(pViewSelectRay, out pDistance);
          if (part != null && pDistance < closestDistance) {
            closestPart = part;
            closestDistance = pDistance;
          }
          if (closestPart != null) {
            Deselect();
            mSectionBox.Selected = true;
          }
          pDistance = closestDistance;
          return closestPart;
        }
        default:
          return null;
      }
    }
    public void Deselect() {
      if (mSectionPlanes != null) {
        foreach (SectionPlane plane in mSectionPlanes) {
          plane.Selected = false;
        }
      }
      if (mSectionBox != null) {
        mSectionBox.Deselect();
      }
    }
    /// <summary>
    /// Draws nothing unless there are planes and a part tree; in box mode the box is drawn only
    /// while some plane is enabled, so a box with an empty plane list is not drawn.
    /// </summary>
    public void Draw(APart3D pParts, RenderState3D pRenderState, bool pMidInteraction = false) {
      if (mSectionPlanes != null && mSectionPlanes.Count > 0 && pParts != null) {
        switch (mCurrentType) {
          case CrossSectionType.SectionPlane:
            foreach (SectionPlane plane in mSectionPlanes) {
              plane.Draw(pParts, pRenderState, pMidInteraction);
            }
            break;
          case CrossSectionType.SectionBox:
            if (IsCrossSectionEnabled && mSectionBox != null) {
              mSectionBox.Draw(pParts, pRenderState);
            }
            break;
        }
      }
    }
    /// <summary>
    /// Builds a bitmask with one bit per enabled plane at that plane's Index and sends it to every
    /// renderer of the group; planes 0 and 2 enabled with plane 1 disabled gives 1 | 4 = 5. With
    /// pApply each plane is first applied to the group.
    /// </summary>
    public void Activate(APart3D pPartGroup, bool pApply) {
      if (mSectionPlanes != null && pPartGroup != null) {
        int clipPlanes = 0;
        foreach (SectionPlane plane in mSectionPlanes) {
          if (pApply) {
            plane.Apply(pPartGroup, false);
          }
          clipPlanes |= (plane.Enabled ? 1 : 0) << plane.Index;
        }
        foreach (A3DRenderer renderer in pPartGroup.Renderers) {
          renderer.EnableClipPlane(clipPlanes);
        }
      }
    }
    /// <summary>
    /// Builds the same mask as the group overload, for a single renderer and without applying
    /// planes.
    /// </summary>
    public void Activate(A3DRenderer pRenderer) {
      if (mSectionPlanes != null && pRenderer != null) {
        int clipPlanes = 0;
        foreach (SectionPlane plane in mSectionPlanes) {
          clipPlanes |= (plane.Enabled ? 1 : 0) << plane.Index;
        }
        pRenderer.EnableClipPlane(clipPlanes);
      }
    }
    public void Deactivate(A3DRenderer pRenderer) {
      pRenderer.DisableClipPlane();
    }
    /// <summary>
    /// Like Activate, but planes that are transforming are left out of the mask, so a plane being
    /// moved does not clip the selection pass.
    /// </summary>
    public void ActivateSelection(A3DRenderer pRenderer) {
      if (mSectionPlanes != null) {
        int clipPlanes = 0;
        foreach (SectionPlane plane in mSectionPlanes) {
          int enabled = (!plane.Enabled || plane.IsTransforming()) ? 0 : 1;
          clipPlanes |= enabled << plane.Index;
        }
        pRenderer.EnableClipPlane(clipPlanes);
      }
    }
    internal void SnapToMaxOffset(Part3DGroup pPartGroup) {
      if (mSectionPlanes != null && mSectionPlanes.Count > 0) {
        for (int i = 0; i < mSectionPlanes.Count; i++) {
          mSectionPlanes[i].SnapToMaxOffset(pPartGroup);
        }
      }
    }
    /// <summary>
    /// Clears the Selected flag of plane pIndex's registered part when one exists and does nothing
    /// otherwise.
    /// </summary>
    internal void DeselectSectionPlanePart(int pIndex) {
      APart3D part = null;
      if (mParts.TryGetValue(SECTIONPLANE + pIndex, out part)) {
        part.Selected = false;
      }
    }
    internal void DeselectSectionBoxPart() {
      APart3D part = null;
      if (mParts.TryGetValue(SECTIONBOX, out part)) {
        part.Selected = false;
      }
    }
    /// <summary>
    /// Returns null for a missing list or an index outside 0 to Count - 1 instead of throwing.
    /// </summary>
    internal SectionPlane GetSectionPlane(int pIndex) {
      if (mSectionPlanes != null && pIndex >= 0 && pIndex < mSectionPlanes.Count) {
        return mSectionPlanes[pIndex];
      }
      return null;
    }
    /// <summary>
    /// In plane mode only selected planes are tested, in box mode every plane; the first hit in
    /// list order wins, and it is whatever the plane's HitTest returns.
    /// </summary>
    internal SectionPlane HitTestSectionPlane(System.Drawing.Point pPoint, bool pHover) {
      if (mSectionPlanes != null) {
        foreach (SectionPlane plane in mSectionPlanes) {
          if (plane.Selected || mCurrentType == CrossSectionType.SectionBox) {
            SectionPlane hit = plane.HitTest(mRenderState, pPoint, pHover);
            if (hit != null) {
              return hit;
            }
          }
        }
      }
      return null;
    }
    /// <summary>
    /// Does nothing when the tab looked up is not a DockTabModel3DTree, since the as cast then
    /// yields null.
    /// </summary>
    private void SetCurrentCrossSectionIndex(int pIndex) {
      DockTabModel3DTree modelTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
      if (modelTree != null) {
        modelTree.SetCurrentCrossSectionIndex(pIndex);
      }
    }
    /// <summary>
    /// No range check; pIndex must be a valid position in mSectionPlanes.
    /// </summary>
    private void SelectSectionPlane(int pIndex) {
      mSectionPlanes[pIndex].Selected = true;
    }
    /// <summary>
    /// Renders only when at least one plane reports NeedsRender, and then renders every plane, not
    /// just those that asked; true tells the caller that rendering happened.
    /// </summary>
    internal bool RenderSectionPlanes(A3DRenderer pRenderer) {
      if (mSectionPlanes != null && pRenderer != null) {
        bool needsRender = false;
        foreach (SectionPlane plane in mSectionPlanes) {
          needsRender |= plane.NeedsRender();
        }
        if (!needsRender) {
          return false;
        }
        foreach (SectionPlane plane in mSectionPlanes) {
          plane.Render(pRenderer);
        }
        return true;
      }
      return false;
    }
    internal void RenderSectionPlaneOutlines(A3DRenderer pRenderer) {
      if (mSectionPlanes != null && pRenderer != null) {
        foreach (SectionPlane plane in mSectionPlanes) {
          plane.RenderOutline(pRenderer);
        }
      }
    }
    /// <summary>
    /// Once any plane is enabled, every plane is added to the ray, enabled or not.
    /// </summary>
    internal void AddClipPlanes(View3DSelectRay pViewSelectRay) {
      if (mSectionPlanes != null && IsCrossSectionEnabled) {
        foreach (SectionPlane plane in mSectionPlanes) {
          pViewSelectRay.AddClipPlane(plane);
        }
      }
    }
    /// <summary>
    /// Records the plane hit at the start of a drag; with no plane enabled no drag can start.
    /// </summary>
    internal void BeginInteraction(System.Drawing.Point pPoint, float pX, float pY, bool pHover) {
      if (IsCrossSectionEnabled) {
        mActivePlane = HitTestSectionPlane(pPoint, pHover);
        return;
      }
      mActivePlane = null;
    }
    /// <summary>
    /// Moves the active plane; in box mode the box parts are rebuilt from pParts[0] after each
    /// move, so pParts must not be empty then.
    /// </summary>
    internal void ContinueInteraction(List<APart3D> pParts, System.Drawing.Point pStart, System.Drawing.Point pEnd, RenderState3D pRenderState) {
      if (mActivePlane != null) {
        mActivePlane.Move(pParts, pStart, pEnd, pRenderState);
        if (mCurrentType == CrossSectionType.SectionBox) {
          mSectionBox.ReleaseParts();
          mSectionBox.BuildParts(pRenderState.Renderer, pParts[0]);
        }
      }
    }
    /// <summary>
    /// Expects mActivePlane to be set by an earlier hit; clearing it afterwards makes
    /// MidInteraction false again.
    /// </summary>
    internal void EndInteraction(List<APart3D> pParts) {
      mActivePlane.EndMove(pParts);
      mActivePlane = null;
    }
    internal bool HitTest(System.Drawing.Point pPoint) {
      // While a drag is active this always reports a hit, and the active plane is kept when the
      // new hit test misses.
      if (mActivePlane != null) {
        SectionPlane current = HitTestSectionPlane(pPoint, false);
        if (current != null) {
          mActivePlane = current;
        }
        return true;
      }
      // Outside a drag the hit result becomes the active plane, so a miss clears it.
      SectionPlane hit = HitTestSectionPlane(pPoint, false);
      mActivePlane = hit;
      return hit != null;
    }
    /// <summary>
    /// Box mode never resets; in plane mode each selected plane's transform is reset and its parts
    /// updated, and the result tells whether any plane was reset.
    /// </summary>
    internal bool ResetSelectedPlanes() {
      bool reset = false;
      if (mSectionPlanes == null || mCurrentType == CrossSectionType.SectionBox) {
        return false;
      }
      foreach (SectionPlane plane in mSectionPlanes) {
        if (plane.Selected) {
          plane.ResetTransform();
          plane.UpdateParts();
          reset = true;
        }
      }
      return reset;
    }
    /// <summary>
    /// Performs the same steps as ResetSelectedPlanes.
    /// </summary>
    internal bool ResetSelectedPlaneTransforms() {
      bool reset = false;
      if (mSectionPlanes == null || mCurrentType == CrossSectionType.SectionBox) {
        return false;
      }
      foreach (SectionPlane plane in mSectionPlanes) {
        if (plane.Selected) {
          plane.ResetTransform();
          plane.UpdateParts();
          reset = true;
        }
      }
      return reset;
    }
    /// <summary>
    /// Offsets indices by 7: planes 0 to 5 map to keys 7 to 12, and the box uses index 6 and so key
    /// 13, which it would share with a plane at index 6.
    /// </summary>
    private int GetSelectionKey(int pIndex) {
      return 7 + pIndex;
    }
    /// <summary>
    /// Reports false when no flag has been saved, since TryGetValue then leaves the default false.
    /// </summary>
    internal bool IsSectionBoxPartSelected() {
      bool selected = false;
      mPartSelection.TryGetValue(GetSelectionKey(6), out selected);
      return selected;
    }
    /// <summary>
    /// Adds or overwrites the saved flag under the box key.
    /// </summary>
    internal void SetSectionBoxPartSelected(bool pSelected) {
      int key = GetSelectionKey(6);
      if (!mPartSelection.ContainsKey(key)) {
        mPartSelection.Add(key, pSelected);
        return;
      }
      mPartSelection[key] = pSelected;
    }
    internal bool IsSectionPlanePartSelected(int pIndex) {
      bool selected = false;
      mPartSelection.TryGetValue(GetSelectionKey(pIndex), out selected);
      return selected;
    }
    internal void SetSectionPlanePartSelected(int pIndex, bool pSelected) {
      int key = GetSelectionKey(pIndex);
      if (!mPartSelection.ContainsKey(key)) {
        mPartSelection.Add(key, pSelected);
        return;
      }
      mPartSelection[key] = pSelected;
    }
    /// <summary>
    /// Box mode asks the box and plane mode asks only plane 0; the result is false, and pDistance
    /// stays 100000, when that object is absent.
    /// </summary>
    internal bool GetDistance(Mirilix.NORTEVEX.BBMatrix44 pMatrix, Mirilix.NORTEVEX.BBVector3 pPoint, out double pDistance) {
      pDistance = 100000d;
      if (mCurrentType == CrossSectionType.SectionBox) {
        if (mSectionBox != null) {
          mSectionBox.GetDistance(pMatrix, pPoint, out pDistance);
          return true;
        }
        return false;
      }
      SectionPlane plane = GetSectionPlane(0);
      if (plane != null) {
        plane.GetDistance(pMatrix, pPoint, out pDistance);
        return true;
      }
      return false;
    }
    internal APart3D GetPart(string pKey) {
      APart3D part = null;
      mParts.TryGetValue(pKey, out part);
      return part;
    }
    /// <summary>
    /// A null part is ignored and any existing entry is kept; otherwise a part already under the
    /// key is disposed before the new one takes its place, so each key holds at most one part.
    /// </summary>
    internal void SetPart(string pKey, APart3D pPart) {
      if (pPart == null) {
        return;
      }
      if (mParts.ContainsKey(pKey)) {
        mParts[pKey].Dispose();
        mParts.Remove(pKey);
      }
      mParts.Add(pKey, pPart);
    }
    /// <summary>
    /// Drops the entry without disposing it, leaving the part with the caller.
    /// </summary>
    internal void RemovePart(string pKey) {
      mParts.Remove(pKey);
    }
    /// <summary>
    /// Saves the box part's Selected flag before disposing it, so IsSectionBoxPartSelected can
    /// still report it afterwards.
    /// </summary>
    internal void DisposeSectionBoxPart() {
      APart3D part = null;
      if (mParts.TryGetValue(SECTIONBOX, out part)) {
        SetSectionBoxPartSelected(part.Selected);
        part.Dispose();
        mParts.Remove(SECTIONBOX);
      }
    }
    /// <summary>
    /// Disposes plane pIndex's intersection, plane and border parts, each only if registered; only
    /// the plane part's selection is saved.
    /// </summary>
    internal void DisposeSectionPlaneParts(int pIndex) {
      APart3D part = null;
      if (mParts.TryGetValue(SECTIONPLANE_INTERSECTION + pIndex, out part)) {
        part.Dispose();
        mParts.Remove(SECTIONPLANE_INTERSECTION + pIndex);
      }
      part = null;
      if (mParts.TryGetValue(SECTIONPLANE + pIndex, out part)) {
        SetSectionPlanePartSelected(pIndex, part.Selected);
        part.Dispose();
        mParts.Remove(SECTIONPLANE + pIndex);
      }
      part = null;
      if (mParts.TryGetValue(SECTIONPLANE_BORDER + pIndex, out part)) {
        part.Dispose();
        mParts.Remove(SECTIONPLANE_BORDER + pIndex);
      }
    }
    /// <summary>
    /// Covers intersection indices 0 through 5 whatever the number of planes.
    /// </summary>
    internal void DisposeIntersectionParts() {
      for (int i = 0; i < 6; i++) {
        DisposeIntersectionPart(i);
      }
    }
    internal void DisposeIntersectionPart(int pIndex) {
      APart3D part;
      if (mParts.TryGetValue(SECTIONPLANE_INTERSECTION + pIndex, out part)) {
        part.Dispose();
        mParts.Remove(SECTIONPLANE_INTERSECTION + pIndex);
      }
    }
    /// <summary>
    /// Replaces all sections with planes built from pCrossSections, each taking its list position
    /// as Index. Exactly six entries are offered to SectionBox.BuildFromList, and box mode is used
    /// only if that returns a box; otherwise the six stay as planes.
    /// </summary>
    internal void LoadCrossSections(IReadOnlyList<CrossSection3D> pCrossSections) {
      ReleaseGraphics();
      mSectionBox = null;
      mSectionPlanes = pCrossSections.Select(new Func<CrossSection3D, int, SectionPlane>(CreateSectionPlane)).ToList();
      mCurrentType = CrossSectionType.SectionPlane;
      if (mSectionPlanes.Count == 6) {
        mSectionBox = SectionBox.BuildFromList(this);
        if (mSectionBox != null) {
          mCurrentType = CrossSectionType.SectionBox;
        }
      }
    }
    private SectionPlane CreateSectionPlane(CrossSection3D pCrossSection, int pIndex) {
      return new SectionPlane(this, pCrossSection, pIndex);
    }
  } // CrossSectionManager
} // Mirilix.Framework.View.BB3D
namespace DradeZa.PDFGraphics3D {
  /// <summary>
  /// Holds an annotation's 3D activation settings; values start at the defaults of the first
  /// constructor and are overwritten only by entries the dictionary constructor recognises.
  /// </summary>
  public class Activation3D {
    public enum ActivationEnum : int
    {
      PageOpen = 0,
      PageVisible = 1,
      Explicitly = 2,
    }
    public enum DeactivationEnum : int
    {
      PageClose = 0,
      PageInvisible = 1,
      Explicitly = 2,
    }
    public enum ActivationActionEnum : int
    {
      Instantiated = 0,
      Live = 1,
      Uninstantiated = 2,
    }
    private DradeZa.PDFTypes.PDFDictionary mDict;
    private DradeZa.Annotations.Annotation3D mAnnotation3D;
    private Activation3D.ActivationEnum mActivation;
    private Activation3D.ActivationActionEnum mActivationAction;
    private Activation3D.DeactivationEnum mDeactivation;
    private Activation3D.ActivationActionEnum mDeactivationAction;
    private bool mShowToolbar;
    private bool mShowNavigationPane;
    private bool mTransparent;
    /// <summary>
    /// The dictionary is written only when this object was built from one; the document is marked
    /// modified before the entry is written, and setting the same value again does nothing.
    /// </summary>
    public bool Transparent {
      get { return mTransparent; }
      set {
        if (mTransparent != value) {
          mTransparent = value;
          if (mDict != null) {
            mAnnotation3D.Document.MarkModified(mDict);
            mDict["Transparent"] = new DradeZa.PDFTypes.PDFBool(mTransparent);
          }
        }
      }
    }
    /// <summary>
    /// Writes only the A and AIS entries, which the dictionary constructor reads as PageVisible and
    /// Instantiated; the other entries stay absent, so readers keep their defaults for them.
    /// </summary>
    internal static DradeZa.PDFTypes.PDFDictionary CreateDefaultDictionary() {
      DradeZa.PDFTypes.PDFDictionary dict = new DradeZa.PDFTypes.PDFDictionary();
      dict["A"] = new DradeZa.PDFTypes.PDFName("PV", false);
      dict["AIS"] = new DradeZa.PDFTypes.PDFName("I", false);
      return dict;
    }
    internal Activation3D(DradeZa.Annotations.Annotation3D pAnnotation3D) {
      mAnnotation3D = pAnnotation3D;
      mActivation = ActivationEnum.Explicitly;
      mActivationAction = ActivationActionEnum.Live;
      mDeactivation = DeactivationEnum.PageInvisible;
      mDeactivationAction = ActivationActionEnum.Uninstantiated;
      mShowToolbar = true;
      mShowNavigationPane = false;
      mTransparent = false;
    }
    /// <summary>
    /// A missing dictionary, annotation or document leaves every default; each entry is resolved
    /// through the document, and unknown names or values of another type keep the default.
    /// </summary>
    internal Activation3D(DradeZa.Annotations.Annotation3D pAnnotation3D, DradeZa.PDFTypes.PDFDictionary pDict) : this(pAnnotation3D) {
      if (pDict == null || mAnnotation3D == null) {
        return;
      }
      mDict = pDict;
      Document document = mAnnotation3D.Document;
      if (document == null) {
        return;
      }
      DradeZa.PDFTypes.PDFName activation = document.Resolve(pDict["A"]) as DradeZa.PDFTypes.PDFName;
      if (activation != null) {
        switch (activation.Value) {
          case "PO": mActivation = ActivationEnum.PageOpen; break;
          case "PV": mActivation = ActivationEnum.PageVisible; break;
          case "XA": mActivation = ActivationEnum.Explicitly; break;
        }
      }
      DradeZa.PDFTypes.PDFName activationAction = document.Resolve(pDict["AIS"]) as DradeZa.PDFTypes.PDFName;
      if (activationAction != null) {
        switch (activationAction.Value) {
          case "I": mActivationAction = ActivationActionEnum.Instantiated; break;
          case "L": mActivationAction = ActivationActionEnum.Live; break;
        }
      }
      DradeZa.PDFTypes.PDFName deactivation = document.Resolve(pDict["D"]) as DradeZa.PDFTypes.PDFName;
      if (deactivation != null) {
        switch (deactivation.Value) {
          case "PC": mDeactivation = DeactivationEnum.PageClose; break;
          case "PI": mDeactivation = DeactivationEnum.PageInvisible; break;
          case "XD": mDeactivation = DeactivationEnum.Explicitly; break;
        }
      }
      DradeZa.PDFTypes.PDFName deactivationAction = document.Resolve(pDict["DIS"]) as DradeZa.PDFTypes.PDFName;
      if (deactivationAction != null) {
        switch (deactivationAction.Value) {
          case "I": mDeactivationAction = ActivationActionEnum.Instantiated; break;
          case "L": mDeactivationAction = ActivationActionEnum.Live; break;
          case "U": mDeactivationAction = ActivationActionEnum.Uninstantiated; break;
        }
      }
      DradeZa.PDFTypes.PDFBool toolbar = document.Resolve(pDict["TB"]) as DradeZa.PDFTypes.PDFBool;
      if (toolbar != null) {
        mShowToolbar = toolbar.Value;
      }
      DradeZa.PDFTypes.PDFBool navigationPane = document.Resolve(pDict["NP"]) as DradeZa.PDFTypes.PDFBool;
      if (navigationPane != null) {
        mShowNavigationPane = navigationPane.Value;
      }
      // Transparent comes from the entry, or becomes false when the entry is absent or not a
      // boolean.
      DradeZa.PDFTypes.PDFBool transparent = document.Resolve(pDict["Transparent"]) as DradeZa.PDFTypes.PDFBool;
      if (transparent != null) {
        mTransparent = transparent.Value;
        return;
      }
      mTransparent = false;
    }
    private Activation3D.ActivationEnum Activation { get { return mActivation; } }
    private Activation3D.ActivationActionEnum ActivationAction { get { return mActivationAction; } }
    private Activation3D.DeactivationEnum Deactivation { get { return mDeactivation; } }
    private Activation3D.ActivationActionEnum DeactivationAction { get { return mDeactivationAction; } }
    private bool ShowToolbar { get { return mShowToolbar; } }
    private bool ShowNavigationPane { get { return mShowNavigationPane; } }
  } // Activation3D
  /// <summary>
  /// Animation settings read from the Subtype, PC and TM entries.
  /// </summary>
  public class AnimationStyle3D
  {
    private DradeZa.Annotations.Annotation3D mAnnotation3D;
    private AnimationStyle3D.AnimationStyleEnum mAnimationStyle;
    private int mPlayCount;
    private float mTimeMultiplier;
    public AnimationStyle3D.AnimationStyleEnum AnimationStyle { get { return mAnimationStyle; } }
    public enum AnimationStyleEnum : int
    {
      None = 0,
      Linear = 1,
      Oscillating = 2,
    }
    public AnimationStyle3D(DradeZa.Annotations.Annotation3D pAnnotation3D) {
      mAnnotation3D = pAnnotation3D;
      mAnimationStyle = AnimationStyleEnum.None;
      mPlayCount = 0;
      mTimeMultiplier = 1f;
    }
    /// <summary>
    /// Defaults are no animation, play count 0 and time multiplier 1; each is kept when its entry
    /// is absent or of another type, or when the annotation or document is missing.
    /// </summary>
    internal AnimationStyle3D(DradeZa.Annotations.Annotation3D pAnnotation3D, DradeZa.PDFTypes.PDFDictionary pDict) : this(pAnnotation3D) {
      if (pDict == null || mAnnotation3D == null) {
        return;
      }
      Document document = mAnnotation3D.Document;
      if (document == null) {
        return;
      }
      DradeZa.PDFTypes.PDFName subtype = document.Resolve(pDict["Subtype"]) as DradeZa.PDFTypes.PDFName;
      if (subtype != null) {
        switch (subtype.Value) {
          case "None": mAnimationStyle = AnimationStyleEnum.None; break;
          case "Linear": mAnimationStyle = AnimationStyleEnum.Linear; break;
          case "Oscillating": mAnimationStyle = AnimationStyleEnum.Oscillating; break;
        }
      }
      DradeZa.PDFTypes.PDFNumber number = document.Resolve(pDict["PC"]) as DradeZa.PDFTypes.PDFNumber;
      if (number != null) {
        mPlayCount = number.ValueInt;
      }
      number = document.Resolve(pDict["TM"]) as DradeZa.PDFTypes.PDFNumber;
      if (number != null) {
        mTimeMultiplier = number.ValueFloat;
      }
    }
  } // AnimationStyle3D
} // DradeZa.PDFGraphics3D
namespace Mirilix.Framework.View.BB3D.Animation {
  /// <summary>
  /// Cycles through the annotation's views on a Windows Forms timer, forward or in reverse, and
  /// stops the animation engine at the end unless Loop is set, which it is not at first.
  /// </summary>
  public class AnimationCycleViews
  {
    private CommandCenter3D mCommandCenter;
    private System.Windows.Forms.Timer mTimer;
    private int mCurrentIndex;
    private bool mLoop;
    private bool mReverse;
    public string Name { get { return AnimationName; } }
    public bool Loop { get { return mLoop; } set { mLoop = value; } }
    public static readonly string AnimationName = Mirilix.Properties.Resources.StrCycleViews;
    /// <summary>
    /// The timer starts at once with pDelayBetweenCycles as its interval in milliseconds, and one
    /// tick runs directly at the end, so the next view is shown without waiting.
    /// </summary>
    public AnimationCycleViews(CommandCenter3D pCommandCenter, bool pReverse, int pDelayBetweenCycles) {
      mCommandCenter = pCommandCenter;
      mCurrentIndex = -1;
      mReverse = pReverse;
      mTimer = new System.Windows.Forms.Timer();
      mTimer.Interval = pDelayBetweenCycles;
      mTimer.Tick += new System.EventHandler(OnTimerTick);
      mTimer.Start();
      int viewCount = (mCommandCenter != null && mCommandCenter.Annotation3D != null) ? mCommandCenter.Annotation3D.Views.Count : 0;
      if (viewCount <= mCurrentIndex) {
        mCurrentIndex = 0;
      }
      // Leaves mCurrentIndex at the position of the current view by counting up from -1 until the
      // names match. If the current view is the second of four, the index is 1, so the first tick
      // shows index 2 forward or 0 in reverse; with no match it ends at the last view.
      if (mCommandCenter != null && mCommandCenter.Annotation3D != null) {
        foreach (DradeZa.PDFGraphics3D.View3D view in mCommandCenter.Annotation3D.Views) {
          mCurrentIndex++;
          if (mCommandCenter.RenderState.CurrentView.InternalName == view.InternalName) {
            break;
          }
        }
      }
      OnTimerTick(null, null);
    }
    /// <summary>
    /// Stops and disposes the timer and drops the command center, after which ticks do nothing.
    /// </summary>
    public void Displose() {
      mCommandCenter = null;
      if (mTimer != null) {
        mTimer.Stop();
        mTimer.Dispose();
      }
      mTimer = null;
    }
    /// <summary>
    /// Steps one view and wraps or stops at the ends: going forward from the last of 4 views, index
    /// 4 wraps to 0 when looping and otherwise stops the engine without changing the view.
    /// Exceptions are reported instead of thrown, so the timer keeps running.
    /// </summary>
    private void OnTimerTick(object sender, System.EventArgs e) {
      try {
        if (mCommandCenter != null) {
          int viewCount = mCommandCenter.Annotation3D.Views.Count;
          if (mReverse) {
            mCurrentIndex--;
            if (mCurrentIndex < 0) {
              if (!mLoop) {
                mCommandCenter.AnimationEngine.Stop();
                return;
              }
              mCurrentIndex = viewCount - 1;
            }
          } else {
            mCurrentIndex++;
            if (mCurrentIndex >= viewCount) {
              if (!mLoop) {
                mCommandCenter.AnimationEngine.Stop();
                return;
              }
              mCurrentIndex = 0;
            }
          }
          mCommandCenter.SetAsCurrentView(mCommandCenter.Annotation3D.Views[mCurrentIndex], mCommandCenter.PartGroup, true);
        }
      } catch (System.Exception ex) {
        DradeZa.Util.PDFUtil.Report.Err(ex);
      }
    }
  } // AnimationCycleViews
} // Mirilix.Framework.View.BB3D.Animation
