using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Core.Application.InAppUpdate;
using Mirilix.Core.Logger;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The in-app update's BITS downloader on a machine without the BITS service (no QMgr.dll in the system
    // folder): it refuses to download or resume, logs why, and leaves no job file beside the target.
    public class BitsDownloaderTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "bits-" + Guid.NewGuid().ToString("N"));

        public BitsDownloaderTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void Without_BITS_a_download_is_refused_and_no_job_file_is_written()
        {
            var calls = new List<string>();
            var downloader = new BitsDownloader((ILogger)new Recorder(calls).GetTransparentProxy());
            string target = Path.Combine(m_sDir, "setup.exe");

            Assert.False(downloader.DownloadFileAsync("http://127.0.0.1:1/setup.exe", target, "Update").Result);
            Assert.False(downloader.DoesJobExist(target));

            Assert.Equal(new[] { "Log", "Log" }, calls.ToArray());
            Assert.Empty(Directory.GetFiles(m_sDir));
        }

        private class Recorder : RealProxy
        {
            private readonly List<string> m_oCalls;

            public Recorder(List<string> pCalls) : base(typeof(ILogger))
            {
                m_oCalls = pCalls;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                m_oCalls.Add(call.MethodName);
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
