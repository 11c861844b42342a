/*
 * Routes conversion jobs from registered acquirers through a chain of file-format converters and
 * delivers the results to notifiers. Plugins arrive through Add and fill static registries guarded
 * by one lock. Each job travels in a param object that StageManager hands from FirstStep to
 * FirstStepPostFilter, then to one ConvertStep per converter in the chain, and finally to
 * LastStep. Jobs with no conversion path are parked until AddConverter re-queues them. A separate
 * lock guards a count of jobs in active conversion, which ServerReadyCheck reduces and logs when
 * it reaches zero.
 */
using Mirilix.Hydra.Collections;
using Mirilix.Utilities;
using Mirilix.Hydra.Acquisition;
using Mirilix.Hydra.Interpretation;
using Mirilix.Hydra.Notification;
using System;
using System.Text;
using System.IO;
using System.Collections;
using Mirilix.Hydra.Jobs;
using Mirilix.Hydra.Conversion;
using Mirilix.Converters;
using SJC = ICSharpCode.SharpZipLib;
using Mirilix.Registration;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;

namespace Mirilix.Hydra
{
    /// <summary>
    /// Carries one job's state between queued stages. chain holds converter names and steps the
    /// file types along the path, so chain[i] writes files with extension steps[i+1]. input, output
    /// and result are reused lists that rotate on each step. i indexes the current converter.
    /// counted records whether the job was added to the active job count, so failure paths know
    /// whether to subtract it.
    /// </summary>
    internal class param
    {
        public IJob job;
        public string baseFileName;
        public List<string> chain;
        public List<string> steps;
        public List<string> input;
        public List<string> output;
        public List<string> result;
        /// <summary>
        /// Destination paths of delivered files, filled by moveToOutput in LastStep.
        /// </summary>
        public List<string> outputFiles;
        public bool ret;
        public IInterpreter interpreter;
        public int i;
        /// <summary>
        /// Temp directory where intermediate files of every step are written.
        /// </summary>
        public string ourpath;
        public bool counted;
    };
    internal static class Sequencer
    {
        internal static List<IAcquirer> acquirers;
        internal static Dictionary<string, IInterpreter> interpreters;
        /// <summary>
        /// Converter links between lowercase type names, weighted by converter priority and
        /// searched by GetConverters.
        /// </summary>
        private static Graph<string> converterGraph = new Graph<string>();
        internal static Dictionary<string, INotifier> notifiers;
        private static List<IJobListener> jobListeners;
        /// <summary>
        /// Jobs that found no conversion path, keyed by input file name and then output file name;
        /// AddConverter replaces this table with a fresh one each time it re-queues them.
        /// </summary>
        private static IDualIndexedHashtable<string, string, param> UnknownTypeLists = new DualIndexedHashtable<string, string, param>().GetSynchronized();
        private static Random rand = new Random();
        /// <summary>
        /// Guards the plugin registries, the converter graph, the parked-job table and the two
        /// settings below.
        /// </summary>
        private static Object sync = new Object();
        /// <summary>
        /// Guards only m_iActiveJobCount, so counting does not wait on registry work.
        /// </summary>
        private static Object countSync = new Object();
        /// <summary>
        /// Incremented when a job's converter chain is queued and decremented by
        /// ServerReadyCheck(true).
        /// </summary>
        private static int m_iActiveJobCount = 0;

        /// <summary>
        /// Copied onto each converter factory just before its step runs.
        /// </summary>
        private static int convTimeout;
        internal static int ConversionTimeout
        {
            get { return Sequencer.convTimeout; }
            set { lock (sync) Sequencer.convTimeout = value; }
        }

        /// <summary>
        /// Root folder for per-job archive copies made by interpreterSaveJob.
        /// </summary>
        private static string archiveDirName;
        internal static string ArchiveDirName
        {
            get { return Sequencer.archiveDirName; }
            set { lock (sync) Sequencer.archiveDirName = value; }
        }

