/*
 * Represents a network share as an explorer row identified by a server name and a share name. Path
 * and FullPath both rebuild the UNC form from those two parts. Draw paints the share icon and
 * name, and shows buttons only while the row is hovered or a menu is open. CheckMouseUp gives
 * clicks to the buttons first; otherwise both left and right clicks only select the row. The
 * second constructor accepts a whole share path and splits it after the main constructor has set
 * empty names.
 */
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Dependencies;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.FileManager
{
    public class ExplorerItemShare : ExplorerItem
    {
        /// <summary>
        /// The panel that receives selection requests from this row.
        /// </summary>
        private ExplorerPanel m_oExplorerPanel;
        private string m_sServerName;
        private string m_sShareName;

        //=====================================================================

        public ExplorerItemShare(ExplorerPanel pExplorerPanel, string pServerName, string pShareName, DMS.IWinDMSManager dmsManager) : base(dmsManager)
        {
            m_oExplorerPanel = pExplorerPanel;
            m_sServerName = pServerName;
            m_sShareName = pShareName;
            // The icon comes from the icon provider and is drawn as-is by Draw.
            m_oIcon = WinPDFFactoryBase.ICONINATOR.GetSpectialIcon(85, false);
        }

        /// <summary>
        /// Chains to the main constructor so the panel and icon are set. The out parameters then
        /// overwrite the empty names with the parts taken from pSharePath.
        /// </summary>
        public ExplorerItemShare(ExplorerPanel pExplorerPanel, string pSharePath, DMS.IWinDMSManager dmsManager) : this(pExplorerPanel, string.Empty, string.Empty, dmsManager)
        {
            Core.Utilities.IO.UNCPath.SplitShareName(pSharePath, out m_sServerName, out m_sShareName);
        }

        public string ServerName
        {
            get { return m_sServerName; }
        }

        //=====================================================================

        public override string FullPath
        {
            // With server "fs01" and share "docs" this yields \\fs01\docs.
            get { return string.Format(@"\\{0}\{1}", m_sServerName, m_sShareName); }
        }

        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            // Bounds are stored on every pass so click hit tests match the latest layout.
            m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);

            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                DrawBackgroundFill(pGraphics);

                Size imgSize = FormsUtil.ImageScalingSize;
                pGraphics.DrawImage(m_oIcon,
                    new Rectangle(new Point(FormsUtil.ScaleUIHiRes(16), pOffset + (pRowHeight - imgSize.Height) / 2),
                        imgSize));

                // Same layout as folder rows: margin, icon and gap on the left, 20 px reserved on
                // the right.
                int X = FormsUtil.ScaleUIHiRes(16) + imgSize.Width + FormsUtil.ScaleUIHiRes(2);
                int Y = m_rBounds.Y;
                int W = m_rBounds.Width - X - FormsUtil.ScaleUIHiRes(20);
                int H = m_rBounds.Height;

                if (W > 0)
                {
                    // Unlike folder rows, NoPadding is absent, so the name is drawn with the
                    // renderer's default padding.
                    const TextFormatFlags flags = TextFormatFlags.EndEllipsis
                        | TextFormatFlags.NoPrefix
                        | TextFormatFlags.VerticalCenter
                        | TextFormatFlags.PreserveGraphicsClipping
                        | TextFormatFlags.PreserveGraphicsTranslateTransform;
                    var renderBounds = new Rectangle(X, Y, W, H);
                    TextRenderer.DrawText(pGraphics, Name, pFont, renderBounds, Theme.PrimaryTextColor, flags);
                }

                // No branch here unchecks buttons when the row is idle.
                if (m_bMouseOver || m_oContextMenu != null)
                {
                    if (m_oButtons != null)
                    {
                        for (int i = 0; i < m_oButtons.Count; ++i)
                        {
                            m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - ((i + 1) * ItemButton.BUTTON_H_OFFSET), pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
                        }
                    }
                }
            }

            return pRowHeight;
        }

        public override bool CheckMouseUp(object sender, MouseEventArgs e, int pScrollOffset)
        {
            // Converts to content coordinates to match m_rBounds.
            Point clickPt = new Point(e.X, e.Y + pScrollOffset);

            // Check to see if the click even happened on us.
            if (m_rBounds.Contains(clickPt))
            {
                // Check to see if a button was clicked and work actions, returns true if click was consumed
                bool bProccesed = false;
                if (m_oButtons != null)
                {
                    foreach (var button in m_oButtons)
                    {
                        // Every button is offered the click, even after one has consumed it.
                        bProccesed |= button.CheckMouseUp(sender, e, pScrollOffset);
                    }
                }

                // Should we check for normal expander links now?
                if (!bProccesed)
                {
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            {
                                //If our expand/collapse item?
                                if (e.Location.X < m_rBounds.Width - 24)
                                {
                                    ExplorerPanel parent = sender as ExplorerPanel;
                                    if (parent != null)
                                    {
                                        parent.SelectItem(this, e);
                                    }
                                }

                                break;
                            }

                        case MouseButtons.Right:
                            // A right click only selects the row; it never opens a context menu.
                            if (e.Location.X < m_rBounds.Width - 24)
                            {
                                ExplorerPanel parent = sender as ExplorerPanel;
                                if (parent != null)
                                {
                                    parent.SelectItem(this, e);
                                }
                            }

                            break;
                    }
                }

                // Any click inside the row is consumed, even in the 24 px button strip when no
                // button handled it.
                return true;
            }

            return false;
        }

        public override string Path
        {
            get { return string.Format(@"\\{0}\{1}", m_sServerName, m_sShareName); }
        }

        public override string Name
        {
            // The row text is the share name alone; the server is not shown.
            get { return m_sShareName; }
        }

        internal bool Contians(Point pLocation)
        {
            // Only Y is tested, so any X within the row's height band matches; the top edge is
            // included and the bottom edge excluded.
            return pLocation.Y >= m_rBounds.Y && pLocation.Y < m_rBounds.Bottom;
        }
    }
}
