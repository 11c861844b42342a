/*
 * Seat extended with a product key and computer identity, returned by named-user seat acquisition.
 */
namespace Mirilix.Licensing.Client.Responses
{
    public class NamedUserSeat : Seat
    {
        public string ProductKey { get; set; }

        public string ComputerId { get; set; }

        public string ComputerKey { get; set; }
    }
}
