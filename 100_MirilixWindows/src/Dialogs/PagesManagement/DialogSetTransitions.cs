/*
 * Dialog with only the inherited OK and Cancel buttons, whose text and layout InitializeComponent
 * applies from resources; Dispose releases the components container when one exists.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.PagesManagement
{	
	public class DialogSetTransitions : Mirilix.Framework.Dialogs.Dialog
	{
		private System.ComponentModel.IContainer components;

		public DialogSetTransitions()
		{
			InitializeComponent();
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSetTransitions));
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
			// DialogSetTransitions
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "DialogSetTransitions";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
