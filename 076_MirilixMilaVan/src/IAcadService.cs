using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

using mirilix.datacontract.types;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://Mirilix.MilaVan", ConfigurationName = "IAcadService")]
public interface IAcadService
{
    [OperationContract(Action = "http://Mirilix.MilaVan/IAcadService/HelloWorld", ReplyAction = "http://Mirilix.MilaVan/IAcadService/HelloWorldResponse")]
    void HelloWorld(string pText);

    [OperationContract(Action = "http://Mirilix.MilaVan/IAcadService/ProcessHyperLinks", ReplyAction = "http://Mirilix.MilaVan/IAcadService/ProcessHyperLinksResponse")]
    void ProcessHyperLinks();

    [OperationContract(Action = "http://Mirilix.MilaVan/IAcadService/HyperLinksIntersectWith", ReplyAction = "http://Mirilix.MilaVan/IAcadService/HyperLinksIntersectWithResponse")]
    HyperLinkData[] HyperLinksIntersectWith(string pLayout);

    [OperationContract(Action = "http://Mirilix.MilaVan/IAcadService/HyperLinksGetAllData", ReplyAction = "http://Mirilix.MilaVan/IAcadService/HyperLinksGetAllDataResponse")]
    HyperLinkData[] HyperLinksGetAllData();

    [OperationContract(Action = "http://Mirilix.MilaVan/IAcadService/ProcessSHXText", ReplyAction = "http://Mirilix.MilaVan/IAcadService/ProcessSHXTextResponse")]
    void ProcessSHXText();

    [OperationContract(Action = "http://Mirilix.MilaVan/IAcadService/SHXTextIntersectWith", ReplyAction = "http://Mirilix.MilaVan/IAcadService/SHXTextIntersectWithResponse")]
    TextData[] SHXTextIntersectWith(string pLayout);

    [OperationContract(Action = "http://Mirilix.MilaVan/IAcadService/SHXTextGetAllData", ReplyAction = "http://Mirilix.MilaVan/IAcadService/SHXTextGetAllDataResponse")]
    TextData[] SHXTextGetAllData();
}
