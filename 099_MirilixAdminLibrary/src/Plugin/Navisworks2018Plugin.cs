/*
 * Builds the 2018 plugin by calling Init from its constructor, which logs and delegates to the
 * base DoInit; AddMenus and DeleteMenus only pass their log labels to base helpers.
 */
using System;
using Mirilix.Admin.Library;
using Microsoft.Win32;
using Mirilix.Windows.Utilities;

namespace Mirilix.Admin.Library.Plugin
{
  public class Navisworks2018Plugin : NavisworksPlugin
  {
    public Navisworks2018Plugin(
      String navisVerYear,
      String installFolder,
      String displayName,
      String pYear
    ) : base(navisVerYear, installFolder, displayName, pYear)
    {
      // Runs right after the base constructor, so every instance is initialized once it is
      // created.
      Init();
    }

    public override bool Init()
    {
      AdminManager.log.Begin("ReviNavisworks2018Plugin.Init");
      return DoInit();
    }

    public override bool AddMenus()
    {
      return DoAddMenus("Navisworks2018Plugin.AddMenus");
    }

    public override bool DeleteMenus()
    {
      return DoDeleteMenus("Navisworks2018Plugin.DeleteMenus");
    }
  }
}
