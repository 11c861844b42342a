extern alias revu100;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using DradeZa.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Prefs = DradeZa.APreferences;
    using Revu = revu100::Mirilix.Windows.Revu;

    public class RevuTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-revu-" + Guid.NewGuid().ToString("N"));

        public RevuTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A wide 8-bit palette image attached to a capture markup, with a resolution setting
        /// that downsizes wide images, is attached as it is (a resized copy would need drawing on
        /// an indexed bitmap): its own path comes back, with no error.
        /// </summary>
        [Fact]
        public void AWidePaletteImageIsAttachedAsItIsWithoutAnError()
        {
            string path = Path.Combine(m_sDir, "plan.gif");
            using (var bitmap = new Bitmap(800, 200, PixelFormat.Format8bppIndexed))
            {
                bitmap.Save(path, ImageFormat.Gif);
            }

            object result = ProcessAtLowResolution(path);

            Type type = result.GetType();
            Assert.Null(type.GetField("Exception").GetValue(result));
            Assert.Equal(path, type.GetField("ImagePath").GetValue(result));
            Assert.False((bool)type.GetField("IsTemporary").GetValue(result));
        }

        /// <summary>
        /// A wide photo attached to a capture markup, with a resolution setting that downsizes
        /// wide images, is resized into a copy of its own: a file of the same name that already
        /// stands in the temp folder is left as it is.
        /// </summary>
        [Fact]
        public void AResizedPhotoLeavesAFileOfTheSameNameInTheTempFolderAlone()
        {
            string name = "site-" + Guid.NewGuid().ToString("N") + ".png";
            string path = Path.Combine(m_sDir, name);
            using (var bitmap = new Bitmap(800, 200, PixelFormat.Format24bppRgb))
            {
                bitmap.Save(path, ImageFormat.Png);
            }
            string other = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(other, "kept");
            object result;
            try
            {
                result = ProcessAtLowResolution(path);
                Assert.Equal("kept", File.ReadAllText(other));
            }
            finally
            {
                File.Delete(other);
            }

            Type type = result.GetType();
            string copy = (string)type.GetField("ImagePath").GetValue(result);
            Assert.True((bool)type.GetField("IsTemporary").GetValue(result));
            Assert.Equal(name, Path.GetFileName(copy));
            using (var resized = Image.FromFile(copy))
            {
                Assert.Equal(320, resized.Width);
            }
            File.Delete(copy);
            Directory.Delete(Path.GetDirectoryName(copy));
        }

        /// <summary>
        /// Prepares an image for a capture markup's attachment under the resolution setting that
        /// downsizes wide images, and gives back the processing result.
        /// </summary>
        private static object ProcessAtLowResolution(string pPath)
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = Prefs.Keg;
            var resolutionBefore = keg.CaptureImageResolution;
            try
            {
                keg.CaptureImageResolution = Prefs.CameraToolResolutionEnu.Low;
                var revu = (Revu)FormatterServices.GetUninitializedObject(typeof(Revu));
                return Internals.Call(revu, "ProcessImageForAttachment", pPath);
            }
            finally
            {
                keg.CaptureImageResolution = resolutionBefore;
            }
        }
    }
}
