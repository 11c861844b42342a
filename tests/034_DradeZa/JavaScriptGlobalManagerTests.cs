using System;
using System.IO;
using System.Reflection;
using DradeZa.JavaScript;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class JavaScriptGlobalManagerTests
    {
        /// <summary>
        /// A saved script global whose type is unknown is passed over, and the globals saved after
        /// it are still loaded.
        /// </summary>
        [Fact]
        public void GlobalsAfterOneOfUnknownTypeAreLoaded()
        {
            WinUtilitiesFactory.Create(true);
            const BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
            string path = (string)typeof(JavaScriptGlobalManager).GetField("FILE_LOCATION", statics).GetValue(null);
            string saved = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                File.WriteAllText(path, "<MirilixJavaScriptGlobals>"
                    + "<Variable Name=\"units\" Type=\"Foo\" Value=\"mm\" />"
                    + "<Variable Name=\"reviewer\" Type=\"String\" Value=\"Ann\" />"
                    + "</MirilixJavaScriptGlobals>");
                // The file is read once a process; this load reads it anew.
                typeof(JavaScriptGlobalManager).GetField("s_bLoaded", statics).SetValue(null, false);

                JavaScriptGlobalManager.Load();

                Assert.False(JavaScriptGlobalManager.HasItem("units"));
                Assert.True(JavaScriptGlobalManager.HasItem("reviewer"));
            }
            finally
            {
                if (saved == null)
                    File.Delete(path);
                else
                    File.WriteAllText(path, saved);
            }
        }
    }
}
