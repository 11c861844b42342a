/*
 * JSON body that AuthorizeImagedAsync posts to authorizeImaged, carrying both the old and the new
 * computer id along with key, name, version and user.
 */
namespace Mirilix.Licensing.Client.Requests
{
    public class ImagedLicenseRequest
    {
        public string ProductKey { get; set; }

        public string NewComputerId { get; set; }

        public string OldComputerId { get; set; }

        public string ComputerName { get; set; }

        public string Version { get; set; }

        public string UserName { get; set; }
    }
}
