using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Converters;
using Mirilix.Hydra;
using Mirilix.Hydra.Collections;
using Mirilix.Hydra.Jobs;
using Xunit;

namespace Mirilix.Tests.Hydra
{
    /// <summary>
    /// The conversion server's job pipeline: these tests play the Sequencer's part (its conversion step checks
    /// 055's RegStein, the licence) against its stage queues, its job filter and its converter graph.
    /// </summary>
    [Collection("Sequencer")]
    public class ServerJobTests
    {
        [Fact]
        public void AQueuedJobReachesItsConverterOnTheConvertersOwnThread()
        {
            // the DWF worker service (058) offers this factory; the Sequencer registers it by name (a name of this
            // test's own: the converter queues are shared by the whole test run)
            var factory = new NamedDwfFactory("DWF Converter Module (queue test)");
            StageManager.AddConverter(factory.Name, factory);

            var p = new param { job = Job("plan.dwf"), chain = new List<string> { factory.Name }, i = 0 };
            var done = new ManualResetEvent(false);
            string thread = null; IConverterFactory got = null; bool takesDwf = false;

            // first stage (a worker of the general queue), then the convert step on the converter's queue
            StageManager.Add(first => StageManager.Add((q, icf) =>
            {
                thread = Thread.CurrentThread.Name;
                got = icf;
                using (IConverter c = icf.CreateConverter())
                    takesDwf = c.SupportsInputType(q.job.SubJobs[0].InputFileType.TrimStart('.'));
                done.Set();
            }, first, "Core.Default.NameUnimportant"), p);

            Assert.True(done.WaitOne(10000));
            Assert.Equal(factory.Name, thread);
            Assert.Same(factory, got);
            Assert.True(takesDwf);
            // a step for a converter that was never registered has no queue
            Assert.Throws<KeyNotFoundException>(() => StageManager.Add((q, icf) => { }, p, "No Such Converter"));
        }

        [Fact]
        public void TheJobFilterRefusesASecondJobOnAFileWhileTheFirstConverts()
        {
            var filter = (IJobListener)new FilterListenerMutex();
            ConversionJob first = Job("C:\\in\\a.dwf"), second = Job("C:\\in\\a.dwf"), other = Job("C:\\in\\b.dwf");
            filter.JobCreated(first);

            Assert.True(filter.BeforeJobCreated(second));            // not converting yet
            first.StartingStage(JobStageEnum.Interpretation);
            Assert.True(filter.BeforeJobCreated(second));            // only the conversion stage counts
            first.StartingStage(JobStageEnum.Conversion);
            Assert.False(filter.BeforeJobCreated(second));
            Assert.True(filter.BeforeJobCreated(other));
            first.EndingStage(JobStageEnum.Conversion);
            Assert.True(filter.BeforeJobCreated(second));

            // an unfiltered job is never held against others
            var free = Job("C:\\in\\c.dwf");
            free.Unfiltered = true;
            filter.JobCreated(free);
            free.StartingStage(JobStageEnum.Conversion);
            Assert.True(filter.BeforeJobCreated(Job("C:\\in\\c.dwf")));
        }

        [Fact]
        public void TheConverterGraphRoutesByTheCheapestChain()
        {
            var graph = new Graph<string>();
            graph.addLink("ps2pdf", "ps", "pdf", 5);
            graph.addLink("ps2tif", "ps", "tif", 1);
            graph.addLink("tif2pdf", "tif", "pdf", 2);
            graph.addLink("dwf2ps", "dwf", "ps", 1);

            List<string> types;
            Assert.Equal(new[] { "dwf2ps", "ps2tif", "tif2pdf" }, graph.getLinkPath("dwf", "pdf", out types));
            Assert.Equal(new[] { "dwf", "ps", "tif", "pdf" }, types);

            Assert.Empty(graph.getLinkPath("pdf", "pdf", out types));   // no converter needed
            Assert.Equal(new[] { "pdf", "pdf" }, types);
            Assert.Null(graph.getLinkPath("pdf", "dwf", out types));    // no route back
            Assert.Null(types);
            Assert.Throws<ArgumentOutOfRangeException>(() => graph.addLink("free", "a", "b", 0));
        }

        /// <summary>
        /// A job that an acquirer hands to the Sequencer finds its converter chain (dwf to ps) and stops at the
        /// licence check: with no licence the server does not convert and tells the job why.
        /// </summary>
        [Fact]
        public void WithNoLicenceTheSequencerConvertsNoJobAndSaysWhy()
        {
            Sequencer.AddConverter(new NamedDwfFactory("DWF Converter Module (licence test)"));
            var acquirer = new HandingAcquirer();
            Sequencer.Add(acquirer);
            try
            {
                ConversionJob job = Job("C:\\in\\plan.dwf");
                job.OutputFileName.Add("C:\\out\\plan.ps");
                job.BeforeStageStart += (j, stage) => true;     // as the server's job listeners do
                acquirer.Hand(job);

                for (int i = 0; i < 100 && job.LastError == null; i++)
                    Thread.Sleep(100);
                Assert.Contains("expired", job.LastError);
            }
            finally
            {
                Sequencer.acquirers.Remove(acquirer);
            }
        }

        /// <summary>The DWF converter factory under a name of its own.</summary>
        class NamedDwfFactory : DWFConverterFactory, IConverterFactory
        {
            readonly string name;
            public NamedDwfFactory(string name) { this.name = name; }
            public new string Name { get { return name; } }
        }

        class HandingAcquirer : Mirilix.Hydra.Acquisition.IAcquirer
        {
            public event Mirilix.Hydra.Acquisition.AcquisitionJobEventHandler NotifyOfJob;
            public void Hand(IJob job) { NotifyOfJob(job); }
            public void StartAcquiring() { }
            public void Dispose() { }
            public bool Configure(Mirilix.Configuration.IConfiguration config) { return true; }
            public string LastError { get { return null; } }
        }

        static ConversionJob Job(string input)
        {
            var job = new ConversionJob();
            var sub = new SingleConversion(job) { InputFileName = input };
            job.SubJobs.Add(sub);
            return job;
        }
    }
}
