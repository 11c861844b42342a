/*
 * Dialog where handwriting on a panel is recognized and inserted into a rich text editor, with
 * toolbar buttons for delete, backspace, line break, space and caps lock. All edits go to a clone
 * of the supplied rich text, and only OK copies the clone back through XML, so any other close
 * leaves the original untouched. An ink collector on the panel drives a one-shot recognition
 * timer: each pen-down stops it, each finished stroke starts it, and its tick clears the panel and
 * inserts the top result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Ink;
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Annotations;
using Mirilix.Redline.Support.Annotations.RichText;
using Mirilix.Redline.Support.Annotations.RichText.RichTextEditor;
using Mirilix.Redline.Support.Annotations.RichText.RichTextEditor.Commands;

namespace Mirilix.Redline.Dialogs
{
	public class DialogPenInput : Dialog
	{
		
		#region Constructors, Destructors
		public DialogPenInput(Redline pRedline, PDFRichText pRichText, TransformTextHanlder pTransformTextHandler, bool pSupportRichTextTransform, int pCursorPos, int pSelectionPos)
		{
			m_oRedline = pRedline;
			m_oRealRichText = pRichText;
			m_oTempRichText = pRichText.Clone();
			m_oTransformTextHandler = pTransformTextHandler;
			m_oSupportRichTextTransform = pSupportRichTextTransform;
			
			InitializeComponent();
			
			toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
			toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			
			DisplayRichText(m_oTempRichText, pCursorPos, pSelectionPos);
			
			m_oRecognizerContext = new RecognizerContext();
			
			// Because pen-down disables this timer and the end of a stroke enables it again, it
			// restarts with every stroke. For example, strokes ending at 0.0 s and 0.6 s give one
			// recognition near 1.6 s, covering both strokes.
			m_oTryToRecognizeTimer = new Timer();
			m_oTryToRecognizeTimer.Interval = 1000;
			m_oTryToRecognizeTimer.Tick += OnTryToRecognize;
			m_oTryToRecognizeTimer.Enabled = false;
			
			// One-shot timer started in OnFormLoad, so focus moves to the text control only after
			// the Load handler has returned.
			m_oFocusRichTextTimer = new Timer();
			m_oFocusRichTextTimer.Interval = 10; //10ms
			m_oFocusRichTextTimer.Tick += OnFocusRichText;
			
			m_oInkCollector = new InkCollector(panelPenInput);
			m_oInkCollector.DefaultDrawingAttributes.AntiAliased = true;
			m_oInkCollector.DefaultDrawingAttributes.IgnorePressure = false;
			m_oInkCollector.DefaultDrawingAttributes.FitToCurve = true;
			// InkOnly collects strokes as ink without gesture recognition, so every stroke reaches
			// OnStroke.
			m_oInkCollector.CollectionMode = CollectionMode.InkOnly;
			m_oInkCollector.CursorDown += OnCursorDown;
			m_oInkCollector.Stroke += OnStroke;
			m_oInkCollector.Enabled = true;
			
			// The caps state is restored from the preference here and written back in
			// OnFormClosing.
			toolStripButtonCapsLock.Checked = PreferenceKeg.TabletPenInputCAPS;
		}
		#endregion
		
		#region Private Methods
		private void OnTryToRecognize()
		{
			// The strokes are cloned and then removed from the collector, so the panel is cleared
			// for new writing while recognition works on the copy. When the status is anything
			// other than NoError, the strokes are discarded and no text is inserted.
			Ink lClonedInk = m_oInkCollector.Ink.Clone();
			m_oInkCollector.Ink.DeleteStrokes();
			panelPenInput.Refresh();
			
			m_oRecognizerContext.Strokes = lClonedInk.Strokes;
			RecognitionStatus lStatus;
			
			RecognitionResult lRecognitionResult = m_oRecognizerContext.Recognize(out lStatus);
			if(lStatus == RecognitionStatus.NoError)
			{
				InsertText(lRecognitionResult.TopString, true);
			}
		}
		
		private void DisplayRichText(PDFRichText pRichText, int pCursorPos, int pSelectionPos)
		{
			richTextControl.SetRedline(m_oRedline);
			richTextControl.RichText = pRichText;
			richTextControl.TransformTextHandler = m_oTransformTextHandler;
			richTextControl.SupporRichTextTransform = m_oSupportRichTextTransform;
			richTextControl.RichTextEditor.SetCursorPos(pCursorPos, pSelectionPos, true);
		}
		
		/// <summary>
		/// A space is prepended only when smart spacing is requested, there is no selection, the
		/// character before the cursor is neither '\r' nor ' ', and the cursor is at the end of the
		/// text or before a space. For "ab" with the cursor at 2 the result is "ab hello". At
		/// position 0, in empty text, or between 'a' and 'b' in "ab", nothing is added.
		/// </summary>
		private void InsertText(string pText, bool pUseSmartSpaceInserting)
		{
			if(pText == null)
				return;
				
			// Caps lock also applies to the "\r" and " " passed by the Enter and Space buttons,
			// where upper-casing leaves them unchanged.
			if(toolStripButtonCapsLock.Checked)
			{
				pText = pText.ToUpper();
			}
			
			PDFRichText lRichText = richTextControl.RichText;
			int lCursorPos = richTextControl.RichTextEditor.CursorPos;
			
			bool lInsertEOLSmartSpacing = true;
			bool lInsertSpaceSmartSpacing = true;
			bool lInsertSpaceBetweenSmartSpacing = true;
			
			if(lCursorPos > 0 && lRichText.Count > 0)
			{
				if(lRichText[lCursorPos - 1].Char != '\r')
				{
					lInsertEOLSmartSpacing = false;
				}
				
				if(lRichText[lCursorPos - 1].Char != ' ')
				{
					lInsertSpaceSmartSpacing = false;
				}
			}
			
			if(lCursorPos > 0 && lCursorPos < lRichText.Count)
			{
				if(lRichText[lCursorPos - 1].Char == ' ' || lRichText[lCursorPos].Char == ' ')
				{
					lInsertSpaceBetweenSmartSpacing = false;
				}
			}
			else
			{
				lInsertSpaceBetweenSmartSpacing = false;
			}
			
			if(pUseSmartSpaceInserting && !richTextControl.RichTextEditor.HasSelection && !lInsertEOLSmartSpacing && !lInsertSpaceSmartSpacing && !lInsertSpaceBetweenSmartSpacing)
			{
				pText = " " + pText;
			}
			
			// After insertion the cursor is kept visible and focus is returned to the text
			// control.
			richTextControl.InsertText(pText);
			richTextControl.ForceCursorVisible();
			richTextControl.Focus();
		}
		
		private void DeleteCharacter()
		{
			// Delete is sent as a KeyDown, and backspace as a KeyPress of '\b', so both go through
			// the editor's own key handling at the current cursor.
			KeyEventArgs lKeyEvent = new KeyEventArgs(Keys.Delete);
			richTextControl.RichTextEditor.KeyDown(lKeyEvent);
			richTextControl.ForceCursorVisible();
		}
		
		private void BackSpaceCharacter()
		{
			KeyPressEventArgs lKeyEvent = new KeyPressEventArgs('\b');
			richTextControl.RichTextEditor.KeyPress(lKeyEvent);
			richTextControl.ForceCursorVisible();
		}
		#endregion
		
		#region Event Handlers
		private void OnTryToRecognize(object pSender, EventArgs pEventArgs)
		{
			m_oTryToRecognizeTimer.Enabled = false;
			OnTryToRecognize();
		}

		private void OnStroke(object pSender, InkCollectorStrokeEventArgs pArgs)
		{
			m_oTryToRecognizeTimer.Enabled = true;
		}
		
		private void OnCursorDown(object pSender, InkCollectorCursorDownEventArgs pArgs)
		{
			m_oTryToRecognizeTimer.Enabled = false;
		}
		
		private void OnPenPanelPaint(object pSender, PaintEventArgs pArgs)
		{
			// Width and height are reduced by one so the border is drawn inside the panel. The
			// gradient runs left to right across the full width, which is why OnPenPanelResize
			// invalidates the panel.
			Rectangle lOutterRect = new Rectangle(0, 0, panelPenInput.Width - 1, panelPenInput.Height - 1);
			using(LinearGradientBrush lBrush = new LinearGradientBrush(new Point(0, 0), new Point(panelPenInput.Width, 0), SystemColors.Window, SystemColors.Highlight))
				pArgs.Graphics.FillRectangle(lBrush, lOutterRect);
			pArgs.Graphics.DrawRectangle(SystemPens.ControlDark, lOutterRect);
		}
		
		private void OnPenPanelResize(object pSender, EventArgs pArgs)
		{
			panelPenInput.Invalidate();
		}
		
		/// <summary>
		/// Runs on every close. Strokes still waiting for the recognition timer are dropped here,
		/// and the ink collector is disposed here rather than in Dispose.
		/// </summary>
		private void OnFormClosing(object pSender, FormClosingEventArgs pArgs)
		{
			PreferenceKeg.TabletPenInputCAPS = toolStripButtonCapsLock.Checked;
			m_oTryToRecognizeTimer.Enabled = false;
			m_oInkCollector.Enabled = false;
			m_oInkCollector.Dispose();
			
			m_oRedline.DocumentController.RichTextManager.UnregisterEditor(richTextControl.RichTextEditor);
		}
		
		private void OnFormLoad(object pSender, EventArgs pArgs)
		{
			m_oFocusRichTextTimer.Enabled = true;
		}
		
		private void OnFocusRichText(object pSender, EventArgs pArgs)
		{
			m_oFocusRichTextTimer.Enabled = false;
			richTextControl.ForceCursorVisible();
			richTextControl.Focus();
		}
		
		private void OnDeleteButtonClick(object pSender, EventArgs pArgs)
		{
			DeleteCharacter();
		}
		
		private void OnBackSpaceButtonClick(object pSender, EventArgs pArgs)
		{
			BackSpaceCharacter();
		}
		
		private void OnEnterButtonClick(object pSender, EventArgs pArgs)
		{
			InsertText("\r", false);
		}

		private void OnSpaceButtonClick(object pSender, EventArgs pArgs)
		{
			InsertText(" ", false);
		}

		private void OnCapsLockButtonClick(object pSender, EventArgs pArgs)
		{
			toolStripButtonCapsLock.Checked = !toolStripButtonCapsLock.Checked;
		}
		
		/// <summary>
		/// Recognition still pending is run immediately, so ink drawn less than a second before OK
		/// still reaches the text. Only then is the clone serialized and loaded into the original.
		/// </summary>
		private void OnOKButtonClick(object pSender, EventArgs pArgs)
		{
			if(m_oTryToRecognizeTimer.Enabled)
			{
				m_oTryToRecognizeTimer.Enabled = false;
				OnTryToRecognize();
			}
			
			string lXML = m_oTempRichText.SaveXML();
			m_oRealRichText.LoadXML(lXML);
		}
		#endregion
		
		#region Windows Form Designer generated code
		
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
			
			this.richTextControl = new Mirilix.Redline.Support.Annotations.RichText.RichTextControl();
			this.panelToolbarHolder = new System.Windows.Forms.Panel();
			this.toolStrip.SuspendLayout();
			this.panelToolbarHolder.SuspendLayout();
			this.SuspendLayout();
			
			// 
			// buttonOK
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.OnOKButtonClick);
			// 
			// buttonCancel
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// panelPenInput
			resources.ApplyResources(this.panelPenInput, "panelPenInput");
			this.panelPenInput.Name = "panelPenInput";
			this.panelPenInput.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPenPanelPaint);
			this.panelPenInput.Resize += new System.EventHandler(this.OnPenPanelResize);
			// 
			// toolStrip
			resources.ApplyResources(this.toolStrip, "toolStrip");

			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripButtonDelete,
				this.toolStripButtonBackspace,
				this.toolStripButtonEnter,
				this.toolStripButtonSpace,
				this.toolStripButtonCapsLock});
			this.toolStrip.Name = "toolStrip";
			// 
			// toolStripButtonDelete
			this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonDelete.Image = (System.Drawing.Image)Mirilix.Redline.Properties.Resources.gsi_button_delete;
			resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Click += new System.EventHandler(this.OnDeleteButtonClick);
			// 
			// toolStripButtonBackspace
			this.toolStripButtonBackspace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonBackspace.Image = (System.Drawing.Image)Mirilix.Redline.Properties.Resources.gsi_button_backspace;
			resources.ApplyResources(this.toolStripButtonBackspace, "toolStripButtonBackspace");
			this.toolStripButtonBackspace.Name = "toolStripButtonBackspace";
			this.toolStripButtonBackspace.Click += new System.EventHandler(this.OnBackSpaceButtonClick);
			// 
			// toolStripButtonEnter
			this.toolStripButtonEnter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonEnter.Image = (System.Drawing.Image)Mirilix.Redline.Properties.Resources.gsi_button_enter;
			resources.ApplyResources(this.toolStripButtonEnter, "toolStripButtonEnter");
			this.toolStripButtonEnter.Name = "toolStripButtonEnter";
			this.toolStripButtonEnter.Click += new System.EventHandler(this.OnEnterButtonClick);
			// 
			// toolStripButtonSpace
			this.toolStripButtonSpace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSpace.Image = (System.Drawing.Image)Mirilix.Redline.Properties.Resources.gsi_button_space;
			resources.ApplyResources(this.toolStripButtonSpace, "toolStripButtonSpace");
			this.toolStripButtonSpace.Name = "toolStripButtonSpace";
			this.toolStripButtonSpace.Click += new System.EventHandler(this.OnSpaceButtonClick);
			// 
			// toolStripButtonCapsLock
			this.toolStripButtonCapsLock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCapsLock.Image = (System.Drawing.Image)Mirilix.Redline.Properties.Resources.gsi_button_caps;
			resources.ApplyResources(this.toolStripButtonCapsLock, "toolStripButtonCapsLock");
			this.toolStripButtonCapsLock.Name = "toolStripButtonCapsLock";
			this.toolStripButtonCapsLock.Click += new System.EventHandler(this.OnCapsLockButtonClick);
			// 
			// richTextControl
			resources.ApplyResources(this.richTextControl, "richTextControl");
			this.richTextControl.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.richTextControl.ForceLeaveControl = null;
			this.richTextControl.Name = "richTextControl";
			this.richTextControl.RichText = null;
			this.richTextControl.SupporRichTextTransform = false;
			this.richTextControl.TransformTextHandler = null;
			// 
			// panelToolbarHolder
			resources.ApplyResources(this.panelToolbarHolder, "panelToolbarHolder");
			this.panelToolbarHolder.Controls.Add(this.toolStrip);
			this.panelToolbarHolder.Name = "panelToolbarHolder";

			// 
			// $this
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.richTextControl);
			this.Controls.Add(this.panelPenInput);
			this.Controls.Add(this.panelToolbarHolder);
			
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Name = "DialogPenInput";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnFormLoad);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			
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
		
		/// <summary>
		/// Disposes the two timers and the recognizer context created in the constructor; the ink
		/// collector was already disposed in OnFormClosing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(m_oTryToRecognizeTimer != null) m_oTryToRecognizeTimer.Dispose();
				if(m_oFocusRichTextTimer != null) m_oFocusRichTextTimer.Dispose();
				if(m_oRecognizerContext != null) m_oRecognizerContext.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region Members
		
		private IContainer components;
		private System.Windows.Forms.Panel panelPenInput;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
		private System.Windows.Forms.ToolStripButton toolStripButtonBackspace;
		private System.Windows.Forms.ToolStripButton toolStripButtonEnter;
		private System.Windows.Forms.ToolStripButton toolStripButtonSpace;
		private System.Windows.Forms.ToolStripButton toolStripButtonCapsLock;
		private Mirilix.Redline.Support.Annotations.RichText.RichTextControl richTextControl;
		private System.Windows.Forms.Panel panelToolbarHolder;
		private DradeZa.Fonts.RichText.PDFRichText m_oRealRichText;
		private DradeZa.Fonts.RichText.PDFRichText m_oTempRichText;
		private Mirilix.Redline.Support.Annotations.RichText.RichTextEditor.TransformTextHanlder m_oTransformTextHandler;
		private bool m_oSupportRichTextTransform;
		
		private InkCollector m_oInkCollector;
		private Timer m_oTryToRecognizeTimer;
		private Timer m_oFocusRichTextTimer;
		
		private RecognizerContext m_oRecognizerContext;
		
		#endregion
	}
}
