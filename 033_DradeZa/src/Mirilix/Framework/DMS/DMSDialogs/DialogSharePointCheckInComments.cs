/*
 * Collects SharePoint check-in comments and whether to keep the file checked out, exposing both as
 * properties that are read after the dialog closes.
 */
using System;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	public partial class DialogSharePointCheckInComments : Dialog
	{
		public DialogSharePointCheckInComments() : base()
		{
			InitializeComponent();
		}

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			// For localized text, widens OK to fit and places it left of Cancel, allowing for both
			// margins; for example, Cancel at 300, OK width 90 and margins 3 and 3 put OK at 204.
			if ( LocalizationUtil.IsInternational )
			{
				//Size to Text
				int buttonOKWidth = buttonOK.PreferredSize.Width;
				if ( buttonOKWidth > buttonOK.Width )
				{
					buttonOK.Width = buttonOKWidth;
				}
				buttonOK.Left = buttonCancel.Left - ( buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left );
			}
		}

		public bool KeepCheckedOut
		{
			get
			{
				return this.checkBoxKeepCheckout.Checked;
			}
			set
			{
				this.checkBoxKeepCheckout.Checked = value;
			}
		}

		/// <summary>
		/// Checks and locks the keep-checkout box so the user cannot clear it.
		/// </summary>
		public void ForceCheckout()
		{
			this.checkBoxKeepCheckout.Checked = true;
			this.checkBoxKeepCheckout.Enabled = false;
		}

		public string CheckinComments
		{
			get
			{
				return this.textBoxComments.Text;
			}
		}
	}
}
