/*
 * Converts ps, eps and pdf input files through a PsDoc object. Convert sets several registry
 * values under the current user, chooses job options, adds each input file with its stamps, then
 * runs SaveAs2 on a worker thread bounded by a timeout and returns the files that PsDoc reports.
 * The worker gets its inputs through the p_ fields, which Convert writes under lock(this) just
 * before starting the thread. PreConvert stores its arguments, DoConvert does nothing and
 * PostConvert replays the stored arguments into Convert. For stamps placed on every page, the page
 * count comes from a byte-level scan of each input file.
 */
using System.Windows.Forms;
using System;
using System.Collections.Specialized;
using System.Collections;
using System.IO;
using Mirilix.Brewery;
using FirebirdSql.Data.FirebirdClient;
using System.Data;
using System.Threading;
using Mirilix.Hydra.Tools;
using Mirilix.Hydra.Configuration;
using Mirilix.Hydra.LightProgrammaticInterface;
using Mirilix.Hydra.MisCellaneous;
using SelviDex;
using PBPShared = SelviDex.PushbuttonPub;
using Mirilix.Registration;

namespace Mirilix.Hydra.Conversion.PSConversion {
    internal class PSConverter : IConverter {
        public string ClassName { get { return "PSConverter"; } }

        /// <summary>
        /// Output extensions, filled once by the static constructor and shared by every instance.
        /// </summary>
        private static ArrayList s_supportedFileTypes;
        /// <summary>
        /// Accepted input extensions, written without dots and compared exactly.
        /// </summary>
        internal static ArrayList inputTypes = new ArrayList(new string[] { "ps", "eps", "pdf" });
        /// <summary>
        /// Drops the first character of each mapped extension, so a mapped value such as ".pdf" is
        /// stored as "pdf", the same form as the entries in inputTypes.
        /// </summary>
        static PSConverter(){
            s_supportedFileTypes = new ArrayList();
            Utilities u = new Utilities();
            foreach (pbFileTypeEnu r in u.Converter.SupportedFileTypes) {
                string ext = ((string)u.Converter.FileExtMap[r]);
                s_supportedFileTypes.Add(ext.Substring(1));
            }
        }

        int ghostScriptTimeout;
        /// <summary>
        /// timeOut is in minutes and is stored in milliseconds for Thread.Join; for example 1.5
        /// becomes 1.5 * 60 * 1000 = 90000.
        /// </summary>
        public PSConverter(double timeOut) {
            RegStein regstein = new RegStein();
            ghostScriptTimeout = (int)(timeOut * 60 * 1000);
        }

        /// <summary>
        /// ArrayList.Contains compares strings exactly, so "PDF" or ".pdf" does not match.
        /// </summary>
        public bool SupportsOutputType(System.String type) {
            return OutputTypes().Contains(type);
        }

        /// <summary>
        /// Returns the shared list itself, so a caller that changes the result of OutputTypes()
        /// changes it for every instance.
        /// </summary>
        internal static ArrayList s_OutputTypes() { return s_supportedFileTypes; }
        public ArrayList OutputTypes() {
            return PSConverter.s_OutputTypes();
        }
        public bool SupportsInputType(System.String type) {
            return InputTypes().Contains(type);
        }

        public ArrayList InputTypes() {
            return inputTypes;
        }
        
