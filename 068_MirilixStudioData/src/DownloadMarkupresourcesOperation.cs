using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    #region Download Markup Resources Operation Params

    public class DownloadMarkupResourcesRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        /// <summary>
        /// The IDs of the markup resources to fetch for this document.
        /// </summary>
        public List<int> MarkupResourceIDs { get; set; }
    }

    /// <summary>
    /// Each tuple pairs a MarkupResourceID with that resource's file content.
    /// </summary>
    public class DownloadMarkupResourcesResponse
    {
        /// <summary>
        /// The file contents, the int is the MarkupResourceID and the string is the file content
        /// </summary>
        public List<Tuple<int,string>> MarkupResourceContents;
    }
    #endregion Download Markup Resources Operation Params
}
