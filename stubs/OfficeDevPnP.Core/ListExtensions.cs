// Stand-in for the SharePoint PnP core library's list extensions (OfficeDevPnP.Core, namespace Microsoft.SharePoint.Client
// as the library declares them): the package registry reached here does not serve it. Only GetWebRelativeUrl, which 100's
// SharePoint document store calls.
using System;

namespace Microsoft.SharePoint.Client
{
    public static class ListExtensions
    {
        /// <summary>
        /// The list's URL relative to its site: its root folder's server-relative URL less the site's own
        /// (ParentWebUrl), without the leading '/'.
        /// </summary>
        public static string GetWebRelativeUrl(this List list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));
            string listUrl = list.RootFolderServerRelativeUrl ?? string.Empty;
            string webUrl = list.ParentWebUrl ?? string.Empty;
            if (webUrl != "/" && webUrl.Length > 0 && listUrl.StartsWith(webUrl, StringComparison.OrdinalIgnoreCase))
                listUrl = listUrl.Substring(webUrl.Length);
            return listUrl.TrimStart('/');
        }
    }
}
