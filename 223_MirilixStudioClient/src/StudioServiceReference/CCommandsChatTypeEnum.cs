namespace Mirilix.Studio.Client.StudioServiceReference
{
    using System.Runtime.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CCommands.ChatTypeEnum", Namespace="http://schemas.datacontract.org/2004/07/Mirilix.Core.Utilities.Collaboration")]
    public enum CCommandsChatTypeEnum : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Chat = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Markup = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Document = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attendee = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Alert = 4,
    }
}
