using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.Announcements
{
    /// <summary>
    /// The announcement dialog of a promotion: its title, header, body, a secondary line, the
    /// caption of its button, its size and, for a rich announcement, its HTML content.
    /// </summary>
    public class AnnouncementViewModel : WindowViewModel
    {
        private readonly string _title;

        public AnnouncementViewModel(string pTitle, string pHeader, string pBody, string pSecondaryText, string pButtonText, int pWidth, int pHeight, string pHtmlContent)
        {
            _title = pTitle;
            Header = pHeader;
            Body = pBody;
            SecondaryText = pSecondaryText;
            ButtonText = pButtonText;
            Width = pWidth;
            Height = pHeight;
            HtmlContent = pHtmlContent;
        }

        public override string Title => _title;

        public string Header { get; }

        public string Body { get; }

        public string SecondaryText { get; }

        public string ButtonText { get; }

        public int Width { get; }

        public int Height { get; }

        public string HtmlContent { get; }
    }
}
