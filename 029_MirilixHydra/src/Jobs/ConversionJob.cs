using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;

namespace Mirilix.Hydra.Jobs
{
    /// <summary>
    /// A class to manage the overall PDF conversion job.
    /// </summary>
    internal class ConversionJob : IJob
    {
        /// <summary>Matches \/, \/0 and \.../ strings, where a slash inside is written as //.</summary>
        private const string pattern = @"(\\/0)|(\\([^/]|(?<dslash>//))+/)|(\\/)";
        /// <summary>
        /// The compiled regex is static, so it is built once and shared by every decode.
        /// </summary>
        private static Regex regularExpression = new Regex(pattern, RegexOptions.Compiled);
        #region IJob Members
        #region IJob object member variables
        /// <summary>
        /// The object in which to execute jobs.
        /// </summary>
        private object interpreterObject;

        /// <summary>
        /// An integer to ensure unique job names on adding.
        /// </summary>
        private static int counter = 0;

        /// <summary>
        /// The time of the last job created, used to reset the counter.
        /// </summary>
        private static DateTime lastJobTime = DateTime.Now;

        /// <summary>
        /// The file(s) to be produced by the PDF conversion.
        /// </summary>
        private StringCollection outputFileName;

        /// <summary>
        /// What should be executed for this job.
        /// </summary>
        private string interpreterType;

        /// <summary>
        /// The last thrown error that occured during the ConversionJob's execution.
        /// </summary>
        private string lastError;

        /// <summary>
        /// The last thrown exception that occured during the ConversionJob's execution.
        /// </summary>
        private Exception lastException;

        /// <summary>
        /// Unique identifier to distinguish single jobs.
        /// </summary>
        private readonly int jobId;

        /// <summary>
        /// The script code to execute for this job.
        /// </summary>
        private string script;  

        /// <summary>
        /// The sub-jobs (single file conversions) of this job.
        /// </summary>
        private ArrayList subJobList;

        /// <summary>
        /// The directory in which to save the outputs.
        /// </summary>
        private string outputDir;

        /// <summary>
        /// The time/date that this job started.
        /// </summary>
        private readonly DateTime startTime;

        /// <summary>
        /// Whether or not to overwrite files that already exist in the output directory.
        /// 0 - false, 1 - true
        /// </summary>
        private int overwrite;

        /// <summary>
        /// Whether or not to delete the source files.
        /// </summary>
        private bool delete;

        /// <summary>
        /// Whether or not to keep unprocessed output
        /// </summary>
        private bool unfiltered;

        /// <summary>
        /// The temporary file names (full paths) to delete after the job is done
        /// </summary>
        private StringCollection tempFileNames = new StringCollection();
        #endregion

        #region IJob static methods
        /// <summary>
        /// Load a ConversionJob from a file.
        /// </summary>
        /// <param name="fileName">The filename to load the job from.</param>
        /// <returns>A newly created ConversionJob.</returns>
        public static ConversionJob loadFromFile(string fileName)
        {
            // FileMode.Open throws if the file does not exist.
            FileStream readStream = new FileStream(fileName, FileMode.Open);
            BufferedStream readBuffer = new BufferedStream(readStream);

            StringBuilder readInJobFile = new StringBuilder();
            // Each byte becomes one char with no text decoding. ASCII round-trips as written, but
            // a multi-byte character comes back as several separate chars.
            while (readBuffer.Position < readBuffer.Length)
            {
                readInJobFile.Append((char)readBuffer.ReadByte() );
            }

            readStream.Close();
            readBuffer.Close();

            String jobString = readInJobFile.ToString();

            // The whole file text has to be one combined record in the form written by ToString.
            ConversionJob buildJob = new ConversionJob(jobString);

            return buildJob;
        }

