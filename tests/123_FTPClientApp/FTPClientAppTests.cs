using System;
using System.IO;
using System.Linq;
using Mirilix.Utilities;
using Xunit;

namespace Mirilix.Tests.Part123
{
    /// <summary>
    /// The FTP client program's transfers, through the session client its PanelFTPClient drives (the panel itself
    /// does not construct under Mono: its icon lists come from the core's Iconinator, whose resources are not in
    /// this build).
    /// </summary>
    public class FTPClientAppTests
    {
        /// <summary>Logs in as PanelFTPClient.Login does: port first, then host, user and password.</summary>
        private static FTPClient Session(LoopbackFtpServer server, string password = LoopbackFtpServer.AnonymousPassword)
        {
            var client = new FTPClient();
            client.RemotePort = server.Port;
            client.Login("127.0.0.1", "anonymous", password);
            return client;
        }

        [Fact]
        public void UploadsAFileListsItAndDownloadsItBack()
        {
            using (var server = new LoopbackFtpServer())
            {
                FTPClient session = Session(server);
                Assert.True(session.IsLoggedIn);
                Assert.Equal("/", session.RemotePath);

                string local = Path.Combine(Path.GetTempPath(), "g15-upload-" + Guid.NewGuid().ToString("N") + ".pdf");
                File.WriteAllText(local, "%PDF-1.4 drawing");
                session.MkDir("jobs");
                session.ChDir("jobs");
                Assert.Equal("/jobs", session.RemotePath);
                session.Upload(local);
                Assert.Equal("%PDF-1.4 drawing", File.ReadAllText(Path.Combine(server.Root, "jobs", Path.GetFileName(local))));

                // The listing the panel shows holds the file with its size.
                FTPClientItem item = FTPClientItem.StringsToItems(session.GetFileItems(""), session).Single();
                Assert.Equal(Path.GetFileName(local), item.Name);
                Assert.False(item.IsDir);
                Assert.Equal(16, item.Size);

                string back = local + ".back";
                session.Download(item.Name, back);
                Assert.Equal("%PDF-1.4 drawing", File.ReadAllText(back));

                session.Close();
                Assert.False(session.IsLoggedIn);
                File.Delete(local);
                File.Delete(back);
            }
        }

        [Fact]
        public void RefusedLoginAndMissingFolderCarryTheServersAnswer()
        {
            using (var server = new LoopbackFtpServer())
            {
                // The anonymous account wants a mail address as its password.
                FTPException refused = Assert.Throws<FTPException>(() => Session(server, "nobody"));
                Assert.Equal(530, refused.ReplyCode);

                FTPClient session = Session(server);
                FTPException missing = Assert.Throws<FTPException>(() => session.ChDir("missing"));
                Assert.Equal(550, missing.ReplyCode);
                Assert.Equal("/", session.RemotePath);
                session.Close();
            }
        }

        [Fact]
        public void ADownloadStoppedByTheProgressHandlerLeavesNoLocalFile()
        {
            using (var server = new LoopbackFtpServer())
            {
                File.WriteAllText(Path.Combine(server.Root, "big.bin"), new string('x', 100000));
                FTPClient session = Session(server);
                session.OnProgressChange += (done, total) => false;
                string local = Path.Combine(Path.GetTempPath(), "g15-stopped-" + Guid.NewGuid().ToString("N"));
                session.Download("big.bin", local);
                Assert.False(File.Exists(local));
                session.Close();
            }
        }
    }
}
