using System;
using System.Collections.Generic;
using System.Reflection;
using Mirilix.Converters;
using Mirilix.Hydra.Jobs;
using Xunit;

namespace Mirilix.Tests.Hydra
{
    public class LoggingJobListenerTests
    {
        /// <summary>
        /// The server's logging job listener, as its factory makes it: each job gets a sub-log of the server's
        /// log, named after its output file, with the job's stages and the exceptions of its conversions.
        /// </summary>
        [Fact]
        public void AJobsStagesAndItsConversionsExceptionGoToTheJobsOwnLog()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);     // as the server's start does
            var listener = (IJobListener)new LoggingJobListenerFactory().Create();
            Assert.True(listener.Configure(null));
            var job = new ConversionJob();
            job.OutputFileName.Add(@"C:\out\plan.pdf");
            listener.JobCreated(job);
            job.SubJobs.Add(new SingleConversion(job));

            job.StartingStage(JobStageEnum.Conversion);
            job.FailedJob(new InvalidOperationException("converter lost"));

            var handles = (Dictionary<IJob, int>)listener.GetType()
                .GetField("targetJobs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(listener);
            Mirilix.Hydra.StringLogger log = Mirilix.Hydra.Logger.SysLog[handles[job]];
            Assert.Equal("plan.pdf", log.Name);
            Assert.True(log.Errored);
            Assert.Contains("Conversion", log.ToString());
            Assert.Contains("converter lost", log.ToString());
            Mirilix.Hydra.Logger.SysLog.EndLog(handles[job]);
        }
    }
}
