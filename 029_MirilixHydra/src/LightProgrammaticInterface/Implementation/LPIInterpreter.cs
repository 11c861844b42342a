using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Runtime.Remoting;
using Mirilix.Converters;
using Mirilix.Utilities;
using Mirilix.Hydra.Conversion;

namespace Mirilix.Hydra.LightProgrammaticInterface.Implementation
{
    class LPIInterpreter : Interpretation.IInterpreter, Configuration.IConfigurable
    {
        internal static readonly LPIInterpreter instance = new LPIInterpreter();
        object syncObj = new object();
        bool completed;
        internal static Sign clientSign = null;
        private enum stateEnum
        {
            invalid,
            preinit,
            preconvert,
            postconvert,
            processing,
        }
        stateEnum state;
        TaskController tc;
        IJob job;
        private IConverter m_oCurrentConverter;
        private string m_sCurrentConverterName;
        string input, output; int index = -1;
        List<string> converters;
        List<string> middleTypes;
        List<string> result;
        private LPIInterpreter()
        {

        }

        public void Dispose()
        {

        }

        public bool Configure(Configuration.IConfiguration config)
        {
            return true;
        }

        public string LastError
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return "Default LPI Interpreter";
            }
        }

        public bool Interpret(IJob job, List<string> pConverters, List<string> pMiddleTypes)
        {
            lock (this)
            {
                try
                {
                    this.job = job;
                    converters = pConverters;
                    middleTypes = pMiddleTypes;
                    tc = (TaskController)job.Tag;

                    tc.currentConverterName += new stringDelegate(tc_currentConverterName);
                    tc.currentConverterGet += new string2Delegate(tc_currentConverterGet);
                    tc.currentConverterSet += new bssDelegate(tc_currentConverterSet);
                    tc.currentConverterConvert += new boolDelegate(tc_currentConverterConvert);
                    tc.currentConverterAPluginAdaptor += new objectDelegate(tc_currentConverterAdaptor);
                    tc.move += new boolDelegate(tc_move);

                    state = stateEnum.preinit;
                    lock (syncObj)
                        completed = false;
                    tc.FinishConnect();
                    if (!waitForComplete())
                    {
                        job.LastError = "Kill converter because can not receive result.";
                        do { } while (tc.MoveNext());
                    }

                    tc.currentConverterName -= new stringDelegate(tc_currentConverterName);
                    tc.currentConverterGet -= new string2Delegate(tc_currentConverterGet);
                    tc.currentConverterSet -= new bssDelegate(tc_currentConverterSet);
                    tc.currentConverterConvert -= new boolDelegate(tc_currentConverterConvert);
                    tc.currentConverterAPluginAdaptor -= new objectDelegate(tc_currentConverterAdaptor);
                    tc.move -= new boolDelegate(tc_move);
                }
                catch (Exception e)
                {
                    job.LastError = "Unexpected error from converter process wrapper. Detail:" + e.Message;
                }
                finally
                {
                    state = stateEnum.invalid;
                    converters = null;
                    index = -1;
                    input = null;
                    output = null;
                    tc = null;
                    result = null;
                    clientSign = null;
                    middleTypes = null;
                }
            }
            return true;
        }

        internal static IJob taskToJob(ITask input)
        {
            IJob job = new ConversionJob();

            if (input.OutputFullPath == null || input.OutputFullPath == "")
                job.OutputFileName.Add(Path.ChangeExtension(input.InputFiles[0].Path, ".pdf"));
            else
                job.OutputFileName.Add(input.OutputFullPath);

            try
            {
                job.OutputDir = Path.GetDirectoryName(job.OutputFileName[0]);
            }
            catch
            {
            }

            clientSign = input.ClientSign;

            job.Dpi = input.DPI;
            job.ViewOnly = input.SolidWorksViewOnlyMode;

            job.InterpreterType = "Default LPI Interpreter";

            for (int i = 0; i < input.StampsOnAllPages.Count; i++)
                job.StampsOnAllPages.Add(IStampToStampCore(input.StampsOnAllPages[i]));

            job.ColorDepth = (int)input.ColorDepth;

            for (int i = 0; i < input.InputFiles.Count; i++)
            {
                IInputFile subJob = input.InputFiles[i];
                SingleConversion newSubJob = new SingleConversion(job);
                for (int j = 0; j < subJob.Stamps.Count; j++)
                    newSubJob.Stamps.Add(IStampToStampCore(subJob.Stamps[j]));
                if (!File.Exists(subJob.Path))
                {
                    return null;
                }
                newSubJob.OriginalFileName = newSubJob.InputFileName = subJob.Path;
                newSubJob.JobOptions = Brewery.JobOptions.Load(input.JobOption);
                if (newSubJob.JobOptions != null)
                    newSubJob.JobOptions.BlendMode = (Mirilix.Brewery.PDFMark.ApBlendModeEnum)input.BlendMode;
                
                job.SubJobs.Add(newSubJob);
            }
            job.Unfiltered = true;
            job.FilterFromDB = false;

            string[] buf = new string[input.Layouts.Count];
            input.Layouts.CopyTo(buf, 0);
            job.Layouts.AddRange(buf);

            if (input.PropertySets != null)
            {
                foreach (string key in input.PropertySets.Keys)
                {
                    try
                    {
                        object[] objects = input.PropertySets[key] as object[];
                        if (objects == null)
                            continue;

                        System.Reflection.PropertyInfo info;
                        info = typeof(ConversionJob).GetProperty(key);
                        if (info != null && info.GetSetMethod() != null)
                        {
                            info.GetSetMethod().Invoke(job, objects);
                            continue;
                        }

                        info = typeof(SingleConversion).GetProperty(key);
                        if (info != null && info.GetSetMethod() != null)
                        {
                            for (int i = 0; i < job.SubJobs.Count; i++)
                            {
                                info.GetSetMethod().Invoke(job.SubJobs[i], objects);
                            }
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        input.PropertySets[key] = new object[] { e };
                    }
                }
            }

            if (input.MethodSets != null)
            {
                foreach (string key in input.MethodSets.Keys)
                {
                    try
                    {
                        object[] objects = input.MethodSets[key] as object[];
                        if (objects == null)
                            continue;

                        System.Reflection.MethodInfo info;
                        info = typeof(ConversionJob).GetMethod(key);
                        if (info != null)
                        {
                            info.Invoke(job, objects);
                            continue;
                        }

                        info = typeof(SingleConversion).GetMethod(key);
                        if (info != null)
                        {
                            for (int i = 0; i < job.SubJobs.Count; i++)
                            {
                                info.Invoke(job.SubJobs[i], objects);
                            }
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        input.MethodSets[key] = new object[] { e };
                    }
                }
            }

            return job;
        }

        private static Mirilix.Converters.StampCore IStampToStampCore(IStamp stamp)
        {
            Mirilix.Converters.StampCore core = new Mirilix.Converters.StampCore();
            core.BlendMode = (BlendModeEnumCore)stamp.BlendMode;
            core.BRXFilename = stamp.BRXFilename;
            core.Opacity = stamp.Opacity;
            core.Page = stamp.Page;
            core.PageOrigin = (OriginEnumCore)stamp.PageOrigin;
            core.Rotation = stamp.Rotation;
            core.StampOrigin = (OriginEnumCore)stamp.StampOrigin;
            core.X = stamp.X;
            core.Y = stamp.Y;
            return core;
        }

        private IConverter currentConverter
        {
            get
            {
                if (converters == null || index == -1 || index >= converters.Count)
                    return null;

                if (converters[index] != m_sCurrentConverterName)
                {
                    m_oCurrentConverter = null;
                }
                if (m_oCurrentConverter == null)
                {
                    m_oCurrentConverter = StageManager.icfHash[converters[index]].CreateConverter();
                    m_sCurrentConverterName = converters[index];
                }
                return m_oCurrentConverter;
            }
        }
        
        private bool tc_currentConverterConvert()
        {
            if (state != stateEnum.preconvert)
                throw new System.Net.ProtocolViolationException("Unexcepted call in current state.");
            moveOne();
            return true;
        }

        private bool tc_move()
        {
            if (state == stateEnum.preconvert)
            {
                moveOne();
            }
            while (state != stateEnum.invalid && state != stateEnum.preconvert)
            {
                moveOne();
            }
            if (currentConverter != null)
                return true;
            state = stateEnum.invalid;
            return false;
        }

        private void moveOne()
        {
            switch (state)
            {
                case stateEnum.preinit:
                    init();
                    winit();
                    state = stateEnum.preconvert;
                    break;
                case stateEnum.preconvert:
                    convert();
                    state = stateEnum.postconvert;
                    break;
                case stateEnum.postconvert:
                    wfin();
                    if( currentConverter != null)
                    {
                        winit();
                        state = stateEnum.preconvert;
                    }
                    else
                    {
                        lock (syncObj)
                        {
                            completed = true;
                            Monitor.Pulse(syncObj);
                        }
                        state = stateEnum.invalid;
                    }
                    break;
                default:
                    break;
            }
        }
                        
        private void init()
        {
            index = 0;
            output = job.SubJobs[0].InputFileName;
        }

        private void winit()
        {
            input = output;
            if (converters.Count - 1 != index)
            {
                output = Path.ChangeExtension(input, middleTypes[index + 1]);
            }
            else
            {
                output = job.OutputFileName[0];
            }
            currentConverter.PreConvert(input, output, job, 0);
        }

        private void convert()
        {
                currentConverter.DoConvert();
        }

        private void wfin()
        {
            result = currentConverter.PostConvert();
            ++index;
        }

        private bool waitForComplete()
        {
            try
            {
                lock (syncObj)
                    while (!completed && !Monitor.Wait(syncObj, 1000))
                        if (clientSign == null ? true : !clientSign.echo())
                            return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private string tc_currentConverterName()
        {
            if (currentConverter == null)
                return null;
            return currentConverter.Name;
        }

        private string tc_currentConverterGet(string variable)
        {
            if (currentConverter == null)
                return null;
            return currentConverter.Get(variable);
        }

        private bool tc_currentConverterSet(string variable, string value)
        {
            if (currentConverter == null)
                return false;
            return currentConverter.Set(variable, value);
        }

        private object tc_currentConverterAdaptor()
        {
            if (currentConverter == null)
                return null;

            WrappedConverter converter = currentConverter as WrappedConverter;
            if (converter == null)
                return null;

            PluginConverter pluginConverter = converter.self as PluginConverter;
            if (pluginConverter == null)
                return null;

            return pluginConverter.Adaptor;
        }

    }
}
