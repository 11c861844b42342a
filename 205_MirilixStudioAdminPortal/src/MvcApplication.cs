/*
 * At application start, registers MVC areas, then adds routes to the global route table, then
 * loads log4net configuration.
 */
using System.Web.Mvc;
using System.Web.Routing;
using log4net;
using log4net.Config;

namespace Mirilix.Studio.AdminPortal
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            XmlConfigurator.Configure();
        }
    }
}
