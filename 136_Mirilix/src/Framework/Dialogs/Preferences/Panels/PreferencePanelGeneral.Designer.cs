namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    partial class PreferencePanelGeneral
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
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelGeneral));
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxUseLargeIcons = new System.Windows.Forms.CheckBox();
            this.buttonResetShowAgainDialogs = new System.Windows.Forms.Button();
            this.comboBoxTabTruncation = new System.Windows.Forms.ComboBox();
            this.labelTabTrunctation = new System.Windows.Forms.Label();
            this.checkBoxClassicMenu = new System.Windows.Forms.CheckBox();
            this.checkBoxMultiRevu = new System.Windows.Forms.CheckBox();
            this.checkBoxShowSplashScreen = new System.Windows.Forms.CheckBox();
            this.checkBoxClassicMode = new System.Windows.Forms.CheckBox();
            this.buttonManageAutoCompleteList = new System.Windows.Forms.Button();
            this.checkBoxEnableAutoComplete = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableDocumentRecovery = new System.Windows.Forms.CheckBox();
            this.labelBrightness = new System.Windows.Forms.Label();
            this.labelLight = new System.Windows.Forms.Label();
            this.labelDark = new System.Windows.Forms.Label();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.groupBoxGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.checkBoxUseLargeIcons);
            this.groupBoxGeneral.Controls.Add(this.buttonResetShowAgainDialogs);
            this.groupBoxGeneral.Controls.Add(this.comboBoxTabTruncation);
            this.groupBoxGeneral.Controls.Add(this.labelTabTrunctation);
            this.groupBoxGeneral.Controls.Add(this.checkBoxClassicMenu);
            this.groupBoxGeneral.Controls.Add(this.checkBoxMultiRevu);
            this.groupBoxGeneral.Controls.Add(this.checkBoxShowSplashScreen);
            this.groupBoxGeneral.Controls.Add(this.checkBoxClassicMode);
            this.groupBoxGeneral.Controls.Add(this.buttonManageAutoCompleteList);
            this.groupBoxGeneral.Controls.Add(this.checkBoxEnableAutoComplete);
            this.groupBoxGeneral.Controls.Add(this.checkBoxEnableDocumentRecovery);
            this.groupBoxGeneral.Controls.Add(this.labelBrightness);
            this.groupBoxGeneral.Controls.Add(this.labelLight);
            this.groupBoxGeneral.Controls.Add(this.labelDark);
            this.groupBoxGeneral.Controls.Add(this.trackBar);
            this.groupBoxGeneral.Controls.Add(this.labelUserName);
            this.groupBoxGeneral.Controls.Add(this.textBoxUserName);
            resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.TabStop = false;
            // 
            // checkBoxUseLargeIcons
            // 
            resources.ApplyResources(this.checkBoxUseLargeIcons, "checkBoxUseLargeIcons");
            this.checkBoxUseLargeIcons.Name = "checkBoxUseLargeIcons";
            this.checkBoxUseLargeIcons.UseVisualStyleBackColor = true;
            this.checkBoxUseLargeIcons.CheckedChanged += new System.EventHandler(this.checkBoxUseLargeIcons_CheckedChanged);
            // 
            // buttonResetShowAgainDialogs
            // 
            resources.ApplyResources(this.buttonResetShowAgainDialogs, "buttonResetShowAgainDialogs");
            this.buttonResetShowAgainDialogs.Name = "buttonResetShowAgainDialogs";
            this.buttonResetShowAgainDialogs.UseVisualStyleBackColor = true;
            this.buttonResetShowAgainDialogs.Click += new System.EventHandler(this.buttonResetShowAgainDialogs_Click);
            // 
            // comboBoxTabTruncation
            // 
            this.comboBoxTabTruncation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTabTruncation.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTabTruncation, "comboBoxTabTruncation");
            this.comboBoxTabTruncation.Name = "comboBoxTabTruncation";
            // 
            // labelTabTrunctation
            // 
            resources.ApplyResources(this.labelTabTrunctation, "labelTabTrunctation");
            this.labelTabTrunctation.Name = "labelTabTrunctation";
            // 
            // checkBoxClassicMenu
            // 
            resources.ApplyResources(this.checkBoxClassicMenu, "checkBoxClassicMenu");
            this.checkBoxClassicMenu.Name = "checkBoxClassicMenu";
            this.checkBoxClassicMenu.UseVisualStyleBackColor = true;
            this.checkBoxClassicMenu.CheckedChanged += new System.EventHandler(this.checkBoxClassicMenu_CheckedChanged);
            // 
            // checkBoxMultiRevu
            // 
            resources.ApplyResources(this.checkBoxMultiRevu, "checkBoxMultiRevu");
            this.checkBoxMultiRevu.Name = "checkBoxMultiRevu";
            this.checkBoxMultiRevu.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowSplashScreen
            // 
            resources.ApplyResources(this.checkBoxShowSplashScreen, "checkBoxShowSplashScreen");
            this.checkBoxShowSplashScreen.Name = "checkBoxShowSplashScreen";
            this.checkBoxShowSplashScreen.UseVisualStyleBackColor = true;
            // 
            // checkBoxClassicMode
            // 
            resources.ApplyResources(this.checkBoxClassicMode, "checkBoxClassicMode");
            this.checkBoxClassicMode.Name = "checkBoxClassicMode";
            this.checkBoxClassicMode.UseVisualStyleBackColor = true;
            this.checkBoxClassicMode.CheckedChanged += new System.EventHandler(this.checkBoxClassicMode_CheckedChanged);
            // 
            // buttonManageAutoCompleteList
            // 
            resources.ApplyResources(this.buttonManageAutoCompleteList, "buttonManageAutoCompleteList");
            this.buttonManageAutoCompleteList.Name = "buttonManageAutoCompleteList";
            this.buttonManageAutoCompleteList.UseVisualStyleBackColor = true;
            this.buttonManageAutoCompleteList.Click += new System.EventHandler(this.buttonManageAutoCompleteList_Click);
            // 
            // checkBoxEnableAutoComplete
            // 
            resources.ApplyResources(this.checkBoxEnableAutoComplete, "checkBoxEnableAutoComplete");
            this.checkBoxEnableAutoComplete.Name = "checkBoxEnableAutoComplete";
            this.checkBoxEnableAutoComplete.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableDocumentRecovery
            // 
            resources.ApplyResources(this.checkBoxEnableDocumentRecovery, "checkBoxEnableDocumentRecovery");
            this.checkBoxEnableDocumentRecovery.Name = "checkBoxEnableDocumentRecovery";
            this.checkBoxEnableDocumentRecovery.UseVisualStyleBackColor = true;
            // 
            // labelBrightness
            // 
            resources.ApplyResources(this.labelBrightness, "labelBrightness");
            this.labelBrightness.Name = "labelBrightness";
            // 
            // labelLight
            // 
            resources.ApplyResources(this.labelLight, "labelLight");
            this.labelLight.Name = "labelLight";
            // 
            // labelDark
            // 
            resources.ApplyResources(this.labelDark, "labelDark");
            this.labelDark.Name = "labelDark";
            // 
            // trackBar
            // 
            resources.ApplyResources(this.trackBar, "trackBar");
            this.trackBar.Maximum = 100;
            this.trackBar.Name = "trackBar";
            this.trackBar.TickFrequency = 10;
            this.trackBar.Scroll += new System.EventHandler(this.BrightnessTrackBar_Scroll);
            // 
            // labelUserName
            // 
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            // 
            // textBoxUserName
            // 
            resources.ApplyResources(this.textBoxUserName, "textBoxUserName");
            this.textBoxUserName.Name = "textBoxUserName";
            // 
            // PreferencePanelGeneral
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxGeneral);
            this.Name = "PreferencePanelGeneral";
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxGeneral;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelBrightness;
        private System.Windows.Forms.Label labelLight;
        private System.Windows.Forms.Label labelDark;
        private System.Windows.Forms.TrackBar trackBar;
        private System.Windows.Forms.Button buttonManageAutoCompleteList;
        private System.Windows.Forms.CheckBox checkBoxEnableAutoComplete;
        private System.Windows.Forms.CheckBox checkBoxEnableDocumentRecovery;
        private System.Windows.Forms.CheckBox checkBoxClassicMode;
        private System.Windows.Forms.CheckBox checkBoxMultiRevu;
        private System.Windows.Forms.CheckBox checkBoxShowSplashScreen;
        private System.Windows.Forms.CheckBox checkBoxClassicMenu;
        private System.Windows.Forms.ComboBox comboBoxTabTruncation;
        private System.Windows.Forms.Label labelTabTrunctation;
        private System.Windows.Forms.Button buttonResetShowAgainDialogs;
        private System.Windows.Forms.CheckBox checkBoxUseLargeIcons;
    }
}
