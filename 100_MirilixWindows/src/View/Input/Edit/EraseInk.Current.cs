/*
 * Erases ink annotations on the active page with the tablet pen plugin. Init switches the plugin
 * to erasing mode, turns on a cursor polling timer and hands the plugin one erase item per
 * editable ink; document switches, page switches and annotation rebuilds of the shown document
 * gather the items again. When the stylus lifts, CommitChanges writes the plugin's results back:
 * fully erased inks are deleted and the rest are rebuilt from their remaining paths, all inside
 * one batch. In the Cusp and Stroke erase modes the cursor is the fixed eraser; in any other mode
 * the cursor is fetched from the plugin whenever it is flagged dirty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using static DradeZa.WinPreferencesBase;
using Mirilix.Revu.Model.Core;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Tablet;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    using ApplicationModel = Mirilix.Revu.Model.Core.ApplicationModel;
    public class EraseInk : AInteraction
    {
        #region Data

        /// <summary>
        /// Erase items for the current page, paired with their source ink; replaced on every
        /// InitPage and read by CommitChanges.
        /// </summary>
        private List<APenPlugin.PenEraseItem> m_oEraseItems;
        /// <summary>
        /// Last cursor fetched from the pen plugin, used by the Cursor property in the modes that
        /// are neither Cusp nor Stroke.
        /// </summary>
        private Cursor m_oDynamicCursor;
        private Timer m_oCursorUpdateTimer;  //Needed to facilitate delayed cursor changes when the user is erasing with the tablet pen.

        #endregion

        #region Ctors

        public EraseInk(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
          : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oEraseItems = null;
            m_oDynamicCursor = CursorManager.Eraser;

            //Needed to facilitate delayed cursor changes when the user is erasing with the tablet pen.
            m_oCursorUpdateTimer = new Timer();
            // Polls every 100 ms; it stays off until Init or SetPenEraseMode turns it on.
            m_oCursorUpdateTimer.Interval = 100;
            m_oCursorUpdateTimer.Enabled = false;
            m_oCursorUpdateTimer.Tick += new EventHandler(m_oCursorUpdateTimer_Tick);

            // Keeps the erase items in step when annotations are rebuilt; the handler ignores
            // other documents.
            Redline.Core.OnAnnotationsRebuild += m_oRedline_OnAnnotationsRebuild;
        }

        #endregion

        #region Implementation

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null) return false;
            return pDocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Clicks erase ink instead of selecting annotations.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override bool SupportsTabletStylus
        {
            get { return true; }
        }

        public override void Init()
        {
            base.Init();

            Revu.Application.SetPenPluginMode(APenPlugin.PenStylusModeEnu.Erasing);

            //Setup a timer here to make sure we are always still using the correct cursor for erasing ink.
            m_oCursorUpdateTimer.Enabled = true;
            // Marking every workspace's plugin cursor as dirty makes the next UpdateCursor fetch a
            // fresh ink cursor.
            foreach (WorkspaceControl aWorkspaceControl in Revu.Application.MainWorkspaceContainerControl)
                aWorkspaceControl.PenPlugin.CursorDirty = true;
            UpdateCursor(false);

            InitPage();

            ((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument, GraphicsUtil.RefreshFlags.Annotations);
        }

        public override void Reset()
        {
            // Stops the polling so this interaction no longer sets cursors after it ends.
            m_oCursorUpdateTimer.Enabled = false;
            base.Reset();
            ((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument, GraphicsUtil.RefreshFlags.Annotations);
        }

        public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            InitPage(pDocumentContext);
        }

        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            InitPage(pDocumentContext);
        }

        /// <summary>
        /// Passing true updates the cursor even when EraseInk is not the current interaction.
        /// </summary>
        public override void OnViewSwitch(DocumentView pDocumentView)
        {
            UpdateCursor(true);
        }

        #region Cursor

        private void m_oCursorUpdateTimer_Tick(object sender, EventArgs e)
        {
            UpdateCursor(false);
        }

        private void UpdateCursor(bool pOverrideMyInterractiveMode)
        {
            UpdateCursor(pOverrideMyInterractiveMode, ActiveDocumentCanvas);
        }

        /// <summary>
        /// Stops polling once another interaction is current, unless overridden, and does nothing
        /// while the mouse is off the document canvas; otherwise it applies either the plugin's ink
        /// cursor or the fixed eraser.
        /// </summary>
        private void UpdateCursor(bool pOverrideMyInterractiveMode, DocumentCanvas pDocumentCanvas)
        {
            //Check to see if the curosr is currently erase ink AND swapping to the mouse
            if (InputManager.CurrentInteraction.Key != ApplicationModel.InteractionKeys.EraseInk && !pOverrideMyInterractiveMode)
            {
                m_oCursorUpdateTimer.Enabled = false;
                return;
            }

            if (!InputManager.MouseOverDocCanvas)
                return;

            APenPlugin aPenPlugin = Revu.Application.ActiveWorkspaceControl.PenPlugin;
            PenEraseModeEnu aPenEraseMode = Keg.TabletEraseMode;

            // Only the modes other than Cusp and Stroke take their cursor from the pen plugin.
            // The other two use the fixed eraser cursor and need no polling.
            if (aPenEraseMode != PenEraseModeEnu.Cusp && aPenEraseMode != PenEraseModeEnu.Stroke)
            {
                //Only update the PEN plugin when the pen cursor is dirty.
                if (aPenPlugin.CursorDirty)
                {
                    m_oDynamicCursor = aPenPlugin.GetInkCursor();
                    // Cursor now returns the cursor just fetched, so the canvas is updated only
                    // when it differs.
                    var aInputCursor = Cursor;
                    if (pDocumentCanvas.Cursor != aInputCursor)
                        pDocumentCanvas.Cursor = aInputCursor;

                    // The plugin's old cursor is freed only while the screen cursor position lies
                    // inside the canvas client area.
                    if (pDocumentCanvas.RectangleToScreen(pDocumentCanvas.ClientRectangle).Contains(Cursor.Position))
                        aPenPlugin.FreeOldCursor();
                }
            }
            else
            {
                // The timer stays off until SetPenEraseMode or Init enables it again.
                m_oCursorUpdateTimer.Enabled = false;
                InputManager.SetDocumentViewCursor(Cursor);
            }
        }

        /// <summary>
        /// Uses the same mode test as UpdateCursor, so the two always agree on fixed or dynamic.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                PenEraseModeEnu aEraseMode = Keg.TabletEraseMode;
                if (aEraseMode != PenEraseModeEnu.Cusp && aEraseMode != PenEraseModeEnu.Stroke)
                    return m_oDynamicCursor;

                return CursorManager.Eraser;
            }
        }

        #endregion

        /// <summary>
        /// Runs only when the rebuilt document is the one shown on the active canvas.
        /// </summary>
        private void m_oRedline_OnAnnotationsRebuild(Document pDocument, string pText)
        {
            DocumentContext aDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (aDocumentContext == null) return;
            if (pDocument != aDocumentContext.Document) return;
            InitPage();
        }

        private void InitPage()
        {
            InitPage(ActiveDocumentCanvas.DocumentContext);
        }

        private void InitPage(DocumentContext pDocumentContext)
        {
            if (pDocumentContext == null) return;

            // Only unlocked, writable inks become items, each carrying the generated points,
            // pressures, pressure levels and the annotation itself for the commit.
            m_oEraseItems = new List<APenPlugin.PenEraseItem>();
            foreach (Annotation aAnnotation in pDocumentContext.ActivePage.Annotations)
            {
                if (aAnnotation is AnnotationInk aInk)
                {
                    if (aInk.Locked || aInk.ReadOnly) continue;

                    var inkToErase = aInk.GenerateInk();
                    List<int[]> inkPressures = aInk.Pressure;
                    int aPressureLevels = aInk.PressureLevels;
                    APenPlugin.PenEraseItem aItem = new APenPlugin.PenEraseItem(inkToErase, inkPressures, aPressureLevels, aInk);
                    m_oEraseItems.Add(aItem);
                }
            }

            // The plugin of the active workspace erases against this list.
            Revu.Application.ActiveWorkspaceControl.PenPlugin.SetEraseItems(m_oEraseItems);
        }

        public override void OnTabletStylusUp()
        {
            CommitChanges();
        }

        private void CommitChanges()
        {
            WorkspaceControl aWorkspaceControl = Revu.Application.ActiveWorkspaceControl;
            // The plugin's deleted strokes are cleared before its items are processed.
            aWorkspaceControl.PenPlugin.ClearDeletedStrokes();

            DocumentView aDocView = aWorkspaceControl.DocumentView;
            DocumentContext aDocContext = aDocView.DocumentContext;
            Document aDocument = aDocContext.Document;

            // A batch is opened only when at least one item is dirty; otherwise the method goes
            // straight to the pen reset check and the refresh.
            bool bNeedRebuild = false;
            foreach (APenPlugin.PenEraseItem i in m_oEraseItems)
            {
                if (i.Dirty)
                {
                    bNeedRebuild = true;
                    break;
                }
            }

            if (bNeedRebuild)
            {
                try
                {
                    // Begin gets an empty name; End in the finally block names the batch with the
                    // erase string and ink image, and closes it even if processing throws.
                    BatchAnnotationManager.Begin(aDocument, "", aDocContext.GetPagePosition());

                    // Deleted items are removed after the loop, since removing from m_oEraseItems
                    // while enumerating it would throw InvalidOperationException.
                    var aDeadItems = new List<APenPlugin.PenEraseItem>();
                    foreach (APenPlugin.PenEraseItem aItem in m_oEraseItems)
                    {
                        if (aItem.Dirty)
                        {
                            AnnotationInk aAnnotationInk = aItem.AnnotationInk;

                            List<int[]> inkPressures;
                            int aPressureLevels;

                            // Check if all the points have been erased...
                            var inkPoints = aWorkspaceControl.PenPlugin.ProcessEraseItem(aItem, out inkPressures, out aPressureLevels);

                            // No remaining paths means everything was erased, so the annotation is
                            // deleted, through the group helper when it is grouped.
                            if (inkPoints.Count == 0)
                            {
                                // Delete the annotation!
                                if (aAnnotationInk.IsGrouped)
                                    AnnotationMarkup.DeleteItemFromGroup(aAnnotationInk);
                                else
                                    aAnnotationInk.Page.Annotations.Delete(aAnnotationInk, false);
                                aDeadItems.Add(aItem);
                            }
                            else
                            {
                                // Rebuild the ink in the annotation...
                                aAnnotationInk.Edit();
                                // All paths are cleared and rebuilt from the plugin's remaining
                                // strokes.
                                aAnnotationInk.ClearPaths();

                                try
                                {
                                    aAnnotationInk.BeginAddPath();
                                    for (int i = 0; i < inkPoints.Count; i++)
                                    {
                                        BBPointF[] aPoints = inkPoints[i];
                                        int aNumOfPoints = aPoints.Length;
                                        BBPointF[] aTempPoints = new BBPointF[aNumOfPoints];
                                        for (int j = 0; j < aNumOfPoints; j++)
                                            aTempPoints[j] = aAnnotationInk.BackThroughTheAAMatrix(aPoints[j]);

                                        aAnnotationInk.AddPath(aTempPoints);
                                        // Pressure list i belongs to path i; pressures are skipped
                                        // when the plugin returns none.
                                        if (inkPressures != null && inkPressures.Count > 0)
                                            aAnnotationInk.AddPathPressure(inkPressures[i]);
                                    }
                                }
                                finally
                                {
                                    // EndAddPath runs in finally so the add-path session closes
                                    // even when adding a path throws.
                                    aAnnotationInk.EndAddPath();
                                }

                                // A zero or negative level count keeps the ink's existing pressure
                                // levels.
                                if (aPressureLevels > 0)
                                    aAnnotationInk.PressureLevels = aPressureLevels;

                                aAnnotationInk.Rebuild();
                                // Clearing Dirty keeps later commits from processing this item
                                // again until the plugin marks it.
                                aItem.Dirty = false;
                            }
                        }
                    }

                    foreach (APenPlugin.PenEraseItem aDead in aDeadItems)
                        m_oEraseItems.Remove(aDead);
                }
                finally
                {
                    BatchAnnotationManager.End(aDocument, CoreLoc.Translated.StrErase, AnnotationImages.GetImage(AnnotationTypeEnu.Ink));
                }
            }

            if (DocumentCanvas.MustResetPenPlugins)
                Revu.Application.ResetPenPlugins(true);

            ((IRefreshView)Redline.Core).DoViewRefresh(aDocument, GraphicsUtil.RefreshFlags.Annotations);
        }

        public bool OverGadget
        {
            get { return false; }
        }

        /// <summary>
        /// Saves the mode in Keg.TabletEraseMode; dynamic modes mark the plugin cursor as dirty and
        /// restart polling before the cursor is updated and the canvas repainted.
        /// </summary>
        public void SetPenEraseMode(PenEraseModeEnu mode)
        {
            Keg.TabletEraseMode = mode;

            APenPlugin aPluginForMainWorkspace = Revu.Application.ActiveWorkspaceControl.PenPlugin;
            if (Keg.TabletEraseMode != PenEraseModeEnu.Cusp && Keg.TabletEraseMode != PenEraseModeEnu.Stroke)
            {
                aPluginForMainWorkspace.CursorDirty = true;
                m_oCursorUpdateTimer.Start();
            }

            UpdateCursor(false);
            ActiveDocumentCanvas.Invalidate();
        }

        #endregion
    }
}
