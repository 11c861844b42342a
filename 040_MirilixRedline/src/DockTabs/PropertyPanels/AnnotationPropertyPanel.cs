using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Shared panel of the markup properties: the subject, author and comments of the selected
    /// markups, their colour, line width and opacity, their rotation and size. Subclasses add the
    /// properties of their own markup type and write them in UpdateAnnotationData.
    /// </summary>
    public class AnnotationPropertyPanel : PropertyPanel
    {
        /// <summary>
        /// Set while the controls are filled from the markup, so their change events write nothing
        /// back.
        /// </summary>
        protected bool m_bLoading;

        /// <summary>
        /// Set while a control writes the markup without giving the focus back to the canvas.
        /// </summary>
        protected bool m_bPreventFocusStealing;

        private string m_sPanelCaption = string.Empty;

        private string m_sTextBoxCache;

        public AnnotationPropertyPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caption shown above the panel.
        /// </summary>
        public string PanelCaption
        {
            get { return m_sPanelCaption; }
            set
            {
                m_sPanelCaption = value ?? string.Empty;
                collapsePanelGeneral.Text = m_sPanelCaption;
            }
        }

        /// <summary>
        /// The first selected markup of the active document, or null when none is selected.
        /// </summary>
        public Annotation ActiveAnnotation
        {
            get
            {
                var context = Redline.Core.ActiveDocumentContext;
                return context == null ? null : context.ActiveAnnotation;
            }
        }

        /// <summary>
        /// All selected markups of the active document; a change in the panel is written to each.
        /// </summary>
        protected List<Annotation> ActiveAnnotations
        {
            get
            {
                var context = Redline.Core.ActiveDocumentContext;
                return context == null ? new List<Annotation>() : context.ActiveAnnotations;
            }
        }

        /// <summary>
        /// Enables the controls only while a markup is selected, and tells why the selected
        /// markups may not be edited (None when they may).
        /// </summary>
        protected RefreshEnabledStatusEnu RefreshEnabled()
        {
            bool bEnabled = ActiveAnnotation != null;
            collapsePanelGeneral.Enabled = bEnabled;
            collapsePanelAppearance.Enabled = bEnabled;
            collapsePanelOptions.Enabled = bEnabled;
            collapsePanelLayout.Enabled = bEnabled;

            RefreshEnabledStatusEnu eStatus = RefreshEnabledStatusEnu.None;
            foreach (Annotation oAnnot in ActiveAnnotations)
            {
                if (oAnnot.Locked)
                    eStatus |= RefreshEnabledStatusEnu.Locked;
                if (oAnnot.ReadOnly)
                    eStatus |= RefreshEnabledStatusEnu.Readonly;
            }
            return eStatus;
        }

        /// <summary>
        /// RefreshEnabled for a panel whose markups may lack the layout or the options section
        /// (a count has no layout): each of those two is enabled only where the panel says so.
        /// </summary>
        protected RefreshEnabledStatusEnu RefreshEnabled(bool pLayoutEnabled, bool pOptionsEnabled)
        {
            RefreshEnabledStatusEnu eStatus = RefreshEnabled();
            collapsePanelLayout.Enabled &= pLayoutEnabled;
            collapsePanelOptions.Enabled &= pOptionsEnabled;
            return eStatus;
        }

        /// <summary>
        /// Fills the shared controls from the active markup.
        /// </summary>
        public override void RefreshDisplay()
        {
            bool bWasLoading = m_bLoading;
            m_bLoading = true;
            try
            {
                RefreshEnabled();
                if (!SupportOptions)
                    collapsePanelOptions.Visible = false;
                // The shared style box shows once the panel has filled it with line styles, unless
                // the panel sets the style with a box of its own.
                labelStyle.Visible = comboBoxStyle.Visible = !StyleHandled && comboBoxStyle.Items.Count > 0;
                Annotation oAnnot = ActiveAnnotation;
                if (oAnnot == null)
                    return;

                AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
                textBoxSubject.Text = oMarkup != null ? oMarkup.Subject : string.Empty;
                textBoxAuthor.Text = oMarkup != null ? oMarkup.Title : string.Empty;
                textBoxComments.Text = oAnnot.Contents ?? string.Empty;
                checkBoxLock.Checked = oAnnot.Locked;
                labelDate.Text = oAnnot.ModDate.ToShortDateString() + " " + oAnnot.ModDate.ToLongTimeString();
                buttonColor.BackColor = Color.FromArgb(oAnnot.Color.ToArgb());
                numericUpDownThickness.Value = Clamp(numericUpDownThickness, (decimal)oAnnot.BorderWidth);
                textBoxWidth.Text = oAnnot.Rect.Width.ToString("0.##");
                textBoxHeight.Text = oAnnot.Rect.Height.ToString("0.##");
                textBoxX.Text = oAnnot.Rect.X.ToString("0.##");
                textBoxY.Text = oAnnot.Rect.Y.ToString("0.##");
                labelLabel.Visible = textBoxLabel.Visible = LabelAllowed;
                textBoxLabel.Text = oMarkup != null ? oMarkup.Label ?? string.Empty : string.Empty;
                if (oMarkup != null)
                    numericUpDownRotation.Value = Clamp(numericUpDownRotation, (decimal)oMarkup.Rotation);
            }
            finally
            {
                m_bLoading = bWasLoading;
            }
        }

        /// <summary>
        /// Writes the panel to every selected markup in one undoable step of its document, then
        /// gives the focus back to the document canvas.
        /// </summary>
        public virtual void UpdateAnnotation()
        {
            UpdateAnnotation(true);
        }

        /// <summary>
        /// Writes the panel like UpdateAnnotation but leaves the focus where it is.
        /// </summary>
        public void UpdateAnnotationNoFocus()
        {
            UpdateAnnotation(false);
        }

        /// <summary>
        /// Writes the panel to every selected markup in one undoable step of its document; with
        /// pFocusCanvas the focus then goes back to the document canvas, unless focus stealing is
        /// prevented. Nothing is written before the panel is created, so the control values that its
        /// constructors set do not reach the markup selected when it is made.
        /// </summary>
        protected void UpdateAnnotation(bool pFocusCanvas)
        {
            if (m_bLoading || !Created)
                return;

            foreach (Annotation oAnnot in ActiveAnnotations)
            {
                Document oDoc = oAnnot.Page.Document;
                try
                {
                    Redline.Core.BatchAnnotationManager.Begin(oDoc, PanelCaption, null);
                    UpdateAnnotationData(oAnnot);
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(oDoc);
                }
                Redline.Core.DoViewRefresh(oDoc);
            }

            if (pFocusCanvas && !m_bPreventFocusStealing)
                FocusDocumentCanvas();
        }

        /// <summary>
        /// Gives the keyboard focus to the canvas of the active document view.
        /// </summary>
        public void FocusDocumentCanvas()
        {
            var canvas = Redline.Core.ActiveDocumentCanvas;
            if (canvas != null)
                canvas.Focus();
        }

        /// <summary>
        /// Writes the shared controls to one markup.
        /// </summary>
        protected virtual void UpdateAnnotationData(Annotation pAnn)
        {
            AnnotationMarkup oMarkup = pAnn as AnnotationMarkup;
            if (oMarkup != null)
            {
                oMarkup.Subject = textBoxSubject.Text;
                oMarkup.Title = textBoxAuthor.Text;
                oMarkup.Rotation = (float)numericUpDownRotation.Value;
                if (LabelAllowed && (pAnn.SupportedProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label)
                    oMarkup.Label = textBoxLabel.Text;
            }
            pAnn.Contents = textBoxComments.Text;
            pAnn.Locked = checkBoxLock.Checked;
            pAnn.Color = new BBColor(buttonColor.BackColor);
            pAnn.BorderWidth = (float)numericUpDownThickness.Value;
        }

        protected virtual void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        private void Property_Changed(object sender, EventArgs e)
        {
            UpdateAnnotation(false);
        }

        protected virtual void checkBoxLock_CheckedChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        protected virtual void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        /// <summary>
        /// Keeps the text a text box holds when it gets the focus, so that leaving it writes the
        /// markup only when the text changed, and Escape can put the text back.
        /// </summary>
        protected void textBoxCache_Enter(object sender, EventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            if (oTextBox != null)
                m_sTextBoxCache = oTextBox.Text;
        }

        protected void textBoxCache_Leave(object sender, EventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            if (oTextBox == null || oTextBox.Text == m_sTextBoxCache)
                return;
            m_sTextBoxCache = oTextBox.Text;
            OnBeforeTextBoxCommit(oTextBox);
            UpdateAnnotation(false);
        }

        /// <summary>
        /// Enter writes the text of a single-line text box at once; Escape puts back the text it
        /// held when it got the focus.
        /// </summary>
        protected void textBoxCache_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            if (oTextBox == null)
                return;
            if (e.KeyCode == Keys.Enter && !oTextBox.Multiline)
            {
                e.SuppressKeyPress = true;
                if (oTextBox.Text != m_sTextBoxCache)
                {
                    m_sTextBoxCache = oTextBox.Text;
                    OnBeforeTextBoxCommit(oTextBox);
                    UpdateAnnotation();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                oTextBox.Text = m_sTextBoxCache ?? string.Empty;
            }
        }

        private void buttonColor_Click(object sender, EventArgs e)
        {
            using (ColorDialog oDialog = new ColorDialog())
            {
                oDialog.Color = buttonColor.BackColor;
                if (oDialog.ShowDialog(this) != DialogResult.OK)
                    return;
                buttonColor.BackColor = oDialog.Color;
            }
            OnColorSelection(buttonColor.BackColor);
        }

        /// <summary>
        /// Called with the colour picked for the markups' colour: writes the panel to them.
        /// </summary>
        protected virtual void OnColorSelection(Color pColor)
        {
            UpdateAnnotation();
        }

        /// <summary>
        /// Called when another line style is chosen in the shared style box: writes the panel to the
        /// markups.
        /// </summary>
        protected virtual void comboBoxStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateAnnotation();
        }

        protected static decimal Clamp(NumericUpDown pControl, decimal pValue)
        {
            return Math.Max(pControl.Minimum, Math.Min(pControl.Maximum, pValue));
        }

        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            base.BuildLeftControls(pLeftControls);
            pLeftControls.Add(labelSubject);
            pLeftControls.Add(labelAuthor);
            pLeftControls.Add(labelComments);
            pLeftControls.Add(labelColor);
            pLeftControls.Add(labelFillColor);
            pLeftControls.Add(labelThickness);
            pLeftControls.Add(labelOpacity);
            pLeftControls.Add(labelStyle);
            pLeftControls.Add(labelRotation);
            pLeftControls.Add(labelWidth);
            pLeftControls.Add(labelHeight);
        }

        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);
            pRightControls.Add(textBoxSubject);
            pRightControls.Add(textBoxAuthor);
            pRightControls.Add(textBoxComments);
            pRightControls.Add(buttonColor);
            pRightControls.Add(buttonFillColor);
            pRightControls.Add(numericUpDownThickness);
            pRightControls.Add(numericUpDownOpacity);
            pRightControls.Add(comboBoxStyle);
            pRightControls.Add(numericUpDownRotation);
            pRightControls.Add(textBoxWidth);
            pRightControls.Add(textBoxHeight);
        }

        /// <summary>
        /// The collapsed state of the four sections, read by the properties tab so the next panel
        /// opens with the same sections collapsed.
        /// </summary>
        public void GetCollapse(out bool pGeneral, out bool pAppearance, out bool pLayout, out bool pOptions)
        {
            pGeneral = collapsePanelGeneral.Collapsed;
            pAppearance = collapsePanelAppearance.Collapsed;
            pLayout = collapsePanelLayout.Collapsed;
            pOptions = collapsePanelOptions.Collapsed;
        }

        public void SetCollapse(bool pGeneral, bool pAppearance, bool pLayout, bool pOptions)
        {
            collapsePanelGeneral.Collapsed = pGeneral;
            collapsePanelAppearance.Collapsed = pAppearance;
            collapsePanelLayout.Collapsed = pLayout;
            collapsePanelOptions.Collapsed = pOptions;
        }

        #region Windows Designer Code

        private void InitializeComponent()
        {
            this.panelMain = new System.Windows.Forms.Panel();
            this.collapsePanelGeneral = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.labelSubject = new System.Windows.Forms.Label();
            this.textBoxSubject = new System.Windows.Forms.TextBox();
            this.labelAuthor = new System.Windows.Forms.Label();
            this.textBoxAuthor = new System.Windows.Forms.TextBox();
            this.labelComments = new System.Windows.Forms.Label();
            this.textBoxComments = new System.Windows.Forms.TextBox();
            this.bbTableLayout_General = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxLock = new System.Windows.Forms.CheckBox();
            this.labelLabel = new System.Windows.Forms.Label();
            this.textBoxLabel = new System.Windows.Forms.TextBox();
            this.richTextControlContents = new Mirilix.Framework.Support.Annotations.RichText.RichTextControl();
            this.linkLabelReplies = new System.Windows.Forms.LinkLabel();
            this.labelX = new System.Windows.Forms.Label();
            this.textBoxX = new System.Windows.Forms.TextBox();
            this.labelY = new System.Windows.Forms.Label();
            this.textBoxY = new System.Windows.Forms.TextBox();
            this.labelLayoutXUnits = new System.Windows.Forms.Label();
            this.labelLayoutYUnits = new System.Windows.Forms.Label();
            this.labelLayoutWidthUnits = new System.Windows.Forms.Label();
            this.labelLayoutHeightUnits = new System.Windows.Forms.Label();
            this.labelModified = new System.Windows.Forms.Label();
            this.labelDate = new System.Windows.Forms.Label();
            this.panelGeneralLower = new System.Windows.Forms.Panel();
            this.buttonAddToMyTools = new System.Windows.Forms.Button();
            this.buttonSetAsDefault = new System.Windows.Forms.Button();
            this.collapsePanelAppearance = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.labelColor = new System.Windows.Forms.Label();
            this.buttonColor = new System.Windows.Forms.Button();
            this.labelFillColor = new System.Windows.Forms.Label();
            this.buttonFillColor = new System.Windows.Forms.Button();
            this.labelThickness = new System.Windows.Forms.Label();
            this.numericUpDownThickness = new System.Windows.Forms.NumericUpDown();
            this.labelOpacity = new System.Windows.Forms.Label();
            this.numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
            this.labelStyle = new System.Windows.Forms.Label();
            this.comboBoxStyle = new System.Windows.Forms.ComboBox();
            this.collapsePanelOptions = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.collapsePanelLayout = new Mirilix.Redline.DockTabs.PropertyPanels.CollapsePanel();
            this.labelRotation = new System.Windows.Forms.Label();
            this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
            this.labelDegrees = new System.Windows.Forms.Label();
            this.labelWidth = new System.Windows.Forms.Label();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.labelHeight = new System.Windows.Forms.Label();
            this.textBoxHeight = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.bbTableLayout_General.SuspendLayout();
            this.panelGeneralLower.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSubject
            // 
            this.labelSubject.Location = new System.Drawing.Point(6, 26);
            this.labelSubject.Size = new System.Drawing.Size(70, 20);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Text = "Subject:";
            // 
            // textBoxSubject
            // 
            this.textBoxSubject.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxSubject.Location = new System.Drawing.Point(80, 24);
            this.textBoxSubject.Size = new System.Drawing.Size(150, 20);
            this.textBoxSubject.Name = "textBoxSubject";
            this.textBoxSubject.Leave += new System.EventHandler(this.Property_Changed);
            // 
            // labelAuthor
            // 
            this.labelAuthor.Location = new System.Drawing.Point(6, 52);
            this.labelAuthor.Size = new System.Drawing.Size(70, 20);
            this.labelAuthor.Name = "labelAuthor";
            this.labelAuthor.Text = "Author:";
            // 
            // textBoxAuthor
            // 
            this.textBoxAuthor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxAuthor.Location = new System.Drawing.Point(80, 50);
            this.textBoxAuthor.Size = new System.Drawing.Size(150, 20);
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.Leave += new System.EventHandler(this.Property_Changed);
            // 
            // labelComments
            // 
            this.labelComments.Location = new System.Drawing.Point(6, 78);
            this.labelComments.Size = new System.Drawing.Size(70, 20);
            this.labelComments.Name = "labelComments";
            this.labelComments.Text = "Comments:";
            // 
            // textBoxComments
            // 
            this.textBoxComments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxComments.Location = new System.Drawing.Point(80, 76);
            this.textBoxComments.Size = new System.Drawing.Size(150, 20);
            this.textBoxComments.Name = "textBoxComments";
            this.textBoxComments.Leave += new System.EventHandler(this.Property_Changed);
            // 
            // checkBoxLock
            // 
            this.checkBoxLock.AutoSize = true;
            this.checkBoxLock.Name = "checkBoxLock";
            this.checkBoxLock.Text = "Lock";
            this.checkBoxLock.CheckedChanged += new System.EventHandler(this.checkBoxLock_CheckedChanged);
            // 
            // labelModified
            // 
            this.labelModified.Size = new System.Drawing.Size(70, 20);
            this.labelModified.Name = "labelModified";
            this.labelModified.Text = "Modified:";
            // 
            // labelDate
            // 
            this.labelDate.AutoSize = true;
            this.labelDate.Name = "labelDate";
            // 
            // labelLabel
            // 
            this.labelLabel.AutoSize = true;
            this.labelLabel.Name = "labelLabel";
            this.labelLabel.Text = "Label:";
            // 
            // textBoxLabel
            // 
            this.textBoxLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxLabel.Name = "textBoxLabel";
            this.textBoxLabel.Leave += new System.EventHandler(this.Property_Changed);
            // 
            // richTextControlContents
            // 
            this.richTextControlContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextControlContents.Size = new System.Drawing.Size(150, 60);
            this.richTextControlContents.Name = "richTextControlContents";
            this.richTextControlContents.Visible = false;
            this.richTextControlContents.OnCommitRichText += new Mirilix.Framework.Support.Annotations.RichText.RichTextControl.RichTextControlHandler(this.richTextControlContents_OnCommitRichText);
            // 
            // linkLabelReplies
            // 
            this.linkLabelReplies.AutoSize = true;
            this.linkLabelReplies.Name = "linkLabelReplies";
            this.linkLabelReplies.Visible = false;
            // 
            // bbTableLayout_General
            // 
            this.bbTableLayout_General.AutoSize = true;
            this.bbTableLayout_General.ColumnCount = 2;
            this.bbTableLayout_General.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 74F));
            this.bbTableLayout_General.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.bbTableLayout_General.Controls.Add(this.labelSubject, 0, 0);
            this.bbTableLayout_General.Controls.Add(this.textBoxSubject, 1, 0);
            this.bbTableLayout_General.Controls.Add(this.labelAuthor, 0, 1);
            this.bbTableLayout_General.Controls.Add(this.textBoxAuthor, 1, 1);
            this.bbTableLayout_General.Controls.Add(this.labelComments, 0, 2);
            this.bbTableLayout_General.Controls.Add(this.textBoxComments, 1, 2);
            this.bbTableLayout_General.Controls.Add(this.checkBoxLock, 1, 3);
            this.bbTableLayout_General.Controls.Add(this.labelModified, 0, 4);
            this.bbTableLayout_General.Controls.Add(this.labelDate, 1, 4);
            this.bbTableLayout_General.Controls.Add(this.labelLabel, 0, 5);
            this.bbTableLayout_General.Controls.Add(this.textBoxLabel, 1, 5);
            this.bbTableLayout_General.Controls.Add(this.richTextControlContents, 1, 6);
            this.bbTableLayout_General.Controls.Add(this.linkLabelReplies, 1, 7);
            this.bbTableLayout_General.Dock = System.Windows.Forms.DockStyle.Top;
            this.bbTableLayout_General.RowCount = 8;
            this.bbTableLayout_General.Name = "bbTableLayout_General";
            // 
            // buttonAddToMyTools
            // 
            this.buttonAddToMyTools.Location = new System.Drawing.Point(6, 3);
            this.buttonAddToMyTools.Size = new System.Drawing.Size(110, 23);
            this.buttonAddToMyTools.Name = "buttonAddToMyTools";
            this.buttonAddToMyTools.Text = "Add to My Tools";
            // 
            // buttonSetAsDefault
            // 
            this.buttonSetAsDefault.Location = new System.Drawing.Point(120, 3);
            this.buttonSetAsDefault.Size = new System.Drawing.Size(110, 23);
            this.buttonSetAsDefault.Name = "buttonSetAsDefault";
            this.buttonSetAsDefault.Text = "Set as Default";
            // 
            // panelGeneralLower
            // 
            this.panelGeneralLower.Controls.Add(this.buttonAddToMyTools);
            this.panelGeneralLower.Controls.Add(this.buttonSetAsDefault);
            this.panelGeneralLower.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelGeneralLower.Size = new System.Drawing.Size(236, 30);
            this.panelGeneralLower.Name = "panelGeneralLower";
            // 
            // collapsePanelGeneral
            // 
            this.collapsePanelGeneral.Controls.Add(this.bbTableLayout_General);
            this.collapsePanelGeneral.Controls.Add(this.panelGeneralLower);
            this.collapsePanelGeneral.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelGeneral.Size = new System.Drawing.Size(236, 190);
            this.collapsePanelGeneral.Name = "collapsePanelGeneral";
            this.collapsePanelGeneral.Text = "General";
            // 
            // labelColor
            // 
            this.labelColor.Location = new System.Drawing.Point(6, 26);
            this.labelColor.Size = new System.Drawing.Size(70, 20);
            this.labelColor.Name = "labelColor";
            this.labelColor.Text = "Color:";
            // 
            // buttonColor
            // 
            this.buttonColor.Location = new System.Drawing.Point(80, 24);
            this.buttonColor.Size = new System.Drawing.Size(60, 22);
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // labelFillColor
            // 
            this.labelFillColor.Location = new System.Drawing.Point(6, 52);
            this.labelFillColor.Size = new System.Drawing.Size(70, 20);
            this.labelFillColor.Name = "labelFillColor";
            this.labelFillColor.Text = "Fill Color:";
            this.labelFillColor.Visible = false;
            // 
            // buttonFillColor
            // 
            this.buttonFillColor.Location = new System.Drawing.Point(80, 50);
            this.buttonFillColor.Size = new System.Drawing.Size(60, 22);
            this.buttonFillColor.Name = "buttonFillColor";
            this.buttonFillColor.Visible = false;
            // 
            // labelThickness
            // 
            this.labelThickness.Location = new System.Drawing.Point(6, 78);
            this.labelThickness.Size = new System.Drawing.Size(70, 20);
            this.labelThickness.Name = "labelThickness";
            this.labelThickness.Text = "Line Width:";
            // 
            // numericUpDownThickness
            // 
            this.numericUpDownThickness.DecimalPlaces = 2;
            this.numericUpDownThickness.Location = new System.Drawing.Point(80, 76);
            this.numericUpDownThickness.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownThickness.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownThickness.Name = "numericUpDownThickness";
            this.numericUpDownThickness.ValueChanged += new System.EventHandler(this.Property_Changed);
            // 
            // labelOpacity
            // 
            this.labelOpacity.Location = new System.Drawing.Point(6, 104);
            this.labelOpacity.Size = new System.Drawing.Size(70, 20);
            this.labelOpacity.Name = "labelOpacity";
            this.labelOpacity.Text = "Opacity:";
            // 
            // numericUpDownOpacity
            // 
            this.numericUpDownOpacity.Location = new System.Drawing.Point(80, 102);
            this.numericUpDownOpacity.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownOpacity.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownOpacity.Name = "numericUpDownOpacity";
            this.numericUpDownOpacity.ValueChanged += new System.EventHandler(this.numericUpDownOpacity_ValueChanged);
            // 
            // labelStyle
            // 
            this.labelStyle.Location = new System.Drawing.Point(6, 130);
            this.labelStyle.Size = new System.Drawing.Size(70, 20);
            this.labelStyle.Name = "labelStyle";
            this.labelStyle.Text = "Style:";
            this.labelStyle.Visible = false;
            // 
            // comboBoxStyle
            // 
            this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStyle.Location = new System.Drawing.Point(80, 128);
            this.comboBoxStyle.Size = new System.Drawing.Size(100, 21);
            this.comboBoxStyle.Name = "comboBoxStyle";
            this.comboBoxStyle.Visible = false;
            this.comboBoxStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxStyle_SelectedIndexChanged);
            // 
            // collapsePanelAppearance
            // 
            this.collapsePanelAppearance.Controls.Add(this.labelColor);
            this.collapsePanelAppearance.Controls.Add(this.buttonColor);
            this.collapsePanelAppearance.Controls.Add(this.labelFillColor);
            this.collapsePanelAppearance.Controls.Add(this.buttonFillColor);
            this.collapsePanelAppearance.Controls.Add(this.labelThickness);
            this.collapsePanelAppearance.Controls.Add(this.numericUpDownThickness);
            this.collapsePanelAppearance.Controls.Add(this.labelOpacity);
            this.collapsePanelAppearance.Controls.Add(this.numericUpDownOpacity);
            this.collapsePanelAppearance.Controls.Add(this.labelStyle);
            this.collapsePanelAppearance.Controls.Add(this.comboBoxStyle);
            this.collapsePanelAppearance.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelAppearance.Size = new System.Drawing.Size(236, 156);
            this.collapsePanelAppearance.Name = "collapsePanelAppearance";
            this.collapsePanelAppearance.Text = "Appearance";
            // 
            // collapsePanelOptions
            // 
            this.collapsePanelOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelOptions.Size = new System.Drawing.Size(236, 24);
            this.collapsePanelOptions.Name = "collapsePanelOptions";
            this.collapsePanelOptions.Text = "Options";
            // 
            // labelRotation
            // 
            this.labelRotation.Location = new System.Drawing.Point(6, 26);
            this.labelRotation.Size = new System.Drawing.Size(70, 20);
            this.labelRotation.Name = "labelRotation";
            this.labelRotation.Text = "Rotation:";
            // 
            // numericUpDownRotation
            // 
            this.numericUpDownRotation.Location = new System.Drawing.Point(80, 24);
            this.numericUpDownRotation.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.numericUpDownRotation.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownRotation.Name = "numericUpDownRotation";
            this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
            // 
            // labelDegrees
            // 
            this.labelDegrees.Location = new System.Drawing.Point(142, 26);
            this.labelDegrees.Size = new System.Drawing.Size(20, 20);
            this.labelDegrees.Name = "labelDegrees";
            this.labelDegrees.Text = "\u00B0";
            // 
            // labelWidth
            // 
            this.labelWidth.Location = new System.Drawing.Point(6, 52);
            this.labelWidth.Size = new System.Drawing.Size(70, 20);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Text = "Width:";
            // 
            // textBoxWidth
            // 
            this.textBoxWidth.Location = new System.Drawing.Point(80, 50);
            this.textBoxWidth.ReadOnly = true;
            this.textBoxWidth.Size = new System.Drawing.Size(60, 20);
            this.textBoxWidth.Name = "textBoxWidth";
            // 
            // labelHeight
            // 
            this.labelHeight.Location = new System.Drawing.Point(6, 78);
            this.labelHeight.Size = new System.Drawing.Size(70, 20);
            this.labelHeight.Name = "labelHeight";
            this.labelHeight.Text = "Height:";
            // 
            // textBoxHeight
            // 
            this.textBoxHeight.Location = new System.Drawing.Point(80, 76);
            this.textBoxHeight.ReadOnly = true;
            this.textBoxHeight.Size = new System.Drawing.Size(60, 20);
            this.textBoxHeight.Name = "textBoxHeight";
            // 
            // labelX
            // 
            this.labelX.Location = new System.Drawing.Point(6, 104);
            this.labelX.Size = new System.Drawing.Size(70, 20);
            this.labelX.Name = "labelX";
            this.labelX.Text = "X:";
            // 
            // textBoxX
            // 
            this.textBoxX.Location = new System.Drawing.Point(80, 102);
            this.textBoxX.ReadOnly = true;
            this.textBoxX.Size = new System.Drawing.Size(60, 20);
            this.textBoxX.Name = "textBoxX";
            // 
            // labelY
            // 
            this.labelY.Location = new System.Drawing.Point(6, 130);
            this.labelY.Size = new System.Drawing.Size(70, 20);
            this.labelY.Name = "labelY";
            this.labelY.Text = "Y:";
            // 
            // textBoxY
            // 
            this.textBoxY.Location = new System.Drawing.Point(80, 128);
            this.textBoxY.ReadOnly = true;
            this.textBoxY.Size = new System.Drawing.Size(60, 20);
            this.textBoxY.Name = "textBoxY";
            // 
            // labelLayoutWidthUnits
            // 
            this.labelLayoutWidthUnits.Location = new System.Drawing.Point(146, 52);
            this.labelLayoutWidthUnits.Size = new System.Drawing.Size(40, 20);
            this.labelLayoutWidthUnits.Name = "labelLayoutWidthUnits";
            this.labelLayoutWidthUnits.Text = "pt";
            // 
            // labelLayoutHeightUnits
            // 
            this.labelLayoutHeightUnits.Location = new System.Drawing.Point(146, 78);
            this.labelLayoutHeightUnits.Size = new System.Drawing.Size(40, 20);
            this.labelLayoutHeightUnits.Name = "labelLayoutHeightUnits";
            this.labelLayoutHeightUnits.Text = "pt";
            // 
            // labelLayoutXUnits
            // 
            this.labelLayoutXUnits.Location = new System.Drawing.Point(146, 104);
            this.labelLayoutXUnits.Size = new System.Drawing.Size(40, 20);
            this.labelLayoutXUnits.Name = "labelLayoutXUnits";
            this.labelLayoutXUnits.Text = "pt";
            // 
            // labelLayoutYUnits
            // 
            this.labelLayoutYUnits.Location = new System.Drawing.Point(146, 130);
            this.labelLayoutYUnits.Size = new System.Drawing.Size(40, 20);
            this.labelLayoutYUnits.Name = "labelLayoutYUnits";
            this.labelLayoutYUnits.Text = "pt";
            // 
            // collapsePanelLayout
            // 
            this.collapsePanelLayout.Controls.Add(this.labelRotation);
            this.collapsePanelLayout.Controls.Add(this.numericUpDownRotation);
            this.collapsePanelLayout.Controls.Add(this.labelDegrees);
            this.collapsePanelLayout.Controls.Add(this.labelWidth);
            this.collapsePanelLayout.Controls.Add(this.textBoxWidth);
            this.collapsePanelLayout.Controls.Add(this.labelHeight);
            this.collapsePanelLayout.Controls.Add(this.textBoxHeight);
            this.collapsePanelLayout.Controls.Add(this.labelLayoutWidthUnits);
            this.collapsePanelLayout.Controls.Add(this.labelLayoutHeightUnits);
            this.collapsePanelLayout.Controls.Add(this.labelX);
            this.collapsePanelLayout.Controls.Add(this.textBoxX);
            this.collapsePanelLayout.Controls.Add(this.labelLayoutXUnits);
            this.collapsePanelLayout.Controls.Add(this.labelY);
            this.collapsePanelLayout.Controls.Add(this.textBoxY);
            this.collapsePanelLayout.Controls.Add(this.labelLayoutYUnits);
            this.collapsePanelLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.collapsePanelLayout.Size = new System.Drawing.Size(236, 156);
            this.collapsePanelLayout.Name = "collapsePanelLayout";
            this.collapsePanelLayout.Text = "Layout";
            // 
            // panelMain
            // 
            this.panelMain.AutoScroll = true;
            this.panelMain.Controls.Add(this.collapsePanelLayout);
            this.panelMain.Controls.Add(this.collapsePanelOptions);
            this.panelMain.Controls.Add(this.collapsePanelAppearance);
            this.panelMain.Controls.Add(this.collapsePanelGeneral);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Name = "panelMain";
            // 
            // AnnotationPropertyPanel
            // 
            this.Controls.Add(this.panelMain);
            this.Name = "AnnotationPropertyPanel";
            this.Size = new System.Drawing.Size(236, 400);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            this.panelGeneralLower.ResumeLayout(false);
            this.bbTableLayout_General.ResumeLayout(false);
            this.bbTableLayout_General.PerformLayout();
            this.collapsePanelGeneral.ResumeLayout(false);
            this.collapsePanelGeneral.PerformLayout();
            this.collapsePanelAppearance.ResumeLayout(false);
            this.collapsePanelOptions.ResumeLayout(false);
            this.collapsePanelLayout.ResumeLayout(false);
            this.collapsePanelLayout.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        protected Panel panelMain;
        protected CollapsePanel collapsePanelGeneral;
        protected Label labelSubject;
        protected TextBox textBoxSubject;
        protected Label labelAuthor;
        protected TextBox textBoxAuthor;
        protected Label labelComments;
        protected TextBox textBoxComments;
        protected TableLayoutPanel bbTableLayout_General;
        protected CheckBox checkBoxLock;
        protected Label labelModified;
        protected Label labelDate;
        protected Panel panelGeneralLower;
        protected Button buttonAddToMyTools;
        protected Button buttonSetAsDefault;
        protected CollapsePanel collapsePanelAppearance;
        protected Label labelColor;
        protected Button buttonColor;
        protected Label labelFillColor;
        protected Button buttonFillColor;
        protected Label labelThickness;
        protected NumericUpDown numericUpDownThickness;
        protected Label labelOpacity;
        protected NumericUpDown numericUpDownOpacity;
        protected Label labelStyle;
        protected ComboBox comboBoxStyle;
        protected CollapsePanel collapsePanelOptions;
        protected CollapsePanel collapsePanelLayout;
        protected Label labelRotation;
        protected NumericUpDown numericUpDownRotation;
        protected Label labelDegrees;
        protected Label labelWidth;
        protected TextBox textBoxWidth;
        protected Label labelHeight;
        protected TextBox textBoxHeight;
        protected Label labelLabel;
        protected TextBox textBoxLabel;
        protected Mirilix.Framework.Support.Annotations.RichText.RichTextControl richTextControlContents;
        protected LinkLabel linkLabelReplies;
        protected Label labelX;
        protected TextBox textBoxX;
        protected Label labelY;
        protected TextBox textBoxY;
        protected Label labelLayoutXUnits;
        protected Label labelLayoutYUnits;
        protected Label labelLayoutWidthUnits;
        protected Label labelLayoutHeightUnits;

        /// <summary>
        /// The wheel turned over the properties tab scrolls the panel's sections.
        /// </summary>
        public virtual void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Point oScroll = panelMain.AutoScrollPosition;
            panelMain.AutoScrollPosition = new Point(-oScroll.X, -oScroll.Y - e.Delta);
        }

        /// <summary>
        /// Called when the floating window holding the properties tab loses or gets the focus.
        /// </summary>
        public virtual void OnUndockedFormDeactivate()
        {
        }

        public virtual void OnUndockedFormActivate()
        {
        }

        /// <summary>
        /// Called when the rich-text comments control commits its text: writes the panel to the
        /// selected markups. The control is shown by the panels whose markups take their comments
        /// as rich text.
        /// </summary>
        protected virtual void richTextControlContents_OnCommitRichText()
        {
            UpdateAnnotation();
        }

        /// <summary>
        /// Called with the text box whose text is about to be written to the markups.
        /// </summary>
        protected virtual void OnBeforeTextBoxCommit(TextBox pTextBox)
        {
        }

        /// <summary>
        /// Why the selected markups may not be edited, handed to the controls that refresh
        /// themselves from the selection: None (Entitled) when they may, else the reasons found together.
        /// </summary>
        [Flags]
        public enum RefreshEnabledStatusEnu
        {
            None = 0,
            Locked = 1,
            Readonly = 2,
            Entitled = None
        }

        /// <summary>
        /// Whether the panel has options of its own; a panel that has none shows no options section.
        /// </summary>
        protected virtual bool SupportOptions
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the panel sets the line style with a box of its own; the shared style box then
        /// stays hidden.
        /// </summary>
        protected virtual bool StyleHandled
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the label of the shown markup may be edited in this panel; panels that take no
        /// label (groups, several markups) say no.
        /// </summary>
        protected virtual bool LabelAllowed
        {
            get
            {
                Annotation oAnnot = ActiveAnnotation;
                return oAnnot != null && (oAnnot.SupportedProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label;
            }
        }
    }
}
