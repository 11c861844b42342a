using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using SelviDex;
using Mirilix.Utilities;
using Mirilix.Adaptors;
using Demeanor;
using Mirilix.Registration;
using Mirilix.Core.Utilities.Server;
using Logger = Mirilix.Converters.Logger;
using Mirilix.Brewery;

namespace Mirilix.Converters
{
    /// <summary>
    /// Converts one file at a time through the native application held by the factory, so every
    /// converter from the same factory shares that application and its conversion count. The calls
    /// into the application run as commands on one STA command thread.
    /// </summary>
    public class PluginConverter : MarshalByRefObject, IConverter
    {
        private PluginConverterFactory pluginFactory;
        private ThreadCommandProcessor m_oTCP;

        #region Constructor

        public PluginConverter(PluginConverterFactory pluginFactory)
        {
            this.pluginFactory = pluginFactory;
            m_oTCP = new ThreadCommandProcessor();
            m_oTCP.RegisterCommand("convert", p => ConvertCmd((string)p[0], (string)p[1], (IJob)p[2], (int)p[3]));
            m_oTCP.RegisterCommand("preconvert", p => PreConvertCmd((string)p[0], (string)p[1], (IJob)p[2], (int)p[3]));
            m_oTCP.RegisterCommand("doconvert", p => DoConvertCmd());
            m_oTCP.RegisterCommand("postconvert", p => PostConvertCmd());
            m_oTCP.Initialize(ApartmentState.STA);
        }

        #endregion

        #region IPluginConverter Methods
        public bool SupportsOutputType(string type)
        {
            return pluginFactory.descriptor.OutputTypes.Contains(type);
        }

        public bool SupportsInputType(string type)
        {
            return pluginFactory.descriptor.InputTypes.Contains(type);
        }

        public List<string> InputTypes()
        {
            return pluginFactory.descriptor.InputTypes;
        }

        public List<string> OutputTypes()
        {
            return pluginFactory.descriptor.OutputTypes;
        }
        #endregion

        #region IConverter Members

        public string ClassName
        {
            get
            {
                return @"Converter::PluginConvert";
            }
        }

        /// <summary>
        /// Safe to call repeatedly; does nothing once the factory's pushbutton is null. Resetting
        /// the count and nulling the pushbutton makes the next getPushbutonPub start a new native
        /// application.
        /// </summary>
        public void Dispose()
        {
            if (pluginFactory.pbPub != null)
            {
                pluginFactory.descriptor.CurrentConversionCount = 0;

                if (pluginFactory.pbPub.Plugin != null)
                    // Quit the native application.
                    pluginFactory.pbPub.Plugin.QuitApp();

                // Release any native application that was created.
                pluginFactory.pbPub.ReleaseNativeApp();
                // Throw away the current pushbutton.
                pluginFactory.pbPub = null;
            }
        }

        /// <summary>
        /// Drops the commands still registered on the command thread: a converter the factory
        /// has replaced runs no further calls into the shared application.
        /// </summary>
        public void ClearTCPCommands()
        {
            m_oTCP.CommandsClear();
        }

        /// <summary>
        /// Quits the shared application and ends the command thread.
        /// </summary>
        public void DisposeFromFactory()
        {
            Dispose();
            m_oTCP.Close();
        }

        /// <summary>
        /// Creates the shared pushbutton only when none exists, after killing every executable
        /// named in KillExeList. The input file passed is always job[0]'s, whatever sub-job is
        /// being converted.
        /// </summary>
        private PushbuttonPub getPushbutonPub(string[] pluginNames, string appName, IJob job)
        {

            if (pluginFactory.pbPub == null)
            {
                pluginFactory.descriptor.CurrentConversionCount = 0;
                Monitor.Enter(pluginFactory.pbPubLock);
                try
                {
                    foreach (string kill in pluginFactory.descriptor.KillExeList)
                        foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName(kill))
                            if (p.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                                try { p.Kill(); } catch { }

                    RegStein regstein = new RegStein();
                    pluginFactory.pbPub = PushbuttonPub.GetRemotePbPub(pluginNames, pluginFactory.descriptor.ProductName, appName, job.SubJobs[0].InputFileName);
                }
                finally { Monitor.Exit(pluginFactory.pbPubLock); }
            }
            return pluginFactory.pbPub;
        }


