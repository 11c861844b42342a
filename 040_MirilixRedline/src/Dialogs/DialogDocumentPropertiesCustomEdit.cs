/*
 * Edit dialog for one named entry; Key and Value read and write the two text boxes directly, so
 * callers fill them before showing the dialog and read them back after it closes.
 */
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs
{
	public partial class DialogDocumentPropertiesCustomEdit : Dialog
	{
		#region Constructor / Deconstructor

		public DialogDocumentPropertiesCustomEdit()
		{
			InitializeComponent();
		}

		#endregion

		#region Property Setters / Getters

		public string Key
		{
			get { return m_oName.Text; }
			set { m_oName.Text = value; }
		}

		public bool ReadOnly
		{
			get { return m_oName.ReadOnly; }
            // Setting this locks both boxes, but reading it reports only the name box.
            set { m_oName.ReadOnly = m_oValue.ReadOnly = value; }
		}

		public string Value
		{
			get { return m_oValue.Text; }
			set { m_oValue.Text = value; }
		}

		#endregion

		#region Overriden Operations

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
