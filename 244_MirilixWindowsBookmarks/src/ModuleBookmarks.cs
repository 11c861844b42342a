/*
 * Plugs the bookmarks feature into the host as a module. Validate sets up image resources and then
 * gates loading on the host's reported code. Initialize publishes the instance through the static
 * Module property and creates the template manager. RegisterDockTabs gives the host a loader that
 * builds the bookmarks dock tab on demand.
 */
using Mirilix.Windows.Dock;
using Mirilix.Windows.Modules;
using Mirilix.Windows.User;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.Bookmarks
{
	public class ModuleBookmarks : AModule
	{
		/// <summary>
		/// Set by Initialize, so Module and TemplateManager both return null until Initialize has
		/// run.
		/// </summary>
		private static ModuleBookmarks s_oModule;
		private BookmarkTemplateManager m_oTemplateManager;

		public static ModuleBookmarks Module
		{
			get { return s_oModule; }
		}

		public override bool Validate()
		{
			Utilities.UI.Support.HighResResourceManager.Initialize(typeof(Properties.Resources), "Mirilix.Windows.Bookmarks.Properties.Resources");

			int iBestCode = 0;

			iBestCode = Redline.Core.BestCode;

			// Only these two codes allow the module to load; any other value makes Validate return
			// false.
			return iBestCode == 370 || iBestCode == 400;
		}

		public override string Name
		{
			get
			{
				return "Bookmarks";
			}
		}

		public BookmarkTemplateManager TemplateManager
		{
			get
			{
				return m_oTemplateManager;
			}
		}

		public override void Initialize()
		{
			s_oModule = this;

			m_oTemplateManager = new BookmarkTemplateManager();
		}

		public override void RegisterFeatures(FeatureManager pFeatureManager)
		{
		}

		public override void RegisterDockTabs(DockTabs pDockTabs)
		{
			pDockTabs.SwitchLoader("Bookmarks", LoadBookmarks);
		}

        private DockTab LoadBookmarks(string pKey, string pText)
        {
            var dockEx = new DockTabBookmarksExtreme();
            ((DockTab)dockEx).Initialize(pKey, pText);

            return dockEx;
        }

		public override void RegisterInteractions(InputManager pInputManager)
		{
		}

		public override void RefreshDisplay()
		{
		}
	}
}
