/*
 * A welcome dialog where the user picks a look (dark or light) and a work profile from a group of
 * radio buttons. Every profile button's CheckedChanged runs ProfileChanged, which sets the header
 * and description labels from string resources. SetEdition preselects a profile, and callers read
 * the choices back through UILook and Profile. On Load, AnchorDescriptionPanel shifts the
 * description panel to sit just right of the profile picture.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Core.Registration;

#endregion

namespace Mirilix.Windows.Dialogs
{
	public class DialogWelcome : Dialog
	{
        private IContainer	    components;
        private Label		    labelWelcomeToRevu;
        private Label		    labelBeforeGettingStarted;
        private Label		    labelChooseYourProfile;
        private Label		    labelChooseYourLook;
        private PictureBox	    pictureBoxDark;
		private PictureBox	    pictureBoxLight;
		private RadioButton		radioButtonDark;
		private RadioButton		radioButtonLight;
		private Label			labelProfileHeader;
		private Label			labelDescription;
		private RadioButton		radioButtonOffice;
		private RadioButton		radioButtonAdvanced;
		private RadioButton		radioButtonConstruction;
		private RadioButton		radioButtonTakeoff;
		private RadioButton		radioButtonTablet;
		private RadioButton		radioButtonSimple;
		/// <summary>
		/// Holds all profile buttons, so they form one exclusive group separate from the dark and
		/// light buttons, which sit directly on the form.
		/// </summary>
		private Panel			panelProfiles;
		private PictureBox		pictureBoxProfile;
		private Panel			panelDescription;
		private RadioButton		radioButtonOilAndGas;
		private RadioButton		radioButtonDesignReview;

        public DialogWelcome()
        {
            InitializeComponent();
			// Office is checked in InitializeComponent before its handler is attached, so no event
			// fires during setup; this call fills the labels for that default. The null arguments
			// are fine because the handler reads only the buttons.
			ProfileChanged(null, null);
        }

		/// <summary>
		/// Called when a profile radio button is changed. Used to display the appropriate text.
		/// </summary>
		private void ProfileChanged(object sender, System.EventArgs e)
		{
			// The final else covers both Simple and the case where no profile button is checked.
			if (radioButtonAdvanced.Checked)
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileAdvanced;
				labelDescription.Text = Resources.StrWelcomeProfileAdvnacedDescription;
			}
			else if (radioButtonTakeoff.Checked)
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileTakeoff;
				labelDescription.Text = Resources.StrWelcomeProfileTakeoffDescription;
			}
			else if (radioButtonConstruction.Checked)
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileConstruction;
				labelDescription.Text = Resources.StrWelcomeProfileConstructionDescription;
			}
			else if (radioButtonOffice.Checked)
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileOffice;
				labelDescription.Text = Resources.StrWelcomeProfileOfficeDescription;
			}
			else if (radioButtonTablet.Checked)
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileTablet;
				labelDescription.Text = Resources.StrWelcomeProfileTabletDescription;
			}
			else if (radioButtonOilAndGas.Checked)
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileOilAndGas;
				labelDescription.Text = Resources.StrWelcomeProfileOilAndGasDescription;
			}
			else if (radioButtonDesignReview.Checked)
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileDesignReview;
				labelDescription.Text = Resources.StrWelcomeProfileDesignReviewDescription;
			}
			else
			{
				labelProfileHeader.Text = Resources.StrWelcomeProfileSimple;
				labelDescription.Text = Resources.StrWelcomeProfileSimpleDescription;
			}
		}

		/// <summary>
		/// Resizes the profile description panel to correspond with the positioning of the profile picture
		/// </summary>
		private void AnchorDescriptionPanel(object pSender, System.EventArgs pEventArgs)
		{
			// Example: picture Right 80 with right margin 3 and panel left margin 3 gives 86; with
			// panel Left 70 the difference is 16, so the panel moves to 86 and loses 16 width,
			// keeping its right edge fixed.
			int nScreenshotRight = pictureBoxProfile.Right + pictureBoxProfile.Margin.Right + panelDescription.Margin.Left;
			int nDifference = nScreenshotRight - panelDescription.Left;
			panelDescription.Location = new Point(nScreenshotRight, panelDescription.Location.Y);
			panelDescription.Width -= nDifference;
		}

		public enum UILookEnum { Dark, Light, Classic };	

		public void SetEdition(EditionEnum pEdition, bool pIsTablet)
		{
			// The tablet flag overrides the edition. Setting Checked raises CheckedChanged, so
			// ProfileChanged updates the labels.
			if (pIsTablet)
			{
				radioButtonTablet.Checked = pIsTablet;
				return;
			}
			switch (pEdition)
			{
				// Standard, Professional and Extreme map to Advanced; any other edition maps to
				// Office.
				case EditionEnum.Standard:
				case EditionEnum.Professional:
				case EditionEnum.Extreme:
					radioButtonAdvanced.Checked = true;
					break;
				default:
					radioButtonOffice.Checked = true;
					break;
			}
		}

        public UILookEnum UILook
        {
            get
            {
                // Dark is checked by default. Classic has no button here, so it is returned only
                // when neither button is checked.
                if (radioButtonDark.Checked)
                    return UILookEnum.Dark;

                if (radioButtonLight.Checked)
                    return UILookEnum.Light;

                return UILookEnum.Classic;
            }
        }

        public string Profile
        {
            get
            {
                // Tests follow the same order as ProfileChanged. A new profile needs a branch in
                // both, or the label text and the returned name will disagree.
                if (radioButtonAdvanced.Checked)
                    return "Advanced";

                if (radioButtonTakeoff.Checked)
                    return "Takeoff";

                if (radioButtonConstruction.Checked)
                    return "Construction";

                if (radioButtonOffice.Checked)
                    return "Office";

                if (radioButtonTablet.Checked)
                    return "Tablet";

				if (radioButtonOilAndGas.Checked)
					return "Oil & Gas";

				if (radioButtonDesignReview.Checked)
					return "Design Review";

                return "Simple";
            }
        }

		protected override void Dispose(bool disposing)
		{
			// Releases components held in the designer container before the base class disposes
			// the form.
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
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogWelcome));
			this.labelWelcomeToRevu = new System.Windows.Forms.Label();
			this.labelBeforeGettingStarted = new System.Windows.Forms.Label();
			this.labelChooseYourProfile = new System.Windows.Forms.Label();
			this.labelChooseYourLook = new System.Windows.Forms.Label();
			this.pictureBoxDark = new System.Windows.Forms.PictureBox();
			this.pictureBoxLight = new System.Windows.Forms.PictureBox();
			this.radioButtonDark = new System.Windows.Forms.RadioButton();
			this.radioButtonLight = new System.Windows.Forms.RadioButton();
			this.labelProfileHeader = new System.Windows.Forms.Label();
			this.labelDescription = new System.Windows.Forms.Label();
			this.radioButtonOffice = new System.Windows.Forms.RadioButton();
			this.radioButtonAdvanced = new System.Windows.Forms.RadioButton();
			this.radioButtonConstruction = new System.Windows.Forms.RadioButton();
			this.radioButtonTakeoff = new System.Windows.Forms.RadioButton();
			this.radioButtonTablet = new System.Windows.Forms.RadioButton();
			this.radioButtonSimple = new System.Windows.Forms.RadioButton();
			this.panelProfiles = new System.Windows.Forms.Panel();
			this.radioButtonOilAndGas = new System.Windows.Forms.RadioButton();
			this.radioButtonDesignReview = new System.Windows.Forms.RadioButton();
			this.pictureBoxProfile = new System.Windows.Forms.PictureBox();
			this.panelDescription = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxDark)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLight)).BeginInit();
			this.panelProfiles.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxProfile)).BeginInit();
			this.panelDescription.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// labelWelcomeToRevu
			// 
			resources.ApplyResources(this.labelWelcomeToRevu, "labelWelcomeToRevu");
			this.labelWelcomeToRevu.BackColor = System.Drawing.Color.Transparent;
			this.labelWelcomeToRevu.Name = "labelWelcomeToRevu";
			// 
			// labelBeforeGettingStarted
			// 
			this.labelBeforeGettingStarted.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.labelBeforeGettingStarted, "labelBeforeGettingStarted");
			this.labelBeforeGettingStarted.Name = "labelBeforeGettingStarted";
			// 
			// labelChooseYourProfile
			// 
			resources.ApplyResources(this.labelChooseYourProfile, "labelChooseYourProfile");
			this.labelChooseYourProfile.Name = "labelChooseYourProfile";
			// 
			// labelChooseYourLook
			// 
			resources.ApplyResources(this.labelChooseYourLook, "labelChooseYourLook");
			this.labelChooseYourLook.Name = "labelChooseYourLook";
			// 
			// pictureBoxDark
			// 
			this.pictureBoxDark.BackColor = System.Drawing.Color.White;
			this.pictureBoxDark.Image = global::Mirilix.Windows.Properties.Resources.welcome_dark;
			resources.ApplyResources(this.pictureBoxDark, "pictureBoxDark");
			this.pictureBoxDark.Name = "pictureBoxDark";
			this.pictureBoxDark.TabStop = false;
			// 
			// pictureBoxLight
			// 
			this.pictureBoxLight.BackColor = System.Drawing.Color.White;
			this.pictureBoxLight.Image = global::Mirilix.Windows.Properties.Resources.welcome_light;
			resources.ApplyResources(this.pictureBoxLight, "pictureBoxLight");
			this.pictureBoxLight.Name = "pictureBoxLight";
			this.pictureBoxLight.TabStop = false;
			// 
			// radioButtonDark
			// 
			resources.ApplyResources(this.radioButtonDark, "radioButtonDark");
			this.radioButtonDark.Checked = true;
			this.radioButtonDark.Name = "radioButtonDark";
			this.radioButtonDark.TabStop = true;
			this.radioButtonDark.UseVisualStyleBackColor = true;
			// 
			// radioButtonLight
			// 
			resources.ApplyResources(this.radioButtonLight, "radioButtonLight");
			this.radioButtonLight.Name = "radioButtonLight";
			this.radioButtonLight.TabStop = true;
			this.radioButtonLight.UseVisualStyleBackColor = true;
			// 
			// labelProfileHeader
			// 
			resources.ApplyResources(this.labelProfileHeader, "labelProfileHeader");
			this.labelProfileHeader.Name = "labelProfileHeader";
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// radioButtonOffice
			// 
			resources.ApplyResources(this.radioButtonOffice, "radioButtonOffice");
			this.radioButtonOffice.Checked = true;
			this.radioButtonOffice.Name = "radioButtonOffice";
			this.radioButtonOffice.TabStop = true;
			this.radioButtonOffice.UseVisualStyleBackColor = true;
			this.radioButtonOffice.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// radioButtonAdvanced
			// 
			resources.ApplyResources(this.radioButtonAdvanced, "radioButtonAdvanced");
			this.radioButtonAdvanced.Name = "radioButtonAdvanced";
			this.radioButtonAdvanced.TabStop = true;
			this.radioButtonAdvanced.UseVisualStyleBackColor = true;
			this.radioButtonAdvanced.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// radioButtonConstruction
			// 
			resources.ApplyResources(this.radioButtonConstruction, "radioButtonConstruction");
			this.radioButtonConstruction.Name = "radioButtonConstruction";
			this.radioButtonConstruction.TabStop = true;
			this.radioButtonConstruction.UseVisualStyleBackColor = true;
			this.radioButtonConstruction.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// radioButtonTakeoff
			// 
			resources.ApplyResources(this.radioButtonTakeoff, "radioButtonTakeoff");
			this.radioButtonTakeoff.Name = "radioButtonTakeoff";
			this.radioButtonTakeoff.TabStop = true;
			this.radioButtonTakeoff.UseVisualStyleBackColor = true;
			this.radioButtonTakeoff.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// radioButtonTablet
			// 
			resources.ApplyResources(this.radioButtonTablet, "radioButtonTablet");
			this.radioButtonTablet.Name = "radioButtonTablet";
			this.radioButtonTablet.TabStop = true;
			this.radioButtonTablet.UseVisualStyleBackColor = true;
			this.radioButtonTablet.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// radioButtonSimple
			// 
			resources.ApplyResources(this.radioButtonSimple, "radioButtonSimple");
			this.radioButtonSimple.Name = "radioButtonSimple";
			this.radioButtonSimple.TabStop = true;
			this.radioButtonSimple.UseVisualStyleBackColor = true;
			this.radioButtonSimple.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// panelProfiles
			// 
			this.panelProfiles.Controls.Add(this.radioButtonOilAndGas);
			this.panelProfiles.Controls.Add(this.radioButtonDesignReview);
			this.panelProfiles.Controls.Add(this.radioButtonOffice);
			this.panelProfiles.Controls.Add(this.radioButtonSimple);
			this.panelProfiles.Controls.Add(this.radioButtonTablet);
			this.panelProfiles.Controls.Add(this.radioButtonAdvanced);
			this.panelProfiles.Controls.Add(this.radioButtonConstruction);
			this.panelProfiles.Controls.Add(this.radioButtonTakeoff);
			resources.ApplyResources(this.panelProfiles, "panelProfiles");
			this.panelProfiles.Name = "panelProfiles";
			// 
			// radioButtonOilAndGas
			// 
			resources.ApplyResources(this.radioButtonOilAndGas, "radioButtonOilAndGas");
			this.radioButtonOilAndGas.Name = "radioButtonOilAndGas";
			this.radioButtonOilAndGas.TabStop = true;
			this.radioButtonOilAndGas.UseVisualStyleBackColor = true;
			this.radioButtonOilAndGas.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// radioButtonDesignReview
			// 
			resources.ApplyResources(this.radioButtonDesignReview, "radioButtonDesignReview");
			this.radioButtonDesignReview.Name = "radioButtonDesignReview";
			this.radioButtonDesignReview.TabStop = true;
			this.radioButtonDesignReview.UseVisualStyleBackColor = true;
			this.radioButtonDesignReview.CheckedChanged += new System.EventHandler(this.ProfileChanged);
			// 
			// pictureBoxProfile
			// 
			this.pictureBoxProfile.Image = global::Mirilix.Windows.Properties.Resources.profile_64x64;
			resources.ApplyResources(this.pictureBoxProfile, "pictureBoxProfile");
			this.pictureBoxProfile.Name = "pictureBoxProfile";
			this.pictureBoxProfile.TabStop = false;
			// 
			// panelDescription
			// 
			this.panelDescription.Controls.Add(this.labelProfileHeader);
			this.panelDescription.Controls.Add(this.labelDescription);
			resources.ApplyResources(this.panelDescription, "panelDescription");
			this.panelDescription.Name = "panelDescription";
			// 
			// DialogWelcome
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelDescription);
			this.Controls.Add(this.pictureBoxProfile);
			this.Controls.Add(this.panelProfiles);
			this.Controls.Add(this.radioButtonLight);
			this.Controls.Add(this.radioButtonDark);
			this.Controls.Add(this.pictureBoxLight);
			this.Controls.Add(this.pictureBoxDark);
			this.Controls.Add(this.labelChooseYourLook);
			this.Controls.Add(this.labelWelcomeToRevu);
			this.Controls.Add(this.labelBeforeGettingStarted);
			this.Controls.Add(this.labelChooseYourProfile);
			this.Name = "DialogWelcome";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.AnchorDescriptionPanel);
			this.Controls.SetChildIndex(this.labelChooseYourProfile, 0);
			this.Controls.SetChildIndex(this.labelBeforeGettingStarted, 0);
			this.Controls.SetChildIndex(this.labelWelcomeToRevu, 0);
			this.Controls.SetChildIndex(this.labelChooseYourLook, 0);
			this.Controls.SetChildIndex(this.pictureBoxDark, 0);
			this.Controls.SetChildIndex(this.pictureBoxLight, 0);
			this.Controls.SetChildIndex(this.radioButtonDark, 0);
			this.Controls.SetChildIndex(this.radioButtonLight, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.panelProfiles, 0);
			this.Controls.SetChildIndex(this.pictureBoxProfile, 0);
			this.Controls.SetChildIndex(this.panelDescription, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxDark)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLight)).EndInit();
			this.panelProfiles.ResumeLayout(false);
			this.panelProfiles.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxProfile)).EndInit();
			this.panelDescription.ResumeLayout(false);
			this.panelDescription.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
        }

}
