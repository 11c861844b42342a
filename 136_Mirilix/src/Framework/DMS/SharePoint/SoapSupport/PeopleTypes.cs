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
}
