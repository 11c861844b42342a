/*
 * One row of a RemotePackageView list, tied to a remote document and its own bounding rectangle,
 * whose width the view can change. DrawItem paints the row as two text lines, the name and then a
 * status line with a progress percentage. It also draws a 12-pixel close image in the top-right
 * corner while the document is downloading, posting, downloaded or open. MouseMove and MouseDown
 * test the same corner rectangle: the pointer becomes a hand there, and a click cancels a transfer
 * or closes the document. Clicks elsewhere on the row activate or open the document. The row is
 * drawn as selected when it is the view's active item, or, if the view has none, when its document
 * is the active one.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Redline.DockTabs.RemoteFiles
{
    using Redline = Mirilix.Framework.Redline;

    public class RemotePackageViewItem
    {
        private Redline m_oRedline;
        private RemotePackageView m_oView;
        private DradeZa.Remote.BFXRemoteDocument m_oDocumentRemote;
        /// <summary>
        /// Row bounds: Y and Right place the cancel box, and X does not affect the text, which
        /// starts at a fixed x of 8.
        /// </summary>
        private Rectangle m_oRTItemBox;

        public RemotePackageViewItem(Redline pRedline, RemotePackageView pRemotePackageView, DradeZa.Remote.BFXRemoteDocument pDocumentRemote, Rectangle pBox)
        {
            m_oRedline = pRedline;
            m_oView = pRemotePackageView;
            m_oDocumentRemote = pDocumentRemote;
            m_oRTItemBox = pBox;
        }

        public DradeZa.Remote.BFXRemoteDocument DocumentRemote
        {
            get { return m_oDocumentRemote; }
        }

        public Rectangle Box
        {
            get { return m_oRTItemBox; }
        }

        /// <summary>
        /// Rectangle is a struct, so the Box getter returns a copy, and only this method changes
        /// the stored width.
        /// </summary>
        internal void SetWidth(int pWidth)
        {
            m_oRTItemBox.Width = pWidth;
        }

        /// <summary>
        /// Makes a 12x12 square inset 4 pixels from the top and right edges; a box at (0, 40, 200,
        /// 40) gives (184, 44, 12, 12).
        /// </summary>
        private Rectangle CancelBox
        {
            get
            {
                Rectangle tmpBox = new Rectangle(
                        m_oRTItemBox.Right - 16,
                        m_oRTItemBox.Y + 4,
                        12,
                        12);

                return tmpBox;
            }
        }

        /// <summary>
        /// Must cover the same statuses for which MouseDown acts on a click inside CancelBox, so
        /// the drawn close image and its click behaviour match.
        /// </summary>
        private bool HasCancelButton
        {
            get
            {
                bool flag = false;

                switch (m_oDocumentRemote.Status)
                {
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Downloading:
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Posting:
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Downloaded:
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Open:
                        flag = true;
                        break;
                }

                return flag;
            }
        }

        /// <summary>
        /// The cursor is assigned only when it differs, which avoids resetting it on every mouse
        /// move.
        /// </summary>
        public void MouseMove(MouseEventArgs e)
        {
            if (HasCancelButton)
            {
                Rectangle tmpBox = CancelBox;

                if (tmpBox.Contains(e.Location))
                {
                    if(m_oView.Cursor != Cursors.Hand)
                        m_oView.Cursor = Cursors.Hand;
                    return;
                }
            }

            if(m_oView.Cursor != Cursors.Default)
                m_oView.Cursor = Cursors.Default;
        }

        /// <summary>
        /// For Downloaded and Open documents, a click on the box closes the document. Anywhere
        /// else, the row briefly becomes the view's active item so Refresh paints it selected, the
        /// document is activated, and the active item is cleared so later drawing follows the
        /// application's active document. For Downloading and Posting, only box clicks act. Any
        /// other status opens the document wherever the row is clicked.
        /// </summary>
        public void MouseDown(MouseEventArgs e)
        {
            switch (m_oDocumentRemote.Status)
            {
                case DradeZa.Remote.ARemoteDocument.StatusEnum.Downloaded:
                case DradeZa.Remote.ARemoteDocument.StatusEnum.Open:
                    Rectangle tmpRect1 = CancelBox;
                    if (tmpRect1.Contains(e.Location))
                    {
                        Mirilix.Windows.Revu.Application.CloseDocument(m_oDocumentRemote.Document, false);
                    }
                    else
                    {
                        m_oView.SetActiveItem(this);
                        m_oView.Refresh();
                        m_oRedline.ActivateDocument(m_oDocumentRemote.Document);
                        m_oView.SetActiveItem((RemotePackageViewItem)null);
                    }
                    break;
                case DradeZa.Remote.ARemoteDocument.StatusEnum.Downloading:
                    Rectangle tmpRect2 = CancelBox;
                    if (tmpRect2.Contains(e.Location))
                    {
                        m_oDocumentRemote.CancelDownload();
                        m_oView.RefreshDocumentRemote(m_oDocumentRemote);
                    }
                    break;
                case DradeZa.Remote.ARemoteDocument.StatusEnum.Posting:
                    if (CancelBox.Contains(e.Location))
                    {
                        m_oDocumentRemote.CancelPost();
                        m_oView.RefreshDocumentRemote(m_oDocumentRemote);
                    }
                    break;
                default:
                    m_oView.OpenDocumentRemote(m_oDocumentRemote);
                    break;
            }
        }

        public void DrawItem(Graphics g) 
        {
            //Find active item
            bool tmpIsSelected = false;

            // An active item set by the view takes priority, and a null active document means no
            // row is drawn as selected.
            if (m_oView.GetActiveItem() != null)
            {
                tmpIsSelected = m_oView.GetActiveItem() == this;
            }
            else
            {
                DradeZa.Document tmpActive = m_oRedline.ActiveDocument;
                if(tmpActive != null)
                    tmpIsSelected = tmpActive == m_oDocumentRemote.Document;
            }
            
            //Draw background
            g.FillRectangle(tmpIsSelected ? Brushes.White : Brushes.LightGray, m_oRTItemBox);

            // The text uses the top and bottom halves of the box; for a height of 40, the name
            // gets 20 pixels and the status line, indented to x 16, gets the other 20. A width of
            // 8 or less draws no text.
            int x = 8;
            int y = m_oRTItemBox.Y;
            int w = m_oRTItemBox.Width - x;
            int h = m_oRTItemBox.Height / 2;

            if (w > 0)  // Title
            {
                Color tmpFontColor = m_oDocumentRemote.Status == DradeZa.Remote.ARemoteDocument.StatusEnum.Downloading ?
                    SystemColors.GrayText : SystemColors.ControlText;

                Rectangle tmpBox = new Rectangle(x, y, w, h);
                Mirilix.Utilities.GUI.Support.DrawingUtil.DrawText(g, m_oView.Font, m_oDocumentRemote.RemoteFileName, tmpBox, tmpFontColor, true, false);

                tmpBox.Y += h;
                tmpBox.X += 8;
                string tmpLabel = string.Empty;

                // Statuses not listed here leave the label empty.
                switch (m_oDocumentRemote.Status)
                {
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.DownloadRequired:
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextDownloadWaiting;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Downloading:
                        string tmpPercent = null;
                        // Progress is shown only once BytesTotal is known, so 0.456 is shown as
                        // "46%"; until then a calculating text is shown. Posting always shows a
                        // percentage.
                        if (m_oDocumentRemote.BytesTotal > 0)
                        {
                            float progress = m_oDocumentRemote.Progress * 100.0f;
                            tmpPercent = progress.ToString("0") + "%";
                        }
                        else
                        {
                            tmpPercent = Mirilix.Redline.Properties.Resources.PBTextCalculating;
                        }
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextDownload + " " + tmpPercent;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.UploadRequired:
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextUploadWaiting;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Posting:
                        string tmpPostProgress = null;
                        tmpPostProgress = (m_oDocumentRemote.Progress * 100.0f).ToString("0") + "%";
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextUpload + " " + tmpPostProgress;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Downloaded:
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextDownloaded;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Downloadable:
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextNotDownloaded;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Open:
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextOpen;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.Ready:
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextUploadSuccessful;
                        break;
                    case DradeZa.Remote.ARemoteDocument.StatusEnum.DownloadFailed:
                        tmpLabel = Mirilix.Redline.Properties.Resources.PBTextErrorOccurred;
                        break;
                }

                Mirilix.Utilities.GUI.Support.DrawingUtil.DrawText(g, m_oView.Font, tmpLabel, tmpBox, tmpFontColor, true, false);
            }

            if (HasCancelButton) //Draw cancel X
            {
                Rectangle tmpFull16Rect = CancelBox;

                g.DrawImageUnscaled(Mirilix.Redline.Properties.Resources.CloseX12, tmpFull16Rect.Location);
            }

            //Draw border
            g.DrawRectangle(tmpIsSelected ? Pens.Blue : Pens.DarkGray, m_oRTItemBox);
        }
    }
}
