namespace Mirilix.Licensing.Client
{
    /// <summary>
    /// The HTTP status codes the licensing service answers with, by the numbers and names of
    /// System.Net.HttpStatusCode. A code not listed maps to BadRequest (ApiHelper).
    /// </summary>
    public enum ProviderStatusCode
    {
        OK = 200,
        Created = 201,
        Accepted = 202,
        NoContent = 204,
        BadRequest = 400,
        Unauthorized = 401,
        PaymentRequired = 402,
        Forbidden = 403,
        NotFound = 404,
        MethodNotAllowed = 405,
        NotAcceptable = 406,
        RequestTimeout = 408,
        Conflict = 409,
        Gone = 410,
        PreconditionFailed = 412,
        UnsupportedMediaType = 415,
        InternalServerError = 500,
        NotImplemented = 501,
        BadGateway = 502,
        ServiceUnavailable = 503,
        GatewayTimeout = 504
    }
}
