using Autodesk.Navisworks.Api.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Mirilix.Core.Utilities.Redline;
using DradeZa.Dependencies;
using System.Net;

namespace NavisworksRibbon2014
{
	/// <summary>
	/// Handles all the commands from the UI ribbon tool bar.
	/// Most importantly, it redirect the calls to expected actions.
	/// </summary>
	public class NavisworksRibbonCommandHandler : NavisworksRibbonCommandHandlerBase
	{
		public NavisworksRibbonCommandHandler() : base()
		{
			// The log is opened first so that the TLS and assembly-resolve steps below can already
			// write to it.
			Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.OpenLog(Logger, "MelsaRenPlugin.log", "NavisworksPlugin 2022", false);

			try
			{
				// The OR keeps whatever protocols are already enabled and adds TLS 1.1 and 1.2; a
				// failure is logged and does not stop the plugin from loading.
				ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
			}
			catch (Exception e)
			{
				Logger.Err("Initialize", "Unable to set TLS 1.2", e);
			}

			_analytics.Start(new[] { new KeyValuePair<string, string>("pluginVer", Mirilix.MelsaRen.NavisworksConstants.NAVISWORKS_2022) });
			// Records that Start ran, so OnUnloading only calls Stop on a session that was
			// started.
			openedAnalytics = true;

			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
		}

		/// <summary>
		/// Because both the .dll and the .res must share the same name, the Assembly cannot be found.
		/// This subscription will reroute the requests to the proper location.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		protected override Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			AssemblyName assemblyName = new AssemblyName(args.Name);
			if (assemblyName.Name == @"Mirilix.NavisworksRibbonImpl2022.resources")
			{
				string prog = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// Takes the part of the host's base directory from "\Autodesk" onward and re-roots
				// it under the roaming AppData folder. If the base directory has no "\Autodesk",
				// the request is left to the runtime's normal probing.
				int autodeskIndex = AppDomain.CurrentDomain.BaseDirectory.IndexOf(@"\Autodesk");
				if (autodeskIndex < 0)
				{
					return null;
				}
				string subpath = AppDomain.CurrentDomain.BaseDirectory.Substring(autodeskIndex);
				// Satellite resources are looked up per culture, e.g. a request for culture
				// "de-DE" maps to
				// ...\Plugins\Mirilix.NavisworksRibbon2022\de-DE\Mirilix.NavisworksRibbonImpl2022.resources.dll.
				string assemblyLocation = prog + subpath + @"Plugins\Mirilix.NavisworksRibbon2022\" + assemblyName.CultureInfo.TextInfo.CultureName + "\\" + assemblyName.Name + ".dll";
				if (File.Exists(assemblyLocation))
				{
					Logger.Log("Resolving Assembly: " + assemblyLocation);
					return Assembly.LoadFrom(assemblyLocation);
				}
			}
			// Returning null lets the runtime continue its normal probing and report the failure
			// if nothing else resolves it.
			return null;
		}
	}
}
