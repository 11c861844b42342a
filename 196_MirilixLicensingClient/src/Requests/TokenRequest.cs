/*
 * JSON body that GetJwtToken posts to obtain a token.
 */
namespace Mirilix.Licensing.Client.Requests
{
    public class TokenRequest
    {
        public string ClientID { get; set; }
    }
}
