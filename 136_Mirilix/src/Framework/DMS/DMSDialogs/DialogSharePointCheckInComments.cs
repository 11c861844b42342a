using System;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    /// <summary>
    /// Asks the user if they want to check in their changes with comments and if they want to 
    /// keep the file checked out.
    /// </summary>
    public partial class DialogSharePointCheckInComments : Dialog
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DialogSharePointCheckInComments()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called to perform de-localized form layout
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Adjusts layout only for localized builds, where the translated OK text may be wider
            // than the designed button.
            if (LocalizationUtil.IsInternational)
            {
                // resize the "OK" button which is localized and doesn't fit in the allotted space
                int suggestedButtonWidth = buttonOK.PreferredSize.Width;
                // The button only ever grows, never shrinks below its designed width.
                if (suggestedButtonWidth > buttonOK.Width) buttonOK.Width = suggestedButtonWidth;
                // Keeps the right edge next to Cancel, with both buttons' margins between them,
                // when OK has grown.
                buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
            }
        }

        /// <summary>
        /// Determines if the user wants to keep the file checked out.
        /// </summary>
        public bool KeepCheckedOut
        {
            get { return checkBoxKeepCheckout.Checked; }
            set { checkBoxKeepCheckout.Checked = value; }
        }

        /// <summary>
        /// Forces the file to be checked out.
        /// </summary>
        public void ForceCheckout()
        {
            checkBoxKeepCheckout.Checked = true;
            checkBoxKeepCheckout.Enabled = false;
        }

        /// <summary>
        /// Gets the check in comments.
        /// </summary>
        public string CheckinComments
        {
            get { return textBoxComments.Text; }
        }
    }
}
