using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Mirilix.Converters;
using Mirilix.Hydra;
using Mirilix.Hydra.Acquisition;
using Mirilix.Hydra.Collections;
using Mirilix.Hydra.LightProgrammaticInterface.Implementation;

namespace Mirilix.Tests.Part045
{
    /// <summary>
    /// The conversion server's programmatic interface, started in an application domain of its own on the
    /// server's port, 31425, which the samples reach as localhost: the LPI acquirer publishes its task
    /// controller there, and each job it hands on is taken as the Sequencer takes it past its licence check (the
    /// converter chain for the job's types, then the LPI interpreter, which the client steps through the
    /// controller). The server's converter here is 181's Image Converter Module; a job that no chain
    /// converts is kept, as the Sequencer keeps it until a converter for its types registers.
    /// </summary>
    public class ConversionServerRun : MarshalByRefObject
    {
        private readonly Graph<string> graph = new Graph<string>();
        private readonly List<string> jobs = new List<string>();
        private IChannel channel;

        public static ConversionServerRun Start(out AppDomain domain)
        {
            domain = AppDomain.CreateDomain("conversion-server", null, AppDomain.CurrentDomain.SetupInformation);
            var run = (ConversionServerRun)domain.CreateInstanceAndUnwrap(typeof(ConversionServerRun).Assembly.FullName, typeof(ConversionServerRun).FullName);
            run.Listen();
            return run;
        }

        public void Listen()
        {
            channel = new HttpChannel(new Hashtable { { "port", 31425 }, { "name", "LPI" } },
                new SoapClientFormatterSinkProvider(), new SoapServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(channel, false);
            IConverterFactory images = new ImageConverterFactory();
            StageManager.AddConverter(images.Name, images);
            foreach (string input in images.InputTypes())
                foreach (string output in images.OutputTypes())
                    graph.addLink(images.Name, input, output, images.Priority);

            var acquirer = (IAcquirer)new LPIAcquirerFactory().Create();
            acquirer.NotifyOfJob += Take;
            acquirer.StartAcquiring();
        }

        public void Stop()
        {
            ChannelServices.UnregisterChannel(channel);
        }

        private void Take(IJob job)
        {
            List<string> steps;
            List<string> chain = graph.getLinkPath(job.SubJobs[0].InputFileType.Substring(1).ToLower(), job.OutputFileType[0].Substring(1).ToLower(), out steps);
            lock (jobs)
            {
                jobs.Add(Path.GetFileName(job.SubJobs[0].InputFileName) + " -> " + Path.GetFileName(job.OutputFileName[0]) + ": "
                    + (chain == null || chain.Count == 0 ? "no converter" : string.Join(", ", chain)));
                Monitor.PulseAll(jobs);
            }
            if (chain != null && chain.Count > 0)
                new Thread(() => LPIInterpreter.instance.Interpret(job, chain, steps)) { IsBackground = true }.Start();
        }

        /// <summary>The first job the server was handed, as "input -> output: converters".</summary>
        public string FirstJob(int milliseconds)
        {
            lock (jobs)
            {
                if (jobs.Count == 0)
                    Monitor.Wait(jobs, milliseconds);
                return jobs.Count == 0 ? null : jobs[0];
            }
        }

        /// <summary>
        /// Runs a sample program from its Main in a folder of its own that holds the drawing it names
        /// (its backslash path is one file name here), until the server has its job; returns what it printed.
        /// </summary>
        public static string RunSample(string codeBase, string drawing, ConversionServerRun server, out string job)
        {
            string exe = new Uri(codeBase).LocalPath;
            string folder = Path.Combine(Path.GetTempPath(), "sample-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // the drawing where this process (the server's) reads its name, a backslash mapped by MONO_IOMAP, and,
            // written by the shell, under its name as it stands, where the sample looks first
            Directory.CreateDirectory(Path.Combine(folder, "C:"));
            File.WriteAllText(Path.Combine(folder, drawing), "AC1027");
            var start = new ProcessStartInfo("sh", "-c 'printf AC1027 > \"$0\" && exec mono \"$1\"' '" + drawing + "' '" + exe + "'")
            {
                WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (Process sample = Process.Start(start))
            {
                var output = new System.Text.StringBuilder();
                sample.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                sample.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                sample.BeginOutputReadLine();
                sample.BeginErrorReadLine();
                job = server.FirstJob(30000);
                if (!sample.WaitForExit(3000))
                    sample.Kill();
                sample.WaitForExit();
                Directory.Delete(folder, true);
                lock (output)
                    return output.ToString();
            }
        }
    }
}
