using Mirilix;
using Mirilix.PbPub;
using Mirilix.Core.Utilities;
using Mirilix.Core.Registration;
using Microsoft.Win32;
using SelviDex;
namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Navisworks 2017 Plugin (same as Navisworks 2016 Plugin)
    /// </summary>
    public class Navisworks2017Plugin : NavisworksPlugin
    {
        /// <summary>
        /// The constructor calls Init itself, so the select status is already known once
        /// construction finishes.
        /// </summary>
        public Navisworks2017Plugin(string navisVerYear, string installFolder, string displayName, string pYear) :
            base(navisVerYear, installFolder, displayName, pYear)
        {
            Init();
        }

        /// <summary>
        /// initialize, determines initial select status
        /// </summary>
        public override bool Init()
        {
            // The log tag differs from the class name, so search logs for this exact string.
            AdminManager.log.Begin("ReviNavisworks2017Plugin.Init");
            return DoInit();
        }

        /// <summary>
        /// Add menus
        /// </summary>
        public override bool AddMenus()
        {
            // The argument is the log tag that the base class uses for this operation.
            return DoAddMenus("Navisworks2017Plugin.AddMenus"); 
        }

        /// <summary>
        /// Remove menus
        /// </summary>
        public override bool DeleteMenus()
        {
            return DoDeleteMenus("Navisworks2017Plugin.DeleteMenus");
        }
    }
}
