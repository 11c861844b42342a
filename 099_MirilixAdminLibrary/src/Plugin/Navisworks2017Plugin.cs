/*
 * Plugin class for one host version. The constructor calls Init, which forwards to the base DoInit
 * without catching, so exceptions propagate to the constructor's caller. AddMenus and DeleteMenus
 * forward to the base helpers with log labels.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace Mirilix.Admin.Library.Plugin
{
  public class Navisworks2017Plugin : NavisworksPlugin
  {
    #region contructors
    public Navisworks2017Plugin(string navisVerYear, string installFolder, string displayName, string pYear)
      : base(navisVerYear, installFolder, displayName, pYear)
    {
      Init();
    }
    #endregion

    #region methods
    public override bool Init()
    {
      AdminManager.log.Begin("ReviNavisworks2017Plugin.Init");

      return DoInit();
    }

    public override bool AddMenus()
    {
      return DoAddMenus("Navisworks2017Plugin.AddMenus");
    }

    public override bool DeleteMenus()
    {
      return DoDeleteMenus("Navisworks2017Plugin.DeleteMenus");
    }
    #endregion
  }
}
