/*
 * Turns keyboard, mouse and timer events into a text caret and a text selection on a document
 * canvas. The caret is a PDFTextChar node plus a flag saying whether it sits after that character,
 * and the selection is an anchor node plus the Selected flag on each character of the page's
 * chain. MouseMove decides the active selection type (flow, box or generic), and that type routes
 * press, drag and release either to this class's own text-flow code or to the base rectangle
 * selection. Key handlers work out a new caret node and then call UpdateCursor to move it or
 * UpdateSelection to rewrite every character's Selected flag and refresh. The caret is drawn with
 * GDI XOR or on a cleared GPU overlay and is toggled by a blink timer, so each draw must be
 * matched by a second one that erases it. Caret and anchor are saved per document context and page
 * in CursorHash before a page or document switch, and LoadCursorPosition restores them after
 * checking them against the page's text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

using SkiaSharp;

using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.Base;
using Mirilix.Core.Application.Rendering.Button;
using Mirilix.Core.Application;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Exceptions;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.APreferences;
using DradeZa.Compatibility;
using DradeZa.Dependencies.HitTesters;
using DradeZa.Enumerations;
using DradeZa.Fonts.FontManager;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.TextData.TextData;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextSpeller;
using DradeZa.Fonts;
using DradeZa.PDFGraphicsWin.Skia;
using DradeZa.Protection.Keg;
using DradeZa.Security;
using DradeZa.Templates;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Modules;
using Mirilix.Types.Core.Actions;
using Mirilix.Types.Core.Notifications;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.AnnotationNotifications;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Core;
using Mirilix.Windows.Support.History.Annotations;
using Mirilix.Windows.Support.Layers;
using Mirilix.Windows.Support.LookAhead;
using Mirilix.Windows.Support.Measurements;
using Mirilix.Windows.Support.PropertyPages;
using Mirilix.Windows.Support.Scripting;
using Mirilix.Windows.Support.Selection;
using Mirilix.Windows.Support.Shortcuts;
using Mirilix.Windows.Support.Tags;
using Mirilix.Windows.Support.TextFormat;
using Mirilix.Windows.Support.Units;
using Mirilix.Windows.Support.Views;
using Mirilix.Windows.Support.Watermarking;
using Mirilix.Windows.Support.DataExchanges;
using Mirilix.Windows.Support.Annotations.StampEngines;
using Mirilix.Windows.UInt;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Constructs.StudioSessionControl;
using Mirilix.Windows.UI.Constructs;
using Mirilix.Windows.UI.CustomControls;
using Mirilix.Windows.UI.Forms;
using Mirilix.Windows.UI.MotionDesign;
using Mirilix.Windows.UI.Threading;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.Tips;
using Mirilix.Windows.View.Audio;
using Mirilix.Windows.View.Constructs.AppTips;
using Mirilix.Windows.View;
using Mirilix.Windows.View.AlignmentEditor;
using Mirilix.Windows.View.Constructs.HYSketch.TextBoxExtensions.HYPinStyle;
using Mirilix.Windows.View.Constructs.HYSketch;
using Mirilix.Windows.View.Constructs;
using Mirilix.Windows.View.Constructs.TextBoxExtensions;
using Mirilix.Windows.View.Content.Thumbnails;
using Mirilix.Windows.View.DesktopApp.Common;
using Mirilix.Windows.View.FileViewer;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Other;
using Mirilix.Windows.View.Menus;
using Mirilix.Windows.View.Renderers;
using Mirilix.Windows.View.TipsData.Constructs.QuickStampBar;
using Mirilix.Windows.View.UInt.Constructs;
using Mirilix.Windows.View.UInt.Constructs.StudioSessionButtons;
using Mirilix.Windows.View.UInt.Constructs.ViewConstructs;
using Mirilix.Windows.View.UInt.PropertyPages;
using Mirilix.Windows.View.UInt.PropertyPages.Measure;
using Mirilix.Windows.View.UInt.PropertyPages.Redactions;
using Mirilix.Windows.View.UInt.PropertyPages.ResourcePages;
using Mirilix.Windows.View.UInt.PropertyPages.SearchPages;
using Mirilix.Windows.View.UInt.PropertyPages.Split;
using Mirilix.Windows.View.UInt.Status;
using Mirilix.Windows.View.UInt.Thumbnails;
using Mirilix.Windows.View.UInt.Toolbars;
using Mirilix.Windows.View.UInt.Toolbars.DynamicTools;

namespace Mirilix.Windows.View.Input.Select
{
    /// <summary>
	/// Summary description for SelectText.
	/// </summary>
	public class SelectText : Mirilix.Windows.View.Input.Select.SelectRectangle
	{
        /// <summary>
        /// Screen point of the last left press. MouseMoveLeft compares every drag point against it
        /// to ignore small moves, and the rectangle-complete handler resets it to Empty.
        /// </summary>
        private BBPoint m_oCachedMousePosition;
        /// <summary>
        /// Text command the pointer was last found over. MouseMove keeps it while the pointer stays
        /// inside it instead of scanning every command again, and the Cursor property reads its
        /// Rotation to choose a horizontal or vertical I-beam.
        /// </summary>
        private APDFTextCommand m_oCachedMouseOverCommand;

        /// <summary>
        /// The node that defines the selected word
        /// </summary>
        protected PDFTextChar m_oCursorNode;
        /// <summary>
        /// During word-snapping selection, the character the mouse actually reached. When set,
        /// UpdateSelection compares the new point against it instead of the caret. InitNewPage and
        /// the plain (non-word) selection path reset it to null.
        /// </summary>
        protected PDFTextChar m_oCursorSmart;

        /// <summary>
        /// Anchor end of the selection. Null means no selection is being built, and the next
        /// shift-move or drag fills it from the caret position.
        /// </summary>
        protected PDFTextChar m_oSelectionStartNode;

        /// <summary>
        /// Order of anchor against caret as found by the last UpdateSelection. It is compared with
        /// the order just computed to tell whether a drag keeps extending the same way or has
        /// reversed. Clicks reset it to zero.
        /// </summary>
        PDFTextData.CharacterOrderEnum m_eSelectionOrder;

        /// <summary>
        /// True once a selection has crossed a word boundary and is snapping to whole words. New
        /// pages and clicks clear it.
        /// </summary>
        protected bool m_bSmartSelectionProcessing;

        /// <summary>
        /// PDF-space X that repeated Up and Down presses aim for, so the column is kept across
        /// shorter lines. Any negative value (the code uses -1) means not cached, and the next Up
        /// or Down recomputes it. Every horizontal move, Home and End reset it.
        /// </summary>
        protected float m_fCachedUpDownPosition;

        /// <summary>
        /// When true the caret is drawn after m_oCursorNode rather than before it, which is how the
        /// caret can stand at the end of a line or page where no next node exists to stand in front
        /// of.
        /// </summary>
        protected bool m_bCursorIsAfterCharacter;
        /// <summary>
        /// Same idea for the anchor: when true the selection begins after m_oSelectionStartNode
        /// rather than at it. It is not saved in CursorHash.
        /// </summary>
        protected bool m_bPhantomSelectionStart;

        /// <summary>
        /// Blink timer. Each tick calls DrawCursorXOR, which alternately shows and erases the
        /// caret.
        /// </summary>
        protected System.Windows.Forms.Timer m_oCursorTimer;
        /// <summary>
        /// True while the caret is on screen. Every DrawCursorXOR call flips it, so a visible caret
        /// is erased by calling DrawCursorXOR once more while this is true. Handlers set it to true
        /// before a full refresh so the next Paint draws the caret again.
        /// </summary>
        protected bool m_bCursorToggle;
        /// <summary>
        /// Set in Init from the system caret blink time. When false, timer ticks draw nothing and
        /// the caret stays as last drawn.
        /// </summary>
        bool m_bIsCursorBlinking;

        /// <summary>
        /// Repeats selection extension about 30 times a second while a text-flow drag is outside
        /// the canvas.
        /// </summary>
        private System.Windows.Forms.Timer m_oAutoPanTimer;
        /// <summary>
        /// Last screen point of a drag that left the canvas. The auto-pan tick selects toward it,
        /// and ForceCursorVisible scrolls toward it instead of the caret while auto-pan runs.
        /// </summary>
        private BBPoint m_oAutoPanPosition;

        /// <summary>
        /// Delay timer for a full view refresh. Every UpdateSelection stops and restarts it, and
        /// its tick stops it, so OnRefreshSettler runs once, 500 ms after the selection last
        /// changed.
        /// </summary>
        System.Windows.Forms.Timer m_oViewRefreshSettler;

        /// <summary>
        /// How a drag currently selects. MouseMove and the CTRL and SHIFT hooks change it. The
        /// Cursor property and every mouse handler branch on it.
        /// </summary>
        protected SelectionTypeEnu m_eActiveSelectionType;
        /// <summary>
        /// True between a left press and its release. While set, the CTRL and SHIFT hooks cannot
        /// switch the selection type mid-drag, and MouseUpLeft ignores releases whose press it
        /// never saw.
        /// </summary>
        protected bool m_bMouseLeftDown;

        /// <summary>
        /// Reset normally deselects text. MouseUpLeft clears this around the base release call so a
        /// box selection that has just been finished keeps its selected characters.
        /// </summary>
        private bool m_bDeselectOnReset;

        /// <summary>
        /// Saved caret and anchor for each document context and page. It is filled before page or
        /// document switches and read back by LoadCursorPosition.
        /// </summary>
        CursorHash m_oCursorHash;

        /// <summary>
        /// Toggled by a bare Insert key and set back to true by Reset and the constructor. This
        /// class only exposes it through InsertMode for derived editing code.
        /// </summary>
        bool m_bInsertMode;

        /// <summary>
        /// Time of the last double click. A press within the system double-click time after it is
        /// counted as a triple click.
        /// </summary>
        private DateTime m_oLastClickTime;

		/// <summary>
		/// Create the interaction object for SelectText
		/// </summary>
		/// <param name="pInputManager">The manager that created this interaction</param>
        /// <param name="pUnitsManager">Mediator object for handling unit conversions</param>
        /// <param name="pBatchAnnotationManager">A consolidated annotation manager</param>
        /// <param name="pKey">Key for this interaction</param>
        public SelectText(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
		{
            // The base class raises this when a drag rectangle is finished. The handler forwards
            // it to OnSelectGeneric only in Generic mode.
            OnSelectRectangle += new Mirilix.Windows.View.Input.Select.SelectRectangle.SelectRectangleHandler(SelectText_OnSelectRectangle);

            m_oCachedMousePosition = BBPoint.Empty;
            m_oCachedMouseOverCommand = null;

            m_oCursorNode = null;
            m_oCursorSmart = null;
            m_oSelectionStartNode = null;
            m_eSelectionOrder = 0;
            m_bSmartSelectionProcessing = false;

            // The 500 ms interval is only a starting value; Init replaces it with the system caret
            // blink time when that is positive.
            m_oCursorTimer = new System.Windows.Forms.Timer();
            m_oCursorTimer.Interval = 500;
            m_oCursorTimer.Tick += new EventHandler(m_oCursorTimer_Tick);

            m_oAutoPanTimer = new System.Windows.Forms.Timer();
            m_oAutoPanTimer.Interval = 33; // 1/30 second
            m_oAutoPanTimer.Tick += new EventHandler(m_oAutoPanTimer_Tick);

            // This timer is one-shot in effect: its tick handler stops it before refreshing.
            m_oViewRefreshSettler = new System.Windows.Forms.Timer();
            m_oViewRefreshSettler.Interval = 500; // half of a second
            m_oViewRefreshSettler.Tick += new EventHandler(m_oViewRefreshSettler_Tick);

            m_bCursorToggle = false;
            m_bCursorIsAfterCharacter = false;
            m_bPhantomSelectionStart = false;
            // Negative means no remembered column for Up and Down.
            m_fCachedUpDownPosition = -1f;

            // DefaultSelectionType calls the virtual GenericSelectionSupported,
            // SupportTextBoxSelection and UseTextBoxAsDefault here, so derived overrides run
            // before any derived constructor body has run and can only rely on state that is
            // already set.
            m_eActiveSelectionType = DefaultSelectionType;
            m_bMouseLeftDown = false;

            m_bDeselectOnReset = true;

            m_oCursorHash = new CursorHash();

            m_bInsertMode = true;

            // When a document context closes, its saved caret entries are dropped from CursorHash
            // so stale PDFTextChar nodes are not kept for it.
            Redline.Core.OnDocumentContextClosed += m_oRedline_OnDocumentContextClosed;
            
		}

        /// <summary>
        /// Selecting text is allowed only when the document's security flags permit copying. Null
        /// flags refuse it.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanCopy;
        }
        /// <summary>
        /// The node that defines the selected word
        /// </summary>
        public PDFTextChar CursorNode
        {
            get { return this.m_oCursorNode; }
            protected set { this.m_oCursorNode = value; }
        }
        /// <summary>
        /// The node that defines one end of selected text
        /// </summary>
        public PDFTextChar SelectionStartNode
        {
            get { return this.m_oSelectionStartNode; }
            // The setter is internal, so other code in the same assembly can place the anchor.
            // Setting it does not change any Selected flags.
            internal set { this.m_oSelectionStartNode = value; }
        }

        /// <summary>
        /// Indicates whether the cursor is after the character pointed to by the cursor node
        /// </summary>
        public bool CursorIsAfterCharacter
        {
            get { return this.m_bCursorIsAfterCharacter; }
            protected set { this.m_bCursorIsAfterCharacter = value; }
        }
        /// <summary>
        /// Indicates whether the selection start should be after the node
        /// </summary>
        public bool PhantomSelectionStart
        {
            // Read-only from outside; only the key and mouse handlers of this class change it.
            get { return this.m_bPhantomSelectionStart; }
        }
        /// <summary>
        /// Clears the node that defines one end of selected text
        /// </summary>
        public void SelectionStartNodeClear()
        {
            // Only the anchor reference is cleared. Characters keep their Selected flags, and the
            // caret is unchanged.
            m_oSelectionStartNode = null;
        }

        protected internal override AutoPanTypeEnu AutoPan
        {
            // None turns off the base class's own panning. Text-flow drags run m_oAutoPanTimer
            // instead.
            get { return AutoPanTypeEnu.None; }
        }

        bool IsGpuRendering
        {
            // With the Direct2D engine the caret is drawn on an overlay surface through SkiaSharp
            // instead of with a GDI XOR pen.
            get { return Keg.RenderEngine == RenderingEngine2D.Direct2D; }
        }

        public void StartCursorTimer()
        {
            // Lets callers resume blinking after something has stopped the timer. It does not draw
            // the caret itself.
            m_oCursorTimer.Start();
        }

        private void m_oRedline_OnDocumentContextClosed(IDocumentContextCore pDocumentContext)
        {
            // Drops the saved entries for the closed context only; other contexts keep theirs.
            m_oCursorHash.RemoveHash(pDocumentContext);
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            // Leaving for a different interaction forgets every saved caret position, in all
            // documents. Switching to this same mode keeps them.
            if(this != pNewMode)
                m_oCursorHash.RemoveHash();

            if (IsCursorSupported)
            {
                // Blinking stops, and a caret that is currently shown is erased once more so no
                // XOR line stays on the canvas after the mode leaves.
                m_oCursorTimer.Stop();

                if (m_bCursorToggle)
                    DrawCursorXOR();
            }
		}

        private void SelectText_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            // remove the cached mouse position
            m_oCachedMousePosition = BBPoint.Empty;

            // The display is refreshed for every mode. Only Generic passes the rectangle on,
            // because box selection has already set the character flags during MouseMoveLeft.
            Redline.Core.RefreshDisplay();

            if (m_eActiveSelectionType == SelectionTypeEnu.Generic)
            {
                OnSelectGeneric(pRectangle, pRightToLeft);
            }
        }

        /// <summary>
        /// Returns whether or not text box selection (holding down CTRL) is supported
        /// </summary>
        protected virtual bool SupportTextBoxSelection
        {
            // When false, holding CTRL never switches to box selection and box selection is never
            // the default.
            get { return true; }
        }

        public virtual bool SupportTextContextMenu
        {
            // Tells callers whether a context menu for text may be shown in this mode; this class
            // does not read it itself.
            get { return true; }
        }

        /// <summary>
        /// Hook called by MouseUpLeft with the rectangles of the selected text, whenever a box or
        /// flow drag ends with some text selected. Empty here.
        /// </summary>
        protected virtual void OnSelectText(List<BBRectangleF> pSelectedText)
        {

        }

        /// <summary>
        /// Hook called with the finished drag rectangle and its direction flag when the selection
        /// type is Generic. Empty here.
        /// </summary>
        protected virtual void OnSelectGeneric(BBRectangleF pRectangle, bool pRightToLeft)
        {

        }

        /// <summary>
        /// Hook for image selection. No code in this class calls it, and it is empty here.
        /// </summary>
        protected virtual void OnSelectImage(BBRectangleF pRectangle)
        {
        }

        public override Cursor Cursor
        {
            get
            {
                // Each selection type has its own pointer. None and Image fall through to the
                // default arrow at the end.
                switch (m_eActiveSelectionType)
                {
                    case SelectionTypeEnu.TextFlow:
                        if (m_oCachedMouseOverCommand != null)
                        {
                            // Only the TextFlow case reads the canvas. Without a document context
                            // it returns the default arrow.
                            DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
                            if (oDocumentContext == null)
                                return System.Windows.Forms.Cursors.Default;

                            Page oPage = oDocumentContext.ActivePage;
                            // The text's rotation is taken relative to the page's rotation, so
                            // text that is upright on the screen gets a horizontal I-beam on a
                            // rotated page.
                            int iRotation = (int)m_oCachedMouseOverCommand.Rotation;
                            iRotation -= oPage.Rotate;
                            // Normalizes into 0..359 even for negative values. For example,
                            // rotation 0 on a page rotated 90 gives -90, then -90 % 360 = -90,
                            // +360 = 270, and 270 % 360 = 270.
                            iRotation = ((iRotation % 360) + 360) % 360;
                            // Text within 45 degrees of horizontal, either way up, gets the
                            // horizontal I-beam. For example, 170 lies between 135 and 225 and is
                            // horizontal, while 270 from the example above is vertical. The
                            // boundary values 45, 135, 225 and 315 all give vertical.
                            if (iRotation < 45 || iRotation > 315 || (iRotation > 135 && iRotation < 225))
                                return CursorManager.SelectText;
                            else
                                return CursorManager.SelectTextVertical;
                        }
                        // No text command under the pointer yet: horizontal I-beam.
                        return CursorManager.SelectText;
                    case SelectionTypeEnu.TextBox:
                        return CursorManager.SelectTextBox;
                    case SelectionTypeEnu.Generic:
                        return CursorManager.CrossHair;
                }

                return System.Windows.Forms.Cursors.Default;
            }
        }

        protected void UpdateMouseCursor()
        {
            DocumentCanvas documentCanvas = this.ActiveDocumentCanvas;

            // Pushes the current value of the Cursor property to the view. Call it after changing
            // m_eActiveSelectionType so the pointer shape follows.
            this.InputManager.SetDocumentViewCursor(this.Cursor);
        }

        public override void Init()
		{
            // Restores or places the caret for the active document before the base initialization
            // runs.
            InitNewPage(Redline.Core.ActiveDocumentContext);

            // The Win32 call gives the blink time in milliseconds. When blinking is turned off it
            // reports INFINITE, which is -1 after the cast, so blinking is disabled and ticks draw
            // nothing.
            int iCaretBlinkTimeInMs = (int)User32.GetCaretBlinkTime();
            m_bIsCursorBlinking = (iCaretBlinkTimeInMs > 0);
            if (m_bIsCursorBlinking)
                m_oCursorTimer.Interval = iCaretBlinkTimeInMs;

			base.Init();
		}

        public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            // Store the position of the cursor in the text manager
            m_oCursorHash.SetCursorLocation(pDocumentContext, m_oCursorNode, m_oSelectionStartNode, m_bCursorIsAfterCharacter);
        }

        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            // Runs after the switch, so LoadCursorPosition reads the entry for the new active
            // page.
            InitNewPage(pDocumentContext);
        }

        public override void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew)
        {
            // Saves under the old context and its current page before moving to the new one.
            m_oCursorHash.SetCursorLocation(pDocumentContextOld, m_oCursorNode, m_oSelectionStartNode, m_bCursorIsAfterCharacter);

            // If the new context is not a DocumentContext, the cast gives null and InitNewPage
            // does nothing.
            DocumentContext pNewDocumentContext = pDocumentContextNew as DocumentContext;
            InitNewPage(pNewDocumentContext);
        }

        protected virtual bool ClearAnnotationInInit
        {
            // Derived modes can return false to keep the active annotation when a page is opened.
            get { return true; }
        }

        /// <summary>
        /// Initialize the cursor position and draw it when switching pages
        /// </summary>
        protected virtual void InitNewPage(DocumentContext pDocumentContext)
        {
            // Word-snapping state never carries over to another page.
            m_oCursorSmart = null;
            m_bSmartSelectionProcessing = false;

            if (pDocumentContext != null)
            {
                if (ClearAnnotationInInit)
                    pDocumentContext.ActiveAnnotation = null;

                if (pDocumentContext.ActivePage != null)
                {
                    // Marks the active page's text as protected while this mode uses it. Reset
                    // passes null to release it.
                    Redline.Core.PageManager.ProtectTextPage(pDocumentContext.ActivePage);

                    // A page without text data cannot hold a caret, so the mode falls back to the
                    // default interaction and nothing is drawn.
                    if (pDocumentContext.ActivePage.TextData == null)
                    {
                        InputManager.SetDefaultInteraction();
                        return;
                    }

                    // Restores the saved caret for this page, or puts it at the first character.
                    LoadCursorPosition(pDocumentContext);
                }

                // The phantom anchor flag and the up/down column are not saved, so they are always
                // reset on a new page.
                this.m_bPhantomSelectionStart = false;
                m_fCachedUpDownPosition = -1f;

                if (IsCursorSupported)
                {
                    // The caret is drawn right away on the given context's canvas and then blinks.
                    // Note that DrawCursorXOR draws nothing while text is selected.
                    DrawCursorXOR(pDocumentContext);
                    m_oCursorTimer.Start();
                }
            }
        }

        /// <summary>
        /// Initialize the cursor position and draw it when switching document or page
        /// </summary>
        protected void LoadCursorPosition(IDocumentContextCore pDocumentContext)
        {
            // Callers must make sure the context's ActivePage and its TextData are not null;
            // InitNewPage checks both before calling this.
            if (pDocumentContext == null)
                return;

            // The out arguments overwrite the fields directly. When nothing is saved they become
            // null, null and false.
            m_oCursorHash.GetCursorLocation(pDocumentContext, out m_oCursorNode, out m_oSelectionStartNode, out m_bCursorIsAfterCharacter);

            // ensure that the activepage is the same
            if (m_oCursorNode != null)
            {
                // A saved node is kept only if it belongs to this page's current text data and can
                // still be reached by walking the chain from First; otherwise it is dropped. The
                // walk costs one step per character on the page.
                if (m_oCursorNode.TextCommand.PDFTextData != pDocumentContext.ActivePage.TextData)
                    m_oCursorNode = null;
                else
                {
                    PDFTextChar oCheckNode = pDocumentContext.ActivePage.TextData.First;
                    while (oCheckNode != null && oCheckNode != m_oCursorNode)
                        oCheckNode = oCheckNode.Next;

                    if (oCheckNode == null)
                        m_oCursorNode = null;
                }
            }

            // With no valid caret it goes before the first character and the anchor is dropped. If
            // the page has no characters, First is null and the caret stays null.
            if (m_oCursorNode == null)
            {
                m_oSelectionStartNode = null;
                m_oCursorNode = pDocumentContext.ActivePage.TextData.First;
            }

            // ensure that the activepage is the same
            if (m_oSelectionStartNode != null)
            {
                // The anchor gets the same two checks as the caret. An invalid anchor is dropped
                // while the caret is kept.
                if (m_oSelectionStartNode.TextCommand.PDFTextData != pDocumentContext.ActivePage.TextData)
                    m_oSelectionStartNode = null;
                else
                {
                    PDFTextChar oCheckNode = pDocumentContext.ActivePage.TextData.First;
                    while (oCheckNode != null && oCheckNode != m_oSelectionStartNode)
                        oCheckNode = oCheckNode.Next;

                    if (oCheckNode == null)
                        m_oSelectionStartNode = null;
                }
            }
        }
        public override void OnOptionalContentBeforeChanged(DradeZa.Document pDocument)
        {
            // Any change to optional content sends input back to the default interaction.
            InputManager.SetDefaultInteraction();
        }

        public override void Reset()
        {
            // Insert mode is always on again after a reset.
            m_bInsertMode = true;
            
            // Pass in null to say we are swtiching away (could be to a different mode or to a new
            // document) so no text data is protected
            Redline.Core.PageManager.ProtectTextPage(null);

            if (m_bDeselectOnReset)
            {
                if (DeselectAllText()) // Only set to null, if there was selected text, otherwise cursor is reset
                    m_oSelectionStartNode = null;
            }

            // The base reset runs after the text state has been dealt with.
            base.Reset();
        }

        public override string Message
        {
            get { return CoreLoc.Translated.StrSelectTextMsg; }
        }

        public override bool AllowAnnotationSelection
        {
            // This mode does not select annotations, and MouseDownLeft ignores presses that land
            // on one.
            get { return false; }
        }

        public override bool SupportSHIFT 
        {
            // SHIFT is handled here through OnSHIFTDown and OnSHIFTUp and by the key handlers, not
            // by the base class.
            get { return false; }
        }

        public override bool InterceptShift 
        {
            get { return true; }
        }

        protected bool InsertMode
        {
            // Read-only view of the Insert toggle for derived editing code.
            get { return m_bInsertMode; }
        }

        public virtual bool GenericSelectionSupported
        {
            // When a derived mode returns true, SHIFT and drag rectangles switch to Generic, and
            // Generic becomes the default type.
            get { return false; }
        }

        public virtual bool UseTextBoxAsDefault
        {
            // Together with SupportTextBoxSelection, makes box selection the default when generic
            // selection is off.
            get { return true; }
        }

        private SelectionTypeEnu DefaultSelectionType
        {
            get
            {
                // Generic is checked first. For example, a derived mode that supports both generic
                // and box selection starts in Generic.
                if (GenericSelectionSupported)
                    return SelectionTypeEnu.Generic;

                if (SupportTextBoxSelection && UseTextBoxAsDefault)
                    return SelectionTypeEnu.TextBox;

                // None still lets MouseDownLeft start the base rectangle selection.
                return SelectionTypeEnu.None;
            }
        }

        protected override BBPointF ScreenTempPoint
        {
            get
            {
                return base.ScreenTempPoint;
            }
            set
            {
                // In TextBox mode every stored point moves 16 pixels down. For example, a press at
                // (100, 50) in MouseDownLeft is stored as (100, 66).
                if(m_eActiveSelectionType == SelectionTypeEnu.TextBox)
                    value.Y += 16;

                base.ScreenTempPoint = value;
            }
        }

        public virtual bool IsCursorSupported
        {
            // Derived modes return false to turn off the caret. KeyDown and KeyPress then go
            // straight to the base class, and nothing is drawn or blinked.
            get { return true; }
        }

        private void m_oCursorTimer_Tick(object sender, System.EventArgs e)
        {
            // Each tick flips the caret between shown and erased; with blinking off nothing
            // changes.
            if (m_bIsCursorBlinking)
                DrawCursorXOR();
        }
        private void DrawCursorXOR(DocumentContext documentContext = null)
        {
            // Without a context it uses the core's active document context.
            if (documentContext == null)
                documentContext = Redline.Core.ActiveDocumentContext;

            // Nothing is drawn while text is selected or when there is no caret node. The toggle
            // flag also stays as it is then, so blinking simply pauses.
            if (Redline.Core.TextManager.IsTextSelected() == false && IsCursorSupported && m_oCursorNode != null)
            {
                DocumentCanvas oCanvas = (DocumentCanvas)documentContext.DocumentCanvas;

                // A Graphics object is created on the canvas for each draw and disposed by the
                // using block.
                using (Graphics g = oCanvas.CreateGraphics())
                {
                    DrawCursorXOR(g, oCanvas);
                }
            }
        }
        /// <summary>
        /// Draw the cursor using an XOR operation (XOR drawing will erase it self on a subsequent draw)
        /// </summary>
        private void DrawCursorXOR(Graphics pGraphics, DocumentCanvas documentCanvas = null)
        {
            // Callers must ensure m_oCursorNode is not null, because GetCursor is called on it.
            // GetCursor returns the two end points of the caret line in PDF space, and both are
            // rounded to whole screen pixels.
            if (documentCanvas == null)
                documentCanvas = ActiveDocumentCanvas;

            BBPointF[] oCursor = m_oCursorNode.GetCursor(m_bCursorIsAfterCharacter);
            BBPoint oPt1 = BBPoint.Round(documentCanvas.PDFToScreen(oCursor[0]));
            BBPoint oPt2 = BBPoint.Round(documentCanvas.PDFToScreen(oCursor[1]));

            // In GDI mode drawing the same line twice with the XOR raster operation restores the
            // pixels, so calling this twice without a repaint in between shows and then hides the
            // caret.
            if (!IsGpuRendering)
            {
                // Create a white pen with a width of 1
                IntPtr hPen = GDI32.CreatePen(GDI32.PS_SOLID, 1, (int)ColorTranslator.ToWin32(Color.White));

                // While the device context is held, the Graphics object must not be used for
                // drawing; ReleaseHdc below gives it back.
                IntPtr hDC = pGraphics.GetHdc();

                // Put handle in DC
                IntPtr hOldPen = GDI32.SelectObject(hDC, hPen);

                // Set XOR ROP
                GDI32.SetROP2(hDC, 7);

                // Draw
                GDI32.MoveToEx(hDC, oPt1.X, oPt1.Y, IntPtr.Zero);
                GDI32.LineTo(hDC, oPt2.X, oPt2.Y);

                // Delete pen and DC
                GDI32.SelectObject(hDC, hOldPen);
                pGraphics.ReleaseHdc(hDC);
                GDI32.DeleteObject(hPen);
            }
            else
            {
                // The GPU overlay has no XOR. The toggle state decides instead: the line is drawn
                // on a freshly cleared surface when hidden, and the surface is only cleared when
                // shown.
                if (!m_bCursorToggle)
                {
                    documentCanvas.DrawToScreen(delegate (SKSurface surface)
                    {
                        surface.Canvas.Clear();
                        surface.Canvas.DrawLine(oPt1.X, oPt1.Y, oPt2.X, oPt2.Y, SKPaints.White);
                    }, true);
                }
                else
                {
                    documentCanvas.DrawToScreen((surface) => { surface.Canvas.Clear(); }, true);
                }
            }

            // The flip happens on both paths, so m_bCursorToggle always tells whether the caret is
            // currently drawn.
            m_bCursorToggle = !m_bCursorToggle;
        }

        private bool CursorVisible
        {
            get
            {
                // With no caret or no canvas the caret counts as not visible, which makes KeyDown
                // ask ForceCursorVisible to scroll.
                if (m_oCursorNode == null)
                    return false;

                DocumentCanvas oCanvas = this.ActiveDocumentCanvas;
                if (oCanvas == null)
                    return false;

                BBPointF[] oCursor = m_oCursorNode.GetCursor(m_bCursorIsAfterCharacter);
                BBPoint oPt1 = BBPoint.Round(oCanvas.PDFToScreen(oCursor[0]));
                BBPoint oPt2 = BBPoint.Round(oCanvas.PDFToScreen(oCursor[1]));
                
                // Both caret end points must lie inside the canvas Bounds rectangle; a caret that
                // is only partly on screen counts as not visible.
                BBRectangle oRectangle = oCanvas.Bounds.ToBB();
                return (oRectangle.Contains(oPt1) && oRectangle.Contains(oPt2));
            }
        }

        /// <summary>
        /// Screen rectangle around a caret line, padded by 4 pixels on every side. For example, a
        /// caret from (100, 200) to (100, 212) gives x 96, y 196, width 0 + 8 = 8 and height 12 + 8
        /// = 20.
        /// </summary>
        private BBRectangle GetCursorInvalidRectangle(PDFTextChar pCursor, bool pPhantom)
        {
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;

            BBPointF[] oCursor = pCursor.GetCursor(pPhantom);
            oCursor[0] = oCanvas.PDFToScreen(oCursor[0]);
            oCursor[1] = oCanvas.PDFToScreen(oCursor[1]);

            // padding for the cursor
            int iX = ((int)Math.Min(oCursor[0].X, oCursor[1].X)) - 4;
            int iY = ((int)Math.Min(oCursor[0].Y, oCursor[1].Y)) - 4;
            int iWidth = ((int)Math.Abs(oCursor[0].X - oCursor[1].X)) + 8;
            int iHeight = ((int)Math.Abs(oCursor[0].Y - oCursor[1].Y)) + 8;

            return new BBRectangle(iX, iY, iWidth, iHeight);
        }

        protected virtual bool AllowBaseKeyDown
        {
            // Derived modes can return false so unhandled keys are consumed here instead of being
            // passed to the base class.
            get { return true; }
        }

        public override bool KeyDown(KeyEventArgs e)
        {
            // Without caret support every key goes to the base class unchanged.
            if (IsCursorSupported == false)
                return base.KeyDown(e);
            
            // Set when the edit or deselection changed page content, which calls for a scroll or
            // full refresh instead of a plain XOR redraw.
            bool bInvalidCursor = false;
            BBRectangleF oInvalidRectPDF = BBRectangleF.Empty;

            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;

            // Escape leaves the mode even when there is no caret node.
            if(e.KeyData == Keys.Escape)
            {
                InputManager.SetDefaultInteraction(false);
            }
            else if (m_oCursorNode != null)
            {
                // Blinking stops and a visible caret is erased before the handlers move it, so the
                // finally block can draw it once at the new place.
                m_oCursorTimer.Stop();

                if (m_bCursorToggle)
                    DrawCursorXOR();

                // The old caret is captured before any handler runs.
                PDFTextChar oOldCursorNode = m_oCursorNode;
                bool bOldIsAfter = m_bCursorIsAfterCharacter;

                // bHandledKey means an unshifted move or edit took place, so any selection is
                // cleared at UpdateCursor. bCallBase means the key was not handled here and may go
                // to the base class.
                bool bHandledKey = false;
                bool bCallBase = false;
                try
                {
                    Keys kModifiers = e.Modifiers;

                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        // Ctrl+Alt combinations are consumed with nothing done and no base call.
                        if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                            goto UpdateCursor;
                        else if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                        {
                            switch (e.KeyCode)
                            {
                                // Ctrl+A selects all text through the input manager, which leads
                                // to this class's SelectAllText.
                                case Keys.A:
                                    InputManager.SelectAllText();
                                    break;
                                case Keys.B:
                                    // Bold falls back to the base handler when the derived mode
                                    // does not apply it.
                                    if (!this.SetBold())
                                        bCallBase = true;
                                    break;
                                case Keys.C:
                                    // Ctrl+C copies only when text is selected; otherwise it jumps
                                    // ahead and is consumed without a base call.
                                    if (!Redline.Core.TextManager.IsTextSelected())
                                        goto UpdateCursor;

                                    Revu.Application.CopyItem();
                                    break;
                                case Keys.I:
                                    if (!this.SetItalic())
                                        bCallBase = true;
                                    break;
                                case Keys.S:
                                    // Ctrl+S leaves the mode and forwards the key. The finally
                                    // block still runs, redraws the caret, and restarts blinking
                                    // only if the current interaction is not the default one.
                                    InputManager.SetDefaultInteraction(false);
                                    return base.KeyDown(e);
                                case Keys.V:
                                    // Derived modes with SupportPaste use their own Paste;
                                    // otherwise plain text on the clipboard is pasted through the
                                    // clipboard manager at the current position, and thumbnails
                                    // are refreshed.
                                    if (SupportPaste)
                                    {
                                        if (!Paste())
                                            goto UpdateCursor;

                                        bHandledKey = true;
                                        bInvalidCursor = true;
                                    }
                                    else
                                    {
                                        // Without plain text on the clipboard, Ctrl+V does
                                        // nothing.
                                        if (!System.Windows.Forms.Clipboard.ContainsText(TextDataFormat.Text))
                                            goto UpdateCursor;

                                        ClipboardManager.PasteModeEnum eOldMode = ClipboardManager.PasteModeEnum.CurrentPosition;

                                        BBPointF ptNewPos = Revu.Application.ClipboardManager.GetPastePosition(eOldMode);

                                        DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;
                                        if (pDocumentContext == null || !Revu.Application.ClipboardManager.PasteItem(true, ptNewPos, false, true))
                                            goto UpdateCursor;

                                        ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentContext.Document, GraphicsUtil.RefreshFlags.Thumb);
                                    }
                                    break;
                                case Keys.X:
                                    // Cut is a derived hook. Success counts as an edit, so any
                                    // selection is cleared and the view is refreshed.
                                    if (!Cut())
                                        goto UpdateCursor;

                                    bHandledKey = true;
                                    bInvalidCursor = true;
                                    break;
                                case Keys.Left:
                                    // Ctrl+Left, Right, Home and End move by word or to the page
                                    // ends. They set bHandledKey, so a selection made earlier is
                                    // cleared.
                                    LeftKeyCTRL(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Right:
                                    RightKeyCTRL(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Up:
                                    // cannot select text using this method (Return true, will call base.KeyDown);
                                    goto default;
                                case Keys.Down:
                                    // cannot select text using this method (Return true, will call base.KeyDown);
                                    goto default;
                                case Keys.Home:
                                    HomeKeyCTRL(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.End:
                                    EndKeyCTRL(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Insert:
                                    // Ctrl+Insert copies just like Ctrl+C.
                                    if (!Redline.Core.TextManager.IsTextSelected())
                                        goto UpdateCursor;

                                    Revu.Application.CopyItem();
                                    break;
                                default:
                                    bCallBase = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Ctrl+Shift keys extend the selection. bHandledKey stays false, so
                            // the selection survives. Ctrl+Shift+Down is not listed and goes to
                            // the base class.
                            switch (e.KeyCode)
                            {
                                case Keys.A:
                                    InputManager.SelectAllText();
                                    break;
                                case Keys.S:
                                    InputManager.SetDefaultInteraction(false);
                                    return base.KeyDown(e);
                                case Keys.Left:
                                    LeftKeyCTRL(true);
                                    break;
                                case Keys.Right:
                                    RightKeyCTRL(true);
                                    break;
                                case Keys.Up:
                                    // cannot select text using this method (Return true, will call base.KeyDown);
                                    goto default;
                                case Keys.Home:
                                    HomeKeyCTRL(true);
                                    break;
                                case Keys.End:
                                    EndKeyCTRL(true);
                                    break;
                                default:
                                    bCallBase = true;
                                    break;
                            }
                        }
                    }
                    else if ((e.Modifiers & Keys.Alt) != Keys.Alt)
                    {
                        if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                        {
                            //No modifiers are down
                            switch (e.KeyCode)
                            {
                                // Plain arrows, Home and End move the caret. LeftKey and RightKey
                                // first collapse an existing selection to one of its ends, and
                                // UpdateCursor then clears the selection flags.
                                case Keys.Left:
                                    LeftKey(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Right:
                                    RightKey(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Up:
                                    UpKey(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Down:
                                    DownKey(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Home:
                                    HomeKey(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.End:
                                    EndKey(false);
                                    bHandledKey = true;
                                    break;
                                case Keys.Delete:
                                    // Delete is passed to the derived DeleteKey hook. When that
                                    // reports no change, nothing is refreshed.
                                    if (!DeleteKey(out oInvalidRectPDF))
                                        goto UpdateCursor;

                                    bHandledKey = true;
                                    bInvalidCursor = true;
                                    break;
                                case Keys.Insert:
                                    // Insert only toggles the mode; the caret is redrawn but
                                    // nothing else changes.
                                    m_bInsertMode = !m_bInsertMode;
                                    break;
                                default:
                                    bCallBase = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Shift is pressed
                            switch (e.KeyCode)
                            {
                                // Shift with arrows, Home or End extends the selection from the
                                // anchor. bHandledKey stays false, so the selection is kept.
                                case Keys.Left:
                                    LeftKey(true);
                                    break;
                                case Keys.Right:
                                    RightKey(true);
                                    break;
                                case Keys.Up:
                                    UpKey(true);
                                    break;
                                case Keys.Down:
                                    DownKey(true);
                                    break;
                                case Keys.Home:
                                    HomeKey(true);
                                    break;
                                case Keys.End:
                                    EndKey(true);
                                    break;
                                default:
                                    bCallBase = true;
                                    break;
                            }
                        }
                    }

                UpdateCursor:

                    if (bHandledKey)
                    {
                        // After an unshifted move or edit, all selected text is cleared and the
                        // anchor dropped. If clearing changed anything, a refresh is needed
                        // instead of an XOR redraw.
                        bInvalidCursor |= DeselectAllText(false);
                        m_oSelectionStartNode = null;
                    }

                    // A caret that moved off screen also counts as invalid, so the finally block
                    // scrolls to it. This is skipped for keys that go to the base class.
                    bInvalidCursor |= !CursorVisible && !bCallBase;
                    // When AllowBaseKeyDown is false, the key is consumed here and true is
                    // returned.
                    if (bCallBase && AllowBaseKeyDown)
                        return base.KeyDown(e);
                }
                finally
                {
                    if (bInvalidCursor)
                    {
                        // Marking the caret as shown before the refresh lets Paint draw it on the
                        // repainted canvas.
                        m_bCursorToggle = true;

                        // ForceCursorVisible scrolls when the caret is off screen. If no scroll
                        // was needed, a normal view refresh repaints instead.
                        if (!ForceCursorVisible())
                            ((IRefreshView)Redline.Core).DoViewRefresh(oCanvas.DocumentContext.Document, GraphicsUtil.RefreshFlags.Thumb);
                    }
                    else
                        DrawCursorXOR();

                    // Escape and Ctrl+S may already have switched to the default interaction, and
                    // then blinking is not restarted.
                    if (InputManager.CurrentInteraction.Key != this.InputManager.DefaultInterractionMode)
                        m_oCursorTimer.Start();
                }
            }

            // Also reached when there is no caret node: the key is reported as handled even though
            // nothing happened, apart from Escape.
            return true;
        }

        public override void KeyPress(KeyPressEventArgs e)
        {
            if (IsCursorSupported == false)
            {
                base.KeyPress (e);
                return;
            }

            // Characters are marked handled before the null check, so they never reach the base
            // class while caret support is on.
            e.Handled = true;
            if (m_oCursorNode == null)
                return;
            // Blinking stops during the edit. Unlike KeyDown, the caret is not erased first.
            m_oCursorTimer.Stop();

            int iCharCode = (int)e.KeyChar;

            PDFTextChar oOldCursorNode = m_oCursorNode;
            bool bOldIsAfter = m_bCursorIsAfterCharacter;
            bool bInvalidCursor = false;

            BBRectangleF oInvalidRectPDF = BBRectangleF.Empty;
            bool bModeSwitched = false;
            // Backspace, Enter and every character at or above Space go to the derived edit hooks.
            // Tab and Escape are ignored.
            switch (iCharCode)
            {
                case VirtKeys.Backspace:
                    bInvalidCursor = BackspaceKey(out oInvalidRectPDF);
                    break;
                case VirtKeys.Tab:
                    break;
                case VirtKeys.Enter :
                        bInvalidCursor = EnterKey();
                    break;
                case VirtKeys.Escapce :
                    break;
                default:
                    if(iCharCode >= VirtKeys.Space)
                        bInvalidCursor = GenericKey((char)iCharCode, out bModeSwitched, out oInvalidRectPDF);
                    break;
            }

            // A change reported by a hook is handled as in KeyDown: the caret is marked shown,
            // then the view scrolls to it or refreshes.
            if (bInvalidCursor)
            {
                DocumentCanvas oCanvas = this.ActiveDocumentCanvas;
                m_bCursorToggle = true;

                if (!ForceCursorVisible())
                    ((IRefreshView)Redline.Core).DoViewRefresh(oCanvas.DocumentContext.Document, GraphicsUtil.RefreshFlags.Thumb);
            }

            // GenericKey can report that it switched modes, and then blinking is not restarted for
            // this mode.
            if(bModeSwitched == false)
                m_oCursorTimer.Start();
        }

        #region Keydown methods
        protected virtual bool Cut()
        {
            // The edit hooks below return false here, meaning nothing changed. KeyDown and
            // KeyPress then skip the refresh, and for SetBold and SetItalic false sends the key to
            // the base class.
            return false;
        }

        protected virtual bool SupportPaste
        {
            get { return false; }
        }

        protected virtual bool Paste()
        {
            return false;
        }

        protected virtual bool GenericKey(char pChar, out bool pModeSwitched, out BBRectangleF pInvalidRectPDF)
        {
            pModeSwitched = false;
            pInvalidRectPDF = BBRectangleF.Empty;
            return false;
        }

        protected virtual bool DeleteKey(out BBRectangleF pInvalidRectPDF)
        {
            pInvalidRectPDF = BBRectangleF.Empty;
            return false;
        }

        protected virtual bool BackspaceKey(out BBRectangleF pInvalidRectPDF)
        {
            pInvalidRectPDF = BBRectangleF.Empty;
            return false;
        }

        protected virtual bool EnterKey()
        {
            return false;
        }

        public virtual bool SetBold()
        {
            return false;
        }

        public virtual bool SetItalic()
        {
            return false;
        }

        private void LeftKey(bool pShiftDown)
        {
            // The caller must have a non-null caret node; KeyDown checks this before calling.
            DocumentContext pDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (pDocumentContext == null)
                return;

            PDFTextData oTextData = pDocumentContext.ActivePage.TextData;

            // Any horizontal move forgets the up/down column.
            m_fCachedUpDownPosition = -1f;

            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;

            // Without Shift an existing selection collapses to its start. If the anchor comes
            // first, the caret jumps to the anchor; otherwise the caret is already the start and
            // stays. Either way it ends up before its character.
            if (!pShiftDown && Redline.Core.TextManager.IsTextSelected())
            {
                PDFTextData.CharacterOrderEnum eSelectionOrder = oTextData.CompareOrder(m_oSelectionStartNode, m_oCursorNode);
                if (eSelectionOrder == PDFTextData.CharacterOrderEnum.FirstSecond)
                {
                    // The SelectedStartEnd is already ordered so the
                    // cursor should be placed at the start of the selection
                    oNewCursorNode = m_oSelectionStartNode;
                }

                m_bCursorIsAfterCharacter = false;
                m_bPhantomSelectionStart = false;
            }
            else if (m_bCursorIsAfterCharacter == true)
            {
                m_bCursorIsAfterCharacter = false;

                if (pShiftDown && m_oSelectionStartNode == null)
                {
                    m_oSelectionStartNode = m_oCursorNode;
                    m_bPhantomSelectionStart = true;
                }
            }
            else if (m_oCursorNode?.Previous != null)
            {
                oNewCursorNode = m_oCursorNode.Previous;

                if (oNewCursorNode.AllowsCursorToBeAfter)
                    m_bCursorIsAfterCharacter = true;
                else
                    m_bCursorIsAfterCharacter = false;
            }

            if (pShiftDown)
            {
                // With Shift the caret always ends before its node, and a missing anchor becomes
                // the character after the new caret. For example, in "ab" with the caret before b,
                // Shift+Left gives caret a, anchor b, and "a" is selected.
                m_bCursorIsAfterCharacter = false;
                if (m_oSelectionStartNode == null)
                    if (oNewCursorNode?.Next != null)
                        m_oSelectionStartNode = oNewCursorNode.Next;

                // When anchor and caret meet at the same spot on the same side, the selection is
                // empty, so flags are cleared and the anchor dropped.
                if (m_oSelectionStartNode == oNewCursorNode && m_bCursorIsAfterCharacter == m_bPhantomSelectionStart)
                {
                    DeselectAllText();
                    UpdateCursor(oNewCursorNode, m_bCursorIsAfterCharacter);
                    m_oSelectionStartNode = null;
                }
                else
                {
                    UpdateSelection(oNewCursorNode, false);
                }
            }
            else
            {
                // No need to update the selection start node because it is not being modified
                UpdateCursor(oNewCursorNode, m_bCursorIsAfterCharacter);
                // A plain move never keeps an anchor.
                m_oSelectionStartNode = null;
            }
        }

        private void LeftKeyCTRL(bool pShiftDown)
        {
            m_fCachedUpDownPosition = -1f;

            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;

            // Walks backward looking for a separator (space, punctuation, end of line or phantom
            // space) whose next character is a word character other than the caret itself. The
            // caret then lands before that character. For example, in "ab cd" with the caret
            // before d it lands before c, and a second press reaches the page start.
            PDFTextChar oNextLowerWordNode = oNewCursorNode.Previous;
            while (oNextLowerWordNode != null)
            {
                if (oNextLowerWordNode.IsSpace ||
                    oNextLowerWordNode.IsPunctuation ||
                    oNextLowerWordNode.IsEOL ||
                    oNextLowerWordNode.IsPhantomSpace)
                {
                    if (oNextLowerWordNode.Next != oNewCursorNode)
                    {
                        PDFTextChar oNext = oNextLowerWordNode.Next;
                        // Characters that allow the caret after them are not taken as a word
                        // start, so the walk goes on past them.
                        if (!oNext.IsSpace && !oNext.IsPunctuation && !oNext.AllowsCursorToBeAfter)
                        {
                            oNextLowerWordNode = oNext;
                            break;
                        }
                    }
                }

                oNextLowerWordNode = oNextLowerWordNode.Previous;
            }

            // No earlier word start: the caret goes to the first character of the page text.
            if (oNextLowerWordNode == null)
                oNewCursorNode = oNewCursorNode.TextCommand.PDFTextData.First;
            else
                oNewCursorNode = oNextLowerWordNode;

            if (pShiftDown)
            {
                // When the caret was after its character, the anchor is the next character, so the
                // old caret character falls inside the selection.
                if (m_oSelectionStartNode == null)
                    m_oSelectionStartNode = m_bCursorIsAfterCharacter ? m_oCursorNode.Next : m_oCursorNode;
                m_bCursorIsAfterCharacter = false;

                UpdateSelection(oNewCursorNode, false);
            }
            else
            {
                // No need to update the selection start node because it is not being modified
                UpdateCursor(oNewCursorNode, false);
                m_oSelectionStartNode = null;
            }

            return;
        }

        /// <summary>
        /// The caller must have a non-null caret node. Moves one caret step right, or collapses a
        /// selection to its end.
        /// </summary>
        private void RightKey(bool pShiftDown)
        {
            DocumentContext pDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (pDocumentContext == null)
                return;

            m_fCachedUpDownPosition = -1f;

            PDFTextData oTextData = pDocumentContext.ActivePage.TextData;

            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;
            // The old side is kept so the anchor can be placed at the old caret spot below.
            bool bWasCursorIsAfterCharacter = m_bCursorIsAfterCharacter;

            if (!pShiftDown && Redline.Core.TextManager.IsTextSelected())
            {
                PDFTextData.CharacterOrderEnum eSelectionOrder = oTextData.CompareOrder(m_oSelectionStartNode, m_oCursorNode);
                // Without Shift a selection collapses to its later end. If the anchor is last, the
                // caret takes the anchor's node and its phantom side.
                if (eSelectionOrder == PDFTextData.CharacterOrderEnum.SecondFirst)
                {
                    // The selection start is after the cursor so the
                    // cursor should be placed at the end of the selection
                    oNewCursorNode = m_oSelectionStartNode;
                    m_bCursorIsAfterCharacter = m_bPhantomSelectionStart;
                }

                m_bPhantomSelectionStart = false;
            }
            else
            {
                // A step goes from before a character to after it when allowed, otherwise to
                // before the next character. On the last character with no next one, the caret
                // goes after it.
                if (m_oCursorNode.AllowsCursorToBeAfter && !m_bCursorIsAfterCharacter)
                    m_bCursorIsAfterCharacter = true;
                else if (m_oCursorNode.Next != null)
                {
                    m_bCursorIsAfterCharacter = false;
                    oNewCursorNode = m_oCursorNode.Next;
                }
                else
                    m_bCursorIsAfterCharacter = true;
            }

            if (pShiftDown)
            {
                if (m_oSelectionStartNode == null)
                {
                    // The anchor is the old caret spot: the next character when the caret was
                    // after its own, otherwise the caret node. For example, in "ab" with the caret
                    // before a, Shift+Right selects "a" if a does not allow the caret after it.
                    if (bWasCursorIsAfterCharacter && m_oCursorNode.Next != null)
                        m_oSelectionStartNode = m_oCursorNode.Next;
                    else
                        m_oSelectionStartNode = m_oCursorNode;
                }

                // Anchor and caret at the same spot mean the selection is empty, so it is cleared
                // as in LeftKey.
                if (m_oSelectionStartNode == oNewCursorNode && m_bCursorIsAfterCharacter == m_bPhantomSelectionStart)
                {
                    DeselectAllText();
                    UpdateCursor(oNewCursorNode, m_bCursorIsAfterCharacter);
                    m_oSelectionStartNode = null;
                }
                else
                {
                    UpdateSelection(oNewCursorNode, false);
                }
            }
            else
            {
                // No need to update the selection start node because it is not being modified
                UpdateCursor(oNewCursorNode, m_bCursorIsAfterCharacter);
                m_oSelectionStartNode = null;
            }
        }

        private void RightKeyCTRL(bool pShiftDown)
        {
            m_fCachedUpDownPosition = -1f;

            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;
            bool bWasCursorIsAfterCharacter = m_bCursorIsAfterCharacter;

            // Moves to the start of the next word. A character that allows the caret after it is
            // first stepped over on the same node.
            if (m_oCursorNode.AllowsCursorToBeAfter && !m_bCursorIsAfterCharacter)
                m_bCursorIsAfterCharacter = true;
            else
            {
                PDFTextChar oNextNode = oNewCursorNode.Next;
                bool bFoundSpace = false;
                // Scans forward until it reaches the first non-separator after a run of
                // separators, or an end of line. For example, in "ab cd" with the caret before a
                // it stops at c.
                while (oNextNode != null)
                {
                    if (oNextNode.IsEOL)
                        break;
                    else
                    {
                        if (oNextNode.IsSpace || 
                            oNextNode.IsPunctuation ||
                            oNextNode.IsPhantomSpace)
                        {
                            bFoundSpace = true;
                        }
                        else if (bFoundSpace)
                            break;
                    }

                    oNextNode = oNextNode.Next;
                }

                // Reaching the end of the chain puts the caret after the last character of the
                // page text.
                if (oNextNode == null)
                {
                    oNewCursorNode = oNewCursorNode.TextCommand.PDFTextData.Last;
                    m_bCursorIsAfterCharacter = true;
                }
                else
                {
                    // The stop character is a word start or an end of line; the caret goes after
                    // it only when the character allows that.
                    if (oNextNode.AllowsCursorToBeAfter)
                        m_bCursorIsAfterCharacter = true;
                    else
                        m_bCursorIsAfterCharacter = false;

                    oNewCursorNode = oNextNode;
                }
            }

            if (pShiftDown)
            {
                if (m_oSelectionStartNode == null)
                {
                    // The anchor is placed at the old caret spot exactly as in RightKey.
                    if (bWasCursorIsAfterCharacter && m_oCursorNode.Next != null)
                        m_oSelectionStartNode = m_oCursorNode.Next;
                    else
                        m_oSelectionStartNode = m_oCursorNode;
                }

                UpdateSelection(oNewCursorNode, false);
            }
            else
            {
                // No need to update the selection start node because it is not being modified
                UpdateCursor(oNewCursorNode, m_bCursorIsAfterCharacter);
                m_oSelectionStartNode = null;
            }
        }

        private void UpKey(bool pShiftDown)
        {
            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;
            
            // don't do anything if there is no node selected
            if (oNewCursorNode == null)
                return;

            // pPage is not used by this method.
            Page pPage = oNewCursorNode.TextCommand.PDFTextData.Page;
            
            // store the position the cursor is going to move
            BBPointF oCursorPDFTemp;
            float fUpDownHeight;
            // The target column is computed only on the first of a run of vertical moves. When the
            // caret is after its character, the second metric is added to X.
            if (m_fCachedUpDownPosition < 0)
            {
                m_oCursorNode.GetPDFSpaceMetrics(out oCursorPDFTemp, out fUpDownHeight);
                m_fCachedUpDownPosition = oCursorPDFTemp.X;

                if (m_bCursorIsAfterCharacter)
                    m_fCachedUpDownPosition += fUpDownHeight;
            }
            
            PDFTextChar oMoveUpPositionNode = m_oCursorNode;

            // skip the end of the current line
            if (oMoveUpPositionNode.IsEOL)
                oMoveUpPositionNode = oMoveUpPositionNode.Previous;

            // move to the top of the current line
            while (oMoveUpPositionNode != null && oMoveUpPositionNode.IsEOL == false)
                oMoveUpPositionNode = oMoveUpPositionNode.Previous;

            // position the cursor at the end of the
            // previous line
            if (oMoveUpPositionNode != null)
            {
                // store the last checked node
                PDFTextChar oEOLNode = oMoveUpPositionNode;
                this.m_bCursorIsAfterCharacter = true;

                while (oMoveUpPositionNode != null)
                {
                    oMoveUpPositionNode.GetPDFSpaceMetrics(out oCursorPDFTemp, out fUpDownHeight);
                    float fX = oCursorPDFTemp.X;
                    
                    if (m_bCursorIsAfterCharacter)
                        fX += fUpDownHeight;

                    // Each node is tested at its after spot and then its before spot. The walk
                    // stops at the first spot within half the metric of the target or left of it.
                    // For example, with target 100 and metric 10, a spot at 103 or at 96 stops the
                    // walk.
                    if (Math.Abs(fX - m_fCachedUpDownPosition) < (fUpDownHeight / 2f) || 
                        fX < m_fCachedUpDownPosition)
                        break;

                    // Hitting the end of the line before the previous one means the target is left
                    // of that line's start, so the caret goes before its first character.
                    if (oMoveUpPositionNode != oEOLNode && oMoveUpPositionNode.IsEOL == true)
                    {
                        oMoveUpPositionNode = oMoveUpPositionNode.Next;
                        break;
                    }

                    if (m_bCursorIsAfterCharacter)
                        m_bCursorIsAfterCharacter = false;
                    else
                        oMoveUpPositionNode = oMoveUpPositionNode.Previous;
                }

                // default to the last checked node if one is not 
                if (oMoveUpPositionNode == null)
                {
                    this.m_bCursorIsAfterCharacter = true;
                    oMoveUpPositionNode = oEOLNode;
                }
            }
            else if (pShiftDown)
            {
                oMoveUpPositionNode = oNewCursorNode.TextCommand.PDFTextData.First;
                m_bCursorIsAfterCharacter = false;
            }
            else
                return;

            if (oMoveUpPositionNode != null)
            {
                if (pShiftDown)
                {
                    // On the first vertical shift move the anchor is the caret node itself,
                    // whatever its side.
                    if (m_oSelectionStartNode == null)
                        m_oSelectionStartNode = oNewCursorNode;

                    UpdateSelection(oMoveUpPositionNode, false);
                }
                else
                {
                    // The text at this position will look straight up
                    UpdateCursor(oMoveUpPositionNode, m_bCursorIsAfterCharacter);
                    m_oSelectionStartNode = null;
                }
                    
            }
        }

        private void DownKey(bool pShiftDown)
        {
            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;

            // don't do anything if there is no node selected
            if (oNewCursorNode == null)
                return;

            // pPage is not used by this method.
            Page pPage = oNewCursorNode.TextCommand.PDFTextData.Page;

            // store the position the cursor is going to move
            BBPointF oCursorPDFTemp;
            float fUpDownHeight;
            if (m_fCachedUpDownPosition < 0)
            {
                // Unlike UpKey, the cached X here never includes the after-character offset.
                m_oCursorNode.GetPDFSpaceMetrics(out oCursorPDFTemp, out fUpDownHeight);
                m_fCachedUpDownPosition = oCursorPDFTemp.X;
            }

            PDFTextChar oMoveDownPositionNode = m_oCursorNode;

            // move to the bottom of the current line
            while (oMoveDownPositionNode != null && oMoveDownPositionNode.IsEOL == false)
                oMoveDownPositionNode = oMoveDownPositionNode.Next;
                
            // position the cursor at the start of the next line
            if (oMoveDownPositionNode != null)
            {
                // The character after that node starts the next line. If the end of line is the
                // last character, this is null and the caret does not move.
                oMoveDownPositionNode = oMoveDownPositionNode.Next;
                
                // store the last checked node
                PDFTextChar oLastCheckedNode = oMoveDownPositionNode;
                
                while (oMoveDownPositionNode != null)
                {
                    oMoveDownPositionNode.GetPDFSpaceMetrics(out oCursorPDFTemp, out fUpDownHeight);
                    float fX = oCursorPDFTemp.X;

                    // Moving right, the walk stops at the first character within half the metric
                    // of the target or right of it. A character that allows the caret after it,
                    // such as one closing the line, stops the walk with the caret after it.
                    if (Math.Abs(fX - m_fCachedUpDownPosition) < (fUpDownHeight / 2f) || 
                        fX > m_fCachedUpDownPosition)
                        break;

                    if (oMoveDownPositionNode.AllowsCursorToBeAfter)
                    {
                        m_bCursorIsAfterCharacter = true;
                        break;
                    }

                    oMoveDownPositionNode = oMoveDownPositionNode.Next;
                }

                // default to the last checked node if one is not 
                if (oMoveDownPositionNode == null)
                    oMoveDownPositionNode = oLastCheckedNode;

            }
            else if (pShiftDown)
            {
                oMoveDownPositionNode = oNewCursorNode.TextCommand.PDFTextData.Last;
                m_bCursorIsAfterCharacter = true;
            }
            else
                return;


            if (oMoveDownPositionNode != null)
            {
                if (pShiftDown)
                {
                    if (m_oSelectionStartNode == null)
                        m_oSelectionStartNode = oNewCursorNode;

                    UpdateSelection(oMoveDownPositionNode, false);
                }
                else
                {
                    UpdateCursor(oMoveDownPositionNode, m_bCursorIsAfterCharacter);
                    m_oSelectionStartNode = null;
                }
            }
        }

        /// <summary>
        /// Ctrl+End jumps to after the last character of the page text. With Shift the anchor
        /// becomes the page's first character, so the whole page is selected wherever the caret
        /// was.
        /// </summary>
        private void EndKeyCTRL(bool pShiftDown)
        {
            DocumentContext oActiveDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (oActiveDocumentContext == null)
                return;

            PDFTextData oTextData = oActiveDocumentContext.ActivePage.TextData;

            PDFTextChar oFirst = oTextData.First;
            PDFTextChar oLast = oTextData.Last;

            // A page without characters leaves everything unchanged.
            if (oFirst != null && oLast != null)
            {
                if (pShiftDown)
                {
                    m_oSelectionStartNode = oFirst;
                    m_bCursorIsAfterCharacter = true;
                    m_bPhantomSelectionStart = false;

                    UpdateSelection(oLast, false);
                }
                else
                {
                    UpdateCursor(oLast, true);
                    m_oSelectionStartNode = null;
                }
            }
        }

        /// <summary>
        /// Ctrl+Home jumps before the first character. With Shift the anchor is the last character
        /// with the phantom flag, so the last character is also selected and the whole page ends up
        /// selected.
        /// </summary>
        private void HomeKeyCTRL(bool pShiftDown)
        {
            DocumentContext oActiveDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (oActiveDocumentContext == null)
                return;

            PDFTextData oTextData = oActiveDocumentContext.ActivePage.TextData;

            PDFTextChar oFirst = oTextData.First;
            PDFTextChar oLast = oTextData.Last;

            if (oFirst != null && oLast != null)
            {
                if (pShiftDown)
                {
                    m_oSelectionStartNode = oLast;
                    m_bCursorIsAfterCharacter = false;
                    m_bPhantomSelectionStart = true;

                    UpdateSelection(oFirst, false);
                }
                else
                {
                    UpdateCursor(oFirst, false);
                    m_oSelectionStartNode = null;
                }
            }
        }

        /// <summary>
        /// The caller must have a non-null caret node. End moves the caret after the end-of-line
        /// node of the current line.
        /// </summary>
        private void EndKey(bool pShiftDown)
        {
            m_fCachedUpDownPosition = -1f;

            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;

            // go to the end of the line
            PDFTextChar oEOLNode = oNewCursorNode;
            while (oEOLNode != null && oEOLNode.IsEOL == false)
                oEOLNode = oEOLNode.Next;

            // With no end of line ahead, the caret goes after the last character of the page text.
            if (oEOLNode == null)
            {
                DocumentContext pDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
                if (pDocumentContext == null)
                    return;

                oEOLNode = pDocumentContext.ActivePage.TextData.Last;
            }
            
            if (oEOLNode == null) 
                return;

            m_bCursorIsAfterCharacter = true;
            if (pShiftDown)
            {
                // On the first shift move the anchor is the caret node, whatever side the caret
                // was on.
                if (m_oSelectionStartNode == null)
                    m_oSelectionStartNode = oNewCursorNode;

                UpdateSelection(oEOLNode, false);
            }
            else
            {
                UpdateCursor(oEOLNode, m_bCursorIsAfterCharacter);
                m_oSelectionStartNode = null;
            }
        }

        /// <summary>
        /// Home moves the caret before the first character of the current line.
        /// </summary>
        private void HomeKey(bool pShiftDown)
        {
            m_fCachedUpDownPosition = -1f;

            // node selected by the cursor
            PDFTextChar oNewCursorNode = m_oCursorNode;

            // go to the start of the line
            PDFTextChar oEOLNode = oNewCursorNode;
            // A caret on an end-of-line node steps back first, so Home stays on its own line
            // instead of stopping right away.
            if (oEOLNode != null && oEOLNode.IsEOL == true)
                oEOLNode = oEOLNode.Previous;

            while (oEOLNode != null && oEOLNode.IsEOL == false)
                oEOLNode = oEOLNode.Previous;

            // The node after the previous line's end is the first character of this line. With no
            // previous end of line, the page's first character is used.
            if (oEOLNode != null)
                oEOLNode = oEOLNode.Next;

            if (oEOLNode == null)
            {
                DocumentContext pDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
                if (pDocumentContext == null)
                    return;

                oEOLNode = pDocumentContext.ActivePage.TextData.First;
            }

            m_bCursorIsAfterCharacter = false;
            if (pShiftDown)
            {
                if (m_oSelectionStartNode == null)
                {
                    // With a caret before an end-of-line node, the anchor is the next character,
                    // so the end-of-line character falls inside the selection. If it is the last
                    // character, the anchor is the node itself with the phantom flag.
                    if (oNewCursorNode != null && oNewCursorNode.IsEOL)
                    {
                        if (oNewCursorNode.Next == null)
                        {
                            m_oSelectionStartNode = oNewCursorNode;
                            m_bPhantomSelectionStart = true;
                        }
                        else
                            m_oSelectionStartNode = oNewCursorNode.Next;
                    }
                    else
                        m_oSelectionStartNode = oNewCursorNode;
                }

                UpdateSelection(oEOLNode, false);
            }
            else
            {
                // The text at this position will look straight up
                UpdateCursor(oEOLNode, m_bCursorIsAfterCharacter);
                m_oSelectionStartNode = null;
            }
        }
        #endregion

        #region Mouse methods
        protected internal override void OnCTRLDown()
        {
            // CTRL switches to box selection only while no left drag and no rectangle are in
            // progress.
            if (m_bMouseLeftDown == false &&
                m_bGettingRectangle == false &&
                this.SupportTextBoxSelection)
            {
                m_eActiveSelectionType = SelectionTypeEnu.TextBox;
                this.UpdateMouseCursor();
            }
        }

        protected internal override void OnSHIFTDown()
        {
            // SHIFT switches to Generic only outside a left drag and only when the mode supports
            // it.
            if (m_bMouseLeftDown == false && 
                this.GenericSelectionSupported)
            {
                m_eActiveSelectionType = SelectionTypeEnu.Generic;
                this.UpdateMouseCursor();
            }
        }

        protected internal override void OnSHIFTUp()
        {
            // Releasing SHIFT replays a mouse move at the current pointer position, so MouseMove
            // works out the selection type again without waiting for real movement.
            if (m_bMouseLeftDown == false && this.GenericSelectionSupported)
            {
                DocumentCanvas pCanvas = ActiveDocumentCanvas;
                if (pCanvas != null)
                {
                    Point ptCursorPos = pCanvas.PointToClient(System.Windows.Forms.Cursor.Position);
                    this.MouseMove(pCanvas, new MouseEventArgs(MouseButtons.None, 0, ptCursorPos.X, ptCursorPos.Y, 0), null);
                }
            }
        }

        protected void MouseDownLeftRectangle(MouseEventArgs e, Annotation pAnnotation)
        {
            // These wrappers let derived modes that override the mouse handlers still reach the
            // plain base rectangle behavior.
            base.MouseDownLeft(e, pAnnotation);
        }

        protected void MouseUpLeftRectangle(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseUpLeft(e, pAnnotation);
        }

        protected void MouseDownRightRectangle(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDownRight(e, pAnnotation);
        }

        protected void MouseMoveRectangle(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
        }

        protected void MouseMoveLeftRectangle(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMoveLeft(e, pAnnotation);
        }

        /// <summary>
        /// Response to when the right mouse button is pressed
        /// </summary>
        public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
        {
            // A right press in text flow with nothing selected moves the caret to the pressed
            // point first, so whatever the base right-click does acts there. An existing selection
            // is left alone.
            if (m_eActiveSelectionType == SelectionTypeEnu.TextFlow &&
                Redline.Core.TextManager.IsTextSelected() == false)
            {
                m_oCursorTimer.Stop();

                if (m_bCursorToggle)
                    DrawCursorXOR();

                // The caret is cleared before the hit test. If no character is found it stays
                // null, and the draw below does nothing.
                UpdateCursor(null, false);
                m_oSelectionStartNode = null;
                m_bPhantomSelectionStart = false;
                m_fCachedUpDownPosition = -1f;

                bool bIsAfterCharacter;
                PDFTextChar oClosestChar = Redline.Core.TextManager.GetCharFromPoint(e.Location.ToBB(), out bIsAfterCharacter);
                if (oClosestChar != null)
                {
                    UpdateCursor(oClosestChar, bIsAfterCharacter);
                    m_eSelectionOrder = 0;
                    m_bSmartSelectionProcessing = false;
                }

                DrawCursorXOR();
                m_oCursorTimer.Start();
            }

            // The base right-press handling runs in every case.
            base.MouseDownRight(e, pAnnotation);
        }

        /// <summary>
        /// Response to when the left mouse button is pressed
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Presses on an annotation are ignored completely.
            if (pAnnotation != null)
                return;

            DateTime oClickTime = DateTime.Now;

            int iClicks = e.Clicks;

            // WinForms reports at most two clicks here, so a press within the system double-click
            // time after the last recorded double click is promoted to a triple click. For
            // example, with a 500 ms setting, a press 300 ms after a double click counts as a
            // triple.
            bool bIsDoubleClick = oClickTime.Subtract(m_oLastClickTime).TotalMilliseconds < SystemInformation.DoubleClickTime;

            if (bIsDoubleClick)
                iClicks = 3;

            // Only double clicks record the time, so a fourth fast press after a triple is counted
            // as a triple again.
            if (iClicks == 2)
                m_oLastClickTime = DateTime.Now;

            // The press point is cached for the drag threshold in MouseMoveLeft.
            m_oCachedMousePosition = e.Location.ToBB();
            m_bMouseLeftDown = true;

            if (iClicks == 3)
            {
                TripleClick(e);
                return;
            }
            else if (iClicks == 2)
            {
                DoubleClick(e);
                return;
            }

            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.TextFlow:
                    // In text flow, a single press erases the caret, drops anchor and selection,
                    // and puts the caret at the character nearest the point, without a spelling
                    // check.
                    m_oCursorTimer.Stop();

                    if (m_bCursorToggle)
                        DrawCursorXOR();

                    UpdateCursor(null, false, false, false);
                    m_oSelectionStartNode = null;
                    m_bPhantomSelectionStart = false;
                    m_fCachedUpDownPosition = -1f;

                    bool bDeselectedText = DeselectAllText(false);

                    bool bInCaretPos;
                    PDFTextChar oClosesChar = Redline.Core.TextManager.GetCharFromPoint(m_oCachedMousePosition, out bInCaretPos);
                    if (oClosesChar != null)
                    {
                        UpdateCursor(oClosesChar, bInCaretPos);
                        m_eSelectionOrder = 0;
                        m_bSmartSelectionProcessing = false;
                    }

                    // If text was deselected, a full refresh is needed, and marking the caret as
                    // shown lets Paint draw it; otherwise a plain XOR draw shows it.
                    if (bDeselectedText)
                    {
                        m_bCursorToggle = true;
                        ((IRefreshView)Redline.Core).DoViewRefresh(ActiveDocumentCanvas?.DocumentContext?.Document, GraphicsUtil.RefreshFlags.Thumb);
                    }
                    else
                        DrawCursorXOR();

                    m_oCursorTimer.Start();
                    break;
                case SelectionTypeEnu.TextBox:
                    // The rectangle starts 7 pixels left of the press, and the ScreenTempPoint
                    // setter adds 16 pixels down in this mode.
                    this.ScreenRectangleMousePosition = new BBPoint(e.X - 7, e.Y);
                    ScreenTempPoint = new BBPoint(e.X, e.Y);
                    m_bGettingRectangle = true;

                    DeselectAllText(true);
                    break;
                // None and Generic drop the anchor and any selection, then start the base
                // rectangle selection.
                case SelectionTypeEnu.None:
                    m_oSelectionStartNode = null;
                    m_bPhantomSelectionStart = false;
                    DeselectAllText(true);
                    base.MouseDownLeft(e, pAnnotation);
                    break;
                case SelectionTypeEnu.Generic:
                    m_oSelectionStartNode = null;
                    m_bPhantomSelectionStart = false;
                    DeselectAllText(true);
                    base.MouseDownLeft(e, pAnnotation);
                    break;
                case SelectionTypeEnu.Image:
                    break;
            }
        }

        /// <summary>
        /// Response to when the left mouse button is released
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Only releases that follow a press seen here are handled.
            if (m_bMouseLeftDown == false)
                return;

            m_bMouseLeftDown = false;

            // Any auto-pan stops when the drag ends.
            m_oAutoPanTimer.Stop();

            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.TextBox:
                    if (m_bGettingRectangle)
                    {
                        // The try/finally turns deselect-on-reset back on even when the base
                        // release throws, so later resets clear text again.
                        try
                        {
                            m_bDeselectOnReset = false;
                            base.MouseUpLeft(e, pAnnotation);
                        }
                        finally
                        {
                            m_bDeselectOnReset = true;
                        }

                        // The selected rectangles are reported once the drag ends, for box and
                        // flow drags alike.
                        if (Redline.Core.TextManager.IsTextSelected())
                            OnSelectText(Redline.Core.TextManager.GetSelectedTextRectangles());
                    }
                    break;
                case SelectionTypeEnu.TextFlow:
                    if (Redline.Core.TextManager.IsTextSelected())
                        OnSelectText(Redline.Core.TextManager.GetSelectedTextRectangles());
                    break;
                case SelectionTypeEnu.Generic:
                    base.MouseUpLeft(e, pAnnotation);
                    break;
                case SelectionTypeEnu.Image:
                    break;
            }
        }

        public override void DoubleClick(MouseEventArgs e)
        {
            // Double clicks select a word only in text flow; in other modes nothing happens.
            if (m_eActiveSelectionType == SelectionTypeEnu.TextFlow)
            {
                m_bCursorIsAfterCharacter = false;
                m_bPhantomSelectionStart = false;

                DeselectAllText(false);

                BBPoint oPT = new BBPoint(e.Location.X, e.Location.Y);
                // The characters of the word under the point are marked selected one by one, and
                // the anchor is set to the first of them.
                List<PDFTextChar> oWord = Redline.Core.TextManager.GetWordFromPoint(oPT);

                if (oWord != null && oWord.Count > 0)
                {
                    foreach (PDFTextChar oChar in oWord)
                        oChar.Selected = true;

                    m_oSelectionStartNode = oWord[0];

                    PDFTextChar oLastChar = oWord[oWord.Count - 1];
                    m_bPhantomSelectionStart = false;
                    // The caret goes after the last character when it allows that or ends the
                    // page; otherwise it goes before the character that follows the word.
                    if (oLastChar.AllowsCursorToBeAfter || oLastChar.Next == null)
                        m_bCursorIsAfterCharacter = true;
                    else if (oLastChar.Next != null)
                        oLastChar = oLastChar.Next;

                    UpdateCursor(oLastChar, m_bCursorIsAfterCharacter);
                }

                // Derived modes can skip this refresh when they repaint by other means.
                if (RefreshAfterDoubleClick)
                    ((IRefreshView)Redline.Core).DoViewRefresh(ActiveDocumentCanvas?.DocumentContext?.Document, GraphicsUtil.RefreshFlags.Thumb);
            }
        }

        /// <summary>
        /// A triple click selects from the start of the caret's line to after its end-of-line
        /// character. The line is found from the caret, which the earlier clicks placed, not from
        /// the point of this click.
        /// </summary>
        public void TripleClick(MouseEventArgs e)
        {
            HomeKey(false);
            EndKey(true);
        }

        protected virtual bool RefreshAfterDoubleClick
        {
            get { return true; }
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            // SHIFT or a rectangle in progress keeps Generic mode and skips the text hit test.
            if (GenericSelectionSupported && (SHIFTDown || m_bGettingRectangle))
                m_eActiveSelectionType = SelectionTypeEnu.Generic;
            else
            {
                bool bPossibleText = false;

                // This is needed to make sure when hovering over a two-
                // column layout, the mouse over the gap shows the text
                // cursor instead of the annotation selection.
                BBPointF ptScreenMouse = new BBPointF(e.X, e.Y + 8);
                BBPointF ptPDFMouse = pDocumentCanvas.ScreenToPDF(ptScreenMouse);

                // While the point stays inside the cached command, no scan is needed and
                // bPossibleText stays false.
                bool bHasTrigger = (m_oCachedMouseOverCommand != null && m_oCachedMouseOverCommand.IsVisible(ptPDFMouse));

                if (!bHasTrigger)
                {
                    // A 36 by 36 box in PDF units around the point counts text that is merely near
                    // the pointer.
                    float fWidth = 36;
                    float fHeight = 36;

                    m_oCachedMouseOverCommand = null;
                    DocumentContext oContext = pDocumentCanvas.DocumentContext;
                    if (oContext != null)
                    {
                        Page oPage;
                        // TryFindPage also replaces ptPDFMouse with the point in that page's
                        // coordinates. If no page is found, the cached command stays null.
                        if (oContext.TryFindPage(ptPDFMouse, out oPage, out ptPDFMouse))
                        {
                            BBRectangleF oSearchRect = new BBRectangleF(
                                ptPDFMouse.X - fWidth / 2f,
                                ptPDFMouse.Y - fHeight / 2f,
                                fWidth,
                                fHeight);
                            for (APDFTextCommand oCurrent = oPage.TextData.FirstCommand; oCurrent != null; oCurrent = oCurrent.Next)
                            {
                                BBPointF ptPoint;
                                BBRectangleF oRect;
                                switch (oCurrent.WritingMode)
                                {
                                    case WritingModeEnum.Horizontal:
                                    default:
                                        ptPoint = ptPDFMouse;
                                        oRect = oSearchRect;
                                        break;
                                    case WritingModeEnum.Vertical:
                                        ptPoint = ptPDFMouse;
                                        oRect = new BBRectangleF(
                                            ptPoint.X - fWidth / 2f,
                                            ptPoint.Y - fHeight / 2f,
                                            fWidth,
                                            fHeight);

                                        break;
                                }

                                // The first command containing the point is cached and ends the
                                // scan. Commands that only meet the search box set bPossibleText.
                                if (oCurrent.IsVisible(ptPoint))
                                {
                                    m_oCachedMouseOverCommand = oCurrent;
                                    break;
                                }
                                if (oCurrent.IsVisible(oRect))
                                    bPossibleText = true;
                            }
                        }
                        else
                            m_oCachedMouseOverCommand = null;
                    }
                }

                bool bCtrl = this.CTRLDown;
                // Without CTRL, text under or near the pointer selects text flow. With CTRL and
                // box support it is box selection; otherwise the default type applies.
                if (!bCtrl && (m_oCachedMouseOverCommand != null || bPossibleText))
                    m_eActiveSelectionType = SelectionTypeEnu.TextFlow;
                else if (bCtrl && this.SupportTextBoxSelection)
                    m_eActiveSelectionType = SelectionTypeEnu.TextBox;
                else
                    m_eActiveSelectionType = this.DefaultSelectionType;

            }

            // The pointer shape is refreshed on every move before the base handling.
            this.UpdateMouseCursor();
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;

            DocumentContext oActiveDocumentContext = oCanvas.DocumentContext;
            if (oActiveDocumentContext == null)
                return;

            // The auto-pan timer is stopped on each move and only restarted below while the drag
            // stays outside the canvas.
            m_oAutoPanTimer.Stop();

            // Moves under 4 pixels from the press on both axes are ignored. For example, after a
            // press at (100, 100), a move to (103, 102) does nothing but (104, 100) selects.
            if (Math.Abs(m_oCachedMousePosition.X - e.X) < 4 && Math.Abs(m_oCachedMousePosition.Y - e.Y) < 4)
                return;

            PDFTextData oTextData = oActiveDocumentContext.ActivePage.TextData;

            switch (m_eActiveSelectionType)
            {
                case SelectionTypeEnu.TextFlow:
                    // On the first real drag step the anchor becomes the caret spot, including its
                    // side.
                    if (m_oSelectionStartNode == null)
                    {
                        m_oSelectionStartNode = m_oCursorNode;
                        m_bPhantomSelectionStart = m_bCursorIsAfterCharacter;
                    }

                    bool bInCaretPos;
                    BBPoint oMouse = e.Location.ToBB();
                    PDFTextChar oClosesChar = Redline.Core.TextManager.GetCharFromPoint(oMouse, out bInCaretPos);
                    if (oClosesChar != null)
                    {
                        // The caret side comes from the hit test. UpdateSelection is called with
                        // false, so drags here never take its word-snapping branch.
                        m_bCursorIsAfterCharacter = bInCaretPos;
                        UpdateSelection(oClosesChar, false);
                    }

                    // start panning if the mouse left the screen
                    BBRectangle oClientRect = oCanvas.ClientRectangle.ToBB();
                    // A drag point outside the client area starts auto-pan toward it; inside the
                    // area it stops.
                    if (oClientRect.Contains(oMouse))
                        m_oAutoPanTimer.Stop();
                    else
                    {
                        m_oAutoPanTimer.Start();
                        m_oAutoPanPosition = oMouse;
                    }
                    break;
                case SelectionTypeEnu.TextBox:
                    if (m_bGettingRectangle)
                    {
                        // Box selection ignores moves under 3 pixels from the press.
                        if (Math.Abs(e.X - m_oCachedMousePosition.X) < 3 && Math.Abs(e.Y - m_oCachedMousePosition.Y) < 3)
                            return;
                        

                        // The base class updates the drag rectangle before it is read back and
                        // converted to PDF space.
                        this.ProcessMoveLeft(e, pAnnotation, false);

                        BBRectangleF oRect = oCanvas.ScreenToPDF(GetRectangle());

                        if (oTextData != null)
                        {
                            // Each text command marks its own characters against a rectangle hit
                            // tester, and the using block disposes the tester afterwards.
                            using (IHitTester pHitTester = WinHitTestFactory.CreateRectangleHitTester(oRect))
                            {
                                APDFTextCommand pTextCommand = oTextData.FirstCommand;
                                while (pTextCommand != null)
                                {
                                    pTextCommand.ProcessSelectedText(pHitTester, oRect);
                                    pTextCommand = pTextCommand.Next;
                                }
                            }

                            ((IRefreshView)Redline.Core).DoViewRefresh(oActiveDocumentContext.Document, GraphicsUtil.RefreshFlags.Thumb);
                        }
                    }
                    break;
                case SelectionTypeEnu.Generic:
                    base.MouseMoveLeft(e, pAnnotation);
                    break;
                case SelectionTypeEnu.Image:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Selects all of the text on the page
        /// </summary>
        public override void SelectAllText()
        {
            DocumentContext pDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (pDocumentContext == null)
                return;

            // The base marks the text selected; then the anchor is the first character and the
            // caret is placed after the last one.
            base.SelectAllText();

            PDFTextData oTextData = pDocumentContext.ActivePage.TextData;

            m_oSelectionStartNode = oTextData.First;
            UpdateCursor(oTextData.Last, true);
        }

        /// <summary>
        /// Place the cursor at the specified node
        /// </summary>
        protected virtual void UpdateCursor(PDFTextChar pNewCursor, bool pIsPhantom)
        {
            // The two-argument form asks for a spelling check and says the move did not come from
            // TSF.
            UpdateCursor(pNewCursor, pIsPhantom, true, false);
        }

        /// <summary>
        /// Place the cursor at the specified node
        /// </summary>
        protected virtual void UpdateCursor(PDFTextChar pNewCursor, bool pIsPhantom, bool pSpellCheck, bool pIsFromTSF)
        {
            // Here the caret is only stored. pSpellCheck and pIsFromTSF matter only to overrides,
            // and nothing is drawn or refreshed.
            m_oCursorNode = pNewCursor;
            m_bCursorIsAfterCharacter = pIsPhantom;
        }

        /// <summary>
        /// Moves the caret to pNewCursor and sets the Selected flag of every character on the page
        /// from the anchor to the caret. Callers set m_bCursorIsAfterCharacter beforehand, since it
        /// becomes the caret side and decides whether the last character counts. The anchor is set
        /// when missing.
        /// </summary>
        protected virtual void UpdateSelection(PDFTextChar pNewCursor, bool pMouseTextFlow)
        {
            PDFTextChar oOldSelectionStart = m_oCursorNode;
            PDFTextChar oOldCursorNode = m_oCursorNode;

            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;

            try
            {
                //stop the refresh timer from refreshing the page
                m_oViewRefreshSettler.Stop();

                DocumentContext pDocumentContext = oCanvas.DocumentContext;
                if (pDocumentContext == null)
                    return;

                PDFTextData oTextData = pDocumentContext.ActivePage.TextData;
                // In word-snapping mode the comparison starts from the last raw mouse character,
                // otherwise from the current caret.
                PDFTextChar oStart = (m_oCursorSmart != null) ? m_oCursorSmart : oOldSelectionStart;
                PDFTextData.CharacterOrderEnum eOrder = oTextData.CompareOrder(oStart, pNewCursor);

                // If we are in processing mode, and the selection start equals the new cursor node
                // (i.e. the selection shrank by only selecting one character)
                if (m_bSmartSelectionProcessing && eOrder == PDFTextData.CharacterOrderEnum.SameNode && m_bCursorIsAfterCharacter == false)
                    return;

                // If we are in processing mode, and the selection order stayed the same, and the last cursor position was selected (we don't want to look at the previous word anymore)
                // This allows the user to move forward in the selection, so long as it is the same type (forwards or backwards)
                if (m_bSmartSelectionProcessing && m_eSelectionOrder == eOrder && pNewCursor.Selected)
                {
                    m_oCursorSmart = pNewCursor; // Save where we are in the selection process so we know where to keep going when we leave.
                    return; 
                }

                // From here oOldCursorNode holds the caret that the finally block applies.
                oOldCursorNode = pNewCursor;

                if (m_oSelectionStartNode == null)
                    m_oSelectionStartNode = oOldCursorNode;

                // Anchor against new caret decides which end begins the marked range. The marking
                // loops below rely on oSelectionStart being at or before oCursor in the chain.
                m_eSelectionOrder = oTextData.CompareOrder(m_oSelectionStartNode, oOldCursorNode);

				// These should be the selection start and cursor nodes
				PDFTextChar oSelectionStart = null;
				PDFTextChar oCursor = null;

				// Should the selection end with a phantom character?
				bool bSelectPhantom = false;

				switch (m_eSelectionOrder)
				{
					case PDFTextData.CharacterOrderEnum.SameNode:
						oSelectionStart = oOldCursorNode;
						oCursor = oOldCursorNode;
						bSelectPhantom = (m_bPhantomSelectionStart || m_bCursorIsAfterCharacter);
						break;
					case PDFTextData.CharacterOrderEnum.FirstSecond:
						oSelectionStart = m_oSelectionStartNode;
						oCursor = oOldCursorNode;
						bSelectPhantom = m_bCursorIsAfterCharacter;
						// A phantom anchor in a forward selection moves to the next character so
						// the anchor character itself is not selected. For example, an anchor
						// after a dragged forward to d starts the marking at b.
						if (m_bPhantomSelectionStart && m_oSelectionStartNode.Next != null)
						{
							m_oSelectionStartNode = m_oSelectionStartNode.Next;
							oSelectionStart = m_oSelectionStartNode;
							m_bPhantomSelectionStart = false;
						}
						break;
					case PDFTextData.CharacterOrderEnum.SecondFirst:
						oSelectionStart = oOldCursorNode;
						oCursor = m_oSelectionStartNode;
						bSelectPhantom = m_bPhantomSelectionStart;
						break;
				}

                // Word snapping happens only when the caller asks for it and the new point lies on
                // the same side of both the anchor and the previous caret, which means the
                // selection is being extended, not reversed.
                if (pMouseTextFlow && m_eSelectionOrder == eOrder)
                {
                    PDFTextChar oNode;
                    bool bNodePhantom;

                    // Once snapping is on, a forward drag extends the caret to the end of its word
                    // and a backward drag extends the start to the start of its word.
                    if (m_bSmartSelectionProcessing)
                    {
                        switch (m_eSelectionOrder)
                        {
                            case PDFTextData.CharacterOrderEnum.FirstSecond :
                            {
                                ProcessWordSelectionForward(oCursor, out oNode, out bNodePhantom);
                                if (oNode != null)
                                {
                                    oOldCursorNode = oNode;
                                    oCursor = oOldCursorNode;
                                    m_bCursorIsAfterCharacter = bNodePhantom;
                                    bSelectPhantom = bNodePhantom;
                                    m_oCursorSmart = pNewCursor; // Save where we are in the selection process so we know where to keep going when we leave.
                                }
                                break;
                            }
                            case PDFTextData.CharacterOrderEnum.SecondFirst :
                            {
                                ProcessWordSelectionBackward(oSelectionStart.Previous, out oNode, out bNodePhantom);
                                if (oNode != null)
                                {
                                    oOldCursorNode = oNode;
                                    oSelectionStart = oOldCursorNode;
                                    m_bCursorIsAfterCharacter = bNodePhantom;
                                    m_oCursorSmart = pNewCursor; // Save where we are in the selection process so we know where to keep going when we leave.
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        PDFTextChar oTempNode;
                        bool bHasBoundary;

                        bHasBoundary = false;
                        int iSpaces = 0;
                        int iFoundSpace = 0;
                        // Counts characters from start to caret: iFoundSpace up to and including
                        // the first space or punctuation, iSpaces after it. For example, "ab cd"
                        // marked from a to d gives iFoundSpace 3 and iSpaces 1.
                        oTempNode = oSelectionStart;
                        while(oTempNode != null && oTempNode != oCursor)
                        {
                            if(bHasBoundary)
                                iSpaces++;
                            else
                                iFoundSpace++;

                            if(oTempNode.IsSpace ||
                                oTempNode.IsPunctuation)
                            {
                                bHasBoundary = true;
                            }

                            oTempNode = oTempNode.Next;
                        }

                        switch (m_eSelectionOrder)
                        {
                            case PDFTextData.CharacterOrderEnum.FirstSecond:
                            {
                                // A forward range that crosses a boundary with text beyond it
                                // snaps both ends to whole words and turns snapping on.
                                if(bHasBoundary == true && iSpaces > 0)
                                {
                                    ProcessWordSelectionBackward(oSelectionStart.Previous, out oNode, out bNodePhantom);
                                    if (oNode != null)
                                    {
                                        m_oSelectionStartNode = oNode;
                                        oSelectionStart = m_oSelectionStartNode;
                                        oOldSelectionStart = m_oSelectionStartNode;
                                        m_bPhantomSelectionStart = bNodePhantom;
                                    }

                                    m_bSmartSelectionProcessing = true;

                                    ProcessWordSelectionForward(oCursor, out oNode, out bNodePhantom);
                                    if(oNode != null)
                                    {
                                        oOldCursorNode = oNode;
                                        oCursor = oOldCursorNode;
                                        m_bCursorIsAfterCharacter = bNodePhantom;
                                        bSelectPhantom = bNodePhantom;
                                        m_oCursorSmart = pNewCursor; // Save where we are in the selection process so we know where to keep going when we leave.
                                    }
                                }
                                break;
                            }
                            case PDFTextData.CharacterOrderEnum.SecondFirst :
                            {
                                // A backward range snaps when the boundary has more than one
                                // character before it.
                                if (bHasBoundary == true && iFoundSpace > 1)
                                {
                                    ProcessWordSelectionForward(oCursor, out oNode, out bNodePhantom);
                                    if (oNode != null)
                                    {
                                        m_oSelectionStartNode = oNode;
                                        oCursor = m_oSelectionStartNode;
                                        oOldSelectionStart = m_oSelectionStartNode;
                                        m_bPhantomSelectionStart = bNodePhantom;
                                        bSelectPhantom = bNodePhantom;
                                    }

                                    m_bSmartSelectionProcessing = true;

                                    ProcessWordSelectionBackward(oSelectionStart.Previous, out oNode, out bNodePhantom);
                                    if (oNode != null)
                                    {
                                        oOldCursorNode = oNode;
                                        oSelectionStart = oOldCursorNode;
                                        m_bCursorIsAfterCharacter = bNodePhantom;
                                        m_oCursorSmart = pNewCursor; // Save where we are in the selection process so we know where to keep going when we leave.
                                    }
                                }
                                break;
                            }
                            case PDFTextData.CharacterOrderEnum.SameNode :
                            {
                                // A range that shrank to one node with no phantom clears all flags
                                // and the anchor.
                                if (bSelectPhantom == false)
                                {
                                    pDocumentContext.ActivePage.TextData.ClearTextSelectedFlag();
                                    this.m_oSelectionStartNode = null;
                                }
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The raw mouse point is forgotten on the plain path. When anchor and caret
                    // meet on the same side, the selection is empty and is cleared.
                    m_oCursorSmart = null; // Nullify when we are not looking at word boundaries
                    if (m_eSelectionOrder == PDFTextData.CharacterOrderEnum.SameNode 
                        && m_bCursorIsAfterCharacter == m_bPhantomSelectionStart)
                    {
                        pDocumentContext.ActivePage.TextData.ClearTextSelectedFlag();
                        this.m_oSelectionStartNode = null;
                    }
                }

				// Mark every node as selected that is after the selection start node and before the cursor node
				PDFTextChar oNextNode = pDocumentContext.ActivePage.TextData.First;
                
                // Flags before the range are cleared. This walk needs oSelectionStart to be
                // reachable from First and therefore not null.
                while(oNextNode != oSelectionStart)
				{
					oNextNode.Selected = false;
					oNextNode = oNextNode.Next;
				}

				// Characters from the start up to but not including oCursor are marked.
				while(oNextNode != oCursor)
				{
					oNextNode.Selected = true;
					oNextNode = oNextNode.Next;
				}

				// A caret after its character also marks that character.
				if(bSelectPhantom)
				{
					oNextNode.Selected = true;
					oNextNode = oNextNode.Next;
				}

				// Everything after the range is cleared, so the loops write every character's flag
				// once.
				while(oNextNode != null)
				{
					oNextNode.Selected = false;
					oNextNode = oNextNode.Next;
				}
            }
            finally
            {
                // Runs on every exit, including the early returns. It applies the caret, scrolls
                // to it or refreshes, clears the GPU overlay, and restarts the delayed refresh.
                UpdateCursor(oOldCursorNode, m_bCursorIsAfterCharacter);

                if (!ForceCursorVisible())
                    ((IRefreshView)Redline.Core).DoViewRefresh(oCanvas.DocumentContext.Document, GraphicsUtil.RefreshFlags.Thumb);

                if (IsGpuRendering)
                    oCanvas.DrawToScreen(delegate (SKSurface surface) { surface.Canvas.Clear();}, true);

                m_oViewRefreshSettler.Start();
            }
        }
        /// <summary>
        /// Walks back from pNode to the nearest space, punctuation, end of line or phantom space
        /// and returns the character after it as the word start, or the page's first character when
        /// none exists. For example, in "ab cd" from d it returns c. When pNode is null or itself a
        /// separator, nothing is returned.
        /// </summary>
        private void ProcessWordSelectionBackward(PDFTextChar pNode, out PDFTextChar pNewNode, out bool pPhantom)
        {
            pNewNode = null;
            pPhantom = false;

            PDFTextChar oNextTempNode = pNode;

            while (oNextTempNode != null)
            {
                if (oNextTempNode.IsSpace || oNextTempNode.IsPunctuation ||
                    oNextTempNode.IsEOL || oNextTempNode.IsPhantomSpace)
                {
                    break;
                }

                oNextTempNode = oNextTempNode.Previous;
            }

            if (oNextTempNode != pNode)
            {
                if (oNextTempNode == null)
                    pNewNode = pNode.TextCommand.PDFTextData.First;
                else
                    pNewNode = oNextTempNode.Next;

                pPhantom = false;
            }
        }

        /// <summary>
        /// Walks forward from pNode to the nearest separator and returns it, with the after flag
        /// only for a separator that is not space or punctuation and allows it. Running off the
        /// chain returns the last character with the after flag. For example, in "ab cd" from a it
        /// returns the space, before it.
        /// </summary>
        private void ProcessWordSelectionForward(PDFTextChar pNode, out PDFTextChar pNewNode, out bool pPhantom)
        {
            pNewNode = null;
            pPhantom = false;

            PDFTextChar oNextTempNode = pNode;

            while (oNextTempNode != null)
            {
                if (oNextTempNode.IsSpace || oNextTempNode.IsPunctuation ||
                    oNextTempNode.IsEOL || oNextTempNode.IsPhantomSpace)
                {
                    break;
                }

                oNextTempNode = oNextTempNode.Next;
            }

            if (oNextTempNode != pNode)
            {
                if (oNextTempNode == null)
                {
                    pNewNode = pNode.TextCommand.PDFTextData.Last;
                    pPhantom = true;
                }
                else
                {
                    pNewNode = oNextTempNode;
                    if (!pNewNode.IsSpace && !pNewNode.IsPunctuation && pNewNode.AllowsCursorToBeAfter)
                        pPhantom = true;
                    else
                        pPhantom = false;
                }
            }
        }

        /// <summary>
        /// Returns the text commands that contain at least one selected character, in chain order.
        /// It returns null without a document context and an empty list when the page text is not
        /// loaded.
        /// </summary>
        public List<APDFTextCommand> GetSelectedCommands()
        {
            DocumentContext pDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (pDocumentContext == null)
                return null;

            Page pPage = pDocumentContext.ActivePage;

            List<APDFTextCommand> oCommands = new List<APDFTextCommand>();

            if (!pPage.TextLoaded)
                return oCommands;

            APDFTextCommand oCommand = pPage.TextData.FirstCommand;
            while (oCommand != null)
            {
                foreach (PDFTextChar c in oCommand.Chars)
                {
                    if (c.Selected)
                    {
                        oCommands.Add(oCommand);
                        break;
                    }
                }

                oCommand = oCommand.Next;
            }

            // With nothing selected, the command of the character before the caret is returned, or
            // the caret's own command when it is first on the page, so the caret's text can still
            // be acted on.
            if (oCommands.Count == 0 && m_oCursorNode != null)
            {
                PDFTextChar oChar = m_oCursorNode;
                if (oChar.Previous != null)
                    oChar = oChar.Previous;

                oCommands.Add(oChar.TextCommand);
            }

            return oCommands;
        }

        /// <summary>
        /// Builds a screen region covering the bounds of every text command from the earlier
        /// character to the later one. Each command's bounds are widened by 2 PDF units and added
        /// once per run of its characters.
        /// </summary>
        private Region GetInvalidRegion(PDFTextChar pChar1, PDFTextChar pChar2)
        {
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;

            DocumentContext pDocumentContext = oCanvas.DocumentContext;
            if (pDocumentContext == null)
                return null;

            // The characters are put into chain order first, so the forward walk reaches the
            // second one.
            if (pDocumentContext.ActivePage.TextData.CompareOrder(pChar1, pChar2) == PDFTextData.CharacterOrderEnum.SecondFirst)
            {
                // Swap them
                PDFTextChar oTemp = pChar1;
                pChar1 = pChar2;
                pChar2 = oTemp;
            }

            BBRectangleF? oPDFRect = null;
            PDFTextChar oNextTempNode = pChar1;
            APDFTextCommand oLastCommand = null;

            while (oNextTempNode != null)
            {
                if (oNextTempNode.TextCommand != oLastCommand)
                {
                    oLastCommand = oNextTempNode.TextCommand;
                    BBRectangleF oSearchSpace = oCanvas.PDFToScreen(oLastCommand.GetBounds(2f));
                
                    if(oPDFRect == null)
                        oPDFRect = oSearchSpace;
                    else
                        oPDFRect = GraphicUtil.FindBoundingBoxRectangles(oPDFRect.Value, oSearchSpace);
                }

                if (oNextTempNode == pChar2)
                    break;

                oNextTempNode = oNextTempNode.Next;
            }

            // With no commands found, an empty region is returned instead of null.
            if(oPDFRect != null)
                return new Region(oPDFRect.Value.ToGDI());
            else
            {
            	Region oResult = new Region();
            	oResult.MakeEmpty();
            	return oResult;
            }
        }

        /// <summary>
        /// Scrolls the page so the caret, or the auto-pan point during a drag, becomes visible, and
        /// returns true only when it scrolled. Callers run a normal refresh when it returns false.
        /// </summary>
        protected bool ForceCursorVisible()
        {
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;

            DocumentContext pDocumentContext = oCanvas.DocumentContext;
            if (pDocumentContext == null)
                return false;

            if (m_oCursorNode == null)
                return false;

            // Despite their names, ptPDFStart, ptPDFEnd and ptPDFTest are screen coordinates; only
            // the final call converts back to PDF space.
            BBPointF[] oCursor = m_oCursorNode.GetCursor(m_bCursorIsAfterCharacter);
            BBPointF ptPDFStart = oCanvas.PDFToScreen(oCursor[0]);
            BBPointF ptPDFEnd = oCanvas.PDFToScreen(oCursor[1]);

            BBPointF ptPDFTest;

            if (m_oAutoPanTimer.Enabled == true)
                ptPDFTest = m_oAutoPanPosition;
            else
            	ptPDFTest = GraphicUtil.MidPoint(ptPDFStart, ptPDFEnd);

            BBRectangleF pRect = new BBRectangleF(0, 0, oCanvas.Width, oCanvas.Height);
            // A test point inside the canvas needs no scroll.
            if (pRect.Contains(ptPDFTest))
                return false;

            pDocumentContext.PageShowCursorPoint(oCanvas.ScreenToPDF(ptPDFTest), true);

            return true;
        }

        /// <summary>
        /// Each tick extends the selection toward the drag point outside the canvas.
        /// UpdateSelection then calls ForceCursorVisible, which scrolls toward that point while
        /// this timer is running.
        /// </summary>
        private void m_oAutoPanTimer_Tick(object sender, System.EventArgs e)
        {
            DocumentCanvas oCanvas = this.ActiveDocumentCanvas;

            DocumentContext oActiveDocumentContext = oCanvas.DocumentContext;
            
            if(oActiveDocumentContext == null)
            {
                m_oAutoPanTimer.Stop();
                return;
            }

            BBRectangle oClientRect = oCanvas.ClientRectangle.ToBB();
            // Panning stops when dragging above the canvas while the page top is already visible,
            // or below it while the bottom is visible. Points left or right of the canvas are not
            // checked here.
            if (m_oAutoPanPosition.Y < oClientRect.Top)
            {
                if (oActiveDocumentContext.ActivePageTopVisible == true)
                {
                    m_oAutoPanTimer.Stop();
                    return;
                }
            }
            else if (m_oAutoPanPosition.Y > oClientRect.Bottom)
            {
                if (oActiveDocumentContext.ActivePageBottomVisible == true)
                {
                    m_oAutoPanTimer.Stop();
                    return;
                }
            }

            bool bInCaretPos;
            // The hit test uses the outside point, and the character it returns becomes the new
            // caret end of the selection.
            PDFTextChar oClosesChar = Redline.Core.TextManager.GetCharFromPoint(m_oAutoPanPosition, out bInCaretPos);

            if (oClosesChar != null)
            {
                m_bCursorIsAfterCharacter = bInCaretPos;
                UpdateSelection(oClosesChar, false);
            }
        }

        private void m_oViewRefreshSettler_Tick(object sender, System.EventArgs e)
        {
            // Stops itself so the refresh runs only once for each period without selection
            // changes.
            m_oViewRefreshSettler.Stop();

            OnRefreshSettler();
        }

        /// <summary>
        /// Lets derived modes start the delayed refresh themselves.
        /// </summary>
        protected void StartViewRefreshSettler()
        {
            m_oViewRefreshSettler.Start();
        }

        protected virtual void OnRefreshSettler()
        {
            ((IRefreshView)Redline.Core).DoViewRefresh(this.ActiveDocumentCanvas.DocumentContext?.Document, GraphicsUtil.RefreshFlags.Thumb);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, Graphics g)
        {
            // After a repaint the old XOR line is gone. When a handler has marked the caret as
            // shown, the flag is reset and the caret drawn once, which flips the flag back to
            // true.
            if (Redline.Core.TextManager.IsTextSelected() == false &&
                IsCursorSupported &&
                m_oCursorNode != null &&
                m_bCursorToggle == true)
            {
                m_bCursorToggle = false;
                DrawCursorXOR(g);
            }
        }

        /// <summary>
        /// Two-level store, document context then page, of caret, anchor and side. Entries are
        /// filed under the context's ActivePage at the moment of each call.
        /// </summary>
        class CursorHash
        {
            Dictionary<IDocumentContextCore, Dictionary<Page, CursorSelection>> _cursorDocContextDic;

            public CursorHash()
            {
                _cursorDocContextDic = new Dictionary<IDocumentContextCore, Dictionary<Page, CursorSelection>>();
            }

            /// <summary>
            /// Gets the cursor and selection information stored for the passed DocumentContext
            /// </summary>
            /// <param name="pDocumentContext">The document context to retrieve information for</param>
            /// <param name="oCursorNode">The pdf text characters that indicates the cursor's location.</param>
            /// <param name="oSelectionStart">The pdf text characters that indicates the selection's start.</param>
            /// <param name="oIsCursorAfter">Indicates if the cursor is before or after the previous bounding character.</param>
            internal void GetCursorLocation(IDocumentContextCore pDocumentContext, out PDFTextChar oCursorNode, out PDFTextChar oSelectionStart, out bool oIsCursorAfter)
            {
                // Outputs default to null, null and false when nothing is stored.
                oCursorNode = null;
                oSelectionStart = null;
                oIsCursorAfter = false;

                if (pDocumentContext == null)
                    return;

                CursorSelection oCursorSelection = GetCursorSelection(pDocumentContext);

                if (oCursorSelection != null)
                {
                    oCursorNode = oCursorSelection.CursorNode;
                    oSelectionStart = oCursorSelection.SelectionStartNode;
                    oIsCursorAfter = oCursorSelection.IsCursorAfter;
                }
            }

            /// <summary>
            /// Save the cursor and selection information for the passed DocumentContext
            /// </summary>
            /// <param name="pDocumentContext">The document context to store this information for</param>
            /// <param name="pCursorNode">The pdf text characters that indicates the cursor's location.</param>
            /// <param name="pSelectionStart">The pdf text characters that indicates the selection's start.</param>
            /// <param name="pIsCursorAfter">Indicates if the cursor is before or after the previous bounding character.</param>
            internal void SetCursorLocation(IDocumentContextCore pDocumentContext, PDFTextChar pCursorNode, PDFTextChar pSelectionStart, bool pIsCursorAfter)
            {
                // A null caret is never saved, so an earlier entry for that page stays as it was.
                if (pDocumentContext == null || pCursorNode == null)
                    return;

                CursorSelection oCursorSelection = GetCursorSelection(pDocumentContext);

                if (oCursorSelection == null)
                {
                    // A new entry is registered first and then filled. Later saves for the same
                    // page overwrite the same object.
                    oCursorSelection = new CursorSelection();
                    SaveCursorSelection(pDocumentContext, oCursorSelection);
                }

                oCursorSelection.CursorNode = pCursorNode;
                oCursorSelection.SelectionStartNode = pSelectionStart;
                oCursorSelection.IsCursorAfter = pIsCursorAfter;
            }

            /// <summary>
            /// Removes the link between the document context and the cursor information
            /// </summary>
            /// <param name="pDocumentContext">The Document that is being disposed</param>
            internal void RemoveHash(IDocumentContextCore pDocumentContext)
            {
                // Removing a context drops all of its pages at once.
                if(pDocumentContext != null)
                    _cursorDocContextDic.Remove(pDocumentContext);
            }

            /// <summary>
            /// Removes the link between all document contexts and the cursor information
            /// </summary>
            internal void RemoveHash()
            {
                // Clears every context's entries.
                _cursorDocContextDic.Clear();
            }

            /// <summary>
            /// Gets the Cursor Selection object for the passed document context
            /// </summary>
            /// <param name="pDocumentContext">The document context that is looking for a cursor object</param>
            /// <returns>A CursorSelection object if the DocumentContextis in the Dictionary otherwise it is null</returns>
            private CursorSelection GetCursorSelection(IDocumentContextCore pDocumentContext)
            {
                CursorSelection oCursorSelection = null;
                Dictionary<Page, CursorSelection> oPageCursorDic;

                // A missing or null page table for the context gives null.
                if (_cursorDocContextDic.TryGetValue(pDocumentContext, out oPageCursorDic))
                {
                    if (oPageCursorDic != null)
                        oPageCursorDic.TryGetValue(pDocumentContext.ActivePage, out oCursorSelection);
                }

                return oCursorSelection;
            }

            /// <summary>
            /// Saves the CursorSelection object for the passed document context
            /// </summary>
            /// <param name="pDocumentContext">The document context that is being saved for</param>
            /// <param name="pCursorSelection">The CursorSelection object being saved</param>
            private void SaveCursorSelection(IDocumentContextCore pDocumentContext, CursorSelection pCursorSelection)
            {
                Dictionary<Page, CursorSelection> oPageCursorDic;

                // The page table is created on first save, or when the stored one is null.
                if (!_cursorDocContextDic.TryGetValue(pDocumentContext, out oPageCursorDic) || oPageCursorDic == null)
                {
                    oPageCursorDic = new Dictionary<Page, CursorSelection>();
                    _cursorDocContextDic[pDocumentContext] = oPageCursorDic;
                }

                oPageCursorDic[pDocumentContext.ActivePage] = pCursorSelection;
            }

            /// <summary>
            /// A group of objects to keep track of where the cursor is in a document
            /// </summary>
            private class CursorSelection
            {
                /// <summary>
                /// The node that defines one end of selected text.
                /// </summary>
                internal PDFTextChar SelectionStartNode
                {
                    get;
                    set;
                }

                /// <summary>
                /// The node that defines the current cursor location.
                /// </summary>
                internal PDFTextChar CursorNode
                {
                    get;
                    set;
                }

                /// <summary>
                /// Indicates whether the cursor is after the character pointed to by the cursor node.
                /// </summary>
                internal bool IsCursorAfter
                {
                    get;
                    set;
                }


            }
        }


        /// <summary>
        /// An indicator for how the user is trying to select text
        /// </summary>
        protected enum SelectionTypeEnu
        {
            /// <summary>
            /// No selection type is chosen but the cursor shape indicates that some selection is available
            /// </summary>
            None,
            /// <summary>
            /// Selecting in standard flow (works like a paragraph switching to each new line).  This is the standard left click and drag.
            /// </summary>
            TextFlow,
            /// <summary>
            /// Selecting in a discrete box.  Use this mode when jumping around a document looking for a specific element.
            /// </summary>
            TextBox,
            /// <summary>
            /// Selecting by image snipping mode performs a copy of the selected region as an image
            /// </summary>
            Image,
            /// <summary>
            /// Selecting by a generic text selection allows the parent classes to decide what to do with the selected text
            /// </summary>
            Generic
        }
	}
}
