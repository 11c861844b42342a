using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Mirilix.Core.Application.InAppUpdate;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // 065's in-app update checks (is an offered version newer; does a downloaded file match the S3 ETag) and its
    // Studio path strings (studio://server/projects/123-456-789/path).
    public class CoreApplicationTests
    {
        static string Hex(byte[] b) => BitConverter.ToString(b).Replace("-", "").ToLower();

        [Fact]
        public async Task Downloaded_update_is_checked_against_a_single_and_a_multipart_etag()
        {
            var path = Path.GetTempFileName();
            try
            {
                var data = new byte[2 * 1024 * 1024 + 100];
                new Random(7).NextBytes(data);
                File.WriteAllBytes(path, data);
                using (var md5 = MD5.Create())
                {
                    var single = Hex(md5.ComputeHash(data));
                    Assert.True(await S3CheckSum.VerifyMd5Hash(path, single));
                    Assert.False(await S3CheckSum.VerifyMd5Hash(path, single.Substring(1) + "0"));

                    // a two-part upload: 1 MB chunks, the ETag is the MD5 of the chunks' MD5s, then "-" and the count.
                    // The size of a part comes from the count in the ETag (2 MB / 3, rounded to whole MB); the last is the tail.
                    var mb = 1024 * 1024;
                    var parts = new[] { 0, mb, 2 * mb }.Select(o =>
                    {
                        var buf = new byte[Math.Min(mb, data.Length - o)];
                        Array.Copy(data, o, buf, 0, buf.Length);
                        return md5.ComputeHash(buf);
                    }).SelectMany(h => h).ToArray();
                    var multi = Hex(md5.ComputeHash(parts)) + "-3";
                    Assert.True(await S3CheckSum.VerifyMd5Hash(path, multi));
                }
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void Offered_version_is_new_only_when_major_minor_or_build_is_higher()
        {
            Assert.True(VersionHelper.IsNewVersion("20.1.5", "20.2.0"));
            Assert.True(VersionHelper.IsNewVersion("20.1.5", "21.0.0"));
            Assert.True(VersionHelper.IsNewVersion("20.1.5", "20.1.6"));
            Assert.False(VersionHelper.IsNewVersion("20.1.5", "20.1.5"));
            Assert.False(VersionHelper.IsNewVersion("20.2.0", "20.1.9"));
            Assert.False(VersionHelper.IsNewVersion("20.1.5.1", "20.1.5.9")); // the fourth part is not compared
            Assert.Throws<FormatException>(() => VersionHelper.IsNewVersion("20.1.5", "20.x.0"));
        }

        [Fact]
        public void Studio_path_is_read_with_or_without_projects_and_written_back_in_the_short_form()
        {
            var p = StudioPathString.FromString("studio://studio.example.test/projects/123-456-789/Drawings/A-101.pdf");
            Assert.Equal("studio.example.test", p.Server);
            Assert.Equal("123-456-789", p.ProjectID);
            Assert.Equal("/Drawings/A-101.pdf", p.ProjectPartialPath);
            Assert.Equal("studio://studio.example.test/123-456-789/Drawings/A-101.pdf", p.ToString());

            var shortForm = StudioPathString.FromString(p.ToString());
            Assert.Equal("/Drawings/A-101.pdf", shortForm.ProjectPartialPath);

            Assert.Null(StudioPathString.FromString("studio://studio.example.test/projects/12-456-789/x.pdf"));
            Assert.False(StudioPathString.Validate(null));
            Assert.False(StudioPathString.Validate("http://studio.example.test/123-456-789"));
            Assert.Equal("a/b", StudioPathString.Combine("a/", "/b"));
        }
    }
}