        /// <summary>
        /// Runs once before Sequencer is first used: it creates the empty registries and then
        /// exposes ConverterListenerService over a TCP remoting channel.
        /// </summary>
        static Sequencer()
        {
            acquirers = new List<IAcquirer>();
            interpreters = new Dictionary<string, IInterpreter>();
            notifiers = new Dictionary<string, INotifier>();
            jobListeners = new List<IJobListener>();

            // Open up a port that can be closed when done converting
            IChannel channel;
            BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();
            BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
            serverProv.TypeFilterLevel = TypeFilterLevel.Low;
            Hashtable ChannelProperties = new Hashtable();
            ChannelProperties["port"] = 31426;
            ChannelProperties["name"] = "askjfjsadkflasdkfjasdklf";
            // If channel creation or registration throws, for example because the port is taken,
            // the error is logged and the service type below is still registered.
            try
            {
                channel = new TcpChannel(ChannelProperties, clientProv, serverProv);
                ChannelServices.RegisterChannel(channel, false);
            }
            catch (Exception ex) { Logger.SysLog.Error("Sequencer", "Sequencer", ex); }
            // Singleton mode means one shared ConverterListenerService instance answers every
            // remote call.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(ConverterListenerService), "ConverterListenerService", WellKnownObjectMode.Singleton);
        }


