/*
 * Base form for the application's dialogs. It has a fixed border, no minimize or maximize box and
 * no taskbar entry. OK and Cancel are wired as accept and cancel buttons, so Enter and Escape
 * close the form with the matching DialogResult. Once Redline.Core exists, the caption is the
 * container's title.
 */
using Mirilix.Utilities;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs
{
	public class Dialog : System.Windows.Forms.Form
	{
		public enum DialogBoxImageEnu
		{
			None,
			Warning,
			Error,
			Message,
			Custom,
			MeasurementDialog,
			// a dialog that names something to be added (a new set, a new entry)
			Add
		}

		protected Button buttonOK;
		protected Button buttonCancel;
		private System.ComponentModel.IContainer components;
		
		public Dialog()
		{
			InitializeComponent();

			if (Redline.Core != null)
				this.Text = Redline.Core.Container.Title;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region  Designer Code 
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method or the code.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// 	buttonOK
			//
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Font = null;
			this.buttonOK.Name = "buttonOK";
			//
			// 	buttonCancel
			//
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			//
			// this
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
		#endregion Generated Code 
	}
}
