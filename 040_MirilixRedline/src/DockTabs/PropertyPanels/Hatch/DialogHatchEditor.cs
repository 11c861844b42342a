/*
 * Runs a modal editor for one hatch pattern set. A list view shows the set's patterns, and buttons
 * add, remove and reorder them or import patterns from a PAT file. The editor group edits the
 * selected pattern's name, description, tile size, line width, snapping and drawn elements through
 * HatchEditorControl. Selecting a row hands that pattern to the editor control, and the control's
 * update event rebuilds the texture brush that the preview panel tiles. RefreshSelectedItems
 * copies editor state back into the widgets while m_bNoRefresh is set, so the size and line width
 * handlers do not write it straight back. OK stores the title and calls Save on the set; Cancel
 * calls Load on it instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;

using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;

using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;

using DradeZa.Util;

using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;

namespace Mirilix.Redline.DockTabs.PropertyPanels.Hatch
{
    using Redline = Mirilix.Framework.Redline;

    //==========================================================================
    //
    //==========================================================================
    public class DialogHatchEditor : Dialog
    {
        /// <summary>
        /// Designer component container; Dispose releases it along with the preview brush.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_label_Title;
        private System.Windows.Forms.TextBox m_textBox_Title;
        private System.Windows.Forms.Button m_button_MoveUp;
        private System.Windows.Forms.Button m_button_MoveDown;
        private System.Windows.Forms.Button m_button_Remove;
        private System.Windows.Forms.Button m_button_Add;
        private System.Windows.Forms.ListView m_listView_Patterns;
        private System.Windows.Forms.GroupBox m_groupBox_PatternEditor;
        private System.Windows.Forms.Panel m_panel_PaletteToolbar;
        private System.Windows.Forms.ToolStrip m_toolStrip;
        private System.Windows.Forms.ToolStripButton m_toolStripButton_Select;
        private System.Windows.Forms.ToolStripButton m_toolStripButton_Line;
        private System.Windows.Forms.ToolStripButton m_toolStripButton_DotSmall;
        private System.Windows.Forms.ToolStripButton m_toolStripButton_DotLarge;
        private System.Windows.Forms.Panel m_panel_Preview;
        /// <summary>
        /// Drawing surface for the selected pattern. It raises OnHatchUpdate when the pattern
        /// changes and OnSelectedElementChange when a different element is picked, and this dialog
        /// reads and writes its Hatch, Interaction, HatchSize, LineWidth and snap settings.
        /// </summary>
        private HatchEditorControl m_hatchEditorControl;
        private System.Windows.Forms.ToolStripButton m_toolStripButton_Clear;
        private System.Windows.Forms.ToolStripButton m_toolStripButton_Delete;
        private System.Windows.Forms.Label m_label_PatternSize;
        /// <summary>
        /// Holds four PatternSizeItem entries added in the constructor. The DropDownList style
        /// keeps the selection to one of those entries.
        /// </summary>
        private System.Windows.Forms.ComboBox m_combobox_PatternSize;
        private System.Windows.Forms.GroupBox m_groupBox_Patterns;
        private System.Windows.Forms.Button m_button_ImportAutoCad;
        private System.Windows.Forms.ColumnHeader m_columnHeader_Name;
        private System.Windows.Forms.ColumnHeader m_columnHeader_Description;
        private System.Windows.Forms.Label m_label_PatternDescription;
        private System.Windows.Forms.Label m_label_PatternName;
        /// <summary>
        /// TextBoxEnterKey raises OnEnterKey, so the description is committed both on Enter and
        /// when focus leaves the box.
        /// </summary>
        private TextBoxEnterKey m_textBox_PatternDescription;
        private TextBoxEnterKey m_textBox_PatternName;
        private System.Windows.Forms.CheckBox m_checkBox_SnapToContent;
        private System.Windows.Forms.CheckBox m_checkBox_SnapToGrid;
        private System.Windows.Forms.Label m_label_LineWidth;
        /// <summary>
        /// Its range is set in InitializeComponent: minimum 0.1, maximum 3, step 0.1, one decimal
        /// place. Its value is converted to float for the editor control.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numericUpDown_LineWidth;

        /// <summary>
        /// Used here only to show error and warning message boxes.
        /// </summary>
        private Redline m_oRedline;
        /// <summary>
        /// The set being edited. Add, remove, move, rename and import act directly on this object,
        /// not on a copy.
        /// </summary>
        private HatchSet m_oHatchSet;
        /// <summary>
        /// Owned by the dialog. It is replaced on every hatch update and disposed in Dispose. While
        /// it is null, the preview panel paints plain white.
        /// </summary>
        private TextureBrush m_previewBrush;
        /// <summary>
        /// True only while RefreshSelectedItems runs. It stops the combo and up-down change
        /// handlers from pushing values back into the editor control while those values are being
        /// loaded from it.
        /// </summary>
        private bool m_bNoRefresh;

        //======================================================================
        //
        //======================================================================
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose, not during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // TextureBrush wraps a GDI+ brush, so it is disposed here rather than left to the
                // finalizer.
                if (m_previewBrush != null)
                {
                    m_previewBrush.Dispose();
                    m_previewBrush = null;
                }
            }

            // Lets the base dialog dispose its own controls after this dialog's resources are
            // gone.
            base.Dispose(disposing);
        }

        //======================================================================
        //
        //======================================================================
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogHatchEditor));
            this.m_label_Title = new System.Windows.Forms.Label();
            this.m_textBox_Title = new System.Windows.Forms.TextBox();
            this.m_button_MoveUp = new System.Windows.Forms.Button();
            this.m_button_MoveDown = new System.Windows.Forms.Button();
            this.m_button_Remove = new System.Windows.Forms.Button();
            this.m_button_Add = new System.Windows.Forms.Button();
            this.m_listView_Patterns = new System.Windows.Forms.ListView();
            this.m_columnHeader_Name = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeader_Description = new System.Windows.Forms.ColumnHeader();
            this.m_groupBox_PatternEditor = new System.Windows.Forms.GroupBox();
            this.m_numericUpDown_LineWidth = new System.Windows.Forms.NumericUpDown();
            this.m_label_PatternDescription = new System.Windows.Forms.Label();
            this.m_label_PatternName = new System.Windows.Forms.Label();
            this.m_textBox_PatternDescription = new TextBoxEnterKey();
            this.m_textBox_PatternName = new TextBoxEnterKey();
            this.m_checkBox_SnapToContent = new System.Windows.Forms.CheckBox();
            this.m_checkBox_SnapToGrid = new System.Windows.Forms.CheckBox();
            this.m_label_LineWidth = new System.Windows.Forms.Label();
            this.m_label_PatternSize = new System.Windows.Forms.Label();
            this.m_combobox_PatternSize = new System.Windows.Forms.ComboBox();
            this.m_hatchEditorControl = new Mirilix.Redline.DockTabs.PropertyPanels.Hatch.HatchEditorControl();
            this.m_panel_Preview = new System.Windows.Forms.Panel();
            this.m_panel_PaletteToolbar = new System.Windows.Forms.Panel();
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_toolStripButton_Select = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButton_Line = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButton_DotSmall = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButton_DotLarge = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButton_Delete = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButton_Clear = new System.Windows.Forms.ToolStripButton();
            this.m_groupBox_Patterns = new System.Windows.Forms.GroupBox();
            this.m_button_ImportAutoCad = new System.Windows.Forms.Button();
            this.m_groupBox_PatternEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown_LineWidth)).BeginInit();
            this.m_panel_PaletteToolbar.SuspendLayout();
            this.m_toolStrip.SuspendLayout();
            this.m_groupBox_Patterns.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // m_label_Title
            // 
            resources.ApplyResources(this.m_label_Title, "labelTitle");
            this.m_label_Title.Name = "labelTitle";
            // 
            // m_textBox_Title
            // 
            resources.ApplyResources(this.m_textBox_Title, "textBoxTitle");
            this.m_textBox_Title.Name = "textBoxTitle";
            // 
            // m_button_MoveUp
            // 
            this.m_button_MoveUp.Image = global::Mirilix.Redline.Properties.Resources.MoveUp24;
            resources.ApplyResources(this.m_button_MoveUp, "buttonUp");
            this.m_button_MoveUp.Name = "buttonUp";
            this.m_button_MoveUp.UseVisualStyleBackColor = true;
            this.m_button_MoveUp.Click += new System.EventHandler(this.OnMoveUp);
            // 
            // m_button_MoveDown
            // 
            this.m_button_MoveDown.Image = global::Mirilix.Redline.Properties.Resources.MoveDown24;
            resources.ApplyResources(this.m_button_MoveDown, "buttonDown");
            this.m_button_MoveDown.Name = "buttonDown";
            this.m_button_MoveDown.UseVisualStyleBackColor = true;
            this.m_button_MoveDown.Click += new System.EventHandler(this.OnMoveDown);
            // 
            // m_button_Remove
            // 
            this.m_button_Remove.Image = global::Mirilix.Redline.Properties.Resources.Delete24;
            resources.ApplyResources(this.m_button_Remove, "buttonDelete");
            this.m_button_Remove.Name = "buttonDelete";
            this.m_button_Remove.UseVisualStyleBackColor = true;
            this.m_button_Remove.Click += new System.EventHandler(this.OnRemove);
            // 
            // m_button_Add
            // 
            this.m_button_Add.Image = global::Mirilix.Redline.Properties.Resources.Add24;
            resources.ApplyResources(this.m_button_Add, "buttonAdd");
            this.m_button_Add.Name = "buttonAdd";
            this.m_button_Add.UseVisualStyleBackColor = true;
            this.m_button_Add.Click += new System.EventHandler(this.OnAdd);
            // 
            // m_listView_Patterns
            // 
            resources.ApplyResources(this.m_listView_Patterns, "listViewPatterns");
            this.m_listView_Patterns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_columnHeader_Name,
            this.m_columnHeader_Description});
            this.m_listView_Patterns.FullRowSelect = true;
            this.m_listView_Patterns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_listView_Patterns.HideSelection = false;
            this.m_listView_Patterns.MultiSelect = false;
            this.m_listView_Patterns.Name = "listViewPatterns";
            this.m_listView_Patterns.UseCompatibleStateImageBehavior = false;
            this.m_listView_Patterns.View = System.Windows.Forms.View.Details;
            this.m_listView_Patterns.SelectedIndexChanged += new System.EventHandler(this.OnPatternSelectionChanged);
            // 
            // m_columnHeader_Name
            // 
            resources.ApplyResources(this.m_columnHeader_Name, "columnHeaderName");
            // 
            // m_columnHeader_Description
            // 
            resources.ApplyResources(this.m_columnHeader_Description, "columnHeaderDescription");
            // 
            // m_groupBox_PatternEditor
            // 
            resources.ApplyResources(this.m_groupBox_PatternEditor, "groupBoxEditor");
            this.m_groupBox_PatternEditor.Controls.Add(this.m_numericUpDown_LineWidth);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_label_PatternDescription);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_label_PatternName);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_textBox_PatternDescription);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_textBox_PatternName);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_checkBox_SnapToContent);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_checkBox_SnapToGrid);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_label_LineWidth);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_label_PatternSize);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_combobox_PatternSize);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_hatchEditorControl);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_panel_Preview);
            this.m_groupBox_PatternEditor.Controls.Add(this.m_panel_PaletteToolbar);
            this.m_groupBox_PatternEditor.Name = "groupBoxEditor";
            this.m_groupBox_PatternEditor.TabStop = false;
            // 
            // m_numericUpDown_LineWidth
            // 
            this.m_numericUpDown_LineWidth.DecimalPlaces = 1;
            this.m_numericUpDown_LineWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numericUpDown_LineWidth, "numericUpDownLineWidth");
            this.m_numericUpDown_LineWidth.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.m_numericUpDown_LineWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numericUpDown_LineWidth.Name = "numericUpDownLineWidth";
            this.m_numericUpDown_LineWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numericUpDown_LineWidth.ValueChanged += new System.EventHandler(this.OnNumericUpDown_LineWidth_ValueChanged);
            // 
            // m_label_PatternDescription
            // 
            resources.ApplyResources(this.m_label_PatternDescription, "labelDescription");
            this.m_label_PatternDescription.Name = "labelDescription";
            // 
            // m_label_PatternName
            // 
            resources.ApplyResources(this.m_label_PatternName, "labelName");
            this.m_label_PatternName.Name = "labelName";
            // 
            // m_textBox_PatternDescription
            // 
            resources.ApplyResources(this.m_textBox_PatternDescription, "textBoxDescription");
            this.m_textBox_PatternDescription.Name = "textBoxDescription";
            this.m_textBox_PatternDescription.Leave += new System.EventHandler(this.OnPatternDescriptionTextBox_Leave);
            this.m_textBox_PatternDescription.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.OnPatternDescriptionTextBox_OnEnterKey);
            // 
            // m_textBox_PatternName
            // 
            resources.ApplyResources(this.m_textBox_PatternName, "textBoxName");
            this.m_textBox_PatternName.Name = "textBoxName";
            this.m_textBox_PatternName.Leave += new System.EventHandler(this.OnPatternNameTextBox_Leave);
            this.m_textBox_PatternName.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.OnPatternNameTextBox_OnEnterKey);
            // 
            // m_checkBox_SnapToContent
            // 
            resources.ApplyResources(this.m_checkBox_SnapToContent, "checkBoxSnapToContent");
            this.m_checkBox_SnapToContent.Name = "checkBoxSnapToContent";
            this.m_checkBox_SnapToContent.UseVisualStyleBackColor = true;
            this.m_checkBox_SnapToContent.CheckedChanged += new System.EventHandler(this.OnSnapToContent_CheckedChanged);
            // 
            // m_checkBox_SnapToGrid
            // 
            resources.ApplyResources(this.m_checkBox_SnapToGrid, "checkBoxSnapToGrid");
            this.m_checkBox_SnapToGrid.Checked = true;
            this.m_checkBox_SnapToGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkBox_SnapToGrid.Name = "checkBoxSnapToGrid";
            this.m_checkBox_SnapToGrid.UseVisualStyleBackColor = true;
            this.m_checkBox_SnapToGrid.CheckedChanged += new System.EventHandler(this.OnSnapToGrid_OnCheckedChange);
            // 
            // m_label_LineWidth
            // 
            resources.ApplyResources(this.m_label_LineWidth, "labelLineWidth");
            this.m_label_LineWidth.Name = "labelLineWidth";
            // 
            // m_label_PatternSize
            // 
            resources.ApplyResources(this.m_label_PatternSize, "labelSize");
            this.m_label_PatternSize.Name = "labelSize";
            // 
            // m_combobox_PatternSize
            // 
            resources.ApplyResources(this.m_combobox_PatternSize, "comboBoxSize");
            this.m_combobox_PatternSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_combobox_PatternSize.FormattingEnabled = true;
            this.m_combobox_PatternSize.Name = "comboBoxSize";
            this.m_combobox_PatternSize.SelectedIndexChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // m_hatchEditorControl
            // 
            resources.ApplyResources(this.m_hatchEditorControl, "hatchEditorControl");
            this.m_hatchEditorControl.BackColor = System.Drawing.Color.White;
            this.m_hatchEditorControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_hatchEditorControl.Name = "hatchEditorControl";
            this.m_hatchEditorControl.OnHatchUpdate += new Mirilix.Redline.DockTabs.PropertyPanels.Hatch.HatchEditorControl.HatchHandler(this.OnHatchUpdate);
            this.m_hatchEditorControl.OnSelectedElementChange += new Mirilix.Redline.DockTabs.PropertyPanels.Hatch.HatchEditorControl.ElementHanlder(this.OnElementSelectionChanged);
            // 
            // m_panel_Preview
            // 
            resources.ApplyResources(this.m_panel_Preview, "panelPreview");
            this.m_panel_Preview.BackColor = System.Drawing.Color.White;
            this.m_panel_Preview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_panel_Preview.Name = "panelPreview";
            this.m_panel_Preview.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPreviewPanel_Paint);
            // 
            // m_panel_PaletteToolbar
            // 
            this.m_panel_PaletteToolbar.Controls.Add(this.m_toolStrip);
            resources.ApplyResources(this.m_panel_PaletteToolbar, "panelToolbarContainer");
            this.m_panel_PaletteToolbar.Name = "panelToolbarContainer";
            // 
            // m_toolStrip
            // 
            resources.ApplyResources(this.m_toolStrip, "toolStrip");
            this.m_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripButton_Select,
            this.m_toolStripButton_Line,
            this.m_toolStripButton_DotSmall,
            this.m_toolStripButton_DotLarge,
            this.m_toolStripButton_Delete,
            this.m_toolStripButton_Clear});
            this.m_toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.m_toolStrip.Name = "toolStrip";
            this.m_toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // m_toolStripButton_Select
            // 
            this.m_toolStripButton_Select.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButton_Select.Image = global::Mirilix.Redline.Properties.Resources.SelectApply;
            resources.ApplyResources(this.m_toolStripButton_Select, "toolStripButtonSelect");
            this.m_toolStripButton_Select.Name = "toolStripButtonSelect";
            this.m_toolStripButton_Select.Click += new System.EventHandler(this.toolStripButtonLine_Click);
            // 
            // m_toolStripButton_Line
            // 
            this.m_toolStripButton_Line.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButton_Line.Image = global::Mirilix.Redline.Properties.Resources.HatchLine;
            resources.ApplyResources(this.m_toolStripButton_Line, "toolStripButtonLine");
            this.m_toolStripButton_Line.Name = "toolStripButtonLine";
            this.m_toolStripButton_Line.Click += new System.EventHandler(this.toolStripButtonArrowLine_Click);
            // 
            // m_toolStripButton_DotSmall
            // 
            this.m_toolStripButton_DotSmall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButton_DotSmall.Image = global::Mirilix.Redline.Properties.Resources.HatchDotSmall;
            resources.ApplyResources(this.m_toolStripButton_DotSmall, "toolStripButtonDotSmall");
            this.m_toolStripButton_DotSmall.Name = "toolStripButtonDotSmall";
            this.m_toolStripButton_DotSmall.Click += new System.EventHandler(this.toolStripButton_Dot_Click);
            // 
            // m_toolStripButton_DotLarge
            // 
            this.m_toolStripButton_DotLarge.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButton_DotLarge.Image = global::Mirilix.Redline.Properties.Resources.HatchDotLarge;
            resources.ApplyResources(this.m_toolStripButton_DotLarge, "toolStripButtonDotLarge");
            this.m_toolStripButton_DotLarge.Name = "toolStripButtonDotLarge";
            this.m_toolStripButton_DotLarge.Click += new System.EventHandler(this.toolStripButton_DotLarge_Click);
            // 
            // m_toolStripButton_Delete
            // 
            this.m_toolStripButton_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButton_Delete.Image = global::Mirilix.Redline.Properties.Resources.Delete24;
            resources.ApplyResources(this.m_toolStripButton_Delete, "toolStripButtonDelete");
            this.m_toolStripButton_Delete.Name = "toolStripButtonDelete";
            this.m_toolStripButton_Delete.Click += new System.EventHandler(this.toolStripButton_Delete_Click);
            // 
            // m_toolStripButton_Clear
            // 
            this.m_toolStripButton_Clear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButton_Clear.Image = global::Mirilix.Redline.Properties.Resources.DeleteAll;
            resources.ApplyResources(this.m_toolStripButton_Clear, "toolStripButtonClear");
            this.m_toolStripButton_Clear.Name = "toolStripButtonClear";
            this.m_toolStripButton_Clear.Click += new System.EventHandler(this.toolStripButtonClean_Click);
            // 
            // m_groupBox_Patterns
            // 
            resources.ApplyResources(this.m_groupBox_Patterns, "groupBoxPatterns");
            this.m_groupBox_Patterns.Controls.Add(this.m_button_ImportAutoCad);
            this.m_groupBox_Patterns.Controls.Add(this.m_listView_Patterns);
            this.m_groupBox_Patterns.Controls.Add(this.m_button_MoveUp);
            this.m_groupBox_Patterns.Controls.Add(this.m_button_MoveDown);
            this.m_groupBox_Patterns.Controls.Add(this.m_textBox_Title);
            this.m_groupBox_Patterns.Controls.Add(this.m_button_Remove);
            this.m_groupBox_Patterns.Controls.Add(this.m_label_Title);
            this.m_groupBox_Patterns.Controls.Add(this.m_button_Add);
            this.m_groupBox_Patterns.Name = "groupBoxPatterns";
            this.m_groupBox_Patterns.TabStop = false;
            // 
            // m_button_ImportAutoCad
            // 
            resources.ApplyResources(this.m_button_ImportAutoCad, "buttonImportAutoCADPattern");
            this.m_button_ImportAutoCad.Name = "buttonImportAutoCADPattern";
            this.m_button_ImportAutoCad.UseVisualStyleBackColor = true;
            this.m_button_ImportAutoCad.Click += new System.EventHandler(this.OnImportAutoCadPatternFile);
            // 
            // DialogHatchEditor
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = null;
            this.Controls.Add(this.m_groupBox_Patterns);
            this.Controls.Add(this.m_groupBox_PatternEditor);
            this.KeyPreview = true;
            this.Name = "DialogHatchEditor";
            this.Load += new System.EventHandler(this.OnLoad);
            this.Controls.SetChildIndex(this.m_groupBox_PatternEditor, 0);
            this.Controls.SetChildIndex(this.m_groupBox_Patterns, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.m_groupBox_PatternEditor.ResumeLayout(false);
            this.m_groupBox_PatternEditor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown_LineWidth)).EndInit();
            this.m_panel_PaletteToolbar.ResumeLayout(false);
            this.m_panel_PaletteToolbar.PerformLayout();
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.m_groupBox_Patterns.ResumeLayout(false);
            this.m_groupBox_Patterns.PerformLayout();
            this.ResumeLayout(false);

        }

        //======================================================================
        //
        //======================================================================
        public DialogHatchEditor(Redline pRedline, HatchSet pHatchSet)
        {
            #region ConstrolSetup
            // Must run first, because every statement below uses controls that it creates.
            InitializeComponent();

            m_oRedline = pRedline;

            m_oHatchSet = pHatchSet;

            // Sizes are added from smallest to largest; PatternSizeItem.ToString supplies the text
            // shown for each.
            m_combobox_PatternSize.Items.Add(new PatternSizeItem(HatchPattern.HatchSizeEnu.QuarterInch));
            m_combobox_PatternSize.Items.Add(new PatternSizeItem(HatchPattern.HatchSizeEnu.Centimeter));
            m_combobox_PatternSize.Items.Add(new PatternSizeItem(HatchPattern.HatchSizeEnu.HalfInch));
            m_combobox_PatternSize.Items.Add(new PatternSizeItem(HatchPattern.HatchSizeEnu.Inch));

            // Replaces the designer's system renderer with the FormsUtil renderer and matches the
            // strip background to the dialog's control colour.
            m_toolStrip.Renderer = new FormsUtil.NorraReltripRenderer();
            m_toolStrip.BackColor = SystemColors.Control;
            #endregion ConstrolSetup

            // Get set to edit with this hatch pattern set
            m_previewBrush = null;

            // Load up the initial title
            m_textBox_Title.Text = m_oHatchSet.Title;

            // Display the current hatch pattern set
            RefreshPatternList();

            // Update for the selected hatch pattern or other option
            RefreshSelectedItems();
        }

        //======================================================================
        //
        //======================================================================
        private void RefreshPatternList()
        {
            // Rebuilds every row from the set's order, which drops the selection. Callers that
            // need to keep a row selected reselect it by index afterwards.
            m_listView_Patterns.Items.Clear();

            foreach (HatchPattern pattern in m_oHatchSet)
            {
                // HatchItem is the list row type; its Hatch property returns the pattern it wraps.
                HatchItem item = new HatchItem(pattern);

                m_listView_Patterns.Items.Add(item);
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnHatchUpdate(HatchPattern pCurrentPattern)
        {
            // Disposes the previous brush before building a new one, so repeated edits do not
            // accumulate GDI+ brushes.
            if (m_previewBrush != null)
            {
                m_previewBrush.Dispose();
                m_previewBrush = null;
            }

            // A null pattern, for example after the selection is cleared, leaves no brush, so the
            // preview is blank.
            if (pCurrentPattern != null)
            {
                // Renders the current pattern in black into a brush that can be tiled over the
                // preview panel.
                m_previewBrush = new HatchPatternRenderer(pCurrentPattern).BuildPreviewTextureBrush(Color.Black);
            }

            // Every editor change marks the whole set dirty, even when it only clears the pattern.
            m_oHatchSet.Dirty = true;
            // Invalidate schedules OnPreviewPanel_Paint, which draws with the new brush.
            m_panel_Preview.Invalidate();
        }

        //======================================================================
        //
        //======================================================================
        private void OnElementSelectionChanged(HatchPattern.HatchElement pElement)
        {
            // A change of element affects the Delete button's enabled state, which the full
            // refresh recomputes.
            RefreshSelectedItems();
        }

        //======================================================================
        //
        //======================================================================
        private void RefreshSelectedItems()
        {
            // The finally block clears m_bNoRefresh even if a control assignment throws, so the
            // change handlers are not left disabled.
            try
            {
                // Setting the combo's SelectedItem and the up-down's Value below raises their
                // change events. This flag makes those handlers return early.
                m_bNoRefresh = true;

                bool patternSelected = m_listView_Patterns.SelectedItems != null && m_listView_Patterns.SelectedItems.Count > 0;

                HatchItem selectedItem = null;

                if (patternSelected)
                {
                    // MultiSelect is off, so at most one row is selected.
                    selectedItem = m_listView_Patterns.SelectedItems[0] as HatchItem;
                }

                // With three rows, row 0 disables Move Up and row 2 disables Move Down, because 2
                // < 3 - 1 is false.
                m_button_MoveUp.Enabled = patternSelected && selectedItem.Index > 0;

                m_button_MoveDown.Enabled = patternSelected && selectedItem.Index < m_listView_Patterns.Items.Count - 1;

                m_button_Remove.Enabled = patternSelected;

                // Only the toolbar button that matches the editor's current Interaction shows as
                // checked.
                m_toolStripButton_Select.Checked = (m_hatchEditorControl.Interaction == HatchEditorControl.HatchInteractionEnum.Select);

                m_toolStripButton_Line.Checked = (m_hatchEditorControl.Interaction == HatchEditorControl.HatchInteractionEnum.Line);

                m_toolStripButton_DotSmall.Checked = (m_hatchEditorControl.Interaction == HatchEditorControl.HatchInteractionEnum.DotSmall);

                m_toolStripButton_DotLarge.Checked = (m_hatchEditorControl.Interaction == HatchEditorControl.HatchInteractionEnum.DotLarge);

                m_toolStripButton_Delete.Enabled = m_hatchEditorControl.SelectedElement != null;

                // With no pattern selected, the whole editor group is disabled. This is why the
                // name and description handlers can assume a selected row.
                m_groupBox_PatternEditor.Enabled = patternSelected;

                // Reads the name from the editor control's Hatch. OnPatternSelectionChanged
                // assigns that Hatch before it calls this method.
                m_textBox_PatternName.Text = patternSelected ? m_hatchEditorControl.Hatch.Name : "";
                m_textBox_PatternDescription.Text = patternSelected ? m_hatchEditorControl.Hatch.Description : "";

                // Looks for the combo entry whose size equals the editor's size. If no entry
                // matches, the combo keeps its previous selection.
                foreach (PatternSizeItem item in m_combobox_PatternSize.Items)
                {
                    if (item.Size == m_hatchEditorControl.HatchSize)
                    {
                        m_combobox_PatternSize.SelectedItem = item;

                        break;
                    }
                }

                // The editor's LineWidth must lie within 0.1 to 3, or NumericUpDown throws
                // ArgumentOutOfRangeException when Value is set.
                m_numericUpDown_LineWidth.Value = new decimal(m_hatchEditorControl.LineWidth);

                // This assignment can raise CheckedChanged, which writes the same value back to
                // the editor, because that handler does not check m_bNoRefresh.
                m_checkBox_SnapToGrid.Checked = m_hatchEditorControl.SnapToGrid;
            }
            finally
            {
                m_bNoRefresh = false;
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnPatternSelectionChanged(object sender, EventArgs e)
        {
            // The editor's Hatch is assigned first so that RefreshSelectedItems reads the newly
            // chosen pattern.
            if (m_listView_Patterns.SelectedItems != null && m_listView_Patterns.SelectedItems.Count > 0)
            {
                m_hatchEditorControl.Hatch = (m_listView_Patterns.SelectedItems[0] as HatchItem).Hatch;
            }
            else
            {
                // An empty selection detaches the pattern from the editor.
                m_hatchEditorControl.Hatch = null;
            }

            RefreshSelectedItems();
        }

        //======================================================================
        //
        //======================================================================
        private void OnMoveUp(object sender, EventArgs e)
        {
            if (m_listView_Patterns.SelectedItems != null && m_listView_Patterns.SelectedItems.Count > 0)
            {
                HatchItem current = m_listView_Patterns.SelectedItems[0] as HatchItem;

                // For example, with row 2 selected, previousIndex is 1: the set moves the pattern,
                // the list is rebuilt from the set, and row 1 is selected.
                int previousIndex = current.Index - 1;

                if (previousIndex >= 0)
                {
                    // The set's order drives the list, so the set is changed first and the rows
                    // are then rebuilt from it.
                    m_oHatchSet.MoveUp(current.Hatch);

                    RefreshPatternList();

                    // Selecting the row raises SelectedIndexChanged, which loads the moved pattern
                    // back into the editor.
                    m_listView_Patterns.Items[previousIndex].Selected = true;

                    // Focus goes back to the list, because clicking the button had moved it to the
                    // button.
                    m_listView_Patterns.Focus();
                }
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnMoveDown(object sender, EventArgs e)
        {
            if (m_listView_Patterns.SelectedItems != null && m_listView_Patterns.SelectedItems.Count > 0)
            {
                HatchItem current = m_listView_Patterns.SelectedItems[0] as HatchItem;

                // For example, with four rows and row 1 selected, nextIndex is 2, which is below
                // the count of 4, so the move goes ahead.
                int nextIndex = current.Index + 1;

                if (nextIndex < m_listView_Patterns.Items.Count)
                {
                    // Same sequence as OnMoveUp: move in the set, rebuild from the set, then
                    // reselect by index.
                    m_oHatchSet.MoveDown(current.Hatch);

                    RefreshPatternList();

                    m_listView_Patterns.Items[nextIndex].Selected = true;

                    m_listView_Patterns.Focus();
                }
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnAdd(object sender, EventArgs e)
        {
            using DialogInputBox o = new DialogInputBox(Resources.Add, "", Resources.Name + ":");
            // The input box is disposed by the using declaration when the method returns.
            o.Image = Dialog.DialogBoxImageEnu.Message;

            if (o.ShowDialog(this) == DialogResult.OK)
            {
                // The name indexer returns null when no pattern has that name. A non-null result
                // means the name is taken.
                HatchPattern found = m_oHatchSet[o.Value];
                if (found != null)
                {
                    // The duplicate name is reported and nothing is added.
                    m_oRedline.DoErrorMessage(string.Format(Resources.ThereIsAlreadyAHatchPatternCalled0, o.Value));
                    return;
                }

                // Creates the pattern in the set under the typed name.
                HatchPattern pattern = m_oHatchSet.AddPattern(o.Value);
                HatchItem item = new HatchItem(pattern);
                // The new row is appended to the list view directly rather than rebuilding the
                // whole list.
                m_listView_Patterns.Items.Add(item);
                // Selecting the new row raises SelectedIndexChanged, which loads the new pattern
                // into the editor.
                item.Selected = true;
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnRemove(object sender, EventArgs e)
        {
            if (m_listView_Patterns.SelectedItems != null && m_listView_Patterns.SelectedItems.Count > 0)
            {
                HatchItem current = m_listView_Patterns.SelectedItems[0] as HatchItem;

                // Deletes from the set first; the rows are rebuilt from the set below.
                m_oHatchSet.DeletePattern(current.Hatch);

                // Detaches the deleted pattern from the editor so that it is no longer edited.
                m_hatchEditorControl.Hatch = null;

                RefreshPatternList();

                // After the rebuild nothing is selected, so this refresh disables the editor group
                // and the Move and Remove buttons.
                RefreshSelectedItems();
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnImportAutoCadPatternFile(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // The file type filter text comes from the string resources.
            dialog.Filter = Resources.AutoCadPatternFilesPatFilePAT;

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // Parses the chosen file into PATFile entries. A failure here skips all the
                    // import steps and lands in the outer catch.
                    List<DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.PATFile> patterns =
                        DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.PATFile.Load(dialog.FileName);

                    // Collects names that were skipped because a pattern with that name already
                    // exists.
                    List<string> warnings = new List<string>();

                    // Collects names whose conversion threw an exception or returned null.
                    List<string> errors = new List<string>();

                    foreach (DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.PATFile patFile in patterns)
                    {
                        // Null entries are skipped without a message.
                        if (patFile != null)
                        {
                            // A name clash skips the entry. Each import is added to the set before
                            // the next entry is checked, so a second entry with the same name in
                            // one file is also skipped here.
                            if (m_oHatchSet[patFile.Name] != null)
                            {
                                warnings.Add(patFile.Name);
                            }
                            else
                            {
                                HatchPattern pattern = null;

                                try
                                {
                                    // The conversion runs in its own try so that one bad entry
                                    // does not stop the remaining entries.
                                    pattern = patFile.BuildHatchPattern(patFile.Name);
                                }
                                catch (Exception ex)
                                {
                                    // Reports the exception, records the name for the summary, and
                                    // moves on to the next entry.
                                    PDFUtil.Report.Err(ex);

                                    errors.Add(patFile.Name);

                                    continue;
                                }

                                // A null result counts as a failed conversion, just like an
                                // exception.
                                if (pattern == null)
                                {
                                    errors.Add(patFile.Name);
                                }
                                else
                                {
                                    HatchItem item = new HatchItem(pattern);
                                    // The pattern is added to the set and a row is appended for
                                    // it, without rebuilding the list.
                                    m_oHatchSet.AddPattern(pattern);
                                    m_listView_Patterns.Items.Add(item);

                                    // Counts every entry in the file, including skipped ones. A
                                    // file holding five patterns therefore selects none of the new
                                    // rows, and a file holding one selects it.
                                    if (patterns.Count == 1)
                                    {
                                        item.Selected = true;
                                    }
                                }
                            }
                        }
                    }

                    // Builds the warning text as the header line, a blank line, and then the
                    // names. For names A and B the text is the header followed by
                    // "\r\n\r\nA\r\nB".
                    if (warnings.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();

                        sb.Append(Resources.ThePatternFileYouHaveJustImportedHasPatternsWithTheSameNameThesePatterns);
                        sb.Append("\r\n\r\n");

                        for (int i = 0; i < warnings.Count; ++i)
                        {
                            sb.Append(warnings[i]);

                            // Puts a line break between names but none after the last one.
                            if (i < warnings.Count - 1)
                            {
                                sb.Append("\r\n");
                            }
                        }

                        // Shown as a warning, because the skipped patterns already exist in the
                        // set.
                        m_oRedline.DoWarningMessage(sb.ToString());
                    }

                    // Failed conversions are listed in the same layout but shown as an error.
                    if (errors.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();

                        sb.Append(Resources.TheFollowingPatternsCouldNotBeConvertedAndHaveNotBeenTransfered);
                        sb.Append("\r\n\r\n");

                        for (int i = 0; i < errors.Count; ++i)
                        {
                            sb.Append(errors[i]);

                            if (i < errors.Count - 1)
                            {
                                sb.Append("\r\n");
                            }
                        }

                        m_oRedline.DoErrorMessage(sb.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Reached if loading or processing the file throws. Patterns already added
                    // before the failure stay in the set and in the list.
                    PDFUtil.Report.Err(ex);

                    m_oRedline.DoErrorMessage(Resources.ACriticalErrorOccurredAndThePatternFileCouldNotBeOpened);
                }
            }
        }

        //======================================================================
        //
        //======================================================================
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is on, so Escape reaches this method even while a child control has
            // focus. It returns the editor to Select mode.
            if (e.KeyCode == Keys.Escape)
            {
                m_hatchEditorControl.Interaction = HatchEditorControl.HatchInteractionEnum.Select;

                RefreshSelectedItems();
            }
        }

        //======================================================================
        //
        //======================================================================
        private void toolStripButtonLine_Click(object sender, EventArgs e)
        {
            // Handler of m_toolStripButton_Select. Each mode button sets the editor's Interaction
            // and then refreshes, so only the matching button shows as checked.
            m_hatchEditorControl.Interaction = HatchEditorControl.HatchInteractionEnum.Select;

            RefreshSelectedItems();
        }

        //======================================================================
        //
        //======================================================================
        private void toolStripButtonArrowLine_Click(object sender, EventArgs e)
        {
            // Handler of m_toolStripButton_Line; it switches the editor to line drawing.
            m_hatchEditorControl.Interaction = HatchEditorControl.HatchInteractionEnum.Line;

            RefreshSelectedItems();
        }

        //======================================================================
        //
        //======================================================================
        private void toolStripButton_Dot_Click(object sender, EventArgs e)
        {
            // Handler of m_toolStripButton_DotSmall.
            m_hatchEditorControl.Interaction = HatchEditorControl.HatchInteractionEnum.DotSmall;

            RefreshSelectedItems();
        }

        //======================================================================
        //
        //======================================================================
        private void toolStripButton_DotLarge_Click(object sender, EventArgs e)
        {
            // Handler of m_toolStripButton_DotLarge.
            m_hatchEditorControl.Interaction = HatchEditorControl.HatchInteractionEnum.DotLarge;

            RefreshSelectedItems();
        }

        //======================================================================
        //
        //======================================================================
        private void toolStripButton_Delete_Click(object sender, EventArgs e)
        {
            // The Delete button is enabled only while the editor has a selected element (see
            // RefreshSelectedItems).
            m_hatchEditorControl.DeleteSelectedElement();
        }

        //======================================================================
        //
        //======================================================================
        private void toolStripButtonClean_Click(object sender, EventArgs e)
        {
            // Handler of m_toolStripButton_Clear.
            m_hatchEditorControl.Clear();
        }

        //======================================================================
        //
        //======================================================================
        private void OnPreviewPanel_Paint(object sender, PaintEventArgs e)
        {
            // Clears to white first, so the panel is blank when there is no brush.
            e.Graphics.Clear(Color.White);

            if (m_previewBrush != null)
            {
                // The texture brush repeats the preview tile across the whole client area.
                e.Graphics.FillRectangle(m_previewBrush, m_panel_Preview.ClientRectangle);
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnLoad(object sender, EventArgs e)
        {
            // Lays out only the move, add and remove buttons against the list view. The import
            // button is not passed and keeps its designer position.
            FormsUtil.LayoutVerticalButtons(m_listView_Patterns, false, false, m_button_MoveUp, m_button_MoveDown, m_button_Add, m_button_Remove);
        }

        //======================================================================
        //
        //======================================================================
        private void OnOK(object sender, EventArgs e)
        {
            // The title box is copied into the set only here, so title edits take effect only on
            // OK.
            m_oHatchSet.Title = m_textBox_Title.Text;

            m_oHatchSet.Save();
        }

        //======================================================================
        //
        //======================================================================
        private void OnCancel(object sender, EventArgs e)
        {
            // Pattern edits, additions and deletions were applied directly to m_oHatchSet, so
            // Cancel calls its Load instead of leaving the set as edited.
            m_oHatchSet.Load();
        }

        //======================================================================
        //
        //======================================================================
        private void OnPatternNameTextBox_Leave(object sender, EventArgs e)
        {
            // The name is committed both on Leave and on Enter through ApplyPatternName.
            ApplyPatternName();
        }
        void OnPatternNameTextBox_OnEnterKey(TextBoxEnterKey sender)
        {
            ApplyPatternName();
        }
        private void ApplyPatternName()
        {
            // Reads the first selected row. This relies on the editor group, which holds the name
            // box, being disabled whenever no row is selected.
            HatchItem currentItem = m_listView_Patterns.SelectedItems[0] as HatchItem;

            // The index is saved because RefreshPatternList below rebuilds the rows.
            int index = currentItem.Index;

            HatchPattern currentPattern = currentItem.Hatch;

            // A blank name is rejected: the box is restored to the current name and refocused with
            // all its text selected, so the user can retype it.
            if (m_textBox_PatternName.Text.Length == 0)
            {
                m_oRedline.DoErrorMessage(Resources.AHatchPatternNameCannotBeBlank);

                m_textBox_PatternName.Text = currentPattern.Name;

                m_textBox_PatternName.Focus();

                m_textBox_PatternName.SelectAll();

                return;
            }

            HatchPattern other = m_oHatchSet[m_textBox_PatternName.Text];

            // A match on the current pattern itself is allowed, so confirming an unchanged name
            // passes this check.
            if (other != null && other != currentPattern)
            {
                m_oRedline.DoErrorMessage(Resources.YouCannotUseThisNameForAHatchPatternSinceThereIsAnotherPatternAlreadyCalled);

                m_textBox_PatternName.Text = currentPattern.Name;

                m_textBox_PatternName.Focus();

                m_textBox_PatternName.SelectAll();

                return;
            }

            // Acts only on a real change. For example, renaming "Brick" to "Bricks" updates the
            // pattern, marks the set dirty, rebuilds the list and reselects the saved row index.
            if (currentPattern.Name != m_textBox_PatternName.Text)
            {
                currentPattern.Name = m_textBox_PatternName.Text;

                m_oHatchSet.Dirty = true;

                RefreshPatternList();

                m_listView_Patterns.Items[index].Selected = true;
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnPatternDescriptionTextBox_Leave(object sender, EventArgs e)
        {
            ApplyPatternDescription();
        }
        private void OnPatternDescriptionTextBox_OnEnterKey(TextBoxEnterKey sender)
        {
            ApplyPatternDescription();
        }
        private void ApplyPatternDescription()
        {
            HatchItem currentItem = m_listView_Patterns.SelectedItems[0] as HatchItem;

            int index = currentItem.Index;

            HatchPattern currentPattern = currentItem.Hatch;

            // An empty box is stored as null. If the pattern's Description is already null,
            // clearing the box compares equal and marks nothing dirty.
            string description = m_textBox_PatternDescription.Text;

            if (description == string.Empty)
            {
                description = null;
            }

            // The list is rebuilt only when the description actually changes, so that the row's
            // text can be refreshed.
            if (currentPattern.Description != description)
            {
                currentPattern.Description = description;

                m_oHatchSet.Dirty = true;

                RefreshPatternList();

                m_listView_Patterns.Items[index].Selected = true;
            }
        }

        //======================================================================
        //
        //======================================================================
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Skips the event raised while RefreshSelectedItems loads the combo from the editor.
            if (m_bNoRefresh) return;

            // With DropDownList style, the combo's selection, once set, is always one of the
            // PatternSizeItem entries.
            HatchPattern.HatchSizeEnu hatchSize = (m_combobox_PatternSize.SelectedItem as PatternSizeItem).Size;

            m_hatchEditorControl.HatchSize = hatchSize;
        }

        //======================================================================
        //
        //======================================================================
        private void OnNumericUpDown_LineWidth_ValueChanged(object sender, EventArgs e)
        {
            // Skips the event raised while RefreshSelectedItems sets Value.
            if (m_bNoRefresh) return;

            // Converts the decimal to float for the editor control; for example, 1.5 becomes 1.5f.
            m_hatchEditorControl.LineWidth = decimal.ToSingle(m_numericUpDown_LineWidth.Value);
        }

        //======================================================================
        //
        //======================================================================
        private void OnSnapToGrid_OnCheckedChange(object sender, EventArgs e)
        {
            // Not guarded by m_bNoRefresh. During a refresh this writes back the value that the
            // editor control already holds.
            m_hatchEditorControl.SnapToGrid = m_checkBox_SnapToGrid.Checked;
        }

        //======================================================================
        //
        //======================================================================
        private void OnSnapToContent_CheckedChanged(object sender, EventArgs e)
        {
            // SnapToContent flows only from this check box to the editor; RefreshSelectedItems
            // does not read it back.
            m_hatchEditorControl.SnapToContent = m_checkBox_SnapToContent.Checked;
        }

        //======================================================================
        //
        //======================================================================
        private class PatternSizeItem
        {
            /// <summary>
            /// Combo box entry that wraps one tile size. The combo shows its ToString text and
            /// reads Size back when the selection changes.
            /// </summary>
            private HatchPattern.HatchSizeEnu m_eSize;

            //==================================================================
            //
            //==================================================================
            public PatternSizeItem(HatchPattern.HatchSizeEnu pSize)
            {
                m_eSize = pSize;
            }

            //==================================================================
            //
            //==================================================================
            public HatchPattern.HatchSizeEnu Size
            {
                get
                {
                    return m_eSize;
                }
            }

            //==================================================================
            //
            //==================================================================
            public override string ToString()
            {
                // Maps each size to its display text. Quarter inch shows as extra small,
                // centimetre as small, half inch as medium and inch as large.
                switch (m_eSize)
                {
                    case HatchPattern.HatchSizeEnu.QuarterInch:
                        return Resources.ExtraSmall;

                    case HatchPattern.HatchSizeEnu.Centimeter:
                        return Resources.Small;

                    case HatchPattern.HatchSizeEnu.HalfInch:
                        return Resources.Medium;

                    case HatchPattern.HatchSizeEnu.Inch:
                        return Resources.Large;

                    default:
                        // Any other enum value falls back to the extra-small text.
                        return Resources.ExtraSmall;
                }
            }
        }
    }
}
