/*
 * Navisworks ribbon plugin entry point. Its attributes declare the plugin, the ribbon layout XAML,
 * a "Mirilix" tab and four command IDs. The constructor opens a log, adds TLS 1.1 and 1.2 to the
 * allowed protocols and starts analytics tagged with the 2018 version. It then hooks assembly
 * resolution so that localized satellite resources load from the plugin's folder.
 * CheckRegistration shows the registration UI parented to the host's main window, then reports
 * whether the product is registered or in trial.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Navis = Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;
using Mirilix.MelsaRen;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Localization;
using Mirilix.Core.Registration;

namespace NavisworksRibbon2014
{
	[PluginAttribute("NavisworksRibbonCommandHandler", "BBSK", DisplayName = "Navisworks Ribbon")]
	[StringsAttribute("NavisworksRibbon.name")]
	[RibbonLayoutAttribute("NavisworksRibbon.xaml")]
	[RibbonTabAttribute("ID_MIRILIX", DisplayName = "Mirilix")]
	[CommandAttribute("ID_CREATEPDF")]
	[CommandAttribute("ID_CREATEU3D")]
	[CommandAttribute("ID_COPY2CLIPBOARD")]
	[CommandAttribute("ID_SETTINGS")]
	public class NavisworksRibbonCommandHandler : NavisworksRibbonCommandHandlerBase
    {
        public NavisworksRibbonCommandHandler()
        {
            // The log is opened first so that a TLS setup failure just below can be recorded.
            UtilitiesFactory.Worker.OpenLog(Logger, "MelsaRenPlugin.log", "NavisworksPlugin 2018");

			try
			{
				// Using |= adds these protocols and keeps any that are already enabled; if setting
				// them throws, the error is logged and startup continues.
				ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
			}
			catch (Exception ex)
			{
				Logger.Err("Initialize", "Unable to set TLS 1.2", ex);
			}

            _analytics.Start(new[] { new KeyValuePair<string, string>("pluginVer", NavisworksConstants.NAVISWORKS_2018) });
            openedAnalytics = true;
            // The handler applies to the whole AppDomain and stays subscribed, so it runs for
            // every failed assembly load in the host.
            AppDomain.CurrentDomain.AssemblyResolve +=
				new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		}

        protected override Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			var name = new AssemblyName(args.Name);
			// Only this satellite resources name is handled; any other request returns null,
			// leaving resolution to other handlers or default probing.
			if (name.Name == "Mirilix.NavisworksRibbon2018.resources")
			{
				// Path is
				// BaseDirectory\Plugins\Mirilix.NavisworksRibbon2018\<culture>\<name>.dll, e.g.
				// "fr-FR\Mirilix.NavisworksRibbon2018.resources.dll".
				var path = AppDomain.CurrentDomain.BaseDirectory + "Plugins\\Mirilix.NavisworksRibbon2018\\"
					+ name.CultureInfo.Name + "\\" + name.Name + ".dll";
				// If the culture folder has no such file, null is returned and resource lookup
				// falls back to less specific cultures.
				if (File.Exists(path))
				{
					Logger.Log("Resolving Assembly: " + path);
					return Assembly.LoadFrom(path);
				}
			}
			return null;
		}

		protected override bool CheckRegistration()
		{
			var intPtr = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			Registration.ShowInProcess(
				intPtr, false, false, CoreLoc.Translated.SubProductNavisworksPlugin + " 2018",
				ApplicationContextType.Automatic, CoreLoc.Translated.MsgComplete);

			// The result comes from the registration model after the dialog call, checked against
			// the base class's product codes.
			return Registration.Model.IsRegisteredOrInTrial(NavisworksRibbonCommandHandlerBase.ProductCodes);
		}
	}
}