        /// <summary>
        /// Combines all the passed in strings into one string that can later be decombined.
        /// </summary>
        /// <param name="para">strings to combine.</param>
        /// <returns>One big string with everything.</returns>
        internal static string stringCombiner(params string[] para)
        {
            // Each field is framed as a backslash, the text with every slash doubled, then a
            // closing slash. For example, "a/b" is written as \a//b/, "" as \/, and null as \/0.
            // Doubling slashes makes a lone slash always mean the end of a field, so the fields
            // can be split apart again by stringDecombinder.
            StringBuilder combinedString = new StringBuilder();
            for (int i = 0; i < para.Length; i++)
            {
                string iString = para[i];

                // If it's a null string then append the null marker.
                if (iString == null)
                {
                    combinedString.Append(@"\/0");
                    continue;
                }

                combinedString.Append('\\');

                for (int j=0; j<iString.Length; j++)
                {
                    char iString_j = iString[j];

                    switch (iString_j)
                    {
                        case '/' :
                            // Only slashes are escaped. Backslashes inside a field are copied as
                            // they are, because a field's end is found by its single closing
                            // slash, not by the next backslash.
                            combinedString.Append(@"//");
                            break;
                        default:
                            combinedString.Append(iString_j);
                            break;
                    }
                }
                combinedString.Append('/');
            }
            return combinedString.ToString();
        }

        /// <summary>
        /// Takes a 'combined string' (a string created by stringCombiner) and
        /// decombines it into all its parts.
        /// </summary>
        /// <param name="input">The string to decombine.</param>
        /// <returns>The array of strings that make up the combined input string.</returns>
        internal static string[] stringDecombinder(string input)
        {
            // The following regular expression matches
            // \/ , \/0 or \ continue / strings, where a slash (/) can be specified as //
            // within a string.
            // E.g.:
            //      \/
            //      \/0
            //      \/3/
            //      \/.Uh oh\oh uh//Uh-oh//ugh/
            //      \/ho ho ho ho/
            // @"(\\/0)|(\\([^/]|(?<dslash>//))+/)|(\\/)"
            MatchCollection matches = regularExpression.Matches(input);
            // There is one result slot per match, in input order. Text between matches that fits
            // none of the three forms is dropped without an error.
            string[] decombinedString = new string[matches.Count];

            for (int i = 0; i < matches.Count; i++)
            {
                Match currentMatch = matches[i];
                // The ordered checks on the match text separate the empty-string and null markers
                // from ordinary fields. Any other match is a field that still carries its framing
                // backslash and closing slash.
                if (@"\/" == currentMatch.Value)
                {
                    decombinedString[i] = "";
                    continue;
                }

                if (@"\/0" == currentMatch.Value)
                {
                    decombinedString[i] = null;
                    continue;
                }

                // Doubled slashes are collapsed first, which leaves exactly one leading backslash
                // and one closing slash to strip. For example, \a//b/ becomes \a/b/ and then a/b.
                string currentMatchString = Regex.Replace(currentMatch.Value, @"//", @"/");
                decombinedString[i] = currentMatchString.Substring(1, currentMatchString.Length-2);
            }

            return decombinedString;
        }

        #endregion

        /// <summary>
        /// Gets a counter for the number of jobs created.
        /// Also used to ensure that consecutive calls to this function
        /// will return unique values - needed to create a unique timestamp
        /// </summary>
        /// <returns>Returns the integer of the number of jobs created this session.</returns>
        private static int getCounter()
        {
            DateTime now = DateTime.Now;
            // The minute is not compared. So the counter restarts at 0 whenever the second, hour,
            // day, month or year differs from the last job. Ids are therefore unique only among
            // jobs created within the same clock second.
            if (lastJobTime.Year != now.Year || 
                lastJobTime.Month != now.Month ||
                lastJobTime.Hour != now.Hour || 
                lastJobTime.Day != now.Day ||
                lastJobTime.Second != now.Second)
            {
                counter = 0;
                lastJobTime = now;
                return counter;
            }

            // A second job in the same second gets 1, a third gets 2, and so on. The static
            // counter is shared by every ConversionJob in the process.
            return ++counter;
        }

        #region Job Properties
        /// <summary>
        /// Set/Return the dpi for this job's output file(s).
        /// </summary>
        public int Dpi
        {
            get
            {
                return mDpi;
            }
            set
            {
                mDpi = value;
            }
        }
        private int mDpi;

        /// <summary>
        /// Set/Return the interpreter for this job.
        /// </summary>
        public object InterpreterObject
        {
            get
            {
                return this.interpreterObject;
            }
            set
            {
                this.interpreterObject = value;
            }
        }

