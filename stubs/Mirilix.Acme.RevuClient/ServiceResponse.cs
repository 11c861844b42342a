// Stand-in for the account service client's answer (Mirilix.Acme.RevuClient.Models): the values it read, by name.
namespace Mirilix.Acme.RevuClient.Models
{
    public class ServiceResponse
    {
        public object ResponseDictionary { get; set; }
    }
}
