// Stand-in for the SharePoint client object model's site, list, folder and user objects (Microsoft.SharePoint.Client):
// the package registry reached here does not serve them. Only the members that 100's SharePoint document store calls;
// their values are the ones a query would fill in, empty until one has run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.SharePoint.Client
{
    public class Web : ClientObject
    {
        public Web(ClientContext context) : base(context)
        {
            CurrentUser = new User(context);
            Lists = new ListCollection(context);
        }

        public string ServerRelativeUrl { get; internal set; }

        public User CurrentUser { get; }

        public ListCollection Lists { get; }

        public File GetFileByUrl(string fileUrl)
        {
            return new File(Context, fileUrl);
        }

        public List GetList(string strUrl)
        {
            return new List(Context, Guid.Empty, strUrl);
        }

        public List GetListById(Guid id)
        {
            return new List(Context, id, null);
        }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            return new Folder(Context, serverRelativeUrl);
        }
    }

    public class User : ClientObject
    {
        public User(ClientContext context) : base(context)
        {
        }

        public string Email { get; internal set; }
    }

    /// <summary>The lists of a site, as loaded by the last query.</summary>
    public class ListCollection : ClientObject, IEnumerable<List>
    {
        private readonly List<List> _lists = new List<List>();

        public ListCollection(ClientContext context) : base(context)
        {
        }

        public IEnumerator<List> GetEnumerator() => _lists.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class List : ClientObject
    {
        public List(ClientContext context, Guid id, string serverRelativeUrl) : base(context)
        {
            Id = id;
            RootFolderServerRelativeUrl = serverRelativeUrl;
        }

        public Guid Id { get; internal set; }

        /// <summary>The list's template (ListTemplateType as a number).</summary>
        public int BaseTemplate { get; internal set; }

        public string ParentWebUrl { get; internal set; }

        public string RootFolderServerRelativeUrl { get; }

        public ListItemCollection GetItems(CamlQuery query)
        {
            return new ListItemCollection(Context, query);
        }
    }

    public enum ListTemplateType
    {
        DocumentLibrary = 101
    }

    /// <summary>A query of a list's items in CAML (its View element).</summary>
    public class CamlQuery
    {
        public string ViewXml { get; set; }

        /// <summary>The folder whose items are listed (server-relative); null for the list's root folder.</summary>
        public string FolderServerRelativeUrl { get; set; }
    }

    public class ListItemCollection : ClientObject, IEnumerable<ListItem>
    {
        private readonly List<ListItem> _items = new List<ListItem>();

        public ListItemCollection(ClientContext context, CamlQuery query) : base(context)
        {
        }

        public IEnumerator<ListItem> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A list item's field values by internal field name; a field not loaded reads as null.</summary>
    public class ListItem : ClientObject
    {
        private readonly Dictionary<string, object> _fieldValues = new Dictionary<string, object>();

        public ListItem(ClientContext context) : base(context)
        {
            ContentType = new ContentType(context);
        }

        public object this[string fieldName]
        {
            get { return _fieldValues.TryGetValue(fieldName, out object value) ? value : null; }
            set { _fieldValues[fieldName] = value; }
        }

        /// <summary>The item's content type (document, folder, ...); its name is set when it is loaded.</summary>
        public ContentType ContentType { get; }
    }

    public class ContentType : ClientObject
    {
        public ContentType(ClientContext context) : base(context)
        {
        }

        public string Name { get; internal set; }
    }

    /// <summary>The value of a person field (author, editor, checked-out user).</summary>
    public class FieldUserValue
    {
        public int LookupId { get; set; }

        public string Email { get; set; }
    }

    public class Folder : ClientObject
    {
        public Folder(ClientContext context, string serverRelativeUrl) : base(context)
        {
            ServerRelativeUrl = serverRelativeUrl;
        }

        public string ServerRelativeUrl { get; }

        /// <summary>The sub-folder leafName, made when the context's query runs.</summary>
        public Folder AddSubFolder(string leafName, ListItemUpdateParameters parameters)
        {
            return new Folder(Context, (ServerRelativeUrl ?? string.Empty).TrimEnd('/') + "/" + leafName);
        }
    }

    public class ListItemUpdateParameters
    {
    }
}