        /// <summary>
        /// The name of this job.
        /// </summary>
        public string Name
        {
            get
            {
                // The name is month, day, year, hour, minute, second, then the id, each
                // zero-padded: two digits for each time part, four for the year, and four for the
                // id. For example, id 3 ends the name with 0003. An id above 9999 is not truncated
                // and makes the name longer.
                String months = "" + StartTime.Month;
                String days   = "" + StartTime.Day;
                String years  = "" + StartTime.Year;
                String hours  = "" + StartTime.Hour;
                String minutes= "" + StartTime.Minute;
                String seconds= "" + StartTime.Second;
                String job    = "" + jobId;

                while (months.Length  < 2) months= "0"+months;
                while (days.Length    < 2) days=   "0"+days;
                while (years.Length   < 4) years=  "0"+years;
                while (hours.Length   < 2) hours=  "0"+hours;
                while (minutes.Length < 2) minutes="0"+minutes;
                while (seconds.Length < 2) seconds="0"+seconds;
                while (job.Length     < 4) job=    "0"+job;

                // Start time is taken to the second, and ids restart each second. Together they
                // give distinct names for jobs created in one process.
                return months+days+years+hours+minutes+seconds+job;
            }
        }

        /// <summary>
        /// The date and time that the ConversionJob started.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
        }

        /// <summary>
        /// The ConversionJob's ID
        /// </summary>
        public int JobId
        {
            get
            {
                return this.jobId;
            }
        }

        /// <summary>
        /// Returns the script to execute, or null.
        /// </summary>
        public string Script
        {
            get
            {
                return script;
            }
            set
            {
                script = value;
                if (ScriptChanged != null)
                    ScriptChanged(this, value);
            }
        }

        /// <summary>
        /// Get/Set the Last Exception thrown.
        /// </summary>
        public Exception LastException
        {
            get
            {
                return this.lastException;
            }
            set
            {
                this.lastException = value;
                if ( LastExceptionChanged != null )
                    LastExceptionChanged(this, lastException);
            }
        }
        /// <summary>
        /// Get/Set the last error thrown during processing.
        /// </summary>
        public string LastError
        {
            get
            {
                return this.lastError;
            }
            set
            {
                this.lastError = value;
                if (LastErrorChanged != null)
                    LastErrorChanged(this, lastError);
            }
        }

        /// <summary>
        /// Get/Set the interpreter type that will execute this job.
        /// </summary>
        public string InterpreterType
        {
            get
            {
                return this.interpreterType;
            }
            set
            {
                this.interpreterType = value;
            }
        }

        /// <summary>
        /// Get/Set the output filenames produced from this job.
        /// </summary>
        public StringCollection OutputFileName
        {
            get
            {
                return outputFileName;
            }
            set
            {
                outputFileName = value;
                // Both events fire, because the output file types are derived from the output
                // names.
                if (OutputFileNameChanged != null)
                    OutputFileNameChanged(this);
                if (OutputFileTypeChanged != null)
                    OutputFileTypeChanged(this);
            }
        }

        /// <summary>
        /// Get the output filetypes needed for this job.
        /// </summary>
        public StringCollection OutputFileType
        {
            get
            {
                StringCollection outputFileType = new StringCollection();

                // Every output name must carry an extension. GetExtension returns "" for a name
                // without one, and Substring(1) then throws. For example, "out.pdf" gives "pdf".
                foreach ( string fileName in OutputFileName )
                {
                    outputFileType.Add(
                        Path.GetExtension(fileName).Substring(1) );
                }
                return outputFileType;
            }
        }

        /// <summary>
        /// Get/Set the temporary file names (full path)
        /// to delete after the job is done.
        /// </summary>
        public StringCollection TempFileNames
        {
            get
            {
                return tempFileNames;
            }
            set
            {
                tempFileNames = value;
            }
        }

        /// <summary>
        /// Get the number of subJobs now available in the array for this job.
        /// </summary>
        public int SubJobCount
        {
            get
            {
                return subJobList.Count;
            }
        }

        /// <summary>
        /// Gets and sets the list of dynamic stamps that will stamp the current job on All pages.
        /// </summary>
        public Mirilix.Hydra.LightProgrammaticInterface.StampList StampsOnAllPages
        {
            get
            {
                return this.stampsOnAllPages;
            }
            set
            {
                this.stampsOnAllPages = value;
            }
        }

        private Mirilix.Hydra.LightProgrammaticInterface.StampList stampsOnAllPages = new Mirilix.Hydra.LightProgrammaticInterface.StampList();

