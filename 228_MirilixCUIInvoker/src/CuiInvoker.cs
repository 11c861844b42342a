/*
 * Loads AcCui.dll from a given folder at run time and, purely through reflection, opens the main
 * and partial customization files as CustomizationSection objects. It then either adds the partial
 * file to the main one or removes it by the partial's menu group name. The main section is saved
 * only when it reports a change.
 */
using System;
using System.Reflection;
using System.IO;

namespace Mirilix.CUIInvoker
{
	// need to inherit MBRO - otherwise cannot run inside seperate app domain
	public class CuiInvoker : MarshalByRefObject
	{
		/// <summary>
		/// pAssyPath is the folder holding AcCui.dll; pInstall true adds the partial file, false
		/// removes it.
		/// </summary>
		public void Do(bool pInstall, string pAssyPath, string pAcadCUIFile, string pPartialCUIFile)
		{
			// these dlls have not been loaded and may not be available - so must load them programmatically
			Assembly customization = Assembly.LoadFrom(Path.Combine(pAssyPath, "AcCui.dll"));

			// Both sections are built with the constructor that takes a file path; the false
			// argument keeps the type-name lookup case-sensitive.
			object acustsec = customization.CreateInstance("Autodesk.AutoCAD.Customization.CustomizationSection", false, BindingFlags.CreateInstance, null, new object[] { pAcadCUIFile }, null, null);
			object pcustsec = customization.CreateInstance("Autodesk.AutoCAD.Customization.CustomizationSection", false, BindingFlags.CreateInstance, null, new object[] { pPartialCUIFile }, null, null);

			if (pInstall)
			{
				acustsec.GetType().InvokeMember("AddPartialMenu", BindingFlags.InvokeMethod, null, acustsec, new object[] { pPartialCUIFile });
			}
			else
			{
				// Removal needs the group name, read from the partial's own loaded section, which
				// is why the partial file is opened even when only installing.
				object partialGroupName = pcustsec.GetType().InvokeMember("MenuGroupName", BindingFlags.GetProperty, null, pcustsec, null);
				acustsec.GetType().InvokeMember("RemovePartialMenu", BindingFlags.InvokeMethod, null, acustsec, new object[] { pPartialCUIFile, partialGroupName });
			}

			bool changed = (bool)acustsec.GetType().InvokeMember("IsModified", BindingFlags.GetProperty, null, acustsec, null);
			if (changed)
			{
				acustsec.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, acustsec, null);
			}
		}
	}
}
