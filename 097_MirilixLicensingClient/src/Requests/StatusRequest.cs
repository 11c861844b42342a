/*
 * Holds status request data as four public string properties.
 */
namespace Mirilix.Licensing.Client.Requests
{
    public class StatusRequest
    {
        public string ProductKey { get; set; }
        public string ComputerId { get; set; }
        public string UserName { get; set; }
        public string Status { get; set; }
    }
}
