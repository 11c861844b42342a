/*
 * Converts PostScript, PSB and PDF inputs into an output document through the Brewery PsDoc
 * engine, and counts PostScript pages by scanning for page markers. Convert reads the job's
 * options and temporarily rewrites printer-driver registry values. It then adds each input file
 * and its stamps to one PsDoc and saves it on a background thread bounded by a timeout, restoring
 * the registry values in a finally block. The save thread reads its inputs from instance fields
 * set under a lock, and StampCallback, given to the save as its progress callback, runs any
 * handler passed to DoInvoke on one shared STA thread. PreConvert must store the arguments before
 * PostConvert runs the conversion.
 */
using System.Threading;
using System.Collections.Generic;

namespace Mirilix.Converters
{
    using Mirilix.Core.Utilities;
    using System;
    using Mirilix.Brewery;
    using Mirilix.Configuration;
    using Mirilix.Core.Utilities.IO;
    using System.IO;
    using System.Windows.Forms;
    using Mirilix.Core.Utilities.GUI;

    public class PSConverter : MarshalByRefObject, IConverter, IDisposable
    {
        /// <summary>
        /// Progress callback that discards every progress update, never reports aborting, and runs
        /// handlers given to DoInvoke on one STA thread shared by all instances.
        /// </summary>
        private class StampCallback : IProgressCallback
        {
            /// <summary>
            /// Created lazily on the first DoInvoke and then kept and shared by every instance.
            /// </summary>
            private static Mirilix.Core.Utilities.Server.ThreadCommandProcessor s_oTCPStamp;

            /// <summary>
            /// Guards the lazy creation of the shared processor and serializes DoInvoke calls
            /// across all instances.
            /// </summary>
            private static object s_oSyncRoot;

            /// <summary>
            /// True while this instance is inside Execute; a nested DoInvoke on the same instance
            /// then runs the handler directly instead of queueing it to the processor again.
            /// </summary>
            private bool m_bInvoking;

            static StampCallback()
            {
                StampCallback.s_oTCPStamp = null;
                StampCallback.s_oSyncRoot = new object();
            }

            public StampCallback()
                : base()
            {
                this.Result = (int)0x1;
                this.m_bInvoking = false;
                return;
            }

            public void Begin(int minimum, int maximum)
            {
            }

            /// <summary>
            /// The finally resets m_bInvoking even when Execute throws, so later calls go through
            /// the shared processor again.
            /// </summary>
            public void DoInvoke(Mirilix.Core.Utilities.GUI.ProgressCallbackHandler pHandler)
            {
                if (this.m_bInvoking)
                {
                    pHandler.Invoke();
                }
                else
                {
                    lock (StampCallback.s_oSyncRoot)
                    {
                        try
                        {
                            this.m_bInvoking = true;

                            if (StampCallback.s_oTCPStamp == null)
                            {
                                StampCallback.s_oTCPStamp = new Core.Utilities.Server.ThreadCommandProcessor();
                                StampCallback.s_oTCPStamp.RegisterCommand("invoke", StampCallback.InvokeCmd);
                                // Initialize is given ApartmentState.STA, so registered handlers
                                // run on a single-threaded-apartment thread.
                                StampCallback.s_oTCPStamp.Initialize(System.Threading.ApartmentState.STA);
                            }
                            StampCallback.s_oTCPStamp.Execute("invoke", new object[] { pHandler });
                        }
                        finally
                        {
                            this.m_bInvoking = false;
                        }
                    }
                }
                return;
            }

            public void End()
            {
            }

            /// <summary>
            /// Command body run on the processor thread; the handler arrives as the first element
            /// of the array passed to Execute.
            /// </summary>
            private static object InvokeCmd(object[] pParameters)
            {
                ProgressCallbackHandler pHandler = pParameters[0] as ProgressCallbackHandler;
                pHandler.Invoke();
                return null;
            }

            public void Increment(double val)
            {
            }

            public bool IsAborting
            {
                get
                {
                    return false;
                }
            }

            public int Result
            {
                get;
                set;
            }

            public void SetText(string text)
            {
            }

            public void StepTo(double val)
            {
            }
        }

