/*
 * Dock tab, docked at the bottom by default, where JavaScript typed into a rich text box runs
 * against the active document's script context on Ctrl+Enter. The selection is run, or the caret's
 * line when nothing is selected. The result, or "undefined" for null, is printed back into the
 * same box, and flags on the event decide whether the document and display are refreshed. Errors
 * from the static JavaScriptContext.OnError event are queued into the box and reported. The
 * constructor subscribes to that event and to the core's color update, and Dispose unsubscribes
 * both.
 */
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using DradeZa.JavaScript;
using System;
using System.Windows.Forms;
using Mirilix.Framework.View.Input.Edit;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// A dock tab for running javascript on the current page in redline.
    /// </summary>
    public class DockTabJavaScriptConsole : DockTab
    {
        #region[Constructor]
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DockTabJavaScriptConsole()
        {
            InitializeComponent();

            // Toolbar styling comes from the shared color utility; Core_OnColorUpdate reapplies
            // the background when the colors change.
            toolStrip.ImageScalingSize = Mirilix.Utilities.GUI.Support.FormsUtil.ImageScalingSize;
            toolStrip.Renderer = Mirilix.Utilities.GUI.Support.ColorUtil.BB_RENDERER_TOOLBAR;
            toolStrip.BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.PanelBackground;

            // The event is static, so this subscription keeps the tab reachable until Dispose
            // removes it.
            JavaScriptContext.OnError += JavaScriptContext_OnError;
            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate += Core_OnColorUpdate;
            }
        }
        #endregion[Constructor]
        #region Public methods
        void Core_OnColorUpdate()
        {
            toolStrip.BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.PanelBackground;
        }

        void JavaScriptContext_OnError(string pMessage)
        {
            // Without a handle the message is neither shown nor reported.
            if (IsHandleCreated)
            {
                // Two separate BeginInvoke calls queue a blank separator and then the message, and
                // they run in that order.
                this.BeginInvoke(new DradeZa.HandlerString(richTextBox.AppendText), new object[] { "\r\r" });
                this.BeginInvoke(new DradeZa.HandlerString(richTextBox.AppendText), new object[] { pMessage });
                PDFUtil.Report.Err(pMessage);
            }
        }

        /// <summary>
        /// Gets the default dock side for the tab.
        /// </summary>
        /// <value>Returns the default dock side for the tab.</value>
        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Bottom; }
        }

        /// <summary>
        /// Clear the entire textbox.
        /// </summary>
        public void Clear()
        {
            richTextBox.Clear();
        }

        /// <summary>
        /// Hides the console.
        /// </summary>
        public void HideConsole()
        {
            this.HideTab();
        }

        /// <summary>
        /// Shows the console.
        /// </summary>
        public void ShowConsole()
        {
            this.ShowTab();
        }

        /// <summary>
        /// Prints a new line to the console.
        /// No line is added if the string is empty
        /// </summary>
        /// <param name="pText">Text to be appended to the end of the current text.</param>
        public void PrintLine(string pText)
        {
            // Writes only when called on the UI thread; from any other thread the text is dropped,
            // not marshalled. Each line ends with "\r".
            if (!richTextBox.InvokeRequired)
            {
                if (string.IsNullOrEmpty(pText))
                {
                    return;
                }
                richTextBox.AppendText(pText);
                richTextBox.AppendText("\r");
            }
        }
        #endregion

        #region Private Methods
        private void toolStripButtonClear_Click(object sender, EventArgs e)
        {
            Clear();
        }

        private void richTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                // Requires Control alone, so Ctrl+Shift+Enter does not qualify.
                if ((e.Modifiers == Keys.Control) && (e.KeyCode == Keys.Return)) // evaluate code on ctrl+enter
                {
                    // Returning here leaves the key unhandled, so the box processes it normally.
                    if (Redline.Core == null || Redline.Core.ActiveDocument == null)
                        return;

                    // Marks the key as handled so the box does not process it further.
                    e.Handled = true;

                    string lText = richTextBox.SelectedText;
                    string lCode = null;
                    if (string.IsNullOrEmpty(lText)) //if nothing selected evaluate the current line
                    {
                        int lChar = richTextBox.GetFirstCharIndexOfCurrentLine();
                        int lCurrentLine = richTextBox.GetLineFromCharIndex(richTextBox.SelectionStart);
                        // Guards against a line index past the end of Lines, leaving lCode null so
                        // nothing runs.
                        if (lCurrentLine < richTextBox.Lines.Length)
                        {
                            lCode = richTextBox.Lines[lCurrentLine];
                        }
                    }
                    else // else evaluate the selected lines
                    {
                        lCode = lText;
                    }

                    // An empty line or selection runs nothing.
                    if (string.IsNullOrEmpty(lCode))
                        return;

                    AJavaScriptContext lContext = Redline.Core.ActiveDocument.JavaScriptContext;
                    if (lContext == null)
                        return;

                    string lReturnValue;
                    JavaScriptEvent lEvent = new JavaScriptEvent(lContext, EventTypeEnu.Console_Exec);
                    lContext.Run(lEvent, lCode, out lReturnValue);

                    // Null becomes "undefined" so PrintLine, which skips empty text, still prints
                    // a result.
                    if (lReturnValue == null)
                        lReturnValue = "undefined";

                    // The document refresh comes before the display refresh when the script asks
                    // for both.
                    if (lEvent.RefreshDocument)
                    {
                        Redline.Core.RefreshDocument();
                    }
                    if (lEvent.RefreshDisplay)
                    {
                        Redline.Core.RefreshDisplay();
                    }
                    PrintLine(lReturnValue);
                }
                else
                {
                    e.Handled = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported instead of escaping the key handler.
                PDFUtil.Report.Err(ex);
            }
        }

        private void richTextBox_Enter(object sender, EventArgs e)
        {
            if (Redline.Core == null)
                return;
            // When the box gains focus while a rich-text edit interaction is current, the input
            // manager goes back to its default interaction.
            AEditRichText lEdit = Redline.Core.InputManager.CurrentInteraction as AEditRichText;
            if (lEdit != null)
            {
                Redline.Core.InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Clean up the form.
        /// </summary>
        /// <param name="disposing">Flag to indicate whether this was called from user code.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing both handlers here ends the references that the static event and the
                // core hold to this tab.
                JavaScriptContext.OnError -= JavaScriptContext_OnError;
                if (Redline.Core != null)
                {
                    Redline.Core.OnColorUpdate -= Core_OnColorUpdate;
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabJavaScriptConsole));
            this.toolStrip = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripButtonClear = new System.Windows.Forms.ToolStripButton();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonClear});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            // 
            // toolStripButtonClear
            // 
            this.toolStripButtonClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClear.Image = global::Mirilix.Properties.Resources.trashcan;
            resources.ApplyResources(this.toolStripButtonClear, "toolStripButtonClear");
            this.toolStripButtonClear.Name = "toolStripButtonClear";
            this.toolStripButtonClear.Click += new System.EventHandler(this.toolStripButtonClear_Click);
            // 
            // richTextBox
            // 
            this.richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.richTextBox, "richTextBox");
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextBox_KeyDown);
            this.richTextBox.Enter += new System.EventHandler(this.richTextBox_Enter);
            // 
            // DockTabJavaScriptConsole
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.toolStrip);
            this.Name = "DockTabJavaScriptConsole";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButtonClear;
        private System.Windows.Forms.RichTextBox richTextBox;
        private System.ComponentModel.IContainer components;
    }
}
