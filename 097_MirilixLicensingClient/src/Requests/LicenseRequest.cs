/*
 * Holds license request data as string properties only; IsBootPing is a string rather than a bool.
 */
namespace Mirilix.Licensing.Client.Requests
{
    internal class LicenseRequest
    {
        public string ProductKey { get; set; }
        public string ComputerId { get; set; }
        public string ComputerName { get; set; }
        public string Version { get; set; }
        public string UserName { get; set; }
        public string IsBootPing { get; set; }
    }
}
