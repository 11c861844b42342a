/*
 * Ties the Navisworks 2019 plugin to the shared NavisworksPlugin routines, passing its own log
 * labels, and reads whether the plugin is installed as soon as an instance is built.
 */
using System;

namespace Mirilix.Admin.Library.Plugin
{
    public class Navisworks2019Plugin : NavisworksPlugin
    {
        public Navisworks2019Plugin(string navisVerYear, string installFolder, string displayName, string pYear) : base(navisVerYear, installFolder, displayName, pYear)
        {
            // Init opens a log scope here, and DoInit closes it in its finally block.
            Init();
        }
        #region Public functions

        public override Boolean Init()
        {
            AdminManager.log.Begin("ReviNavisworks2019Plugin.Init");

            return DoInit();
        }

        public override Boolean AddMenus()
        {
            return DoAddMenus("Navisworks2019Plugin.AddMenus");
        }

        public override Boolean DeleteMenus()
        {
            return DoDeleteMenus("Navisworks2019Plugin.DeleteMenus");
        }

        #endregion
    }
}