        // Primary constraint of SingleToSingle implementations
        public List<string> Convert(string inputFileName, string outputFileName, IJob j, int subJobIndex)
        {
            return (List<string>)m_oTCP.Execute("convert", inputFileName, outputFileName, j, subJobIndex);
        }

        private List<string> ConvertCmd(string inputFileName, string outputFileName, IJob j, int subJobIndex)
        {

            // A failed first attempt disposes the shared application and retries once with a new
            // one; null is returned only when both attempts report failure.
            try
            {
                bool worked = ProcessConversion(inputFileName, outputFileName, j, subJobIndex);
                if (!worked)
                {
                    Dispose();
                    worked = ProcessConversion(inputFileName, outputFileName, j, subJobIndex);
                }

                List<string> finalFile = new List<string>();
                if (worked)
                {
                    finalFile.Add(outputFileName);
                    return finalFile;
                }
            }
            catch (Exception e)
            {
                // Any exception also discards the shared application before it is rethrown
                // wrapped.
                this.Dispose();
                throw new Exception(@"", e);
            }

            return null;
        }

        public List<string> Convert(List<string> inputFileNames, string outputFileName, IJob job, int subJobIndex)
        {
            throw new NotImplementedException(@"WorordLibraryConverter.Convert(inputFileNames, <filepath: tempdir>ConvertResult.tmp.pdf, job, subJobIndex) The intermediary function expects a nonnull StringCollection as input and null StringCollection as output for multiple To single conversions but this function should never be called that way.");
        }

        #region Convert methods

