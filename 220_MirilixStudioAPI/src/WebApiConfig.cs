using System.Web.Http;

namespace Mirilix.Studio.API
{
    /// <summary>
    /// The Web API's configuration at application start: every controller declares its routes
    /// with route attributes.
    /// </summary>
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
        }
    }
}