        /// <summary>
        /// Returns null on failure, with the reason in j.LastError, and otherwise the output file
        /// paths. Most settings come from j[subJobIndex], but ColorDepth and BlendMode are always
        /// taken from j[0].
        /// </summary>
        public StringCollection Convert(StringCollection inputFileNames, System.String outputFileName, IJob j, int subJobIndex){
            PsDoc d = new PsDoc();

            JobOptions jo;

            String exeName = "gswin32c";
            String originalFileName = "";
            String configurationFile = "junk";

            // A null ExeName keeps the default executable name.
            if (j[subJobIndex].ExeName != null) exeName = j[subJobIndex].ExeName;

            originalFileName = j[subJobIndex].OriginalFileName;

            configurationFile = j[subJobIndex].JobOptionFileName;
            // The key paths are passed as a single semicolon-separated list in the current-user
            // hive, and the values set below are written through this configuration.
            IConfiguration root = RegistryConfiguration.Create(@"Software\Adobe\Acrobat Pro\6.0;Software\Adobe\Acrobat Pro\5.0\;Software\Adobe\Acrobat Distiller;Software\Adobe\Distiller;Software\Adobe\Acrobat Distiller\;Software\Adobe\Adobe Distiller\;Software", RegistryConfiguration.RegistryHive.CurrentUser);
            root.SetString("acrobatinfo", "1");
            root.SetString("useoldjobdefaults", "1");
            root.SetString("usecustomjobdefaults", "0");
            // The old curthreads value is kept so the finally block can write it back. It is
            // overwritten only when the first sub-job's ColorDepth is not -1.
            string originalThreads = root.GetString("curthreads");
            if (j[0].ColorDepth != -1) {
                root.SetString("curthreads", j[0].ColorDepth.ToString());
            }
            m_iColorDepth = j[0].ColorDepth;
            // This cast value stands for "no SaveAs result yet". If the worker thread times out or
            // throws, the value is still in place at the erOk check after the finally block, and
            // Convert returns null.
            pbSaveAsResultEnu result3 = (pbSaveAsResultEnu)(-9);
            try {
                bool showSaveAs = false;
                // ShowSaveAs returns the output path and, through jo, a set of job options. When
                // no path comes back, the original name takes the output file's extension; for
                // example C:\in\a.ps with out.pdf gives C:\in\a.pdf.
                System.String outputPath = d.ShowSaveAs(null, originalFileName, "Adobe PDF", exeName, showSaveAs, out jo);
                if (outputPath == null || outputPath.Length == 0) {
                    outputPath = Path.ChangeExtension(originalFileName, Path.GetExtension(outputFileName));
                }
                // Reached only when the fallback is empty as well, such as when originalFileName
                // is empty, which ChangeExtension returns unchanged.
                if (outputPath.Length == 0) {
                    j.LastError = "error calling ShowSaveAs for PS Doc: " + originalFileName + "\n\tExeName=" + exeName + "\n\tjo=" + jo.Name + "\n";
                    return null;
                }
                // Named option sets are tried in a fixed order against the sub-job's option file,
                // and the first one that loads is used. If none loads, jo is used instead.
                JobOptions jobOptions = JobOptions.Load("Adobe PDF", configurationFile);
                if (jobOptions == null)
                    jobOptions = JobOptions.Load("process", configurationFile);
                if (jobOptions == null)
                    jobOptions = JobOptions.Load("manilla (grayscale)", configurationFile);
                if (jobOptions == null)
                    jobOptions = JobOptions.Load("manilla", configurationFile);
                if (jobOptions == null)
                    jobOptions = JobOptions.Load("unadorned", configurationFile);
                if (jobOptions == null)
                    jobOptions = JobOptions.Load("print quality", configurationFile);
                // When ShowSaveAs gave no options, a fixed default options file is loaded as the
                // last fallback.
                if (jo == null)
                    jo = JobOptions.Load("Adobe PDF", @"Mirilix Software\PushbuttonPDF.joboptions");

                if (jobOptions == null)
                    jobOptions = jo;
                // Both option objects are replaced by Copy() results before the job's DPI and
                // blend mode are applied. LineMergeOn is turned on for any blend mode other than
                // Normal.
                if (jobOptions != null) {
                    jobOptions = jobOptions.Copy();
                    jobOptions.ImageResolution = j.Dpi;
                    jobOptions.BlendMode = j[0].BlendMode;
                    jobOptions.LineMergeOn = j[0].BlendMode != BlendModeEnum.Normal;

                }
                if (jo != null) {
                    jo = jo.Copy();
                    jo.BlendMode = j[0].BlendMode;
                    jo.LineMergeOn = j[0].BlendMode != BlendModeEnum.Normal;
                    jo.ImageResolution = j.Dpi;
                }

                pbAddPsFileResultEnu result2;
                // Inputs are added in order. Names ending in ".pdf", compared case-sensitively, go
                // through AddPdfFile with jobOptions, and all other names go through AddPsFile.
                for (int i = 0; i < inputFileNames.Count; i++) {
                    string psInputFile = inputFileNames[i];
                    if (psInputFile.EndsWith(".pdf")) {
                        result2 = d.AddPdfFile(psInputFile, jobOptions);
                    } else {
                        // For the "manilla (grayscale)" set, a base name ending in _01 sets
                        // landscape and one ending in _02 sets portrait. The change is made on
                        // jobOptions itself, so later files with neither suffix keep the last
                        // orientation set.
                        if (jobOptions != null && jobOptions.Name == "manilla (grayscale)" && Path.GetFileNameWithoutExtension(psInputFile).EndsWith("_01"))
                            jobOptions.Orient = pbPsOrientationEnu.Landscape;
                        else if (jobOptions != null && jobOptions.Name == "manilla (grayscale)" && Path.GetFileNameWithoutExtension(psInputFile).EndsWith("_02"))
                            jobOptions.Orient = pbPsOrientationEnu.Portrait;

                        // Each PS file is given a fresh copy of the current options rather than
                        // jobOptions itself.
                        JobOptions tmp = null;
                        if (jobOptions != null)
                            tmp = jobOptions.Copy();

                        result2 = d.AddPsFile(psInputFile, tmp);
                    }
                    // The first file that fails ends the conversion, and the finally block still
                    // restores curthreads.
                    if (result2 != pbAddPsFileResultEnu.erOk) {
                        String error = System.Enum.GetName(typeof(pbAddPsFileResultEnu), result2);
                        j.LastError = "AddPsFile(PS, " + psInputFile + ", " + (jobOptions != null ? jobOptions.Name : "") + ") failed: " + error;
                        return null;
                    }

                    // Pages are counted only when there are all-pages stamps, because the scan
                    // reads the whole file. When the count is zero, the inner loop adds no stamps.
                    int pages = 0;
                    if (j.StampsOnAllPages.Count > 0)
                        pages = numOfPagesInPS(psInputFile);          //Get the page count for each file

                    for (int loop = 0; loop < j.StampsOnAllPages.Count; loop++) {
                        IStamp stamp = j.StampsOnAllPages[loop];

                        String stampName = stamp.BRXFilename;
                        // A stamp file that is not found is looked up by its name in the
                        // Stamps\Custom folder under common application data. If it is still
                        // missing, the code only sets LastError and adds the stamp anyway, and a
                        // later message can overwrite that error.
                        if (!File.Exists(stampName)) {
                            stampName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mirilix Software\PushbuttonPDF\Stamps\Custom\" + Path.GetFileName(stampName);
                        }
                        if (!File.Exists(stampName)) {
                            j.LastError = "Couldn't find the brx file \"" + stamp.BRXFilename + "\" at location \"" + stampName;
                        }

                        // Stamp pages are 1-based, so the indexes 0 to pages-1 become pages 1 to
                        // pages.
                        for (int i1 = 0; i1 < pages; i1++) {
                            d.AddBrxStampEx(stampName, i1 + 1, stamp.X, stamp.Y, stamp.Opacity, (int)stamp.BlendMode, stamp.Rotation);
                        }
                    }
                    // Per-sub-job stamps go on their own Page and are resolved the same way. Both
                    // stamp loops run inside the file loop, so each stamp is added once for every
                    // input file.
                    for (int loop = 0; loop < j[subJobIndex].Stamps.Count; loop++) {
                        IStamp stamp = j[subJobIndex].Stamps[loop];

                        String stampName = stamp.BRXFilename;
                        if (!File.Exists(stampName)) {
                            stampName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mirilix Software\PushbuttonPDF\Stamps\Custom\" + Path.GetFileName(stampName);
                        }
                        if (!File.Exists(stampName)) {
                            j.LastError = "Couldn't find the brx file \"" + stamp.BRXFilename + "\" at location \"" + stampName;
                        }

                        d.AddBrxStampEx(stampName, stamp.Page, stamp.X, stamp.Y, stamp.Opacity, (int)stamp.BlendMode, stamp.Rotation);
                    }
                }

                // Adds a custom info entry that holds a fixed identification string and the
                // version number for 400, the same value that is passed to SaveAs2.
                d.AddCustomInfo("svninfo", "$Id: PSConverter.cs 10668 2008-10-28 18:45:17Z jdoe $    400: " + PBPShared.GetVersionNumber(400));

                // Serializes conversions on this instance, because the p_ fields are the only
                // channel to psDocRunner and a second call would overwrite them.
                lock (this) {
                    Thread psDocRunnerThread = new Thread(new ThreadStart(psDocRunner));
                    p_psDoc = d;
                    p_outputFileName = outputFileName;
                    p_joGlobal = jo;
                    p_result3 = (pbSaveAsResultEnu)(-9);
                    try {
                        psDocRunnerThread.Start();
                        // Join returns false when the timeout expires. The worker is then aborted,
                        // and result3 keeps its "not set" value, so the erOk check fails.
                        if (psDocRunnerThread.Join(ghostScriptTimeout)) {
                            result3 = (pbSaveAsResultEnu)p_result3;
                        } else {
                            j.LastError = "You have reached the conversion timeout. This timeout can be changed in pushbuttonsettings.xml by adjusting the \"pdfConversionTimeout\" to a higher number. (The number is in minutes.)\r\n";
                            psDocRunnerThread.Abort();
                        }
                    } catch (ThreadAbortException e) {
                        psDocRunnerThread.Abort();
                        throw e;
                    }
                }
            } finally {
                // Runs on every exit from the try block, including the early null returns and
                // exceptions.
                if (originalThreads != null) {
                    root.SetString("curthreads", originalThreads);
                }
            }

            if (result3 != pbSaveAsResultEnu.erOk) {
                j.LastError = "SaveAs(" + outputFileName + ", " + (jo != null ? jo.Name : "") + ") returned result=" + result3.ToString();
                return null;
            }

            // Copies each entry that PsDoc lists as output into a new collection.
            StringCollection outputFilesNew = new StringCollection();
            for (int i = 0; i < d.OutputFiles.Count; i++) {
                string outputFile = (string)d.OutputFiles[i];
                outputFilesNew.Add(outputFile);
            }

            return outputFilesNew;
        }

