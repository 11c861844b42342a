using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using DradeZa;
using Mirilix.Utilities;

namespace Mirilix.Framework.DMS.SharePoint.SoapSupport
{
    /// <summary>
    /// The common part of the SharePoint web-service proxies: the service address, and the
    /// framework's user agent on each request unless the preferences ask for the default one.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public abstract class SharePointSoapClient : SoapHttpClientProtocol
    {
        internal const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

        protected SharePointSoapClient(string pUrl)
        {
            Url = pUrl;
        }

        /// <remarks/>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest webRequest = base.GetWebRequest(uri);
            HttpWebRequest httpWebRequest = webRequest as HttpWebRequest;
            if (httpWebRequest != null)
            {
                if (!APreferences.Keg.DMSSharePointUseDefaultUserAgent)
                    httpWebRequest.UserAgent = WebUtilInfo.GetUserAgentString(true);
            }
            return webRequest;
        }
    }

    /// <summary>
    /// The SharePoint lists service (_vti_bin/Lists.asmx): libraries, their items, and check-out/check-in of files.
    /// </summary>
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ListsSoap", Namespace = SoapNamespace)]
    public class SharePointListsSvc : SharePointSoapClient
    {
        public SharePointListsSvc(string pUrl) : base(pUrl)
        {
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "GetListCollection", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListCollection()
        {
            object[] results = Invoke("GetListCollection", new object[0]);
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "GetListItems", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID)
        {
            object[] results = Invoke("GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions, webID });
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "GetListContentTypes", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListContentTypes(string listName, string contentTypeId)
        {
            object[] results = Invoke("GetListContentTypes", new object[] { listName, contentTypeId });
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "GetListContentType", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetListContentType(string listName, string contentTypeId)
        {
            object[] results = Invoke("GetListContentType", new object[] { listName, contentTypeId });
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "UpdateListItems", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode UpdateListItems(string listName, XmlNode updates)
        {
            object[] results = Invoke("UpdateListItems", new object[] { listName, updates });
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "CheckOutFile", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool CheckOutFile(string pageUrl, string checkoutToLocal, string lastmodified)
        {
            object[] results = Invoke("CheckOutFile", new object[] { pageUrl, checkoutToLocal, lastmodified });
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "CheckInFile", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool CheckInFile(string pageUrl, string comment, string CheckinType)
        {
            object[] results = Invoke("CheckInFile", new object[] { pageUrl, comment, CheckinType });
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "UndoCheckOut", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UndoCheckOut(string pageUrl)
        {
            object[] results = Invoke("UndoCheckOut", new object[] { pageUrl });
            return ((bool)(results[0]));
        }
    }

    /// <summary>
    /// The SharePoint users and groups service (_vti_bin/UserGroup.asmx).
    /// </summary>
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "UserGroupSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/directory/")]
    public class SharePointUserGroupSvc : SharePointSoapClient
    {
        private const string DirectoryNamespace = "http://schemas.microsoft.com/sharepoint/soap/directory/";

        public SharePointUserGroupSvc(string pUrl) : base(pUrl)
        {
        }

        /// <remarks/>
        [SoapDocumentMethod(DirectoryNamespace + "GetUserInfo", RequestNamespace = DirectoryNamespace, ResponseNamespace = DirectoryNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetUserInfo(string userLoginName)
        {
            object[] results = Invoke("GetUserInfo", new object[] { userLoginName });
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(DirectoryNamespace + "GetCurrentUserInfo", RequestNamespace = DirectoryNamespace, ResponseNamespace = DirectoryNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetCurrentUserInfo()
        {
            object[] results = Invoke("GetCurrentUserInfo", new object[0]);
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(DirectoryNamespace + "GetUserCollectionFromSite", RequestNamespace = DirectoryNamespace, ResponseNamespace = DirectoryNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetUserCollectionFromSite()
        {
            object[] results = Invoke("GetUserCollectionFromSite", new object[0]);
            return ((XmlNode)(results[0]));
        }
    }

    /// <summary>
    /// The SharePoint file versions service (_vti_bin/Versions.asmx).
    /// </summary>
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "VersionsSoap", Namespace = SoapNamespace)]
    public class SharePointVersionsSvc : SharePointSoapClient
    {
        public SharePointVersionsSvc(string pUrl) : base(pUrl)
        {
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "GetVersions", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode GetVersions(string fileName)
        {
            object[] results = Invoke("GetVersions", new object[] { fileName });
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "RestoreVersion", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode RestoreVersion(string fileName, string fileVersion)
        {
            object[] results = Invoke("RestoreVersion", new object[] { fileName, fileVersion });
            return ((XmlNode)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "DeleteVersion", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode DeleteVersion(string fileName, string fileVersion)
        {
            object[] results = Invoke("DeleteVersion", new object[] { fileName, fileVersion });
            return ((XmlNode)(results[0]));
        }
    }

    /// <summary>
    /// The SharePoint document workspace service (_vti_bin/Dws.asmx), used here to create folders.
    /// </summary>
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "DwsSoap", Namespace = "http://schemas.microsoft.com/sharepoint/soap/dws/")]
    public class SharePointDwsSvc : SharePointSoapClient
    {
        private const string DwsNamespace = "http://schemas.microsoft.com/sharepoint/soap/dws/";

        public SharePointDwsSvc(string pUrl) : base(pUrl)
        {
        }

        /// <summary>
        /// Creates the folder at the site-relative url; the reply is the service's result XML as text.
        /// </summary>
        [SoapDocumentMethod(DwsNamespace + "CreateFolder", RequestNamespace = DwsNamespace, ResponseNamespace = DwsNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CreateFolder(string url)
        {
            object[] results = Invoke("CreateFolder", new object[] { url });
            return ((string)(results[0]));
        }
    }

    /// <summary>
    /// The SharePoint people picker service (_vti_bin/People.asmx).
    /// </summary>
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "PeopleSoap", Namespace = SoapNamespace)]
    public class SharePointPeopleSvc : SharePointSoapClient
    {
        public SharePointPeopleSvc(string pUrl) : base(pUrl)
        {
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "SearchPrincipals", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrincipalInfo[] SearchPrincipals(string searchText, int maxResults, SPPrincipalType principalType)
        {
            object[] results = Invoke("SearchPrincipals", new object[] { searchText, maxResults, principalType });
            return ((PrincipalInfo[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod(SoapNamespace + "ResolvePrincipals", RequestNamespace = SoapNamespace, ResponseNamespace = SoapNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public PrincipalInfo[] ResolvePrincipals(string[] principalKeys, SPPrincipalType principalType, bool addToUserInfoList)
        {
            object[] results = Invoke("ResolvePrincipals", new object[] { principalKeys, principalType, addToUserInfoList });
            return ((PrincipalInfo[])(results[0]));
        }
    }
}
