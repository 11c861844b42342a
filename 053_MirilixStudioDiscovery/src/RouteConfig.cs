/*
 * Maps api/{controller}/{id} with an optional id, so GET api/api lists every entry and
 * api/api/User fetches one.
 */
using System.Web.Http;
using System.Web.Routing;

namespace Mirilix.Studio.Discovery
{
	public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new {id = RouteParameter.Optional});
        }
    }
}