        /// <summary>
        /// Single-file form that wraps the name in a one-item collection.
        /// </summary>
        public StringCollection Convert(string inputFileName, string outputFileName, IJob job, int subJobIndex) {
            StringCollection inputFileNames = new StringCollection();
            inputFileNames.Add(inputFileName);
            return Convert(inputFileNames, outputFileName, job, subJobIndex);
        }

        //PsDoc is not thread safe, so instead run PsDoc methods in a thread so we can kill it and continue on.

        /// <summary>
        /// Helper method for Convert, that calls _psDoc.SaveAs2. This is just
        /// a simple delegate for threading because PsDoc does not seem to be
        /// threadsafe.
        /// </summary>
        private void psDocRunner() {
            // An exception on this thread would never reach Convert, so it is caught here and its
            // text is written to the job stored by PreConvert. p_result3 keeps its "not set"
            // value, so Convert still reports failure.
            try {
                p_result3 = p_psDoc.SaveAs2(null, p_outputFileName, "Adobe PDF", new int[] { 400 }, p_joGlobal, true);
            } catch (Exception e) {
                mJob.LastError = "Exception thrown on new thread: " + e.ToString();
            }
        }

        /// <summary>
        /// Nothing is held between calls except the p_ handoff fields, so there is nothing to
        /// release.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Arguments stored by PreConvert for the later PostConvert call; psDocRunner also writes
        /// exceptions to mJob.
        /// </summary>
        private string mInputFileName;
        private string mOutputFileName;
        private IJob mJob;
        private int mSubJobIndex;
        public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex) {
            mInputFileName = inputFileName;
            mOutputFileName = outputFileName;
            mJob = job;
            mSubJobIndex = subJobIndex;
            return true;
        }

