/*
 * Plugin class for one host version. The constructor runs Init, which calls the base DoInit with
 * no catch, so exceptions reach the constructor's caller. AddMenus and DeleteMenus pass labels to
 * the base helpers.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace Mirilix.Admin.Library.Plugin
{
  public class Navisworks2015Plugin : NavisworksPlugin
  {
    public Navisworks2015Plugin(string navisVerYear, string installFolder, string displayName, string pYear)
      : base(navisVerYear, installFolder, displayName, pYear)
    {
      Init();
    }

    public override bool Init()
    {
      AdminManager.log.Begin("ReviNavisworks2015Plugin.Init");

      return DoInit();
    }

    public override bool AddMenus()
    {
      return DoAddMenus("Navisworks2015Plugin.AddMenus");
    }

    public override bool DeleteMenus()
    {
      return DoDeleteMenus("Navisworks2015Plugin.DeleteMenus");
    }
  }
}
