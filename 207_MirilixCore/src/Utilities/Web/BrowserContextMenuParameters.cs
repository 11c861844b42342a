/*
 * Settable bag of flags and URLs describing what a browser context menu was opened on. Nothing is
 * validated, so any URL may be null.
 */
namespace Mirilix.Core.Utilities.Web
{
	public class BrowserContextMenuParameters
	{
        public bool IsLink
        {
            get;
            set;
        }

        public bool IsImage
        {
            get;
            set;
        }

        public string LinkUrl
        {
            get;
            set;
        }

        public string CopyUrl
        {
            get;
            set;
        }

        public string PageUrl
        {
            get;
            set;
        }

        public string SourceUrl
        {
            get;
            set;
        }
    }
}
