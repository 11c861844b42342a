/*
 * Holds context-menu details as settable properties: link and image flags plus link, copy, page
 * and source URLs.
 */
namespace Mirilix.Core.Utilities.Web
{
    public class BrowserContextMenuParameters
    {
        public bool IsLink { get; set; }
        public bool IsImage { get; set; }
        public string LinkUrl { get; set; }
        public string CopyUrl { get; set; }
        public string PageUrl { get; set; }
        public string SourceUrl { get; set; }
    }
}
