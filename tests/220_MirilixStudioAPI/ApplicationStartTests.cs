using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Http.ExceptionHandling;
using Mirilix.Studio.API;
using Xunit;

namespace Mirilix.Tests.CollabWebApi
{
    /// <summary>
    /// The Web API's application start, as the web server calls it: logging, areas, the attribute
    /// routes of every controller and the exception logger on the global configuration.
    /// </summary>
    public class ApplicationStartTests
    {
        // The web server's bin: the application's own assembly (outside ASP.NET the build manager lists none).
        private class BinAssemblies : IAssembliesResolver
        {
            public ICollection<Assembly> GetAssemblies() { return new[] { typeof(WebApiApplication).Assembly }; }
        }

        [Fact]
        public void The_application_start_serves_the_controllers_attribute_routes_and_logs_unhandled_errors()
        {
            GlobalConfiguration.Configuration.Services.Replace(typeof(IAssembliesResolver), new BinAssemblies());
            var application = new WebApiApplication();
            typeof(WebApiApplication).GetMethod("Application_Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(application, null);

            var routes = GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions.Select(d => d.HttpMethod + " " + d.RelativePath).ToList();
            Assert.Contains("GET configuration", routes);
            Assert.Contains("PUT sessions/{id}", routes);
            Assert.Contains(routes, r => r.StartsWith("GET documents/{documentID}/markups"));

            Assert.Contains(GlobalConfiguration.Configuration.Services.GetServices(typeof(IExceptionLogger)), l => l is ApiExceptionLogger);
        }
    }
}
