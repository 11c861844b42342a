/*
 * Handles mouse editing of spaces, the closed curved shapes on the active page: selecting them,
 * Shift-toggling, dragging whole selections (reparenting them and possibly carrying them to
 * another page), dragging vertices and Bezier handles, and adding, removing or converting points.
 * A left press records the PDF point and calls FindSpace. A control-point hit clones the path into
 * a cached copy; a hit on the body captures the selected set, its siblings and its starting
 * parent. MouseMoveLeft edits the cached copy or updates a snapped current point, then invalidates
 * only the affected screen area. MouseUpLeft commits inside a batch space transaction and clears
 * the press state in a finally block. Paint draws moving spaces shifted by current-minus-press
 * offset and the pending path preview; selection state lives in the "Spaces" dock tab, reached
 * through wrappers that do nothing when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Spaces;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.User;
using DockTabSpacesOld = Mirilix.Framework.Tabs.DockTabSpaces;

namespace Mirilix.Windows.View.Input.Spaces
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Interaction state spans one press-move-release cycle: the press fields are filled by
    /// MouseDownLeft or DoStartMoving, read by MouseMoveLeft and Paint, and cleared by MouseUpLeft.
    /// </summary>
    internal class EditSpace : AInteraction
    {
        #region Fields
        /// <summary>
        /// The spaces being dragged or snapshotted for a Shift toggle; MouseMoveLeft only treats
        /// the gesture as a drag when this is non-null and not empty.
        /// </summary>
        private SpaceSet m_oMouseDownSpaces;
        /// <summary>
        /// Space hit by the latest left or right press; when non-null, MouseUpLeft handles the
        /// release itself instead of passing it to the base class.
        /// </summary>
        private Space m_oMouseDownSpacePrimary;
        /// <summary>
        /// Spaces on the drag's target page that are not being moved; FindParent tests against
        /// them, and CanMove recomputes them whenever the drag resolves to a different page.
        /// </summary>
        private SpaceSet m_oMouseDownSiblings;
        /// <summary>
        /// Parent found at zero offset when the drag starts; the commit reparents only if the
        /// parent at the final offset differs from this one or the page changed.
        /// </summary>
        private SpaceSet.ParentInfo m_oMouseMoveStartingParentInfo;
        /// <summary>
        /// Becomes true once the cursor has travelled 2 screen pixels from the press; while true,
        /// Paint offsets the moving spaces and hides their control points.
        /// </summary>
        private bool m_bMoving;
        /// <summary>
        /// Result of the latest CanMove during a drag; false makes Paint use a red pen and the
        /// cursor show as denied.
        /// </summary>
        private bool m_bCanMove;

        /// <summary>
        /// Which part of a space the press hit; None means the press is handled as a whole-space
        /// select or move.
        /// </summary>
        private ControlPointSelectionEnum m_eCPSelection;
        /// <summary>
        /// Path index of the hit vertex or handle; -1 when no control point was hit.
        /// </summary>
        private int m_iCPIndex;
        /// <summary>
        /// Clone of the primary space's path taken on a control-point press; drags edit this copy
        /// only, so the real path changes only on release after validation.
        /// </summary>
        private List<PolyPointItem> m_oCachedCPPath;
        /// <summary>
        /// Ctrl state captured at press time; when set, dragging a vertex pulls out handles instead
        /// of moving the vertex, and smooth-handle mirroring is skipped.
        /// </summary>
        private bool m_bConvertingPoint;

        /// <summary>
        /// Press location in PDF units; with the current point it forms the drag offset used by
        /// Paint, GetMovingBounds, CanMove and the commit.
        /// </summary>
        private BBPointF m_oMouseDownPDFPoint;
        /// <summary>
        /// Snapped PDF point of the drag; equal to the press point until the first move, giving a
        /// zero offset.
        /// </summary>
        private BBPointF m_oMouseCurrentPDFPoint;
        /// <summary>
        /// Page the drag currently resolves to; CanMove compares against it so siblings are rebuilt
        /// only when the target page changes.
        /// </summary>
        private Page m_oMouseCurrentPage;
        #endregion

        #region Menu
        /// <summary>
        /// Built on the first right-click release that shows a menu, then reused.
        /// </summary>
        private ContextMenuStrip m_oContextMenu;

        private ContextMenuStrip ContextMenu
        {
            get
            {
                if (m_oContextMenu == null)
                {
                    m_oContextMenu = new BBContextMenuStrip();

                    var featureManager = Redline.Core.FeatureManager;

                    // Items come from the feature manager in four groups split by separators:
                    // create-measurement and delete, clipboard, control-point
                    // add/subtract/convert, then properties, which is given a translated label
                    // explicitly.
                    m_oContextMenu.Items.AddRange(new ToolStripItem[]
                        {
                            featureManager["Space.CreateAreaMeasurement"].BuildMenuItem(),
                            featureManager["Delete"].BuildMenuItem(),
                            new NorraReltripSeparator(),
                            featureManager["Edit.Cut"].BuildMenuItem(),
                            featureManager["Edit.Copy"].BuildMenuItem(),
                            featureManager["Edit.Paste"].BuildMenuItem(),
                            new NorraReltripSeparator(),
                            featureManager["ControlPoint.Add"].BuildMenuItem(),
                            featureManager["ControlPoint.Subtract"].BuildMenuItem(),
                            featureManager["ControlPoint.Convert"].BuildMenuItem(),
                            new NorraReltripSeparator(),
                            featureManager["Space.Properties"].BuildMenuItem(CoreLoc.Translated.StrFeatureSpaceProperties)
                        });
                }

                return m_oContextMenu;
            }
        }
        #endregion //Menu

        #region ctor
        public EditSpace(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Null so the ContextMenu getter builds the strip on first use.
            m_oContextMenu = null;
        }
        #endregion //ctor

        #region Properties
        /// <summary>
        /// Null after any left release, because MouseUpLeft clears the press state in its finally
        /// block.
        /// </summary>
        public Space PrimarySpace
        {
            get { return m_oMouseDownSpacePrimary; }
        }
        #endregion //Properties

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override bool DrawSpacesInDrawBuffer
        {
            get { return true; }
        }

        #region Base Overrides
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // A missing document always denies editing.
            var doc = pDocSecurityFlags.Document;
            if (doc == null) return false;
            // Allowed with edit permission, or with comment permission when the document is not
            // remote.
            return (!doc.IsRemote && pDocSecurityFlags.CanComment) || pDocSecurityFlags.CanEdit;
        }

        public override bool KeyDown(KeyEventArgs e)
        {
            return base.KeyDown(e);
        }

        public override void Init()
        {
            base.Init();
            
            // Clears all press and control-point state so a gesture cut short earlier cannot leak
            // into the next one.
            m_oMouseDownSpaces = null;
            m_oMouseDownSpacePrimary = null;
            m_oMouseDownSiblings = null;

            m_eCPSelection = ControlPointSelectionEnum.None;
            // -1 matches the "no control point" index that FindSpace reports.
            m_iCPIndex = -1;
            m_oCachedCPPath = null;
            m_bConvertingPoint = false;

            m_bMoving = false;

            // The active annotation is dropped and the view refreshed so only space editing
            // visuals remain.
            Revu.Application.ResetActiveAnnotation();

            Redline.Core.DoViewRefresh(ActiveDocumentCanvas?.DocumentContext?.Document);
        }

        public override void Reset()
        {
            base.Reset();

            // The `as` cast yields null when the tab is absent or of another type;
            // ClearSelectedSpaces then does nothing.
            DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;
            ClearSelectedSpaces(dtr);

            Redline.Core.DoViewRefresh(ActiveDocumentCanvas?.DocumentContext?.Document);
        }
        #endregion //Base Overrides

        #region Input
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas dc = ActiveDocumentCanvas;
            // Stored in PDF units and converted back to screen later, so the 2-pixel drag
            // threshold is measured against the current view.
            m_oMouseDownPDFPoint = dc.ScreenToPDF(e.Location.ToBB());
            m_oMouseCurrentPDFPoint = m_oMouseDownPDFPoint;

            m_bMoving = false;

            // Dropped so a whole-space press cannot pick up a path cached by an earlier
            // control-point press.
            m_oCachedCPPath = null;

            //check for CP selection
            Space selectedSpace = FindSpace(dc, m_oMouseDownPDFPoint, out m_eCPSelection, out m_iCPIndex);
            // FindSpace writes the control-point kind and index straight into the fields, so
            // MouseMoveLeft and MouseUpLeft see which vertex or handle was pressed.
            if (selectedSpace != null)
            {
                DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;

                m_oMouseDownSpacePrimary = selectedSpace;

                //CP selected
                if (m_eCPSelection != ControlPointSelectionEnum.None)
                {
                    //move CP or convert CP while keeping selection
                    m_oCachedCPPath = new List<PolyPointItem>();
                    // Each point is cloned so drag edits touch only the copy; the primary space's
                    // Path stays unchanged until MouseUpLeft validates and swaps it in.
                    foreach (PolyPointItem aPolyPoint in selectedSpace.Path)
                    {
                        m_oCachedCPPath.Add(aPolyPoint.Clone());
                    }
                    // Ctrl at press time fixes convert mode for the whole drag, even if Ctrl is
                    // released midway.
                    m_bConvertingPoint = CTRLDown;

                    // Without Shift the pressed space becomes the single selection; with Shift the
                    // selection is kept so a Shift-click on the point can remove it on release.
                    if (!SHIFTDown)
                    {
                        SetSelectedSpace(dtr, selectedSpace);
                    }
                }
                //space selected
                else 
                {
                    //we are selected, do move
                    if (!SHIFTDown)
                    {
                        // Makes this space the selection and captures the set, siblings and
                        // parent; the drag itself begins only after the cursor moves 2 pixels.
                        DoStartMoving(selectedSpace);

                        //don't care about mousedown selections
                        //don't cache selections because when we move, it will check if its a valid state
                    }
                    //do selection toggle baby
                    else
                    {
                        // A Shift press only snapshots the selection: MouseMoveLeft will not begin
                        // a drag while Shift is held, and the toggle happens in MouseUpLeft.
                        m_oMouseDownSpaces = new SpaceSet(GetSelectedSpaces(dtr));
                        m_oMouseDownSiblings = null;
                        //don't clear selections yet, MouseUp handles that
                    }
                }
            }
            else
            {
                //clear mouse down 
                m_oMouseDownSpaces = null;
                // Clearing the primary space routes the matching release to the base class.
                m_oMouseDownSpacePrimary = null;
                m_oMouseDownSiblings = null;

                //clear selected spaces on left mouse down
                DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;

                // Only writes the selection when something is selected, so repeated empty clicks
                // make no selection changes.
                if (GetSelectedSpace(dtr) != null)
                {
                    SetSelectedSpace(dtr, null);
                }

                // Presses on empty areas fall through to the base behaviour.
                base.MouseDownLeft(e, pAnnotation);
            }
        }

        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas dc = ActiveDocumentCanvas;
            var screenpointbb = e.Location.ToBB();
            BBPointF pdfpoint = dc.ScreenToPDF(screenpointbb);
            ControlPointSelectionEnum aSelectionType;
            int aSelectionIndex;

            // Only the hit space is kept for MouseUpRight; the control-point kind and index are
            // discarded.
            m_oMouseDownSpacePrimary = FindSpace(dc, pdfpoint, out aSelectionType, out aSelectionIndex);
        }

        public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
        {
            DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;
            
            //no selected spaces and clicked on space
            if (m_oMouseDownSpacePrimary != null && !m_oMouseDownSpacePrimary.Selected)
            {
                // A right-click on an unselected space makes it the sole selection so the menu
                // commands act on it.
                SetSelectedSpace(dtr, m_oMouseDownSpacePrimary);
            }

            //if there are space selected, add clipboard commands also O_O
            if (GetSelectedSpace(dtr) != null || Revu.Application.ClipboardManager.CanPasteItem())
            {
                // The menu appears only when a space is selected or the clipboard can paste;
                // otherwise the right release does nothing.
                var contextMenu = ContextMenu;

                // The display is refreshed before the menu opens so a selection change made just
                // above is visible behind it.
                Redline.Core.RefreshDisplay();
                contextMenu.Show(ActiveDocumentCanvas, e.Location);
            }
        }

        // Checks for if the current minimum move tolerance has been reached
        private static bool IsValidMoveDelta(BBPointF screenStartPoint, BBPointF screenCurrentPoint)
        {
            // Threshold is 2 screen pixels on either axis: from (100,100) to (101,102) counts, to
            // (101,101) does not; the same test appears inline in MouseMoveLeft, MouseUpLeft and
            // HandleFailedMove.
            return Math.Abs(screenStartPoint.X - screenCurrentPoint.X) >= 2 || Math.Abs(screenStartPoint.Y - screenCurrentPoint.Y) >= 2;
        }

        /// <summary>
        /// Selects a list of spaces
        /// </summary>
        /// <param name="spaces">Spaces to select</param>
        private void SelectSpaces(IEnumerable<Space> spaces)
        {
            // Each space goes through the dock tab's multi-select handling, the same call
            // ToggleSelectedSpace uses for Shift-clicks; used after a reparent or page jump to
            // register the moved set again.
            DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;

            foreach (var space in spaces)
            {
                ToggleSelectedSpace(dtr, space);
            }
        }



        /// <summary>
        /// When true, the next page switch skips its reset; OnDocumentContextPageSwitch clears it
        /// after every switch.
        /// </summary>
        public bool SelectionChangeInProgress { get; set; }

        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            // A switch during a drag, such as a move that carries spaces to another page, keeps
            // the interaction state; any other switch resets the selection.
            if (!m_bMoving && !SelectionChangeInProgress)
            {
                Reset();
            }

            // Cleared unconditionally, so the flag covers a single page switch.
            this.SelectionChangeInProgress = false;
        }

        /// <summary>
        /// Move selected spaces if all conditions are met.
        /// Otherwise, revert the selection to the initial spot and update the view.
        /// </summary>
        private void HandleSuccessfulMove(DocumentCanvas documentCanvas, BBPointF screenStartPoint, BBPointF screenCurrentPoint)
        {
            // If we have not met the minimum move threshold, bail.
            if (!IsValidMoveDelta(screenStartPoint, screenCurrentPoint)) return;

            // From here the commit runs again with PDF-space snapping rather than the screen snap
            // used during the drag.
            BBPointF snapScreenPoint = screenCurrentPoint;
            BBPointF snapPoint = documentCanvas.ScreenToPDF(snapScreenPoint);

            BBRectangleF primaryBBox = m_oMouseDownSpacePrimary.BBox;
            BBPointF startPoint = m_oMouseDownPDFPoint;
            // Snapping is done on the bounding-box corner nearest the press, not on the cursor:
            // that corner's offset is removed, the point snapped, and the offset restored.
            BBPointF startPointNearestCorner = GetNearestCorner(primaryBBox, startPoint);

            float offsetX = startPoint.X - startPointNearestCorner.X;
            float offsetY = startPoint.Y - startPointNearestCorner.Y;

            // Snap to only the edge of the bounding box we picked.
            snapPoint.X -= offsetX;
            // Example: press at (105,203), nearest corner (100,200), offset (5,3); cursor
            // (150,250) is snapped as (145,247); if that snaps to (144,248) the current point
            // becomes (149,251).
            snapPoint.Y -= offsetY;
            snapPoint = UnitsManager.GetSnapPointPDF(documentCanvas, snapPoint, true, true, false);
            snapPoint.X += offsetX;
            snapPoint.Y += offsetY;

            // Replaces the point left by MouseMoveLeft, so the committed offset comes from this
            // snap.
            m_oMouseCurrentPDFPoint = snapPoint;

            DocumentContext docContext = documentCanvas.DocumentContext;
            // With no document context nothing is committed, though the current point was already
            // updated above.
            if (docContext == null) return;

            float offX = m_oMouseCurrentPDFPoint.X - m_oMouseDownPDFPoint.X;
            float offY = m_oMouseCurrentPDFPoint.Y - m_oMouseDownPDFPoint.Y;

            // FindPage returns the page the moved set lands on and an offset that replaces the raw
            // one; both drive the rest of the commit.
            var pages = SpacesClipboardUtil.FindPage(docContext, m_oMouseDownSpaces, offX, offY);
            var gotoPage = pages.Item1;
            offX = pages.Item2.X;
            offY = pages.Item2.Y;

            try
            {
                // Always call base transaction if we reach this point, for undo/redo history
                gotoPage.StartBatchSpaceTransaction(CoreLoc.Translated.StrMoveSpaces);

                // The parent is found at the final offset against the siblings CanMove last set
                // for the target page.
                var parentInfo = m_oMouseDownSpaces.FindParent(m_oMouseDownSiblings, offX, offY);

                // If there was a change in space location (parent) or between current page and original page we reparent
                if (m_oMouseMoveStartingParentInfo != parentInfo || gotoPage != docContext.ActivePage)
                {
                    // Reparenting runs only when the parent at the final position differs from the
                    // starting one or the spaces go to another page; re-selecting registers the
                    // set with the dock tab again.
                    gotoPage.ReparentSpaces(m_oMouseDownSpaces.ToList(), parentInfo.Parent);
                    SelectSpaces(m_oMouseDownSpaces);
                }

                // After above logic to check for reparenting, offset selected spaces to actual went location
                m_oMouseDownSpaces.Offset(offX, offY);

                // The offset is applied after any reparent, inside the same transaction; only the
                // primary space is flagged as edited, and captions on the target page are updated
                // to current space names.
                m_oMouseDownSpacePrimary.HasBeenEdited = true;
                MeasurementHelpers.UpdateSpaceNamesInCaptions(gotoPage);
            }
            finally // Always call end transaction if we called start transaction
            {
                // In a finally block so the transaction is closed even if reparenting or
                // offsetting throws.
                gotoPage.EndBatchSpaceTransaction();
            }

            // Always jump to the other page in the tree on drag operations
            if (gotoPage != docContext.ActivePage)
            {
                // The view jumps to the moved set's bounds on the target page, and the set is
                // selected again there.
                docContext.JumpToRectangle(gotoPage, m_oMouseDownSpaces.Bounds, false, false);
                SelectSpaces(m_oMouseDownSpaces);
            }

            Redline.Core.DoViewRefresh(docContext.Document);
        }

        /// <summary>
        /// Reset the selected space back to its initial location and update the view.
        /// </summary>
        private void HandleFailedMove(BBPointF screenStartPoint, BBPointF screenCurrentPoint)
        {
            // Canvas refresh when user didn't meet the mouse down offset requirement
            if (Math.Abs(screenStartPoint.X - screenCurrentPoint.X) >= 2 ||
                Math.Abs(screenStartPoint.Y - screenCurrentPoint.Y) >= 2)
            {
                // move, but since its the same location, it will practically do a refresh
                InputManager.SimulateMouseMove();
                // Runs only when the release is 2 or more pixels from the press; the simulated
                // move at the unchanged location redraws the cursor and preview before the
                // refresh.
                Redline.Core.DoViewRefresh(ActiveDocumentCanvas?.DocumentContext?.Document);
            }
        }

        private static SpaceSet GetSiblingsOnPage(Page page, SpaceSet spaces)
        {
            // The page's Spaces collection minus the moving set.
            return new SpaceSet(page.Spaces).Subtract(spaces);
        }

        private void DoStartMoving(Space space)
        {
            // Allowed until MouseMoveLeft starts the drag and calls CanMove.
            m_bCanMove = true;

            DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;

            // The selected set is then read back from the dock tab, so it holds whatever the tab
            // reports after this call.
            SetSelectedSpace(dtr, space);

            m_oMouseDownSpaces = new SpaceSet(GetSelectedSpaces(dtr));
            // Siblings and current page start on the pressed space's own page; CanMove replaces
            // them only when the drag reaches another page.
            m_oMouseDownSiblings = GetSiblingsOnPage(space.Page, m_oMouseDownSpaces);

            m_oMouseCurrentPage = space.Page;
            // Baseline parent at zero offset, compared with the final parent at commit.
            m_oMouseMoveStartingParentInfo = m_oMouseDownSpaces.FindParent(m_oMouseDownSiblings, 0, 0);
        }

        private void DoDoneMoving(DocumentCanvas documentCanvas, BBPointF screenStartPoint, BBPointF screenCurrentPoint)
        {
            // Cleared before the commit so the refresh it triggers paints spaces at their resting
            // positions.
            m_bMoving = false;

            // CanMove is re-evaluated with the latest current point instead of trusting the cached
            // m_bCanMove.
            if (CanMove())
            {
                HandleSuccessfulMove(documentCanvas, screenStartPoint, screenCurrentPoint);
            }
            else
            {
                HandleFailedMove(screenStartPoint, screenCurrentPoint);
            }
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oMouseDownSpacePrimary != null)
            {
                try
                {
                    //check mouse not moved
                    DocumentCanvas dc = ActiveDocumentCanvas;
                    // The stored PDF press is converted back to screen so the 2-pixel test
                    // compares like units.
                    var screenpointdown = dc.PDFToScreen(m_oMouseDownPDFPoint);
                    var screenpointup = e.Location.ToBB();

                    //if CP selected
                    if (m_eCPSelection != ControlPointSelectionEnum.None)
                    {
                        //indicates if CP actually moved/if any changes were actually made
                        if (Math.Abs(screenpointdown.X - screenpointup.X) >= 2 ||
                            Math.Abs(screenpointdown.Y - screenpointup.Y) >= 2)
                        {

                            // The final position is computed without invalidation, because the
                            // whole view is refreshed below.
                            ProcessCPPoint(e.Location.ToBB(), false);

                            //check possible breaks in space
                            if (m_oMouseDownSpacePrimary.ValidateNewPoint(m_oCachedCPPath, m_iCPIndex))
                            {
                                // ValidateNewPoint passed for the edited index; an invalid edit
                                // instead leaves the original path and only refreshes the cursor
                                // and preview.
                                try
                                {
                                    m_oMouseDownSpacePrimary.Page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);

                                    //swap in path ;)
                                    m_oMouseDownSpacePrimary.Path = m_oCachedCPPath;

                                    // Rebuild follows the path swap so the space's derived data
                                    // matches the new path.
                                    m_oMouseDownSpacePrimary.Rebuild();
                                    m_oMouseDownSpacePrimary.HasBeenEdited = true;
                                }
                                finally
                                {
                                    m_oMouseDownSpacePrimary.Page.EndBatchSpaceTransaction();
                                }
                            }
                            else
                            {
                                InputManager.SimulateMouseMove();
                            }
                            Redline.Core.DoViewRefresh(dc.DocumentContext?.Document);
                        }
                        else
                        {
                            //treat as a click on CP
                            if (SHIFTDown)
                            {
                                // A press and release within 2 pixels counts as a click: Shift
                                // removes the point or collapses the handle, Ctrl converts the
                                // point, and a plain click changes nothing further, since
                                // selection was set at press.
                                SubtractPoint(m_oMouseDownSpacePrimary, m_eCPSelection, m_iCPIndex);
                            }
                            else if (CTRLDown)
                            {
                                ConvertPoint(m_oMouseDownSpacePrimary, m_eCPSelection, m_iCPIndex);
                            }
                        }
                    }
                    else //no CP selected
                    {
                        // A release after a real drag commits or reverts it; without a drag it may
                        // be a Shift toggle.
                        if (m_bMoving)
                        {
                            DoDoneMoving(dc, screenpointdown, screenpointup);
                        }
                        else
                        {
                            ControlPointSelectionEnum aSelectionType;
                            int aSelectionIndex;
                            // Hit-tests again at release; the toggle happens only when it finds
                            // the same space as the press, so pressing one space and releasing on
                            // another does nothing.
                            var selectedSpace = FindSpace(dc, dc.ScreenToPDF(e.Location.ToBB()), out aSelectionType, out aSelectionIndex);

                            if (selectedSpace != null && selectedSpace == m_oMouseDownSpacePrimary)
                            {
                                //toggle space selection if SHIFT is down
                                if (SHIFTDown)
                                {
                                    //if space is already selected, can we add a point?
                                    if (selectedSpace.Selected && AddPoint(selectedSpace, e.Location.ToBB()))
                                        return;

                                    //if not, we fall through for toggle later
                                    //toggle selection - process for ctrl is handled in dock tab
                                    DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;
                                    // Reached with Shift on an unselected space, or on a selected
                                    // one whose outline had no segment near the cursor for
                                    // AddPoint.
                                    ToggleSelectedSpace(dtr, selectedSpace);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Press state is cleared even on exceptions; the siblings and cached path stay
                    // until the next press replaces them.
                    m_oMouseDownSpaces = null;
                    m_oMouseDownSpacePrimary = null;
                    m_eCPSelection = ControlPointSelectionEnum.None;
                    m_iCPIndex = -1;
                    m_bMoving = false;
                }

            }
            else //mouse down space not found :(
            {
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            //get CS check CP and set cursor and others :(

            ControlPointSelectionEnum aSelectionType;
            int aSelectionIndex;

            var screenpointmove = e.Location.ToBB();
            var pdfpointmove = pDocumentCanvas.ScreenToPDF(screenpointmove);
            // Hover cursor feedback runs a full hit test on every move.
            var selectedspacemove = FindSpace(pDocumentCanvas, pdfpointmove, out aSelectionType, out aSelectionIndex);
            if (selectedspacemove != null)
            {
                //the selected space is not a CP
                if (aSelectionType == ControlPointSelectionEnum.None)
                {
                    //can we add a point?
                    if (CanAddPoint(pDocumentCanvas, selectedspacemove, e.Location.ToBB(), SHIFTDown, false))
                    {
                        // Add-point cursor appears only with Shift over a segment, because
                        // CanAddPoint tests segments only when its Shift or context-menu flag is
                        // set.
                        InputManager.SetDocumentViewCursor(CursorManager.PointAdd);
                    }
                    else
                    {
                        //default cursor for space
                        InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
                    }
                }
                else //a CP is selected!
                {
                    //set new cursor for converting point
                    if (CTRLDown)
                    {
                        // Ctrl over a vertex or handle shows the convert cursor, matching the
                        // Ctrl-click path in MouseUpLeft.
                        InputManager.SetDocumentViewCursor(CursorManager.PointConvert);
                    }
                    else 
                    {
                        //maybe we can subtract?
                        if (SHIFTDown && CanSubtractPoint(selectedspacemove, aSelectionType, aSelectionIndex))
                        {
                            // The subtract cursor appears only when removing the point or handle
                            // would still give a valid shape.
                            InputManager.SetDocumentViewCursor(CursorManager.PointSubtract);
                        }
                        else
                        {
                            //just default to CP selection cursor
                            InputManager.SetDocumentViewCursor((AInteraction.CURSOR_MOVE_POINT_ALL));
                        }
                    }
                }
            }
            else //`nada`
            {
                // Outside every space the interaction's default cursor is shown.
                InputManager.SetDocumentViewCursor(DefaultCursor);
            }


        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            //CP selected
            if (m_eCPSelection != ControlPointSelectionEnum.None)
            {
                // Control-point drags update the cached path and invalidate the changed area on
                // each move.
                ProcessCPPoint(e.Location.ToBB(), true);
            }
            else if (m_oMouseDownSpaces != null && !m_oMouseDownSpaces.IsEmpty)
            {
                //holding space and can move(mouse moved) yet
                DocumentCanvas dc = ActiveDocumentCanvas;
                var screenpointdown = dc.PDFToScreen(m_oMouseDownPDFPoint);
                var screenpointup = e.Location.ToBB();
                // A drag never begins while Shift is held, so Shift presses stay toggles; once a
                // drag has begun, pressing Shift does not stop it.
                if (!m_bMoving && !SHIFTDown)
                {
                    //we need to mouse move a tiny bit before we say we are moving
                    //prevents the reset of a click on the space making the space not selected :(
                    if (Math.Abs(screenpointdown.X - screenpointup.X) >= 2 ||
                        Math.Abs(screenpointdown.Y - screenpointup.Y) >= 2)
                    {
                        // The whole canvas is invalidated once when the drag begins, because
                        // control points of the moving spaces stop being drawn.
                        m_bMoving = true;
                        dc.Invalidate();
                    }
                }

                //get if right to move
                if (m_bMoving)
                {
                    //draw ghost & invalidate old bound + new bound to redraw
                    var bbold = GetMovingBounds();

                    //recalculate all the things
                    var screenrecta = dc.PDFToScreen(m_oMouseDownSpacePrimary.BBox);

                    // Bounds before the update were taken above, so the vacated area is repainted
                    // along with the new one.
                    var screenSnapPoint = (BBPointF)screenpointup;

                    // Custom snap strategy that snaps only to the edge of bounding box we picked.
                    var snapStart = dc.PDFToScreen(m_oMouseDownPDFPoint);
                    // Same corner-anchored snapping as the commit, but in screen units using the
                    // screen snap.
                    var nearestCorner = GetNearestCorner(screenrecta, snapStart);

                    float xDiff = snapStart.X - nearestCorner.X;
                    float yDiff = snapStart.Y - nearestCorner.Y;

                    screenSnapPoint.X -= xDiff;
                    screenSnapPoint.Y -= yDiff;
                    screenSnapPoint = UnitsManager.GetSnapPointScreen(dc, screenSnapPoint, true, true, true);
                    screenSnapPoint.X += xDiff;
                    screenSnapPoint.Y += yDiff;

                    m_oMouseCurrentPDFPoint = dc.ScreenToPDF(screenSnapPoint);
                    // Stored for Paint's pen choice and the cursor below.
                    m_bCanMove = CanMove();

                    //draw and invalidate
                    var bbnew = GetMovingBounds();
                    bbnew = BBRectangleF.Union(bbnew, bbold);
                    // Old and new screen bounds are united and grown by 32 on each side; a 100 by
                    // 50 area becomes 164 by 114.
                    bbnew.Inflate(32, 32);
                    if (m_bCanMove)
                    {
                        // Use PAN cursor for MovePointAll
                        InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
                    }
                    else
                    {
                        InputManager.SetDocumentViewCursor(CursorManager.Denied);
                    }
                    // Only that rectangle is invalidated, not the whole canvas.
                    dc.Invalidate(Rectangle.Round(bbnew.ToGDI()));
                }
            }
            else
            {
                base.MouseMoveLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Processes the PDF / screen CP height based on user interaction
        /// </summary>
        /// <param name="pScreenPoint">Screen Point of Mouse</param>
        /// <param name="pInvalidate">Invalidate the view region?</param>
        private void ProcessCPPoint(BBPointF pScreenPoint, bool pInvalidate)
        {
            // Shared by drags and by the final release; edits only the cached path and, when
            // asked, invalidates the old and new bounds.
            DocumentCanvas dc = ActiveDocumentCanvas;

            //bounds for Invalidate
            var recta = BBRectangleF.Empty;
            if (pInvalidate)
            {
                //bounds before move to batch invalidate
                recta = GetCachedPathBounds();
            }

            //handle shift mouse
            var pdfpoint = dc.ScreenToPDF(pScreenPoint);
            // Read from the live path, so Shift constraints and smoothness refer to the state at
            // press, not the edited copy.
            var apoly = m_oMouseDownSpacePrimary.Path[m_iCPIndex];

            //shift point with unitsmanager :D
            if (SHIFTDown)
            {
                BBPointF aShiftOrigin;
                // The Shift origin is the original position of the dragged handle, or of the
                // vertex for every other kind.
                switch (m_eCPSelection)
                {
                    case ControlPointSelectionEnum.HandleBarPrev:
                        aShiftOrigin = apoly.ControlPointPrev;
                        break;
                    case ControlPointSelectionEnum.HandleBarNext:
                        aShiftOrigin = apoly.ControlPointNext;
                        break;
                    default:
                        aShiftOrigin = apoly.Point;
                        break;
                }
                // The cursor point is adjusted by GetShiftPoint relative to that origin, and the
                // returned angle is passed to the snap.
                pdfpoint = GetShiftPoint(pdfpoint, aShiftOrigin, out var aShiftPointAngle);
                pdfpoint = UnitsManager.GetSnapPointPDF(dc, pdfpoint, aShiftPointAngle, true, true, true);
            }
            else
            {
                // Without Shift the cursor snaps in screen units and is then converted to PDF
                // units.
                pdfpoint = dc.ScreenToPDF(UnitsManager.GetSnapPointScreen(dc, pScreenPoint, true, true, true));
            }

            bool aSmoothPoint = apoly.IsSmooth;
            // All edits below go to the cached copy at the pressed index.
            var cachedPoly = m_oCachedCPPath[m_iCPIndex];
            
            //set new point in cached poly ;)
            switch (m_eCPSelection)
            {
                case ControlPointSelectionEnum.Point:
                   
                    //if we are trying to convert a point
                    if (m_bConvertingPoint)
                    {
                        // In convert mode the cursor becomes the next handle and the previous
                        // handle is placed by GetLineIndent from the vertex and the cursor over
                        // the same length; a zero-length drag leaves both handles unchanged.
                        float aLength = GraphicUtil.LineLength(cachedPoly.Point, pdfpoint);
                        if (!BBMath.IsZero(aLength))
                        {
                            cachedPoly.ControlPointNext = pdfpoint;
                            cachedPoly.ControlPointPrev =
                                GraphicUtil.GetLineIndent(cachedPoly.Point, pdfpoint, aLength);
                        }
                    }
                    else
                    {
                        //normal movement ^_^
                        float aOffsetX = pdfpoint.X - cachedPoly.Point.X;
                        float aOffsetY = pdfpoint.Y - cachedPoly.Point.Y;
                        // The vertex is offset by the gap to the snapped point: vertex (10,10)
                        // snapped to (13,8) gives an offset of (3,-2).
                        cachedPoly.Offset(aOffsetX, aOffsetY);
                    }
                    break;
                case ControlPointSelectionEnum.HandleBarPrev:
                    cachedPoly.ControlPointPrev = pdfpoint;
                    // On smooth points the opposite handle is recomputed from the vertex and the
                    // new handle position, keeping its own previous length; convert mode skips
                    // this.
                    if (aSmoothPoint && !m_bConvertingPoint)
                    {
                        float aLength = GraphicUtil.LineLength(cachedPoly.ControlPointNext, cachedPoly.Point);
                        cachedPoly.ControlPointNext =
                            GraphicUtil.GetLineIndent(cachedPoly.Point, pdfpoint, aLength);
                    }
                    break;
                case ControlPointSelectionEnum.HandleBarNext:
                    cachedPoly.ControlPointNext = pdfpoint;
                    // Mirror of the previous-handle case with the roles swapped.
                    if (aSmoothPoint && !m_bConvertingPoint)
                    {
                        float aLength = GraphicUtil.LineLength(cachedPoly.ControlPointPrev, cachedPoly.Point);
                        cachedPoly.ControlPointPrev =
                            GraphicUtil.GetLineIndent(cachedPoly.Point, pdfpoint, aLength);
                    }
                    break;
            }

            if (pInvalidate)
            {
                //bounds after move to batch invalidate
                var rectb = GetCachedPathBounds();
                // Union of before and after bounds converted to screen, then grown by 16 on each
                // side.
                var rect = BBRectangleF.Union(rectb, recta);
                rect = dc.PDFToScreen(rect);
                //inflate to include CP height
                rect.Inflate(16, 16);
                dc.Invalidate(Rectangle.Round(rect.ToGDI()));
            }
        }

        private BBRectangleF GetCachedPathBounds()
        {
            // Extremes start inverted so the first point sets them; handles are included, so
            // dragging a handle repaints its whole reach.
            float xmin = float.MaxValue;
            float ymin = float.MaxValue;
            float xmax = float.MinValue;
            float ymax = float.MinValue;

            foreach (PolyPointItem polyPoint in m_oCachedCPPath)
            {
                ProcessFindBounding(polyPoint.Point, ref xmin, ref ymin, ref xmax, ref ymax);
                if (polyPoint.HasControlPointPrev)
                {
                    ProcessFindBounding(polyPoint.ControlPointPrev, ref xmin, ref ymin, ref xmax, ref ymax);
                }
                if (polyPoint.HasControlPointNext)
                {
                    ProcessFindBounding(polyPoint.ControlPointNext, ref xmin, ref ymin, ref xmax, ref ymax);
                }
            }

            // Returns the PDF-unit box around every vertex and existing handle of the cached path.
            return new BBRectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
        }
        private void ProcessFindBounding(BBPointF pPoint, ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (pPoint.X < pMinX) pMinX = pPoint.X;
            if (pPoint.Y < pMinY) pMinY = pPoint.Y;
            if (pPoint.X > pMaxX) pMaxX = pPoint.X;
            if (pPoint.Y > pMaxY) pMaxY = pPoint.Y;
        }
        private BBPointF GetNearestCorner(BBRectangleF pRectangle, BBPointF pPoint)
        {
            // The four corners in fixed order; with the strict comparison below, ties keep the
            // earlier corner.
            var cornerPoints = new[]
            {
                new BBPointF(pRectangle.X, pRectangle.Y),
                new BBPointF(pRectangle.X, pRectangle.Y + pRectangle.Height),
                new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y),
                new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height),
            };

            var result = BBPointF.Empty;
            float resultDist = float.MaxValue;

            // Example: rectangle (0,0,10,20) and point (8,3) give distances 8.5, 18.8, 3.6 and
            // 17.1, so (10,0) is returned.
            foreach (BBPointF cornerPoint in cornerPoints)
            {
                float lineLength = GraphicUtil.LineLength(pPoint, cornerPoint);
                if (lineLength < resultDist)
                {
                    resultDist = lineLength;
                    result = cornerPoint;
                }
            }

            return result;
        }

        private bool CanMove()
        {
            //where we a tryna go?
            float aOffX = m_oMouseCurrentPDFPoint.X - m_oMouseDownPDFPoint.X;
            // Offset from press to current point, which FindPage may replace along with choosing
            // the target page.
            float aOffY = m_oMouseCurrentPDFPoint.Y - m_oMouseDownPDFPoint.Y;

            var aPages = SpacesClipboardUtil.FindPage(ActiveDocumentCanvas.DocumentContext, m_oMouseDownSpaces, aOffX, aOffY);
            var aPage = aPages.Item1;
            aOffX = aPages.Item2.X;
            aOffY = aPages.Item2.Y;

            // Besides answering, this call updates the current page and siblings, which the commit
            // later relies on through FindParent.
            if (aPage != m_oMouseCurrentPage)
            {
                m_oMouseCurrentPage = aPage;
                m_oMouseDownSiblings = GetSiblingsOnPage(aPage, m_oMouseDownSpaces);
            }

            // Only do detailed checks if there are spaces on the page
            // Cannot move if mouse down spaces transformed by a universal offset would create new spaces.
            if (m_oMouseDownSiblings != null)
            {
                // Siblings are null after a Shift press until the page changes; then the move is
                // allowed without the parent check.
                if (m_oMouseDownSpaces.FindParent(m_oMouseDownSiblings, aOffX, aOffY).Type == SpaceSet.ParentType.InvalidParent)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion //Input

        #region Paint
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            //get doc
            DocumentContext doc = pDocumentCanvas.DocumentContext;
            // Without a document context nothing is drawn, not even the base content.
            if (doc == null)
            {
                return;
            }

            //snap action
            if (m_bMoving || m_eCPSelection != ControlPointSelectionEnum.None)
            {
                // The snap widget is shown during whole-space drags and control-point edits.
                UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
            }

            //get mouse current - mouse down offset !
            float aOffX = m_oMouseCurrentPDFPoint.X - m_oMouseDownPDFPoint.X;
            // The offset affects only spaces PaintSpace finds in the moving set, and only while a
            // drag is active.
            float aOffY = m_oMouseCurrentPDFPoint.Y - m_oMouseDownPDFPoint.Y;

            //drawing tools
            IPDFPen aPenSelected = (m_bMoving && !m_bCanMove) ? pGraphics.CreatePen(PDFColors.Red) : GetSelectPen(pGraphics);
            // Red pen and a distinct brush mark a drag position that CanMove rejected.
            IPDFBrush aBrushSelected = (m_bMoving && !m_bCanMove) ? pGraphics.CreateBrush(PDFColors.CanNotMovePointDrawColor) : pGraphics.CreateBrush(PDFColors.CPEditBrushColor);

            //draw all the spaces
            foreach (Space aSpace in doc.ActivePage.Spaces)
            {
                // Only top-level spaces are passed; PaintSpace recurses into children.
                PaintSpace(pDocumentCanvas, pGraphics, aSpace, aPenSelected, aBrushSelected, aOffX, aOffY);            
            }

            //draw cached path
            if (m_eCPSelection != ControlPointSelectionEnum.None && m_oMouseDownSpacePrimary.ValidateNewPoint(m_oCachedCPPath, m_iCPIndex))
            {
                //draw blue path ;P
                IPDFGraphicsPath aCachedPath = GraphicUtil.CreateCurvedPath(m_oCachedCPPath, pDocumentCanvas.PDFToScreen, pGraphics);
                // The preview is drawn only while the cached edit is valid, so an invalid drag
                // shows just the unchanged space.
                aCachedPath.CloseFigure();

                // The pending path is drawn in blue, closed to match the space outlines.
                pGraphics.DrawPath(pGraphics.CreatePen(PDFColors.Blue), aCachedPath);
                aCachedPath.Dispose();

                //draw handle lines for new curve height
                switch (m_eCPSelection)
                {
                    case ControlPointSelectionEnum.Point:
                    case ControlPointSelectionEnum.HandleBarPrev:
                    case ControlPointSelectionEnum.HandleBarNext:
                        //for a point, only draw if its a curved change
                        if (m_eCPSelection != ControlPointSelectionEnum.Point || m_bConvertingPoint)
                        {
                            // Handle lines are drawn for handle drags and convert drags, not for
                            // plain vertex moves.
                            PolyPointItem polyPoint = m_oCachedCPPath[m_iCPIndex];
                            BBPointF polyPointInScreen = pDocumentCanvas.PDFToScreen(polyPoint.Point);

                            if (polyPoint.HasControlPointPrev)
                            {
                                pGraphics.DrawLine(pGraphics.CreatePen(PDFColors.Blue), polyPointInScreen,
                                                   pDocumentCanvas.PDFToScreen(polyPoint.ControlPointPrev));
                            }

                            if (polyPoint.HasControlPointNext)
                            {
                                pGraphics.DrawLine(pGraphics.CreatePen(PDFColors.Blue), polyPointInScreen,
                                                   pDocumentCanvas.PDFToScreen(polyPoint.ControlPointNext));
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            //draw label/caption/stuff
            base.Paint(pDocumentCanvas, pGraphics);
        }

        /// <summary>
        /// Recursive draw of one space and its descendants with the drag offset and selection
        /// styling.
        /// </summary>
        private void PaintSpace(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, Space pSpace, IPDFPen pPenSelected, IPDFBrush pSelectedBrush, float pMoveOffsetX, float pMoveOffsetY)
        {
            float offsetX = 0;
            float offsetY = 0;
            
            // The drag offset applies to moving spaces and all their descendants, so children
            // travel with their parent.
            if (m_bMoving && MouseDownSpacesOrParentsContains(pSpace))
            {
                offsetX = pMoveOffsetX;
                offsetY = pMoveOffsetY;
            }

            // Maps a PDF point through the offset to screen; reused below for control-point
            // markers.
            HandlerPointFRetPointF handlerPointFRetPointF = delegate(BBPointF pPoint)
                                                                {
                                                                    BBPointF point = new BBPointF(pPoint.X + offsetX,
                                                                                                  pPoint.Y + offsetY);
                                                                    return pDocumentCanvas.PDFToScreen(point);
                                                                };
            var aPath = GraphicUtil.CreateCurvedPath(pSpace.Path, handlerPointFRetPointF, pGraphics);

            aPath.CloseFigure();
            // A space is filled when it or any ancestor is selected.
            var selected = SpaceOrParentSelected(pSpace);
            if (selected)
            {
                pGraphics.FillPath(pSelectedBrush, aPath);
                pGraphics.DrawPath(pPenSelected, aPath);
            }
            aPath.Dispose();

            //draw control points
            if (!m_bMoving && pSpace.Selected)
            {
                // Control points are drawn only on spaces selected themselves, and not during a
                // drag.
                var selectPen = GetSelectPen(pGraphics);
                foreach (PolyPointItem aPolyPoint in pSpace.Path)
                {
                    BBPointF aPointScreen = handlerPointFRetPointF(aPolyPoint.Point);

                    if (aPolyPoint.HasControlPointNext)
                    {
                        BBPointF aControlPointScreen = handlerPointFRetPointF(aPolyPoint.ControlPointNext);
                        pGraphics.DrawLine(selectPen,aPointScreen, aControlPointScreen);
                        CanvasDrawingUtil.DrawControlPointSimple(pGraphics, aControlPointScreen);
                    }

                    if (aPolyPoint.HasControlPointPrev)
                    {
                        BBPointF aControlPointScreen = handlerPointFRetPointF(aPolyPoint.ControlPointPrev);
                        pGraphics.DrawLine(selectPen, aPointScreen, aControlPointScreen);
                        CanvasDrawingUtil.DrawControlPointSimple(pGraphics, aControlPointScreen);
                    }

                    CanvasDrawingUtil.DrawControlPointSimple(pGraphics, aPointScreen);
                }
            }

            // Children get the same offsets; each decides its own shift by ancestry.
            foreach (Space aSubSpace in pSpace)
            {
                PaintSpace(pDocumentCanvas, pGraphics, aSubSpace, pPenSelected, pSelectedBrush, pMoveOffsetX, pMoveOffsetY);
            }
        }

        private bool MouseDownSpacesOrParentsContains(Space pSpace)
        {
            // Walks up the parent chain; only reached while dragging, when the moving set is
            // non-null.
            if (m_oMouseDownSpaces.Contains(pSpace)) return true;

            return pSpace.Parent != null && MouseDownSpacesOrParentsContains(pSpace.Parent);
        }

        private bool SpaceOrParentSelected(Space pSpace)
        {
            // Walks up the parent chain until a selected ancestor or the root.
            if (pSpace.Selected) return true;

            return pSpace.Parent != null && SpaceOrParentSelected(pSpace.Parent);
        }
        #endregion //Paint

        #region Helpers
        /// <summary>
        /// FindSpace reports only None, Point, HandleBarPrev and HandleBarNext.
        /// </summary>
        internal enum ControlPointSelectionEnum
        {
            None,
            Point,
            HandleBarPrev,
            HandleBarNext,
            Vertex,
            Start,
            End,
            Control,
        }
            
        /// <summary>
        /// Finds if the mouse location selected a space in the selected spaces structure
        /// Checks all top level spaces, child spaces are recursed in FindSpace(Space,...)
        /// </summary>
        internal Space FindSpace(DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint, out ControlPointSelectionEnum pCPType, out int pCPIndex)
        {
            // Defaults to no control point, so a miss returns null with None and -1.
            pCPType = ControlPointSelectionEnum.None;
            pCPIndex = -1;

            DocumentContext doc = pDocumentCanvas.DocumentContext;
            var page = doc?.ActivePage;
            if (page != null)
            {
                // Zoom multiplied by the base scale; the per-space search turns it into a PDF-unit
                // hit radius.
                float scaleX = doc.Scale * Redline.BaseScaleX;
                float scaleY = doc.Scale * Redline.BaseScaleY;

                // Always check the selected top-level spaces first
                DockTabSpacesOld dtr = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;

                // Selected spaces on the active page are tried first, so their control points win
                // over unselected spaces overlapping them.
                foreach (var space in GetSelectedSpaces(dtr))
                {
                    if (space.Page == page)
                    {
                        var result = FindSpace(space, pPDFPoint, scaleX, scaleY, out pCPType, out pCPIndex);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }

                // Since they weren't selected, check all top-level spaces
                foreach (Space space in page.Spaces)
                {
                    // Then every top-level space in page order, selected ones included again.
                    Space foundSpace = FindSpace(space, pPDFPoint, scaleX, scaleY, out pCPType, out pCPIndex);
                    if (foundSpace != null)
                    {
                        return foundSpace;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds if the mouse location selected a space in the parent space structure
        /// selection is user selected, and additive property makes it add to the list
        /// </summary>
        private Space FindSpace(Space pSpace, BBPointF pPDFPoint, float pScaleX, float pScaleY, out ControlPointSelectionEnum pCPType, out int pCPIndex)
        {
            // Reset on each call, so a parent falling back after a failed child search still
            // reports None.
            pCPType = ControlPointSelectionEnum.None;
            pCPIndex = -1;

            //dampen scale so the effects of zoom are still noticed when scaling becomes too small
            float aScaleX = Math.Min(pScaleX, 5);
            // Scale is capped at 5, so past 5x zoom the radius stops shrinking: with radius R,
            // zoom 2 gives R/2 PDF units and zoom 10 gives R/5.
            float aScaleY = Math.Min(pScaleY, 5);

            // Constant screen-sized radius converted to PDF units per axis.
            float aCPSelectRadiusX = ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (1 / aScaleX);
            float aCPSelectRadiusY = ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (1 / aScaleY);

            //get bounding region from 
            var aBoundingBoxRegion = pSpace.BBoxWithControlPoints;
            // The box with handles is grown by the radius so markers on its edge can still be hit.
            aBoundingBoxRegion.Inflate(aCPSelectRadiusX, aCPSelectRadiusY);

            //bounding region is axis aligned with PDF space, so enhanced selection will work correctly
            if (aBoundingBoxRegion.Contains(pPDFPoint))
            {
                //check CP handlebars
                for (int i = 0; i < pSpace.Path.Count; i++)
                {
                    // Points go in path order, and for each the vertex is tried before its
                    // handles; the first hit wins.
                    PolyPointItem aPoint = pSpace.Path[i];

                    //try point
                    BBRectangleF aRectPoint = new BBRectangleF(aPoint.Point.X - aCPSelectRadiusX, aPoint.Point.Y - aCPSelectRadiusY, aCPSelectRadiusX * 2, aCPSelectRadiusY * 2);
                    // Hit area is a square of twice the radius centred on the point.
                    if (aRectPoint.Contains(pPDFPoint))
                    {
                        pCPType = ControlPointSelectionEnum.Point;
                        pCPIndex = i;
                        return pSpace;
                    }

                    //try outside control point prev handle
                    if (aPoint.HasControlPointPrev)
                    {
                        aRectPoint = new BBRectangleF(aPoint.ControlPointPrev.X - aCPSelectRadiusX, aPoint.ControlPointPrev.Y - aCPSelectRadiusY, aCPSelectRadiusX * 2, aCPSelectRadiusY * 2);
                        if (aRectPoint.Contains(pPDFPoint))
                        {
                            pCPType = ControlPointSelectionEnum.HandleBarPrev;
                            pCPIndex = i;
                            return pSpace;
                        }
                    }

                    //try outside control point next handle
                    if (aPoint.HasControlPointNext)
                    {
                        aRectPoint = new BBRectangleF(aPoint.ControlPointNext.X - aCPSelectRadiusX, aPoint.ControlPointNext.Y - aCPSelectRadiusY, aCPSelectRadiusX * 2, aCPSelectRadiusY * 2);
                        if (aRectPoint.Contains(pPDFPoint))
                        {
                            pCPType = ControlPointSelectionEnum.HandleBarNext;
                            pCPIndex = i;
                            return pSpace;
                        }
                    }
                }

                // They selected the space, so lets look for children.
                // Always check for children BEFORE checking whether the space itself was selected 
                // to handle the case where a child space is physically larger than it's parent.
                if (pSpace.InSelectionRegion(pPDFPoint, pScaleX))
                {
                    // A child hit takes precedence and may itself be a control-point hit; the
                    // region test uses the uncapped scale.
                    foreach (Space childSpace in pSpace)
                    {
                        Space aChildSpace = FindSpace(childSpace, pPDFPoint, pScaleX, pScaleY, out pCPType, out pCPIndex);
                        if (aChildSpace != null)
                        {
                            return aChildSpace;
                        }
                    }

                    // Body hit with no child hit returns this space with no control point.
                    return pSpace;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the bounds containing all moving spaces and space names (all reflect pending projection)
        /// </summary>
        /// <returns>The screen bounds selected spaces will occupy after the moving is complete</returns>
        private BBRectangleF GetMovingBounds()
        {
            // Gives the screen area the moving set will occupy at the current offset;
            // MouseMoveLeft invalidates it.
            DocumentCanvas dc = ActiveDocumentCanvas;

            //get mouse current - mouse down offset !
            float aOffX = m_oMouseCurrentPDFPoint.X - m_oMouseDownPDFPoint.X;
            float aOffY = m_oMouseCurrentPDFPoint.Y - m_oMouseDownPDFPoint.Y;

            float aMinX = float.MaxValue;
            float aMinY = float.MaxValue;
            float aMaxX = float.MinValue;
            float aMaxY = float.MinValue;

            // Each box is shifted in PDF units, converted to screen, rounded, then folded into the
            // running extremes.
            foreach (Space aSpace in m_oMouseDownSpaces)
            {
                var aBox = aSpace.BBox;
                aBox.Offset(aOffX, aOffY);
                aBox = Mirilix.Core.Graphics.BBRectangle.Round(dc.PDFToScreen(aBox));

                if (aBox.X < aMinX) aMinX = aBox.X;
                if (aBox.Y < aMinY) aMinY = aBox.Y;
                if (aBox.Right > aMaxX) aMaxX = aBox.Right;
                if (aBox.Bottom > aMaxY) aMaxY = aBox.Bottom;
            }

            return new BBRectangleF(aMinX, aMinY, aMaxX - aMinX, aMaxY - aMinY);
        }
        #endregion //Helpers

        #region Points
        /// <summary>
        /// Checks for exact spacing at mouse location to see if we can add a new point @ mouse location
        /// </summary>
        internal static bool CanAddPoint(DocumentCanvas pDocumentCanvas, Space pSpace, BBPointF pScreenPoint, bool pSHIFTDown, bool pContextMenu)
        {
            DocumentContext doc = pDocumentCanvas.DocumentContext;
            if (doc == null) return false;

            // A static gate shared by all point edits in this class.
            if (!CanEditSpaces()) return false;

            // Segments are tested only when Shift is held or the caller is a context menu; plain
            // hover always returns false.
            if (pSHIFTDown || pContextMenu)
            {
                // Scale is passed uncapped to the nearest-point search along with a tolerance of
                // 10.
                float scaleX = doc.Scale * Redline.BaseScaleX;

                BBPointF aPDFPoint = pDocumentCanvas.ScreenToPDF(pScreenPoint);

                for (int i = 0; i < pSpace.Path.Count; i++)
                {
                    // j wraps to close the shape: with 4 points the segments are 0-1, 1-2, 2-3 and
                    // 3-0.
                    int j = ((i + 1) % pSpace.Path.Count);

                    PolyPointItem aPoly1 = pSpace.Path[i];
                    PolyPointItem aPoly2 = pSpace.Path[j];

                    // Each segment is a cubic Bezier from a point and its next handle to the
                    // following point's previous handle and that point.
                    if (GraphicUtil.TryFindNearestPointOnBezier(aPoly1.Point, aPoly1.ControlPointNext, aPoly2.ControlPointPrev,
                        aPoly2.Point, aPDFPoint, 10, scaleX, out _))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds new point in closed shape, and adds point to the path in that location
        /// </summary>
        internal bool AddPoint(Space pSpace, BBPointF pScreenPoint)
        {
            if (pSpace == null) return false;

            DocumentCanvas dc = ActiveDocumentCanvas;
            DocumentContext doc = dc.DocumentContext;
            if (doc == null) return false;

            if (!CanEditSpaces()) return false;

            BBPointF aPDFPoint = dc.ScreenToPDF(pScreenPoint);
            float scaleX = doc.Scale * Redline.BaseScaleX;

            for (int i = 0; i < pSpace.Path.Count; i++)
            {
                int j = ((i + 1) % pSpace.Path.Count);

                PolyPointItem aPoly1 = pSpace.Path[i];
                PolyPointItem aPoly2 = pSpace.Path[j];

                // The first segment near enough wins; the out value is the split position passed
                // to SplitBezier.
                if (GraphicUtil.TryFindNearestPointOnBezier(aPoly1.Point, aPoly1.ControlPointNext, aPoly2.ControlPointPrev, aPoly2.Point, aPDFPoint, 10, scaleX, out var aBinarySearchStop))
                {
                    try
                    {
                        pSpace.Page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);

                        //break bezier into two points
                        //splits happen with 4 input points and 2 resultant output arrays of 4 points each (6 points + split point = 7 points, 7 point bezier translates to 4 points)

                        bool aApplyControlPoints = aPoly1.HasControlPointNext || aPoly2.HasControlPointPrev;
                        // Handles are written only when either end already has one, so an edge
                        // without handles gets a plain vertex.
                        BBPointF[] aPointsA, aPointsB;
                        // The split gives two 4-point curves; A ends at the new point, where B
                        // begins.
                        GraphicUtil.SplitBezier(aPoly1.Point, aPoly1.ControlPointNext, aPoly2.ControlPointPrev, aPoly2.Point, aBinarySearchStop, out aPointsA, out aPointsB);

                        if (aApplyControlPoints)
                        {
                            // Neighbouring handles are shortened to the split halves so the curve
                            // shape is kept.
                            aPoly1.ControlPointNext = aPointsA[1];
                            aPoly2.ControlPointPrev = aPointsB[2];
                        }

                        // The new vertex takes the end of the first half and, when curved, handles
                        // from both halves.
                        PolyPointItem aHalfPoint = new PolyPointItem(aPointsA[3]);

                        if (aApplyControlPoints)
                        {
                            aHalfPoint.ControlPointPrev = aPointsA[2];
                            aHalfPoint.ControlPointNext = aPointsB[1];
                        }

                        // Inserting at j places the point between i and j; on the closing segment
                        // (i last, j 0) it is appended, which is also between them: with 4 points
                        // it lands at index 4.
                        if (j > i)
                        {
                            pSpace.Path.Insert(j, aHalfPoint);
                        }
                        else //wrapping to add point
                        {
                            pSpace.Path.Add(aHalfPoint);
                        }

                        // CachePath then Rebuild after changing the path, the same order used by
                        // SubtractPoint and ConvertPoint.
                        pSpace.CachePath();
                        pSpace.Rebuild();
                        pSpace.HasBeenEdited = true;
                    }
                    finally
                    {
                        pSpace.Page.EndBatchSpaceTransaction();
                    }

                    Redline.Core.DoViewRefresh(doc.Document);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Test Subtraction of a point from a shape, make sure its a valid shape (no intersections)
        /// </summary>
        internal static bool CanSubtractPoint(Space pSpace, ControlPointSelectionEnum pCPType, int pCPIndex)
        {
            if (pCPType == ControlPointSelectionEnum.None) return false;

            // The trial runs on clones so the live space is not touched.
            List<PolyPointItem> aTestPath = new List<PolyPointItem>();
            foreach (PolyPointItem aPolyPoint in pSpace.Path)
            {
                aTestPath.Add(aPolyPoint.Clone());
            }
            var aPoly = aTestPath[pCPIndex];

            // A vertex is removed; a handle is collapsed onto its vertex.
            switch (pCPType)
            {
                case ControlPointSelectionEnum.Point:
                    aTestPath.RemoveAt(pCPIndex);
                    break;
                case ControlPointSelectionEnum.HandleBarPrev:
                    aPoly.ControlPointPrev = aPoly.Point;
                    break;
                case ControlPointSelectionEnum.HandleBarNext:
                    aPoly.ControlPointNext = aPoly.Point;
                    break;
            }

            // The validation result is returned as is, with nothing changed on the space.
            if (pSpace.ValidateNewPath(aTestPath, true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests the subtraction of a point from a shape, makes sure its a valid shape, and does the calculations
        /// </summary>
        internal bool SubtractPoint(Space pSpace, ControlPointSelectionEnum pCPType, int pCPIndex)
        {
            if (pSpace == null) return false;

            if (pCPType == ControlPointSelectionEnum.None) return false;
            if (!CanEditSpaces()) return false;
            // The edit is validated on a copy first, then the same change is applied to the live
            // path inside a transaction.
            if (!CanSubtractPoint(pSpace, pCPType, pCPIndex)) return false;

            try
            {
                pSpace.Page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);

                //modify path - valid space
                PolyPointItem aPoly = pSpace.Path[pCPIndex];

                // Same branches as CanSubtractPoint, now on the live path.
                switch (pCPType)
                {
                    case ControlPointSelectionEnum.Point:
                        pSpace.Path.RemoveAt(pCPIndex);
                        break;
                    case ControlPointSelectionEnum.HandleBarPrev:
                        aPoly.ControlPointPrev = aPoly.Point;
                        break;
                    case ControlPointSelectionEnum.HandleBarNext:
                        aPoly.ControlPointNext = aPoly.Point;
                        break;
                }

                pSpace.CachePath();
                pSpace.Rebuild();
                pSpace.HasBeenEdited = true;
            }
            finally
            {
                pSpace.Page.EndBatchSpaceTransaction();
            }

            Redline.Core.DoViewRefresh(pSpace.Document);

            return true;
        }

        /// <summary>
        /// Determines if we can convert a point
        /// </summary>
        internal static bool CanConvertPoint(Space pSpace, ControlPointSelectionEnum pCPType, int pCPIndex)
        {
            //easy check
            if (pCPType != ControlPointSelectionEnum.Point) return false;

            // Trial on clones so the live space is not touched.
            List<PolyPointItem> aTestPath = new List<PolyPointItem>();
            foreach (PolyPointItem aPolyPoint in pSpace.Path)
            {
                aTestPath.Add(aPolyPoint.Clone());
            }
            var aPoly = aTestPath[pCPIndex];

            // Conversion toggles: a vertex with handles is flattened by collapsing both onto it,
            // and a corner gets handles from GetTangentLineFromCorner.
            if (aPoly.HasControlPoints)
            {
                aPoly.ControlPointPrev = aPoly.Point;
                aPoly.ControlPointNext = aPoly.Point;
            }
            else
            {
                //get new angle
                GraphicUtil.GetTangentLineFromCorner(aTestPath, pCPIndex, true, 36f, out BBPointF aPoint1, out BBPointF aPoint2);
                aPoly.ControlPointPrev = aPoint1;
                aPoly.ControlPointNext = aPoint2;
            }

            if (pSpace.ValidateNewPath(aTestPath, true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles the conversion of the point at the index, from a straight line to a curved point
        /// </summary>
        internal bool ConvertPoint(Space pSpace, ControlPointSelectionEnum pCPType, int pCPIndex)
        {
            if (pSpace == null) return false;

            if (pCPType != ControlPointSelectionEnum.Point) return false;
            if (!CanEditSpaces()) return false;
            // Conversion runs only after the same edit has passed validation on a copy.
            if (!CanConvertPoint(pSpace, pCPType, pCPIndex)) return false;

            try
            {
                pSpace.Page.StartBatchSpaceTransaction(CoreLoc.Translated.StrEditSpace);

                //modify the actual space becomes the cached space was already tested, is validated
                PolyPointItem aPoly = pSpace.Path[pCPIndex];
                // Same branches as CanConvertPoint, applied to the live path.
                if (aPoly.HasControlPoints)
                {
                    aPoly.ControlPointPrev = aPoly.Point;
                    aPoly.ControlPointNext = aPoly.Point;
                }
                else
                {
                    //get new angle
                    GraphicUtil.GetTangentLineFromCorner(pSpace.Path, pCPIndex, true, 36f, out BBPointF aPoint1, out BBPointF aPoint2);
                    aPoly.ControlPointPrev = aPoint1;
                    aPoly.ControlPointNext = aPoint2;
                }

                pSpace.CachePath();
                pSpace.Rebuild();
                pSpace.HasBeenEdited = true;
            }
            finally
            {
                pSpace.Page.EndBatchSpaceTransaction();
            }

            Redline.Core.DoViewRefresh(pSpace.Document);

            return true;
        }
        #endregion //Points

        #region Helper Wrappers
        /// <summary>
        /// Static flag on the dock tab type that gates adding, removing and converting points.
        /// </summary>
        private static bool CanEditSpaces()
        {
            return DockTabSpacesOld.CanEditSpaces;
        }

        private Space GetSelectedSpace(DockTabSpacesOld dtr)
        {
            // Null when the dock tab is absent.
            return dtr?.SelectedSpace;
        }

        private void SetSelectedSpace(DockTabSpacesOld dtr, Space space)
        {
            // No dock tab means the selection write is skipped.
            if (dtr == null)
            {
                return;
            }

            dtr.SelectedSpace = space;
        }

        private ISpaceModel FindSelectedSpace(Space pSpace, PDFSpaceModel pRootSpace)
        {
            // Depth-first search through the model tree for the model that wraps the given space.
            if (pRootSpace.InternalSpace == pSpace)
            {
                // model found, set selection state
                return pRootSpace;
            }

            foreach (var aSpaceModel in pRootSpace.Children)
            {
                ISpaceModel aModel =  FindSelectedSpace(pSpace, aSpaceModel as PDFSpaceModel);
                if (aModel != null)
                    return aModel;
            }

            return null;
        }

        private HashSet<Space> GetSelectedSpaces(DockTabSpacesOld dtr)
        {
            // Returns an empty set when the tab is absent, so callers can iterate without a null
            // check.
            return dtr?.GetSelectedSpaces() ?? new HashSet<Space>();
        }

        private void ClearSelectedSpaces(DockTabSpacesOld dtr)
        {
            dtr?.ClearSelected();
        }

        private void ToggleSelectedSpace(DockTabSpacesOld dtr, Space space)
        {
            // Null spaces and an absent tab are both ignored.
            if (space == null) return;
            dtr?.ProcessMultiSelectSpace(space);
        }

        private ISpaceModel FindSpaceModelFromSpaceHelper(Space pSpace, ISpaceModel pRootModel)
        {
             // Same depth-first search over ISpaceModel, stopping at the first child subtree that
             // finds the space.
             if ((pRootModel as PDFSpaceModel).InternalSpace == pSpace)
            {
                // model found, set selection state
                return pRootModel;
            }
            
             ISpaceModel aResult = null;
            foreach (ISpaceModel aSpaceModel in pRootModel.Children)
            {
                 aResult = FindSpaceModelFromSpaceHelper(pSpace, aSpaceModel);
                if (aResult != null)
                    break;
            }
            return aResult;
        }
        #endregion //Helper Wrappers
    }
}
