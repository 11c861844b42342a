using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.ServiceCache;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Issues.Interfaces;
using Mirilix.Studio.Services.Permissions;
using Mirilix.Studio.Services.Permissions.UserFeatures;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// How a filing cabinet's refresh reports its end: done, cancelled (not rethrown) or failed (rethrown).
    /// </summary>
    public class FilingCabinetProviderTests
    {
        private readonly List<FilingCabinetUpdateCompleteEventArgs> completed = new List<FilingCabinetUpdateCompleteEventArgs>();

        private void OnCompleted(object sender, FilingCabinetUpdateCompleteEventArgs e) { completed.Add(e); }

        /// <summary>The drawings service as the factory hands it out: offline (null) or failing as it is asked.</summary>
        private sealed class Services : IServicesClientFactory
        {
            public Func<IFilingCabinetClient> Drawings;
            public IFilingCabinetClient CreateDrawings(IEnumerable<DelegatingHandler> additionalHandlers = null) => Drawings();
            public IDrawingsUploadClient CreateDrawingsUpload(IEnumerable<DelegatingHandler> additionalHandlers = null) => throw new NotSupportedException();
            public IIssuesClient CreateIssues(IEnumerable<DelegatingHandler> additionalHandlers = null) => throw new NotSupportedException();
            public IMarkupsClient CreateMarkups(IEnumerable<DelegatingHandler> additionalHandlers = null) => throw new NotSupportedException();
            public IUserFeaturePermissionsClient CreateUserFeaturePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null, bool isEnterprise = false) => throw new NotSupportedException();
            public IProjectModulePermissionsClient CreateProjectModulePermissions(IEnumerable<DelegatingHandler> additionalHandlers = null) => throw new NotSupportedException();
            public IDrawingLimitsClient CreateLimits(IEnumerable<DelegatingHandler> additionalHandlers = null) => throw new NotSupportedException();
        }

        /// <summary>A cache with no checkpoint yet; nothing else of it is reached before the service is asked.</summary>
        private sealed class EmptyCache : IFilingCabinetCache
        {
            public DrawingCheckpointInfo GetCheckpoint(CheckPointTarget target) => null;
            public Task PutOrReplaceSheetVersions(IEnumerable<DrawingSheetVersionInfo> drawingSheetVersions) => throw new NotSupportedException();
            public Task PutOrReplaceSheetVersion(DrawingSheetVersionInfo drawingSheetVersion) => throw new NotSupportedException();
            public DrawingSheetVersionInfo GetSheetVersion(string drawingSheetVersionId) => throw new NotSupportedException();
            public IEnumerable<DrawingSheetVersionInfo> GetSheetVersions(string drawingSheetId) => throw new NotSupportedException();
            public IEnumerable<DrawingSheetVersionInfo> GetAllSheetVersions(string filingCabinetId) => throw new NotSupportedException();
            public IEnumerable<DrawingSheetVersionInfo> GetAllLatestSheetVersions(string filingCabinetId) => throw new NotSupportedException();
            public IEnumerable<DrawingSheetVersionInfo> GetSheetVersionsByStatus(SheetStatus pStatus) => throw new NotSupportedException();
            public IEnumerable<DrawingSheetVersionInfo> GetLatestVersions(string filingCabinetId, int count) => throw new NotSupportedException();
            public IEnumerable<DrawingDisciplineInfo> GetDisciplines() => throw new NotSupportedException();
            public Task PutOrReplaceDisciplines(IEnumerable<DrawingDisciplineInfo> drawingDisciplines) => throw new NotSupportedException();
            public Task ClearDisciplines() => throw new NotSupportedException();
            public DrawingSheetVersionInfo GetLatestSheetVersionForDrawingNumber(string pDrawingNumber) => throw new NotSupportedException();
            public Task PutOrReplaceDrawingCheckpoint(DrawingCheckpointInfo checkpoint) => throw new NotSupportedException();
        }

        private FilingCabinetProvider Provider(Func<IFilingCabinetClient> drawings)
        {
            var provider = new FilingCabinetProvider(new FilingCabinetId("ann@x", "P-1", "FC-1"), new Services { Drawings = drawings }, new EmptyCache(), new StudioLogger(m => { }));
            provider.UpdateCompleted += OnCompleted;
            return provider;
        }

        private static UpdateOrigin Request() => new UpdateOrigin(UpdateOriginType.Request, new object[0]);

        [Fact]
        public void An_offline_refresh_ends_done_without_updates_and_a_cancelled_one_ends_cancelled_without_throwing()
        {
            Provider(() => null).Update(Request()).Wait();
            Provider(() => throw new OperationCanceledException()).Update(Request()).Wait();

            Assert.Equal(new[] { UpdateResult.Ok, UpdateResult.Cancel }, completed.ConvertAll(e => e.Result).ToArray());
            Assert.False(completed[0].HasUpdates);
        }

        [Fact]
        public void A_failed_refresh_ends_failed_with_its_error_and_throws_it()
        {
            var failure = new HttpRequestException("drawings service down");
            var provider = Provider(() => throw failure);

            var thrown = Assert.Throws<AggregateException>(() => provider.Update(Request()).Wait());

            Assert.Same(failure, thrown.InnerException);
            Assert.Equal(UpdateResult.Error, completed[0].Result);
            Assert.Same(failure, completed[0].Exception);
        }
    }
}
