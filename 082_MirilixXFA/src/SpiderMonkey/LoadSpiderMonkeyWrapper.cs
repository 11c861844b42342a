/*
 * Reads an install folder and an Edition number from the local machine registry, loads the wrapper
 * DLL from the Vu subfolder when Edition is 98 and from Revu otherwise, and returns a new instance
 * of the first type in it named Functions.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Reflection;

namespace Mirilix.XFA.SpiderMonkey
{
    class LoadSpiderMonkeyWrapper
    {
        public static object LoadSpiderMonkeyWrapperFunctions()
        {
            string wrapperFilePath = string.Empty;

            string installFolderKeyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Mirilix Software";
            string lookupKey = "InstallFolder";
            string defaultValue = string.Empty;
            object bbInstallFolder = Registry.GetValue(installFolderKeyPath, lookupKey, defaultValue);
            string editionKey = "Edition";
            int defaultEdition = 0;
            // Whether the key or only the value is absent, bbEdition ends up 0, which selects the
            // Revu path.
            object bbEdition = Registry.GetValue(installFolderKeyPath, editionKey, defaultEdition) ?? defaultEdition;
            if ((int)bbEdition != 98)
            {
                wrapperFilePath = string.Format("{0}\\Revu\\Mirilix SpiderMonkey Wrapper.dll", bbInstallFolder.ToString());
            }
            else
            {
                wrapperFilePath = string.Format("{0}\\Vu\\Mirilix SpiderMonkey Wrapper.dll", bbInstallFolder.ToString());
            }
            Assembly bbWrapperAssembly = Assembly.LoadFile(wrapperFilePath);
            // Matches on the simple type name only, so a Functions type in any namespace is taken.
            Type functions = bbWrapperAssembly.GetTypes().Where(t => t.Name == "Functions").FirstOrDefault();
            if (functions == null)
            {
                throw new ArgumentException();
            }
            return Activator.CreateInstance(functions);
        }
    }
}
