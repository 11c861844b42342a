/*
 * Edits one DigSig in place: the constructor copies its name, description, four coordinates (each
 * followed by the plugin's default unit) and localized layout into the controls, then has the
 * plugin format each coordinate box. OK rejects empty fields and duplicate names before SaveDigSig
 * writes the controls back into that same DigSig, which DigitalSignature returns. SaveDigSig reads
 * coordinates from each box's Data, so the plugin's OnTextFormat, called at construction, on Enter
 * and on Leave, is what keeps those boxes in its format. The get-rectangle button also saves, then
 * closes the form with Retry.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SelviDex;
using Mirilix.Windows.Utilities;
using Mirilix.Tab.Properties;

namespace Mirilix.Tab
{
	/// <summary>
	/// DigSigForm - This builds the Manage Digital Signature forms used to setup Digital Signatures.
	/// </summary>
	public class DigSigForm : Form
	{
		SelviDex.APlugin m_oPlugin;
		private DigSig m_oDigSig;
		private System.Windows.Forms.GroupBox groupBoxStep1;
		private System.Windows.Forms.GroupBox groupBoxStep2;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelSignatureRectangle;
		private System.Windows.Forms.Label labelX1;
		private System.Windows.Forms.Label labelY1;
		private System.Windows.Forms.Label labelX2;
		private System.Windows.Forms.Label labelY2;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Button buttonGetRect;
		private System.Windows.Forms.ComboBox comboBoxLayout;
		private System.Windows.Forms.Label labelLayout;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.ComponentModel.Container components = null;
		SelviDex.Units m_oUnits;
		private Label labelInchX1;
		private Label labelInchY1;
		private Label labelInchX2;
		private Label labelInchY2;
		private PushbuttonTextBox textBoxX1;
		private PushbuttonTextBox textBoxY1;
		private PushbuttonTextBox textBoxX2;
		private PushbuttonTextBox textBoxY2;
		// For existing names, if we're modifying then use the modifyname to exclude it out
		ArrayList	m_oExistingNames;
		/// <summary>
		/// Trimmed, lowercased name the DigSig had on entry, so a modified DigSig may keep its own
		/// name.
		/// </summary>
		string m_sModifyName;
		bool m_bModify;

		/// <summary>
		/// Constructor to set up all the stuff initially.
		/// </summary>
		/// <param name="pDigSig">IN/OUT: The Digital Signature object to work with.</param>
		/// <param name="pLayouts">All the Layouts available.</param>
		/// <param name="pPlugin">The plugin</param>
		/// <param name="pUnits">Units object to be used to convert Inches.</param>
		/// <param name="pExistingNames">Names of existing DigSigs; to determine duplicates</param>
		/// <param name="pModify">Whether or not this form has been setup to modify</param>
		public DigSigForm( DigSig pDigSig, ArrayList pLayouts, SelviDex.APlugin pPlugin,
			SelviDex.Units pUnits, ArrayList pExistingNames, bool pModify )
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			m_oPlugin = pPlugin;
			// ArrayList.Contains is case-sensitive, so the existing-names list only matches if its
			// entries are also trimmed and lowercase.
			m_sModifyName = pDigSig.Name.Trim().ToLower();
			m_bModify = pModify;
			m_oExistingNames = pExistingNames;
			m_oUnits = pUnits;

			// Fill in the combobox
			foreach( string sLayout in pLayouts )
				comboBoxLayout.Items.Add( LocalizationUtil.GetLocalizedKeyword( sLayout ) );

			// Set up the get the point button
			buttonGetRect.Enabled = m_oPlugin.EnableGetPoint;
			buttonGetRect.Visible = m_oPlugin.VisibleGetPoint;

			string sAppName = m_oPlugin.GlobalConversionSettings.AppName;
			// Only these three app names show the inch labels; any other AppName hides them.
			if( sAppName == "Word.plugin" || sAppName == "Excel.plugin" || sAppName == "PowerPoint.plugin" )
			{
				labelInchX1.Visible = true;
				labelInchX2.Visible = true;
				labelInchY1.Visible = true;
				labelInchY2.Visible = true;
			}
			else
			{
				labelInchX1.Visible = false;
				labelInchX2.Visible = false;
				labelInchY1.Visible = false;
				labelInchY2.Visible = false;
			}

			labelLayout.Text = LocalizationUtil.GetDescriptorWithTabLabel( m_oPlugin.PageDescriptor );

			// Set up the DigSig
			m_oDigSig = pDigSig;

			// Set up the data on the form
			textBoxTitle.Text = m_oDigSig.Name;
			textBoxDescription.Text = m_oDigSig.Description;

			textBoxX1.Attachment = m_oUnits;
			textBoxY1.Attachment = m_oUnits;
			textBoxX2.Attachment = m_oUnits;
			textBoxY2.Attachment = m_oUnits;

			// ToString uses the current culture, so 1.5 shows as "1.5" or "1,5" before the unit
			// suffix.
			textBoxX1.Text = m_oDigSig.X1.ToString() + m_oPlugin.DefaultUnit();
			textBoxY1.Text = m_oDigSig.Y1.ToString() + m_oPlugin.DefaultUnit();
			textBoxX2.Text = m_oDigSig.X2.ToString() + m_oPlugin.DefaultUnit();
			textBoxY2.Text = m_oDigSig.Y2.ToString() + m_oPlugin.DefaultUnit();

			comboBoxLayout.Text = LocalizationUtil.GetLocalizedKeyword( m_oDigSig.Layout );
			// Runs after the text is set, so each box starts in the plugin's own format.
			m_oPlugin.OnTextFormat(textBoxX1);
			m_oPlugin.OnTextFormat(textBoxY1);
			m_oPlugin.OnTextFormat(textBoxX2);
			m_oPlugin.OnTextFormat(textBoxY2);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigSigForm));
			this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.groupBoxStep2 = new System.Windows.Forms.GroupBox();
			this.textBoxY2 = new SelviDex.PushbuttonTextBox();
			this.textBoxX2 = new SelviDex.PushbuttonTextBox();
			this.textBoxY1 = new SelviDex.PushbuttonTextBox();
			this.textBoxX1 = new SelviDex.PushbuttonTextBox();
			this.labelInchY2 = new System.Windows.Forms.Label();
			this.labelInchX2 = new System.Windows.Forms.Label();
			this.labelInchY1 = new System.Windows.Forms.Label();
			this.labelInchX1 = new System.Windows.Forms.Label();
			this.buttonGetRect = new System.Windows.Forms.Button();
			this.comboBoxLayout = new System.Windows.Forms.ComboBox();
			this.labelLayout = new System.Windows.Forms.Label();
			this.labelY2 = new System.Windows.Forms.Label();
			this.labelX2 = new System.Windows.Forms.Label();
			this.labelY1 = new System.Windows.Forms.Label();
			this.labelX1 = new System.Windows.Forms.Label();
			this.labelSignatureRectangle = new System.Windows.Forms.Label();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBoxStep1.SuspendLayout();
			this.groupBoxStep2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStep1
			// 
			this.groupBoxStep1.Controls.Add(this.textBoxDescription);
			this.groupBoxStep1.Controls.Add(this.textBoxTitle);
			this.groupBoxStep1.Controls.Add(this.labelDescription);
			this.groupBoxStep1.Controls.Add(this.labelTitle);
			resources.ApplyResources(this.groupBoxStep1, "groupBoxStep1");
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.TabStop = false;
			// 
			// textBoxDescription
			// 
			resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
			this.textBoxDescription.Name = "textBoxDescription";
			// 
			// textBoxTitle
			// 
			resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// groupBoxStep2
			// 
			this.groupBoxStep2.Controls.Add(this.textBoxY2);
			this.groupBoxStep2.Controls.Add(this.textBoxX2);
			this.groupBoxStep2.Controls.Add(this.textBoxY1);
			this.groupBoxStep2.Controls.Add(this.textBoxX1);
			this.groupBoxStep2.Controls.Add(this.labelInchY2);
			this.groupBoxStep2.Controls.Add(this.labelInchX2);
			this.groupBoxStep2.Controls.Add(this.labelInchY1);
			this.groupBoxStep2.Controls.Add(this.labelInchX1);
			this.groupBoxStep2.Controls.Add(this.buttonGetRect);
			this.groupBoxStep2.Controls.Add(this.comboBoxLayout);
			this.groupBoxStep2.Controls.Add(this.labelLayout);
			this.groupBoxStep2.Controls.Add(this.labelY2);
			this.groupBoxStep2.Controls.Add(this.labelX2);
			this.groupBoxStep2.Controls.Add(this.labelY1);
			this.groupBoxStep2.Controls.Add(this.labelX1);
			this.groupBoxStep2.Controls.Add(this.labelSignatureRectangle);
			resources.ApplyResources(this.groupBoxStep2, "groupBoxStep2");
			this.groupBoxStep2.Name = "groupBoxStep2";
			this.groupBoxStep2.TabStop = false;
			// 
			// textBoxY2
			// 
			this.textBoxY2.Attachment = null;
			this.textBoxY2.Buffer = null;
			this.textBoxY2.Data = null;
			resources.ApplyResources(this.textBoxY2, "textBoxY2");
			this.textBoxY2.Name = "textBoxY2";
			this.textBoxY2.Precision = ((short)(0));
			this.textBoxY2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxY2.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxX2
			// 
			this.textBoxX2.Attachment = null;
			this.textBoxX2.Buffer = null;
			this.textBoxX2.Data = null;
			resources.ApplyResources(this.textBoxX2, "textBoxX2");
			this.textBoxX2.Name = "textBoxX2";
			this.textBoxX2.Precision = ((short)(0));
			this.textBoxX2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxX2.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxY1
			// 
			this.textBoxY1.Attachment = null;
			this.textBoxY1.Buffer = null;
			this.textBoxY1.Data = null;
			resources.ApplyResources(this.textBoxY1, "textBoxY1");
			this.textBoxY1.Name = "textBoxY1";
			this.textBoxY1.Precision = ((short)(0));
			this.textBoxY1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxY1.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxX1
			// 
			this.textBoxX1.Attachment = null;
			this.textBoxX1.Buffer = null;
			this.textBoxX1.Data = null;
			resources.ApplyResources(this.textBoxX1, "textBoxX1");
			this.textBoxX1.Name = "textBoxX1";
			this.textBoxX1.Precision = ((short)(0));
			this.textBoxX1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxX1.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// labelInchY2
			// 
			resources.ApplyResources(this.labelInchY2, "labelInchY2");
			this.labelInchY2.Name = "labelInchY2";
			// 
			// labelInchX2
			// 
			resources.ApplyResources(this.labelInchX2, "labelInchX2");
			this.labelInchX2.Name = "labelInchX2";
			// 
			// labelInchY1
			// 
			resources.ApplyResources(this.labelInchY1, "labelInchY1");
			this.labelInchY1.Name = "labelInchY1";
			// 
			// labelInchX1
			// 
			resources.ApplyResources(this.labelInchX1, "labelInchX1");
			this.labelInchX1.Name = "labelInchX1";
			// 
			// buttonGetRect
			// 
			this.buttonGetRect.DialogResult = System.Windows.Forms.DialogResult.Retry;
			resources.ApplyResources(this.buttonGetRect, "buttonGetRect");
			this.buttonGetRect.Name = "buttonGetRect";
			this.buttonGetRect.Click += new System.EventHandler(this.buttonGetRect_Click);
			// 
			// comboBoxLayout
			// 
			this.comboBoxLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxLayout, "comboBoxLayout");
			this.comboBoxLayout.Name = "comboBoxLayout";
			// 
			// labelLayout
			// 
			resources.ApplyResources(this.labelLayout, "labelLayout");
			this.labelLayout.Name = "labelLayout";
			// 
			// labelY2
			// 
			resources.ApplyResources(this.labelY2, "labelY2");
			this.labelY2.Name = "labelY2";
			// 
			// labelX2
			// 
			resources.ApplyResources(this.labelX2, "labelX2");
			this.labelX2.Name = "labelX2";
			// 
			// labelY1
			// 
			resources.ApplyResources(this.labelY1, "labelY1");
			this.labelY1.Name = "labelY1";
			// 
			// labelX1
			// 
			resources.ApplyResources(this.labelX1, "labelX1");
			this.labelX1.Name = "labelX1";
			// 
			// labelSignatureRectangle
			// 
			resources.ApplyResources(this.labelSignatureRectangle, "labelSignatureRectangle");
			this.labelSignatureRectangle.Name = "labelSignatureRectangle";
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// DigSigForm
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.groupBoxStep2);
			this.Controls.Add(this.groupBoxStep1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DigSigForm";
			this.ShowInTaskbar = false;
			this.groupBoxStep1.ResumeLayout(false);
			this.groupBoxStep1.PerformLayout();
			this.groupBoxStep2.ResumeLayout(false);
			this.groupBoxStep2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// buttonOK carries DialogResult.OK, so the form closes after this handler unless it sets
		/// None.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Verify that all the input exists
			if( textBoxDescription.Text.Trim() == "" || textBoxTitle.Text.Trim() == "" ||
				textBoxX1.Text == "" || textBoxY1.Text == "" || textBoxX2.Text == "" || textBoxY2.Text == "" )
			{
				// Set the result to none so that we don't exit out
				this.DialogResult = DialogResult.None;
				// Show an error message
				PushbuttonPub.MsgBox( this.Handle, Resources.MSG_ERR_DIGSIG_INPUTS );
				return;
			}

			// Determine duplicate names
			if( m_oExistingNames != null && m_oExistingNames.Count > 0 )
			{
				// Example: modifying "Sig A" stores "sig a"; a title of " Sig A " becomes "sig a"
				// and is accepted, while renaming it to another listed name is rejected.
				string sNameToCheck = textBoxTitle.Text.Trim().ToLower();
				// Reduces to: the name is listed and either this is a new DigSig or the name
				// differs from the original.
				if( ( m_oExistingNames.Contains( sNameToCheck ) && m_bModify == false ) ||
					( m_oExistingNames.Contains( sNameToCheck ) && m_bModify == true && m_sModifyName != sNameToCheck ) )
				{
					// Set the result to none so that we don't exit out
					this.DialogResult = DialogResult.None;
					PushbuttonPub.MsgBox( this.Handle, Resources.MSG_ERR_DIGSIG_EXISTS );
					return;
				}
			}

			// Only reached when every check passed.
			SaveDigSig();
		}

		/// <summary>
		/// buttonGetRect carries DialogResult.Retry, so saving here lets the caller see the current
		/// edits once the form closes with Retry.
		/// </summary>
		private void buttonGetRect_Click(object sender, System.EventArgs e)
		{
			// Set our internal data
			SaveDigSig();
		}

		/// <summary>
		/// The name and description are stored untrimmed, though checks compare trimmed text. Each
		/// coordinate box's Data must hold a boxed double, or the unboxing cast throws.
		/// </summary>
		void SaveDigSig()
		{
			// Set up our new digital signature layout
			m_oDigSig.Name = textBoxTitle.Text;
			m_oDigSig.Description = textBoxDescription.Text;
			m_oDigSig.X1 = ((double)textBoxX1.Data);
			m_oDigSig.Y1 = ((double)textBoxY1.Data);
			m_oDigSig.X2 = ((double)textBoxX2.Data);
			m_oDigSig.Y2 = ((double)textBoxY2.Data);
			// Turns the shown text back into the keyword the constructor localized.
			m_oDigSig.Layout = LocalizationUtil.GetUnlocalizedKeyword( comboBoxLayout.Text );
		}

		/// <summary>
		/// Returns the DigitalSignature which we set up.
		/// </summary>
		public DigSig DigitalSignature
		{
			get
			{
				// This is the constructor's own instance, so a save by Get Rect stays in it even
				// if the user later cancels.
				return m_oDigSig;
			}
		}

		private void textBoxKeyPressHandler(object sender, KeyPressEventArgs e)
		{
			// Enter formats the box at once, as leaving it does, and is marked handled.
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				m_oPlugin.OnTextFormat(sender);
			}
		}

		/// <summary>
		/// See APlugin.OnTextFormat for pararameters.
		/// </summary>
		public void OnTextFormat( object sender, EventArgs e )
		{
			// Guards the Leave events that can fire before m_oPlugin is set or while the form is
			// torn down.
			if( m_oPlugin != null )
			{
				m_oPlugin.OnTextFormat(sender);
			}
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// The digital-signature tab's help topic is its HelpContextID (DigSigTab: 49), as 141's and
			// 225's forms pass their tabs' ids (48, 45).
			PushbuttonPub.ShowHelp(this, 49);
		}
	}
}
