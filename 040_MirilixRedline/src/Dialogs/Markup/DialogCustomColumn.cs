/*
 * Extends the input-box dialog with a multiline check box, applies this form's resources to the
 * inherited controls, and exposes the check box's state through Multiline.
 */
using System.ComponentModel;

using Mirilix.Redline;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs.Markup
{
	/// <summary>
	/// Summary description for DialogCustomColumn.
	/// </summary>
	public class DialogCustomColumn : DialogInputBox
	{
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCustomColumn));
         this.m_oMultilineCheckBox = new System.Windows.Forms.CheckBox();
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
         this.SuspendLayout();
         // 
         // labelStatement
         // 
         resources.ApplyResources(this.labelStatement, "labelStatement");
         // 
         // textBox
         // 
         resources.ApplyResources(this.textBox, "textBox");
         // 
         // labelPrompt
         // 
         resources.ApplyResources(this.labelPrompt, "labelPrompt");
         // 
         // buttonOK
         // 
         resources.ApplyResources(this.buttonOK, "buttonOK");
         // 
         // buttonCancel
         // 
         resources.ApplyResources(this.buttonCancel, "buttonCancel");
         // 
         // checkBoxMultiline
         // 
         resources.ApplyResources(this.m_oMultilineCheckBox, "checkBoxMultiline");
         this.m_oMultilineCheckBox.Name = "checkBoxMultiline";
         this.m_oMultilineCheckBox.UseVisualStyleBackColor = true;
         // 
         // DialogCustomColumn
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.m_oMultilineCheckBox);
         this.Name = "DialogCustomColumn";
         this.Controls.SetChildIndex(this.textBox, 0);
         this.Controls.SetChildIndex(this.labelPrompt, 0);
         this.Controls.SetChildIndex(this.m_oMultilineCheckBox, 0);
         this.Controls.SetChildIndex(this.pictureBox, 0);
         this.Controls.SetChildIndex(this.labelStatement, 0);
         this.Controls.SetChildIndex(this.buttonOK, 0);
         this.Controls.SetChildIndex(this.buttonCancel, 0);
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

		}

		#region Members

		public DialogCustomColumn( Redline pRedline, string pCaption, string pStatement, string pPrompt )
			: base( pRedline, pCaption, pStatement, pPrompt )
		{
			// Creates the check box that Multiline reads and writes, so this call must stay in the
			// constructor ahead of any use of that property.
			InitializeComponent();
		}

		private CheckBox m_oMultilineCheckBox;

		#endregion Members

		/// <summary>
		/// Gets or sets a value indicating whether this instance is multiline.
		/// </summary>
		/// <value><c>true</c> if the dialog multiline is checked; otherwise, <c>false</c>.</value>
		public bool Multiline
		{
			get { return m_oMultilineCheckBox.Checked; }
			set { m_oMultilineCheckBox.Checked = value; }
		}
	}
}