        public bool ProcessConversion(string inputFileName, string outputFileName, IJob j, int subJobIndex)
        {

            Boolean retVal = true;

            try
            {
                Logger.SysLog.Debug(ClassName, @"PluginConverter.ProcessConversion", "ENTERING");

                // Returning false here lets Convert dispose and retry.
                if (!PreConvertCmd(inputFileName, outputFileName, j, subJobIndex))
                    return false;

                Logger.SysLog.Debug(ClassName, @"PluginConverter.ProcessConversion", "Setting global options");

                // Adaptor builds a new instance on each read, so it is read once and reused for
                // every setting below.
                APluginAdaptor adaptor = (APluginAdaptor)Adaptor;


                // The page size is matched by exact, case-sensitive name. When no name matches,
                // the adaptor keeps its current size and no error is recorded.
                if (j.SubJobs[subJobIndex].PageSize != null && j.SubJobs[subJobIndex].PageSize != @"")
                {
                    try
                    {
                        PageSize[] pageSizes = adaptor.PageSizes;
                        foreach (PageSize paperSize in pageSizes)
                        {
                            if (paperSize.Name == j.SubJobs[subJobIndex].PageSize)
                            {
                                adaptor.PageSize = paperSize;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        j.LastError = "Unable to find the page size '" + j.SubJobs[subJobIndex].PageSize + "'. Page size will not be transferred.";
                    }
                }

                if (j.SubJobs[subJobIndex].Orientation != null && j.SubJobs[subJobIndex].Orientation.Length > 0)
                {
                    try
                    {
                        // The enum type comes from the adaptor's current value, and Enum.Parse is
                        // case-sensitive here.
                        adaptor.Orientation = (BbOrientation)Enum.Parse(adaptor.Orientation.GetType(), j.SubJobs[subJobIndex].Orientation);
                    }
                    catch
                    {
                        j.LastError = "Unable to find the orientation type '" + j.SubJobs[subJobIndex].Orientation + "'. Orientation will not be transfered.";
                    }
                }

                if (j.SubJobs[subJobIndex].Scale != null && j.SubJobs[subJobIndex].Scale.Length > 0)
                {
                    // For Visio, only "File Default" selects the file's own scale; any other
                    // value, numeric or not, selects drawing-to-plot.
                    if (string.Compare(this.Name, @"Microsoft Visio", true) == 0)
                    {
                        if (j.SubJobs[subJobIndex].Scale == @"File Default")
                        {
                            adaptor.ScaleType = BbScaleType.FileDefined;
                        }
                        else
                        {
                            adaptor.ScaleType = BbScaleType.DrawingToPlot;
                        }
                    }
                    else
                    {
                        try
                        {
                            try
                            {
                                // A numeric scale is a percentage: "75" gives CustomScale 0.75. It
                                // is parsed with the current culture; a non-numeric value falls
                                // through to a named scale type.
                                adaptor.ScaleType = BbScaleType.Custom;
                                adaptor.CustomScale = double.Parse(j.SubJobs[subJobIndex].Scale) / 100d;
                            }
                            catch
                            {
                                adaptor.ScaleType = (BbScaleType)Enum.Parse(adaptor.ScaleType.GetType(), j.SubJobs[subJobIndex].Scale);
                            }
                        }
                        catch
                        {
                            j.LastError = "Unable to find the scale setting '" + j.SubJobs[subJobIndex].Scale + "'. Scale will not be transferred.";
                        }
                    }
                }

                adaptor.TransferBookmarks = j.SubJobs[subJobIndex].TransferBookmarks;
                adaptor.TransferFileProperties = j.SubJobs[subJobIndex].TransferFileProperties;
                adaptor.TransferHyperlinks = j.SubJobs[subJobIndex].TransferHyperlinks;

                Logger.SysLog.Debug(ClassName, @"PluginConverter.ProcessConversion", @"Rescuing set options");
                // Old values are kept only for entries with restore set and a matching plugin name
                // (case-insensitive). Hashtable.Add throws on a repeated name, which makes the
                // whole conversion return false.
                Hashtable rescuedSetOptions = new Hashtable();
                foreach (SetStruct setStruct in j.SubJobs[subJobIndex].SetList)
                {
                    if (string.Compare(setStruct.plugin, this.Name, true) == 0)
                    {
                        if (setStruct.restore)
                            rescuedSetOptions.Add(setStruct.name, adaptor.Get(setStruct.name));

                        adaptor.Set(setStruct.name, setStruct.value);
                    }
                }


                Logger.SysLog.Debug(ClassName, @"PluginConverter.ProcessConversion", @"Doing the convert.");

                retVal = DoConvertCmd();
                Logger.SysLog.Debug(ClassName, @"PluginConverter.ProcessConversion", @"Reverting set options");
                // Only options rescued above are written back, and only after the export.
                foreach (SetStruct setStruct in j.SubJobs[subJobIndex].SetList)
                {
                    if (string.Compare(setStruct.plugin, this.Name, true) == 0 && setStruct.restore)
                        adaptor.Set(setStruct.name, rescuedSetOptions[setStruct.name]);
                }


                Logger.SysLog.Debug(ClassName, @"PluginConverter.ProcessConversion", @"Post-convert.");

                if (PostConvertCmd().Count == 0)
                    retVal = false;

                Logger.SysLog.Debug(ClassName, @"PluginConverter.ProcessConversion", @"EXITING");

            }
            catch (Exception e)
            {
                Logger.SysLog.Error(ClassName, @"PluginConverter.ProcessConversion", e);
                return false;
            }
            return retVal;
        }
        #endregion

        #region RefactoredPluginConverter


        /// <summary>
        /// Chosen by exact application name; any other application yields null, and the cast and
        /// calls in ProcessConversion then throw and end in a false result.
        /// </summary>
        public object Adaptor
        {
            get
            {
                switch (p_oPbPub.Plugin.GlobalConversionSettings.AppName)
                {
                    case @"Solidworks Professional":
                        return new SWAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
                    case @"AutoCAD":
                        return new AcadAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
                    case @"Microsoft Word":
                        return new WordAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
                    case @"Microsoft Excel":
                        return new ExcelAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
                    case @"Microsoft PowerPoint":
                        return new PPTAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
                    default:
                        return null;
                }
            }
        }



        private PushbuttonPub p_oPbPub;
        private ANativeDoc doc;
        private PubDoc pubDoc;
        private string p_sFileName;
        private string outputFileName;
        private JobOpts jobOpts;

        private IJob ijob;

        /// <summary>
        /// Stores the file names and job for DoConvert and PostConvert. Returns false when no
        /// application is available, the document won't open or the options can't be copied. An
        /// exception disposes the shared application.
        /// </summary>
        public bool PreConvert(string inputFileName, string outputFileName, IJob j, int subJobIndex)
        {
            return (bool)m_oTCP.Execute("preconvert", inputFileName, outputFileName, j, subJobIndex);
        }

        public bool DoConvert()
        {
            return (bool)m_oTCP.Execute("doconvert");
        }

        public List<string> PostConvert()
        {
            return (List<string>)m_oTCP.Execute("postconvert");
        }

        private bool PreConvertCmd(string inputFileName, string outputFileName, IJob j, int subJobIndex)
        {
            try
            {
                ijob = j;
                this.outputFileName = outputFileName;
                p_sFileName = inputFileName;

                p_oPbPub = null;

                string[] names = pluginFactory.descriptor.CodeNames.ToArray();
                string appName = pluginFactory.descriptor.AppName;
                p_oPbPub = this.getPushbutonPub(names, appName, j);
                if (p_oPbPub == null)
                    return false;

                doc = null;
                doc = p_oPbPub.Plugin.OpenDoc(p_sFileName);

                if (doc == null)
                {
                    j.LastError = pluginFactory.descriptor.Name + @" could not open the temporary file: " + p_sFileName;
                    return false;
                }

                // Batch mode stays on until PostConvert resets it.
                doc.Plugin.SetBatchEnabled();

                pubDoc = p_oPbPub.CreatePubDoc();

                jobOpts = p_oPbPub.Plugin.GlobalConversionSettings.GetJobOptsCopy();
                if (jobOpts == null)
                {
                    j.LastError = pluginFactory.descriptor.Name + @" could not export the user settings.";
                    return false;
                }


                // Counted only once the document is open and the options copied; PostConvert
                // compares this count with ConversionsBeforeReload.
                pluginFactory.descriptor.CurrentConversionCount++;
            }
            catch (System.Exception)
            {
                this.Dispose();
                return false;
            }
            return true;

        }

        private bool DoConvertCmd()
        {
            bool retVal = true;
            try
            {
                Logger.SysLog.Debug(ClassName, @"PluginConverter.DoConvert", @"Running OnSaveAsBeginStub");

                p_oPbPub.Plugin.OnSaveAsBeginStub(outputFileName);

                AddToPubDocResultEnu resultEnu = AddToPubDocResultEnu.pbAddToPubDocSuccessful;

                ArrayList containingLayouts = new ArrayList();

                // With no layouts named, one empty filter is used. It is added to the job's own
                // list, so it is still there on later calls.
                if (ijob.Layouts.Count == 0)
                    ijob.Layouts.Add(string.Empty);

                foreach (string layoutFilter in ijob.Layouts)
                {
                    // A sheet matched by several filters is added once per match.
                    string[] layouts = doc.FilterSheets(layoutFilter).ToArray();
                    foreach (string foundlayout in layouts)
                    {
                        containingLayouts.Add(foundlayout);
                    }
                }

                try
                {
                    resultEnu = doc.PlotLayoutToPubDoc2(pubDoc, (string[])containingLayouts.ToArray(typeof(System.String)), jobOpts, false, false);
                }
                catch (Exception exp)
                {
                    exp.ToString();
                }
                // A failed plot is logged and reported as false, but the document is still saved
                // below.
                if (resultEnu != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
                {
                    Logger.SysLog.Error(ClassName, @"PluginConverter.DoConvert", resultEnu.ToString() + @" occurred during conversion: Please attempt to export this document without Hydra to see if a modal dialog will appear.");
                    retVal = false;
                }

                // Also reset in PostConvert after the document closes.
                PushbuttonPub.ResetPrinterPageSize();

                p_oPbPub.Plugin.OnSaveAsNotifyStub(pubDoc);

                Logger.SysLog.Debug(ClassName, @"PluginConverter.DoConvert", @"Running SaveAsEx");

                AConversionSettings globalSettings = p_oPbPub.Plugin.GlobalConversionSettings;

                // CleanupPubDoc is forced to "Y" only around SaveAsEx. The finally restores the
                // previous value, with another Update, even when the save throws.
                string oldValue = globalSettings.GetString(@"CleanupPubDoc");
                try
                {
                    globalSettings.Set(@"CleanupPubDoc", @"Y");
                    globalSettings.Update();
                    pubDoc.SaveAsEx(IntPtr.Zero, outputFileName, p_oPbPub.Plugin.GlobalConversionSettings.AppName, true);
                }
                finally
                {
                    globalSettings.Set(@"CleanupPubDoc", oldValue);
                    globalSettings.Update();
                }

                Logger.SysLog.Debug(ClassName, @"PluginConverter.DoConvert", @"Running OnSaveAsEndStub");

                p_oPbPub.Plugin.OnSaveAsEndStub(outputFileName);
            }
            catch (Exception e)
            {
                this.Dispose();
                throw new Exception(@"", e);
            }

            return retVal;
        }

        /// <summary>
        /// Closes the document and pumps pending Windows messages. The finally disposes the
        /// application once the count reaches ConversionsBeforeReload. With a limit of 5, the fifth
        /// conversion quits it, and Dispose sets the count back to 0.
        /// </summary>
        private List<string> PostConvertCmd()
        {
            List<string> finalFile = new List<string>();
            try
            {
                if (doc != null)
                {
                    doc.Plugin.ResetBatchEnabled();
                    doc.CloseDoc(false);
                    PushbuttonPub.ResetPrinterPageSize();
                    Application.DoEvents();
                }

                finalFile.Add(outputFileName);
            }
            catch (Exception e)
            {
                this.Dispose();
                throw e;
            }
            finally
            {
                if (p_oPbPub != null && p_oPbPub.Plugin != null && pluginFactory.descriptor.CurrentConversionCount >= pluginFactory.descriptor.ConversionsBeforeReload)
                    this.Dispose();
            }
            return finalFile;
        }

        /// <summary>
        /// A non-empty page-setup value wins over the global setting.
        /// </summary>
        public string Get(string variable)
        {
            string globalPSValue = doc.Plugin.GlobalConversionSettings.GetString(variable);
            string localPSValue = doc.PageSetup.GetString(variable);

            if (localPSValue != null && localPSValue.Length > 0)
                return localPSValue;
            else
                return globalPSValue;
        }

        /// <summary>
        /// Writes only where a non-empty value already exists, page setup first. Returns false
        /// without writing when neither store has one, so no new option is created here.
        /// </summary>
        public bool Set(string variable, string value)
        {
            string globalPSValue = doc.Plugin.GlobalConversionSettings.GetString(variable);
            string localPSValue = doc.PageSetup.GetString(variable);

            if (localPSValue != null && localPSValue.Length > 0)
            {
                doc.PageSetup.SetString(variable, value);
                return true;
            }
            else if (globalPSValue != null && globalPSValue.Length > 0)
            {
                doc.Plugin.GlobalConversionSettings.SetString(variable, value);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Throws until PreConvert has set the pushbutton.
        /// </summary>
        public string Name
        {
            get { return p_oPbPub.Plugin.GlobalConversionSettings.AppName; }
        }

        /// <summary>
        /// Makes no change to the job's settings.
        /// </summary>
        public bool UpdatePluginSettings()
        {
            return false;
        }
        #endregion RefactoredPluginConverter

        #endregion


    }
}
