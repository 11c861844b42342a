using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Client;
using Mirilix.Core.Utilities.Client.Discovery.Models;
using Mirilix.Core.Utilities.Client.Discovery.Services;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part192
{
    // 192_MirilixCoreAnalytics as a program joins it: SplunkAnalyticsFactory reads the user's
    // tracking choice from the registry and builds the analytics over 192's writer, path provider
    // and Splunk uploader. Events go to BbAnalyticsData_*.txt in the product's local data folder;
    // the upload address comes from discovery, which here finds none, so nothing leaves the machine.
    public class ProgramAnalyticsTests : IDisposable
    {
        private enum Category { Markups = 14 }

        private const string UserKey = @"Software\Mirilix Software";
        private static readonly string[] UserValues = { "Tracking", "AnalyticsUid", "AnalyticsSalt", "AnalyticsSessionId" };

        private readonly Dictionary<string, object> _saved = new Dictionary<string, object>();
        private readonly string _folder;
        private readonly HashSet<string> _before;

        public ProgramAnalyticsTests()
        {
            WinUtilitiesFactory.Create(true);
            _folder = LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationDataMirilixRevuVersion);
            using (var key = Registry.CurrentUser.CreateSubKey(UserKey))
                foreach (var name in UserValues)
                    _saved[name] = key.GetValue(name);
            Directory.CreateDirectory(_folder);
            _before = new HashSet<string>(Directory.GetFiles(_folder));
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(UserKey))
                foreach (var pair in _saved)
                {
                    if (pair.Value == null) key.DeleteValue(pair.Key, false);
                    else key.SetValue(pair.Key, pair.Value);
                }
            foreach (var file in NewLogs()) File.Delete(file);
        }

        private string[] NewLogs() =>
            Directory.GetFiles(_folder, "BbAnalyticsData_*.txt").Where(f => !_before.Contains(f)).ToArray();

        private static void SetTracking(int value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(UserKey))
                key.SetValue("Tracking", value, RegistryValueKind.DWord);
        }

        private static IAnalytics Create(string cpuModel = "TestCPU") =>
            new SplunkAnalyticsFactory().Create(new DirectorySourceFactory(), new FileSourceFactory(),
                new FixedEnvironment(cpuModel), new HttpClientFactory(), new NoDiscovery(), new DiskLogger());

        [Fact]
        public void AProgramsSessionIsRecordedInTheAnalyticsLog()
        {
            SetTracking(1);
            IAnalytics analytics = Create();
            Assert.IsType<Analytics>(analytics);

            analytics.Start();
            analytics.EventTrack(Category.Markups, "Created", 2);
            analytics.Stop();

            string[] lines = NewLogs().SelectMany(File.ReadAllLines).ToArray();
            Assert.Equal(3, lines.Length);
            Assert.Contains("evName=Start", lines[0]);
            Assert.Contains("OS=TestOS", lines[0]);
            Assert.Contains("evName=Created", lines[1]);
            Assert.Contains("evValue=2", lines[1]);
            Assert.Contains("appVer=21.0.0", lines[1]);
            Assert.Contains("evName=End", lines[2]);
        }

        // A user who turned tracking off gets analytics that record nothing.
        [Fact]
        public void WithTrackingOffNothingIsRecorded()
        {
            SetTracking(0);
            IAnalytics analytics = Create();
            Assert.IsType<DisabledAnalytics>(analytics);

            analytics.Start();
            analytics.EventTrack(Category.Markups, "Created", 2);
            analytics.Stop();

            Assert.Empty(NewLogs());
        }

        // A machine whose CPU model cannot be read still gets analytics, only without the "cpu" field.
        [Fact]
        public void AnUnreadableCpuModelOnlyDropsTheCpuField()
        {
            SetTracking(1);
            string cache = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBProgramData), "AnalyticsEnvironmentFieldCache.txt");
            string kept = cache + "." + Guid.NewGuid().ToString("N");
            if (File.Exists(cache)) File.Move(cache, kept);
            try
            {
                IAnalytics analytics = Create(cpuModel: null);
                analytics.Start();
                analytics.Stop();

                string start = NewLogs().SelectMany(File.ReadAllLines).First();
                Assert.Contains("OS=TestOS", start);
                Assert.DoesNotContain("cpu=", start);
            }
            finally
            {
                if (File.Exists(kept)) File.Move(kept, cache);
            }
        }

        private sealed class NoDiscovery : IDiscoveryService
        {
            public Task<ImmutableDictionary<string, Api>> GetApis(bool fallbackToDefault = true) =>
                Task.FromResult(ImmutableDictionary<string, Api>.Empty);
            public Task<Api> GetApi(string id, bool fallbackToDefault = true) => Task.FromResult<Api>(null);
        }

        private sealed class FixedEnvironment : IEnvironmentInfo
        {
            private readonly string _cpuModel;
            public FixedEnvironment(string cpuModel) { _cpuModel = cpuModel; }
            public string GetArchitectureShortString() => "x64";
            public int GetNumberScreens() => 1;
            public string GetPlatform() => "Desktop";
            public string GetDotNetFrameworkVersion() => "4.8";
            public string GetDotNetCoreVersion() => "";
            public string GetDotNetReleaseKey() => "528040";
            public string GetOperatingSystemString() => "TestOS";
            public string GetOperatingSystemVersion() => "1.0";
            public string GetOperatingSystemLocale() => "en-US";
            public string GetApplicationLocale() => "en-US";
            public int GetScreenDpi() => 96;
            public string GetScreenResolution() => "1280x1024";
            public int GetTotalSystemMemory() => 8192;
            public int GetAvailableSystemMemory() => 4096;
            public int GetNumCores() => 4;
            public string GetActiveGpu() => "none";
            public string GetApplicationVersion() => "21.0.0";
            public string GetAllInstalledVersions() => "21.0.0";
            public string GetApplicationEdition() => "Standard";
            public bool GetIsProductLicensed() => false;
            public string GetAnonymizedIp() => "anon";
            public IReadOnlyList<IDictionary<string, string>> GetGpuInfos() => new IDictionary<string, string>[0];
            public string GetGpuInfosString() => "none";
            public string GetManufacturer() => "Test";
            public string GetModel() => "Test";
            public string GetCpuModel() => _cpuModel;
        }
    }
}
