/*
 * Plugin class for one host version. The constructor runs Init, which calls the base DoInit
 * directly with no try block, so any exception reaches whoever constructs it. AddMenus and
 * DeleteMenus delegate to the base helpers with labels.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace Mirilix.Admin.Library.Plugin
{
  public class Navisworks2016Plugin : NavisworksPlugin
  {
    #region contructors
    public Navisworks2016Plugin(string navisVerYear, string installFolder, string displayName, string pYear)
      : base(navisVerYear, installFolder, displayName, pYear)
    {
      Init();
    }
    #endregion

    #region methods
    public override bool Init()
    {
      AdminManager.log.Begin("ReviNavisworks2016Plugin.Init");

      return DoInit();
    }

    public override bool AddMenus()
    {
      return DoAddMenus("Navisworks2016Plugin.AddMenus");
    }

    public override bool DeleteMenus()
    {
      return DoDeleteMenus("Navisworks2016Plugin.DeleteMenus");
    }
    #endregion
  }
}
