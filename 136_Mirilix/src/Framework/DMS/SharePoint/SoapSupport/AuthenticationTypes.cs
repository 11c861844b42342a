using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace Mirilix.Framework.DMS.SharePoint.SoapSupport
{
    /// <summary>
    /// Why a forms login of the SharePoint authentication service (Authentication.asmx) failed.
    /// The names are those of the service's schema: the XML serializer reads them by name.
    /// </summary>
    [GeneratedCode("System.Xml", "2.0.50727.4927")]
    [SerializableAttribute]
    [XmlType(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public enum LoginErrorCode
    {
        /// <remarks/>
        NoError,

        /// <remarks/>
        NotInFormsAuthenticationMode,

        /// <remarks/>
        PasswordNotMatch,
    }

    /// <summary>
    /// The authentication mode a SharePoint site reports through the service's Mode method.
    /// </summary>
    [GeneratedCode("System.Xml", "2.0.50727.4927")]
    [SerializableAttribute]
    [XmlType(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public enum AuthenticationMode
    {
        /// <remarks/>
        None,

        /// <remarks/>
        Windows,

        /// <remarks/>
        Passport,

        /// <remarks/>
        Forms,
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "2.0.50727.4927")]
    public delegate void ModeCompletedEventHandler(object sender, ModeCompletedEventArgs e);
}
