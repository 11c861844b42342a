/*
 * Plugin class for one host version. Its constructor calls Init after the base constructor runs.
 * Init wraps the base DoInit in a try block that logs any exception and then returns
 * m_bIsInitialized. AddMenus and DeleteMenus pass a log label to the base helpers.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Mirilix.Admin.Library.Plugin
{
  public class Navisworks2013Plugin : NavisworksPlugin
  {
    public Navisworks2013Plugin(string navisVerYear, string installFolder, string displayName, string pYear)
      : base(navisVerYear, installFolder, displayName, pYear)

{
  //Initialization for 2013.
  Init();
}

    public override bool Init()
    {
      try
      {
        AdminManager.log.Begin("ReviNavisworks2013Plugin.Init");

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
      return DoAddMenus("Navisworks2013Plugin.AddMenus");
    }

    public override bool DeleteMenus()
    {
      return DoDeleteMenus("Navisworks2013Plugin.DeleteMenus");
    }
  }
}