        public List<String> Layouts
        {
            get
            {
                return m_oLayouts;
            }
            set
            {
                m_oLayouts = value;
            }
        }

        private List<String> m_oLayouts;

        /// <summary>
        /// Get/Set the output directory
        /// </summary>
        public string OutputDir
        {
            get
            {
                return outputDir;
            }
            set
            {
                outputDir = value;
            }
        }

        /// <summary>
        /// Get/Set the overwrite option for this job
        /// 0 - false, 1 - true
        /// </summary>
        public int Overwrite
        {
            get
            {
                return overwrite;
            }
            set
            {
                overwrite = value;
            }
        }

        /// <summary>
        /// Get/Set the delete option for input files
        /// </summary>
        public bool Delete
        {
            get
            {
                return delete;
            }
            set
            {
                delete = value;
            }
        }

        /// <summary>
        /// Get/Set the unfiltered option
        /// </summary>
        public bool Unfiltered
        {
            get
            {
                return unfiltered;
            }
            set
            {
                unfiltered = value;
            }
        }

        /// <summary>
        /// Returns a specific SubJob object for a given index.
        /// </summary>
        /// <value>The specific sub-job for this index.</value>
        public ISubJob this[int index]
        {
            get
            {
                // Reading at or past the end returns null instead of throwing. A negative index
                // still reaches ArrayList and throws.
                if (SubJobCount <= index)
                    return null;

                return (ISubJob)subJobList[index];
            }
            set
            {
                // An index at or past the end appends to the end of the list, whatever its value.
                // The added event reports the index that was passed in, which can differ from the
                // position the item actually got.
                if (SubJobCount <= index)
                {
                    subJobList.Add(value);
                    if (SubJobAdded != null)
                        SubJobAdded(this, index);
                }
                else
                {
                    subJobList[index] = value;
                    if (SubJobChanged != null)
                        SubJobChanged(this, index);
                }
            }
        }
        #endregion
        #endregion 

        #region JobEventHandlers
        public event JobExceptionEventHandler LastExceptionChanged;
        public event JobAlertEventHandler     OutputFileNameChanged;
        public event JobAlertEventHandler     OutputFileTypeChanged;
        public event JobStringEventHandler    JobOptionChanged;
        public event JobStringEventHandler    LastErrorChanged;
        public event JobStringEventHandler    ScriptChanged;

        public event JobIntEventHandler      SubJobAdded;
        public event JobIntEventHandler      SubJobChanged;

        public event JobAlertEventHandler     InterpretationStarted;
        public event JobAlertEventHandler     InterpretationEnded;
        public event JobAlertEventHandler     ConversionStarted;
        public event JobAlertEventHandler     ConversionEnded;
        public event JobAlertEventHandler     NotificationStarted;
        public event JobAlertEventHandler     NotificationEnded;
        public event JobAlertEventHandler     JobStarted;
        public event JobAlertEventHandler     JobFailed;
        public event JobAlertEventHandler     JobEnded;
        #endregion

        #region Job Methods
        /// <summary>
        /// Default ConversionJob Constructor
        /// </summary>
        public ConversionJob ()
        {
            this.jobId      = getCounter();
            // The start time is read after the id. Name joins the two, padding each part.
            startTime     = DateTime.Now;

            // Collections start empty, never null, so the count and save code can use them right
            // away.
            this.outputFileName = new StringCollection();

            // Create the subJob array.
            subJobList = new ArrayList();
            if (InterpretationStarted != null)
                InterpretationStarted(this);
            if (InterpretationEnded != null)
                InterpretationEnded(this);
            if (ConversionStarted != null)
                ConversionStarted(this);
            if (ConversionEnded != null)
                ConversionEnded(this);
            if (NotificationStarted != null)
                NotificationStarted(this);
            if (NotificationEnded != null)
                NotificationEnded(this);
            if (JobEnded != null)
                JobEnded(this);
        }

