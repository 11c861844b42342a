// Stand-in for the client of the vendor's promotion (announcement) service, which cannot be had
// here: no gateway is known and no client is made, so the program is offered no promotion.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.Rover
{
    /// <summary>
    /// Finds the promotion service's gateway and makes its clients; here there is no gateway and
    /// no client.
    /// </summary>
    public class RoverPromoClientFactory
    {
        public Task<string> GetPromoGatewayUrl()
        {
            return Task.FromResult<string>(null);
        }

        public Task<RoverPromoClient> CreateClient(string pGatewayUrl)
        {
            return Task.FromResult<RoverPromoClient>(null);
        }
    }

    /// <summary>
    /// A client of the promotion service; it answers no promotion.
    /// </summary>
    public class RoverPromoClient : IDisposable
    {
        public Task<RoverPromoResponse> PostRequest(RoverPromoRequest pRequest, CancellationToken pCancellationToken, bool pLinkOnly)
        {
            return Task.FromResult<RoverPromoResponse>(null);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// What the program asks the promotion service with: its serial number, country and language.
    /// </summary>
    public class RoverPromoRequest
    {
        public RoverPromoRequest(int pSerialNumber, string pCountry, string pUiLanguage)
        {
            SerialNumber = pSerialNumber;
            Country = pCountry;
            UiLanguage = pUiLanguage;
        }

        public int SerialNumber { get; }

        public string Country { get; }

        public string UiLanguage { get; }
    }

    /// <summary>
    /// The promotion the service answers with: its state, texts, links and dialog size.
    /// </summary>
    public class RoverPromoResponse
    {
        public bool Enabled { get; set; }

        public bool PromoActive { get; set; }

        public bool PromoEnded { get; set; }

        public string Url { get; set; }

        public string AltUrl { get; set; }

        public string Title { get; set; }

        public string Header { get; set; }

        public string Body { get; set; }

        public string SecondaryText { get; set; }

        public string ButtonText { get; set; }

        public string HtmlContent { get; set; }

        public string HelpMenuText { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// How many seconds the promotion's link stays valid; 0 when it is not known.
        /// </summary>
        public int Expiration { get; set; }
    }
}
