using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Framework.DMS;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// Base of the rows of the file manager's explorer list (ExplorerPanel): a folder, a file or a
    /// network share, drawn with its icon. A file open from a document store shows its check-out
    /// state at the row's right end.
    /// </summary>
    public abstract class ExplorerItem : BaseItem
    {
        protected Image m_oIcon;

        protected ExplorerItem(IWinDMSManager dmsManager) : base(dmsManager)
        {
        }

        protected IWinDMSManager _dmsManager => m_oDMSManager;

        /// <summary>
        /// Draws the check-out state of the row's open document store document (locked, checked
        /// out to someone else, to me, rogue or in conflict) at the right end of the row; a file
        /// that is not open, or open from no document store, gets nothing.
        /// </summary>
        protected void DrawDMSButton(Graphics pGraphics, DradeZa.Document pDocument)
        {
            ADMSDocument dmsDocument = pDocument?.DMSDocument as ADMSDocument;
            if (dmsDocument == null)
                return;

            Image badge = null;
            switch (dmsDocument.GetCheckoutState(false))
            {
                case ADMSCheckoutState.None:
                    badge = BBTheme.Theme.Images.Lock;
                    break;
                case ADMSCheckoutState.NotMe:
                    badge = BBTheme.Theme.Images.StudioUserCheckedOut;
                    break;
                case ADMSCheckoutState.ToMe:
                    badge = BBTheme.Theme.Images.DMSCheckOut;
                    break;
                case ADMSCheckoutState.Rogue:
                    badge = BBTheme.Theme.Images.StudioRogue;
                    break;
                case ADMSCheckoutState.Conflict:
                    badge = BBTheme.Theme.Images.PDFAWarning;
                    break;
            }
            if (badge == null)
                return;

            Size size = FormsUtil.ImageScalingSize;
            pGraphics.DrawImage(badge, new Rectangle(new Point(m_rBounds.Right - size.Width - FormsUtil.ScaleUIHiRes(4), m_rBounds.Y + (m_rBounds.Height - size.Height) / 2), size));
        }

        /// <summary>
        /// The click handler of a row's copy-path entry: puts the path on the clipboard.
        /// </summary>
        protected static EventHandler MenuItemCopyPath(string pPath)
        {
            return (sender, e) => Clipboard.SetText(pPath);
        }
    }
}
