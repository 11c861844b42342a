using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio.Factory;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.StudioUtilities;
using Newtonsoft.Json;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The Windows Studio utility factory (the program's StudioUtilFactory worker): it writes the Studio
    // caches' JSON with dictionaries as key/value arrays and hands out the S3 transfer operations.
    public class WinStudioUtilFactoryTests
    {
        [Fact]
        public void The_factory_becomes_the_Studio_worker_and_its_JSON_keeps_dictionaries_as_key_value_arrays()
        {
            WinStudioUtilFactory factory = WinStudioUtilFactory.Create();
            Assert.Same(factory, StudioUtilFactory.Worker);
            Assert.Same(factory, WinStudioUtilFactory.Create());

            JsonSerializerSettings settings = factory.GetJsonSerializerSettings(BBNameHandling.None);
            Assert.Equal(TypeNameHandling.None, settings.TypeNameHandling);
            var pending = new Dictionary<int, string> { { 12, "plan.pdf" }, { 40, "detail.pdf" } };

            string json = JsonConvert.SerializeObject(pending, settings);
            Assert.Equal("[{\"Key\":12,\"Value\":\"plan.pdf\"},{\"Key\":40,\"Value\":\"detail.pdf\"}]", json);
            Assert.Equal(pending, JsonConvert.DeserializeObject<Dictionary<int, string>>(json, settings));
            Assert.Equal(TypeNameHandling.All, factory.GetJsonSerializerSettings(BBNameHandling.All).TypeNameHandling);
        }

        [Fact]
        public void A_project_download_without_a_file_location_or_after_cancelling_fetches_nothing()
        {
            var factory = WinStudioUtilFactory.Create(false);
            int asked = 0;
            Func<Task<StudioProjectFileInfo>> noLocation = () => { asked++; return Task.FromResult<StudioProjectFileInfo>(null); };

            var download = factory.GetProjectDownloadOperation(noLocation, CancellationToken.None, TimeSpan.FromSeconds(5), new StudioLogger());
            using (var output = new MemoryStream())
            {
                Assert.False(download.Download(output).Result);
                Assert.Equal(1, asked);
                Assert.Equal(0, output.Length);
            }

            var cancelled = factory.GetProjectDownloadOperation(noLocation, new CancellationToken(true), TimeSpan.FromSeconds(5), new StudioLogger());
            Assert.False(cancelled.Download(new MemoryStream()).Result);
            Assert.Equal(1, asked);
        }
    }
}
