namespace Mirilix.Tab
{
	partial class SwPageSetupTab
	{
		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.comboBoxPageSetup = new System.Windows.Forms.ComboBox();
			this.labelPageSetup = new System.Windows.Forms.Label();
			this.buttonManage = new System.Windows.Forms.Button();
			this.buttonSaveGlobal = new System.Windows.Forms.Button();
			this.groupBoxPaperMargins = new System.Windows.Forms.GroupBox();
			this.labelTop = new System.Windows.Forms.Label();
			this.labelBottom = new System.Windows.Forms.Label();
			this.labelLeft = new System.Windows.Forms.Label();
			this.labelRight = new System.Windows.Forms.Label();
			this.textBoxTop = new SelviDex.PushbuttonTextBox();
			this.textBoxBottom = new SelviDex.PushbuttonTextBox();
			this.textBoxLeft = new SelviDex.PushbuttonTextBox();
			this.textBoxRight = new SelviDex.PushbuttonTextBox();
			this.checkBoxUseStandardMargins = new System.Windows.Forms.CheckBox();
			this.groupBoxDrawingColor = new System.Windows.Forms.GroupBox();
			this.radioButtonAutomatic = new System.Windows.Forms.RadioButton();
			this.radioButtonColorGrayScale = new System.Windows.Forms.RadioButton();
			this.radioButtonBlackAndWhite = new System.Windows.Forms.RadioButton();
			this.groupBoxPaperSize = new System.Windows.Forms.GroupBox();
			this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
			this.labelWidth = new System.Windows.Forms.Label();
			this.labelHeight = new System.Windows.Forms.Label();
			this.textBoxWidth = new SelviDex.PushbuttonTextBox();
			this.textBoxHeight = new SelviDex.PushbuttonTextBox();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.groupBoxLineWeights = new System.Windows.Forms.GroupBox();
			this.labelThin = new System.Windows.Forms.Label();
			this.labelNormal = new System.Windows.Forms.Label();
			this.labelThick = new System.Windows.Forms.Label();
			this.labelThick2 = new System.Windows.Forms.Label();
			this.labelThick3 = new System.Windows.Forms.Label();
			this.labelThick4 = new System.Windows.Forms.Label();
			this.labelThick5 = new System.Windows.Forms.Label();
			this.labelThick6 = new System.Windows.Forms.Label();
			this.textBoxThin = new SelviDex.PushbuttonTextBox();
			this.textBoxNormal = new SelviDex.PushbuttonTextBox();
			this.textBoxThick = new SelviDex.PushbuttonTextBox();
			this.textBoxThick2 = new SelviDex.PushbuttonTextBox();
			this.textBoxThick3 = new SelviDex.PushbuttonTextBox();
			this.textBoxThick4 = new SelviDex.PushbuttonTextBox();
			this.textBoxThick5 = new SelviDex.PushbuttonTextBox();
			this.textBoxThick6 = new SelviDex.PushbuttonTextBox();
			this.buttonResetLineWeights = new System.Windows.Forms.Button();
			this.groupBoxScale = new System.Windows.Forms.GroupBox();
			this.groupBoxDrawings = new System.Windows.Forms.GroupBox();
			this.checkBoxScaleToFit = new System.Windows.Forms.CheckBox();
			this.labelDrawingScale = new System.Windows.Forms.Label();
			this.numericUpDownDrawingScale = new System.Windows.Forms.NumericUpDown();
			this.labelDrawingsPercentSign = new System.Windows.Forms.Label();
			this.groupBoxPartsAssemblies = new System.Windows.Forms.GroupBox();
			this.checkBoxPrintWindow = new System.Windows.Forms.CheckBox();
			this.labelPartsAssembliesScale = new System.Windows.Forms.Label();
			this.numericUpDownPartAssScale = new System.Windows.Forms.NumericUpDown();
			this.labelPartsAssembliesPercentSign = new System.Windows.Forms.Label();
			this.groupBoxPaperMargins.SuspendLayout();
			this.groupBoxDrawingColor.SuspendLayout();
			this.groupBoxPaperSize.SuspendLayout();
			this.groupBoxLineWeights.SuspendLayout();
			this.groupBoxScale.SuspendLayout();
			this.groupBoxDrawings.SuspendLayout();
			this.groupBoxPartsAssemblies.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDrawingScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPartAssScale)).BeginInit();
			this.SuspendLayout();
			// 
			// labelPageSetup
			// 
			this.labelPageSetup.AutoSize = true;
			this.labelPageSetup.Location = new System.Drawing.Point(8, 11);
			this.labelPageSetup.Name = "labelPageSetup";
			this.labelPageSetup.Size = new System.Drawing.Size(70, 13);
			this.labelPageSetup.TabIndex = 0;
			// 
			// comboBoxPageSetup
			// 
			this.comboBoxPageSetup.Location = new System.Drawing.Point(96, 8);
			this.comboBoxPageSetup.Name = "comboBoxPageSetup";
			this.comboBoxPageSetup.Size = new System.Drawing.Size(200, 21);
			this.comboBoxPageSetup.TabIndex = 1;
			this.comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSetup.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSetup_SelectedIndexChanged);
			// 
			// buttonSaveGlobal
			// 
			this.buttonSaveGlobal.Location = new System.Drawing.Point(302, 7);
			this.buttonSaveGlobal.Name = "buttonSaveGlobal";
			this.buttonSaveGlobal.Size = new System.Drawing.Size(75, 23);
			this.buttonSaveGlobal.TabIndex = 2;
			this.buttonSaveGlobal.Click += new System.EventHandler(this.buttonSaveGlobal_Click);
			// 
			// buttonManage
			// 
			this.buttonManage.Location = new System.Drawing.Point(383, 7);
			this.buttonManage.Name = "buttonManage";
			this.buttonManage.Size = new System.Drawing.Size(75, 23);
			this.buttonManage.TabIndex = 3;
			this.buttonManage.Click += new System.EventHandler(this.buttonManage_Click);
			// 
			// groupBoxPaperMargins
			// 
			this.groupBoxPaperMargins.Controls.Add(this.labelTop);
			this.groupBoxPaperMargins.Controls.Add(this.textBoxTop);
			this.groupBoxPaperMargins.Controls.Add(this.labelBottom);
			this.groupBoxPaperMargins.Controls.Add(this.textBoxBottom);
			this.groupBoxPaperMargins.Controls.Add(this.labelLeft);
			this.groupBoxPaperMargins.Controls.Add(this.textBoxLeft);
			this.groupBoxPaperMargins.Controls.Add(this.labelRight);
			this.groupBoxPaperMargins.Controls.Add(this.textBoxRight);
			this.groupBoxPaperMargins.Controls.Add(this.checkBoxUseStandardMargins);
			this.groupBoxPaperMargins.Location = new System.Drawing.Point(8, 36);
			this.groupBoxPaperMargins.Name = "groupBoxPaperMargins";
			this.groupBoxPaperMargins.Size = new System.Drawing.Size(220, 150);
			this.groupBoxPaperMargins.TabIndex = 4;
			this.groupBoxPaperMargins.TabStop = false;
			// 
			// labelTop
			// 
			this.labelTop.AutoSize = true;
			this.labelTop.Location = new System.Drawing.Point(8, 23);
			this.labelTop.Name = "labelTop";
			this.labelTop.Size = new System.Drawing.Size(50, 13);
			this.labelTop.TabIndex = 0;
			// 
			// textBoxTop
			// 
			this.textBoxTop.Location = new System.Drawing.Point(100, 20);
			this.textBoxTop.Name = "textBoxTop";
			this.textBoxTop.Size = new System.Drawing.Size(80, 20);
			this.textBoxTop.TabIndex = 1;
			this.textBoxTop.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxTop.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelBottom
			// 
			this.labelBottom.AutoSize = true;
			this.labelBottom.Location = new System.Drawing.Point(8, 49);
			this.labelBottom.Name = "labelBottom";
			this.labelBottom.Size = new System.Drawing.Size(50, 13);
			this.labelBottom.TabIndex = 2;
			// 
			// textBoxBottom
			// 
			this.textBoxBottom.Location = new System.Drawing.Point(100, 46);
			this.textBoxBottom.Name = "textBoxBottom";
			this.textBoxBottom.Size = new System.Drawing.Size(80, 20);
			this.textBoxBottom.TabIndex = 3;
			this.textBoxBottom.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxBottom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelLeft
			// 
			this.labelLeft.AutoSize = true;
			this.labelLeft.Location = new System.Drawing.Point(8, 75);
			this.labelLeft.Name = "labelLeft";
			this.labelLeft.Size = new System.Drawing.Size(50, 13);
			this.labelLeft.TabIndex = 4;
			// 
			// textBoxLeft
			// 
			this.textBoxLeft.Location = new System.Drawing.Point(100, 72);
			this.textBoxLeft.Name = "textBoxLeft";
			this.textBoxLeft.Size = new System.Drawing.Size(80, 20);
			this.textBoxLeft.TabIndex = 5;
			this.textBoxLeft.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxLeft.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelRight
			// 
			this.labelRight.AutoSize = true;
			this.labelRight.Location = new System.Drawing.Point(8, 101);
			this.labelRight.Name = "labelRight";
			this.labelRight.Size = new System.Drawing.Size(50, 13);
			this.labelRight.TabIndex = 6;
			// 
			// textBoxRight
			// 
			this.textBoxRight.Location = new System.Drawing.Point(100, 98);
			this.textBoxRight.Name = "textBoxRight";
			this.textBoxRight.Size = new System.Drawing.Size(80, 20);
			this.textBoxRight.TabIndex = 7;
			this.textBoxRight.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxRight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// checkBoxUseStandardMargins
			// 
			this.checkBoxUseStandardMargins.Location = new System.Drawing.Point(8, 124);
			this.checkBoxUseStandardMargins.Name = "checkBoxUseStandardMargins";
			this.checkBoxUseStandardMargins.Size = new System.Drawing.Size(200, 17);
			this.checkBoxUseStandardMargins.TabIndex = 8;
			this.checkBoxUseStandardMargins.CheckedChanged += new System.EventHandler(this.checkBoxUseStandardMargins_CheckedChanged);
			// 
			// groupBoxDrawingColor
			// 
			this.groupBoxDrawingColor.Controls.Add(this.radioButtonAutomatic);
			this.groupBoxDrawingColor.Controls.Add(this.radioButtonColorGrayScale);
			this.groupBoxDrawingColor.Controls.Add(this.radioButtonBlackAndWhite);
			this.groupBoxDrawingColor.Location = new System.Drawing.Point(8, 192);
			this.groupBoxDrawingColor.Name = "groupBoxDrawingColor";
			this.groupBoxDrawingColor.Size = new System.Drawing.Size(220, 96);
			this.groupBoxDrawingColor.TabIndex = 5;
			this.groupBoxDrawingColor.TabStop = false;
			// 
			// radioButtonAutomatic
			// 
			this.radioButtonAutomatic.Location = new System.Drawing.Point(8, 20);
			this.radioButtonAutomatic.Name = "radioButtonAutomatic";
			this.radioButtonAutomatic.Size = new System.Drawing.Size(200, 17);
			this.radioButtonAutomatic.TabIndex = 0;
			// 
			// radioButtonColorGrayScale
			// 
			this.radioButtonColorGrayScale.Location = new System.Drawing.Point(8, 44);
			this.radioButtonColorGrayScale.Name = "radioButtonColorGrayScale";
			this.radioButtonColorGrayScale.Size = new System.Drawing.Size(200, 17);
			this.radioButtonColorGrayScale.TabIndex = 1;
			// 
			// radioButtonBlackAndWhite
			// 
			this.radioButtonBlackAndWhite.Location = new System.Drawing.Point(8, 68);
			this.radioButtonBlackAndWhite.Name = "radioButtonBlackAndWhite";
			this.radioButtonBlackAndWhite.Size = new System.Drawing.Size(200, 17);
			this.radioButtonBlackAndWhite.TabIndex = 2;
			// 
			// groupBoxPaperSize
			// 
			this.groupBoxPaperSize.Controls.Add(this.comboBoxPaperSize);
			this.groupBoxPaperSize.Controls.Add(this.labelWidth);
			this.groupBoxPaperSize.Controls.Add(this.textBoxWidth);
			this.groupBoxPaperSize.Controls.Add(this.labelHeight);
			this.groupBoxPaperSize.Controls.Add(this.textBoxHeight);
			this.groupBoxPaperSize.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPaperSize.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPaperSize.Location = new System.Drawing.Point(8, 294);
			this.groupBoxPaperSize.Name = "groupBoxPaperSize";
			this.groupBoxPaperSize.Size = new System.Drawing.Size(220, 130);
			this.groupBoxPaperSize.TabIndex = 6;
			this.groupBoxPaperSize.TabStop = false;
			// 
			// comboBoxPaperSize
			// 
			this.comboBoxPaperSize.Location = new System.Drawing.Point(8, 20);
			this.comboBoxPaperSize.Name = "comboBoxPaperSize";
			this.comboBoxPaperSize.Size = new System.Drawing.Size(200, 21);
			this.comboBoxPaperSize.TabIndex = 0;
			this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPaperSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPaperSize_SelectedIndexChanged);
			// 
			// labelWidth
			// 
			this.labelWidth.AutoSize = true;
			this.labelWidth.Location = new System.Drawing.Point(8, 50);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(50, 13);
			this.labelWidth.TabIndex = 1;
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.Location = new System.Drawing.Point(100, 47);
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size(80, 20);
			this.textBoxWidth.TabIndex = 2;
			this.textBoxWidth.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelHeight
			// 
			this.labelHeight.AutoSize = true;
			this.labelHeight.Location = new System.Drawing.Point(8, 76);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(50, 13);
			this.labelHeight.TabIndex = 3;
			// 
			// textBoxHeight
			// 
			this.textBoxHeight.Location = new System.Drawing.Point(100, 73);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new System.Drawing.Size(80, 20);
			this.textBoxHeight.TabIndex = 4;
			this.textBoxHeight.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// radioButtonPortrait
			// 
			this.radioButtonPortrait.Location = new System.Drawing.Point(8, 102);
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.Size = new System.Drawing.Size(95, 17);
			this.radioButtonPortrait.TabIndex = 5;
			// 
			// radioButtonLandscape
			// 
			this.radioButtonLandscape.Location = new System.Drawing.Point(110, 102);
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.Size = new System.Drawing.Size(100, 17);
			this.radioButtonLandscape.TabIndex = 6;
			// 
			// groupBoxLineWeights
			// 
			this.groupBoxLineWeights.Controls.Add(this.labelThin);
			this.groupBoxLineWeights.Controls.Add(this.textBoxThin);
			this.groupBoxLineWeights.Controls.Add(this.labelNormal);
			this.groupBoxLineWeights.Controls.Add(this.textBoxNormal);
			this.groupBoxLineWeights.Controls.Add(this.labelThick);
			this.groupBoxLineWeights.Controls.Add(this.textBoxThick);
			this.groupBoxLineWeights.Controls.Add(this.labelThick2);
			this.groupBoxLineWeights.Controls.Add(this.textBoxThick2);
			this.groupBoxLineWeights.Controls.Add(this.labelThick3);
			this.groupBoxLineWeights.Controls.Add(this.textBoxThick3);
			this.groupBoxLineWeights.Controls.Add(this.labelThick4);
			this.groupBoxLineWeights.Controls.Add(this.textBoxThick4);
			this.groupBoxLineWeights.Controls.Add(this.labelThick5);
			this.groupBoxLineWeights.Controls.Add(this.textBoxThick5);
			this.groupBoxLineWeights.Controls.Add(this.labelThick6);
			this.groupBoxLineWeights.Controls.Add(this.textBoxThick6);
			this.groupBoxLineWeights.Controls.Add(this.buttonResetLineWeights);
			this.groupBoxLineWeights.Location = new System.Drawing.Point(236, 36);
			this.groupBoxLineWeights.Name = "groupBoxLineWeights";
			this.groupBoxLineWeights.Size = new System.Drawing.Size(220, 250);
			this.groupBoxLineWeights.TabIndex = 7;
			this.groupBoxLineWeights.TabStop = false;
			// 
			// labelThin
			// 
			this.labelThin.AutoSize = true;
			this.labelThin.Location = new System.Drawing.Point(8, 23);
			this.labelThin.Name = "labelThin";
			this.labelThin.Size = new System.Drawing.Size(50, 13);
			this.labelThin.TabIndex = 0;
			// 
			// textBoxThin
			// 
			this.textBoxThin.Location = new System.Drawing.Point(100, 20);
			this.textBoxThin.Name = "textBoxThin";
			this.textBoxThin.Size = new System.Drawing.Size(80, 20);
			this.textBoxThin.TabIndex = 1;
			this.textBoxThin.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxThin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelNormal
			// 
			this.labelNormal.AutoSize = true;
			this.labelNormal.Location = new System.Drawing.Point(8, 49);
			this.labelNormal.Name = "labelNormal";
			this.labelNormal.Size = new System.Drawing.Size(50, 13);
			this.labelNormal.TabIndex = 2;
			// 
			// textBoxNormal
			// 
			this.textBoxNormal.Location = new System.Drawing.Point(100, 46);
			this.textBoxNormal.Name = "textBoxNormal";
			this.textBoxNormal.Size = new System.Drawing.Size(80, 20);
			this.textBoxNormal.TabIndex = 3;
			this.textBoxNormal.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxNormal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelThick
			// 
			this.labelThick.AutoSize = true;
			this.labelThick.Location = new System.Drawing.Point(8, 75);
			this.labelThick.Name = "labelThick";
			this.labelThick.Size = new System.Drawing.Size(50, 13);
			this.labelThick.TabIndex = 4;
			// 
			// textBoxThick
			// 
			this.textBoxThick.Location = new System.Drawing.Point(100, 72);
			this.textBoxThick.Name = "textBoxThick";
			this.textBoxThick.Size = new System.Drawing.Size(80, 20);
			this.textBoxThick.TabIndex = 5;
			this.textBoxThick.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxThick.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelThick2
			// 
			this.labelThick2.AutoSize = true;
			this.labelThick2.Location = new System.Drawing.Point(8, 101);
			this.labelThick2.Name = "labelThick2";
			this.labelThick2.Size = new System.Drawing.Size(50, 13);
			this.labelThick2.TabIndex = 6;
			// 
			// textBoxThick2
			// 
			this.textBoxThick2.Location = new System.Drawing.Point(100, 98);
			this.textBoxThick2.Name = "textBoxThick2";
			this.textBoxThick2.Size = new System.Drawing.Size(80, 20);
			this.textBoxThick2.TabIndex = 7;
			this.textBoxThick2.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxThick2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelThick3
			// 
			this.labelThick3.AutoSize = true;
			this.labelThick3.Location = new System.Drawing.Point(8, 127);
			this.labelThick3.Name = "labelThick3";
			this.labelThick3.Size = new System.Drawing.Size(50, 13);
			this.labelThick3.TabIndex = 8;
			// 
			// textBoxThick3
			// 
			this.textBoxThick3.Location = new System.Drawing.Point(100, 124);
			this.textBoxThick3.Name = "textBoxThick3";
			this.textBoxThick3.Size = new System.Drawing.Size(80, 20);
			this.textBoxThick3.TabIndex = 9;
			this.textBoxThick3.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxThick3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelThick4
			// 
			this.labelThick4.AutoSize = true;
			this.labelThick4.Location = new System.Drawing.Point(8, 153);
			this.labelThick4.Name = "labelThick4";
			this.labelThick4.Size = new System.Drawing.Size(50, 13);
			this.labelThick4.TabIndex = 10;
			// 
			// textBoxThick4
			// 
			this.textBoxThick4.Location = new System.Drawing.Point(100, 150);
			this.textBoxThick4.Name = "textBoxThick4";
			this.textBoxThick4.Size = new System.Drawing.Size(80, 20);
			this.textBoxThick4.TabIndex = 11;
			this.textBoxThick4.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxThick4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelThick5
			// 
			this.labelThick5.AutoSize = true;
			this.labelThick5.Location = new System.Drawing.Point(8, 179);
			this.labelThick5.Name = "labelThick5";
			this.labelThick5.Size = new System.Drawing.Size(50, 13);
			this.labelThick5.TabIndex = 12;
			// 
			// textBoxThick5
			// 
			this.textBoxThick5.Location = new System.Drawing.Point(100, 176);
			this.textBoxThick5.Name = "textBoxThick5";
			this.textBoxThick5.Size = new System.Drawing.Size(80, 20);
			this.textBoxThick5.TabIndex = 13;
			this.textBoxThick5.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxThick5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// labelThick6
			// 
			this.labelThick6.AutoSize = true;
			this.labelThick6.Location = new System.Drawing.Point(8, 205);
			this.labelThick6.Name = "labelThick6";
			this.labelThick6.Size = new System.Drawing.Size(50, 13);
			this.labelThick6.TabIndex = 14;
			// 
			// textBoxThick6
			// 
			this.textBoxThick6.Location = new System.Drawing.Point(100, 202);
			this.textBoxThick6.Name = "textBoxThick6";
			this.textBoxThick6.Size = new System.Drawing.Size(80, 20);
			this.textBoxThick6.TabIndex = 15;
			this.textBoxThick6.Leave += new System.EventHandler(this.OnTextFormat);
			this.textBoxThick6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_Handler);
			// 
			// buttonResetLineWeights
			// 
			this.buttonResetLineWeights.Location = new System.Drawing.Point(100, 228);
			this.buttonResetLineWeights.Name = "buttonResetLineWeights";
			this.buttonResetLineWeights.Size = new System.Drawing.Size(110, 23);
			this.buttonResetLineWeights.TabIndex = 16;
			this.buttonResetLineWeights.Click += new System.EventHandler(this.buttonResetLineWeights_Click);
			// 
			// groupBoxScale
			// 
			this.groupBoxScale.Controls.Add(this.groupBoxDrawings);
			this.groupBoxScale.Controls.Add(this.groupBoxPartsAssemblies);
			this.groupBoxScale.Location = new System.Drawing.Point(236, 292);
			this.groupBoxScale.Name = "groupBoxScale";
			this.groupBoxScale.Size = new System.Drawing.Size(220, 172);
			this.groupBoxScale.TabIndex = 8;
			this.groupBoxScale.TabStop = false;
			// 
			// groupBoxDrawings
			// 
			this.groupBoxDrawings.Controls.Add(this.checkBoxScaleToFit);
			this.groupBoxDrawings.Controls.Add(this.labelDrawingScale);
			this.groupBoxDrawings.Controls.Add(this.numericUpDownDrawingScale);
			this.groupBoxDrawings.Controls.Add(this.labelDrawingsPercentSign);
			this.groupBoxDrawings.Location = new System.Drawing.Point(8, 18);
			this.groupBoxDrawings.Name = "groupBoxDrawings";
			this.groupBoxDrawings.Size = new System.Drawing.Size(204, 70);
			this.groupBoxDrawings.TabIndex = 0;
			this.groupBoxDrawings.TabStop = false;
			this.groupBoxDrawings.Enter += new System.EventHandler(this.groupBoxDrawings_Enter);
			// 
			// checkBoxScaleToFit
			// 
			this.checkBoxScaleToFit.Location = new System.Drawing.Point(8, 18);
			this.checkBoxScaleToFit.Name = "checkBoxScaleToFit";
			this.checkBoxScaleToFit.Size = new System.Drawing.Size(190, 17);
			this.checkBoxScaleToFit.TabIndex = 0;
			this.checkBoxScaleToFit.CheckedChanged += new System.EventHandler(this.checkBoxScaleToFit_CheckedChanged);
			// 
			// labelDrawingScale
			// 
			this.labelDrawingScale.AutoSize = true;
			this.labelDrawingScale.Location = new System.Drawing.Point(8, 44);
			this.labelDrawingScale.Name = "labelDrawingScale";
			this.labelDrawingScale.Size = new System.Drawing.Size(40, 13);
			this.labelDrawingScale.TabIndex = 1;
			// 
			// numericUpDownDrawingScale
			// 
			this.numericUpDownDrawingScale.Location = new System.Drawing.Point(92, 42);
			this.numericUpDownDrawingScale.Name = "numericUpDownDrawingScale";
			this.numericUpDownDrawingScale.Size = new System.Drawing.Size(80, 20);
			this.numericUpDownDrawingScale.TabIndex = 2;
			this.numericUpDownDrawingScale.DecimalPlaces = 2;
			this.numericUpDownDrawingScale.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			// 
			// labelDrawingsPercentSign
			// 
			this.labelDrawingsPercentSign.AutoSize = true;
			this.labelDrawingsPercentSign.Location = new System.Drawing.Point(176, 44);
			this.labelDrawingsPercentSign.Name = "labelDrawingsPercentSign";
			this.labelDrawingsPercentSign.Size = new System.Drawing.Size(15, 13);
			this.labelDrawingsPercentSign.TabIndex = 3;
			// 
			// groupBoxPartsAssemblies
			// 
			this.groupBoxPartsAssemblies.Controls.Add(this.checkBoxPrintWindow);
			this.groupBoxPartsAssemblies.Controls.Add(this.labelPartsAssembliesScale);
			this.groupBoxPartsAssemblies.Controls.Add(this.numericUpDownPartAssScale);
			this.groupBoxPartsAssemblies.Controls.Add(this.labelPartsAssembliesPercentSign);
			this.groupBoxPartsAssemblies.Location = new System.Drawing.Point(8, 92);
			this.groupBoxPartsAssemblies.Name = "groupBoxPartsAssemblies";
			this.groupBoxPartsAssemblies.Size = new System.Drawing.Size(204, 70);
			this.groupBoxPartsAssemblies.TabIndex = 1;
			this.groupBoxPartsAssemblies.TabStop = false;
			// 
			// checkBoxPrintWindow
			// 
			this.checkBoxPrintWindow.Location = new System.Drawing.Point(8, 18);
			this.checkBoxPrintWindow.Name = "checkBoxPrintWindow";
			this.checkBoxPrintWindow.Size = new System.Drawing.Size(190, 17);
			this.checkBoxPrintWindow.TabIndex = 0;
			this.checkBoxPrintWindow.CheckedChanged += new System.EventHandler(this.checkBoxPrintWindow_CheckedChanged);
			// 
			// labelPartsAssembliesScale
			// 
			this.labelPartsAssembliesScale.AutoSize = true;
			this.labelPartsAssembliesScale.Location = new System.Drawing.Point(8, 44);
			this.labelPartsAssembliesScale.Name = "labelPartsAssembliesScale";
			this.labelPartsAssembliesScale.Size = new System.Drawing.Size(40, 13);
			this.labelPartsAssembliesScale.TabIndex = 1;
			// 
			// numericUpDownPartAssScale
			// 
			this.numericUpDownPartAssScale.Location = new System.Drawing.Point(92, 42);
			this.numericUpDownPartAssScale.Name = "numericUpDownPartAssScale";
			this.numericUpDownPartAssScale.Size = new System.Drawing.Size(80, 20);
			this.numericUpDownPartAssScale.TabIndex = 2;
			this.numericUpDownPartAssScale.DecimalPlaces = 2;
			this.numericUpDownPartAssScale.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			// 
			// labelPartsAssembliesPercentSign
			// 
			this.labelPartsAssembliesPercentSign.AutoSize = true;
			this.labelPartsAssembliesPercentSign.Location = new System.Drawing.Point(176, 44);
			this.labelPartsAssembliesPercentSign.Name = "labelPartsAssembliesPercentSign";
			this.labelPartsAssembliesPercentSign.Size = new System.Drawing.Size(15, 13);
			this.labelPartsAssembliesPercentSign.TabIndex = 3;
			// 
			// SwPageSetupTab
			// 
			this.Controls.Add(this.labelPageSetup);
			this.Controls.Add(this.comboBoxPageSetup);
			this.Controls.Add(this.buttonSaveGlobal);
			this.Controls.Add(this.buttonManage);
			this.Controls.Add(this.groupBoxPaperMargins);
			this.Controls.Add(this.groupBoxDrawingColor);
			this.Controls.Add(this.groupBoxPaperSize);
			this.Controls.Add(this.groupBoxLineWeights);
			this.Controls.Add(this.groupBoxScale);
			this.Name = "SwPageSetupTab";
			this.Size = new System.Drawing.Size(464, 472);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDrawingScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPartAssScale)).EndInit();
			this.groupBoxPaperMargins.ResumeLayout(false);
			this.groupBoxPaperMargins.PerformLayout();
			this.groupBoxDrawingColor.ResumeLayout(false);
			this.groupBoxDrawingColor.PerformLayout();
			this.groupBoxPaperSize.ResumeLayout(false);
			this.groupBoxPaperSize.PerformLayout();
			this.groupBoxLineWeights.ResumeLayout(false);
			this.groupBoxLineWeights.PerformLayout();
			this.groupBoxDrawings.ResumeLayout(false);
			this.groupBoxDrawings.PerformLayout();
			this.groupBoxPartsAssemblies.ResumeLayout(false);
			this.groupBoxPartsAssemblies.PerformLayout();
			this.groupBoxScale.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
