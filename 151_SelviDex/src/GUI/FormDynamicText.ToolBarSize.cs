/*
 * A dialog for editing a template string, where toolbar buttons insert placeholder fields such as
 * &[User] or &[Date] at the caret, replacing any selected text. The constructor builds the
 * controls and then localizes the captions and each button's Tag. The button-click handler
 * switches on those Tag strings, "1" through "8", to choose a field, so the translated tags must
 * match those cases. After the texts are set, the toolbar is widened to fit its buttons and the
 * form grows by the same amount. Callers use DynamicText and Multiline, and subscribe to OnHelp to
 * react to the Help button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace SelviDex.GUI
{
	public class FormDynamicText : Form
	{
		private Button buttonOK;
		private Button buttonCancel;
		private TextBox textBoxDynamicText;
        private ImageList imageListIcons;
        private ToolBar toolBarIcons;
        private ToolBarButton toolBarButton1;
        private ToolBarButton toolBarButton2;
        private ToolBarButton toolBarButton3;
        private ToolBarButton toolBarButton4;
        private ToolBarButton toolBarButton5;
        private ToolBarButton toolBarButton6;
        private ToolBarButton toolBarButton7;
        private ToolBarButton toolBarButton8;
        private Label labelInsert;
		private System.ComponentModel.IContainer components;
        private Button buttonHelp;

        public delegate void DynamicTextHandler();
        /// <summary>
        /// Raised only by the Help button. With no subscribers, clicking Help does nothing.
        /// </summary>
        public event DynamicTextHandler OnHelp;

		public FormDynamicText() 
		{
			InitializeComponent();
            // This must run after InitializeComponent, because it writes to controls created there
            // and then measures the toolbar buttons using their new captions.
            LocalizeTextContent();
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support ? do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDynamicText));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxDynamicText = new System.Windows.Forms.TextBox();
            this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolBarIcons = new System.Windows.Forms.ToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton6 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton7 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton8 = new System.Windows.Forms.ToolBarButton();
            this.labelInsert = new System.Windows.Forms.Label();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = null;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = null;
            this.buttonOK.Name = "buttonOK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // textBoxDynamicText
            // 
            this.textBoxDynamicText.AcceptsReturn = true;
            this.textBoxDynamicText.AcceptsTab = true;
            this.textBoxDynamicText.AccessibleDescription = null;
            this.textBoxDynamicText.AccessibleName = null;
            resources.ApplyResources(this.textBoxDynamicText, "textBoxStampText");
            this.textBoxDynamicText.BackgroundImage = null;
            this.textBoxDynamicText.Font = null;
            this.textBoxDynamicText.Name = "textBoxStampText";
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
            this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListIcons.Images.SetKeyName(0, "EmployeeHH.ico");
            this.imageListIcons.Images.SetKeyName(1, "FilePdf.ico");
            this.imageListIcons.Images.SetKeyName(2, "Folder3.ico");
            this.imageListIcons.Images.SetKeyName(3, "ClockHH.ico");
            this.imageListIcons.Images.SetKeyName(4, "ViewDateHH.ico");
            this.imageListIcons.Images.SetKeyName(5, "ViewDayOfMonthHH.ico");
            this.imageListIcons.Images.SetKeyName(6, "ViewMonthHH.ico");
            this.imageListIcons.Images.SetKeyName(7, "Y.bmp");
            // 
            // toolBarIcons
            // 
            this.toolBarIcons.AccessibleDescription = null;
            this.toolBarIcons.AccessibleName = null;
            resources.ApplyResources(this.toolBarIcons, "toolBarIcons");
            this.toolBarIcons.BackgroundImage = null;
            this.toolBarIcons.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButton1,
            this.toolBarButton2,
            this.toolBarButton3,
            this.toolBarButton4,
            this.toolBarButton5,
            this.toolBarButton6,
            this.toolBarButton7,
            this.toolBarButton8});
            this.toolBarIcons.Divider = false;
            this.toolBarIcons.Font = null;
            this.toolBarIcons.ImageList = this.imageListIcons;
            this.toolBarIcons.Name = "toolBarIcons";
            this.toolBarIcons.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarIcons_ButtonClick);
            // 
            // toolBarButton1
            // 
            resources.ApplyResources(this.toolBarButton1, "toolBarButton1");
            // 
            // toolBarButton2
            // 
            resources.ApplyResources(this.toolBarButton2, "toolBarButton2");
            // 
            // toolBarButton3
            // 
            resources.ApplyResources(this.toolBarButton3, "toolBarButton3");
            // 
            // toolBarButton4
            // 
            resources.ApplyResources(this.toolBarButton4, "toolBarButton4");
            // 
            // toolBarButton5
            // 
            resources.ApplyResources(this.toolBarButton5, "toolBarButton5");
            // 
            // toolBarButton6
            // 
            resources.ApplyResources(this.toolBarButton6, "toolBarButton6");
            // 
            // toolBarButton7
            // 
            resources.ApplyResources(this.toolBarButton7, "toolBarButton7");
            // 
            // toolBarButton8
            // 
            resources.ApplyResources(this.toolBarButton8, "toolBarButton8");
            // 
            // labelInsert
            // 
            this.labelInsert.AccessibleDescription = null;
            this.labelInsert.AccessibleName = null;
            resources.ApplyResources(this.labelInsert, "labelInsert");
            this.labelInsert.Font = null;
            this.labelInsert.Name = "labelInsert";
            // 
            // buttonHelp
            // 
            this.buttonHelp.AccessibleDescription = null;
            this.buttonHelp.AccessibleName = null;
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.BackgroundImage = null;
            this.buttonHelp.Font = null;
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // FormDynamicText
            // 
            this.AcceptButton = this.buttonOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.toolBarIcons);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.labelInsert);
            this.Controls.Add(this.textBoxDynamicText);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "FormCustomizeStamp";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Sums the widths of every button's Rectangle. If the sum exceeds the toolbar's width, the
        /// toolbar is widened to the sum and the client area grows by the difference. For example,
        /// 8 buttons of 60 give 480 against a toolbar of 400, so extraWidth is 80 and the form gets
        /// 80 wider. The toolbar never shrinks.
        /// </summary>
        private void AdjustToolBarSize()
        {
            int buttonsWidth = 0;
            int extraWidth;
            foreach(ToolBarButton button in this.toolBarIcons.Buttons)
                buttonsWidth += button.Rectangle.Width;

            extraWidth = buttonsWidth - this.toolBarIcons.Size.Width;
            if(extraWidth > 0)
            {
                this.toolBarIcons.Size = new Size(buttonsWidth, this.toolBarIcons.Size.Height);
                this.ClientSize = new Size(this.ClientSize.Width + extraWidth, this.ClientSize.Height);
            }
        }

        /// <summary>
        /// The Tag values set here are what toolBarIcons_ButtonClick matches, so a translated tag
        /// other than "1" through "8" makes that button insert nothing. AdjustToolBarSize comes
        /// last because button widths depend on the captions set just before it.
        /// </summary>
        private void LocalizeTextContent()
        {
            this.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Text_FormDynamicText;
            this.labelInsert.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelInsert;
            this.toolBarButton1.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton1Tag;
            this.toolBarButton1.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton1;
            this.toolBarButton2.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton2Tag;
            this.toolBarButton2.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton2;
            this.toolBarButton3.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton3Tag;
            this.toolBarButton3.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton3;
            this.toolBarButton4.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton4Tag;
            this.toolBarButton4.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton4;
            this.toolBarButton5.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton5Tag;
            this.toolBarButton5.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.StrColumnDate;
            this.toolBarButton6.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton6Tag;
            this.toolBarButton6.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton6;
            this.toolBarButton7.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton7Tag;
            this.toolBarButton7.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton7;
            this.toolBarButton8.Tag = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton8Tag;
            this.toolBarButton8.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton8;
            this.buttonOK.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
            this.buttonHelp.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuHelp_Addin;
            this.buttonOK.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
            AdjustToolBarSize();
        }

        /// <summary>
        /// Passes straight through to the edit box, so it can be changed after construction.
        /// </summary>
        public bool Multiline
        {
            get { return this.textBoxDynamicText.Multiline; }
            set { this.textBoxDynamicText.Multiline = value; }
        }

        /// <summary>
        /// A Tag that is null or outside "1" through "8" matches no case and leaves the text
        /// unchanged.
        /// </summary>
        private void toolBarIcons_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            switch((string)e.Button.Tag)
            {
                case "1":
                    InsertField("&[User]");
                    break;
                case "2":
                    InsertField("&[File]");
                    break;
                case "3":
                    InsertField("&[Path]");
                    break;
                case "4":
                    InsertField("&[Time]");
                    break;
                case "5":
                    InsertField("&[Date]");
                    break;
                case "6":
                    InsertField("&[dd]");
                    break;
                case "7":
                    InsertField("&[mm]");
                    break;
                case "8":
                    InsertField("&[yyyy]");
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the text as the part before SelectionStart, then the field, then the part after
        /// the selection's end, so any selected text is replaced. For example, with "ABCD" and "C"
        /// selected (start 2, length 1), inserting "&amp;[dd]" gives "AB&amp;[dd]D" and puts the
        /// caret at 2+5=7, right after the field. Assigning Text resets the caret, which is why
        /// SelectionStart is set afterwards. Exceptions are swallowed.
        /// </summary>
        private void InsertField(string text)
        {
            try
            {
                string beforeText;
                if(this.textBoxDynamicText.SelectionStart > 0)
                    beforeText = this.textBoxDynamicText.Text.Substring(0, this.textBoxDynamicText.SelectionStart);
                else
                    beforeText = "";

                string afterText;
                if(this.textBoxDynamicText.SelectionStart + this.textBoxDynamicText.SelectionLength < this.textBoxDynamicText.Text.Length)
                    afterText = this.textBoxDynamicText.Text.Substring(this.textBoxDynamicText.SelectionStart + this.textBoxDynamicText.SelectionLength);
                else
                    afterText = "";

                int newInsetStart = beforeText.Length + text.Length;
                this.textBoxDynamicText.Text = beforeText + text + afterText;
                this.textBoxDynamicText.SelectionStart = newInsetStart;
                this.textBoxDynamicText.Focus();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Exceptions thrown by OnHelp subscribers are swallowed here and do not reach the form.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            try
            {
                if(OnHelp != null)
                    OnHelp();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Returns the raw edit-box text, with the inserted &amp;[...] markers left as literal
        /// text.
        /// </summary>
        public string DynamicText
        {
            get { return this.textBoxDynamicText.Text; }
            set { this.textBoxDynamicText.Text = value; }
        }
		#endregion
	}
}
