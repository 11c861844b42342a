using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Mirilix.Studio.AdminPortal
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd handler resources skip MVC routing so the framework handlers still
            // serve them.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            //The default route supports handling forgetful users who lose track of the correct page and provides a simple fallback to get to the home page.
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/", // URL with parameters
                new { controller = "Home", action = "Index" });

            //HomeWithPagingParams route
            routes.MapRoute(
                "HomeWithPagingParams",
                "{controller}/{action}/{pageNumber}/{pageSize}/{sortKey}/{sortAscending}",
                new { controller = "Home", action = "Index", pageNumber = UrlParameter.Optional, pageSize = UrlParameter.Optional, sortKey = UrlParameter.Optional, sortAscending = UrlParameter.Optional }
                );

            //Create route
            routes.MapRoute(
                "Create",
                "{controller}/Create/{userGuid}/{displayName}/{email}",
                new { controller = "Home", action = "Create", userGuid = UrlParameter.Optional, displayName = UrlParameter.Optional, email = UrlParameter.Optional }
                );
        }
    }
}
