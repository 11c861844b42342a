/*
 * Configures the Navisworks 2022 plugin through NavisworksPlugin, forwarding Init, AddMenus and
 * DeleteMenus to the base helpers, each with its own log label.
 */
namespace Mirilix.Admin.Library.Plugin
{
    public class Navisworks2022Plugin : NavisworksPlugin
    {
        public Navisworks2022Plugin(string navisVerYear, string installFolder, string displayName, string pYear) : base(navisVerYear, installFolder, displayName, pYear)
        {
            Init();
        }

        public override bool Init()
        {
            AdminManager.log.Begin("ReviNavisworks2022Plugin.Init");
            // The begin entry is logged before DoInit runs, so it is written even when DoInit
            // fails.
            return DoInit();
        }

        public override bool AddMenus()
        {
            return DoAddMenus("Navisworks2022Plugin.AddMenus");
        }

        public override bool DeleteMenus()
        {
            return DoDeleteMenus("Navisworks2022Plugin.DeleteMenus");
        }
    }
}
