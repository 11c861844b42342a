namespace Mirilix.Windows.Dialogs.Layers
{
    partial class DialogAddDocumentLayerItem
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogAddDocumentLayerItem));
            this.groupBoxLayer = new System.Windows.Forms.GroupBox();
            this.comboBoxExistingLayerName = new System.Windows.Forms.ComboBox();
            this.textBoxNewLayerName = new System.Windows.Forms.TextBox();
            this.radioButtonUseSourceLayers = new System.Windows.Forms.RadioButton();
            this.radioButtonExisting = new System.Windows.Forms.RadioButton();
            this.radioButtonCreateNew = new System.Windows.Forms.RadioButton();
            this.labelLayerName = new System.Windows.Forms.Label();
            this.buttonBrowseDocument = new System.Windows.Forms.Button();
            this.comboBoxDocument = new System.Windows.Forms.ComboBox();
            this.labelDocument = new System.Windows.Forms.Label();
            this.groupBoxAppearance = new System.Windows.Forms.GroupBox();
            this.labelOpacityPercent = new System.Windows.Forms.Label();
            this.buttonSelectRegion = new System.Windows.Forms.Button();
            this.buttonBackgroundColor = new System.Windows.Forms.Button();
            this.numericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
            this.comboBoxBlend = new System.Windows.Forms.ComboBox();
            this.buttonColor = new System.Windows.Forms.Button();
            this.labelBackground = new System.Windows.Forms.Label();
            this.labelOpacity = new System.Windows.Forms.Label();
            this.labelBlend = new System.Windows.Forms.Label();
            this.labelColor = new System.Windows.Forms.Label();
            this.groupBoxPosition = new System.Windows.Forms.GroupBox();
            this.labelAlignmentSet = new System.Windows.Forms.Label();
            this.buttonClearAlignment = new System.Windows.Forms.Button();
            this.comboBoxOffsetYFrom = new System.Windows.Forms.ComboBox();
            this.labelFromY = new System.Windows.Forms.Label();
            this.labelOffsetYUnits = new System.Windows.Forms.Label();
            this.numericUpDownOffsetY = new System.Windows.Forms.NumericUpDown();
            this.labelOffsetY = new System.Windows.Forms.Label();
            this.comboBoxOffsetXFrom = new System.Windows.Forms.ComboBox();
            this.labelFromX = new System.Windows.Forms.Label();
            this.comboBoxOffsetUnits = new System.Windows.Forms.ComboBox();
            this.numericUpDownOffsetX = new System.Windows.Forms.NumericUpDown();
            this.labelOffsetX = new System.Windows.Forms.Label();
            this.comboBoxScaleRelative = new System.Windows.Forms.ComboBox();
            this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
            this.labelScale = new System.Windows.Forms.Label();
            this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
            this.labelRotation = new System.Windows.Forms.Label();
            this.buttonReset = new System.Windows.Forms.Button();
            this.groupBoxLayer.SuspendLayout();
            this.groupBoxAppearance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.groupBoxPosition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // comboBoxPages
            // 
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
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
            // groupBoxLayer
            // 
            resources.ApplyResources(this.groupBoxLayer, "groupBoxLayer");
            this.groupBoxLayer.Controls.Add(this.comboBoxExistingLayerName);
            this.groupBoxLayer.Controls.Add(this.textBoxNewLayerName);
            this.groupBoxLayer.Controls.Add(this.radioButtonUseSourceLayers);
            this.groupBoxLayer.Controls.Add(this.radioButtonExisting);
            this.groupBoxLayer.Controls.Add(this.radioButtonCreateNew);
            this.groupBoxLayer.Controls.Add(this.labelLayerName);
            this.groupBoxLayer.Controls.Add(this.buttonBrowseDocument);
            this.groupBoxLayer.Controls.Add(this.comboBoxDocument);
            this.groupBoxLayer.Controls.Add(this.labelDocument);
            this.groupBoxLayer.Name = "groupBoxLayer";
            this.groupBoxLayer.TabStop = false;
            // 
            // comboBoxExistingLayerName
            // 
            this.comboBoxExistingLayerName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExistingLayerName.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxExistingLayerName, "comboBoxExistingLayerName");
            this.comboBoxExistingLayerName.Name = "comboBoxExistingLayerName";
            this.comboBoxExistingLayerName.SelectedIndexChanged += new System.EventHandler(this.comboBoxExistingLayerName_SelectedIndexChanged);
            // 
            // textBoxNewLayerName
            // 
            resources.ApplyResources(this.textBoxNewLayerName, "textBoxNewLayerName");
            this.textBoxNewLayerName.Name = "textBoxNewLayerName";
            this.textBoxNewLayerName.TextChanged += new System.EventHandler(this.textBoxNewLayerName_TextChanged);
            // 
            // radioButtonUseSourceLayers
            // 
            resources.ApplyResources(this.radioButtonUseSourceLayers, "radioButtonUseSourceLayers");
            this.radioButtonUseSourceLayers.Name = "radioButtonUseSourceLayers";
            this.radioButtonUseSourceLayers.TabStop = true;
            this.radioButtonUseSourceLayers.UseVisualStyleBackColor = true;
            this.radioButtonUseSourceLayers.CheckedChanged += new System.EventHandler(this.radioButtonCreateNew_CheckedChanged);
            // 
            // radioButtonExisting
            // 
            resources.ApplyResources(this.radioButtonExisting, "radioButtonExisting");
            this.radioButtonExisting.Name = "radioButtonExisting";
            this.radioButtonExisting.TabStop = true;
            this.radioButtonExisting.UseVisualStyleBackColor = true;
            this.radioButtonExisting.CheckedChanged += new System.EventHandler(this.radioButtonCreateNew_CheckedChanged);
            // 
            // radioButtonCreateNew
            // 
            resources.ApplyResources(this.radioButtonCreateNew, "radioButtonCreateNew");
            this.radioButtonCreateNew.Name = "radioButtonCreateNew";
            this.radioButtonCreateNew.TabStop = true;
            this.radioButtonCreateNew.UseVisualStyleBackColor = true;
            this.radioButtonCreateNew.CheckedChanged += new System.EventHandler(this.radioButtonCreateNew_CheckedChanged);
            // 
            // labelLayerName
            // 
            resources.ApplyResources(this.labelLayerName, "labelLayerName");
            this.labelLayerName.Name = "labelLayerName";
            // 
            // buttonBrowseDocument
            // 
            resources.ApplyResources(this.buttonBrowseDocument, "buttonBrowseDocument");
            this.buttonBrowseDocument.Name = "buttonBrowseDocument";
            this.buttonBrowseDocument.UseVisualStyleBackColor = true;
            this.buttonBrowseDocument.Click += new System.EventHandler(this.buttonBrowseDocument_Click);
            // 
            // comboBoxDocument
            // 
            resources.ApplyResources(this.comboBoxDocument, "comboBoxDocument");
            this.comboBoxDocument.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDocument.DropDownWidth = 450;
            this.comboBoxDocument.FormattingEnabled = true;
            this.comboBoxDocument.Name = "comboBoxDocument";
            this.comboBoxDocument.SelectedIndexChanged += new System.EventHandler(this.comboBoxDocument_SelectedIndexChanged);
            // 
            // labelDocument
            // 
            resources.ApplyResources(this.labelDocument, "labelDocument");
            this.labelDocument.Name = "labelDocument";
            // 
            // groupBoxAppearance
            // 
            resources.ApplyResources(this.groupBoxAppearance, "groupBoxAppearance");
            this.groupBoxAppearance.Controls.Add(this.labelOpacityPercent);
            this.groupBoxAppearance.Controls.Add(this.buttonSelectRegion);
            this.groupBoxAppearance.Controls.Add(this.buttonBackgroundColor);
            this.groupBoxAppearance.Controls.Add(this.numericUpDownOpacity);
            this.groupBoxAppearance.Controls.Add(this.comboBoxBlend);
            this.groupBoxAppearance.Controls.Add(this.buttonColor);
            this.groupBoxAppearance.Controls.Add(this.labelBackground);
            this.groupBoxAppearance.Controls.Add(this.labelOpacity);
            this.groupBoxAppearance.Controls.Add(this.labelBlend);
            this.groupBoxAppearance.Controls.Add(this.labelColor);
            this.groupBoxAppearance.Name = "groupBoxAppearance";
            this.groupBoxAppearance.TabStop = false;
            // 
            // labelOpacityPercent
            // 
            resources.ApplyResources(this.labelOpacityPercent, "labelOpacityPercent");
            this.labelOpacityPercent.Name = "labelOpacityPercent";
            // 
            // buttonSelectRegion
            // 
            resources.ApplyResources(this.buttonSelectRegion, "buttonSelectRegion");
            this.buttonSelectRegion.Name = "buttonSelectRegion";
            this.buttonSelectRegion.UseVisualStyleBackColor = true;
            this.buttonSelectRegion.Click += new System.EventHandler(this.buttonSelectRegion_Click);
            // 
            // buttonBackgroundColor
            // 
            resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
            this.buttonBackgroundColor.Name = "buttonBackgroundColor";
            this.buttonBackgroundColor.UseVisualStyleBackColor = true;
            // 
            // numericUpDownOpacity
            // 
            resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
            this.numericUpDownOpacity.Name = "numericUpDownOpacity";
            this.numericUpDownOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownOpacity.ValueChanged += new System.EventHandler(this.numericUpDownOpacity_ValueChanged);
            // 
            // comboBoxBlend
            // 
            this.comboBoxBlend.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBlend.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxBlend, "comboBoxBlend");
            this.comboBoxBlend.Name = "comboBoxBlend";
            this.comboBoxBlend.SelectedIndexChanged += new System.EventHandler(this.comboBoxBlend_SelectedIndexChanged);
            // 
            // buttonColor
            // 
            resources.ApplyResources(this.buttonColor, "buttonColor");
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.UseVisualStyleBackColor = true;
            // 
            // labelBackground
            // 
            resources.ApplyResources(this.labelBackground, "labelBackground");
            this.labelBackground.Name = "labelBackground";
            // 
            // labelOpacity
            // 
            resources.ApplyResources(this.labelOpacity, "labelOpacity");
            this.labelOpacity.Name = "labelOpacity";
            // 
            // labelBlend
            // 
            resources.ApplyResources(this.labelBlend, "labelBlend");
            this.labelBlend.Name = "labelBlend";
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
            this.labelColor.Name = "labelColor";
            // 
            // groupBoxPosition
            // 
            resources.ApplyResources(this.groupBoxPosition, "groupBoxPosition");
            this.groupBoxPosition.Controls.Add(this.labelAlignmentSet);
            this.groupBoxPosition.Controls.Add(this.buttonClearAlignment);
            this.groupBoxPosition.Controls.Add(this.comboBoxOffsetYFrom);
            this.groupBoxPosition.Controls.Add(this.labelFromY);
            this.groupBoxPosition.Controls.Add(this.labelOffsetYUnits);
            this.groupBoxPosition.Controls.Add(this.numericUpDownOffsetY);
            this.groupBoxPosition.Controls.Add(this.labelOffsetY);
            this.groupBoxPosition.Controls.Add(this.comboBoxOffsetXFrom);
            this.groupBoxPosition.Controls.Add(this.labelFromX);
            this.groupBoxPosition.Controls.Add(this.comboBoxOffsetUnits);
            this.groupBoxPosition.Controls.Add(this.numericUpDownOffsetX);
            this.groupBoxPosition.Controls.Add(this.labelOffsetX);
            this.groupBoxPosition.Controls.Add(this.comboBoxScaleRelative);
            this.groupBoxPosition.Controls.Add(this.numericUpDownScale);
            this.groupBoxPosition.Controls.Add(this.labelScale);
            this.groupBoxPosition.Controls.Add(this.numericUpDownRotation);
            this.groupBoxPosition.Controls.Add(this.labelRotation);
            this.groupBoxPosition.Name = "groupBoxPosition";
            this.groupBoxPosition.TabStop = false;
            // 
            // labelAlignmentSet
            // 
            resources.ApplyResources(this.labelAlignmentSet, "labelAlignmentSet");
            this.labelAlignmentSet.Name = "labelAlignmentSet";
            // 
            // buttonClearAlignment
            // 
            resources.ApplyResources(this.buttonClearAlignment, "buttonClearAlignment");
            this.buttonClearAlignment.Name = "buttonClearAlignment";
            this.buttonClearAlignment.UseVisualStyleBackColor = true;
            this.buttonClearAlignment.Click += new System.EventHandler(this.buttonClearAlignment_Click);
            // 
            // comboBoxOffsetYFrom
            // 
            this.comboBoxOffsetYFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOffsetYFrom.FormattingEnabled = true;
            this.comboBoxOffsetYFrom.Items.AddRange(new object[] {
            resources.GetString("comboBoxOffsetYFrom.Items"),
            resources.GetString("comboBoxOffsetYFrom.Items1"),
            resources.GetString("comboBoxOffsetYFrom.Items2")});
            resources.ApplyResources(this.comboBoxOffsetYFrom, "comboBoxOffsetYFrom");
            this.comboBoxOffsetYFrom.Name = "comboBoxOffsetYFrom";
            this.comboBoxOffsetYFrom.SelectedIndexChanged += new System.EventHandler(this.comboBoxOffsetYFrom_SelectedIndexChanged);
            // 
            // labelFromY
            // 
            resources.ApplyResources(this.labelFromY, "labelFromY");
            this.labelFromY.Name = "labelFromY";
            // 
            // labelOffsetYUnits
            // 
            resources.ApplyResources(this.labelOffsetYUnits, "labelOffsetYUnits");
            this.labelOffsetYUnits.Name = "labelOffsetYUnits";
            // 
            // numericUpDownOffsetY
            // 
            this.numericUpDownOffsetY.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownOffsetY, "numericUpDownOffsetY");
            this.numericUpDownOffsetY.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
            this.numericUpDownOffsetY.Minimum = new decimal(new int[] {
            50000,
            0,
            0,
            -2147483648});
            this.numericUpDownOffsetY.Name = "numericUpDownOffsetY";
            this.numericUpDownOffsetY.ValueChanged += new System.EventHandler(this.numericUpDownOffsetY_ValueChanged);
            // 
            // labelOffsetY
            // 
            resources.ApplyResources(this.labelOffsetY, "labelOffsetY");
            this.labelOffsetY.Name = "labelOffsetY";
            // 
            // comboBoxOffsetXFrom
            // 
            this.comboBoxOffsetXFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOffsetXFrom.FormattingEnabled = true;
            this.comboBoxOffsetXFrom.Items.AddRange(new object[] {
            resources.GetString("comboBoxOffsetXFrom.Items"),
            resources.GetString("comboBoxOffsetXFrom.Items1"),
            resources.GetString("comboBoxOffsetXFrom.Items2")});
            resources.ApplyResources(this.comboBoxOffsetXFrom, "comboBoxOffsetXFrom");
            this.comboBoxOffsetXFrom.Name = "comboBoxOffsetXFrom";
            this.comboBoxOffsetXFrom.SelectedIndexChanged += new System.EventHandler(this.comboBoxOffsetXFrom_SelectedIndexChanged);
            // 
            // labelFromX
            // 
            resources.ApplyResources(this.labelFromX, "labelFromX");
            this.labelFromX.Name = "labelFromX";
            // 
            // comboBoxOffsetUnits
            // 
            this.comboBoxOffsetUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOffsetUnits.FormattingEnabled = true;
            this.comboBoxOffsetUnits.Items.AddRange(new object[] {
            resources.GetString("comboBoxOffsetUnits.Items"),
            resources.GetString("comboBoxOffsetUnits.Items1"),
            resources.GetString("comboBoxOffsetUnits.Items2"),
            resources.GetString("comboBoxOffsetUnits.Items3"),
            resources.GetString("comboBoxOffsetUnits.Items4"),
            resources.GetString("comboBoxOffsetUnits.Items5")});
            resources.ApplyResources(this.comboBoxOffsetUnits, "comboBoxOffsetUnits");
            this.comboBoxOffsetUnits.Name = "comboBoxOffsetUnits";
            this.comboBoxOffsetUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxOffsetUnits_SelectedIndexChanged);
            // 
            // numericUpDownOffsetX
            // 
            this.numericUpDownOffsetX.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownOffsetX, "numericUpDownOffsetX");
            this.numericUpDownOffsetX.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
            this.numericUpDownOffsetX.Minimum = new decimal(new int[] {
            50000,
            0,
            0,
            -2147483648});
            this.numericUpDownOffsetX.Name = "numericUpDownOffsetX";
            this.numericUpDownOffsetX.ValueChanged += new System.EventHandler(this.numericUpDownOffsetX_ValueChanged);
            // 
            // labelOffsetX
            // 
            resources.ApplyResources(this.labelOffsetX, "labelOffsetX");
            this.labelOffsetX.Name = "labelOffsetX";
            // 
            // comboBoxScaleRelative
            // 
            this.comboBoxScaleRelative.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScaleRelative.FormattingEnabled = true;
            this.comboBoxScaleRelative.Items.AddRange(new object[] {
            resources.GetString("comboBoxScaleRelative.Items"),
            resources.GetString("comboBoxScaleRelative.Items1")});
            resources.ApplyResources(this.comboBoxScaleRelative, "comboBoxScaleRelative");
            this.comboBoxScaleRelative.Name = "comboBoxScaleRelative";
            this.comboBoxScaleRelative.SelectedIndexChanged += new System.EventHandler(this.comboBoxScaleRelative_SelectedIndexChanged);
            // 
            // numericUpDownScale
            // 
            this.numericUpDownScale.DecimalPlaces = 2;
            this.numericUpDownScale.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownScale, "numericUpDownScale");
            this.numericUpDownScale.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownScale.Name = "numericUpDownScale";
            this.numericUpDownScale.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownScale.ValueChanged += new System.EventHandler(this.numericUpDownScale_ValueChanged);
            // 
            // labelScale
            // 
            resources.ApplyResources(this.labelScale, "labelScale");
            this.labelScale.Name = "labelScale";
            // 
            // numericUpDownRotation
            // 
            this.numericUpDownRotation.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
            this.numericUpDownRotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numericUpDownRotation.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
            this.numericUpDownRotation.Name = "numericUpDownRotation";
            this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
            // 
            // labelRotation
            // 
            resources.ApplyResources(this.labelRotation, "labelRotation");
            this.labelRotation.Name = "labelRotation";
            // 
            // buttonReset
            // 
            resources.ApplyResources(this.buttonReset, "buttonReset");
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // DialogAddDocumentLayerItem
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.groupBoxLayer);
            this.Controls.Add(this.groupBoxAppearance);
            this.Controls.Add(this.groupBoxPosition);
            this.Name = "DialogAddDocumentLayerItem";
            this.Controls.SetChildIndex(this.groupBoxPosition, 0);
            this.Controls.SetChildIndex(this.groupBoxAppearance, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.groupBoxLayer, 0);
            this.Controls.SetChildIndex(this.buttonReset, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.groupBoxLayer.ResumeLayout(false);
            this.groupBoxLayer.PerformLayout();
            this.groupBoxAppearance.ResumeLayout(false);
            this.groupBoxAppearance.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            this.groupBoxPosition.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxLayer;
        private System.Windows.Forms.TextBox textBoxNewLayerName;
        private System.Windows.Forms.RadioButton radioButtonUseSourceLayers;
        private System.Windows.Forms.RadioButton radioButtonExisting;
        private System.Windows.Forms.RadioButton radioButtonCreateNew;
        private System.Windows.Forms.Label labelLayerName;
        private System.Windows.Forms.Button buttonBrowseDocument;
        private System.Windows.Forms.ComboBox comboBoxDocument;
        private System.Windows.Forms.Label labelDocument;
        private System.Windows.Forms.GroupBox groupBoxAppearance;
        private System.Windows.Forms.GroupBox groupBoxPosition;
        private System.Windows.Forms.ComboBox comboBoxExistingLayerName;
        private System.Windows.Forms.Button buttonBackgroundColor;
        private System.Windows.Forms.NumericUpDown numericUpDownOpacity;
        private System.Windows.Forms.ComboBox comboBoxBlend;
        private System.Windows.Forms.Button buttonColor;
        private System.Windows.Forms.Label labelBackground;
        private System.Windows.Forms.Label labelOpacity;
        private System.Windows.Forms.Label labelBlend;
        private System.Windows.Forms.Label labelColor;
        private System.Windows.Forms.ComboBox comboBoxOffsetYFrom;
        private System.Windows.Forms.Label labelFromY;
        private System.Windows.Forms.Label labelOffsetYUnits;
        private System.Windows.Forms.NumericUpDown numericUpDownOffsetY;
        private System.Windows.Forms.Label labelOffsetY;
        private System.Windows.Forms.ComboBox comboBoxOffsetXFrom;
        private System.Windows.Forms.Label labelFromX;
        private System.Windows.Forms.ComboBox comboBoxOffsetUnits;
        private System.Windows.Forms.NumericUpDown numericUpDownOffsetX;
        private System.Windows.Forms.Label labelOffsetX;
        private System.Windows.Forms.ComboBox comboBoxScaleRelative;
        private System.Windows.Forms.NumericUpDown numericUpDownScale;
        private System.Windows.Forms.Label labelScale;
        private System.Windows.Forms.NumericUpDown numericUpDownRotation;
        private System.Windows.Forms.Label labelRotation;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Label labelAlignmentSet;
        private System.Windows.Forms.Button buttonClearAlignment;
        private System.Windows.Forms.Button buttonSelectRegion;
        private System.Windows.Forms.Label labelOpacityPercent;
    }
}
