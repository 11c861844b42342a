// Stand-in for System.Web.Mvc's AreaRegistration: RegisterAllAreas creates each concrete area registration of the loaded
// assemblies that reference this one and lets it add its routes to the application's route table.
using System;
using System.Linq;
using System.Reflection;
using System.Web.Routing;

namespace System.Web.Mvc
{
    public class AreaRegistrationContext
    {
        public AreaRegistrationContext(string areaName, RouteCollection routes)
        {
            AreaName = areaName;
            Routes = routes;
        }

        public string AreaName { get; private set; }

        public RouteCollection Routes { get; private set; }
    }

    public abstract class AreaRegistration
    {
        public abstract string AreaName { get; }

        public abstract void RegisterArea(AreaRegistrationContext context);

        public static void RegisterAllAreas()
        {
            string name = typeof(AreaRegistration).Assembly.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == name)))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types.Where(t => typeof(AreaRegistration).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                {
                    var registration = (AreaRegistration)Activator.CreateInstance(type);
                    registration.RegisterArea(new AreaRegistrationContext(registration.AreaName, RouteTable.Routes));
                }
            }
        }
    }
}