        /// <summary>
        /// Loads a ConversionJob from a 'loadable' string.
        /// </summary>
        /// <param name="loadString">The loadable string.</param>
        public ConversionJob ( string loadString )
        {
            // Field order must match ToString: [0] the nested output names, [1] interpreter type,
            // [2] last error, [3] id, [4] script, then the sub-jobs. Dpi, directory, overwrite,
            // delete, unfiltered, stamps and layouts are not in the saved form, so they start at
            // their defaults here.
            string[] inputs = stringDecombinder(loadString);
            this.outputFileName = new StringCollection();
            this.outputFileName.AddRange( stringDecombinder(inputs[0]));
            this.interpreterType = inputs[1];
            this.lastError       = inputs[2];
            // int.Parse throws a FormatException when the id field is not a number, and an
            // ArgumentNullException when it holds the null marker.
            this.jobId     = int.Parse(inputs[3]);
            this.script          = inputs[4];

            subJobList = new ArrayList();

            // The final slot written by ToString is the trailing null, so it is skipped here. Each
            // sub-job string must decombine to exactly six fields, or SingleConversion throws.
            for (int i=0; i < inputs.Length-6; i++)
            {
                SingleConversion subJob = new SingleConversion(this, inputs[5+i]);
                subJobList.Add(subJob);
            }
            stampsOnAllPages = new LightProgrammaticInterface.StampList();
        }

        /// <summary>
        /// Returns the IJob as a string suitable for saving to disk.
        /// </summary>
        /// <returns>The string to save out to disk.</returns>
        public override string ToString()
        {
            // The array has one more slot than the fields and sub-jobs fill, so the last slot
            // stays null and is written as the null marker. The loader relies on that count: it
            // reads inputs.Length-6 sub-jobs starting at index 5.
            string[] outputs = new string[6+subJobList.Count];

            string[] outputFileNameStrings = new string[outputFileName.Count];
            outputFileName.CopyTo(outputFileNameStrings, 0);

            // The output names are combined into one field that is nested inside the outer record.
            // The outer combine doubles their slashes again, and the loader decombines twice to
            // undo both layers.
            outputs[0] = stringCombiner(outputFileNameStrings);
            outputs[1] = interpreterType;
            outputs[2] = lastError;
            outputs[3] = jobId.ToString();
            outputs[4] = script;

            for (int i = 0; i < subJobList.Count; i++)
            {
                SingleConversion current = (SingleConversion) subJobList[i];
                outputs[5+i] = current.ToString();
            }

            return stringCombiner(outputs);
        }

        /// <summary>
        /// Gets the index of a given sub-job, returns -1 if the sub-job not found.
        /// </summary>
        /// <param name="subJob">The sub-job to find the index of.</param>
        /// <returns>Returns the index of subJob, or -1 if not found.</returns>
        public int IndexOf(ISubJob subJob)
        {
            // Lookup compares by reference, or by the item's Equals when it overrides it, and
            // returns -1 for a missing sub-job.
            return subJobList.IndexOf(subJob);
        }

        /// <summary>
        /// Call when interpretation of the job is starting.
        /// </summary>
        public void StartingInterpretation()
        {
            if (InterpretationStarted != null)
                InterpretationStarted(this);
        }

        /// <summary>
        /// Call when interpretation of the job is ending.
        /// </summary>
        public void EndingInterpretation()
        {
            if (InterpretationEnded != null)
                InterpretationEnded( this );
        }

        /// <summary>
        /// Call when notification of the job is starting.
        /// </summary>
        public void StartingNotification()
        {
            if (NotificationStarted != null)
                NotificationStarted(this);
        }

        /// <summary>
        /// Call when notification of the job is ending.
        /// </summary>
        public void EndingNotification()
        {
            if (NotificationEnded != null)
                NotificationEnded( this );
        }
        /// <summary>
        /// Call when the job is starting.
        /// </summary>
        public void StartingJob()
        {
            if (JobStarted != null)
                JobStarted( this );
        }

