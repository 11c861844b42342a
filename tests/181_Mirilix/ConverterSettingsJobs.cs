using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Configuration;
using Mirilix.Converters;
using Xunit;

namespace Mirilix.Tests.Converters
{
    // 181's pieces that build now: the conversion service's settings read from an XML file, and the
    // event list its jobs keep their stamps in (a handler may refuse a change).
    public class ConverterSettingsJobs
    {
        private const string Settings =
            "<Server Name=\"conv\" Threads=\"4\">" +
            "<Converter Type=\"PS\" Timeout=\"900000\"/><Converter Type=\"Image\"/>" +
            "<Paths><Output>C:\\out</Output></Paths></Server>";

        [Fact]
        public void TheServiceSettingsAreReadFromAnXmlFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, Settings);
            try
            {
                IConfiguration server = XmlConfiguration.CreateFromFile(path).SubConfiguration("Server");
                Assert.Equal("conv", server.GetString("Name"));
                Assert.Equal(4, server.GetInteger("Threads"));

                List<IConfiguration> converters = server.SubConfigurations("Converter");
                Assert.Equal(new[] { "PS", "Image" }, converters.Select(c => c.GetString("Type")));
                Assert.Equal(900000, converters[0].GetInteger("Timeout"));
                Assert.Equal("C:\\out", server.SubConfiguration("Paths/Output").DefaultString);

                server.SetInteger("Threads", 8);
                server.AddSubConfiguration("Converter").DefaultString = "added";
                Assert.Equal(8, server.GetInteger("Threads"));
                Assert.Equal(3, server.SubConfigurations("Converter").Count);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingSettingsReadAsEmptyOrTheLargestNumberAndAMissingFileFailsAfterItsRetries()
        {
            IConfiguration server = XmlConfiguration.CreateFromStream(new MemoryStream(Encoding.UTF8.GetBytes(Settings)), null).SubConfiguration("Server");
            Assert.Equal("", server.GetString("Missing"));
            Assert.Equal(int.MaxValue, server.GetInteger("Missing"));
            Assert.Null(server.SubConfiguration("Nothing/Here"));
            // A setting is only changed where it stands; one that is not there is not made up.
            Assert.ThrowsAny<NullReferenceException>(() => server.SetString("Missing", "x"));

            var e = Assert.Throws<Exception>(() => XmlConfiguration.CreateFromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml")));
            Assert.IsType<FileNotFoundException>(e.InnerException);
        }

        [Fact]
        public void AListHandlerCanRefuseAChangeAndIsToldOfTheOnesMade()
        {
            var list = new EventList<string>();
            var added = new List<string>();
            list.BeforeAdded += (sender, item) => item != "refused";
            list.AfterAdded += (sender, item) => added.Add(item);
            list.BeforeCleared += sender => false;

            list.Add("kept");
            list.Add("refused");
            list.Clear();

            Assert.Equal(new[] { "kept" }, list);
            Assert.Equal(new[] { "kept" }, added);
        }
    }
}
