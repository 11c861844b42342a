extern alias revu100;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Redline.Support.Defaults;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.TestDialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The debug Annotation Bombarder (Features' DebugAnnotationBombarder opens its WPF window,
    // which does not run under Mono): the window's Start hands the view model's options to
    // BombardmentProcess, which is started here from the view model; the run sends its steps to
    // the test thread, which runs them between its pumps. The markup templates come from
    // the program's DefaultsManager, here an empty one on a program object that is otherwise not
    // started.
    [Collection("Redline.Core")]
    public class AnnotationBombardmentJobs : IDisposable
    {
        // The program's window thread as the run sends to it, and as the host's invoker posts and
        // sends to it from the run's worker: each step waits until the thread that pumps the
        // messages runs it between two pumps, one at a time, as the window thread runs it in the
        // program.
        private class HostThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<Action> m_oSent = new ConcurrentQueue<Action>();

            public override void Send(SendOrPostCallback d, object state)
            {
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    m_oSent.Enqueue(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                }
                if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                m_oSent.Enqueue(() => d(state));
            }

            public void RunSent()
            {
                Action step;
                while (m_oSent.TryDequeue(out step)) step();
            }
        }

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-bombard-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public AnnotationBombardmentJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            revu100::Mirilix.Windows.Revu.Application = null;
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// Rectangles and ellipses on a grid of two columns and one row over the open file: the
        /// page gets one of each in the two cells, and the run's step log and report list both adds.
        /// </summary>
        [Fact]
        public void TheRunAddsTheChosenMarkupsInTheGridAndLogsThem()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            });
            Document doc = m_oHost.Load(path).Document;
            var revu = (revu100::Mirilix.Windows.Revu)FormatterServices.GetUninitializedObject(typeof(revu100::Mirilix.Windows.Revu));
            typeof(revu100::Mirilix.Windows.Revu).GetField("m_oDefaultsManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(revu, new DefaultsManager());
            revu100::Mirilix.Windows.Revu.Application = revu;

            var viewModel = new AnnotationBombardmentViewModel(null);
            viewModel.AnnotationBombardmentFileSelectorVM.FilesViewModel.AddOpenFiles();
            viewModel.UseAnnotationCircle = true;
            viewModel.AnnotationsPerColumn = 2;
            viewModel.AnnotationsPerRow = 1;

            string logFolder = UtilitiesFactory.Worker.LogFolder;
            var before = Directory.Exists(logFolder) ? Directory.GetFiles(logFolder, "AnnotationBombardment *") : new string[0];
            SynchronizationContext previous = SynchronizationContext.Current;
            var context = new HostThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
            m_oHost.PumpFor(context);
            string[] written;
            try
            {
                typeof(AnnotationBombardmentViewModel).GetMethod("StartBombardmentProcess", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewModel, null);
                // This thread runs the steps the run sends and pumps its messages until the run
                // has written its report (the file stands, empty, until the report's writer is
                // closed).
                var watch = Stopwatch.StartNew();
                do
                {
                    context.RunSent();
                    Application.DoEvents();
                    Thread.Sleep(10);
                    written = Directory.GetFiles(logFolder, "AnnotationBombardment *").Except(before).ToArray();
                }
                while (!written.Any(f => f.EndsWith(" Report.log") && ReadShared(f).Contains(" steps, ")) && watch.Elapsed < TimeSpan.FromSeconds(120));
            }
            finally
            {
                m_oHost.PumpFor(null);
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            string steps = written.Single(f => f.EndsWith(" Steps.log"));
            string report = written.Single(f => f.EndsWith(" Report.log"));
            try
            {
                var markups = doc.Pages[0].Annotations.Cast<Annotation>().ToList();
                Assert.Equal(2, markups.Count);
                var square = Assert.IsType<AnnotationSquare>(markups[0]);
                var circle = Assert.IsType<AnnotationCircle>(markups[1]);
                Assert.True(square.Rect.X < 200 && circle.Rect.X > 200);

                Assert.Equal(new[] { "Add\tSquare\t1", "Add\tCircle\t1" }, File.ReadAllLines(steps).Select(l => string.Join("\t", l.Split('\t').Take(3))));
                string[] results = File.ReadAllLines(report);
                Assert.Equal(3, results.Length);
                Assert.StartsWith("OK\t", results[0]);
                Assert.Contains("Add\tCircle\t1", results[1]);
                Assert.Contains("2 steps, 0 failed", results[2]);
            }
            finally
            {
                File.Delete(steps);
                File.Delete(report);
            }
        }

        private static string ReadShared(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                return reader.ReadToEnd();
        }
    }
}