        /// <summary>
        /// All the work happens in PostConvert, so this step always returns true.
        /// </summary>
        public bool DoConvert() {
            return true;
        }

        public StringCollection PostConvert() {
            return Convert(mInputFileName, mOutputFileName, mJob, mSubJobIndex);
        }

        /// <summary>
        /// No variables are supported: Get always returns null and Set always returns false.
        /// </summary>
        public string Get(string variable) {
            return null;
        }

        public bool Set(string variable, string value) {
            return false;
        }

        public string Name { get { return "PSConverter"; } }

        /// <summary>
        /// Handoff fields that Convert writes under lock(this) and psDocRunner reads on the worker
        /// thread.
        /// </summary>
        private Mirilix.Brewery.PsDoc p_psDoc;
        private Mirilix.Brewery.pbSaveAsResultEnu p_result3;
        private string p_outputFileName;
        private Mirilix.Brewery.JobOptions p_joGlobal;

        private int m_iColorDepth;

        /// <summary>
        /// Opens the file read-only while letting other readers share it, and the using block
        /// disposes the stream even if the scan throws.
        /// </summary>
        static private int numOfPagesInPS(string filename) {
            using (FileStream psSourceFileNew = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read)) {

                int totalPageCount = numOfPagesInPSForward(psSourceFileNew);

                psSourceFileNew.Close();

                return totalPageCount;
            }
        }

        /// <summary>
        /// We just need to find out how many pages there are in this
        /// particular PS file
        /// </summary>
        static private int numOfPagesInPSForward(Stream fileStream) {
            int totalPageCount = 0;
            // A state machine counts matches of one fixed byte pattern. States 1, 101 and 2
            // through 13 each expect the next byte of the pattern, state 9 needs one byte in the
            // range 48 to 57, and state 10 accepts more bytes in that range until a 93 arrives. A
            // mismatch returns to state 0, except byte 40, which opens the pattern and so restarts
            // at state 1. For example, the bytes 40 37 37 91 80 97 103 101 58 32 52 53 93 37 37 41
            // pass through states 1 to 13 and add one to the count.
            int state = 0;

            // wrap stream so it doesn't make a billion unnecessary io calls
            BufferedStream psSource = new BufferedStream(fileStream, 8192);

            // Every byte up to the end of the stream is examined, so a match is counted wherever
            // it appears in the file.
            while (psSource.Position < psSource.Length) {
                int newByte = psSource.ReadByte();

                switch (state) {
                    case 0:
                        if (newByte == 40) {
                            state = 1;
                        }
                        break;
                    case 1:
                        if (newByte == 37) {
                            state = 101;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 101:
                        if (newByte == 37) {
                            state = 2;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 2:
                        if (newByte == 91) {
                            state = 3;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 3:
                        if (newByte == 80) {
                            state = 4;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 4:
                        if (newByte == 97) {
                            state = 5;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 5:
                        if (newByte == 103) {
                            state = 6;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 6:
                        if (newByte == 101) {
                            state = 7;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 7:
                        if (newByte == 58) {
                            state = 8;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 8:
                        if (newByte == 32) {
                            state = 9;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 9:
                        if (newByte >= 48 && newByte <= 57) {
                            state = 10;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 10:
                        if (newByte >= 48 && newByte <= 57) {
                            state = 10;
                        } else if (newByte == 93) {
                            state = 11;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 11:
                        if (newByte == 37) {
                            state = 12;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 12:
                        if (newByte == 37) {
                            state = 13;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                    case 13:
                        if (newByte == 41) {
                            // Only a complete match reaches this point, and the return to state 0
                            // makes the next occurrence count separately.
                            totalPageCount++;
                            state = 0;
                        } else if (newByte == 40) {
                            state = 1;
                        } else {
                            state = 0;
                        }
                        break;
                }
            }
            return totalPageCount;
        }
    }
}
