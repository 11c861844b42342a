/*
 * First-run dialog where the user picks a UI look (Dark, Light or Classic) and a work profile,
 * each from a set of radio buttons. After the dialog closes, the caller reads the UILook and
 * Profile properties, which map the checked buttons to an enum value and to a fixed key string.
 * Every profile button's CheckedChanged event calls UpdateProfileDescription, which fills the
 * header and description labels from resources. The Load handler moves the description panel into
 * line with the profile icon. It can also widen the profile list by an amount read from a
 * localized resource.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs
{
	public class DialogWelcome : Dialog
	{
		#region Useful definitions

		// Enumerations
		public enum UILookEnum
		{
			Dark,
			Light,
			Classic
		}

		#endregion

		#region Class Management

		/// <summary>
		/// The designer sets Default as checked before it attaches the CheckedChanged handler, so
		/// that event never fires at startup; this call fills the labels for the initial selection.
		/// </summary>
		public DialogWelcome()
		{
			InitializeComponent();
			UpdateProfileDescription();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Checking Tablet clears the other buttons in the profile panel and fires CheckedChanged,
		/// which refreshes the description. Passing false only clears Tablet; if Tablet was the
		/// checked button, no profile is left checked, and Profile then falls through to "Viewer".
		/// </summary>
		public void SetTablet(bool pIsTablet)
		{
			m_oRadioButtonTablet.Checked = pIsTablet;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Dark is tested first and Light second; Classic is returned whenever neither of them is
		/// checked.
		/// </summary>
		public UILookEnum UILook
		{
			get
			{
				if (m_oRadioButtonDark.Checked)
				{
					return UILookEnum.Dark;
				}
				else if (m_oRadioButtonLight.Checked)
				{
					return UILookEnum.Light;
				}
				else
				{
					return UILookEnum.Classic;
				}
			}
		}

		/// <summary>
		/// Returns fixed, non-localized key strings, tested in a fixed order. "Viewer" is the
		/// fallback: it is returned when the Viewer button is checked and also when no profile
		/// button is checked at all.
		/// </summary>
		public string Profile
		{
			get
			{
				if (m_oRadioButtonDefault.Checked)
				{
					return "Default";
				}
				else if (m_oRadioButtonBasic.Checked)
				{
					return "Basic";
				}
				else if (m_oRadioButtonDesign.Checked)
				{
					return "Design";
				}
				else if (m_oRadioButtonLegal.Checked)
				{
					return "Legal";
				}
				else if (m_oRadioButtonMeasure.Checked)
				{
					return "Measure";
				}
				else if (m_oRadioButtonPower.Checked)
				{
					return "Power";
				}
				else if (m_oRadioButtonTablet.Checked)
				{
					return "Tablet";
				}
				else
				{
					return "Viewer";
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Tests the buttons in the same order as Profile, so the header and description shown
		/// always match the key that Profile would return.
		/// </summary>
		private void UpdateProfileDescription()
		{
			if (m_oRadioButtonDefault.Checked)
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderDefault;
				m_oLabelDescription.Text = Resources.ProfileDescriptionDefault;
			}
			else if (m_oRadioButtonBasic.Checked)
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderBasic;
				m_oLabelDescription.Text = Resources.ProfileDescriptionBasic;
			}
			else if (m_oRadioButtonDesign.Checked)
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderDesign;
				m_oLabelDescription.Text = Resources.ProfileDescriptionDesign;
			}
			else if (m_oRadioButtonLegal.Checked)
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderLegal;
				m_oLabelDescription.Text = Resources.ProfileDescriptionLegal;
			}
			else if (m_oRadioButtonMeasure.Checked)
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderMeasure;
				m_oLabelDescription.Text = Resources.ProfileDescriptionMeasure;
			}
			else if (m_oRadioButtonPower.Checked)
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderPower;
				m_oLabelDescription.Text = Resources.ProfileDescriptionPower;
			}
			else if (m_oRadioButtonTablet.Checked)
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderTablet;
				m_oLabelDescription.Text = Resources.ProfileDescriptionTablet;
			}
			else
			{
				m_oLabelProfileHeader.Text = Resources.ProfileHeaderViewer;
				m_oLabelDescription.Text = Resources.ProfileDescriptionViewer;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// All eight profile buttons share this handler. One change of selection fires it twice,
		/// once for the button that is cleared and once for the button that is checked; each call
		/// reads the current state, so the second call leaves the correct text.
		/// </summary>
		private void ProfileRadioButton_CheckedChanged(object pSender, EventArgs pEventArgs)
		{
			UpdateProfileDescription();
		}

		private void OnLoad(object pSender, EventArgs pEventArgs)
		{
			// Determine how far the description panel must move to line up with the profile icon.
			int iIconLeftMargin = m_oPictureBoxProfile.Right + m_oPictureBoxProfile.Margin.Right + m_oPanelDescription.Margin.Left;
			// Example: icon Right 100, icon right margin 3 and panel left margin 3 give
			// iIconLeftMargin 106. With a panel Left of 120, iShift is -14, so the panel moves to
			// x 106 and grows 14 wider, and its right edge stays where it was.
			int iShift = iIconLeftMargin - m_oPanelDescription.Left;

			// Move and size the profile/volume description panel to fit and align vertically with profile list.
			m_oPanelDescription.Location = new Point(iIconLeftMargin, m_oPanelDescription.Location.Y);
			m_oPanelDescription.Width -= iShift;

			int iRightShift;
			// A missing or non-numeric resource value counts as 0, and a zero or negative shift
			// leaves the profile list untouched.
			if (!int.TryParse(Resources.ProfileListRightShiftWelcome, out iRightShift))
			{
				iRightShift = 0;
			}
			// positive shifts to the right
			if (iRightShift > 0)
			{
				// shift the lengthened profile list
				m_oPanelProfiles.Left -= iRightShift;
				// The panel moves left by the shift and widens by the same amount, so its right
				// edge stays fixed. Moving the panel left also moves its child buttons left on
				// screen, and adding the shift back to these four buttons keeps them in their old
				// screen positions. Only the other four profile buttons therefore move left.
				m_oPanelProfiles.Width += iRightShift;

				// Shift icons next to the profiles
				m_oRadioButtonMeasure.Left += iRightShift;
				m_oRadioButtonPower.Left += iRightShift;
				m_oRadioButtonTablet.Left += iRightShift;
				m_oRadioButtonViewer.Left += iRightShift;
			}
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (_oContainer != null))
			{
				_oContainer.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogWelcome));
			this.m_oLabelWelcomeToRevu = new System.Windows.Forms.Label();
			this.m_oLabelBeforeGettingStarted = new System.Windows.Forms.Label();
			this.m_oLabelChooseYourProfile = new System.Windows.Forms.Label();
			this.m_oLabelChooseYourLook = new System.Windows.Forms.Label();
			this.m_oPictureBoxDark = new System.Windows.Forms.PictureBox();
			this.m_oPictureBoxLight = new System.Windows.Forms.PictureBox();
			this.m_oPictureBoxClassic = new System.Windows.Forms.PictureBox();
			this.m_oRadioButtonDark = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonLight = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonClassic = new System.Windows.Forms.RadioButton();
			this.m_oLabelProfileHeader = new System.Windows.Forms.Label();
			this.m_oLabelDescription = new System.Windows.Forms.Label();
			this.m_oRadioButtonDefault = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonBasic = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonDesign = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonLegal = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonMeasure = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonPower = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonTablet = new System.Windows.Forms.RadioButton();
			this.m_oRadioButtonViewer = new System.Windows.Forms.RadioButton();
			this.m_oPanelProfiles = new System.Windows.Forms.Panel();
			this.m_oPictureBoxProfile = new System.Windows.Forms.PictureBox();
			this.m_oPanelDescription = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxDark)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxLight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxClassic)).BeginInit();
			this.m_oPanelProfiles.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxProfile)).BeginInit();
			this.m_oPanelDescription.SuspendLayout();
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
			resources.ApplyResources(this.m_oLabelWelcomeToRevu, "labelWelcomeToRevu");
			this.m_oLabelWelcomeToRevu.BackColor = System.Drawing.Color.Transparent;
			this.m_oLabelWelcomeToRevu.Name = "labelWelcomeToRevu";
			// 
			// labelBeforeGettingStarted
			// 
			this.m_oLabelBeforeGettingStarted.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.m_oLabelBeforeGettingStarted, "labelBeforeGettingStarted");
			this.m_oLabelBeforeGettingStarted.Name = "labelBeforeGettingStarted";
			// 
			// labelChooseYourProfile
			// 
			resources.ApplyResources(this.m_oLabelChooseYourProfile, "labelChooseYourProfile");
			this.m_oLabelChooseYourProfile.Name = "labelChooseYourProfile";
			// 
			// labelChooseYourLook
			// 
			resources.ApplyResources(this.m_oLabelChooseYourLook, "labelChooseYourLook");
			this.m_oLabelChooseYourLook.Name = "labelChooseYourLook";
			// 
			// pictureBoxDark
			// 
			this.m_oPictureBoxDark.BackColor = System.Drawing.Color.White;
			this.m_oPictureBoxDark.Image = global::Mirilix.Redline.Properties.Resources.Dark;
			resources.ApplyResources(this.m_oPictureBoxDark, "pictureBoxDark");
			this.m_oPictureBoxDark.Name = "pictureBoxDark";
			this.m_oPictureBoxDark.TabStop = false;
			// 
			// pictureBoxLight
			// 
			this.m_oPictureBoxLight.BackColor = System.Drawing.Color.White;
			this.m_oPictureBoxLight.Image = global::Mirilix.Redline.Properties.Resources.Light;
			resources.ApplyResources(this.m_oPictureBoxLight, "pictureBoxLight");
			this.m_oPictureBoxLight.Name = "pictureBoxLight";
			this.m_oPictureBoxLight.TabStop = false;
			// 
			// pictureBoxClassic
			// 
			this.m_oPictureBoxClassic.BackColor = System.Drawing.Color.White;
			this.m_oPictureBoxClassic.Image = global::Mirilix.Redline.Properties.Resources.Classic;
			resources.ApplyResources(this.m_oPictureBoxClassic, "pictureBoxClassic");
			this.m_oPictureBoxClassic.Name = "pictureBoxClassic";
			this.m_oPictureBoxClassic.TabStop = false;
			// 
			// radioButtonDark
			// 
			resources.ApplyResources(this.m_oRadioButtonDark, "radioButtonDark");
			this.m_oRadioButtonDark.Checked = true;
			this.m_oRadioButtonDark.Name = "radioButtonDark";
			this.m_oRadioButtonDark.TabStop = true;
			this.m_oRadioButtonDark.UseVisualStyleBackColor = true;
			// 
			// radioButtonLight
			// 
			resources.ApplyResources(this.m_oRadioButtonLight, "radioButtonLight");
			this.m_oRadioButtonLight.Name = "radioButtonLight";
			this.m_oRadioButtonLight.TabStop = true;
			this.m_oRadioButtonLight.UseVisualStyleBackColor = true;
			// 
			// radioButtonClassic
			// 
			resources.ApplyResources(this.m_oRadioButtonClassic, "radioButtonClassic");
			this.m_oRadioButtonClassic.Name = "radioButtonClassic";
			this.m_oRadioButtonClassic.TabStop = true;
			this.m_oRadioButtonClassic.UseVisualStyleBackColor = true;
			// 
			// labelProfileHeader
			// 
			resources.ApplyResources(this.m_oLabelProfileHeader, "labelProfileHeader");
			this.m_oLabelProfileHeader.Name = "labelProfileHeader";
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.m_oLabelDescription, "labelDescription");
			this.m_oLabelDescription.Name = "labelDescription";
			// 
			// radioButtonDefault
			// 
			resources.ApplyResources(this.m_oRadioButtonDefault, "radioButtonDefault");
			this.m_oRadioButtonDefault.Checked = true;
			this.m_oRadioButtonDefault.Name = "radioButtonDefault";
			this.m_oRadioButtonDefault.TabStop = true;
			this.m_oRadioButtonDefault.UseVisualStyleBackColor = true;
			this.m_oRadioButtonDefault.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// radioButtonBasic
			// 
			resources.ApplyResources(this.m_oRadioButtonBasic, "radioButtonBasic");
			this.m_oRadioButtonBasic.Name = "radioButtonBasic";
			this.m_oRadioButtonBasic.TabStop = true;
			this.m_oRadioButtonBasic.UseVisualStyleBackColor = true;
			this.m_oRadioButtonBasic.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// radioButtonDesign
			// 
			resources.ApplyResources(this.m_oRadioButtonDesign, "radioButtonDesign");
			this.m_oRadioButtonDesign.Name = "radioButtonDesign";
			this.m_oRadioButtonDesign.TabStop = true;
			this.m_oRadioButtonDesign.UseVisualStyleBackColor = true;
			this.m_oRadioButtonDesign.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// radioButtonLegal
			// 
			resources.ApplyResources(this.m_oRadioButtonLegal, "radioButtonLegal");
			this.m_oRadioButtonLegal.Name = "radioButtonLegal";
			this.m_oRadioButtonLegal.TabStop = true;
			this.m_oRadioButtonLegal.UseVisualStyleBackColor = true;
			this.m_oRadioButtonLegal.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// radioButtonMeasure
			// 
			resources.ApplyResources(this.m_oRadioButtonMeasure, "radioButtonMeasure");
			this.m_oRadioButtonMeasure.Name = "radioButtonMeasure";
			this.m_oRadioButtonMeasure.TabStop = true;
			this.m_oRadioButtonMeasure.UseVisualStyleBackColor = true;
			this.m_oRadioButtonMeasure.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// radioButtonPower
			// 
			resources.ApplyResources(this.m_oRadioButtonPower, "radioButtonPower");
			this.m_oRadioButtonPower.Name = "radioButtonPower";
			this.m_oRadioButtonPower.TabStop = true;
			this.m_oRadioButtonPower.UseVisualStyleBackColor = true;
			this.m_oRadioButtonPower.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// radioButtonTablet
			// 
			resources.ApplyResources(this.m_oRadioButtonTablet, "radioButtonTablet");
			this.m_oRadioButtonTablet.Name = "radioButtonTablet";
			this.m_oRadioButtonTablet.TabStop = true;
			this.m_oRadioButtonTablet.UseVisualStyleBackColor = true;
			this.m_oRadioButtonTablet.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// radioButtonViewer
			// 
			resources.ApplyResources(this.m_oRadioButtonViewer, "radioButtonViewer");
			this.m_oRadioButtonViewer.Name = "radioButtonViewer";
			this.m_oRadioButtonViewer.TabStop = true;
			this.m_oRadioButtonViewer.UseVisualStyleBackColor = true;
			this.m_oRadioButtonViewer.CheckedChanged += new System.EventHandler(this.ProfileRadioButton_CheckedChanged);
			// 
			// panelProfiles
			// 
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonDefault);
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonViewer);
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonBasic);
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonTablet);
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonDesign);
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonPower);
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonLegal);
			this.m_oPanelProfiles.Controls.Add(this.m_oRadioButtonMeasure);
			resources.ApplyResources(this.m_oPanelProfiles, "panelProfiles");
			this.m_oPanelProfiles.Name = "panelProfiles";
			// 
			// pictureBoxProfile
			// 
			this.m_oPictureBoxProfile.Image = global::Mirilix.Redline.Properties.Resources.Default;
			resources.ApplyResources(this.m_oPictureBoxProfile, "pictureBoxProfile");
			this.m_oPictureBoxProfile.Name = "pictureBoxProfile";
			this.m_oPictureBoxProfile.TabStop = false;
			// 
			// panelDescription
			// 
			this.m_oPanelDescription.Controls.Add(this.m_oLabelProfileHeader);
			this.m_oPanelDescription.Controls.Add(this.m_oLabelDescription);
			resources.ApplyResources(this.m_oPanelDescription, "panelDescription");
			this.m_oPanelDescription.Name = "panelDescription";
			// 
			// DialogWelcome
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_oPanelDescription);
			this.Controls.Add(this.m_oPictureBoxProfile);
			this.Controls.Add(this.m_oPanelProfiles);
			this.Controls.Add(this.m_oRadioButtonClassic);
			this.Controls.Add(this.m_oRadioButtonLight);
			this.Controls.Add(this.m_oRadioButtonDark);
			this.Controls.Add(this.m_oPictureBoxClassic);
			this.Controls.Add(this.m_oPictureBoxLight);
			this.Controls.Add(this.m_oPictureBoxDark);
			this.Controls.Add(this.m_oLabelChooseYourLook);
			this.Controls.Add(this.m_oLabelWelcomeToRevu);
			this.Controls.Add(this.m_oLabelBeforeGettingStarted);
			this.Controls.Add(this.m_oLabelChooseYourProfile);
			this.Name = "DialogWelcome";
			this.Load += new System.EventHandler(this.OnLoad);
			this.Controls.SetChildIndex(this.m_oLabelChooseYourProfile, 0);
			this.Controls.SetChildIndex(this.m_oLabelBeforeGettingStarted, 0);
			this.Controls.SetChildIndex(this.m_oLabelWelcomeToRevu, 0);
			this.Controls.SetChildIndex(this.m_oLabelChooseYourLook, 0);
			this.Controls.SetChildIndex(this.m_oPictureBoxDark, 0);
			this.Controls.SetChildIndex(this.m_oPictureBoxLight, 0);
			this.Controls.SetChildIndex(this.m_oPictureBoxClassic, 0);
			this.Controls.SetChildIndex(this.m_oRadioButtonDark, 0);
			this.Controls.SetChildIndex(this.m_oRadioButtonLight, 0);
			this.Controls.SetChildIndex(this.m_oRadioButtonClassic, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.m_oPanelProfiles, 0);
			this.Controls.SetChildIndex(this.m_oPictureBoxProfile, 0);
			this.Controls.SetChildIndex(this.m_oPanelDescription, 0);
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxDark)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxLight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxClassic)).EndInit();
			this.m_oPanelProfiles.ResumeLayout(false);
			this.m_oPanelProfiles.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oPictureBoxProfile)).EndInit();
			this.m_oPanelDescription.ResumeLayout(false);
			this.m_oPanelDescription.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Members

		// Members
		private System.ComponentModel.IContainer _oContainer;
		private System.Windows.Forms.Label m_oLabelWelcomeToRevu;
		private System.Windows.Forms.Label m_oLabelBeforeGettingStarted;
		private System.Windows.Forms.Label m_oLabelChooseYourProfile;
		private System.Windows.Forms.Label m_oLabelChooseYourLook;
		private System.Windows.Forms.PictureBox m_oPictureBoxDark;
		private System.Windows.Forms.PictureBox m_oPictureBoxLight;
		private System.Windows.Forms.PictureBox m_oPictureBoxClassic;
		private System.Windows.Forms.RadioButton m_oRadioButtonDark;
		private System.Windows.Forms.RadioButton m_oRadioButtonLight;
		private System.Windows.Forms.RadioButton m_oRadioButtonClassic;
		private System.Windows.Forms.Label m_oLabelProfileHeader;
		private System.Windows.Forms.Label m_oLabelDescription;
		private System.Windows.Forms.RadioButton m_oRadioButtonDefault;
		private System.Windows.Forms.RadioButton m_oRadioButtonBasic;
		private System.Windows.Forms.RadioButton m_oRadioButtonDesign;
		private System.Windows.Forms.RadioButton m_oRadioButtonLegal;
		private System.Windows.Forms.RadioButton m_oRadioButtonMeasure;
		private System.Windows.Forms.RadioButton m_oRadioButtonPower;
		private System.Windows.Forms.RadioButton m_oRadioButtonTablet;
		private System.Windows.Forms.RadioButton m_oRadioButtonViewer;
		private System.Windows.Forms.Panel m_oPanelProfiles;
		private System.Windows.Forms.PictureBox m_oPictureBoxProfile;
		private System.Windows.Forms.Panel m_oPanelDescription;
		#endregion
	}
}