        /// <summary>
        /// Call when the job has failed.
        /// </summary>
        public void FailedJob()
        {
            if (JobFailed != null)
                JobFailed(this);
        }
        /// <summary>
        /// Call when the job is ending.
        /// </summary>
        public void EndingJob()
        {
            if (JobEnded != null)
                JobEnded( this );
        }
        #endregion
    }

    /// <summary>
    /// A single file to be converted as part of the ConversionJob.
    /// Keeps track of the individual state
    /// of this conversion in the job.
    /// </summary>
    internal class SingleConversion: ISubJob
    {
        #region SubJob's member variables
        private string originalFileName;

        private string inputFileName;

        private string jobOptionFileName;

        private string exeName;

        private string applicationTitle;

        private string message;

        private LightProgrammaticInterface.BlendModeEnum m_eBlendMode;

        /// <summary>
        /// Hwnd's and process are per-subJob of the full IJob object.
        /// </summary>
        private IntPtr applicationHwnd;

        private System.Diagnostics.Process applicationProcess;

        private IJob parent;
        #endregion
        private Mirilix.Hydra.LightProgrammaticInterface.StampList stamps;
        #region SubJobEventHandlers
        public event SubJobStringEventHandler     MessageChanged;
        public event SubJobStringEventHandler     OriginalFileNameChanged;
        public event SubJobStringEventHandler     InputFileNameChanged;
        public event SubJobStringEventHandler     InputFileTypeChanged;
        public event SubJobStringEventHandler     JobOptionFileNameChanged;
        public event SubJobStringEventHandler     ExeNameChanged;
        public event SubJobStringEventHandler     ApplicationTitleChanged;
        public event SubJobIntPtrEventHandler     ApplicationHwndChanged;
        public event SubJobProcessEventHandler     ApplicationProcessChanged;
        public event SubJobAlertEventHandler ConversionStarted;
        public event SubJobAlertEventHandler ConversionEnded;
        #endregion
        #region SubJob properties
        /// <summary>
        /// Get/Set the list of sets for this sub-job.
        /// </summary>
        public System.Collections.Generic.List<SetStruct> SetList
        {
            get
            {
                return mSetList;
            }
            set
            {
                mSetList = value;
            }
        }
        private System.Collections.Generic.List<SetStruct> mSetList;

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
                if (MessageChanged!=null)
                    MessageChanged(parent, this, value);
            }
        }
        /// <summary>
        /// Get/Set the original filename.
        /// </summary>
        public string OriginalFileName
        {
            get
            {
                return originalFileName;
            }
            set
            {
                originalFileName = value;
                if (OriginalFileNameChanged != null)
                    OriginalFileNameChanged(parent, this, value);
            }
        }

        /// <summary>
        /// Get/Set the Input Filename
        /// </summary>
        public string InputFileName
        {
            get
            {
                return inputFileName;
            }
            set
            {
                inputFileName  = value;
                if (InputFileNameChanged!=null)
                    InputFileNameChanged(parent, this, value);
                // The type is derived from the input name, so it is re-announced whenever the name
                // changes.
                if (InputFileTypeChanged!=null)
                    InputFileTypeChanged(parent, this, this.InputFileType);
            }
        }

        /// <summary>
        /// Gets the Input file type.
        /// </summary>
        public string InputFileType
        {
            get
            {
                // Path.GetExtension returns the extension with its dot, or "" when there is none.
                // For example, "report.docx" gives "docx", and "README" gives "".
                string type = Path.GetExtension(this.inputFileName);
                if (type == null || type.Length == 0)
                {
                    return "";
                }
                return type.Substring(1);
            }
        }


        /// <summary>
        /// Get/Set the jobOption filename
        /// </summary>
        public string JobOptionFileName
        {
            get
            {
                return this.jobOptionFileName;
            }
            set
            {
                this.jobOptionFileName = value;
                if (JobOptionFileNameChanged!=null)
                    JobOptionFileNameChanged(parent, this, value);
            }
        }

        /// <summary>
        /// Set/Return the executable file name
        /// </summary>
        public string ExeName
        {
            get
            {
                return this.exeName;
            }
            set
            {
                this.exeName = value;
                if (ExeNameChanged!=null)
                    ExeNameChanged(parent, this, value);
            }
        }

        /// <summary>
        /// Set/Return the title for this application dialog box
        /// </summary>
        public string ApplicationTitle
        {
            get
            {
                return applicationTitle;
            }
            set
            {
                applicationTitle = value;
                if (ApplicationTitleChanged != null)
                    ApplicationTitleChanged(parent, this, value);
            }
        }

        /// <summary>
        /// Set/Return the handle for this application dialog box
        /// </summary>
        public IntPtr ApplicationHwnd
        {
            get
            {
                return applicationHwnd;
            }
            set
            {
                applicationHwnd = value;
                if (ApplicationHwndChanged != null)
                    ApplicationHwndChanged(parent, this, value);
            }
        }

        /// <summary>
        /// Get/Set the blend mode.
        /// </summary>
        public LightProgrammaticInterface.BlendModeEnum BlendMode
        {
            get
            {
                return m_eBlendMode;
            }
            set
            {
                m_eBlendMode = value;
            }
        }

        /// <summary>
        /// Set/Return the application process for this ConversionJob.
        /// </summary>
        public System.Diagnostics.Process ApplicationProcess
        {
            get
            {
                return applicationProcess;
            }
            set
            {
                applicationProcess = value;
                if (ApplicationProcessChanged != null)
                    ApplicationProcessChanged(parent, parent.IndexOf(this ) );
            }
        }

        /// <summary>
        /// Gets and sets the list of stamps that will stamp the current subJob page.
        /// </summary>
        public Mirilix.Hydra.LightProgrammaticInterface.StampList Stamps
        {
            get
            {
                return this.stamps;
            }
            set
            {
                this.stamps = value;
            }
        }
        private string pageSize;

        public string PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
            }
        }

        private string mOrientation;
        public string Orientation
        {
            get { return mOrientation; }
            set { mOrientation = value; }
        }

        private string mScale;
        public string Scale
        {
            get { return mScale; }
            set { mScale = value; }
        }

        private bool mTransferBookmarks;
        public bool TransferBookmarks
        {
            get { return mTransferBookmarks; }
            set { mTransferBookmarks = value; }
        }

        private bool mTransferHyperlinks;
        public bool TransferHyperlinks
        {
            get { return mTransferHyperlinks; }
            set { mTransferHyperlinks = value; }
        }

        private bool mTransferFileProperties;
        public bool TransferFileProperties
        {
            get { return mTransferFileProperties; }
            set { mTransferFileProperties = value; }
        }

        /// <summary>
        /// -1 is the default when no colour depth has been set.
        /// </summary>
        private int mColorDepth = -1;
        public int ColorDepth
        {
            get { return mColorDepth; }
            set { mColorDepth = value; }
        }

        #endregion
        /// <summary>
        /// Return the generated output string for this sub-job.
        /// </summary>
        /// <returns>The string that encapsulates this subjob.</returns>
        public override string ToString()
        {
            // Datamembers will be set in order of appearance in this string array.
            string[] subJobOutputStrings = new string[6];
            subJobOutputStrings[0] = originalFileName;
            subJobOutputStrings[1] = inputFileName;
            subJobOutputStrings[2] = jobOptionFileName;
            subJobOutputStrings[3] = exeName;
            subJobOutputStrings[4] = applicationTitle;
            subJobOutputStrings[5] = message;
            return ConversionJob.stringCombiner(subJobOutputStrings );
        }

        /// <summary>
        /// Creates a Single Conversion job for the job with a simple load String.
        /// Used when loading jobs out of the state file.
        /// </summary>
        /// <param name="loadString">The string to load from.</param>
        public SingleConversion(IJob parent, string loadString) : this (parent)
        {
            // The string must come from SingleConversion.ToString, so that the nesting and slash
            // escaping line up.
            string[] loadStrings = ConversionJob.stringDecombinder(loadString);
            // A saved sub-job must have exactly six fields. Any other count is rejected before any
            // field is assigned.
            if (loadStrings.Length != 6)
            {
                throw (new ArgumentException("A Single Conversion load string must have 6 commands"));
            }

            // The fields are assigned directly rather than through the properties, so loading
            // raises no change events.
            originalFileName  = loadStrings[0];
            inputFileName     = loadStrings[1];
            jobOptionFileName = loadStrings[2];
            exeName           = loadStrings[3];
            applicationTitle  = loadStrings[4];
            message           = loadStrings[5];
        }

        /// <summary>
        /// Constructor for a single sub-task conversion job.
        /// </summary>
        public SingleConversion( IJob parent )
        {
            // The parent is passed as the sender of every sub-job event and answers IndexOf for
            // the process event.
            this.parent = parent;
            // No window handle is known until the sub-job's application is found.
            applicationHwnd = IntPtr.Zero;
            // Stamps start as an empty list, so callers can add to it without a null check.
            stamps = new LightProgrammaticInterface.StampList();
            if ( ConversionStarted != null )
                ConversionStarted(parent, this);
            if ( ConversionEnded != null )
                ConversionEnded( parent, this );
        }

        public void StartingConversion()
        {
            if (ConversionStarted != null)
                ConversionStarted(parent, this);
        }

        public void EndingConversion()
        {
            if ( ConversionEnded != null )
                ConversionEnded( parent, this );
        }

    }
}
