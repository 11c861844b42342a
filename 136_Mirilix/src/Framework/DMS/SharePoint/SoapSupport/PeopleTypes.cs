using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Mirilix.Framework.DMS.SharePoint.SoapSupport
{
    /// <summary>
    /// The kinds of principal that the SharePoint people service (People.asmx) searches and
    /// resolves; a search may combine them. The names are those of the service's schema.
    /// </summary>
    [GeneratedCode("System.Xml", "2.0.50727.4927")]
    [SerializableAttribute]
    [Flags]
    [XmlType(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public enum SPPrincipalType
    {
        /// <remarks/>
        None = 0,

        /// <remarks/>
        User = 1,

        /// <remarks/>
        DistributionList = 2,

        /// <remarks/>
        SecurityGroup = 4,

        /// <remarks/>
        SharePointGroup = 8,

        /// <remarks/>
        All = 15,
    }

    /// <summary>
    /// A user or group that the people service found or resolved.
    /// </summary>
    [GeneratedCode("System.Xml", "2.0.50727.4927")]
    [SerializableAttribute]
    [XmlType(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class PrincipalInfo
    {
        /// <remarks/>
        public string AccountName { get; set; }

        /// <remarks/>
        public int UserInfoID { get; set; }

        /// <remarks/>
        public string DisplayName { get; set; }

        /// <remarks/>
        public string Email { get; set; }

        /// <remarks/>
        public string Department { get; set; }

        /// <remarks/>
        public string Title { get; set; }

        /// <remarks/>
        public SPPrincipalType PrincipalType { get; set; }
    }
}