        /// <summary>
        /// Driver name passed to the PsDoc calls and used to load the fallback "Standard Document"
        /// options.
        /// </summary>
        private const string PRINTER_DRIVER = "Printer Driver";

        private const string PS_CONVERTER = "PSConverter";

        private const string DEFAULT_ERROR_STR = "DefaultError";

        private const string SECURITY_ERROR_STR = "SecureFileError";

        /// <summary>
        /// Value names under REG_KEY_PRINTER_DRIVER in the current user's hive: ColorDepth and
        /// PromptForFileName are restored in a finally block, DeleteSourcePs is set to "0" for
        /// stapler creators, and SaveAsFolder is deleted when the user cancels.
        /// </summary>
        private const string REG_PROMPT_FOR_FILENAME = "PromptForFileName";
        private const string REG_OPEN_IN_VIEWER = "OpenInViewer";
        private const string REG_COLOR_DEPTH = "ColorDepth";
        private const string REG_DELETE_SOURCE_PS = "DeleteSourcePs";
        private const string REG_SAVE_AS_FOLDER = "SaveAsFolder";
        private const string PLATFORM_KEY = @"Software\Mirilix Software\";

        private int m_iColorDepth;

        /// <summary>
        /// Output extensions with their first character removed, filled once by the static
        /// constructor and shared by every instance and the factory.
        /// </summary>
        private static List<string> s_supportedFileTypes;

        /// <summary>
        /// Accepted input extensions without dots; the factory reads this list directly.
        /// </summary>
        internal static List<string> inputTypes;

        /// <summary>
        /// Full registry path of the printer-driver settings, built in the static constructor
        /// because it depends on the brand's product year.
        /// </summary>
        private static readonly string REG_KEY_PRINTER_DRIVER;

        public string ClassName
        {
            get
            {
                return PS_CONVERTER;
            }
        }

        /// <summary>
        /// Opens the file read-only while allowing other readers and returns the marker count from
        /// numOfPagesInPSForward; the using block closes the file even if the scan throws.
        /// </summary>
        private static int numOfPagesInPS(string filename)
        {
            using (var inputFs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var retVal = numOfPagesInPSForward(inputFs);
                inputFs.Close();

                return retVal;
            }
        }

        /// <summary>
        /// Counts page markers byte by byte through an 8 KB buffer with a state machine whose
        /// states step through "(", "%", "%", "[", "P", "a", "g", "e", ":", space, one or more
        /// digits, "]", "%", "%", ")"; each completed sequence adds one. A breaking byte drops to
        /// state 0, except "(" which restarts at state 1, so "((%%[Page: 3]%%)" still counts. For
        /// example "(%%[Page: 12]%%) (%%[Page:x" gives 1; the page numbers themselves are not read.
        /// </summary>
        private static int numOfPagesInPSForward(Stream fileStream)
        {
            var stream = new BufferedStream(fileStream, 8192);

            int match = 0;
            int numberFound = 0;

            // Position and Length are those of the underlying stream, so it must be seekable.
            while (stream.Position < stream.Length)
            {
                int currChar = stream.ReadByte();

                #region CheckPageNumber
                switch (match)
                {
                    case 0:
                        if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 1:
                        if (currChar == (int)'%') match = 101;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    // State 101 matches the second "%" of the opening "%%".
                    case 101:
                        if (currChar == (int)'%') match = 2;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 2:
                        if (currChar == (int)'[') match = 3;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 3:
                        if (currChar == (int)'P') match = 4;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 4:
                        if (currChar == (int)'a') match = 5;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 5:
                        if (currChar == (int)'g') match = 6;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 6:
                        if (currChar == (int)'e') match = 7;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 7:
                        if (currChar == (int)':') match = 8;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 8:
                        if (currChar == (int)' ') match = 9;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    // At least one digit is required; state 10 then loops on further digits until
                    // "]".
                    case 9:
                        if (currChar >= (int)'0' && currChar <= (int)'9') match = 10;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 10:
                        if (currChar >= (int)'0' && currChar <= (int)'9') match = 10;
                        else if (currChar == (int)']') match = 11;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 11:
                        if (currChar == (int)'%') match = 12;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 12:
                        if (currChar == (int)'%') match = 13;
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                    case 13:
                        if (currChar == (int)')')
                        {
                            numberFound++;
                            match = 0;
                        }
                        else if (currChar == (int)'(') match = 1;
                        else match = 0;
                        break;
                }
                #endregion
            }

            return numberFound;
        }

