/*
 * Turns pen and tablet strokes into ink annotations, and when built as a highlighter it can also
 * turn text selections into highlight markups through the inherited text selection. The pen
 * plugins collect the strokes. Each commit, which the commit timer, a stylus stroke, Enter, a view
 * switch, a right click or Reset can start, copies the temp ink annotation's data onto a new
 * annotation on the active page and adds the collected paths and pressure to it. The temp
 * annotation is the style source: it is cached by InitPenPlugin and pushed to every pen plugin,
 * and it is rebuilt or restored by BuildTempAnnotation. A saved temp ink lets an erase round trip
 * keep working on the same annotation.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.Support;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.UI;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using Mirilix.Revu.Model.Core;
using System.Collections.Generic;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.View.Input.Tablet;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    using ApplicationModel = Mirilix.Revu.Model.Core.ApplicationModel;
    // Replaces AddInk to add tablet support. It is also used for highlighting with tablets.
    // It is different from other interactions in that it commits annotations and uses
    // a different cursor.
    //
    // This class extends SelectText in order to offer text highlight-related functionality
    // when used as a highlighter.

    public class AddInkTablet : SelectText, IAddAnnotation
    {
        /// <summary>
        /// Stroke width used for highlighter ink when there is no temp ink to copy;
        /// BuildTempAnnotation gives a new highlighter temp annotation the same width.
        /// </summary>
        internal const float HIGHLIGHT_WIDTH = 12.0f;
        private const float HIGHLIGHT_OPACITY = 0.25f;
        /// <summary>
        /// Chooses the highlighter behaviour (yellow multiply ink, text highlighting, the
        /// "AddInkHighlight" key) over plain pen ink (the "AddInk" key).
        /// </summary>
        private bool m_bHighLight;
        /// <summary>
        /// Delays the commit until a set time after the stylus lifts, so several strokes can end up
        /// in one annotation; it is stopped on stylus down and at the start of every commit.
        /// </summary>
        private System.Windows.Forms.Timer m_oCommitTimer;
        /// <summary>
        /// True when the preferred commit interval is zero, in which case each tablet stroke is
        /// committed at once and the commit timer is never started.
        /// </summary>
        private bool m_bNoCommitInterval;
        /// <summary>
        /// Temp ink captured by the last InitPenPlugin; CommitInk and OnSelectText prefer it over
        /// the current temp annotation as the style source.
        /// </summary>
        private AnnotationInk m_oCachedTempInk;
        /// <summary>
        /// Temp ink kept while the eraser interaction is active, so BuildTempAnnotation can restore
        /// that same object when this interaction comes back.
        /// </summary>
        private AnnotationInk m_oSavedTempInkWhileErasing;
        /// <summary>
        /// Cursor last fetched from the pen plugin; it is only returned by the Cursor property in
        /// the TabletPC cursor mode.
        /// </summary>
        private Cursor m_oDynamicCursor;
        /// <summary>
        /// Polls every 100 ms so the TabletPC ink cursor follows changes made by the pen plugin;
        /// UpdateCursor turns it off in the other cursor modes and whenever this interaction is not
        /// current.
        /// </summary>
        private Timer m_oCursorUpdateTimer;
        private bool m_bCursorHidden;
        /// <summary>
        /// Document collection whose annotation update event is subscribed, tracked so the handler
        /// can be moved when the temp annotation switches to another collection.
        /// </summary>
        private Documents _currentSubscribedDocuments;

        #region Event Handlers

        /// <summary>
        /// Only reads the commit interval and cursor state here; pen plugin styling waits for Init
        /// or BuildTempAnnotation.
        /// </summary>
        public AddInkTablet(InputManager pInputManager, UnitsManager pUnitsManager,
                            BatchAnnotationManager pBatchAnnotationManager, string pKey, bool pHighLight)
        : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_bHighLight = pHighLight;
            m_oDynamicCursor = CursorManager.Pen;
            m_oCursorUpdateTimer = new Timer();
            m_oCursorUpdateTimer.Interval = 100;
            m_oCursorUpdateTimer.Enabled = false;
            m_oCursorUpdateTimer.Tick += m_oCursorUpdateTimer_Tick;

            m_oCommitTimer = new Timer();
            // Windows Forms timers need a positive interval, so a zero preference leaves Interval
            // at its default and marks the no-interval mode instead.
            int lTimerInterval = WinPreferencesBase.Keg.PenCommitInterval;
            m_bNoCommitInterval = (lTimerInterval == 0);
            if (!m_bNoCommitInterval)
            {
                m_oCommitTimer.Interval = lTimerInterval;
            }
            m_oCommitTimer.Enabled = false;
            m_oCommitTimer.Tick += m_oCommitTimer_Tick;

            m_oCachedTempInk = null;
            m_bCursorHidden = false;

            APreferences.Keg.OnPreferencesUpdated += PreferenceKeg_OnPreferencesUpdated;
            Redline.Core.OnTempAnnotationSwitch += Core_OnTempAnnotationsSwitch;
            InputManager.OnBeforeInteractionModeSwitch += m_oRedline_OnBeforeInteractionModeSwitch;

            // Subscribe at once if a temp annotation already exists; later changes are followed by
            // Core_OnTempAnnotationsSwitch.
            if (Redline.Core.TempAnnotation != null)
            {
                _currentSubscribedDocuments = Redline.Core.TempAnnotation.Document.Documents;
                _currentSubscribedDocuments.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            }
        }

        private void Core_OnTempAnnotationsSwitch()
        {
            // Null when there is no temp annotation, which simply drops the subscription.
            var newDocuments = Redline.Core.TempAnnotation?.Document.Documents;
            // Unsubscribing before subscribing to the new collection keeps the handler attached to
            // at most one collection and stops duplicate calls when the collection does not
            // change.
            if (newDocuments != _currentSubscribedDocuments)
            {
                if (_currentSubscribedDocuments != null)
                    _currentSubscribedDocuments.OnAnnotationUpdate -=
                        Documents_OnAnnotationUpdate;

                _currentSubscribedDocuments = newDocuments;

                if (_currentSubscribedDocuments != null)
                    _currentSubscribedDocuments.OnAnnotationUpdate +=
                        Documents_OnAnnotationUpdate;
            }
        }

        /// <summary>
        /// Ink may be added only where commenting is allowed; missing flags are treated as not
        /// allowed.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }
            bool lOK = pDocSecurityFlags.CanComment;
            return lOK;
        }

        public override string Message
        {
            get
            {
                if (m_bHighLight)
                {
                    return CoreLoc.Translated.StrAddHighlightMsg;
                }
                else
                {
                    return CoreLoc.Translated.StrAddInkMsg;
                }
            }
        }

        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }

        public override bool IsMarkup => true;

        /// <summary>
        /// Keeps the commit mode in step with the preference; as in the constructor, a zero
        /// interval switches to commit per stroke without writing Interval.
        /// </summary>
        private void PreferenceKeg_OnPreferencesUpdated()
        {
            int lTimerInterval = WinPreferencesBase.Keg.PenCommitInterval;
            m_bNoCommitInterval = (lTimerInterval == 0);
            if (!m_bNoCommitInterval)
            {

                m_oCommitTimer.Interval = lTimerInterval;
            }
        }

        /// <summary>
        /// Compares the current interaction's key with the fixed key for this mode, so other
        /// interactions sharing the handlers below are ignored.
        /// </summary>
        private bool IsMyInteractiveMode
        {
            get
            {
                if (m_bHighLight && InputManager.CurrentInteraction.Key != "AddInkHighlight")
                {
                    return false;
                }
                else if (!m_bHighLight && InputManager.CurrentInteraction.Key != "AddInk")
                {
                    return false;
                }

                return true;
            }
        }

        #endregion Event Handlers

        #region Abstract and Virtual Overrides

        /// <summary>
        /// No auto pan, so the view stays put while drawing.
        /// </summary>
        protected override AInteraction.AutoPanTypeEnu AutoPan
        {
            get
            {
                return AInteraction.AutoPanTypeEnu.None;
            }
        }

        public override bool IsCursorSupported
        {
            get
            {
                return false;
            }
        }

        public override bool UseTextBoxAsDefault
        {
            get
            {
                return false;
            }
        }

        #endregion Abstract and Virtual Overrides

        #region ICloneableRedline Members

        // Pull the temp ink annotation object when switching to the erase
        // mode.
        private void m_oRedline_OnBeforeInteractionModeSwitch(string pOldInteractionMode,
                                                              string pNewInteractionMode, bool pPush)
        {
            // Branch 1: this interaction is active and is going to the eraser, so keep the temp
            // ink for the return trip.
            if (IsMyInteractiveMode)
            {
                if (pNewInteractionMode == ApplicationModel.InteractionKeys.EraseInk)
                {
                    m_oSavedTempInkWhileErasing = Redline.Core.TempAnnotation as AnnotationInk;
                }
            }
            else if (pOldInteractionMode == ApplicationModel.InteractionKeys.EraseInk)
            {
                if (m_bHighLight && pNewInteractionMode != "AddInkHighlight")
                {
                    m_oSavedTempInkWhileErasing = null;
                }
                else if (!m_bHighLight && pNewInteractionMode != "AddInk")
                {
                    m_oSavedTempInkWhileErasing = null;
                }
            }
            else if (pNewInteractionMode != ApplicationModel.InteractionKeys.EraseInk)
            {
                m_oSavedTempInkWhileErasing = null;
            }
        }

        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            // Only a change to this interaction's own temp ink matters; it pushes the new width,
            // colour, opacity and blend mode to the pen plugins and refreshes the cursor and
            // canvas.
            if (IsMyInteractiveMode && pAnnotation == Redline.Core.TempAnnotation &&
                pAnnotation is AnnotationInk)
            {
                InitPenPlugin();
                UpdateCursor(false);
                ActiveDocumentCanvas.Invalidate();
            }
        }

        #endregion ICloneableRedline Members

        #region Timer

        /// <summary>
        /// Fires once the set interval has passed after the last stylus lift with no new stroke
        /// started; CommitInk stops the timer again.
        /// </summary>
        private void m_oCommitTimer_Tick(object sender, EventArgs e)
        {
            CommitInk();
        }

        #endregion Timer

        #region Interactions

        /// <summary>
        /// The pen plugins are styled before the base class sets up, and the polling timer is
        /// started only for the TabletPC cursor.
        /// </summary>
        public override void Init()
        {
            InitPenPlugin();

            UpdateCursor(false);

            if (WinPreferencesBase.Keg.TabletInkCursor == WinPreferencesBase.InkCursorEnum.TabletPC)
            {
                m_oCursorUpdateTimer.Enabled = true;
            }
            base.Init();
        }

        /// <summary>
        /// Pending strokes are committed before the view changes, because CommitInk adds them to
        /// the active canvas's current page.
        /// </summary>
        public override void OnBeforeViewSwitch(DocumentView pDocumentView)
        {
            CommitInk();
        }

        public override void OnViewSwitch(DocumentView pDocumentView)
        {
            // true forces the update even if the current interaction key does not match this mode.
            UpdateCursor(true);
        }

        // Right click to lasso select when enabled in preferences
        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            // Strokes are committed first so they are not lost; then the same right-button press
            // is forwarded to the lasso interaction so it starts dragging at once. Without the
            // preference, right clicks do nothing here.
            if (WinPreferencesBase.Keg.EnableRightClickLasso)
            {
                CommitInk();
                InputManager.SetCurrentInteraction("LassoSelect");
                InputManager.CurrentInteraction.MouseDownRight(e, pAnnotation);
            }
        }

        public override void MouseMoveRight(MouseEventArgs e, Annotation pAnnotation)
        {
            //Handled in LassoSelect
        }

        public override void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
        {
            //Handled in LassoSelect
        }

        // Updates the cursor when entering a document canvas.
        public override void OnMouseEnter(Control pControl)
        {
            if (pControl is DocumentCanvas)
            {
                UpdateCursor(true, pControl as DocumentCanvas);
            }
        }

        public override void OnMouseLeave(Control pControl)
        {
            ShowCursor();
        }

        /// <summary>
        /// The flag keeps Hide and Show paired, so repeated calls cannot stack hides on the system
        /// cursor.
        /// </summary>
        private void HideCursor()
        {
            if (m_bCursorHidden)
            {
                return;
            }

            Cursor.Hide();
            m_bCursorHidden = true;
        }

        private void ShowCursor()
        {
            if (!m_bCursorHidden)
            {
                return;
            }

            Cursor.Show();
            m_bCursorHidden = false;
        }

        private void m_oCursorUpdateTimer_Tick(object sender, EventArgs e)
        {
            UpdateCursor(false);
        }

        /// <summary>
        /// Passing false makes the update stop the polling timer and return when this interaction
        /// is not current.
        /// </summary>
        private void UpdateCursor(bool pOverrideMyInterractiveMode)
        {
            UpdateCursor(pOverrideMyInterractiveMode, ActiveDocumentCanvas);
        }

        private void UpdateCursor(bool pOverrideMyInterractiveMode, DocumentCanvas pDocumentCanvas)
        {
            // Stopping the timer here is what ends the 100 ms polling once another interaction
            // takes over.
            if (!IsMyInteractiveMode && !pOverrideMyInterractiveMode)
            {
                m_oCursorUpdateTimer.Enabled = false;
                return;
            }

            switch (WinPreferencesBase.Keg.TabletInkCursor)
            {
                case WinPreferencesBase.InkCursorEnum.Default:
                    {
                        m_oCursorUpdateTimer.Enabled = false;
                        InputManager.SetDocumentViewCursor(Cursor);
                        break;
                    }
                case WinPreferencesBase.InkCursorEnum.TabletPC:
                    {
                        // Leaving the cursor alone while the pointer is outside a document canvas.
                        if (!InputManager.MouseOverDocCanvas)
                        {
                            return;
                        }

                        // Only acts when the plugin reports a new cursor. The canvas gets the
                        // Cursor property, which is the new dynamic cursor unless the pointer is
                        // over text.
                        APenPlugin lPenPlugin = Revu.Application.ActiveWorkspaceControl.PenPlugin as APenPlugin;
                        if (lPenPlugin.CursorDirty)
                        {
                            m_oDynamicCursor = lPenPlugin.GetInkCursor();
                            Cursor lCursor = Cursor;
                            if (pDocumentCanvas.Cursor != lCursor)
                            {
                                pDocumentCanvas.Cursor = lCursor;
                            }

                            // The old plugin cursor is freed only when the pointer is inside the
                            // canvas, which means the new cursor has just been assigned to where
                            // it shows.
                            if (pDocumentCanvas.RectangleToScreen(pDocumentCanvas.ClientRectangle).Contains(Cursor.Position))
                            {
                                lPenPlugin.FreeOldCursor();
                            }
                        }
                        // This case does not disable the timer, so TabletPC polling keeps running
                        // while this interaction is current.
                        break;
                    }
                // With no ink cursor, the system cursor is hidden over the document and shown
                // again elsewhere.
                case WinPreferencesBase.InkCursorEnum.None:
                    {
                        m_oCursorUpdateTimer.Enabled = false;
                        if (InputManager.MouseOverDocCanvas)
                        {
                            HideCursor();
                        }
                        else
                        {
                            ShowCursor();
                        }
                        break;
                    }
            }
        }

        // Override the cursor so the text selection cursor is used over text
        public override Cursor Cursor
        {
            get
            {
                // Text selection types win over the preference, so a highlighter hovering over
                // text shows the base text cursor.
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextBox:
                    case SelectionTypeEnu.TextFlow:
                        return base.Cursor;
                }
                switch (WinPreferencesBase.Keg.TabletInkCursor)
                {
                    case WinPreferencesBase.InkCursorEnum.Default:
                        return m_bHighLight ? CursorManager.Highlighter : CursorManager.Pen;
                    case WinPreferencesBase.InkCursorEnum.TabletPC:
                        return m_oDynamicCursor;
                    case WinPreferencesBase.InkCursorEnum.None:
                        return Cursors.Default;
                }
                // Reached only for a preference value none of the cases above handle.
                return m_bHighLight ? CursorManager.Highlighter : CursorManager.Pen;
            }
        }

        /// <summary>
        /// The timer is stopped and pending ink committed before the cursor is restored and the
        /// base state is cleared.
        /// </summary>
        public override void Reset()
        {
            m_oCursorUpdateTimer.Enabled = false;
            CommitInk();
            ShowCursor();

            base.Reset();
        }

        #endregion Interactions

        #region Ink

        public void InitPenPlugin()
        {
            // Style comes from the temp ink when there is one. Otherwise a highlighter gets width
            // 12, yellow and blending, and the pen gets width 1, red, opaque, no blending.
            m_oCachedTempInk = Redline.Core.TempAnnotation as AnnotationInk;
            float lWidth = 1.0f;
            BBColor lColor = BBColor.Red;
            float lOpacity = 1.0f;
            bool lBlendable = false;
            if (m_oCachedTempInk != null)
            {
                lWidth = m_oCachedTempInk.BorderWidth;
                lColor = m_oCachedTempInk.Color;
                lOpacity = m_oCachedTempInk.Opacity;

                // Any blend mode other than Normal, such as Multiply, makes the plugins draw with
                // blending.
                lBlendable = m_oCachedTempInk.BlendMode != GraphicsUtil.BlendModeEnum.Normal;
            }
            else if (m_bHighLight)
            {
                lWidth = HIGHLIGHT_WIDTH;
                lColor = BBColor.Yellow;

                lBlendable = true;
            }

            if (m_bHighLight)
            {
                Revu.Application.SetPenPluginMode(APenPlugin.PenStylusModeEnu.Highlighting);
            }
            else
            {
                Revu.Application.SetPenPluginMode(APenPlugin.PenStylusModeEnu.Drawing);
            }

            // Every workspace control's plugin is styled, not just the active one. Opacity is
            // scaled to 0–255 and truncated, so 0.25 gives 63 (0.25 × 255 = 63.75) and 1.0 gives
            // 255.
            foreach (WorkspaceControl lContainer in Revu.Application.MainWorkspaceContainerControl)
            {
                APenPlugin lPlugin = lContainer.PenPlugin;
                lPlugin.Width = lWidth;
                lPlugin.Opacity = (int)(lOpacity * 255);
                lPlugin.Color = lColor.ToGDIColor();
                lPlugin.UseBlendMode = lBlendable;
            }
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsTabletStylus
        {
            get
            {
                return true;
            }
        }

        protected override bool SupportTextBoxSelection
        {
            get { return false; }
        }

        public override bool InterceptShift { get { return false; } }

        /// <summary>
        /// With a commit interval the timer handles commits, so the stroke is left pending here.
        /// </summary>
        public override void OnTabletStroke(List<BBPointF> pPDFPoints)
        {
            if (m_bNoCommitInterval)
            {
                CommitInk();
            }
        }

        public override void OnTabletPageCommit()
        {
            CommitInk();
        }

        /// <summary>
        /// True for null, empty or only empty segments; e.g. [[], []] is empty while [[], [p]] is
        /// not.
        /// </summary>
        private bool EmptyInk(List<List<BBPointF>> pInk)
        {
            if (pInk == null) return true;
            bool lEmpty = true;
            foreach (List<BBPointF> lSegment in pInk)
            {
                if (lSegment.Count > 0)
                {
                    lEmpty = false;
                    break;
                }
            }

            return lEmpty;
        }

        private void CommitInk()
        {
            //Ignore timer events - sometimes they happen while a commit is already in progress,    
            m_oCommitTimer.Enabled = false;

            DocumentContext lDocumentContext = ActiveDocumentCanvas.DocumentContext;
            if (lDocumentContext == null) return;

            List<List<BBPointF>> lStrokes;
            List<List<int>> lPressureStrokes;
            List<int> lPressureLevels;
            // Strokes come from the active workspace control's plugin only; when none are
            // collected nothing is added to the page.
            Revu.Application.ActiveWorkspaceControl.PenPlugin.CollectStrokes(out lStrokes, out lPressureStrokes,
                                                                             out lPressureLevels);
            if (EmptyInk(lStrokes)) return;

            // The new annotation copies all temp ink data first, so it gets the temp style before
            // any paths are added.
            AnnotationInk lNewInk =
                lDocumentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Ink, null) as AnnotationInk;

            AnnotationInk lMasterAnnot = m_oCachedTempInk ?? Redline.Core.TempAnnotation as AnnotationInk;

            if (lMasterAnnot != null)
            {
                lNewInk.SetData(lMasterAnnot.GetData(false, false), false, false);
            }

            try
            {
                lNewInk.BeginAddPath();

                foreach (List<BBPointF> lLine in lStrokes)
                {
                    // Dots are not rendered: the spline render code doesn't handle a series with only one point.
                    if (lLine.Count == 1)
                    {
                        lLine.Add(new BBPointF(lLine[0].X + 1f / 72f, lLine[0].Y));
                    }
                    lNewInk.AddPath(lLine.ToArray());
                }
            }
            finally
            {
                lNewInk.EndAddPath();
            }

            // Pressure is written only when the plugin supplied pressure strokes; the largest
            // reported level becomes the scale.
            if (lPressureStrokes.Count > 0)
            {
                int lMaxLevel = -1;
                foreach (int lLevel in lPressureLevels)
                {
                    if (lLevel > lMaxLevel)
                    {
                        lMaxLevel = lLevel;
                    }
                }

                // E.g. levels {256, 1024} give 1024; no levels or only zeros give 512.
                if (lMaxLevel <= 0)
                {
                    lMaxLevel = 512;
                }

                lNewInk.PressureLevels = lMaxLevel;

                foreach (List<int> lLine in lPressureStrokes)
                {
                    lNewInk.AddPathPressure(lLine.ToArray());
                }
            }

            // Rebuild after paths and pressure are set; when dynamic defaults are on, the new ink
            // then becomes the default style for later ink, and the document is refreshed for
            // rendering.
            lNewInk.Rebuild();

            if (Revu.Application.DynamicDefault)
            {
                Revu.Application.DefaultsManager.SetDefaultAnnotation(lNewInk);
            }
            ((IRefreshView)Redline.Core).DoViewRefresh(lDocumentContext.Document, GraphicsUtil.RefreshFlags.RENDERING);

            // Recognize text with an active Pen Plugin
            if (WinPreferencesBase.Keg.PenAutoRecongnizeText && !m_bHighLight)
            {
                Revu.Application.ActiveWorkspaceControl.PenPlugin.RecognizeText(lNewInk);
            }

            // Plugins are reset last, after the strokes have been collected and turned into the
            // annotation.
            if (DocumentCanvas.MustResetPenPlugins)
            {
                Revu.Application.ResetPenPlugins(true);
            }
        }

        #endregion Ink

        #region Text Highlight Methods

        // Determines if the stamp is meant to perform text highlight, and the method had
        // been triggered.
        private bool TextHighlightEnabled
        {
            get
            {
                // True when exactly one of the preference and Ctrl holds: with the preference on,
                // holding Ctrl turns text highlighting off; with it off, holding Ctrl turns it on.
                return (WinPreferencesBase.Keg.EnableTextHighlighting && InputManager.CTRLDown == false) ||
                    (!WinPreferencesBase.Keg.EnableTextHighlighting && InputManager.CTRLDown == true);
            }
        }


        // Determines if the stamp is meant to perform text highlight, has and is
        // positioned over an applicable type of text.
        public bool TextHighlightActive
        {
            get
            {
                // Needs the highlighter mode, text highlighting switched on, and the base class
                // having found text under the pointer.
                if(m_bHighLight && TextHighlightEnabled)
                {
                    if (m_eActiveSelectionType == SelectionTypeEnu.TextBox ||
                        m_eActiveSelectionType == SelectionTypeEnu.TextFlow) { return true; }
                }
                return false;
            }
        }

        #endregion Text Highlight Methods
        #region Text Highlight Members

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            // The base move finds which kind of text, if any, is under the pointer; over text the
            // pen plugin is paused so the drag selects text instead of drawing.
            if (m_bHighLight && TextHighlightEnabled)
            {
                base.MouseMove(pDocumentCanvas, e, pAnnotation);
                // With the stylus plugin on the pointer API, the plugin is left enabled here and
                // only the cursor is updated.
                if (Revu.Application.ActiveWorkspaceControl.PenPlugin is PenStylusPlugin && DocumentCanvas.UsePointerApi)
                {
                    UpdateMouseCursor();
                    return;
                }
                switch (m_eActiveSelectionType)
                {
                    // Make Pen inanimate in case we are working with text.
                    case SelectionTypeEnu.TextBox:
                    case SelectionTypeEnu.TextFlow:
                        SetPenPluginEnabled(false);
                        break;

                    default:
                        SetPenPluginEnabled(true);
                        UpdateMouseCursor();
                        break;
                }
            }
            else if (m_eActiveSelectionType != SelectionTypeEnu.None)
            {
                m_eActiveSelectionType = SelectionTypeEnu.None;
                SetPenPluginEnabled(true);
                UpdateMouseCursor();
            }
        }

        /// <summary>
        /// Disable/Enable all pen plugins. Do not call this method before the pen plugins have been initialized.
        /// </summary>
        /// <param name="pEnabled"> Parameter is a boolean indicating the desired state of the pens in all workspace controls.
        /// </param>
        private void SetPenPluginEnabled(bool pEnabled)
        {
            foreach (WorkspaceControl lContainer in Revu.Application.MainWorkspaceContainerControl)
            {
                lContainer.PenPlugin.Enabled = pEnabled;
            }
        }

        /// <summary>
        /// Over text in highlight mode the press goes to text selection; in every other case the
        /// base selection is skipped so the press only draws ink.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bHighLight && TextHighlightEnabled)
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextBox:
                    case SelectionTypeEnu.TextFlow:
                        // Make sure we commit pending ink before proceeding with the text markup.
                        CommitInk();
                        base.MouseDownLeft(e, pAnnotation);
                        break;
                    default:
                        BypassMouseDownLeft(e, pAnnotation);
                        break;
                }
            }
            else
            {
                BypassMouseDownLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Uses the same routing as MouseDownLeft, so one drag stays with either text selection or
        /// ink.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bHighLight && TextHighlightEnabled)
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextBox:
                    case SelectionTypeEnu.TextFlow:
                        base.MouseMoveLeft(e, pAnnotation);
                        break;
                    default:
                        BypassMouseMoveLeft(e, pAnnotation);
                        break;
                }
            }
            else
            {
                BypassMouseMoveLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Uses the same routing as MouseDownLeft and MouseMoveLeft.
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bHighLight && TextHighlightEnabled)
            {
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextBox:
                    case SelectionTypeEnu.TextFlow:
                        base.MouseUpLeft(e, pAnnotation);
                        break;
                    default:
                        BypassMouseUpLeft(e, pAnnotation);
                        break;
                }
            }
            else
            {
                BypassMouseUpLeft(e, pAnnotation);
            }
        }

        protected override void OnCTRLDown()
        {
            // Ignored while the left button is held, so Ctrl cannot change the mode in the middle
            // of a drag.
            if (!m_bMouseLeftDown)
            {
                // With the preference on, Ctrl turns text highlighting off, so the pen is enabled
                // and the text state cleared at once without waiting for a move.
                if (WinPreferencesBase.Keg.EnableTextHighlighting)
                {
                    SetPenPluginEnabled(true);
                    m_eActiveSelectionType = SelectionTypeEnu.None;
                    UpdateMouseCursor();
                    return;
                }
                // Make sure we essentially call MouseMove if pressing some keys and the button isn't down.
                var lDocumentCanvas = ActiveDocumentCanvas;
                // Sends a move with no buttons at the current pointer position, so MouseMove
                // checks for text again now that Ctrl is down.
                System.Drawing.Point lStart = lDocumentCanvas.PointToClient(Cursor.Position);
                MouseEventArgs lArgs = new MouseEventArgs(MouseButtons.None, 0, lStart.X, lStart.Y, 0);
                MouseMove(lDocumentCanvas, lArgs, null);
            }
        }

        /// <summary>
        /// Unlike OnCTRLDown this runs even while the button is held, and always sends a move with
        /// no buttons at the pointer.
        /// </summary>
        protected override void OnCTRLUp()
        {
            // Make sure we essentially call MouseMove if pressing some keys and the button isn't down.
            var lDocumentCanvas = ActiveDocumentCanvas;
            System.Drawing.Point lStart = lDocumentCanvas.PointToClient(Cursor.Position);
            MouseEventArgs lArgs = new MouseEventArgs(MouseButtons.None, 0, lStart.X, lStart.Y, 0);
            MouseMove(lDocumentCanvas, lArgs, null);
        }

        protected override bool RefreshAfterDoubleClick => false;

        /// <summary>
        /// Called on TextSelected (merged) in the text highlight context, where treatment of text selection specific
        /// to this class is carried out.
        /// </summary>
        /// <param name="pSelectedText"> List of BBRectangleF:s consisting of the bounding box(s) of the selection.
        /// </param>
        protected override void OnSelectText(List<BBRectangleF> pSelectedText)
        {
            // The highlight markup takes the same style source as committed ink, the cached temp
            // ink first; the selected rectangles themselves are not used here.
            AnnotationInk lMasterAnnot = m_oCachedTempInk ?? Redline.Core.TempAnnotation as AnnotationInk;
            Revu.Application.BuildTextMarkupFromSelectedText(AnnotationTypeEnu.Highlight,
                lMasterAnnot, APreferences.Keg.CopyTextIntoTextMarkups,
                true, true);
        }

        /// <summary>
        /// Stopping the timer here means a commit never fires during a stroke that is still being
        /// drawn.
        /// </summary>
        public override void OnTabletStylusDown()
        {
            //Disable commit timer when in mid stroke   
            m_oCommitTimer.Enabled = false;
        }

        /// <summary>
        /// Restarts the countdown, so the commit comes one interval after the last lift.
        /// </summary>
        public override void OnTabletStylusUp()
        {
            if (!m_bNoCommitInterval)
            {
                m_oCommitTimer.Enabled = true;
            }
        }

        public override bool KeyDown(KeyEventArgs e)
        {
            // Enter commits pending ink at once and is reported as handled; other keys go to the
            // base class.
            if (e.KeyData == Keys.Return)
            {
                CommitInk();
                return true;
            }
            else
            {
                return base.KeyDown(e);
            }
        }

        #endregion Text Highlight Members

        #region IAddAnnotation Members

        /// <summary>
        /// Build the annotation that will be used as a ‘tracer’ for the commit, or as a place holder for
        /// an annotation in the event of no successful commit.
        /// </summary>
        public void BuildTempAnnotation()
        {
            // Erase Ink updates the commit to remove erased pixels,
            // so we need to re-use the same temp annotation otherwise the unchanged pixels revert
            if (m_oSavedTempInkWhileErasing != null)
            {
                Redline.Core.TempAnnotation = m_oSavedTempInkWhileErasing;
                m_oSavedTempInkWhileErasing = null;
            }
            else
            {
                // A temp ink is built only when CheckCleanTempAnnotation returns true.
                if (CheckCleanTempAnnotation<AnnotationInk>())
                {
                    // A styled ink is first built on the temp page. A second one is then added
                    // with the first as its source and becomes the temp annotation, and the first
                    // is deleted, so only one stays on the temp page.
                    AnnotationInk lTempAnnotation =
                        Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Ink, null) as AnnotationInk;
                    if (m_bHighLight)
                    {
                        lTempAnnotation.Color = BBColor.Yellow;
                        lTempAnnotation.BorderWidth = HIGHLIGHT_WIDTH;
                        lTempAnnotation.BlendMode = GraphicsUtil.BlendModeEnum.Multiply;
                    }
                    else
                    {
                        lTempAnnotation.BorderWidth = 1f;
                    }

                    lTempAnnotation.SetSubject();

                    lTempAnnotation.Rebuild();

                    Redline.Core.TempAnnotation =
                        Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Ink, lTempAnnotation);
                    Redline.Core.TempAnnotation.Rebuild();
                    Redline.Core.TempPage.Annotations.Delete(lTempAnnotation, false);
                }
            }

            // Both branches end by styling the pen plugins from the temp annotation now in place.
            InitPenPlugin();
        }
        #endregion
        #region IToolInteraction Members
        public bool ShowTempAnnotationInProperties => true;
        #endregion
    }
}
