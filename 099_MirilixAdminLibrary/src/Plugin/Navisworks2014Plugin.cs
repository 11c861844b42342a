/*
 * Plugin class for one host version. The constructor runs Init once the base constructor finishes.
 * Init calls the base DoInit inside a try block: an exception is logged and m_bIsInitialized is
 * returned instead, and the finally block logs that flag. AddMenus and DeleteMenus hand a label to
 * the base helpers.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Mirilix.Admin.Library.Plugin
{
  public class Navisworks2014Plugin : NavisworksPlugin
  {
    #region contructors
    public Navisworks2014Plugin(string navisVerYear, string installFolder, string displayName, string pYear)
      : base(navisVerYear, installFolder, displayName, pYear)
    {
      //Initialization for 2014.
      Init();
    }
    #endregion

    #region methods
    public override bool Init()
    {
      try
      {
        AdminManager.log.Begin("ReviNavisworks2014Plugin.Init");

        return DoInit();
      }
      catch (Exception lEx)
      {
        AdminManager.log.Err(null, null, lEx);
      }
      finally
      {
        AdminManager.log.End(m_bIsInitialized.ToString());
      }

      return m_bIsInitialized;
    }

    public override bool AddMenus()
    {
      return DoAddMenus("Navisworks2014Plugin.AddMenus");
    }

    public override bool DeleteMenus()
    {
      return DoDeleteMenus("Navisworks2014Plugin.DeleteMenus");
    }
    #endregion
  }
}