        #region Constructor and destructor

        /// <summary>
        /// Runs once before the type is first used; an exception from the brand lookup or the
        /// Brewery converter here makes every later use raise TypeInitializationException.
        /// </summary>
        static PSConverter()
        {
            REG_KEY_PRINTER_DRIVER = PLATFORM_KEY + Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\Printer Driver";
            inputTypes = new List<string> { "ps", "psb", "pdf" };

            #region Set SupportedFileTypes
            s_supportedFileTypes = new List<string>();
            var factory = new Mirilix.Brewery.Utilities();

            foreach (var fileType in factory.Converter.SupportedFileTypes)
            {
                var ext = (string)factory.Converter.FileExtMap[fileType];
                // Substring(1) drops the first character, so a mapped ".pdf" is stored as "pdf"
                // and compared against dot-free type names.
                s_supportedFileTypes.Add(ext.Substring(1));
            }
            #endregion
        }

        /// <summary>
        /// Held by Convert for the whole background save, so only one save per instance uses the p_
        /// fields at a time.
        /// </summary>
        private readonly object _lockObj = new object();

        #endregion

        /// <summary>
        /// Milliseconds Convert waits for the save thread before aborting it.
        /// </summary>
        private int ghostScriptTimeout;
        private bool silent = true;
        private string m_sCreator;
        #region Convert
        /// <summary>
        /// Hand-off fields read by psDocRunner on the save thread; Convert sets them under _lockObj
        /// just before starting it.
        /// </summary>
        PsDoc p_psDoc;
        PbSaveAsResultEnu p_result3;
        string p_outputFileName;
        JobOptions p_joGlobal;

        /// <summary>
        /// timeOut is in minutes and becomes milliseconds for Thread.Join, e.g. 15 minutes gives 15
        /// * 60 * 1000 = 900000 ms; the int cast drops fractions of a millisecond, and 0 makes Join
        /// return at once.
        /// </summary>
        internal PSConverter(double timeOut, bool pSilent, string pCreator)
            : base()
        {
            ghostScriptTimeout = (int)(timeOut * 60 * 1000);
            silent = pSilent;
            m_sCreator = pCreator;
        }

        public bool SupportsOutputType(string type)
        {
            return OutputTypes().Contains(type);
        }

        internal static List<string> s_OutputTypes()
        {
            return s_supportedFileTypes;
        }

        public List<string> OutputTypes()
        {
            return s_OutputTypes();
        }

        public bool SupportsInputType(string type)
        {
            return InputTypes().Contains(type);
        }

        public List<string> InputTypes()
        {
            return inputTypes;
        }

