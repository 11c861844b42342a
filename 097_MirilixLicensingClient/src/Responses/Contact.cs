/*
 * Holds contact details as three public string properties.
 */
namespace Mirilix.Licensing.Client.Responses
{
    public class Contact
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
