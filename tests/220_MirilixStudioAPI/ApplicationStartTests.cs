using System;
using System.Collections.Generic;
using System.IO;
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
    /// routes of every controller and the exception logger on the global configuration. The web
    /// server gives each application its own application domain (the global configuration is one
    /// per domain, and another site's test sets up its own), so the test does too.
    /// </summary>
    public class ApplicationStartTests
    {
        // The web server's bin: the application's own assembly (outside ASP.NET the build manager lists none).
        private class BinAssemblies : IAssembliesResolver
        {
            public ICollection<Assembly> GetAssemblies() { return new[] { typeof(WebApiApplication).Assembly }; }
        }

        public class Site : MarshalByRefObject
        {
            public string[] Start()
            {
                GlobalConfiguration.Configuration.Services.Replace(typeof(IAssembliesResolver), new BinAssemblies());
                var application = new WebApiApplication();
                typeof(WebApiApplication).GetMethod("Application_Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(application, null);

                var routes = GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions.Select(d => d.HttpMethod + " " + d.RelativePath);
                var loggers = GlobalConfiguration.Configuration.Services.GetServices(typeof(IExceptionLogger)).Select(l => "logger " + l.GetType().Name);
                return routes.Concat(loggers).ToArray();
            }
        }

        [Fact]
        public void The_application_start_serves_the_controllers_attribute_routes_and_logs_unhandled_errors()
        {
            string bin = Path.GetDirectoryName(new Uri(typeof(ApplicationStartTests).Assembly.CodeBase).LocalPath);
            var setup = new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = Path.Combine(bin, "Mirilix.Tests.dll.config") };
            // Left loaded until the test run ends: unloading a domain under Mono upsets the ambient transactions of later tests.
            AppDomain domain = AppDomain.CreateDomain("Studio API", null, setup);
            var site = (Site)domain.CreateInstanceAndUnwrap(typeof(Site).Assembly.FullName, typeof(Site).FullName);
            var served = site.Start().ToList();

            Assert.Contains("GET configuration", served);
            Assert.Contains("PUT sessions/{id}", served);
            Assert.Contains(served, r => r.StartsWith("GET documents/{documentID}/markups"));
            Assert.Contains("logger ApiExceptionLogger", served);
        }
    }
}
