/*
 * Edits one comparison-settings item in a Windows Forms dialog. Every control writes into a
 * temporary item held by the redline object's comparison settings manager, and only a valid OK
 * click makes the manager adopt and save it. The document-type combo lists a fixed first entry,
 * then built-in configurations, then saved custom ones; choosing an entry asks the manager to load
 * it as the new temporary item, and setPreferenceValues then refills every control. While the code
 * itself sets control values, the shared m_bIgnoreEvents flag stops the change handlers from
 * writing back. After each user edit, UseTempCompareSettings reads the item's dirty flag, marks
 * the entry with an asterisk and enables saving.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Drawing;

using System.Linq;

using System.Text;

using System.Windows.Forms;

using DradeZa;

using Mirilix.Redline.Dialogs.PagesManagement.CompareDocuments;

using Mirilix.Redline.DropDown;

using Mirilix.Redline.Dialogs;

using System.IO;

using DradeZa.Util;


namespace Mirilix.Redline.Dialogs.PagesManagement
{
    /// <summary>
    /// Derives from Dialog, which supplies buttonOK, buttonCancel, m_oRedline and SetRedline; this
    /// class uses them but does not declare them.
    /// </summary>
    public class DialogCompareDocsAdvanced : Dialog
    {
        /// <summary>
        /// Container that InitializeComponent hands to contextMenuStripBlank, so Dispose releases
        /// that menu through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxConfiguration;
        private System.Windows.Forms.Label labelGridSmall;
        private System.Windows.Forms.Label labelGridLarge;
        private System.Windows.Forms.Label labelGridSizeValue;
        private System.Windows.Forms.Label labelSensitivityLow;
        private System.Windows.Forms.Label labelSensitivityHigh;
        private System.Windows.Forms.Label labelDensityValue;
        private System.Windows.Forms.Label labelY;
        private System.Windows.Forms.Label labelX;
        private System.Windows.Forms.Label labelOffsetUnits;
        private System.Windows.Forms.TextBox textBoxOffsetY;
        private System.Windows.Forms.TextBox textBoxOffsetX;
        private System.Windows.Forms.Label labelSensitivity;
        /// <summary>
        /// Its four entries come from resources and are parsed with int.Parse in
        /// comboBoxDPI_SelectedIndexChanged, so each entry must be plain integer text.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxDPI;
        private System.Windows.Forms.Label labelDpi;
        private System.Windows.Forms.Label labelGrid;
        private System.Windows.Forms.CheckBox checkBoxAutoAlignment;
        private System.Windows.Forms.Label labelOffset;
        /// <summary>
        /// Designer range is 0 to 6. Each position is one of the seven grid sizes in
        /// TrackBarToGridSize(int).
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarGridSize;
        /// <summary>
        /// Designer range is 0 to 40. TrackBarToSensitivity maps position 0 to the largest value
        /// (250) and position 40 to the smallest (1).
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarSensitivity;
        /// <summary>
        /// Designer range is 0 to 20. Each position maps to one density threshold, from 2 up to 200
        /// pixels.
        /// </summary>
        private System.Windows.Forms.TrackBar trackBarPixelDensity;
        private System.Windows.Forms.Label labelPixelDensity;
        private System.Windows.Forms.Label labelDensityHigh;
        private System.Windows.Forms.Label labelDensityLow;
        private System.Windows.Forms.Label labelMarginUnits;
        private System.Windows.Forms.TextBox textBoxMargin;
        private System.Windows.Forms.Label labelMargin;
        private System.Windows.Forms.NumericUpDown numericUpDownProximity;
        private System.Windows.Forms.Label labelProximity;
        private System.Windows.Forms.Button buttonDefaults;
        private System.Windows.Forms.GroupBox groupBoxRendering;
        private System.Windows.Forms.CheckBox checkBoxIncludeMarkups;
        /// <summary>
        /// No items are added to this strip, yet it is assigned to most input controls.
        /// Right-clicking them therefore opens this empty strip instead of the control's default
        /// menu.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStripBlank;
        /// <summary>
        /// Index 0 is the single entry supplied by the designer resources. Indices 1 to
        /// m_oHardCodedConfigCount are the built-in configurations, and any later index is a saved
        /// custom set. A name ending in "*" marks the temporary item as modified.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxDocType;
        private System.Windows.Forms.Label labelDocType;
        private System.Windows.Forms.GroupBox groupBoxMarkupOptions;
        private System.Windows.Forms.TextBox textBoxFileSuffix;
        private System.Windows.Forms.Label labelFileSuffix;
        private System.Windows.Forms.Button buttonBrowseSaveMarkupFolder;
        private System.Windows.Forms.TextBox textBoxSaveMarkupFolder;
        private System.Windows.Forms.Label labelSaveNewMarkups;
        private System.Windows.Forms.RadioButton radioButtonSaveNewCustom;
        private System.Windows.Forms.RadioButton radioButtonSaveNewSource;
        private System.Windows.Forms.Label labelMarkupWidth;
        private System.Windows.Forms.NumericUpDown numericUpDownMarkupWidth;
        private System.Windows.Forms.TextBox textBoxMarkupSubject;
        private System.Windows.Forms.Label labelMarkupSubject;
        private System.Windows.Forms.CheckBox checkBoxMarkupsLocked;
        /// <summary>
        /// Five resource entries; the selected index is cast straight to
        /// ComparisonSettingsItem.MarkupApplyEnu. Indices 0 and 1 enable the file suffix and
        /// save-location controls, and the other indices disable them.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxApplyMarkups;
        private System.Windows.Forms.Label labelApplyMarkups;
        private System.Windows.Forms.Button buttonMarkupFillColor;
        private System.Windows.Forms.Label labelFillColor;
        private System.Windows.Forms.Button buttonMarkupColor;
        private System.Windows.Forms.Label labelMarkupColor;
        private System.Windows.Forms.Label labelMarkupOpacity;
        private System.Windows.Forms.NumericUpDown numericUpDownMarkupOpacity;
        private System.Windows.Forms.CheckBox checkBoxCloudy;
        /// <summary>
        /// Rooted at My Computer. buttonBrowseSaveMarkupFolder_Click clears its remembered path
        /// when that folder no longer exists.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogCustom;
        private System.Windows.Forms.Button buttonDeleteCustomCompareSettings;
        private System.Windows.Forms.Button buttonSaveCustomCompareSettings;

        /// <summary>
        /// Raised whenever the code itself sets control values (loading an item, rebuilding the
        /// combo). Handlers that see it set skip writing to m_oTempItem and skip reloading
        /// settings.
        /// </summary>
        private bool m_bIgnoreEvents;
        private ComparisonSettingsItem m_oCurrentItem;
        /// <summary>
        /// The item that every control edits. SelectTempSetting replaces the manager's temporary
        /// item, so this field is fetched again from TempItem after each such call.
        /// </summary>
        private ComparisonSettingsItem m_oTempItem;
        /// <summary>
        /// Number of built-in configurations. It is used as the boundary between built-in and
        /// custom combo indices when enabling the delete button.
        /// </summary>
        private int m_oHardCodedConfigCount;

        //================================================================================================================
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, never from a finalizer,
            // and only if InitializeComponent created the container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCompareDocsAdvanced));
            this.groupBoxConfiguration = new System.Windows.Forms.GroupBox();
            this.buttonDeleteCustomCompareSettings = new System.Windows.Forms.Button();
            this.buttonSaveCustomCompareSettings = new System.Windows.Forms.Button();
            this.comboBoxDocType = new System.Windows.Forms.ComboBox();
            this.contextMenuStripBlank = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.numericUpDownProximity = new System.Windows.Forms.NumericUpDown();
            this.labelProximity = new System.Windows.Forms.Label();
            this.labelDocType = new System.Windows.Forms.Label();
            this.labelMarginUnits = new System.Windows.Forms.Label();
            this.textBoxMargin = new System.Windows.Forms.TextBox();
            this.labelMargin = new System.Windows.Forms.Label();
            this.labelDensityValue = new System.Windows.Forms.Label();
            this.labelDensityHigh = new System.Windows.Forms.Label();
            this.labelDensityLow = new System.Windows.Forms.Label();
            this.labelPixelDensity = new System.Windows.Forms.Label();
            this.labelGridSmall = new System.Windows.Forms.Label();
            this.labelGridLarge = new System.Windows.Forms.Label();
            this.labelGridSizeValue = new System.Windows.Forms.Label();
            this.labelSensitivityLow = new System.Windows.Forms.Label();
            this.labelSensitivityHigh = new System.Windows.Forms.Label();
            this.labelOffsetUnits = new System.Windows.Forms.Label();
            this.textBoxOffsetY = new System.Windows.Forms.TextBox();
            this.textBoxOffsetX = new System.Windows.Forms.TextBox();
            this.labelSensitivity = new System.Windows.Forms.Label();
            this.labelGrid = new System.Windows.Forms.Label();
            this.checkBoxAutoAlignment = new System.Windows.Forms.CheckBox();
            this.labelOffset = new System.Windows.Forms.Label();
            this.trackBarSensitivity = new System.Windows.Forms.TrackBar();
            this.trackBarPixelDensity = new System.Windows.Forms.TrackBar();
            this.trackBarGridSize = new System.Windows.Forms.TrackBar();
            this.labelX = new System.Windows.Forms.Label();
            this.labelY = new System.Windows.Forms.Label();
            this.comboBoxDPI = new System.Windows.Forms.ComboBox();
            this.labelDpi = new System.Windows.Forms.Label();
            this.buttonDefaults = new System.Windows.Forms.Button();
            this.groupBoxRendering = new System.Windows.Forms.GroupBox();
            this.checkBoxIncludeMarkups = new System.Windows.Forms.CheckBox();
            this.groupBoxMarkupOptions = new System.Windows.Forms.GroupBox();
            this.textBoxFileSuffix = new System.Windows.Forms.TextBox();
            this.labelFileSuffix = new System.Windows.Forms.Label();
            this.buttonBrowseSaveMarkupFolder = new System.Windows.Forms.Button();
            this.textBoxSaveMarkupFolder = new System.Windows.Forms.TextBox();
            this.labelSaveNewMarkups = new System.Windows.Forms.Label();
            this.radioButtonSaveNewCustom = new System.Windows.Forms.RadioButton();
            this.radioButtonSaveNewSource = new System.Windows.Forms.RadioButton();
            this.labelMarkupWidth = new System.Windows.Forms.Label();
            this.numericUpDownMarkupWidth = new System.Windows.Forms.NumericUpDown();
            this.textBoxMarkupSubject = new System.Windows.Forms.TextBox();
            this.labelMarkupSubject = new System.Windows.Forms.Label();
            this.checkBoxMarkupsLocked = new System.Windows.Forms.CheckBox();
            this.comboBoxApplyMarkups = new System.Windows.Forms.ComboBox();
            this.labelApplyMarkups = new System.Windows.Forms.Label();
            this.buttonMarkupFillColor = new System.Windows.Forms.Button();
            this.labelFillColor = new System.Windows.Forms.Label();
            this.buttonMarkupColor = new System.Windows.Forms.Button();
            this.labelMarkupColor = new System.Windows.Forms.Label();
            this.labelMarkupOpacity = new System.Windows.Forms.Label();
            this.numericUpDownMarkupOpacity = new System.Windows.Forms.NumericUpDown();
            this.checkBoxCloudy = new System.Windows.Forms.CheckBox();
            this.folderBrowserDialogCustom = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBoxConfiguration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProximity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPixelDensity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGridSize)).BeginInit();
            this.groupBoxRendering.SuspendLayout();
            this.groupBoxMarkupOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarkupWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarkupOpacity)).BeginInit();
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
            // groupBoxConfiguration
            // 
            this.groupBoxConfiguration.Controls.Add(this.buttonDeleteCustomCompareSettings);
            this.groupBoxConfiguration.Controls.Add(this.buttonSaveCustomCompareSettings);
            this.groupBoxConfiguration.Controls.Add(this.comboBoxDocType);
            this.groupBoxConfiguration.Controls.Add(this.numericUpDownProximity);
            this.groupBoxConfiguration.Controls.Add(this.labelProximity);
            this.groupBoxConfiguration.Controls.Add(this.labelDocType);
            this.groupBoxConfiguration.Controls.Add(this.labelMarginUnits);
            this.groupBoxConfiguration.Controls.Add(this.textBoxMargin);
            this.groupBoxConfiguration.Controls.Add(this.labelMargin);
            this.groupBoxConfiguration.Controls.Add(this.labelDensityValue);
            this.groupBoxConfiguration.Controls.Add(this.labelDensityHigh);
            this.groupBoxConfiguration.Controls.Add(this.labelDensityLow);
            this.groupBoxConfiguration.Controls.Add(this.labelPixelDensity);
            this.groupBoxConfiguration.Controls.Add(this.labelGridSmall);
            this.groupBoxConfiguration.Controls.Add(this.labelGridLarge);
            this.groupBoxConfiguration.Controls.Add(this.labelGridSizeValue);
            this.groupBoxConfiguration.Controls.Add(this.labelSensitivityLow);
            this.groupBoxConfiguration.Controls.Add(this.labelSensitivityHigh);
            this.groupBoxConfiguration.Controls.Add(this.labelOffsetUnits);
            this.groupBoxConfiguration.Controls.Add(this.textBoxOffsetY);
            this.groupBoxConfiguration.Controls.Add(this.textBoxOffsetX);
            this.groupBoxConfiguration.Controls.Add(this.labelSensitivity);
            this.groupBoxConfiguration.Controls.Add(this.labelGrid);
            this.groupBoxConfiguration.Controls.Add(this.checkBoxAutoAlignment);
            this.groupBoxConfiguration.Controls.Add(this.labelOffset);
            this.groupBoxConfiguration.Controls.Add(this.trackBarSensitivity);
            this.groupBoxConfiguration.Controls.Add(this.trackBarPixelDensity);
            this.groupBoxConfiguration.Controls.Add(this.trackBarGridSize);
            this.groupBoxConfiguration.Controls.Add(this.labelX);
            this.groupBoxConfiguration.Controls.Add(this.labelY);
            resources.ApplyResources(this.groupBoxConfiguration, "groupBoxConfiguration");
            this.groupBoxConfiguration.Name = "groupBoxConfiguration";
            this.groupBoxConfiguration.TabStop = false;
            // 
            // buttonDeleteCustomCompareSettings
            // 
            this.buttonDeleteCustomCompareSettings.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.buttonDeleteCustomCompareSettings, "buttonDeleteCustomCompareSettings");
            this.buttonDeleteCustomCompareSettings.Name = "buttonDeleteCustomCompareSettings";
            this.buttonDeleteCustomCompareSettings.UseVisualStyleBackColor = false;
            this.buttonDeleteCustomCompareSettings.Click += new System.EventHandler(this.buttonDeleteCustomCompareSettings_Click);
            // 
            // buttonSaveCustomCompareSettings
            // 
            this.buttonSaveCustomCompareSettings.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.buttonSaveCustomCompareSettings, "buttonSaveCustomCompareSettings");
            this.buttonSaveCustomCompareSettings.Name = "buttonSaveCustomCompareSettings";
            this.buttonSaveCustomCompareSettings.UseVisualStyleBackColor = false;
            this.buttonSaveCustomCompareSettings.Click += new System.EventHandler(this.buttonSaveCustomCompareSettings_Click);
            // 
            // comboBoxDocType
            // 
            this.comboBoxDocType.ContextMenuStrip = this.contextMenuStripBlank;
            this.comboBoxDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDocType.FormattingEnabled = true;
            this.comboBoxDocType.Items.AddRange(new object[] {
            resources.GetString("comboBoxDocType.Items")});
            resources.ApplyResources(this.comboBoxDocType, "comboBoxDocType");
            this.comboBoxDocType.Name = "comboBoxDocType";
            this.comboBoxDocType.SelectedIndexChanged += new System.EventHandler(this.comboBoxDocType_SelectedIndexChanged);
            // 
            // contextMenuStripBlank
            // 
            this.contextMenuStripBlank.Name = "contextMenuStripBlank";
            resources.ApplyResources(this.contextMenuStripBlank, "contextMenuStripBlank");
            // 
            // numericUpDownProximity
            // 
            this.numericUpDownProximity.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownProximity.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.numericUpDownProximity, "numericUpDownProximity");
            this.numericUpDownProximity.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.numericUpDownProximity.Name = "numericUpDownProximity";
            this.numericUpDownProximity.ReadOnly = true;
            this.numericUpDownProximity.ValueChanged += new System.EventHandler(this.numericUpDownProximity_ValueChanged);
            // 
            // labelProximity
            // 
            resources.ApplyResources(this.labelProximity, "labelProximity");
            this.labelProximity.Name = "labelProximity";
            // 
            // labelDocType
            // 
            resources.ApplyResources(this.labelDocType, "labelDocType");
            this.labelDocType.Name = "labelDocType";
            // 
            // labelMarginUnits
            // 
            resources.ApplyResources(this.labelMarginUnits, "labelMarginUnits");
            this.labelMarginUnits.Name = "labelMarginUnits";
            // 
            // textBoxMargin
            // 
            this.textBoxMargin.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.textBoxMargin, "textBoxMargin");
            this.textBoxMargin.Name = "textBoxMargin";
            this.textBoxMargin.TextChanged += new System.EventHandler(this.textBoxMargin_TextChanged);
            this.textBoxMargin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxDecimal_KeyDown);
            // 
            // labelMargin
            // 
            resources.ApplyResources(this.labelMargin, "labelMargin");
            this.labelMargin.Name = "labelMargin";
            // 
            // labelDensityValue
            // 
            resources.ApplyResources(this.labelDensityValue, "labelDensityValue");
            this.labelDensityValue.Name = "labelDensityValue";
            // 
            // labelDensityHigh
            // 
            resources.ApplyResources(this.labelDensityHigh, "labelDensityHigh");
            this.labelDensityHigh.Name = "labelDensityHigh";
            // 
            // labelDensityLow
            // 
            resources.ApplyResources(this.labelDensityLow, "labelDensityLow");
            this.labelDensityLow.Name = "labelDensityLow";
            // 
            // labelPixelDensity
            // 
            resources.ApplyResources(this.labelPixelDensity, "labelPixelDensity");
            this.labelPixelDensity.Name = "labelPixelDensity";
            // 
            // labelGridSmall
            // 
            resources.ApplyResources(this.labelGridSmall, "labelGridSmall");
            this.labelGridSmall.Name = "labelGridSmall";
            // 
            // labelGridLarge
            // 
            resources.ApplyResources(this.labelGridLarge, "labelGridLarge");
            this.labelGridLarge.Name = "labelGridLarge";
            // 
            // labelGridSizeValue
            // 
            resources.ApplyResources(this.labelGridSizeValue, "labelGridSizeValue");
            this.labelGridSizeValue.Name = "labelGridSizeValue";
            // 
            // labelSensitivityLow
            // 
            resources.ApplyResources(this.labelSensitivityLow, "labelSensitivityLow");
            this.labelSensitivityLow.Name = "labelSensitivityLow";
            // 
            // labelSensitivityHigh
            // 
            resources.ApplyResources(this.labelSensitivityHigh, "labelSensitivityHigh");
            this.labelSensitivityHigh.Name = "labelSensitivityHigh";
            // 
            // labelOffsetUnits
            // 
            resources.ApplyResources(this.labelOffsetUnits, "labelOffsetUnits");
            this.labelOffsetUnits.Name = "labelOffsetUnits";
            // 
            // textBoxOffsetY
            // 
            this.textBoxOffsetY.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.textBoxOffsetY, "textBoxOffsetY");
            this.textBoxOffsetY.Name = "textBoxOffsetY";
            this.textBoxOffsetY.TextChanged += new System.EventHandler(this.textBoxOffsetY_TextChanged);
            this.textBoxOffsetY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxDecimalNegative_KeyDown);
            // 
            // textBoxOffsetX
            // 
            this.textBoxOffsetX.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.textBoxOffsetX, "textBoxOffsetX");
            this.textBoxOffsetX.Name = "textBoxOffsetX";
            this.textBoxOffsetX.TextChanged += new System.EventHandler(this.textBoxOffsetX_TextChanged);
            this.textBoxOffsetX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxOffsetX_KeyDown);
            // 
            // labelSensitivity
            // 
            resources.ApplyResources(this.labelSensitivity, "labelSensitivity");
            this.labelSensitivity.Name = "labelSensitivity";
            // 
            // labelGrid
            // 
            resources.ApplyResources(this.labelGrid, "labelGrid");
            this.labelGrid.Name = "labelGrid";
            // 
            // checkBoxAutoAlignment
            // 
            this.checkBoxAutoAlignment.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.checkBoxAutoAlignment, "checkBoxAutoAlignment");
            this.checkBoxAutoAlignment.Name = "checkBoxAutoAlignment";
            this.checkBoxAutoAlignment.UseVisualStyleBackColor = true;
            this.checkBoxAutoAlignment.CheckedChanged += new System.EventHandler(this.checkBoxAutoAlignment_CheckedChanged);
            // 
            // labelOffset
            // 
            resources.ApplyResources(this.labelOffset, "labelOffset");
            this.labelOffset.Name = "labelOffset";
            // 
            // trackBarSensitivity
            // 
            this.trackBarSensitivity.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.trackBarSensitivity, "trackBarSensitivity");
            this.trackBarSensitivity.LargeChange = 4;
            this.trackBarSensitivity.Maximum = 40;
            this.trackBarSensitivity.Name = "trackBarSensitivity";
            this.trackBarSensitivity.TickFrequency = 4;
            this.trackBarSensitivity.Value = 6;
            this.trackBarSensitivity.Scroll += new System.EventHandler(this.trackBarSensitivity_Scroll);
            // 
            // trackBarPixelDensity
            // 
            this.trackBarPixelDensity.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.trackBarPixelDensity, "trackBarPixelDensity");
            this.trackBarPixelDensity.LargeChange = 2;
            this.trackBarPixelDensity.Maximum = 20;
            this.trackBarPixelDensity.Name = "trackBarPixelDensity";
            this.trackBarPixelDensity.TickFrequency = 2;
            this.trackBarPixelDensity.Value = 4;
            this.trackBarPixelDensity.Scroll += new System.EventHandler(this.trackBarPixelDensity_Scroll);
            // 
            // trackBarGridSize
            // 
            this.trackBarGridSize.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.trackBarGridSize, "trackBarGridSize");
            this.trackBarGridSize.LargeChange = 1;
            this.trackBarGridSize.Maximum = 6;
            this.trackBarGridSize.Name = "trackBarGridSize";
            this.trackBarGridSize.Value = 3;
            this.trackBarGridSize.Scroll += new System.EventHandler(this.trackBarGridSize_Scroll);
            // 
            // labelX
            // 
            resources.ApplyResources(this.labelX, "labelX");
            this.labelX.Name = "labelX";
            // 
            // labelY
            // 
            resources.ApplyResources(this.labelY, "labelY");
            this.labelY.Name = "labelY";
            // 
            // comboBoxDPI
            // 
            this.comboBoxDPI.ContextMenuStrip = this.contextMenuStripBlank;
            this.comboBoxDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDPI.FormattingEnabled = true;
            this.comboBoxDPI.Items.AddRange(new object[] {
            resources.GetString("comboBoxDPI.Items"),
            resources.GetString("comboBoxDPI.Items1"),
            resources.GetString("comboBoxDPI.Items2"),
            resources.GetString("comboBoxDPI.Items3")});
            resources.ApplyResources(this.comboBoxDPI, "comboBoxDPI");
            this.comboBoxDPI.Name = "comboBoxDPI";
            this.comboBoxDPI.SelectedIndexChanged += new System.EventHandler(this.comboBoxDPI_SelectedIndexChanged);
            // 
            // labelDpi
            // 
            resources.ApplyResources(this.labelDpi, "labelDpi");
            this.labelDpi.Name = "labelDpi";
            // 
            // buttonDefaults
            // 
            resources.ApplyResources(this.buttonDefaults, "buttonDefaults");
            this.buttonDefaults.Name = "buttonDefaults";
            this.buttonDefaults.UseVisualStyleBackColor = true;
            this.buttonDefaults.Click += new System.EventHandler(this.buttonDefaults_Click);
            // 
            // groupBoxRendering
            // 
            this.groupBoxRendering.Controls.Add(this.checkBoxIncludeMarkups);
            this.groupBoxRendering.Controls.Add(this.comboBoxDPI);
            this.groupBoxRendering.Controls.Add(this.labelDpi);
            resources.ApplyResources(this.groupBoxRendering, "groupBoxRendering");
            this.groupBoxRendering.Name = "groupBoxRendering";
            this.groupBoxRendering.TabStop = false;
            // 
            // checkBoxIncludeMarkups
            // 
            this.checkBoxIncludeMarkups.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.checkBoxIncludeMarkups, "checkBoxIncludeMarkups");
            this.checkBoxIncludeMarkups.Name = "checkBoxIncludeMarkups";
            this.checkBoxIncludeMarkups.UseVisualStyleBackColor = true;
            this.checkBoxIncludeMarkups.CheckedChanged += new System.EventHandler(this.checkBoxIncludeMarkups_CheckedChanged);
            // 
            // groupBoxMarkupOptions
            // 
            this.groupBoxMarkupOptions.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxMarkupOptions.Controls.Add(this.textBoxFileSuffix);
            this.groupBoxMarkupOptions.Controls.Add(this.labelFileSuffix);
            this.groupBoxMarkupOptions.Controls.Add(this.buttonBrowseSaveMarkupFolder);
            this.groupBoxMarkupOptions.Controls.Add(this.textBoxSaveMarkupFolder);
            this.groupBoxMarkupOptions.Controls.Add(this.labelSaveNewMarkups);
            this.groupBoxMarkupOptions.Controls.Add(this.radioButtonSaveNewCustom);
            this.groupBoxMarkupOptions.Controls.Add(this.radioButtonSaveNewSource);
            this.groupBoxMarkupOptions.Controls.Add(this.labelMarkupWidth);
            this.groupBoxMarkupOptions.Controls.Add(this.numericUpDownMarkupWidth);
            this.groupBoxMarkupOptions.Controls.Add(this.textBoxMarkupSubject);
            this.groupBoxMarkupOptions.Controls.Add(this.labelMarkupSubject);
            this.groupBoxMarkupOptions.Controls.Add(this.checkBoxMarkupsLocked);
            this.groupBoxMarkupOptions.Controls.Add(this.comboBoxApplyMarkups);
            this.groupBoxMarkupOptions.Controls.Add(this.labelApplyMarkups);
            this.groupBoxMarkupOptions.Controls.Add(this.buttonMarkupFillColor);
            this.groupBoxMarkupOptions.Controls.Add(this.labelFillColor);
            this.groupBoxMarkupOptions.Controls.Add(this.buttonMarkupColor);
            this.groupBoxMarkupOptions.Controls.Add(this.labelMarkupColor);
            this.groupBoxMarkupOptions.Controls.Add(this.labelMarkupOpacity);
            this.groupBoxMarkupOptions.Controls.Add(this.numericUpDownMarkupOpacity);
            this.groupBoxMarkupOptions.Controls.Add(this.checkBoxCloudy);
            resources.ApplyResources(this.groupBoxMarkupOptions, "groupBoxMarkupOptions");
            this.groupBoxMarkupOptions.Name = "groupBoxMarkupOptions";
            this.groupBoxMarkupOptions.TabStop = false;
            // 
            // textBoxFileSuffix
            // 
            this.textBoxFileSuffix.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.textBoxFileSuffix, "textBoxFileSuffix");
            this.textBoxFileSuffix.Name = "textBoxFileSuffix";
            this.textBoxFileSuffix.TextChanged += new System.EventHandler(this.textBoxFileSuffix_TextChanged);
            // 
            // labelFileSuffix
            // 
            resources.ApplyResources(this.labelFileSuffix, "labelFileSuffix");
            this.labelFileSuffix.Name = "labelFileSuffix";
            // 
            // buttonBrowseSaveMarkupFolder
            // 
            resources.ApplyResources(this.buttonBrowseSaveMarkupFolder, "buttonBrowseSaveMarkupFolder");
            this.buttonBrowseSaveMarkupFolder.Name = "buttonBrowseSaveMarkupFolder";
            this.buttonBrowseSaveMarkupFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseSaveMarkupFolder.Click += new System.EventHandler(this.buttonBrowseSaveMarkupFolder_Click);
            // 
            // textBoxSaveMarkupFolder
            // 
            this.textBoxSaveMarkupFolder.ContextMenuStrip = this.contextMenuStripBlank;
            resources.ApplyResources(this.textBoxSaveMarkupFolder, "textBoxSaveMarkupFolder");
            this.textBoxSaveMarkupFolder.Name = "textBoxSaveMarkupFolder";
            this.textBoxSaveMarkupFolder.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSaveMarkupFolder_KeyDown);
            // 
            // labelSaveNewMarkups
            // 
            resources.ApplyResources(this.labelSaveNewMarkups, "labelSaveNewMarkups");
            this.labelSaveNewMarkups.Name = "labelSaveNewMarkups";
            // 
            // radioButtonSaveNewCustom
            // 
            resources.ApplyResources(this.radioButtonSaveNewCustom, "radioButtonSaveNewCustom");
            this.radioButtonSaveNewCustom.Name = "radioButtonSaveNewCustom";
            this.radioButtonSaveNewCustom.UseVisualStyleBackColor = true;
            this.radioButtonSaveNewCustom.CheckedChanged += new System.EventHandler(this.radioButtonSaveNewMarkupPath_CheckedChanged);
            // 
            // radioButtonSaveNewSource
            // 
            resources.ApplyResources(this.radioButtonSaveNewSource, "radioButtonSaveNewSource");
            this.radioButtonSaveNewSource.Checked = true;
            this.radioButtonSaveNewSource.Name = "radioButtonSaveNewSource";
            this.radioButtonSaveNewSource.TabStop = true;
            this.radioButtonSaveNewSource.UseVisualStyleBackColor = true;
            this.radioButtonSaveNewSource.CheckedChanged += new System.EventHandler(this.radioButtonSaveNewMarkupPath_CheckedChanged);
            // 
            // labelMarkupWidth
            // 
            resources.ApplyResources(this.labelMarkupWidth, "labelMarkupWidth");
            this.labelMarkupWidth.Name = "labelMarkupWidth";
            // 
            // numericUpDownMarkupWidth
            // 
            this.numericUpDownMarkupWidth.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownMarkupWidth.ContextMenuStrip = this.contextMenuStripBlank;
            this.numericUpDownMarkupWidth.DecimalPlaces = 1;
            resources.ApplyResources(this.numericUpDownMarkupWidth, "numericUpDownMarkupWidth");
            this.numericUpDownMarkupWidth.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownMarkupWidth.Name = "numericUpDownMarkupWidth";
            this.numericUpDownMarkupWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMarkupWidth.ValueChanged += new System.EventHandler(this.numericUpDownMarkupWidth_ValueChanged);
            // 
            // textBoxMarkupSubject
            // 
            resources.ApplyResources(this.textBoxMarkupSubject, "textBoxMarkupSubject");
            this.textBoxMarkupSubject.Name = "textBoxMarkupSubject";
            this.textBoxMarkupSubject.TextChanged += new System.EventHandler(this.textBoxMarkupSubject_TextChanged);
            // 
            // labelMarkupSubject
            // 
            resources.ApplyResources(this.labelMarkupSubject, "labelMarkupSubject");
            this.labelMarkupSubject.Name = "labelMarkupSubject";
            // 
            // checkBoxMarkupsLocked
            // 
            resources.ApplyResources(this.checkBoxMarkupsLocked, "checkBoxMarkupsLocked");
            this.checkBoxMarkupsLocked.Checked = true;
            this.checkBoxMarkupsLocked.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxMarkupsLocked.Name = "checkBoxMarkupsLocked";
            this.checkBoxMarkupsLocked.UseVisualStyleBackColor = true;
            this.checkBoxMarkupsLocked.CheckedChanged += new System.EventHandler(this.checkBoxMarkupsLocked_CheckedChanged);
            // 
            // comboBoxApplyMarkups
            // 
            this.comboBoxApplyMarkups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxApplyMarkups.FormattingEnabled = true;
            this.comboBoxApplyMarkups.Items.AddRange(new object[] {
            resources.GetString("comboBoxApplyMarkups.Items"),
            resources.GetString("comboBoxApplyMarkups.Items1"),
            resources.GetString("comboBoxApplyMarkups.Items2"),
            resources.GetString("comboBoxApplyMarkups.Items3"),
            resources.GetString("comboBoxApplyMarkups.Items4")});
            resources.ApplyResources(this.comboBoxApplyMarkups, "comboBoxApplyMarkups");
            this.comboBoxApplyMarkups.Name = "comboBoxApplyMarkups";
            this.comboBoxApplyMarkups.SelectedIndexChanged += new System.EventHandler(this.comboBoxApplyMarkups_SelectedIndexChanged);
            // 
            // labelApplyMarkups
            // 
            resources.ApplyResources(this.labelApplyMarkups, "labelApplyMarkups");
            this.labelApplyMarkups.Name = "labelApplyMarkups";
            // 
            // buttonMarkupFillColor
            // 
            this.buttonMarkupFillColor.BackColor = System.Drawing.Color.Fuchsia;
            resources.ApplyResources(this.buttonMarkupFillColor, "buttonMarkupFillColor");
            this.buttonMarkupFillColor.Name = "buttonMarkupFillColor";
            this.buttonMarkupFillColor.UseVisualStyleBackColor = false;
            // 
            // labelFillColor
            // 
            resources.ApplyResources(this.labelFillColor, "labelFillColor");
            this.labelFillColor.Name = "labelFillColor";
            // 
            // buttonMarkupColor
            // 
            this.buttonMarkupColor.BackColor = System.Drawing.Color.Fuchsia;
            resources.ApplyResources(this.buttonMarkupColor, "buttonMarkupColor");
            this.buttonMarkupColor.Name = "buttonMarkupColor";
            this.buttonMarkupColor.UseVisualStyleBackColor = false;
            // 
            // labelMarkupColor
            // 
            resources.ApplyResources(this.labelMarkupColor, "labelMarkupColor");
            this.labelMarkupColor.Name = "labelMarkupColor";
            // 
            // labelMarkupOpacity
            // 
            resources.ApplyResources(this.labelMarkupOpacity, "labelMarkupOpacity");
            this.labelMarkupOpacity.Name = "labelMarkupOpacity";
            // 
            // numericUpDownMarkupOpacity
            // 
            this.numericUpDownMarkupOpacity.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownMarkupOpacity.ContextMenuStrip = this.contextMenuStripBlank;
            this.numericUpDownMarkupOpacity.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownMarkupOpacity, "numericUpDownMarkupOpacity");
            this.numericUpDownMarkupOpacity.Name = "numericUpDownMarkupOpacity";
            this.numericUpDownMarkupOpacity.Value = new decimal(new int[] {
            40,
            0,
            0,
            0});
            this.numericUpDownMarkupOpacity.ValueChanged += new System.EventHandler(this.numericUpDownMarkupOpacity_ValueChanged);
            // 
            // checkBoxCloudy
            // 
            resources.ApplyResources(this.checkBoxCloudy, "checkBoxCloudy");
            this.checkBoxCloudy.Checked = true;
            this.checkBoxCloudy.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCloudy.Name = "checkBoxCloudy";
            this.checkBoxCloudy.UseVisualStyleBackColor = true;
            this.checkBoxCloudy.CheckedChanged += new System.EventHandler(this.checkBoxCloudy_CheckedChanged);
            // 
            // folderBrowserDialogCustom
            // 
            resources.ApplyResources(this.folderBrowserDialogCustom, "folderBrowserDialogCustom");
            this.folderBrowserDialogCustom.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // DialogCompareDocsAdvanced
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxMarkupOptions);
            this.Controls.Add(this.groupBoxRendering);
            this.Controls.Add(this.buttonDefaults);
            this.Controls.Add(this.groupBoxConfiguration);
            this.Name = "DialogCompareDocsAdvanced";
            this.Load += new System.EventHandler(this.DialogCompareDocsAdvanced_Load);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxConfiguration, 0);
            this.Controls.SetChildIndex(this.buttonDefaults, 0);
            this.Controls.SetChildIndex(this.groupBoxRendering, 0);
            this.Controls.SetChildIndex(this.groupBoxMarkupOptions, 0);
            this.groupBoxConfiguration.ResumeLayout(false);
            this.groupBoxConfiguration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProximity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPixelDensity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGridSize)).EndInit();
            this.groupBoxRendering.ResumeLayout(false);
            this.groupBoxRendering.PerformLayout();
            this.groupBoxMarkupOptions.ResumeLayout(false);
            this.groupBoxMarkupOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarkupWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarkupOpacity)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        //================================================================================================================
        public DialogCompareDocsAdvanced(Redline pRedline)
        {
            // Must run first, because the lines that follow reach the settings manager through
            // m_oRedline.
            SetRedline(pRedline);

            // The current item is read before CreateTemporaryItem runs. TempItem is read only
            // after the temporary item exists.
            m_oCurrentItem = m_oRedline.ComparisonSettingsManager().CurrentItem;
            m_oRedline.ComparisonSettingsManager().CreateTemporaryItem();
            m_oTempItem = m_oRedline.ComparisonSettingsManager().TempItem;
            m_oHardCodedConfigCount = m_oRedline.ComparisonSettingsManager().HardCodedConfigs.Count;

            //initialize
            InitializeComponent();


            // Both colour drop-downs report the chosen colour through a callback, and the callback
            // stores it into the temporary item. Neither button has a Click handler of its own.
            Mirilix.Redline.DropDown.ColorDropDown.AttachButton(this.buttonMarkupColor,
                                                                   true, true, false,
                                                                   new ColorDropDownControl.ColorHandler(this.buttonMarkupColor_ColorSelected));


            Mirilix.Redline.DropDown.ColorDropDown.AttachButton(this.buttonMarkupFillColor,
                                                                   true, true, false,
                                                                   new ColorDropDownControl.ColorHandler(this.buttonMarkupFillColor_ColorSelected));


            // From here on, user edits made in the controls flow into m_oTempItem.
            m_bIgnoreEvents = false;
        }

        //================================================================================================================
        private void DialogCompareDocsAdvanced_Load(object sender, EventArgs e)
        {
            // The combo list must be built before setPreferenceValues. That method selects
            // m_oTempItem.CompareType as an index into this list, and an index past the end falls
            // back to 0.
            UpdateComboBoxDocType();
            setPreferenceValues();
            string sLabelText = Mirilix.Redline.Properties.Resources.LabelIgnoreMarginPt;
            // Margin and offset text boxes share one unit label. Their values go through
            // GetUnitsStyleInches, which shows centimetres only in metric mode.
            if (PreferenceKeg.ApplicationUnits == PreferenceKeg.UnitsEnu.Metric)
            {
                sLabelText = Mirilix.Redline.Properties.Resources.LabelIgnoreMarginCm;
            }
            this.labelOffsetUnits.Text = sLabelText;
            this.labelMarginUnits.Text = sLabelText;
            this.Text = Mirilix.Redline.Properties.Resources.CompareOptions;
        }

        //================================================================================================================
        private void setPreferenceValues()
        {
            // Blocks the handlers while every control is loaded from m_oTempItem. The *ToTrackBar
            // methods also check this flag, so here they only move sliders and labels.
            m_bIgnoreEvents = true;

            SensitivityToTrackBar(m_oTempItem.Sensitivity);
            PixelDensityToTrackBar(m_oTempItem.DensityThreshold);
            checkBoxAutoAlignment.Checked = m_oTempItem.CompareAutoAlign;
            // The proximity control's designer maximum is 9.
            numericUpDownProximity.Value = (decimal)m_oTempItem.ProxDetect;
            // Stored margins are in inches. In metric mode they are shown multiplied by 2.54; for
            // example, 0.5 inch is displayed as 1.27.
            textBoxMargin.Text = GetUnitsStyleInches(m_oTempItem.MarginIgnore, false).ToString();

            if (comboBoxDocType.SelectedIndex == 0)
            {
                buttonSaveCustomCompareSettings.Enabled = true;
            }
            else
            {
                buttonSaveCustomCompareSettings.Enabled = false;
            }

            // GridSize is a float, so this call resolves to the float overload. That overload
            // picks the nearest slider position and shows the exact size.
            TrackBarToGridSize(m_oTempItem.GridSize);
            textBoxOffsetX.Text = GetUnitsStyleInches(m_oTempItem.CompareOffsetX, false).ToString();
            textBoxOffsetY.Text = GetUnitsStyleInches(m_oTempItem.CompareOffsetY, false).ToString();
            // Selection is by exact text. A stored DPI that matches no entry leaves SelectedItem
            // null, which the next check replaces with the preference default.
            comboBoxDPI.SelectedItem = m_oTempItem.Dpi.ToString();
            checkBoxIncludeMarkups.Checked = m_oTempItem.RenderMarkups;
            if (comboBoxDPI.SelectedItem == null)
            {
                comboBoxDPI.SelectedItem = PreferenceKeg.CompareRenderDPI_Default.ToString();
            }

            buttonMarkupColor.BackColor = m_oTempItem.MarkupColor;
            buttonMarkupFillColor.BackColor = m_oTempItem.MarkupFillColor;

            // NumericUpDown.Value throws when the value lies outside Minimum..Maximum. An
            // out-of-range stored opacity is therefore reported and replaced by the default.
            try
            {
                numericUpDownMarkupOpacity.Value = (decimal)m_oTempItem.MarkupOpacity;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                numericUpDownMarkupOpacity.Value = (decimal)PreferenceKeg.CompareMarkupOpacity_Default;
            }

            try
            {
                // Same guard for the width; the designer maximum for this control is 12.
                numericUpDownMarkupWidth.Value = (decimal)m_oTempItem.MarkupWidth;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                numericUpDownMarkupWidth.Value = (decimal)PreferenceKeg.CompareMarkupWidth_Default;
            }

            checkBoxCloudy.Checked = m_oTempItem.MarkupCloud;
            checkBoxMarkupsLocked.Checked = m_oTempItem.MarkupLock;
            textBoxMarkupSubject.Text = m_oTempItem.MarkupSubject;
            // Changing the index raises comboBoxApplyMarkups_SelectedIndexChanged. Its enable and
            // disable logic runs even while the flag is raised, so the file-output controls match
            // the loaded item.
            comboBoxApplyMarkups.SelectedIndex = (int)m_oTempItem.MarkupApply;
            // Both radio buttons are set explicitly from the one boolean, so the pair always
            // agrees with UseCustomSavePath.
            radioButtonSaveNewSource.Checked = !m_oTempItem.UseCustomSavePath;
            radioButtonSaveNewCustom.Checked = m_oTempItem.UseCustomSavePath;

            textBoxFileSuffix.Text = m_oTempItem.FileSuffix;
            textBoxSaveMarkupFolder.Text = m_oTempItem.CustomSavePath;

            // CompareType doubles as the combo index. If it is beyond the list, the fixed entry is
            // selected; for example, with 5 entries a CompareType of 7 selects index 0.
            if (m_oTempItem.CompareType < comboBoxDocType.Items.Count)
            {
                comboBoxDocType.SelectedIndex = m_oTempItem.CompareType;
            }
            else
            {
                comboBoxDocType.SelectedIndex = 0;
            }

            // Only custom sets can be deleted. With 3 built-in configurations, indices 1 to 3 are
            // built-in and index 4 or higher enables the delete button.
            if (comboBoxDocType.SelectedIndex > m_oHardCodedConfigCount)
            {
                buttonDeleteCustomCompareSettings.Enabled = true;
            }
            else
            {
                buttonDeleteCustomCompareSettings.Enabled = false;
            }

            // Runs last so the asterisk and Save button reflect the item just loaded. Its dirty
            // branch already lowers m_bIgnoreEvents, so a control set after this call would write
            // back into the item.
            UseTempCompareSettings();

            m_bIgnoreEvents = false;
        }

        //================================================================================================================
        private void comboBoxDocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // get the selected settings item
            if (!m_bIgnoreEvents)
            {
                // Removes any asterisk first, so the name passed to SelectTempSetting below is the
                // plain entry name.
                CheckDirty();
                // Index 0 loads nothing: the temporary item keeps its values, and only saving it
                // as a new custom set is offered.
                if (comboBoxDocType.SelectedIndex == 0)
                {
                    buttonSaveCustomCompareSettings.Enabled = true;
                    buttonDeleteCustomCompareSettings.Enabled = false;
                }
                else
                {
                    // The manager builds a new temporary item for the chosen entry. The field must
                    // be fetched again before setPreferenceValues refills the controls from it.
                    m_oRedline.ComparisonSettingsManager().SelectTempSetting(comboBoxDocType.SelectedIndex, (string) comboBoxDocType.SelectedItem, true);
                    m_oTempItem = m_oRedline.ComparisonSettingsManager().TempItem;
                    // setPreferenceValues assigns SelectedIndex again, but it does so under
                    // m_bIgnoreEvents, so this handler does not recurse.
                    setPreferenceValues();
                }
            }
        }

        /// <summary>
        /// Replaces entries marked as modified with the unmarked name of the temporary item.
        /// </summary>
        private void CheckDirty()
        {
            // Every entry ending in "*" is renamed to the temporary item's name. This relies on
            // UpdateComboBoxDocType marking only the entry whose name equals m_oTempItem.Name; for
            // example, "Drawings*" becomes "Drawings".
            for (int i = 0; i < comboBoxDocType.Items.Count; i++)
            {
                if (comboBoxDocType.Items[i].ToString().EndsWith("*"))
                {
                    string sUnmodifyedName = m_oTempItem.Name;
                    comboBoxDocType.Items[i] = sUnmodifyedName;
                }
            }
        }

        //================================================================================================================
        private void buttonSaveCustomCompareSettings_Click(object sender, EventArgs e)
        {
            // On the fixed entry, an empty name is passed. Otherwise the displayed text is used,
            // and any dirty marker is removed from it next.
            string sName = comboBoxDocType.SelectedIndex > 0 ? comboBoxDocType.Text : "";

            if (sName != "" && sName.EndsWith("*"))
            {
                // Replace removes every asterisk, not only the trailing one.
                sName = sName.Replace("*", "");
            }

            bool bNew;
            string sNewSettingsName;
            int itemIndex = comboBoxDocType.SelectedIndex;
            // The manager gets this dialog as owner and decides whether a new set was created
            // (bNew) and under which name. Nothing in the combo changes when it returns false.
            if (m_oRedline.ComparisonSettingsManager().CreateNewCompareSettings(this, sName, itemIndex, out bNew, out sNewSettingsName))                
            {
                // Rebuilding and reselecting would otherwise fire
                // comboBoxDocType_SelectedIndexChanged and reload settings part-way through.
                m_bIgnoreEvents = true;
                if (bNew)
                {
                   comboBoxDocType.Items.Add(sNewSettingsName);
                }

                // The rebuild keeps only index 0 and re-reads all names from the manager. The
                // entry is then selected by its exact text; if no entry has that text, IndexOf
                // returns -1 and the selection is cleared.
                UpdateComboBoxDocType();
                comboBoxDocType.SelectedIndex = comboBoxDocType.Items.IndexOf(sNewSettingsName);
                buttonSaveCustomCompareSettings.Enabled = false;
                m_bIgnoreEvents = false;
            }
        }

        /// <summary>
        /// Enables saving when the temporary settings have been changed.
        /// </summary>
        private void UseTempCompareSettings()
        {
            // Called after every user edit. The dirty flag on the temporary item decides both the
            // asterisk marker and whether Save is offered.
            if (m_oTempItem.IsDirty)
            {
                // Rebuilding the list appends "*" to the dirty item's entry. The entry is then
                // reselected by CompareType under the flag, so the document-type handler does not
                // load a setting.
                if (comboBoxDocType.SelectedIndex > 0 && !comboBoxDocType.SelectedText.EndsWith("*"))
                {
                    m_bIgnoreEvents = true;
                    UpdateComboBoxDocType();
                    comboBoxDocType.SelectedIndex = m_oTempItem.CompareType;
                    m_bIgnoreEvents = false;
                }
                buttonSaveCustomCompareSettings.Enabled = true;
            }
            else
            {
                buttonSaveCustomCompareSettings.Enabled = false;
            }
        }

        //================================================================================================================
        private void buttonDeleteCustomCompareSettings_Click(object sender, EventArgs e)
        {
            // The fixed first entry is never deleted here.
            if (comboBoxDocType.SelectedIndex != 0)
            {
                DialogQuestion dialogQuestion = new DialogQuestion();
                dialogQuestion.SetupQuestion(
                    Mirilix.Redline.Properties.Resources.CompareCustomSettings, 
                    Mirilix.Redline.Properties.Resources.CustomDocTypeDeleteQuestion, 
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                if (dialogQuestion.ShowDialog(this) == DialogResult.Yes)
                {
                    // The displayed text is kept as is, because Items.Remove needs the exact
                    // entry, asterisk included. The manager receives the name with asterisks
                    // removed.
                    string sKey = comboBoxDocType.Text;
                    m_oRedline.ComparisonSettingsManager().DeleteCompareSettings(sKey.Replace("*", ""));
                    // Runs while SelectedIndex still points at the deleted entry's position,
                    // before the entry leaves the combo. The temporary item is then fetched again
                    // from the manager.
                    m_oRedline.ComparisonSettingsManager().SelectTempSetting(comboBoxDocType.SelectedIndex);
                    m_oTempItem = m_oRedline.ComparisonSettingsManager().TempItem;
                    comboBoxDocType.Items.Remove(sKey);
                    // Selecting index 0 under the flag avoids loading a setting for the fixed
                    // entry. The buttons are then set to match index 0.
                    m_bIgnoreEvents = true;
                    comboBoxDocType.SelectedIndex = 0;
                    buttonDeleteCustomCompareSettings.Enabled = false;
                    buttonSaveCustomCompareSettings.Enabled = true;
                    m_bIgnoreEvents = false;
                }
            }
        }

        /// <summary>
        /// Updates the combo box of doc types, with custom sets of set values.
        /// </summary>
        private void UpdateComboBoxDocType()
        {
            // Keeps the designer's fixed entry at index 0 and removes everything after it.
            while (comboBoxDocType.Items.Count > 1)
            {
                comboBoxDocType.Items.RemoveAt(1);
            }
            // Built-in names come first, so their indices are 1 to m_oHardCodedConfigCount. An
            // entry gets a "*" only when the temporary item is dirty and carries that name.
            foreach (string sItem in m_oRedline.ComparisonSettingsManager().HardCodedConfigs)
            {
                if (m_oTempItem.IsDirty && m_oTempItem.Name == sItem)
                {
                    comboBoxDocType.Items.Add(sItem + "*");
                }
                else
                {
                    comboBoxDocType.Items.Add(sItem);
                }
            }

            string asterischString;
            // Custom names already present, with or without "*", are skipped. For example,
            // built-in {"A","B"} and custom {"B","C"} with a dirty temporary item named "C" give
            // [fixed, "A", "B", "C*"].
            foreach (string sItem in m_oRedline.ComparisonSettingsManager().ComparisonSettingsItemNames)
            {
                asterischString = sItem + "*";
                if (!comboBoxDocType.Items.Contains(sItem) && !comboBoxDocType.Items.Contains(asterischString))
                {
                    if (m_oTempItem.IsDirty && m_oTempItem.Name == sItem)
                    {
                        comboBoxDocType.Items.Add(sItem + "*");
                    }
                    else
                    {
                        comboBoxDocType.Items.Add(sItem);
                    }
                }
            }
        }

        //================================================================================================================
        private void trackBarGridSize_Scroll(object sender, EventArgs e)
        {
            // Scroll fires for mouse or keyboard moves, not when code assigns Value. Passing the
            // int slider value picks the int overload, which writes the size into the item.
            TrackBarToGridSize(trackBarGridSize.Value);
            UseTempCompareSettings();
        }
        /// <summary>
        /// Maps a slider position to a grid size in inches and shows the matching resource label.
        /// This overload writes the item even while m_bIgnoreEvents is raised. Any position outside
        /// 0 to 6 falls back to a quarter inch.
        /// </summary>
        private void TrackBarToGridSize(int pValue)
        {
            // Translate track bar value into grid size
            switch(pValue)
            {
                case 0:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize1_8;
                    m_oTempItem.GridSize = 0.125f; // inch
                    break;
                case 1:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize1_4;
                    m_oTempItem.GridSize = 0.25f; // inch
                    break;
                case 2:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize1_2;
                    m_oTempItem.GridSize = 0.5f; // inch
                    break;
                case 3:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize1;
                    m_oTempItem.GridSize = 1.0f; // inch
                    break;
                case 4:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize2;
                    m_oTempItem.GridSize = 2.0f; // inch
                    break;
                case 5:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize3;
                    m_oTempItem.GridSize = 3.0f; // inch
                    break;
                case 6:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize4;
                    m_oTempItem.GridSize = 4.0f; // inch
                    break;
                default:
                    labelGridSizeValue.Text = Mirilix.Redline.Properties.Resources.GridSize1_4;
                    m_oTempItem.GridSize = 0.25f; // inch
                    break;
            }
        }
        /// <summary>
        /// Picks the smallest slider position whose size is at least pSize. For example, 0.3 gives
        /// position 2 (half inch), and anything above 3 gives position 6.
        /// </summary>
        internal void TrackBarToGridSize(float pSize)
        {
            // Set the trackbar value based on grid size
            if (pSize <= 0.125f)
            {
                trackBarGridSize.Value = 0;
            }
            else if (pSize <= 0.25f)
            {
                trackBarGridSize.Value = 1;
            }
            else if (pSize <= 0.5f)
            {
                trackBarGridSize.Value = 2;
            }
            else if (pSize <= 1f)
            {
                trackBarGridSize.Value = 3;
            }
            else if (pSize <= 2f)
            {
                trackBarGridSize.Value = 4;
            }
            else if (pSize <= 3f)
            {
                trackBarGridSize.Value = 5;
            }
            else
            {
                trackBarGridSize.Value = 6;
            }

            // While loading, the stored size is left exactly as it was, even when it falls between
            // slider steps.
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.GridSize = pSize; // inch
            }

            // Shows the exact size, not the rounded step; for example, 0.3 displays as "0.3" plus
            // the inches label. After a user scroll, the resource label from the int overload is
            // shown instead.
            labelGridSizeValue.Text = ((string)pSize.ToString() + " " + Mirilix.Redline.Properties.Resources.LabelInches);
        }

        //================================================================================================================
        private void trackBarPixelDensity_Scroll(object sender, EventArgs e)
        {
            // The int overload stores a threshold taken from its table, then the dirty state is
            // refreshed.
            TrackBarToPixelDensity(trackBarPixelDensity.Value);
            UseTempCompareSettings();
        }
        /// <summary>
        /// Maps slider positions 0 to 20 to increasing pixel thresholds. The steps widen as the
        /// position rises, from 2-pixel steps at the low end to 25-pixel steps at the top. This
        /// overload always writes to the item.
        /// </summary>
        private void TrackBarToPixelDensity(int pValue)
        {
            // Translate from track bar value into density threshold (0 thru 255)
            switch (pValue)
            {
                case 0:
                    m_oTempItem.DensityThreshold = 2;
                    break;
                case 1:
                    m_oTempItem.DensityThreshold = 4;
                    break;
                case 2:
                    m_oTempItem.DensityThreshold = 6;
                    break;
                case 3:
                    m_oTempItem.DensityThreshold = 8;
                    break;
                case 4:
                    m_oTempItem.DensityThreshold = 10;
                    break;
                case 5:
                    m_oTempItem.DensityThreshold = 12;
                    break;
                case 6:
                    m_oTempItem.DensityThreshold = 16;
                    break;
                case 7:
                    m_oTempItem.DensityThreshold = 20;
                    break;
                case 8:
                    m_oTempItem.DensityThreshold = 26;
                    break;
                case 9:
                    m_oTempItem.DensityThreshold = 32;
                    break;
                case 10:
                    m_oTempItem.DensityThreshold = 38;
                    break;
                case 11:
                    m_oTempItem.DensityThreshold = 44;
                    break;
                case 12:
                    m_oTempItem.DensityThreshold = 50;
                    break;
                case 13:
                    m_oTempItem.DensityThreshold = 62;
                    break;
                case 14:
                    m_oTempItem.DensityThreshold = 75;
                    break;
                case 15:
                    m_oTempItem.DensityThreshold = 87;
                    break;
                case 16:
                    m_oTempItem.DensityThreshold = 100;
                    break;
                case 17:
                    m_oTempItem.DensityThreshold = 125;
                    break;
                case 18:
                    m_oTempItem.DensityThreshold = 150;
                    break;
                case 19:
                    m_oTempItem.DensityThreshold = 175;
                    break;
                case 20:
                    m_oTempItem.DensityThreshold = 200;
                    break;
                // Positions outside 0 to 20 fall back to the preference default threshold.
                default:
                    m_oTempItem.DensityThreshold = PreferenceKeg.CompareDensity_Default;
                    break;
            }

            // Display value in label
            labelDensityValue.Text = String.Format("{0} {1}", m_oTempItem.DensityThreshold.ToString(), Mirilix.Redline.Properties.Resources.LabelPixels);
        }
        /// <summary>
        /// Picks the smallest position whose threshold is at least pValue. For example, 14 gives
        /// position 6 (threshold 16), and anything above 175 gives position 20.
        /// </summary>
        internal void PixelDensityToTrackBar(int pValue)
         {
            // Translate the value into a trackbar value
            if (pValue <= 2)
            {
                trackBarPixelDensity.Value = 0;
            }
            else if (pValue <= 4)
            {
                trackBarPixelDensity.Value = 1;
            }
            else if (pValue <= 6)
            {
                trackBarPixelDensity.Value = 2;
            }
            else if (pValue <= 8)
            {
                trackBarPixelDensity.Value = 3;
            }
            else if (pValue <= 10)
            {
                trackBarPixelDensity.Value = 4;
            }
            else if (pValue <= 12)
            {
                trackBarPixelDensity.Value = 5;
            }
            else if (pValue <= 16)
            {
                trackBarPixelDensity.Value = 6;
            }
            else if (pValue <= 20)
            {
                trackBarPixelDensity.Value = 7;
            }
            else if (pValue <= 26)
            {
                trackBarPixelDensity.Value = 8;
            }
            else if (pValue <= 32)
            {
                trackBarPixelDensity.Value = 9;
            }
            else if (pValue <= 38)
            {
                trackBarPixelDensity.Value = 10;
            }
            else if (pValue <= 44)
            {
                trackBarPixelDensity.Value = 11;
            }
            else if (pValue <= 50)
            {
                trackBarPixelDensity.Value = 12;
            }
            else if (pValue <= 62)
            {
                trackBarPixelDensity.Value = 13;
            }
            else if (pValue <= 75)
            {
                trackBarPixelDensity.Value = 14;
            }
            else if (pValue <= 87)
            {
                trackBarPixelDensity.Value = 15;
            }
            else if (pValue <= 100)
            {
                trackBarPixelDensity.Value = 16;
            }
            else if (pValue <= 125)
            {
                trackBarPixelDensity.Value = 17;
            }
            else if (pValue <= 150)
            {
                trackBarPixelDensity.Value = 18;
            }
            else if (pValue <= 175)
            {
                trackBarPixelDensity.Value = 19;
            }
            else
            {
                trackBarPixelDensity.Value = 20;
            }

            // While loading, an in-between stored threshold such as 14 is kept unchanged rather
            // than being rounded to the slider step.
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.DensityThreshold = pValue;
            }

            // Shows the given value, not the step value, so a stored 14 displays as 14 even though
            // the slider sits at the 16 position.
            labelDensityValue.Text = String.Format("{0} {1}", ((string)pValue.ToString()), Mirilix.Redline.Properties.Resources.LabelPixels);
        }

        //================================================================================================================
        private void trackBarSensitivity_Scroll(object sender, EventArgs e)
        {
            // Unlike the grid and density sliders, sensitivity has no value label to refresh.
            TrackBarToSensitivity(trackBarSensitivity.Value);
            UseTempCompareSettings();
        }
        /// <summary>
        /// The mapping is inverted: raising the slider lowers the stored value. For example,
        /// position 6 stores 212 and position 21 stores 100. Positions outside 0 to 40 fall back to
        /// 40.
        /// </summary>
        private void TrackBarToSensitivity(int pValue)
        {
            // Convert from track bar value to sensitivity
            switch (pValue)
            {
                case 0:
                    m_oTempItem.Sensitivity = 250;
                    break;
                case 1:
                    m_oTempItem.Sensitivity = 244;
                    break;
                case 2:
                    m_oTempItem.Sensitivity = 237;
                    break;
                case 3:
                    m_oTempItem.Sensitivity = 231;
                    break;
                case 4:
                    m_oTempItem.Sensitivity = 225;
                    break;
                case 5:
                    m_oTempItem.Sensitivity = 218;
                    break;
                case 6:
                    m_oTempItem.Sensitivity = 212;
                    break;
                case 7:
                    m_oTempItem.Sensitivity = 206;
                    break;
                case 8:
                    m_oTempItem.Sensitivity = 200;
                    break;
                case 9:
                    m_oTempItem.Sensitivity = 194;
                    break;
                case 10:
                    m_oTempItem.Sensitivity = 188;
                    break;
                case 11:
                    m_oTempItem.Sensitivity = 181;
                    break;
                case 12:
                    m_oTempItem.Sensitivity = 175;
                    break;
                case 13:
                    m_oTempItem.Sensitivity = 169;
                    break;
                case 14:
                    m_oTempItem.Sensitivity = 162;
                    break;
                case 15:
                    m_oTempItem.Sensitivity = 156;
                    break;
                case 16:
                    m_oTempItem.Sensitivity = 150;
                    break;
                case 17:
                    m_oTempItem.Sensitivity = 140;
                    break;
                case 18:
                    m_oTempItem.Sensitivity = 130;
                    break;
                case 19:
                    m_oTempItem.Sensitivity = 120;
                    break;
                case 20:
                    m_oTempItem.Sensitivity = 110;
                    break;
                case 21:
                    m_oTempItem.Sensitivity = 100;
                    break;
                case 22:
                    m_oTempItem.Sensitivity = 90;
                    break;
                case 23:
                    m_oTempItem.Sensitivity = 81;
                    break;
                case 24:
                    m_oTempItem.Sensitivity = 72;
                    break;
                case 25:
                    m_oTempItem.Sensitivity = 64;
                    break;
                case 26:
                    m_oTempItem.Sensitivity = 57;
                    break;
                case 27:
                    m_oTempItem.Sensitivity = 50;
                    break;
                case 28:
                    m_oTempItem.Sensitivity = 45;
                    break;
                case 29:
                    m_oTempItem.Sensitivity = 40;
                    break;
                case 30:
                    m_oTempItem.Sensitivity = 35;
                    break;
                case 31:
                    m_oTempItem.Sensitivity = 30;
                    break;
                case 32:
                    m_oTempItem.Sensitivity = 25;
                    break;
                case 33:
                    m_oTempItem.Sensitivity = 22;
                    break;
                case 34:
                    m_oTempItem.Sensitivity = 18;
                    break;
                case 35:
                    m_oTempItem.Sensitivity = 15;
                    break;
                case 36:
                    m_oTempItem.Sensitivity = 12;
                    break;
                case 37:
                    m_oTempItem.Sensitivity = 8;
                    break;
                case 38:
                    m_oTempItem.Sensitivity = 4;
                    break;
                case 39:
                    m_oTempItem.Sensitivity = 2;
                    break;
                case 40:
                    m_oTempItem.Sensitivity = 1;
                    break;
                default:
                    m_oTempItem.Sensitivity = 40;
                    break;
            }
        }

        /// <summary>
        /// Picks the highest position whose table value is at least pSensitivity. For example, 100
        /// gives position 21, 95 also gives 21, and anything above 244 gives position 0.
        /// </summary>
        internal void SensitivityToTrackBar(int pSensitivity)
        {
            if (pSensitivity <= 1)
            {
                trackBarSensitivity.Value = 40;
            }
            else if (pSensitivity <= 2)
            {
                trackBarSensitivity.Value = 39;
            }
            else if (pSensitivity <= 4)
            {
                trackBarSensitivity.Value = 38;
            }
            else if (pSensitivity <= 8)
            {
                trackBarSensitivity.Value = 37;
            }
            else if (pSensitivity <= 12)
            {
                trackBarSensitivity.Value = 36;
            }
            else if (pSensitivity <= 15)
            {
                trackBarSensitivity.Value = 35;
            }
            else if (pSensitivity <= 18)
            {
                trackBarSensitivity.Value = 34;
            }
            else if (pSensitivity <= 22)
            {
                trackBarSensitivity.Value = 33;
            }
            else if (pSensitivity <= 25)
            {
                trackBarSensitivity.Value = 32;
            }
            else if (pSensitivity <= 30)
            {
                trackBarSensitivity.Value = 31;
            }
            else if (pSensitivity <= 35)
            {
                trackBarSensitivity.Value = 30;
            }
            else if (pSensitivity <= 40)
            {
                trackBarSensitivity.Value = 29;
            }
            else if (pSensitivity <= 45)
            {
                trackBarSensitivity.Value = 28;
            }
            else if (pSensitivity <= 50)
            {
                trackBarSensitivity.Value = 27;
            }
            else if (pSensitivity <= 57)
            {
                trackBarSensitivity.Value = 26;
            }
            else if (pSensitivity <= 64)
            {
                trackBarSensitivity.Value = 25;
            }
            else if (pSensitivity <= 72)
            {
                trackBarSensitivity.Value = 24;
            }
            else if (pSensitivity <= 81)
            {
                trackBarSensitivity.Value = 23;
            }
            else if (pSensitivity <= 90)
            {
                trackBarSensitivity.Value = 22;
            }
            else if (pSensitivity <= 100)
            {
                trackBarSensitivity.Value = 21;
            }
            else if (pSensitivity <= 110)
            {
                trackBarSensitivity.Value = 20;
            }
            else if (pSensitivity <= 120)
            {
                trackBarSensitivity.Value = 19;
            }
            else if (pSensitivity <= 130)
            {
                trackBarSensitivity.Value = 18;
            }
            else if (pSensitivity <= 140)
            {
                trackBarSensitivity.Value = 17;
            }
            else if (pSensitivity <= 150)
            {
                trackBarSensitivity.Value = 16;
            }
            else if (pSensitivity <= 156)
            {
                trackBarSensitivity.Value = 15;
            }
            else if (pSensitivity <= 162)
            {
                trackBarSensitivity.Value = 14;
            }
            else if (pSensitivity <= 169)
            {
                trackBarSensitivity.Value = 13;
            }
            else if (pSensitivity <= 175)
            {
                trackBarSensitivity.Value = 12;
            }
            else if (pSensitivity <= 181)
            {
                trackBarSensitivity.Value = 11;
            }
            else if (pSensitivity <= 188)
            {
                trackBarSensitivity.Value = 10;
            }
            else if (pSensitivity <= 194)
            {
                trackBarSensitivity.Value = 9;
            }
            else if (pSensitivity <= 200)
            {
                trackBarSensitivity.Value = 8;
            }
            else if (pSensitivity <= 206)
            {
                trackBarSensitivity.Value = 7;
            }
            else if (pSensitivity <= 212)
            {
                trackBarSensitivity.Value = 6;
            }
            else if (pSensitivity <= 218)
            {
                trackBarSensitivity.Value = 5;
            }
            else if (pSensitivity <= 225)
            {
                trackBarSensitivity.Value = 4;
            }
            else if (pSensitivity <= 231)
            {
                trackBarSensitivity.Value = 3;
            }
            else if (pSensitivity <= 237)
            {
                trackBarSensitivity.Value = 2;
            }
            else if (pSensitivity <= 244)
            {
                trackBarSensitivity.Value = 1;
            }
            else
            {
                trackBarSensitivity.Value = 0;
            }

            // As with the other sliders, the exact stored value survives a load even when it falls
            // between table entries.
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.Sensitivity = pSensitivity;
            }
        }

        //================================================================================================================
        private void comboBoxDPI_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection, SelectedItem is null and int.Parse throws. That case, like any
            // text that is not a number, stores 72.
            if (!m_bIgnoreEvents)
            {
                try
                {
                    m_oTempItem.Dpi = int.Parse((string)comboBoxDPI.SelectedItem);
                }
                catch
                {
                    m_oTempItem.Dpi = 72;
                }
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void checkBoxAutoAlignment_CheckedChanged(object sender, EventArgs e)
        {
            // The offset boxes are enabled or disabled even while the flag is raised, so a loaded
            // item with auto-align set shows its offsets greyed out.
            textBoxOffsetX.Enabled = !checkBoxAutoAlignment.Checked;
            textBoxOffsetY.Enabled = !checkBoxAutoAlignment.Checked;

            if (!m_bIgnoreEvents)
            {
                m_oTempItem.CompareAutoAlign = checkBoxAutoAlignment.Checked;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        // Only Allow Number Keys and Arrow Keys in TextBox
        private void textBoxDecimal_KeyDown(object sender, KeyEventArgs e)
        {
            // Margin input: digits and a decimal point only, no minus sign.
            if (!isValidKey(e, true, false))
            {
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Offset input allows a minus sign as well, just like textBoxDecimalNegative_KeyDown used
        /// by the Y offset.
        /// </summary>
        private void textBoxOffsetX_KeyDown(object sender, KeyEventArgs e)
        {
            if (!isValidKey(e, true, true))
            {
                e.SuppressKeyPress = true;
            }
        }

        private void textBoxDecimalNegative_KeyDown(object sender, KeyEventArgs e)
        {
            if (!isValidKey(e, true, true))
            {
                e.SuppressKeyPress = true;
            }
        }

        //================================================================================================================
        private void textBoxMargin_TextChanged(object sender, EventArgs e)
        {
            // Text that float.Parse rejects, such as an empty box or a lone ".", stores the
            // preference default margin. In metric mode the typed centimetres are divided by 2.54;
            // for example, "2.54" stores 1 inch.
            if (!m_bIgnoreEvents)
            {
                try
                {
                    m_oTempItem.MarginIgnore = GetUnitsStyleInches(float.Parse(textBoxMargin.Text), true);
                }
                catch
                {
                    m_oTempItem.MarginIgnore = PreferenceKeg.CompareMarginIgnore_Default;
                }
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void textBoxOffsetX_TextChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                try
                {
                    // A minus sign is allowed only as the first character. The first one found
                    // after position 0 is removed; for example, "1-2" becomes "12".
                    if (textBoxOffsetX.Text.Contains("-") && textBoxOffsetX.Text.Length > 1)
                    {
                        char[] chars = textBoxOffsetX.Text.ToCharArray();
                        for (int i = 1; i < chars.Length; i++)
                        {
                            if (chars[i] == '-')
                            {
                                // Assigning Text raises this handler again, and that nested run
                                // parses and stores the cleaned value. Any further misplaced minus
                                // signs are removed one per nested run.
                                textBoxOffsetX.Text = textBoxOffsetX.Text.Remove(i, 1);
                                break;
                            }
                        }
                    }
                    // Parse failures, such as a lone "-", fall back to the preference default X
                    // offset.
                    m_oTempItem.CompareOffsetX = GetUnitsStyleInches(float.Parse(textBoxOffsetX.Text), true);
                }
                catch
                {
                    m_oTempItem.CompareOffsetX = PreferenceKeg.CompareOffsetX_Default;
                }
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void textBoxOffsetY_TextChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                try
                {
                    // Same minus-sign handling as the X offset, followed by the same parse, with a
                    // fallback to the default Y offset.
                    if (textBoxOffsetY.Text.Contains("-") && textBoxOffsetY.Text.Length > 1)
                    {
                        char[] chars = textBoxOffsetY.Text.ToCharArray();
                        for (int i = 1; i < chars.Length; i++)
                        {
                            if (chars[i] == '-')
                            {
                                textBoxOffsetY.Text = textBoxOffsetY.Text.Remove(i, 1);
                                break;
                            }
                        }
                    }                    
                    m_oTempItem.CompareOffsetY = GetUnitsStyleInches(float.Parse(textBoxOffsetY.Text), true);
                }
                catch
                {
                    m_oTempItem.CompareOffsetY = PreferenceKeg.CompareOffsetY_Default;
                }
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void numericUpDownProximity_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                // The designer gives this control no decimal places, so the cast to int loses
                // nothing.
                m_oTempItem.ProxDetect = (int)numericUpDownProximity.Value;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void buttonMarkupColor_ColorSelected(Color pColor)
        {
            // Invoked by the colour drop-down attached in the constructor when the user picks a
            // markup colour.
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.MarkupColor = pColor;
                UseTempCompareSettings();
            }
        }
        /// <summary>
        /// Same as the markup colour callback, but for the fill colour.
        /// </summary>
        private void buttonMarkupFillColor_ColorSelected(Color pColor)
        {
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.MarkupFillColor = pColor;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void comboBoxApplyMarkups_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 or 1 enables the suffix and the save-location choice, and the folder
            // controls follow the custom radio button. Indices 2 to 4 disable all of them, which
            // also skips the suffix checks in buttonOK_Click.
            if (comboBoxApplyMarkups.SelectedIndex < 2)
            {
                textBoxFileSuffix.Enabled = true;
                radioButtonSaveNewCustom.Enabled = radioButtonSaveNewSource.Enabled = true;
                textBoxSaveMarkupFolder.Enabled = buttonBrowseSaveMarkupFolder.Enabled = radioButtonSaveNewCustom.Checked;
            }
            else
            {
                textBoxFileSuffix.Enabled = false;
                radioButtonSaveNewCustom.Enabled = radioButtonSaveNewSource.Enabled = false;
                textBoxSaveMarkupFolder.Enabled = buttonBrowseSaveMarkupFolder.Enabled = false;
            }

            // The enabled states above are updated even during a load; only the stored value is
            // guarded by the flag.
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.MarkupApply = (ComparisonSettingsItem.MarkupApplyEnu)comboBoxApplyMarkups.SelectedIndex;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void radioButtonSaveNewMarkupPath_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so one switch runs it twice. Each run stores
            // the custom button's state, so the result is the same either way.
            textBoxSaveMarkupFolder.Enabled = radioButtonSaveNewCustom.Checked;
            buttonBrowseSaveMarkupFolder.Enabled = radioButtonSaveNewCustom.Checked;

            if (!m_bIgnoreEvents)
            {
                m_oTempItem.UseCustomSavePath = radioButtonSaveNewCustom.Checked;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void buttonBrowseSaveMarkupFolder_Click(object sender, EventArgs e)
        {
            // A remembered folder that no longer exists is cleared, so the browser does not start
            // from a missing path.
            if(folderBrowserDialogCustom.SelectedPath != null && !Directory.Exists(folderBrowserDialogCustom.SelectedPath))
            {
                folderBrowserDialogCustom.SelectedPath = null;
            }
            if (folderBrowserDialogCustom.ShowDialog(this) == DialogResult.OK)
            {
                // The path is written to the item only when the user confirms with OK; cancelling
                // leaves both the text box and the item unchanged.
                textBoxSaveMarkupFolder.Text = folderBrowserDialogCustom.SelectedPath;
                m_oTempItem.CustomSavePath = textBoxSaveMarkupFolder.Text;

                UseTempCompareSettings();
            }
        }

        private void textBoxSaveMarkupFolder_KeyDown(object sender, KeyEventArgs e)
        {           
            // Every key is suppressed, so the folder path can change only through the browse
            // button. The text box has no TextChanged handler.
            e.SuppressKeyPress = true;           
        }

        //================================================================================================================
        private void checkBoxIncludeMarkups_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.RenderMarkups = checkBoxIncludeMarkups.Checked;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void numericUpDownMarkupOpacity_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                // Opacity moves in steps of 10 and is stored as a whole number.
                m_oTempItem.MarkupOpacity = (int)numericUpDownMarkupOpacity.Value;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void numericUpDownMarkupWidth_ValueChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                // The control shows one decimal place, so values such as 1.5 pass through the
                // decimal-to-float cast.
                m_oTempItem.MarkupWidth = (float)(decimal)numericUpDownMarkupWidth.Value;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void textBoxMarkupSubject_TextChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.MarkupSubject = textBoxMarkupSubject.Text;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void checkBoxCloudy_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.MarkupCloud = checkBoxCloudy.Checked;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void checkBoxMarkupsLocked_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.MarkupLock = checkBoxMarkupsLocked.Checked;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void textBoxFileSuffix_TextChanged(object sender, EventArgs e)
        {
            if (!m_bIgnoreEvents)
            {
                m_oTempItem.FileSuffix = textBoxFileSuffix.Text;
                UseTempCompareSettings();
            }
        }

        //================================================================================================================
        private void buttonDefaults_Click(object sender, EventArgs e)
        {
            // After the reset, the controls are refilled, and setPreferenceValues ends with
            // UseTempCompareSettings, which updates the asterisk and Save button.
            m_oTempItem.ResetToDefaults();

            setPreferenceValues();
        }

        #region OK Button and Checking Functions
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Each failed check shows a warning and returns before the manager is touched.
            // ShowWarningDialog also keeps the dialog open.
            if (textBoxMarkupSubject.Text == "")
            {
                ShowWarningDialog(Mirilix.Redline.Properties.Resources.WarningMarkupSubjectNeedsText);
                return;
            }
            // The suffix is checked only while its box is enabled, which happens when the apply
            // option index is below 2.
            if (textBoxFileSuffix.Enabled)
            {
                if (textBoxFileSuffix.Text == "")
                {
                    ShowWarningDialog(Mirilix.Redline.Properties.Resources.WarningNeedFileSuffix);
                    return;
                }
                else if (isInvlaidString(textBoxFileSuffix.Text))
                {
                    ShowWarningDialog(Mirilix.Redline.Properties.Resources.WarningInvalidFileSuffix);
                    return;
                }

            }
            // A custom save location needs a folder, and the folder can only be set through the
            // browse button.
            if (radioButtonSaveNewCustom.Checked && textBoxSaveMarkupFolder.Text == ""){
                ShowWarningDialog(Mirilix.Redline.Properties.Resources.WarningNeedMarkupFolder);
                return;
            }

            // Only after all checks pass does the manager adopt the temporary item and persist its
            // settings.
            m_oRedline.ComparisonSettingsManager().UseTempCompareSettings();
            m_oRedline.ComparisonSettingsManager().Save();
        }

        /// <summary>
        /// Accepts digits from the main row and the numpad, Backspace, Delete, and the Left and
        /// Right arrows. A decimal point or minus sign is accepted only when the matching flag is
        /// set. Any key held with Shift is refused, which also blocks the symbols typed on the
        /// digit row.
        /// </summary>
        private bool isValidKey(KeyEventArgs e, bool pDecimal, bool pNegative)
        {
            if (e.Shift)
            {
                return false;
            }
            // Lets you use backspace and delete
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                return true;
            }
            // Let's you use the arrow keys
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                return true;
            }
            // Lets you use the Decimal Point
            if (pDecimal)
            {
                // 190 and 110 are the Keys.OemPeriod and Keys.Decimal codes.
                if (e.KeyValue == 190 || e.KeyValue == 110) // Regular Decimal and Numpad
                {
                    return true;
                }
            }
            // Lets you use the negative
            if (pNegative)
            {
                // 109 and 189 are the Keys.Subtract and Keys.OemMinus codes.
                if (e.KeyValue == 109 || e.KeyValue == 189) // Numpad and Regular Minus
                {
                    return true;
                }
            }
            // 48 to 57 are Keys.D0 to Keys.D9, and 96 to 105 are Keys.NumPad0 to Keys.NumPad9.
            if (e.KeyValue >= 48 && e.KeyValue <= 57) // Allow Digits
            {
                return true;
            }
            if (e.KeyValue >= 96 && e.KeyValue <= 105) // Allow Digits for numpad
            {
                return true;
            }

            return false;
        }

        private bool isInvlaidString(string str)
        {
            // True as soon as any character is one that Path.GetInvalidFileNameChars reports. An
            // empty string returns false, but buttonOK_Click rejects an empty suffix before
            // calling this.
            List<char> invalidChars = new List<char>(Path.GetInvalidFileNameChars());
            for (int i = 0; i < str.Length; i++)
            {
                if (invalidChars.Contains(str[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private void ShowWarningDialog(string pMessage)
        {
            DialogMessage dialog = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Warn, pMessage);
            dialog.ShowDialog(this);
            // Resetting the form's DialogResult to None keeps the dialog from closing on this OK
            // click.
            DialogResult = System.Windows.Forms.DialogResult.None;
        }

        /// <summary>
        /// Metric mode treats the displayed value as centimetres: pToInches divides by 2.54 (5.08
        /// becomes 2), otherwise the value is multiplied (1 becomes 2.54). In any other unit mode
        /// the value is returned unchanged.
        /// </summary>
        private float GetUnitsStyleInches(float pValue, bool pToInches)
        {
            if (PreferenceKeg.ApplicationUnits == PreferenceKeg.UnitsEnu.Metric)
            {
                float factor = 2.54f;
                if (pToInches)
                {
                    return (pValue = pValue / factor);
                }
                else
                {
                    return (pValue = pValue * factor);
                }
            }

            return pValue;
        }

        #endregion
    }
}
