/*
 * Base Windows Forms dialog that the other Redline dialogs derive from. It builds OK and Cancel
 * buttons from resources, wires them as the form's accept and cancel buttons with matching
 * DialogResult values, and titles the fixed-border window with the short product name. It holds a
 * Redline reference that SetRedline or a subclass assigns. The settings load and save methods do
 * nothing here and are left for subclasses to override.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Utilities.Brand;

namespace Mirilix.Redline.Dialogs
{
	public class Dialog : Form, IRedlineControl
	{
		#region Constants and Enums

		protected static readonly string REDLINE_CAPTION		= BrandManager.ProductNameShort;

		#region Dialog Box Image Enumerations

		public enum DialogBoxImageEnu
		{
			None = 0,
			Warning = 1,
			Error = 2,
			Message = 3,
			Custom = 4
		};

		#endregion

		#endregion

		#region Class Level Variables

		/// <summary>
		/// Null until SetRedline or a subclass assigns it; subclasses read it directly through this
		/// protected field.
		/// </summary>
		protected Redline		m_oRedline = null;

		protected System.Windows.Forms.Button	buttonOK;
		protected System.Windows.Forms.Button	buttonCancel;
		private System.ComponentModel.IContainer components = null;


		#endregion

		#region Constructors

		/// <summary>
		/// Default Constructor
		/// </summary>
		public Dialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.m_oRedline = null;

			// Set after InitializeComponent so the product name replaces any title the resources
			// applied to the form.
			this.Text = BrandManager.ProductNameShort;
		}

		#endregion

		#region Public Methods

		public virtual void					SetRedline(Redline pRedline)
		{
			this.m_oRedline = pRedline;
		}
		
		/// <summary>
		/// Empty hook; subclasses that keep per-user state override this and SaveUserSettings.
		/// </summary>
		public virtual void					LoadUserSettings(XmlNode pXmlNode)
		{
		}

		public virtual void					SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
		}

		#endregion

		#region Dispose Method

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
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
			// Dialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Dialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}

		#endregion

		#region Event Handlers
		#endregion
	}
}