        /// <summary>
        /// Builds one PsDoc from every input file, adds the job's stamps, saves it on a background
        /// thread and returns the produced output files, or null with j.LastError set when the
        /// save-as name, adding a file or the save fails.
        /// </summary>
        public List<string> Convert(List<string> inputFileNames, string outputFileName, IJob j, int subJobIndex)
        {
            var psDoc = new PsDoc(null, null);

            String iDriver = PRINTER_DRIVER;
            JobOptions outputOptions;
            JobOptions inputOptions;
            PbAddPsFileResultEnu addPsFileResult;
            // This preset stays in place when the save thread times out or throws, and is then
            // handled as a failure because it is not SaveAsSuccessful.
            PbSaveAsResultEnu result1 = (PbSaveAsResultEnu)(-9);
            Thread t = null;
            // Defaults to "PSConverter.dll" unless the sub-job names an executable; it is passed
            // to DoShowSaveAs and appears in the error text.
            string ghostScriptFile = "PSConverter.dll";
            string inputName = "";

            if (j.SubJobs[subJobIndex].ExeName != null)
            {
                ghostScriptFile = j.SubJobs[subJobIndex].ExeName;
            }
            inputName = j.SubJobs[subJobIndex].OriginalFileName;

            IConfiguration config = Configuration.RegistryConfiguration.Create(REG_KEY_PRINTER_DRIVER,Configuration.RegistryConfiguration.RegistryHive.CurrentUser);
            // The original ColorDepth is read before the job's value overwrites it so the finally
            // block can put it back; a job value of -1 keeps the current setting.
            string colorDepth = config.GetString(REG_COLOR_DEPTH);
            if (j.ColorDepth != -1)
            {
                config.SetString(REG_COLOR_DEPTH, j.ColorDepth.ToString());
            }
            m_iColorDepth = j.ColorDepth;

            string promptCheck = null;

            try
            {
                #region Prompt/Delete check for STAPLER
                // A missing PromptForFileName is treated as "1", so after the run it is written
                // back as "1" rather than staying "0".
                promptCheck = config.GetString(REG_PROMPT_FOR_FILENAME);
                if (promptCheck == null)
                {
                    promptCheck = "1";
                }
                // Forced to "0" only around DoShowSaveAs; it is restored right after that call and
                // again in finally.
                config.SetString(REG_PROMPT_FOR_FILENAME, "0");

                // Creators whose name contains "stapler" in any case also get DeleteSourcePs set
                // to "0", which is not restored, and receive only DefaultError in place of
                // detailed error strings.
                if (m_sCreator.IndexOf("stapler", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    config.SetString(REG_DELETE_SOURCE_PS, "0");
                }
                #endregion
                #region Get ShowSaveAs and SetString regkeys
                //use dialog box to get the file to saveas (use false so that we go right into the convert
                bool disposing = false;
                // The options returned here only feed the error message below; they are replaced
                // by the job's options before files are added.
                string saved = psDoc.DoShowSaveAs(null, inputName, iDriver, ghostScriptFile, disposing, out outputOptions);

                if (promptCheck != null)
                {
                    config.SetString(REG_PROMPT_FOR_FILENAME, promptCheck);
                }



                // An empty save-as name falls back to the input name with the output's extension,
                // e.g. input "plan.ps" and output "x.pdf" give "plan.pdf".
                if (saved == null || saved.Length == 0)
                {
                    saved = System.IO.Path.ChangeExtension(inputName, Path.GetExtension(outputFileName));
                }
                // Reached only when ChangeExtension also returns an empty string, as it does for
                // an empty input name.
                if (saved.Length == 0)
                {
                    #region STAPLER SPECIAL
                    if (m_sCreator.IndexOf("stapler", StringComparison.CurrentCultureIgnoreCase) != -1)
                    {
                        j.LastError = DEFAULT_ERROR_STR;
                    }
                    else
                    {
                        j.LastError = "\"\"=ShowSaveAs(null," + inputName + ",\"" + PRINTER_DRIVER + "\"," + ghostScriptFile + ",false,out " + outputOptions.Name + ")";
                    }
                    #endregion
                    return null;
                }

                ISubJob sub = j.SubJobs[subJobIndex];
                if (sub.JobOptionsName != null && sub.JobOptionsApp != null) // loading process is expensive so load only when necessary
                {
                    inputOptions = JobOptions.Load(sub.JobOptionsApp, sub.JobOptionsName);
                }
                else
                {
                    inputOptions = sub.JobOptions;
                }

                // Output options come from the job, falling back to the printer driver's "Standard
                // Document" set; input options fall back to these when the sub-job has none.
                outputOptions = j.JobOptions;
                if (outputOptions == null)
                {
                    outputOptions = JobOptions.Load(PRINTER_DRIVER, "Standard Document");
                }

                if (inputOptions == null)
                {
                    inputOptions = outputOptions;
                }

                // Both are copied so the orientation and page-setup edits below never touch the
                // options owned by the job or sub-job; after the fallback the two copies are
                // separate objects.
                if (inputOptions != null)
                {
                    inputOptions = inputOptions.Copy();
                }

                if (outputOptions != null)
                {
                    outputOptions = outputOptions.Copy();
                }
                // Only watched-folder jobs get the job's DPI and the sub-job's blend mode applied
                // to both option sets.
                if (j.Type == JobType.WatchedFolders)
                {
                    if (inputOptions != null && j != null && sub != null)
                    {
                        ApplyPageSetupSettings(inputOptions, j, sub);
                    }

                    if (outputOptions != null && j != null && sub != null)
                    {
                        ApplyPageSetupSettings(outputOptions, j, sub);
                    }
                }
                #endregion
                #region Addfiles

                for (int i = 0; i < inputFileNames.Count; i++)
                {
                    var inputFilename = inputFileNames[i];

                    // ToLower makes the .pdf check case-insensitive; every other extension is
                    // treated as PostScript and has its PSB metadata loaded.
                    if (inputFilename.ToLower().EndsWith(".pdf"))
                    {
                        addPsFileResult = psDoc.AddPdfFile(inputFilename, inputOptions, false);
                    }
                    else
                    {
                        var psbMetaData = (PSBOptions)PSBOptions.Load(inputFilename);
                        // These orientation changes are made on inputOptions itself, not on the
                        // per-file copy, so an orientation set for one file carries over to every
                        // later file; for the DWF drawing set, a file-name suffix "_3" selects 90
                        // degrees and "_0" selects 0.
                        if (inputOptions != null && inputOptions.Name == "Revu Document.joboptions" && inputOptions.Orient == PbPsOrientationEnu.Auto && psbMetaData.IsLandscape)
                        {
                            inputOptions.Orient = PbPsOrientationEnu.Orientation90;
                        }

                        if (inputOptions != null && inputOptions.Name == "DWF Drawing.joboptions" && Path.GetFileNameWithoutExtension(inputFilename).EndsWith("_3"))
                        {
                            inputOptions.Orient = PbPsOrientationEnu.Orientation90;
                        }
                        else if (inputOptions != null && inputOptions.Name == "DWF Drawing.joboptions" && Path.GetFileNameWithoutExtension(inputFilename).EndsWith("_0"))
                        {
                            inputOptions.Orient = PbPsOrientationEnu.Orientation0;
                        }
                        // Each PostScript file is handed its own copy of the current input
                        // options.
                        JobOptions opt = null;
                        if (inputOptions != null)
                        {
                            opt = inputOptions.Copy();
                        }
                        addPsFileResult = psDoc.AddPsFile(inputFilename, opt);
                    }

                    // Any nonzero result is a failure: its enum name goes into LastError and
                    // Convert returns null, with the finally block still restoring the registry
                    // values.
                    if (addPsFileResult != 0)
                    {
                        string addPsFileErrorMessage = Enum.GetName(typeof(PbAddPsFileResultEnu), addPsFileResult);
                        j.LastError = string.Format("AddPsFile({0},{1})={2}", inputFilename, inputOptions != null ? inputOptions.Name : "", addPsFileErrorMessage);
                        return null;
                    }

                    //add stamps
                    int nPages = 0;
                    // Pages are counted only when there are all-page stamps, because counting
                    // scans the whole file; a file without page markers yields 0 and gets no
                    // all-page stamps.
                    if (j.StampsOnAllPages.Count > 0)
                    {
                        nPages = numOfPagesInPS(inputFilename);
                    }
                    for (int ski = 0; ski < j.StampsOnAllPages.Count; ski++)
                    {
                        var key = j.StampsOnAllPages[ski];
                        var brxFilename = key.BRXFilename;
                        // A missing stamp path is retried in the default stamp folder with the
                        // same file name; if that is missing too, LastError is set but the stamp
                        // is still passed to DoAddBrxStamp2 and the loop goes on.
                        if (!File.Exists(brxFilename))
                        {
                            brxFilename = Path.Combine(Core.Utilities.Stamp.StampUtil.GetDefaultStampFolder(), Path.GetFileName(brxFilename));
                        }
                        if (!File.Exists(brxFilename))
                        {
                            j.LastError = string.Format("Cant find stamp file={0} or file={1}", key.BRXFilename, brxFilename);
                        }
                        // Pages are 1-based, so ri + 1 runs from 1 to nPages; opacity and scale
                        // are percentages turned into fractions, e.g. opacity 50 gives 0.5 and
                        // scale 100 gives 1.0.
                        for (int ri = 0; ri < nPages; ri++)
                        {
                            float opacity = ((float)key.Opacity) / 100.0f;
                            psDoc.DoAddBrxStamp2(brxFilename, ri + 1, (float)key.X, (float)key.Y, opacity, (int)key.BlendMode, (float)key.Rotation, key.StampScale / 100.0f);
                        }
                    }
                    // Sub-job stamps go only on their own page; because they sit inside the file
                    // loop, they are added once for each input file.
                    for (int ski = 0; ski < j.SubJobs[subJobIndex].Stamps.Count; ski++)
                    {
                        StampCore key = j.SubJobs[subJobIndex].Stamps[ski];
                        string brxFilename = key.BRXFilename;
                        if (!File.Exists(brxFilename))
                        {
                            brxFilename = Path.Combine(Core.Utilities.Stamp.StampUtil.GetDefaultStampFolder(), Path.GetFileName(brxFilename));
                        }
                        if (!File.Exists(brxFilename))
                        {
                            j.LastError = string.Format("Cant find stamp file={0} or file={1}", key.BRXFilename, brxFilename);
                        }

                        float opacity = ((float)key.Opacity) / 100.0f;
                        psDoc.DoAddBrxStamp2(brxFilename, key.Page, (float)key.X, (float)key.Y, opacity, (int)key.BlendMode, (float)key.Rotation, key.StampScale / 100.0f);
                    }
                }
                #endregion

                #region Save with a thread
                psDoc.AddCustomInfo("Creator", m_sCreator);

                // Keeps a second Convert on this instance from overwriting the p_ fields while a
                // save thread still reads them.
                lock (_lockObj)
                {
                    t = new Thread(new ThreadStart(psDocRunner));
                    // As a background thread, the save does not keep the process alive on its own.
                    t.IsBackground = true;
                    t.Name = "PSDocRunner";

                    p_psDoc = psDoc;
                    p_outputFileName = outputFileName;
                    p_joGlobal = outputOptions;
                    // p_result3 gets the same preset as result1, so a save that throws leaves a
                    // value treated as failure.
                    p_result3 = (PbSaveAsResultEnu)(-9);
                    try
                    {
                        t.Start();
                        // Lets a listener track the save thread, for example to abort it on
                        // cancel.
                        if (OnThreadCreated != null)
                        {
                            OnThreadCreated(t);
                        }

                        // Join returns false when the timeout passes first; the thread is then
                        // aborted and result1 keeps its preset, so the run counts as a failure.
                        if (t.Join(ghostScriptTimeout))//if it is still running kill it
                        {
                            result1 = p_result3;
                        }
                        else
                        {
                            j.LastError = "Ghostscript took longer than allowed aborting ghostscript.";
                            t.Abort();
                        }
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // If the calling thread is itself aborted while waiting, the save thread
                        // is aborted too and the abort is rethrown.
                        t.Abort();
                        throw;
                    }
                }
                #endregion
            }//end try
            finally
            {
                // Raised even when no thread was created, in which case listeners receive null.
                if (OnThreadCompleted != null)
                {
                    OnThreadCompleted(t);
                }
                if (promptCheck != null)
                {
                    config.SetString(REG_PROMPT_FOR_FILENAME, promptCheck);
                }
                if (colorDepth != null)
                {
                    config.SetString(REG_COLOR_DEPTH, colorDepth);
                }
            }

            // On user cancel the stored SaveAsFolder value is deleted; any failure, including a
            // missing key that leaves regKey null, is swallowed.
            if (result1 == PbSaveAsResultEnu.UserCancel)//cancelled
            {
                #region if the user cancels dont save SaveAsFolder
                try
                {
                    using (var regKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(REG_KEY_PRINTER_DRIVER))
                    {
                        regKey.DeleteValue(REG_SAVE_AS_FOLDER);
                    }
                }

                catch
                {
                }
                #endregion
            }

            // Any result other than success, including the unchanged preset after a timeout, sets
            // LastError to SecureFileError for a secure-file failure or DefaultError otherwise,
            // overwriting any message set earlier in the run.
            if (result1 != PbSaveAsResultEnu.SaveAsSuccessful)
            {
                if (result1 == PbSaveAsResultEnu.ConverterFailedOnSecureFile)
                {
                    j.LastError = SECURITY_ERROR_STR;
                }
                else
                {
                    j.LastError = DEFAULT_ERROR_STR;
                }
                return null;
            }

            List<string> outputFileList = new List<string>();
            // Entries are cast to string as they are copied into a new list.
            for (int index = 0; index < psDoc.OutputFiles.Count; index++)
            {
                string outputFile = (string)psDoc.OutputFiles[index];
                outputFileList.Add(outputFile);
            }
            return outputFileList;
        }
        /// <summary>
        /// Sets the image resolution from the job's DPI and copies the sub-job's blend mode by
        /// casting between the two enums, which relies on them sharing numeric values; None leaves
        /// the options' blend mode as it is.
        /// </summary>
        private void ApplyPageSetupSettings(JobOptions options, IJob job, ISubJob sub)
        {
            options.ImageResolution = job.Dpi;
            if (sub.BlendMode != BlendModeEnumCore.None)
            {
                options.BlendMode = (Mirilix.Brewery.PDFMark.ApBlendModeEnum)sub.BlendMode;
            }
        }

        /// <summary>
        /// Copies the sub-job's PDF post-processing settings only when post-processing is enabled;
        /// otherwise the options keep their current settings.
        /// </summary>
        private void ApplyPostProcessingOptions(JobOptions options, ISubJob job)
        {
            if (job.PostProcessingEnabled)
            {
                options.PDFPostProcess = job.PostProcessingEnabled;
                options.PostProcessPDFVersion = (PdfVersionType)job.PDFVersionType;
                options.PostProcessCombineStripedImages = job.CombineAdjacentImages;
                options.PostProcessFixStripedImageTransparency = job.FixStripedImages;
                options.PostProcessProcessMasks = job.ProcessWipeouts;
                options.PostProcessRemoveTextClipping = job.RemoveTextClipping;
                options.PostProcessSimplifyClippingPaths = job.SimplifyClippingPaths;
                options.PostProcessOptimizeSolidColorImages = job.OptimizeSolidColorImage;
            }
        }

        /// <summary>
        /// Wraps a single input in a list for the multi-file Convert.
        /// </summary>
        public List<string> Convert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
        {
            List<string> inputFileNames = new List<string>();
            inputFileNames.Add(inputFileName);
            return Convert(inputFileNames, outputFileName, job, subJobIndex);
        }

        /// <summary>
        /// Signature shared by OnThreadCreated and OnThreadCompleted, which pass the save thread.
        /// </summary>
        public delegate void ThreadHandler(Thread pThread);

        public event ThreadHandler OnThreadCreated;
        public event ThreadHandler OnThreadCompleted;
        /// <summary>
        /// Body of the save thread: uses the p_ fields Convert set, calls UpdateAppendMode for the
        /// printer driver, and stores SaveAs2's result in p_result3 for Convert to read after Join.
        /// </summary>
        private void psDocRunner()
        {
            try
            {
                StampCallback progress = new StampCallback();

                p_psDoc.UpdateAppendMode(PRINTER_DRIVER);
                p_result3 = p_psDoc.SaveAs2(null, p_outputFileName, PRINTER_DRIVER, p_joGlobal, false, silent, progress, true);
            }
            catch (Exception e)
            {
                // An exception leaves p_result3 at its preset, and the message goes to mJob, the
                // job stored by PreConvert, as DefaultError for stapler creators or the full
                // exception text otherwise.
                if (m_sCreator.IndexOf("stapler", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    mJob.LastError = DEFAULT_ERROR_STR;
                }
                else
                {
                    mJob.LastError = "psDocRunner=" + e.ToString();
                }
            }
        }
        #endregion

        #region Combine

        /// <summary>
        /// Merges several PS or PDF files into outputfilename on the calling thread, without
        /// Convert's timeout, and returns a list holding only outputfilename, or null with
        /// job.LastError set when DoShowSaveAs gives no name.
        /// </summary>
        public List<string> Combine(List<string> filesToCombine, List<JobOptions> fileJobOptions, string outputfilename, IJob job)
        {

            PsDoc psDoc = new PsDoc(null, null);

            JobOptions savedOptions;

            IConfiguration config = Configuration.RegistryConfiguration.Create(REG_KEY_PRINTER_DRIVER, Configuration.RegistryConfiguration.RegistryHive.CurrentUser);

            String colorDepth = config.GetString(REG_COLOR_DEPTH);
            if (job.ColorDepth != -1)
            {
                config.SetString(REG_COLOR_DEPTH, job.ColorDepth.ToString());
            }
            m_iColorDepth = job.ColorDepth;

            String promptCheck = null;
            try
            {
                // Unlike Convert, a missing PromptForFileName is not defaulted here, so nothing
                // restores it and it stays "0" after the run.
                promptCheck = config.GetString(REG_PROMPT_FOR_FILENAME);
                config.SetString(REG_PROMPT_FOR_FILENAME, "0");

                String oFilename = psDoc.DoShowSaveAs(null, outputfilename, PRINTER_DRIVER, "", false, out savedOptions);

                if (promptCheck != null)
                {
                    config.SetString(REG_PROMPT_FOR_FILENAME, promptCheck);
                }

                if (oFilename == null || oFilename.Length == 0)
                {
                        
                    if (m_sCreator.IndexOf("stapler", StringComparison.CurrentCultureIgnoreCase) != -1)
                    {
                        job.LastError = DEFAULT_ERROR_STR;
                    }
                    else
                    {
                        job.LastError = "\"\"=ShowSaveAs(null," + outputfilename + ",\"" + PRINTER_DRIVER + "\",null,false,out " + savedOptions.Name + ")";
                    }

                    return null;
                }

                // fileJobOptions is indexed in step with filesToCombine, so it needs at least as
                // many entries; add results do not stop the loop.
                for (int i = 0; i < filesToCombine.Count; i++)
                {
                    var savedOptions1 = fileJobOptions[i];

                    if (filesToCombine[i].EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var result = psDoc.AddPdfFile(filesToCombine[i], savedOptions1, false);
                    }
                    else
                    {
                        var result = psDoc.AddPsFile(filesToCombine[i], savedOptions1);
                    }
                }

                psDoc.UpdateAppendMode(PSConverter.PRINTER_DRIVER);

                psDoc.AddCustomInfo("Creator", m_sCreator);


                // The save uses p_joGlobal, the output options left by the most recent Convert on
                // this instance, and passes no progress callback.
                PbSaveAsResultEnu result1 = psDoc.SaveAs2(null, outputfilename, PSConverter.PRINTER_DRIVER, p_joGlobal, false, silent, null, true);


            }
            finally
            {
                if (promptCheck != null)
                {
                    config.SetString(REG_PROMPT_FOR_FILENAME, promptCheck);
                }
                if (colorDepth != null)
                {
                    config.SetString(REG_COLOR_DEPTH, colorDepth);
                }
            }

            return new List<string>() { outputfilename };
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }

        #endregion

        #region IConverter Members
        /// <summary>
        /// State for the PreConvert, DoConvert, PostConvert sequence; PreConvert must run first,
        /// since PostConvert and psDocRunner's error path read these fields.
        /// </summary>
        String mInputFileName;
        String mOutputFileName;
        IJob mJob;
        int mSubJobIndex;
        public bool PreConvert(String inputFileName, String outputFileName, IJob job, int subJobIndex)
        {
            mInputFileName = inputFileName;
            mOutputFileName = outputFileName;
            mJob = job;
            mSubJobIndex = subJobIndex;
            return true;
        }
        /// <summary>
        /// All work happens in PostConvert; DoConvert only reports success.
        /// </summary>
        public bool DoConvert()
        {
            return true;
        }
        public List<string> PostConvert()
        {
            return Convert(mInputFileName, mOutputFileName, mJob, mSubJobIndex);
        }
        /// <summary>
        /// No variables are exposed: Get returns null, and Set and UpdatePluginSettings return
        /// false.
        /// </summary>
        public string Get(string variable)
        {
            return null;
        }

        public bool Set(string variable, string value)
        {
            return false;
        }

        public bool UpdatePluginSettings()
        {
            return false;
        }

        public string Name
        {
            get
            {
                return PS_CONVERTER;
            }
        }
        #endregion
    }
}
