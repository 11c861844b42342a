using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// A row of the session documents panel: the name of one session document, grayed while its
    /// upload is pending. Choosing the row opens the document through the session view model; the
    /// row repaints the Studio tab when the document is updated or deleted, until the panel
    /// unregisters it.
    /// </summary>
    public class SessionDocumentItem : BaseItem
    {
        private readonly Mirilix.Studio.Client.SDK.Sessions.StudioSessionDocument _document;
        private readonly StudioSessionViewModel _viewModel;

        public SessionDocumentItem(Mirilix.Studio.Client.SDK.Sessions.StudioSessionDocument pDocument, StudioSessionViewModel pViewModel, IWinDMSManager dmsManager)
            : base(dmsManager)
        {
            _document = pDocument;
            _viewModel = pViewModel;
            _document.Updated += DocumentOnChanged;
            _document.Deleted += DocumentOnChanged;
        }

        /// <summary>
        /// For rows that stand for a document that is not in the session yet.
        /// </summary>
        protected SessionDocumentItem(IWinDMSManager dmsManager)
            : base(dmsManager)
        {
        }

        public Mirilix.Studio.Client.SDK.Sessions.StudioSessionDocument Document => _document;

        public override string Name => _document.Name;

        public override string Path => string.Empty;

        public virtual bool IsPending => _document.IsPending;

        public void UnregisterEvents()
        {
            if (_document == null)
                return;
            _document.Updated -= DocumentOnChanged;
            _document.Deleted -= DocumentOnChanged;
        }

        private void DocumentOnChanged(object pSender, EventArgs pEventArgs)
        {
            ((DockTabStudio)Redline.Core.DockTabs["Studio"]).StudioPanel.Invalidate();
        }

        /// <summary>
        /// Draws the row only when it intersects the visible rect, and always returns the row
        /// height.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            int padding = FormsUtil.ScaleUIHiRes(4);
            m_rBounds = new Rectangle(pDrawRect.X, pOffset, pDrawRect.Width, pRowHeight);
            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                DrawBackgroundFill(pGraphics);

                Size imageSize = FormsUtil.ImageScalingSizeSmall;
                if (IsPending)
                {
                    pGraphics.DrawImage(BBTheme.Theme.Images.StudioUploadFile, new Rectangle(new Point(pDrawRect.X + padding, pOffset + (pRowHeight - imageSize.Height) / 2), imageSize));
                }

                Color textColor = IsPending
                    ? ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.PrimaryTextColor, BBTheme.Theme.DisabledTextOpacity)
                    : BBTheme.Theme.PrimaryTextColor;
                int textLeft = pDrawRect.X + padding + imageSize.Width + padding;
                Rectangle textRect = new Rectangle(textLeft, pOffset, pDrawRect.Right - textLeft - padding, pRowHeight);
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                TextRenderer.DrawText(pGraphics, Name, pFont, textRect, textColor, flags);
            }
            return pRowHeight;
        }

        /// <summary>
        /// A chosen document is opened; a pending one only gets selected.
        /// </summary>
        protected override void OnMouseSelect(object sender, MouseEventArgs e)
        {
            base.OnMouseSelect(sender, e);
            if (!IsPending)
            {
                _viewModel.OpenSessionDocumentCommand.Execute(_document);
            }
        }
    }
}
