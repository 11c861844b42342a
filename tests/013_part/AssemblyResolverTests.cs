using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Win32;
using Xunit;

namespace Mirilix.Tests.AddinAssemblyResolver
{
    /// <summary>The resolver is process-wide and the add-ins' starts (the AutoCAD ones too) connect it, so these run
    /// when nothing else does.</summary>
    [CollectionDefinition("Assembly resolvers", DisableParallelization = true)]
    public class AssemblyResolversCollection { }

    [Collection("Assembly resolvers")]
    public class AssemblyResolverTests
    {
        [Fact]
        public void ResolvesAMissingAssemblyFromTheInstalledProgramsFolder()
        {
            string name = "ResolverProbe" + Guid.NewGuid().ToString("N");
            string dir = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(dir);
            var ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
            ab.DefineDynamicModule(name, name + ".dll");
            ab.Save(name + ".dll");

            string key = @"Software\Mirilix Software\" + AssemblyResolver.AssemblyLoadYear + @"\Revu";
            using (var k = Registry.LocalMachine.CreateSubKey(key))
                k.SetValue("RevuLauncherFolder", dir);
            try
            {
                Assert.Throws<FileNotFoundException>(() => Assembly.Load(name));
                AssemblyResolver.Connect();
                AssemblyResolver.Connect();
                Assert.Equal(Path.Combine(dir, name + ".dll"), Assembly.Load(name).Location);
                AssemblyResolver.Disconnect();
                Assert.Throws<FileNotFoundException>(() => Assembly.Load(name + "x"));
            }
            finally
            {
                AssemblyResolver.Disconnect();
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }
    }
}
