using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;

namespace Mirilix.Admin.Library.Plugin
{
	/// <summary>
	/// MarshalByRefObject lets this run in a separate AppDomain and be called through a proxy.
	/// </summary>
	public class CUIInvoker : MarshalByRefObject
	{
		const string OUTPUT = "Output";
		
		public void InstallOrRemovePartialMenu(bool pInstall, string pAssyPath, string pAcadCUIFile, string pPartialCUIFile, bool pIsR15)
		{
			// We use this code instead of using the embedded AcCui.dll because we need to load the version in the AutoCAD folder 
			// (as the embedded version is always earlier, and will work with earlier AutoCAD builds, but not with the current one).
			Assembly asmMgdDbx = System.Reflection.Assembly.LoadFrom(Path.Combine(pAssyPath, "AcCui.dll"));  
			
			
			// Built by reflection from the assembly loaded above, so its types come from the
			// AutoCAD folder's copy of AcCui.
			object cuiMainAcad = asmMgdDbx.CreateInstance("Autodesk.AutoCAD.Customization.CustomizationSection", false, BindingFlags.CreateInstance,
			                                              null, new object[]{pAcadCUIFile}, null, null);

			object cuiSourcePartial = asmMgdDbx.CreateInstance("Autodesk.AutoCAD.Customization.CustomizationSection", false, BindingFlags.CreateInstance,
			                                                   null, new object[]{pPartialCUIFile}, null, null);

			// Install or un-install the ribbon tabs 
			if (pInstall)
			{
				// 21.1 - do this *before* adding partial menu, so that the newly added aliases don't come up as "Not found" in Customize dialogs
				AddAliasesToOutputTab(cuiMainAcad, cuiSourcePartial);
				
				cuiMainAcad.GetType().InvokeMember("AddPartialMenu", BindingFlags.InvokeMethod, null, cuiMainAcad, new object[]{pPartialCUIFile});
			}
			else
			{
				// The partial file path and its menu group name are passed; removal changes the main
				// file only when the partial menu was attached, and the save below checks for
				// that.
				object partialGroupName = cuiSourcePartial.GetType().InvokeMember("MenuGroupName", BindingFlags.GetProperty, null, cuiSourcePartial, null);
				cuiMainAcad.GetType().InvokeMember("RemovePartialMenu", BindingFlags.InvokeMethod, null, cuiMainAcad, new object[]{pPartialCUIFile, partialGroupName});
			}
			
			// Save the Acad CUI if it has changed 
			if ((bool)cuiMainAcad.GetType().InvokeMember("IsModified", BindingFlags.GetProperty, null, cuiMainAcad, null))
			{
				cuiMainAcad.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, cuiMainAcad, null);
			}
		}
		
		private void AddAliasesToOutputTab(dynamic mainMenuCustomizationSection, dynamic mirilixMenuCustomizationSection)
		{
			List<string> toAdd = new List<string>();
			
			foreach (dynamic tabSource in mainMenuCustomizationSection.MenuGroup.RibbonRoot.RibbonTabSources)
			{
				// Tabs are matched by their display text, so only tabs titled exactly "Output" are
				// read; with none, nothing is copied.
				if (tabSource.Text != OUTPUT)
					continue;

				for (int idx = 0; idx < tabSource.Aliases.Count; idx++)
				{
					toAdd.Add(tabSource.Aliases[idx]);
				}
			}
			
			foreach (dynamic tabSource in mirilixMenuCustomizationSection.MenuGroup.RibbonRoot.RibbonTabSources)
			{
				if (tabSource.Text != OUTPUT)
					continue;

				foreach (string aliasName in toAdd)
				{
					// Skipping aliases the tab already has keeps repeated installs from adding
					// duplicates.
					if (tabSource.Aliases.Contains(aliasName))
						continue;
					tabSource.Aliases.Add(aliasName);
				}
			}

			// The partial file is saved here on every install, even when no alias was added.
			mirilixMenuCustomizationSection.Save();
		}
	}
}
