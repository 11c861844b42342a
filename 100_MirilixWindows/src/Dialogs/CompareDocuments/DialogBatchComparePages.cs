/*
 * Batch compare dialog that sets its title from resources and leaves the rest of its setup to the
 * base class Init call, which it passes true.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
	/// <summary>
	/// Dialog for doing a batch compare.
	/// </summary>
	public class DialogBatchComparePages : DialogBatchPageMatchBase
	{
		#region ---- variables ---------------------------------------------------------------

		private System.ComponentModel.IContainer components;

		#endregion
		#region ---- ctors -------------------------------------------------------------------

		/// <summary>
		/// Constructor, does most of the init stuff.
		/// </summary>
		public DialogBatchComparePages()
		{
			// The title joins the batch caption and the compare-documents feature name; Init(true)
			// then does the shared setup of the base class.
			Text = Resources.StrBatch + " " + Resources.StrFeatureBatchCompareDocuments;
			Init(true);
		}
		#endregion

		#region ---- voids -------------------------------------------------------------------
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		//Required by the Windows Form Designer
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AutoScaleMode = AutoScaleMode.Font;
			Text = "DialogBatchComparePages";
		}

		#endregion

	}
}
