using System;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Admin
{
	/// <summary>
	/// Main Application start-up
	/// </summary>
	public class MainApplication
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// required for pointing the framework at the assembly containing the icons and images
			AssemblyResolver.Connect();

			// Start!
			DoMain(args);
		}

		/// <summary>
		/// Defines the main application entry point, given a set of command line arguments.
		/// </summary>
		private static void DoMain(string[] args)
		{
			// AdminManager reads its logger and brand from the utilities factory's worker
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
			FormPbMngr.DoMain(args);
		}
	}
	
	/// <summary>
	/// About information for the plugins administrator
	/// </summary>
	public class PluginsAboutInfo : Core.Utilities.Brand.IAboutInfo
	{
		/// <summary>
		/// Builds all About text once at construction; the getter-only properties cannot change
		/// afterwards, so a brand or entitlement change later is not reflected.
		/// </summary>
		public PluginsAboutInfo()
		{
			var brand = UtilitiesFactory.Worker.GetBrand();
			var entService = UtilitiesFactory.Worker.GetEntitlementService();
			// The package name fills the placeholder in the brand's long product name format, then
			// the plugins label is appended after a dash.
			this.ApplicationTitle = String.Format( brand.ProductNameLongFormat, entService.ProductPackageName ) + " – " + Plugin.Localization.CoreLoc.Translated.TabPagePlugin;
			this.EulaShort = Plugin.Localization.CoreLoc.Translated.EULAShortStapler;
			this.SerialNumber = String.Empty;
		}
		public string ApplicationTitle { get; }
		public string EulaShort { get; }
		public string SerialNumber { get; }
	}
}
