/*
 * Close-document dialog that shows the document path read-only and returns the typed check-in
 * comment; its extra buttons close it with Retry or Ignore.
 */
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	public partial class DialogSharePointCloseDoc : Dialog
	{
		public DialogSharePointCloseDoc() : base()
		{
			InitializeComponent();
		}

		public DialogSharePointCloseDoc(string pDocumentPath)
			: base()
		{
			InitializeComponent();
			textBoxDocumentPath.Text = pDocumentPath;
		}

		public string CheckInComments
		{
			get
			{
				return this.textBoxCheckinComments.Text;
			}
		}
	}
}
