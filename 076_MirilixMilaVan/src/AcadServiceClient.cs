using Microsoft.Win32;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using mirilix.datacontract.types;
using Mirilix.TordeNex;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
public class AcadServiceClient : System.ServiceModel.ClientBase<IAcadService>,
  IAcadService
{
    public AcadServiceClient()
    {
    }

    public AcadServiceClient(string endpointConfigurationName) :
        base(endpointConfigurationName)
    {
    }

    public AcadServiceClient(string endpointConfigurationName, string remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
    {
    }

    public AcadServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
    {
    }

   public AcadServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
        base(binding, remoteAddress)
    {
    }

    public void HelloWorld(string pText)
    {
        base.Channel.HelloWorld(pText);
    }

    public void ProcessHyperLinks()
    {
        base.Channel.ProcessHyperLinks();
    }

    public mirilix.datacontract.types.HyperLinkData[] HyperLinksIntersectWith(string pLayout)
    {
        return base.Channel.HyperLinksIntersectWith(pLayout);
    }

    public mirilix.datacontract.types.HyperLinkData[] HyperLinksGetAllData()
    {
        return base.Channel.HyperLinksGetAllData();
    }

    public void ProcessSHXText()
    {
        base.Channel.ProcessSHXText();
    }

    public mirilix.datacontract.types.TextData[] SHXTextIntersectWith(string pLayout)
    {
        return base.Channel.SHXTextIntersectWith(pLayout);
    }

    public mirilix.datacontract.types.TextData[] SHXTextGetAllData()
    {
        return base.Channel.SHXTextGetAllData();
    }
}
