/*
 * WCF service contract offering the same hyperlink and SHX text operations as IAcadOperations,
 * plus HelloWorld taking one string. Result lists travel as IList of HyperLinkData or TextData.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Mirilix.Core.Utilities.Plugin;


namespace Mirilix.MilaVan
{
    [ServiceContract(Namespace = "http://Mirilix.MilaVan")]
    public interface IAcadService
    {
        [OperationContract]
	    void HelloWorld(string pText);

        [OperationContract]
        void ProcessHyperLinks();

        [OperationContract]
        IList<HyperLinkData> HyperLinksIntersectWith(string pLayout);

        [OperationContract]
        IList<HyperLinkData> HyperLinksGetAllData();

        [OperationContract]
        void ProcessSHXText();

        [OperationContract]
        IList<TextData> SHXTextIntersectWith(string pLayout);

        [OperationContract]
        IList<TextData> SHXTextGetAllData();
    }
}
