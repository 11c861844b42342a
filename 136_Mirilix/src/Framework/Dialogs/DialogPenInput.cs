/*
 * Lets the user handwrite into a panel and turns the ink into text inside a rich-text editor that
 * works on a copy of the caller's rich text. Each finished stroke starts a one-second timer, and
 * putting the pen down again stops it. When it fires, the collected strokes are recognized and the
 * top result is inserted at the cursor, with a leading space when the context calls for one.
 * Toolbar buttons send delete, backspace, return and space to the same editor, and a caps toggle
 * upper-cases recognized text. OK flushes any pending recognition and copies the edited copy back
 * into the caller's object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Ink;

using DradeZa;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs
{
    /// <summary>
    /// Dialog box for pen input conversion.
    /// </summary>
    public class DialogPenInput : Dialog
    {
        #region Private variables
        /// <summary>
        /// The caller's rich text; it is overwritten only in buttonOK_Click, so cancelling leaves
        /// it as it was.
        /// </summary>
        private DradeZa.Fonts.RichText.PDFRichText   _preEditRichText;
        /// <summary>
        /// The working copy given to the editor; all edits made while the dialog is open are meant
        /// to land here.
        /// </summary>
        private DradeZa.Fonts.RichText.PDFRichText   _decoratedRichText;
        private RichTextEditor.TransformTextHandler   _transformTextHandler;
        private bool _supportRichTextTransform;
        private InkCollector _inkCollector;
        /// <summary>
        /// One-shot delay between the last stroke and recognition, armed by _inkCollector_Stroke
        /// and disarmed by pen-down or when it fires.
        /// </summary>
        private Timer _strokeTimer;
        /// <summary>
        /// One-shot timer that defers giving focus to the editor until after the form has loaded.
        /// </summary>
        private Timer _cursorTimer;

        /// <summary>
        /// Recognizer context. 
        /// </summary>
        RecognizerContext _recoContext;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelPenInput;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
        private System.Windows.Forms.ToolStripButton toolStripButtonBackspace;
        private System.Windows.Forms.ToolStripButton toolStripButtonEnter;
        private System.Windows.Forms.ToolStripButton toolStripButtonSpace;
        private RichTextControl richTextControl;
        private System.Windows.Forms.ToolStripButton toolStripButtonCapsLock;
        private System.Windows.Forms.Panel panelToolbarHolder;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogPenInput( DradeZa.Fonts.RichText.PDFRichText pRichText, RichTextEditor.TransformTextHandler pTransformTextHandler, bool pSupportRichTextTransform,
                                int pCursorPos, int pSelectionPos )
        {
            _preEditRichText = pRichText;
            // Cloning before anything is shown keeps the editor from changing the caller's object
            // until OK is pressed.
            _decoratedRichText = _preEditRichText.Clone();
            _transformTextHandler = pTransformTextHandler;
            _supportRichTextTransform = pSupportRichTextTransform;

            // Must run before the lines below, which use richTextControl, toolStrip and
            // panelPenInput created here.
            InitializeComponent();

            //Ensure toolstrip buttons are drawn correctly
            toolStrip.ImageScalingSize = FormsUtil.ImageScalingSize;
            toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

            UpdateRichText( _decoratedRichText, pCursorPos, pSelectionPos );
            _recoContext = new RecognizerContext();

            _strokeTimer = new Timer();
            // With the pen up for 1000 ms after a stroke, the stroke timer fires and the ink is
            // recognized as one batch.
            _strokeTimer.Interval = 1000;
            _strokeTimer.Tick += new EventHandler(_strokeTimer_Tick);
            _strokeTimer.Enabled = false;

            _cursorTimer = new Timer();
            _cursorTimer.Interval = 10;
            _cursorTimer.Tick += new EventHandler(_cursorTimer_Tick);

            // Ink is drawn and collected on panelPenInput, so its strokes are what
            // RecognitionTimer reads.
            _inkCollector = new InkCollector(panelPenInput);
            _inkCollector.DefaultDrawingAttributes.AntiAliased = true;
            _inkCollector.DefaultDrawingAttributes.IgnorePressure = false;
            _inkCollector.DefaultDrawingAttributes.FitToCurve = true;
            // InkOnly collects plain strokes and no gestures.
            _inkCollector.CollectionMode = CollectionMode.InkOnly;
            _inkCollector.CursorDown += new InkCollectorCursorDownEventHandler(_inkCollector_CursorDown);
            _inkCollector.Stroke += new InkCollectorStrokeEventHandler(_inkCollector_Stroke);
            _inkCollector.Enabled = true;

            // The caps toggle starts from the saved preference and is written back in
            // DialogPenInput_FormClosing.
            toolStripButtonCapsLock.Checked = APreferences.Keg.TabletPenInputCAPS;
        }
        /// <summary>
        /// Recognizes the strokes gathered so far; called by the stroke timer and by OK when
        /// recognition is still pending.
        /// </summary>
        private void RecognitionTimer()
        {
            // The ink is cloned and the collector's strokes deleted first, so the panel clears
            // right away and new strokes start a fresh batch while the clone is recognized.
            Ink tempInk = _inkCollector.Ink.Clone();
            _inkCollector.Ink.DeleteStrokes();
            panelPenInput.Refresh();
            _recoContext.Strokes = tempInk.Strokes;

            RecognitionStatus status;
            // Only a NoError status inserts text; any other status drops the strokes, which are
            // already cleared from the panel.
            RecognitionResult recoResult = _recoContext.Recognize(out status);
            if (status == RecognitionStatus.NoError)
            {
                InputStringFromInk(recoResult.TopString, true);
            }
        }

        private void UpdateRichText( DradeZa.Fonts.RichText.PDFRichText pRichText, int pCursorPos, int pSelectionPos )
        {
            richTextControl.RichText = pRichText;
            richTextControl.TransformTextHandler = _transformTextHandler;
            richTextControl.SupporRichTextTransform = _supportRichTextTransform;
            richTextControl.RichTextEditor.UpdateCursor( pCursorPos, pSelectionPos, true );
        }

        /// <summary>
        /// Inserts text at the editor cursor, upper-cased when caps is on; pAddSpaceIfNeeded is
        /// true only for recognized ink, so the toolbar's return and space are inserted as given.
        /// </summary>
        private void InputStringFromInk( String pTopString, bool pAddSpaceIfNeeded )
        {
            if ( pTopString == null )
                return;

            if ( toolStripButtonCapsLock.Checked )
                pTopString = pTopString.ToUpper();

            // Add in a space if the preceeding character wasn't a return key or space key and there isn't a text selection.
            DradeZa.Fonts.RichText.PDFRichText tempPDFRichText = richTextControl.RichText;
            int cursorPos = richTextControl.RichTextEditor.CursorPos;
            bool sFlagPreReturn = true;
            bool sFlagPreSpace = true;
            bool sFlagPostSpace = true;

            // The preceding-character flags become false only when there is a character before the
            // cursor, so at position 0 no space is ever added.
            if ( cursorPos > 0 && tempPDFRichText.Count > 0 )
            {
                if ( tempPDFRichText[ cursorPos - 1 ].Char != '\x000D' )
                    sFlagPreReturn = false;
                if ( tempPDFRichText[ cursorPos - 1 ].Char != ' ' )
                    sFlagPreSpace = false;
            }

            // sFlagPostSpace stays true only with the cursor between two characters, neither of
            // them a space; at the end of the text it is false.
            if ( cursorPos > 0 && cursorPos < tempPDFRichText.Count )
            {
                if ( tempPDFRichText[ cursorPos - 1 ].Char == ' ' || tempPDFRichText[ cursorPos ].Char == ' ' )
                    sFlagPostSpace = false;
            }
            else
                sFlagPostSpace = false;

            // Example: text "abc" with the cursor at 3 has 'c' before it and the cursor at the
            // end, so "word" becomes " word" and gives "abc word"; with the cursor at 1, between
            // 'a' and 'b', no space is added.
            if ( pAddSpaceIfNeeded && !richTextControl.RichTextEditor.HasSelection && !sFlagPreReturn && !sFlagPreSpace && !sFlagPostSpace )
                pTopString = " " + pTopString;

            //Append the string to the end
            richTextControl.InsertText( pTopString );
            richTextControl.ForceCursorVisible();
            richTextControl.Focus();
        }

        private void BackSpace()
        {
            KeyEventArgs e = new KeyEventArgs( Keys.Delete );
            richTextControl.RichTextEditor.KeyDown( e );
            richTextControl.ForceCursorVisible();
        }

        private void Delete()
        {
            KeyPressEventArgs e = new KeyPressEventArgs( '\b' );
            richTextControl.RichTextEditor.KeyPress( e );
            richTextControl.ForceCursorVisible();
        }

        /// <summary>
        /// Disabled first so it fires once per batch of strokes.
        /// </summary>
        private void _strokeTimer_Tick(object sender, EventArgs e)
        {
            _strokeTimer.Enabled = false;
            RecognitionTimer();
        }

        private void _inkCollector_Stroke(object sender, InkCollectorStrokeEventArgs e)
        {
            // Each completed stroke arms recognition; since pen-down disarms it, the one-second
            // wait counts from the last stroke.
            _strokeTimer.Enabled = true;
        }

        private void _inkCollector_CursorDown(object sender, InkCollectorCursorDownEventArgs e)
        {
            // Putting the pen down again holds off recognition so a word written in several
            // strokes is recognized together.
            _strokeTimer.Enabled = false;
        }

        #region Event Handlers
        private void panelPenInput_Paint(object sender, PaintEventArgs e)
        {
            // Shrunk by one pixel so the right and bottom edges of the border fall inside the
            // panel.
            Rectangle rect = new Rectangle( 0, 0, panelPenInput.Width - 1, panelPenInput.Height - 1 );
            using ( LinearGradientBrush branchBrush = new LinearGradientBrush( new Point( 0, 0 ), new Point( panelPenInput.Width, 0 ), SystemColors.Window, SystemColors.Highlight ) )
                e.Graphics.FillRectangle( branchBrush, rect );
            e.Graphics.DrawRectangle( SystemPens.ControlDark, rect );
        }

        private void panelPenInput_Resize(object sender, EventArgs e)
        {
            // The gradient spans the panel's full width, so a resize repaints the whole panel
            // rather than only the exposed part.
            panelPenInput.Invalidate();
        }

        /// <summary>
        /// Stops the stroke timer and disposes the ink collector here, so no recognition can run
        /// after closing starts.
        /// </summary>
        private void DialogPenInput_FormClosing(object sender, FormClosingEventArgs e)
        {
            APreferences.Keg.TabletPenInputCAPS = toolStripButtonCapsLock.Checked;

            _strokeTimer.Enabled = false;
            _inkCollector.Enabled = false;
            _inkCollector.Dispose();

            // 2015010014 This call needs to be done to avoid Core exceptions
            Redline.Core.EditTextManager.UnregisterEditor(this.richTextControl.RichTextEditor);
        }

        private void DialogPenInput_Load(object sender, EventArgs e)
        {
            // Focus is given from a 10 ms timer tick instead of directly in Load, after the form
            // has finished loading.
            _cursorTimer.Enabled = true;
        }

        private void _cursorTimer_Tick(object sender, EventArgs e)
        {
            _cursorTimer.Enabled = false;
            richTextControl.ForceCursorVisible();
            richTextControl.Focus();
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            BackSpace();
        }

        private void toolStripButtonBackspace_Click(object sender, EventArgs e)
        {
            Delete();
        }

        private void toolStripButtonEnter_Click(object sender, EventArgs e)
        {
            InputStringFromInk( "\r", false );
        }

        private void toolStripButtonSpace_Click(object sender, EventArgs e)
        {
            InputStringFromInk( " ", false );
        }

        private void toolStripButtonCapsLock_Click(object sender, EventArgs e)
        {
            toolStripButtonCapsLock.Checked = !toolStripButtonCapsLock.Checked;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Strokes still waiting on the timer are recognized now, so text written just before
            // OK is kept.
            if ( _strokeTimer.Enabled )
            {
                _strokeTimer.Enabled = false;
                RecognitionTimer();
            }
            // The working copy is copied into the caller's object by saving it to XML and loading
            // that XML, so the caller keeps its own instance.
            string tempAsXML = _decoratedRichText.SaveXML();
            _preEditRichText.LoadXML( tempAsXML );
        }
        #endregion
        #region Designer generated code
        /// <summary>
        /// Part of the Windows Forms Designer infrastructure
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The timers and recognizer context are released here; the ink collector is disposed
            // in DialogPenInput_FormClosing instead.
            if (disposing)
            {
                if (_strokeTimer != null) _strokeTimer.Dispose();
                if (_cursorTimer != null) _cursorTimer.Dispose();
                if (_recoContext != null) _recoContext.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPenInput));
            this.panelPenInput = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBackspace = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonEnter = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSpace = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCapsLock = new System.Windows.Forms.ToolStripButton();
            this.richTextControl = new Mirilix.Framework.Support.Annotations.RichText.RichTextControl();
            this.panelToolbarHolder = new System.Windows.Forms.Panel();
            this.toolStrip.SuspendLayout();
            this.panelToolbarHolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // panelPenInput
            // 
            resources.ApplyResources(this.panelPenInput, "panelPenInput");
            this.panelPenInput.Name = "panelPenInput";
            this.panelPenInput.Paint += new System.Windows.Forms.PaintEventHandler(this.panelPenInput_Paint);
            this.panelPenInput.Resize += new System.EventHandler(this.panelPenInput_Resize);
            // 
            // toolStrip
            // 
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonDelete,
            this.toolStripButtonBackspace,
            this.toolStripButtonEnter,
            this.toolStripButtonSpace,
            this.toolStripButtonCapsLock});
            this.toolStrip.Name = "toolStrip";
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDelete.Image = global::Mirilix.Properties.Resources.delete;
            resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
            // 
            // toolStripButtonBackspace
            // 
            this.toolStripButtonBackspace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBackspace.Image = global::Mirilix.Properties.Resources.tabletinput_backspace;
            resources.ApplyResources(this.toolStripButtonBackspace, "toolStripButtonBackspace");
            this.toolStripButtonBackspace.Name = "toolStripButtonBackspace";
            this.toolStripButtonBackspace.Click += new System.EventHandler(this.toolStripButtonBackspace_Click);
            // 
            // toolStripButtonEnter
            // 
            this.toolStripButtonEnter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonEnter.Image = global::Mirilix.Properties.Resources.tabletinput_return;
            resources.ApplyResources(this.toolStripButtonEnter, "toolStripButtonEnter");
            this.toolStripButtonEnter.Name = "toolStripButtonEnter";
            this.toolStripButtonEnter.Click += new System.EventHandler(this.toolStripButtonEnter_Click);
            // 
            // toolStripButtonSpace
            // 
            this.toolStripButtonSpace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSpace.Image = global::Mirilix.Properties.Resources.tabletinput_space;
            resources.ApplyResources(this.toolStripButtonSpace, "toolStripButtonSpace");
            this.toolStripButtonSpace.Name = "toolStripButtonSpace";
            this.toolStripButtonSpace.Click += new System.EventHandler(this.toolStripButtonSpace_Click);
            // 
            // toolStripButtonCapsLock
            // 
            this.toolStripButtonCapsLock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCapsLock.Image = global::Mirilix.Properties.Resources.tabletinput_caps;
            resources.ApplyResources(this.toolStripButtonCapsLock, "toolStripButtonCapsLock");
            this.toolStripButtonCapsLock.Name = "toolStripButtonCapsLock";
            this.toolStripButtonCapsLock.Click += new System.EventHandler(this.toolStripButtonCapsLock_Click);
            // 
            // richTextControl
            // 
            resources.ApplyResources(this.richTextControl, "richTextControl");
            this.richTextControl.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.richTextControl.ForceLeaveControl = null;
            this.richTextControl.Name = "richTextControl";
            this.richTextControl.RichText = null;
            this.richTextControl.SupporRichTextTransform = false;
            this.richTextControl.TransformTextHandler = null;
            // 
            // panelToolbarHolder
            // 
            resources.ApplyResources(this.panelToolbarHolder, "panelToolbarHolder");
            this.panelToolbarHolder.Controls.Add(this.toolStrip);
            this.panelToolbarHolder.Name = "panelToolbarHolder";
            // 
            // DialogPenInput
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.richTextControl);
            this.Controls.Add(this.panelPenInput);
            this.Controls.Add(this.panelToolbarHolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogPenInput";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.DialogPenInput_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogPenInput_FormClosing);
            this.Controls.SetChildIndex(this.panelToolbarHolder, 0);
            this.Controls.SetChildIndex(this.panelPenInput, 0);
            this.Controls.SetChildIndex(this.richTextControl, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panelToolbarHolder.ResumeLayout(false);
            this.panelToolbarHolder.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
