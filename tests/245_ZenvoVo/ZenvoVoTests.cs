using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Xunit;

namespace Mirilix.Tests.ZenvoVo
{
    public class ZenvoVoTests
    {
        static void RunMain(params string[] args)
        {
            Assembly.Load("ZenvoVo").EntryPoint.Invoke(null, new object[] { args });
        }

        static string NewDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "zenvovo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        [Fact]
        public void UnzipReplacesTheDestinationAndDeleteOnlyRemovesIt()
        {
            string work = NewDir();
            string src = Path.Combine(work, "src");
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "help.txt"), "new help");
            string zip = Path.Combine(work, "help.zip");
            ZipFile.CreateFromDirectory(src, zip);

            string dest = Path.Combine(work, "Help");
            Directory.CreateDirectory(dest);
            File.WriteAllText(Path.Combine(dest, "old.txt"), "stale");

            RunMain("/Source:" + zip, "/DESTINATION:" + dest);
            Assert.Equal("new help", File.ReadAllText(Path.Combine(dest, "help.txt")));
            Assert.False(File.Exists(Path.Combine(dest, "old.txt")));

            RunMain("/Delete:" + dest, "/Source:ignored");
            Assert.False(Directory.Exists(dest));
        }

        [Fact]
        public void IncompleteOrUnknownArgumentsTouchNothing()
        {
            string work = NewDir();
            string dest = Path.Combine(work, "keep");
            Directory.CreateDirectory(dest);
            // A missing zip, a missing source and an unknown option each stop before deleting.
            RunMain("/Source:" + Path.Combine(work, "none.zip"), "/Destination:" + dest);
            RunMain("/Destination:" + dest);
            RunMain("/Destination:" + dest, dest);
            // /Delete drops an earlier /Destination, so an empty /Delete has nothing to delete.
            RunMain("/Destination:" + dest, "/Delete");
            Assert.True(Directory.Exists(dest));
        }

        [Fact]
        public void AFailedUnzipEndsWithExitCode1()
        {
            string work = NewDir();
            string zip = Path.Combine(work, "help.zip");
            File.WriteAllText(zip, "not a zip");
            try
            {
                Environment.ExitCode = 0;
                RunMain("/Source:" + zip, "/Destination:" + Path.Combine(work, "Help"));
                Assert.Equal(1, Environment.ExitCode);
            }
            finally
            {
                Environment.ExitCode = 0;
            }
        }
    }
}
