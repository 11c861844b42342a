/*
 * Batch variant of the overlay pages dialog: the constructor builds the window title from two
 * resource strings joined by a space and calls the base class's Init with true, and Dispose
 * releases designer components before the base does.
 */
using System.ComponentModel;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.OverlayPages
{
    public class DialogBatchOverlayPages : BatchMatch.DialogBatchPageMatchBase
    {
        private System.ComponentModel.IContainer components;
        
        public DialogBatchOverlayPages()
        {
            Text = Resources.StrBatch + " " + Resources.StrFeatureBatchOverlayPages;
            Init(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