        /// <summary>
        /// Disposes and clears every registry under sync, in this order: acquirers, interpreters,
        /// StageManager, notifiers, job listeners.
        /// </summary>
        public static void Dispose()
        {
            lock (sync)
            {
                // Removing index 0 after each Dispose releases items in registration order; an
                // exception from Dispose propagates and leaves the remaining items registered.
                while (acquirers.Count > 0)
                {
                    acquirers[0].Dispose();
                    acquirers.RemoveAt(0);
                }

                foreach (IInterpreter i in interpreters.Values)
                    i.Dispose();
                interpreters.Clear();

                StageManager.Dispose();

                foreach (INotifier n in notifiers.Values)
                    n.Dispose();
                notifiers.Clear();

                while (jobListeners.Count > 0)
                {
                    jobListeners[0].Dispose();
                    jobListeners.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Registers the object under the first interface it matches, in the order tested below, so
        /// an object implementing several of them is registered only once.
        /// </summary>
        public static void Add(object o)
        {
            IAcquirer a = o as IAcquirer;
            IInterpreter i = o as IInterpreter;
            IConverterFactory c = o as IConverterFactory;
            INotifier n = o as INotifier;
            IJobListener j = o as IJobListener;
            if (a != null)
                AddAcquirer(a);
            else if (i != null)
                AddInterpreter(i);
            else if (c != null)
                AddConverter(c);
            else if (n != null)
                AddNotifier(n);
            else if (j != null)
                AddJobListener(j);
            else
                Logger.SysLog.Error("Sequencer", "Add", "Unable to add unknown object: " + o.GetType().FullName);
        }

        /// <summary>
        /// Subscribing acquirerListener is what feeds this acquirer's jobs into the pipeline.
        /// </summary>
        private static void AddAcquirer(IAcquirer a)
        {
            lock (sync)
            {
                acquirers.Add(a);
                a.NotifyOfJob +=
                    new AcquisitionJobEventHandler(acquirerListener);
            }
        }

        private static void AddInterpreter(IInterpreter i)
        {
            lock (sync)
            {
                // Interpreters are keyed by Name; a later interpreter with an existing name is
                // ignored.
                if (!interpreters.ContainsKey(i.Name))
                    interpreters.Add(i.Name, i);
            }
        }

        /// <summary>
        /// Registers a converter under its Name, adds its graph links and re-queues every parked
        /// job so it can try the new path.
        /// </summary>
        internal static void AddConverter(IConverterFactory cf)
        {
            lock (sync)
            {
                // The names stored in chain are these same names, and each ConvertStep is queued
                // with one of them.
                StageManager.AddConverter(cf.Name, cf);
                if (cf is IVolatileEdge)
                    converterGraph.addVolatileEdge((IVolatileEdge)cf);
                else
                    foreach (string input in cf.InputTypes())
                        foreach (string output in cf.OutputTypes())
                            converterGraph.addLink(cf.Name, input.ToLower(), output.ToLower(), cf.Priority);

                // Parked jobs are copied out before the table is replaced; jobs that still find no
                // path are parked again in the new table.
                List<param> oldParamList = new List<param>();
                foreach (string keys1 in UnknownTypeLists.Keys)
                    foreach (string keys2 in UnknownTypeLists[keys1])
                        oldParamList.Add(UnknownTypeLists[keys1, keys2]);
                UnknownTypeLists = new DualIndexedHashtable<string, string, param>().GetSynchronized();

                foreach (param p in oldParamList)
                    StageManager.Add(FirstStepPostFilter, p);
            }
        }

        /// <summary>
        /// Removes only the graph links; the StageManager registration and any parked jobs are left
        /// as they are.
        /// </summary>
        internal static void RemoveConverter(IConverterFactory cf)
        {
            lock (sync)
            {
                if (cf is IVolatileEdge)
                    converterGraph.RemVolatileEdge((IVolatileEdge)cf);
                else
                    foreach (string input in cf.InputTypes())
                        foreach (string output in cf.OutputTypes())
                            converterGraph.RemLink(cf.Name, input.ToLower(), output.ToLower());
            }
        }

        private static void AddNotifier(INotifier n)
        {
            lock (sync)
            {
                // Notifiers are keyed by Name; a duplicate name is ignored.
                if (!notifiers.ContainsKey(n.Name))
                    notifiers.Add(n.Name, n);
            }
        }

        private static void AddJobListener(IJobListener jobListener)
        {
            lock (sync)
                jobListeners.Add(jobListener);
        }

        /// <summary>
        /// Wraps the job in a fresh param and hands it to StageManager instead of processing it
        /// inside the acquirer's event.
        /// </summary>
        private static void acquirerListener(IJob job)
        {
            param p = new param();
            p.job = job;
            StageManager.Add(FirstStep, p);
        }

        /// <summary>
        /// Null jobs and filtered jobs are dropped here without starting or ending any stage.
        /// </summary>
        private static void FirstStep(param obj)
        {
            if (obj.job == null)
                return;
            if (isFiltered(obj.job))
                return;
            FirstStepPostFilter(obj);
        }
        private static void FirstStepPostFilter(param obj)
        {
            // Check for valid conversion chain
            obj.chain = GetConverters(obj.job.SubJobs[0].InputFileType.Substring(1), obj.job.OutputFileType[0].Substring(1), out obj.steps);
            // No path means a null chain, or an empty chain while input and output types differ;
            // an empty chain with equal types is a pass-through.
            if (obj.chain == null || (obj.chain.Count == 0 && obj.job.OutputFileType[0] != obj.job.SubJobs[0].InputFileType))
            {
                string inName = obj.job.SubJobs[0].InputFileName;
                string outName = obj.job.OutputFileName[0];
                lock (sync)
                {
                    // Only the first job for a given input and output file name pair is parked;
                    // later ones with the same pair are dropped.
                    if (UnknownTypeLists[inName, outName] == null)
                        UnknownTypeLists[inName, outName] = obj;
                }
                return;
            }

            //we have a job.
            jobCreated(obj.job);
            try
            {
                obj.job.StartingStage(JobStageEnum.QueuedJobs);
                obj.job.StartingStage(JobStageEnum.Conversion);
                try
                {
                    // A failed registration check sets LastError and returns before any
                    // interpreter or converter runs.
                    if (!new RegStein().ProcessIsRegistered(400))
                    {
                        obj.job.LastError = "Mirilix PDF Publisher Server has expired. Please contact Mirilix Software and inquire about a maintenance contract renewal or trial extension. Fail to comply breaks the EULA (included with PDF Publisher Server) that you agreed to by using Mirilix PDF Publisher Server.";
                        return;
                    }
                    // The active count has not been incremented yet, so this failure passes false.
                    if (!interpreters.ContainsKey(obj.job.InterpreterType))
                    {
                        obj.job.LastError = "Invalid Interpreter defined: " + obj.job.InterpreterType + ". This can occur when SJC not specified.";
                        FailJob(obj, false);
                        return;
                    }
                    obj.interpreter = interpreters[obj.job.InterpreterType];
                    // Returning true means the interpreter handled the job itself. Success is then
                    // judged by the output file: it must exist and have been written less than 10
                    // minutes ago. For example, a file written 12 minutes ago fails the job.
                    if (obj.interpreter.Interpret(obj.job, obj.chain, obj.steps))
                    {//if the interpraters have dealt with this job for us (like  if its already PDF) dont validate
                        obj.job.EndingStage(JobStageEnum.Conversion);

                        if (File.Exists(obj.job.OutputFileName[0]))
                        {
                            try
                            {
                                DateTime WriteTime = File.GetLastWriteTime(obj.job.OutputFileName[0]);
                                TimeSpan difference = DateTime.Now.Subtract(WriteTime);
                                if (difference.TotalSeconds < 10 * 60)                                    //10 mins old?
                                    obj.job.EndingStage(JobStageEnum.QueuedJobs);
                                else
                                    obj.job.FailedJob();
                            }
                            catch
                            {
                                obj.job.FailedJob();
                            }
                        }
                        else
                            obj.job.FailedJob();

                        return;
                    }

                    // Archives the input before conversion; LastStep deletes the original for
                    // Delete jobs.
                    if (obj.job.Delete)
                        interpreterSaveJob(obj.job, obj.job.SubJobs[0].InputFileName);

                    try
                    {
                        // Accepts only jobs whose sub-job count is in the 1 to 1 range; a throw
                        // lands in the catch below and fails the job.
                        Exceptions.ThrowIfOutOfRange(obj.job.SubJobs.Count, "Sequencer.FirstStepPostFilter()", 1, 1);

                        obj.outputFiles = new List<string>();
                        if (obj.chain.Count == 0)
                        {
                            if (obj.job.OutputFileType[0] == obj.job.SubJobs[0].InputFileType)
                            {   //just a pass-through job

                                // A pass-through job just copies the input to the output name and
                                // ends both stages here without queuing any conversion step.
                                if (!HydraServer.CopyFile(obj.job.SubJobs[0].InputFileName, obj.job.OutputFileName[0], 60000))
                                {
                                    obj.job.LastError = "Failed to copy file from APC: " + obj.job.SubJobs[0].InputFileName;
                                    FailJob(obj, false);
                                    return;
                                }
                                obj.outputFiles.Add(obj.job.OutputFileName[0]);
                                obj.job.EndingStage(JobStageEnum.Conversion);
                                obj.job.EndingStage(JobStageEnum.QueuedJobs);
                            }
                            else
                            {
                                obj.job.LastError = "This SJC cannot convert " + obj.job.SubJobs[0].InputFileType + " to " + obj.job.OutputFileType[0];
                                obj.job.EndingStage(JobStageEnum.Conversion);
                                obj.job.FailedJob();
                                ServerReadyCheck(false);
                            }
                        }
                        else
                        {
                            obj.input = new List<string>();
                            obj.output = new List<string>();
                            obj.result = new List<string>();
                            obj.i = 0;
                            try
                            {
                                // If Path.Combine throws, the folder name is concatenated directly
                                // onto the temp path.
                                obj.ourpath = Path.Combine(Path.GetTempPath(), "DroppedFiles");
                            }
                            catch
                            {
                                obj.ourpath = Path.GetTempPath() + "DroppedFiles";
                            }
                            // Intermediate files are named from this base. For example,
                            // "report.docx" with steps [docx, doc, pdf] produces report.doc and
                            // then report.pdf inside ourpath.
                            obj.baseFileName = Path.GetFileNameWithoutExtension(obj.job.SubJobs[0].InputFileName);

                            // Seeding output with the input file lets the first ConvertStep rotate
                            // it into input.
                            obj.output.Add(obj.job.SubJobs[0].InputFileName);
                            // counted is set only after the increment, so every later failure path
                            // subtracts exactly what was added.
                            lock (countSync) m_iActiveJobCount++;
                            obj.counted = true;
                            StageManager.Add(ConvertStep, obj, obj.chain[0]);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.SysLog.Error("Sequencer", "FirstStepPostFilter", ex);
                        if (!FilesDelete(obj.job.TempFileNames))
                            obj.job.LastError = "But failed to remove temp files.";

                        FailJob(obj, obj.counted);
                    }
                }
                catch (Exception exHandle)
                {
                    Logger.SysLog.Error("Sequencer", "FirstStepPostFilter", exHandle);

                    obj.job.EndingStage(JobStageEnum.Conversion);
                    obj.job.EndingStage(JobStageEnum.QueuedJobs);
                    ServerReadyCheck(obj.counted);
                }
            }
            catch (Exception ex)
            {
                Logger.SysLog.Error("Sequencer", "FirstStepPostFilter", ex);
            }
        }
        /// <summary>
        /// Runs one converter of the chain: the previous step's output becomes this step's input.
        /// </summary>
        private static void ConvertStep(param obj, IConverterFactory icf)
        {
            obj.result.Clear();
            obj.input.Clear();
            obj.input.AddRange(obj.output);
            obj.output.Clear();
            try
            {
                // One output path per step, using the next type in steps as its extension.
                obj.output.Add(Path.Combine(obj.ourpath, obj.baseFileName + "." + obj.steps[obj.i + 1]));
            }
            catch
            {
                obj.output.Add(obj.ourpath + obj.baseFileName + "." + obj.steps[obj.i + 1]);
            }

            // Recording planned outputs as temp files lets failure paths and LastStep delete them.
            foreach (string val in obj.output)
                obj.job.TempFileNames.Add(val);

            // Notify SubJob
            obj.job.SubJobs[0].StartingConversion();
            try
            {
                icf.ConvertTimeout = Sequencer.ConversionTimeout;
                // If converter() stops early it only sets LastError and throws nothing. The chain
                // then continues with whatever result holds, and an empty result ends in LastStep
                // reporting that serving the output failed.
                converter(icf.CreateConverter(), obj.job, obj.input, obj.output, obj.result);
                obj.output.Clear();
                obj.output.AddRange(obj.result);
            }
            catch (Exception ex)
            {
                Logger.SysLog.Error("Sequencer", "ConvertStep", ex);
                if (!FilesDelete(obj.job.TempFileNames))
                    obj.job.LastError = "But failed to remove temp files.";
                FailJob(obj, true);
                return;
            }
            finally
            {
                // NotifySubJob
                obj.job.SubJobs[0].EndingConversion();
            }

            // With two converters, i goes from 0 to 1 and queues chain[1], then from 1 to 2 and
            // queues LastStep.
            obj.i++;
            if (obj.i < obj.chain.Count)
            {//do that again. 
                StageManager.Add(ConvertStep, obj, obj.chain[(obj.i)]);
                return;
            }
            StageManager.Add(LastStep, obj);
        }

        /// <summary>
        /// Moves the final results next to the requested output, notifies, and cleans up. Its
        /// finally block always ends both stages and subtracts the job from the active count.
        /// </summary>
        private static void LastStep(param obj) {
            try
            {
                try
                {
                    // Drops the last recorded temp name, the path planned for the final step's
                    // output, so the cleanup below does not target it.
                    obj.job.TempFileNames.RemoveAt(obj.job.TempFileNames.Count - 1);

                    // The destination folder is taken from the job's first requested output name.
                    moveToOutput(obj.job, obj.result, Path.GetDirectoryName(obj.job.OutputFileName[0]) + "\\", ref obj.outputFiles);

                    // The job's output names are replaced with the paths the results were actually
                    // moved to.
                    obj.job.OutputFileName.Clear();
                    obj.job.OutputFileName.AddRange(obj.outputFiles);

                    // Success requires that the first delivered file exists. Notifiers run first,
                    // and the delivered files are deleted after that.
                    if (obj.outputFiles != null && obj.outputFiles.Count > 0 &&
                             File.Exists(obj.outputFiles[0]))
                    {
                        obj.ret = true;
                        notify(obj.job);

                        if (!FilesDelete(obj.outputFiles))
                            obj.job.LastError = "Finished converting, but conversion of an output occured.";
                    }
                }
                finally
                {
                    // Temp cleanup runs even if moving or notifying throws.
                    if (!FilesDelete(obj.job.TempFileNames))
                        obj.job.LastError = "But failed to remove temp files.";
                }

                if (!obj.ret)
                    obj.job.LastError = "Serving output to initial source failed.";
                else if (obj.job.Delete)
                    if (!HydraServer.DeleteFile(obj.job.SubJobs[0].InputFileName, 60000))
                        obj.job.LastError = "Failed to delete original file after conversion. " + obj.job.SubJobs[0].InputFileName;
            }
            finally
            {
                obj.job.EndingStage(JobStageEnum.Conversion);
                obj.job.EndingStage(JobStageEnum.QueuedJobs);
                ServerReadyCheck(true);
            }
        }

        /// <summary>
        /// Ends the job's conversion and queued stages, marks it failed, and runs the ready check,
        /// counting the job off the active count when counted is true.
        /// </summary>
        private static void FailJob(param obj, bool counted)
        {
            obj.job.EndingStage(JobStageEnum.Conversion);
            obj.job.EndingStage(JobStageEnum.QueuedJobs);
            obj.job.FailedJob();
            ServerReadyCheck(counted);
        }

        /// <summary>
        /// Subtracts one only for counted jobs and never below zero, then logs readiness whenever
        /// nothing is active, including after uncounted calls.
        /// </summary>
        private static void ServerReadyCheck(bool counted)
        {
            lock (countSync)
            {
                if (counted && m_iActiveJobCount != 0) m_iActiveJobCount--;
                if (m_iActiveJobCount == 0)
                    Logger.SysLog.Debug("Sequencer", "ServerReadyCheck", "Mirilix PDF Publisher Server System Ready");
            }
        }

        /// <summary>
        /// Returns true if the file should not be converted.
        /// </summary>
        private static bool isFiltered(IJob job)
        {
            // Unfiltered jobs bypass every veto; only the first FilterListenerSQL in the list gets
            // BeforeJobCreatedUnfiltered.
            if (job.Unfiltered)
            {
                foreach (IJobListener jobListener in jobListeners)
                {//so we can support adjusting modifiedTriggers accordingly.
                    if (jobListener is FilterListenerSQL)
                    {
                        ((FilterListenerSQL)jobListener).BeforeJobCreatedUnfiltered(job);
                        break; // we need to do this once unless we plan on allowing multiple versions some day.
                    }
                }
                return false;
            }

            // Any listener returning false from either check filters the job. BeforeJobCreated is
            // not called when the legacy check already refused, and later listeners are not
            // consulted.
            foreach (IJobListener jobListener in jobListeners)
                if (!jobListener.BeforeJobCreatedLegacy(job) || !jobListener.BeforeJobCreated(job))
                    return true;

            return false;
        }

        private static void jobCreated(IJob job)
        {
            foreach (IJobListener jobListener in jobListeners)
                jobListener.JobCreated(job);
        }

        /// <summary>
        /// Moves each result into outDir, keeping its file name, and records the destination in
        /// outputFiles even when the move is skipped or fails.
        /// </summary>
        private static void moveToOutput(IJob job, List<string> result, string outDir, ref List<string> outputFiles)
        {
            for (int i = 0; i < result.Count; i++)
            {
                string tempFile = Path.GetFullPath(result[i]);
                string destFile = Path.GetFullPath(outDir + Path.GetFileName(tempFile));
                outputFiles.Add(destFile);
                // No move is attempted when the source already is the destination or when its path
                // is a substring of the input file name; a failed move only sets LastError.
                if (tempFile != destFile &&
                    !job.SubJobs[0].InputFileName.Contains(tempFile) &&
                    !HydraServer.MoveFile(tempFile, destFile, 60000))
                    job.LastError = "Failed to move output file from temp dir. " + tempFile + " -> " + destFile;
            }
        }

        /// <summary>
        /// Runs one converter over the input files, adding produced files to result. On a missing
        /// input or an empty return it sets LastError and stops without throwing.
        /// </summary>
        private static void converter(IConverter currentConverter, IJob job, List<string> input, List<string> output, List<string> result)
        {
            ISubJob subJob = job.SubJobs[0];
            subJob.Message = "Converting " + string.Join(", ", input) + " to " + string.Join(", ", output) + " using " + currentConverter.ClassName;

            if (!FilesExists(input))
            {
                job.LastError = "Could not convert input files to temp dir, skipping.";
                return;
            }

            // Several inputs starting with a .tif file go to the converter in one call; otherwise
            // each input is converted separately, all targeting output[0].
            if (input.Count > 1 && Path.GetExtension(input[0]) == ".tif")
            {
                List<string> intermediate = currentConverter.Convert(input, output[0], job, 0);
                // Only the first returned path is checked for existence; the other entries are
                // added as they are.
                if (intermediate == null || intermediate.Count == 0 || intermediate[0] == null || intermediate[0].Length <= 0 || !File.Exists(intermediate[0]))
                {
                    job.LastError = "Null or empty file or directory from " + currentConverter.ClassName;
                    return;
                }
                for (int i = 0; i < intermediate.Count; i++)
                    result.Add(intermediate[i]);
            }
            else
                for (int i = 0; i < input.Count; i++)
                {
                    List<string> intermediate = currentConverter.Convert(input[i], output[0], job, 0);
                    if (intermediate == null || intermediate.Count == 0 || intermediate[0] == null || intermediate[0].Length <= 0 || !File.Exists(intermediate[0]))
                    {
                        job.LastError = "Null or empty file or directory from " + currentConverter.ClassName;
                        return;
                    }
                    result.AddRange(intermediate);
                }
        }

        private static void notify(IJob job)
        {
            foreach (INotifier notifier in notifiers.Values)
                notifier.Notify(job);
        }

        private static bool FilesExists(List<string> input)
        {
            foreach (string filename in input)
                if (!File.Exists(filename))
                    return false;
            return true;
        }

        /// <summary>
        /// Tries every file even after a failure and returns false if any deletion failed.
        /// </summary>
        private static bool FilesDelete(IList<string> outputFiles)
        {
            bool allGone = true;
            foreach (string file in outputFiles)
                if (!HydraServer.DeleteFile(file, 60000))
                    allGone = false;
            return allGone;
        }

        /// <summary>
        /// Finds a converter chain between two types and returns the type list through types. When
        /// the graph has no path, it may build a fixed fallback chain.
        /// </summary>
        private static List<string> GetConverters(string startType, string endType, out List<string> types)
        {
            List<string> path = new List<string>();

            startType = startType.ToLower();
            endType = endType.ToLower();
            lock (sync)
                path = converterGraph.getLinkPath(startType, endType, out types);

            // A null types list from the graph means neither path nor fallback, so the caller
            // parks the job.
            if (path == null || path.Count <= 0) // magically approach the user with things the server can fix to make life easier at a glance
            {
                if (types == null)
                    return null;

                if (Notification.DropFileNotification.DropFileNotifier.reconvertSameType) // only happens if we are signing or buring a form/PDF....
                {
                    // For example, types [pdf, pdf] become [pdf, png, pdf]. A start type of doc or
                    // png gets no png step.
                    if (types.Count == 2 && types[0] != "doc" && types[0] != "png")
                        types.Insert(1, "png");

                    path = new List<string>();
                    string first = "";
                    // The start type selects a first converter. An unknown start type leaves the
                    // path empty, which the caller treats as no path unless input and output types
                    // match.
                    switch (startType)
                    {
                        case "docx":
                        case "doc": first = "off-to-doc"; break;
                        case "pdf": first = "pdf-to-doc"; break;
                        case "dwf": first = "dwf-to-dwfx"; break;
                        case "sup": first = "convert-sup"; break;
                        case "jpeg": first = "convert-jpeg"; break;
                        case "jpg": first = "convert-jpg"; break;
                        case "bmp": first = "convert-bmp"; break;
                        case "gif": first = "convert-gif"; break;
                        case "png": first = "convert-png"; break;
                        default: break;
                    }

                    if (first != "")
                    {
                        // For example, a pdf start gives [pdf-to-doc, convert-doc-to-pdf], while a
                        // png start gives only [convert-doc-to-pdf].
                        if (first != "convert-png")                                         /* if we are converting to png dont add an unnessecary conversion*/
                            path.Add(first);
                        path.Add("convert-doc-to-pdf");
                    }
                }
                else
                    return new List<string>();

            }
            return path;
        }


        /// <summary>
        /// Copies the given files into a folder named after the job under archiveDirName, creating
        /// the folder if needed. Each failed copy sets LastError and the loop continues, so the
        /// last failure's message is the one kept.
        /// </summary>
        public static void interpreterSaveJob(IJob job, params string[] filenames)
        {
            string userDir = archiveDirName + "\\" + job.Name;

            if (!Directory.Exists(userDir))
                Directory.CreateDirectory(userDir);

            foreach (string s in filenames)
            {
                if (!HydraServer.CopyFile(s, userDir + "\\" + Path.GetFileName(s), 60000))
                    job.LastError = "Failed to move input file from watchdir to usrdir. " + s;
            }
        }
    }


}
