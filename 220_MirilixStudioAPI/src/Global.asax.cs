/*
 * At startup, loads log4net settings from configuration, registers MVC areas and Web API
 * configuration, then adds ApiExceptionLogger so unhandled Web API exceptions get logged.
 */
using System.Web.Http;

namespace Mirilix.Studio.API
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            log4net.Config.XmlConfigurator.Configure();
            System.Web.Mvc.AreaRegistration.RegisterAllAreas();
            GlobalConfiguration.Configure(WebApiConfig.Register);
            GlobalConfiguration.Configuration.Services.Add(typeof(System.Web.Http.ExceptionHandling.IExceptionLogger), new ApiExceptionLogger());
        }
    }
}
