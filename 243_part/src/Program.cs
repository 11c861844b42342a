/*
 * Attaches one AutoCAD customization file to another as a partial menu, or detaches it, by loading
 * AcCui.dll by reflection from the given folder. On install, ribbon tab aliases are first copied
 * from the main file into the partial file, which is saved before being attached. Both paths save
 * the main file only when it reports changes.
 */
using System;
using System.Collections.Generic;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        // Index 0 is the executable, so arguments start at 1. A missing argument or a flag other
        // than true/false throws here, outside the try block.
        var install = bool.Parse(Environment.GetCommandLineArgs()[1]);
        var dllPath = Environment.GetCommandLineArgs()[2];
        var menuName = Environment.GetCommandLineArgs()[3];
        var displayKey = Environment.GetCommandLineArgs()[4];

        try
        {
            var assembly = System.Reflection.Assembly.LoadFrom(Path.Combine(dllPath, "AcCui.dll"));
            // Each section is built from one file name, through the constructor that takes a
            // single string.
            var mainMenuCustomizationSection = assembly.CreateInstance("Autodesk.AutoCAD.Customization.CustomizationSection", false,
                System.Reflection.BindingFlags.CreateInstance, null, [menuName], null, null);
            var mirilixMenuCustomizationSection = assembly.CreateInstance("Autodesk.AutoCAD.Customization.CustomizationSection", false,
                System.Reflection.BindingFlags.CreateInstance, null, [displayKey], null, null);

            if (install)
            {
                // Runs before AddPartialMenu, so the partial file is saved with its merged aliases
                // when it is attached.
                Install(mainMenuCustomizationSection, mirilixMenuCustomizationSection);
                mainMenuCustomizationSection.GetType().InvokeMember("AddPartialMenu", 
                    System.Reflection.BindingFlags.InvokeMethod, null, mainMenuCustomizationSection, [displayKey]);
            }
            else
            {
                // Removal needs both the partial file name and the menu group name read from that
                // file.
                mainMenuCustomizationSection.GetType().InvokeMember("RemovePartialMenu", 
                    System.Reflection.BindingFlags.InvokeMethod, null, mainMenuCustomizationSection, [displayKey,
                    mirilixMenuCustomizationSection.GetType().InvokeMember("MenuGroupName", System.Reflection.BindingFlags.GetProperty, null, mirilixMenuCustomizationSection, null)]);
            }

            if ((bool)mainMenuCustomizationSection.GetType().InvokeMember("IsModified",
                    System.Reflection.BindingFlags.GetProperty, null, mainMenuCustomizationSection, null))
            {
                mainMenuCustomizationSection.GetType().InvokeMember("Save",
                    System.Reflection.BindingFlags.InvokeMethod, null, mainMenuCustomizationSection, null);
            }
        }
        catch (Exception ex)
        {
            // Exit not using an error code so that the installer can patch with the next version
            Console.Error.WriteLine(ex);
        }
    }

    internal static void Install(dynamic mainMenuCustomizationSection, dynamic mirilixMenuCustomizationSection) 
    {
        var aliasName = "Output";
        List<String> originalAliases = [];

        // Gathers aliases from every main tab whose Text is "Output"; the double negation is plain
        // equality.
        foreach (var ribbonTab in mainMenuCustomizationSection.MenuGroup.RibbonRoot.RibbonTabSources)
        {
            if (!(ribbonTab.Text != aliasName)) 
            {
                for (var i = 0; i < ribbonTab.Aliases.Count; i++)
                {
                    originalAliases.Add(ribbonTab.Aliases[i]);
                }
            }
        }

        foreach (var menuGroup in mirilixMenuCustomizationSection.MenuGroup.RibbonRoot.RibbonTabSources)
        {
            if (!(menuGroup.Text != aliasName)) 
            {
                foreach (var alias in originalAliases) 
                {
                    // Skips aliases already present. If main has A,B and the partial tab has B,
                    // only A is added.
                    if (!menuGroup.Aliases.Contains(alias)) 
                    {
                        menuGroup.Aliases.Add(alias); 
                    }
                }
            }
        }

        // Saves even when nothing was added.
        mirilixMenuCustomizationSection.Save();
    }
}
