using System;
using Microsoft.Win32;
using Mirilix.Converters;
using Xunit;

namespace Mirilix.Tests.Converters
{
    // The print command that the file printer asks the mime converter for: the one a file type
    // registers under HKEY_CLASSES_ROOT (here Mono's registry), split into program and arguments.
    public class MimeConverterJobs
    {
        // Windows often registers a print verb with no command of its own (DelegateExecute): the
        // type's printto verb is used then.
        [Fact]
        public void APrintVerbWithoutACommandFallsBackToPrintTo()
        {
            string ext = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string progId = "MirilixTests." + ext;
            try
            {
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("." + ext))
                    key.SetValue("", progId);
                Registry.ClassesRoot.CreateSubKey(progId + "\\shell\\print\\command").Close();
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(progId + "\\shell\\printto\\command"))
                    key.SetValue("", "\"C:\\Tools\\viewer.exe\" /pt \"%1\" \"%2\"");

                ConvertCommand command = MimeConverterFactory.GetCommand(ext);

                Assert.Equal("C:\\Tools\\viewer.exe", command.ExeName);
                Assert.Equal("/pt \"%1\" \"%2\"", command.Arguments);
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("." + ext, false);
                Registry.ClassesRoot.DeleteSubKeyTree(progId, false);
            }
        }
    }
}
