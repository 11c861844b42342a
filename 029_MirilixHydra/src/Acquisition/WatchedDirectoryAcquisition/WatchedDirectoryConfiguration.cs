/*
 * Holds the settings for one watched input directory and loads them from a configuration node. It
 * decides whether a file found there passes the date, exclusion and name filters, and turns each
 * accepted file into a conversion job raised through the NotifyOfJob event. Configure must run
 * first: it fills the filter lists, normalises the input directory, resolves the excluded folders
 * and builds the scan schedule in Intervals. OnNotifyOfJob then uses filtered, which chains the
 * last-write date test, excludedSubFolder and filterMatch, before it copies the stored settings
 * into a ConversionJob with one SingleConversion. Compiled filter regexes are cached in a static
 * table shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Mirilix.Configuration;
using Mirilix.Converters;
using Mirilix.Brewery;
using System.Text.RegularExpressions;
using Mirilix.Hydra.Collections;

namespace Mirilix.Hydra.Acquisition.WatchedDirectoryAcquisition
{
    /// <summary>
    /// Configure fills instances field by field and resets nothing on failure, so a false return
    /// leaves whatever was read before the failure in place.
    /// </summary>
    internal class WatchedDirectoryConfiguration
    {

        // Cache of the compiled regular expressions built from filter strings
        private static Dictionary<string, Regex> regexLookupTable = new Dictionary<string, Regex>();

        /// <summary>
        /// Filters out all files not originally touched/saved after,  modified time
        /// </summary>
        public DateTime dateFilter;

        /// <summary>
        /// Holds the output extension without its leading character once Configure strips it;
        /// Path.ChangeExtension uses it to name the temporary output file.
        /// </summary>
        public string Ext;
        public string PageSize;
        public string Scale;
        public string Orientation;
        /// <summary>
        /// May be empty, relative (resolved beside each input file) or rooted; the output directory
        /// rules in OnNotifyOfJob handle each case differently.
        /// </summary>
        public string OutputDir;
        /// <summary>
        /// After a successful Configure this ends with a backslash, which lets OnNotifyOfJob cut
        /// out the relative file path without a leading separator.
        /// </summary>
        public string Inputdirectory;
        /// <summary>
        /// Never null after Configure: a missing value, or either of two fixed values, is replaced
        /// by one fixed default.
        /// </summary>
        public string State;
        public bool Recursive;
        /// <summary>
        /// Tri-state: 1 and 0 for the two recognised setting values, -1 when the setting is
        /// anything else or missing.
        /// </summary>
        public int Overwrite;
        public bool Delete;
        public bool Bookmarks;
        public bool Properties;
        public bool Hyperlinks;
        public bool MirroredInput;
        public bool ViewOnly;
        /// <summary>
        /// True unless the setting equals one specific value, so a missing setting turns it on.
        /// </summary>
        public bool UseDBFilter;
        /// <summary>
        /// A code from 0 to 4, chosen by the first keyword found in the setting, or -1 when none
        /// match.
        /// </summary>
        public int ColorDepth;
        /// <summary>
        /// Configure sets this to -1, outside the named values, when no usable blend mode is
        /// configured.
        /// </summary>
        public BlendModeEnumCore BlendMode;
        public bool LineMergeOn;
        /// <summary>
        /// Configure sets this to 96 when the setting is missing, empty or not a number.
        /// </summary>
        public int Dpi;

        /// <summary>
        /// Scheduled scans: start time and repeat period, both in ticks
        /// </summary>

        public List<Pair<long, long>> Intervals = new List<Pair<long, long>>();

        /// <summary>
        /// Name, value, plugin and restore entries copied into every SingleConversion built for
        /// this directory.
        /// </summary>
        public List<SetStruct> SetList = new List<SetStruct>();

        /// <summary>
        /// Stamps loaded without a page number; they are attached to the ConversionJob itself.
        /// </summary>
        public List<StampCore> AllPageStamps = new List<StampCore>();
        /// <summary>
        /// Stamps that carry a Page value; they are attached to each SingleConversion.
        /// </summary>
        public List<StampCore> Stamps = new List<StampCore>();

        /// <summary>
        /// Returns true when the file must be skipped. The checks run in order: a last write
        /// earlier than dateFilter, a location under an excluded directory, then the name filters.
        /// A non-empty allow list replaces the deny list entirely: the file must match at least one
        /// allow filter, and deny filters are not consulted. With no allow filters, any matching
        /// deny filter skips the file. dateFilter keeps DateTime.MinValue unless Configure parsed a
        /// date, so the first test then passes every file.
        /// </summary>
        internal bool filtered(string filename)
        {

            DateTime ftime;

            ftime = File.GetLastWriteTime(filename);
            if (ftime < this.dateFilter)
            {
                return true;
            }
            // The count check skips excludedSubFolder's recursion and path work when nothing is
            // excluded.
            if (this.ExcludedDirectories.Count != 0 && this.excludedSubFolder(filename))
            {
                return true;
            }
            if (this.AllowFilter.Count > 0)
            {
                bool match = false;

                foreach (string s in this.AllowFilter)
                {
                    if (filterMatch(s, filename))
                    {
                        match = true;
                        break;
                    }
                }
                if (!match)
                {
                    return true;
                }
            }
            else
            {
                foreach (string s in this.DenyFilter)
                {
                    if (filterMatch(s, filename))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Configure replaces this with a new list when it finds a semicolon-separated setting,
        /// each entry trimmed; the entries are copied into each job's Layouts.
        /// </summary>
        public List<string> Layouts = new List<string>();

        /// <summary>
        /// List of directories that will not be watched or scanned
        /// </summary>
        public List<string> ExcludedDirectories = new List<string>();

        /// <summary>
        /// Accepts a simple wildcard string, e.g. file*.doc, *.pdf
        /// </summary>
        public List<string> DenyFilter = new List<string>();

        /// <summary>
        /// Same as DenyFilter, but with a positive sense.
        /// </summary>
        public List<string> AllowFilter = new List<string>();

        /// <summary>
        /// This function matches a filter to filename given.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="filename"></param>
        /// <returns>true for match, false for no match</returns>
        private static bool filterMatch(string filter, string filename)
        {
            // The filter is split at its last dot into a name part and an extension part. Each
            // part becomes a cached, case-insensitive regex, and both must match, unless a part
            // equals the fixed wildcard value, which switches that check off. For example,
            // 'file*.doc' splits at index 5 into 'file*' and 'doc'.
            bool checkName = true;
            bool checkExt = true;

            // One fixed filter value accepts every file without any parsing.
            if (filter == Demeanor.StringEncryptor.Decrypt("ᒓᒗᒓ"))
            {
                return true;
            }

            string myFilename = Path.GetFileName(filename);
            // Path.GetExtension keeps the leading dot, so the extension pattern is tested against
            // text such as '.doc', while the name pattern is tested against the whole file name,
            // extension included.
            string myFileExt = Path.GetExtension(filename);

            string nametag;
            string exttag;

            int lastDotPos = filter.LastIndexOf('.');
            // A dot at index 0 is not treated as a separator: a filter like '.doc' becomes a name
            // part only and gets the default extension part set in the else branch.
            if (lastDotPos > 0)
            {
                nametag = filter.Substring(0, lastDotPos);
                exttag = filter.Substring(lastDotPos + 1);
            }
            else
            {
                nametag = filter;
                exttag = Demeanor.StringEncryptor.Decrypt("");
            }

            // A name or extension part equal to this fixed value disables that half of the check.
            if (nametag == Demeanor.StringEncryptor.Decrypt("ᒓ"))
            {
                checkName = false;
            }
            if (exttag == Demeanor.StringEncryptor.Decrypt("ᒓ"))
            {
                checkExt = false;
            }

            if (checkName)
            {
                Regex filenameFilter;
                // The table is keyed by the unconverted part, the same key used for lookup, so
                // each distinct filter part is compiled once per process and reused by every
                // instance.
                if (!WatchedDirectoryConfiguration.regexLookupTable.ContainsKey(nametag))
                {
                    string oldNameTag = nametag;
                    // first convert the wildcards into regular expression syntax
                    nametag = nametag.Replace(Demeanor.StringEncryptor.Decrypt("ᒓ"), Demeanor.StringEncryptor.Decrypt("ᓄᓇᒗᓆᒓ"));
                    nametag = nametag.Replace(Demeanor.StringEncryptor.Decrypt("ᒨ"), Demeanor.StringEncryptor.Decrypt("ᓄᓇᒗᓆ"));
                    // then parse it as a Regex

                    filenameFilter = new Regex(nametag,
                        RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    WatchedDirectoryConfiguration.regexLookupTable[oldNameTag] = filenameFilter;
                }
                else
                {
                    filenameFilter = regexLookupTable[nametag];
                }

                // Regex.IsMatch succeeds when the pattern is found anywhere in the file name.
                if (!filenameFilter.IsMatch(myFilename))
                {
                    return false;
                }
            }

            if (checkExt)
            {
                // An empty extension part, as from a filter ending in a dot such as 'readme.',
                // accepts only files that have no extension.
                if (exttag.Length == 0)
                {

                    if (myFileExt.Length != 0)
                    {
                        return false;
                    }
                }
                else
                {
                    Regex extFilter;
                    // Name and extension parts share one cache; both go through the same wildcard
                    // conversion, so equal text yields the same regex whichever part it came from.
                    if (!WatchedDirectoryConfiguration.regexLookupTable.ContainsKey(exttag))
                    {
                        string oldexttag = exttag;
                        // first convert the wildcards into regular expression syntax
                        exttag = exttag.Replace(Demeanor.StringEncryptor.Decrypt("ᒓ"), Demeanor.StringEncryptor.Decrypt("ᓄᓇᒗᓆᒓ"));
                        exttag = exttag.Replace(Demeanor.StringEncryptor.Decrypt("ᒨ"), Demeanor.StringEncryptor.Decrypt("ᓄᓇᒗᓆ"));
                        // then parse it as a Regex
                        extFilter = new Regex(exttag, 
                            RegexOptions.IgnoreCase | RegexOptions.Compiled);
                        WatchedDirectoryConfiguration.regexLookupTable[oldexttag] = extFilter;

                    }
                    else
                    {
                        extFilter = regexLookupTable[exttag];
                    }

                    if (!extFilter.IsMatch(myFileExt))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        // Returns true if the filename path is a subfolder of any of the
        // exclude directorys. returns false if the File isn't on a subdirectory of any of the 
        // excluded directories, or if an error occurs in evaluation of the inclusion.
        private bool excludedSubFolder(string filename)
        {

            try
            {
                if (filename == null || filename.Length == 0)
                {
                    return false;
                }
                // The walk starts from the file's folder, and each recursive call passes that
                // folder back in, so the next level tests its parent.
                string path = System.IO.Path.GetDirectoryName(filename);
                bool continueSearch = false;
                foreach (string s in this.ExcludedDirectories)
                {
                    if (System.String.Compare(path, System.IO.Path.GetFullPath(s),
                        System.StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return true;
                    }
                    // Look for a subdirectory of the excluded Directories
                    if (path.ToLower().StartsWith(System.IO.Path.GetFullPath(s).ToLower()))
                    {
                        continueSearch = true;
                    }
                }
                // A prefix match is only a hint, since 'C:\in\skipper' starts with 'C:\in\skip'.
                // The recursion climbs one folder at a time until a folder equals an excluded one
                // or no excluded path is a prefix any more. With 'C:\in\skip' excluded,
                // 'C:\in\skip\a\b.doc' tests 'C:\in\skip\a' (prefix), then 'C:\in\skip' (equal,
                // true), while 'C:\in\skipper\x.doc' tests 'C:\in\skipper' (prefix), then 'C:\in'
                // (neither, false).
                if (continueSearch)
                {
                    return this.excludedSubFolder(path);
                }
                return false;
            }
            catch
            {
                // The file then goes on to the name filters as if it were outside every excluded
                // folder.
                return false;
            }
        }


        /// <summary>
        /// Receives each finished ConversionJob. With no subscriber, OnNotifyOfJob does nothing at
        /// all, not even deleting trigger files.
        /// </summary>
        public event AcquisitionJobEventHandler NotifyOfJob;

        /// <summary>
        /// Call this function to notify that a job should be created, using the standard
        /// settings for this watched directory configuration.
        /// </summary>
        /// <param name="filename">The name of the file in the input directory.</param>

        public void OnNotifyOfJob(string filename)
        {
            // Ordinary notifications always go through the filters and the hidden-file check.
            OnNotifyOfJob(filename, false);
        }

        /// <summary>  Call this function to notify that a job should be created, using the standard
        /// settings for this watched directory configuration.  This function also allows filters
        /// to be ignored with the forced parameter.
        /// </summary>
        /// <param name="filename">The name of the file in the input directory.</param>
        /// <param name="forced">If set to true, it will ignore extension and date filters.</param>
        public void OnNotifyOfJob(string filename, bool forced)
        {
            // Any exception escaping the steps below is logged and swallowed, so the caller never
            // sees a failure and no job is raised.
            try
            {
                if (NotifyOfJob != null)
                {
                    // A trigger file requests a forced resubmission of the original file
                    if (string.Compare(Path.GetExtension(filename), Demeanor.StringEncryptor.Decrypt("ᒗᓗᓘᓠ"), true) == 0)
                    {
                        // A file with the trigger extension is deleted, and the file it names, its
                        // own path minus the last four characters, is resubmitted with forced set,
                        // so that file skips the filters and the hidden check. If the trigger file
                        // is missing or cannot be deleted, nothing is resubmitted.
                        if (!File.Exists(filename))
                        {
                            return;
                        }
                        try
                        {
                            // Remove the trigger file
                            File.Delete(filename);
                            // Fix for bug 11487, resubmit the file named by the trigger.
                            // Pass force flag to make filters pass.
                            this.OnNotifyOfJob(filename.Substring(0, filename.Length - 4), true);
                        }
                        catch
                        {
                        }
                        return;
                    }

                    // Bug 15865: Auto generated ignores
                    if (string.Compare(Path.GetExtension(filename), Demeanor.StringEncryptor.Decrypt("ᒗᓍᓎᓗᓢ"), true) == 0)
                    {
                        // Files carrying the ignore extension never become jobs, and neither does
                        // any file that has a companion named as the file plus that extension;
                        // this check also runs for forced calls.
                        return;
                    }
                    if (File.Exists(filename + Demeanor.StringEncryptor.Decrypt("ᒗᓍᓎᓗᓢ")))
                    {
                        return;
                    }

                    // If this happened not due to a forced scan, make sure
                    // filters apply
                    if (!forced)
                    {
                        // Forced calls skip this block entirely, including the date filter.
                        if (this.filtered(filename))
                        {
                            return;
                        }


                        // Bug 17598
                        // Check if file hidden - this situation occurs in InDesign when saving a file,
                        // before the file is completely written. Since InDesign will modify the
                        // file hidden state after nix'ing the hidden flag, we should not ignore
                        // the file
                        try
                        {
                            if((File.GetAttributes(filename) & FileAttributes.Hidden) == FileAttributes.Hidden)
                                return;
                        }
                        catch (Exception)
                        {
                            // If the attributes cannot be read, for example because the file
                            // vanished, the notification is also dropped.
                            return;
                        }
                    }

                    // Called with the file and a value of 60000 before any job object exists; an
                    // exception from it ends the notification through the outer catch.
                    HydraServer.SecureFileRead(filename, 60000);
                    // Create a Job
                    ConversionJob c;
                    c = new ConversionJob();
                    // Stamps in AllPageStamps go onto the job, while those in Stamps go onto the
                    // SingleConversion built further down.
                    foreach (StampCore s in AllPageStamps)
                    {
                        c.StampsOnAllPages.Add(s);
                    }

                    string tmpfile;
                    string tempOutput;

                    // Defensively code for filename containing special chars.
                    try
                    {
                        // The output name is the input file's name with Ext as its extension,
                        // placed in a fixed subfolder of the system temp path. If Path.Combine
                        // rejects the name, a fixed format string builds a similar path from the
                        // temp path and the same file name.
                        tempOutput = Path.Combine(Path.GetTempPath(), Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ"));
                        tmpfile = Path.Combine(tempOutput, Path.ChangeExtension(Path.GetFileName(filename), this.Ext));
                        c.OutputFileName.Add(tmpfile);
                    }
                    catch
                    {
                        c.OutputFileName.Add(string.Format(Demeanor.StringEncryptor.Decrypt("ᓤᒙᓦᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅᓤᒚᓦ"), Path.GetTempPath(),  
                            Path.ChangeExtension(Path.GetFileName(filename),this.Ext)));
                    }

                    // Every job built here gets the same fixed interpreter type.
                    c.InterpreterType = Demeanor.StringEncryptor.Decrypt("ᒷᒲ");
                    c.Dpi = this.Dpi;
                    // The job's default layouts are cleared so that only this directory's layouts
                    // apply.
                    c.Layouts.Clear();
                    foreach (String s in this.Layouts)
                    {
                        c.Layouts.Add(s);
                    }

                    // Only files under Inputdirectory get a job; for any other file the error text
                    // is set on a job that is then dropped without being raised. Because
                    // Inputdirectory ends with a backslash, a sibling folder such as 'C:\input'
                    // does not pass for 'C:\in\'.
                    if (!filename.StartsWith(this.Inputdirectory, StringComparison.InvariantCultureIgnoreCase))
                    {
                        c.LastError = Demeanor.StringEncryptor.Decrypt("ᒯᓒᓕᓎᒉᓒᓗᓙᓞᓝᒉᓙᓊᓝᓑᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓖᓊᓝᓌᓑᒉᓒᓗᓙᓞᓝᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒕᒉᓊᓋᓘᓛᓝᓒᓗᓐᒉᓌᓘᓗᓟᓎᓛᓜᓒᓘᓗ");
                        return;
                    }

                    // With Inputdirectory 'C:\in\' and file 'C:\in\a\b.doc', relfile is 'a\b.doc'.
                    string relfile = filename.Substring(this.Inputdirectory.Length);

                    // Destination directory determination
                    if ((this.OutputDir != null)
                        && (this.OutputDir.Length > 0)
                        && !Path.IsPathRooted(this.OutputDir))
                    {
                        // A non-empty relative OutputDir means a subfolder next to each input
                        // file: OutputDir 'conv' gives 'C:\in\a\conv' for 'C:\in\a\b.doc'.
                        c.OutputDir = Path.GetDirectoryName(filename) + Path.DirectorySeparatorChar +
                            this.OutputDir;
                    }
                    else if (this.MirroredInput)
                    {
                        // OutputDir is null, empty or rooted when this branch is reached.
                        // Mirroring keeps the file's folder relative to Inputdirectory: a rooted
                        // 'C:\out' gives 'C:\out\a', and null gives the bare relative 'a'.
                        if (this.OutputDir == null)
                        {
                            c.OutputDir = Path.GetDirectoryName(relfile);
                        }
                        else
                        {
                            c.OutputDir = this.OutputDir + Path.DirectorySeparatorChar
                                + Path.GetDirectoryName(relfile);
                        }
                    }
                    else if (this.OutputDir == null || this.OutputDir.Length == 0)
                    {
                        // Without an OutputDir, recursive watches write beside each file and flat
                        // watches write into the input directory.
                        if (this.Recursive)
                        {
                            c.OutputDir = Path.GetDirectoryName(filename);
                        }
                        else
                        {
                            c.OutputDir = this.Inputdirectory;
                        }
                    }
                    else
                    {
                        // A rooted OutputDir without mirroring collects all output in that one
                        // folder.
                        c.OutputDir = this.OutputDir;
                    }

                    // When the root of the chosen output folder does not exist, the file is
                    // dropped without any log entry.
                    if (!Directory.Exists(Directory.GetDirectoryRoot(c.OutputDir))) 
                        return;
                    c.Overwrite = this.Overwrite;
                    c.Delete = this.Delete;
                    // Unfiltered tells the job whether the filters were bypassed for this file.
                    c.Unfiltered = forced;
                    c.FilterFromDB = this.UseDBFilter;
                    c.ColorDepth = this.ColorDepth;
                    c.ViewOnly = this.ViewOnly;
                    // Each job carries exactly one SingleConversion holding the per-file settings;
                    // its input name and original name are both the watched file's path.
                    SingleConversion sc = new SingleConversion(c);
                    sc.Stamps.AddRange(this.Stamps);
                    sc.InputFileName = filename;

                    sc.OriginalFileName = filename;

                    sc.JobOptions = null;
                    sc.PageSize = this.PageSize;
                    sc.BlendMode = this.BlendMode;
                    sc.LineMergeOn = this.LineMergeOn;
                    sc.Orientation = this.Orientation;
                    sc.Scale = this.Scale;
                    sc.TransferFileProperties = this.Properties;
                    sc.TransferHyperlinks = this.Hyperlinks;
                    sc.TransferBookmarks = this.Bookmarks;
                    sc.SetList.AddRange(this.SetList);
                    c.SubJobs.Add(sc);
                    // The event runs subscribers synchronously on this thread, so an exception
                    // from a subscriber is caught and logged by the handler below.
                    NotifyOfJob(c);
                }
            }
            catch (Exception e)
            {
                Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"), 
                    Demeanor.StringEncryptor.Decrypt("ᒸᓗᒷᓘᓝᓒᓏᓢᒸᓏᒳᓘᓋ"), e);
            }
        }

        /// <summary>
        /// Fills this instance from one directory configuration node. It returns false on the first
        /// fatal problem: no input directory, no usable extension, an input directory that cannot
        /// be created, or any exception. Most lists are appended to rather than reset, so calling
        /// it twice on one instance duplicates filters, stamps, sets, exclusions and intervals.
        /// Caller-supplied filters come before the node's own entries.
        /// </summary>
        public bool Configure(IConfiguration dirConf,
            List<string> allowFilter, List<string> denyFilter, string baseDirectory)
        {
            try
            {
                this.AllowFilter.AddRange(allowFilter);
                this.DenyFilter.AddRange(denyFilter);

                foreach (IConfiguration ic in dirConf.SubConfigurations(Demeanor.StringEncryptor.Decrypt("ᓊᓕᓕᓘᓠ")))
                {
                    this.AllowFilter.Add(ic.DefaultString);
                }

                foreach (IConfiguration ic in dirConf.SubConfigurations(Demeanor.StringEncryptor.Decrypt("ᓍᓎᓗᓢ")))
                {
                    this.DenyFilter.Add(ic.DefaultString);
                }

                this.Inputdirectory = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓒᓗᓙᓞᓝᓍᓒᓛᓎᓌᓝᓘᓛᓢ"));
                this.Ext = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓎᓡᓝᓎᓗᓜᓒᓘᓗ"));

                // An unparsable date is logged and leaves dateFilter unchanged, so the date filter
                // stays off instead of failing Configure.
                string dStr = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓍᓊᓝᓎᓏᓒᓕᓝᓎᓛ"));
                if (dStr != null && dStr.Length > 0)
                {
                    try
                    {
                        this.dateFilter = DateTime.Parse(dStr);
                    }
                    catch (System.Exception e)
                    {
                        Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"),
                            Demeanor.StringEncryptor.Decrypt("ᒬᓘᓗᓏᓒᓐᓞᓛᓎ"), Demeanor.StringEncryptor.Decrypt("ᒋ") + dStr + 
                            Demeanor.StringEncryptor.Decrypt("ᒋᒉ") + e.ToString());
                    }
                }

                // Each boolean setting is true only on an exact match with one fixed string; any
                // other text, or a missing value, gives false.
                this.MirroredInput = (dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓖᓒᓛᓛᓘᓛᓎᓍᓒᓗᓙᓞᓝ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                this.OutputDir = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓘᓞᓝᓙᓞᓝᓍᓒᓛᓎᓌᓝᓘᓛᓢ"));
                this.PageSize = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓙᓊᓐᓎᓜᓒᓣᓎ"));
                this.Orientation = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓘᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"));
                this.Scale = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓜᓌᓊᓕᓎ"));
                this.Bookmarks = (dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓋᓘᓘᓔᓖᓊᓛᓔᓜ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                this.Properties = (dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓙᓛᓘᓙᓎᓛᓝᓒᓎᓜ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                this.Hyperlinks = (dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓑᓢᓙᓎᓛᓕᓒᓗᓔᓜ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                this.ViewOnly = (dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓟᓒᓎᓠᓘᓗᓕᓢᓖᓘᓍᓎ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                this.LineMergeOn =( dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓕᓒᓗᓎᒶᓎᓛᓐᓎᒸᓗ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                // The comparison is negated: the database filter is on unless the setting equals
                // one fixed value, so it defaults to on.
                this.UseDBFilter =!( dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓏᓒᓕᓝᓎᓛᒯᓛᓘᓖᒭᒫ")) == Demeanor.StringEncryptor.Decrypt("ᓏᓊᓕᓜᓎ"));

                string overwrite = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓘᓟᓎᓛᓠᓛᓒᓝᓎ"));
                if (overwrite == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"))
                {
                    this.Overwrite = 1;
                }
                else if (overwrite == Demeanor.StringEncryptor.Decrypt("ᓏᓊᓕᓜᓎ"))
                {
                    this.Overwrite = 0;
                }
                else
                {
                    this.Overwrite = -1;
                }

                // 96 stays when the setting is empty or not numeric; if GetString returns null,
                // reading Length throws, the exception is caught, and 96 also stays.
                this.Dpi = 96;
                try
                {

                    string dpi = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓍᓙᓒ"));
                    if (dpi.Length > 0)
                    {
                        this.Dpi = Int32.Parse(dpi);
                    }
                }
                catch (System.Exception e)
                {
                    e.ToString();
                }

                // Each sub-entry becomes a stamp that is added to the list before its fields are
                // read. Blend mode is tried as an integer, then as an enum name; if both fail, a
                // debug message is logged and the stamp keeps its default blend mode. Exceptions
                // from the other reads are not caught here and make Configure return false.
                foreach (IConfiguration v in dirConf.SubConfigurations(Demeanor.StringEncryptor.Decrypt("ᒼᓝᓊᓖᓙᒪᓕᓕ")))
                {
                    StampCore tmpStamp = new StampCore();
                    this.AllPageStamps.Add(tmpStamp);
                    tmpStamp.BRXFilename = v.GetString(Demeanor.StringEncryptor.Decrypt("ᒫᒻᓁ"));
                    tmpStamp.Opacity = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓘᓙᓊᓌᓒᓝᓢ"));

                    try
                    {
                        try
                        {
                            tmpStamp.BlendMode = (BlendModeEnumCore)v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓋᓕᓎᓗᓍᒶᓘᓍᓎ"));
                        }
                        catch
                        {
                            tmpStamp.BlendMode = (BlendModeEnumCore)Enum.Parse(typeof(BlendModeEnumCore),
                                v.GetString(Demeanor.StringEncryptor.Decrypt("ᓋᓕᓎᓗᓍᒶᓘᓍᓎ")));
                        }
                    }
                    catch
                    {
                        Logger.SysLog.Debug(Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"), 
                            Demeanor.StringEncryptor.Decrypt("ᒬᓘᓗᓏᓒᓐᓞᓛᓎ"), Demeanor.StringEncryptor.Decrypt("ᒹᓛᓘᓋᓕᓎᓖᒉᓠᓒᓝᓑᒉᒼᓝᓊᓖᓙᒉᓋᓕᓎᓗᓍᒉᓖᓘᓍᓎᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒗ"));
                    }

                    tmpStamp.Rotation = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓛᓘᓝᓊᓝᓒᓘᓗ"));
                    tmpStamp.X = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓡ"));
                    tmpStamp.Y = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓢ"));


                }

                // Page-specific stamps are read the same way and also take a Page number.
                foreach (IConfiguration v in dirConf.SubConfigurations(Demeanor.StringEncryptor.Decrypt("ᒼᓝᓊᓖᓙ")))
                {
                    StampCore tmpStamp = new StampCore();
                    this.Stamps.Add(tmpStamp);
                    tmpStamp.BRXFilename = v.GetString(Demeanor.StringEncryptor.Decrypt("ᒫᒻᓁ"));
                    tmpStamp.Opacity = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓘᓙᓊᓌᓒᓝᓢ"));

                    try
                    {
                        try
                        {
                            tmpStamp.BlendMode = (BlendModeEnumCore)v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓋᓕᓎᓗᓍᒶᓘᓍᓎ"));
                        }
                        catch
                        {
                            tmpStamp.BlendMode = (BlendModeEnumCore)Enum.Parse(typeof(BlendModeEnumCore),
                                v.GetString(Demeanor.StringEncryptor.Decrypt("ᓋᓕᓎᓗᓍᒶᓘᓍᓎ")));
                        }
                    }
                    catch
                    {
                        Logger.SysLog.Debug(Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"),
                             Demeanor.StringEncryptor.Decrypt("ᒬᓘᓗᓏᓒᓐᓞᓛᓎ"), Demeanor.StringEncryptor.Decrypt("ᒹᓛᓘᓋᓕᓎᓖᒉᓠᓒᓝᓑᒉᒼᓝᓊᓖᓙᒉᓋᓕᓎᓗᓍᒉᓖᓘᓍᓎᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒗ"));
                    }

                    tmpStamp.Rotation = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓛᓘᓝᓊᓝᓒᓘᓗ"));
                    tmpStamp.X = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓡ"));
                    tmpStamp.Y = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓢ"));
                    tmpStamp.Page = v.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓙᓊᓐᓎ"));
                }

                // Each set entry yields one SetStruct; restore is true only on an exact match with
                // the fixed string.
                foreach (IConfiguration v in dirConf.SubConfigurations(Demeanor.StringEncryptor.Decrypt("ᓜᓎᓝ")))
                {
                    SetStruct tmpSet = new SetStruct();
                    tmpSet.name = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓗᓊᓖᓎ"));
                    tmpSet.value = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓟᓊᓕᓞᓎ"));
                    tmpSet.plugin = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓙᓕᓞᓐᓒᓗ"));
                    tmpSet.restore = (v.GetString(Demeanor.StringEncryptor.Decrypt("ᓛᓎᓜᓝᓘᓛᓎ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                    SetList.Add(tmpSet);
                }


                string Tmp = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓕᓊᓢᓘᓞᓝ"));
                if (Tmp != null && Tmp != Demeanor.StringEncryptor.Decrypt(""))
                {
                    // The setting is split on ';' and each entry trimmed, so 'A; B' yields 'A' and
                    // 'B'; empty entries from doubled separators are kept.
                    this.Layouts = new List<string>(Tmp.Split(';'));

                    for (int i = 0; i < Layouts.Count; i++)
                    {
                        Layouts[i] = Layouts[i].Trim();
                    }
                }


                // Validation happens after everything above was read, so a failure here still
                // leaves those values on the instance.
                if (this.Inputdirectory == null)
                {
                    Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒪᓌᓚᓞᓒᓛᓎᓛ"), 
                        Demeanor.StringEncryptor.Decrypt("ᒬᓘᓗᓏᓒᓐᓞᓛᓎ"), 
                        Demeanor.StringEncryptor.Decrypt("ᒷᓘᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓏᓘᓛᒉᓠᓊᓝᓌᓑᓎᓍᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒕᒉᓜᓔᓒᓙᓙᓒᓗᓐᒉᓎᓗᓝᓛᓢ"));
                    return false;
                }
                // The separator is appended before the path is rooted against baseDirectory, so
                // both relative and absolute forms end in a backslash, which OnNotifyOfJob needs
                // for its prefix test and relative path. An empty value gets no separator.
                if (this.Inputdirectory.Length != 0 && !this.Inputdirectory.EndsWith("\\"))
                {
                    this.Inputdirectory += "\\";
                }

                // A missing extension, or one equal to the fixed one-character value alone,
                // rejects the whole directory.
                if ((this.Ext == null) || (this.Ext.Length == 0) || (this.Ext == Demeanor.StringEncryptor.Decrypt("ᒗ")))
                {
                    Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒪᓌᓚᓞᓒᓛᓎᓛ"),
                        Demeanor.StringEncryptor.Decrypt("ᒬᓘᓗᓏᓒᓐᓞᓛᓎ"), 
                        Demeanor.StringEncryptor.Decrypt("ᒮᓡᓝᓎᓗᓜᓒᓘᓗᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍᒉᓒᓗᒉᓌᓘᓗᓏᓒᓐᒉᓏᓘᓛᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒉ") + 
                        this.Inputdirectory);
                    return false;
                }

                // That same leading character is stripped so that Ext holds the bare extension.
                if (this.Ext.StartsWith(Demeanor.StringEncryptor.Decrypt("ᒗ")))
                {
                    this.Ext = this.Ext.Substring(1);
                }

                // In case absolute path isn't specified
                if (!Path.IsPathRooted(this.Inputdirectory) && (baseDirectory != null))
                {
                    // With baseDirectory 'C:\base' and Inputdirectory 'in\', the result is
                    // 'C:\base\in\'.
                    this.Inputdirectory = baseDirectory + Path.DirectorySeparatorChar + this.Inputdirectory;
                }

                // A missing input directory is created; Configure fails only if creating it
                // throws.
                if (!Directory.Exists(this.Inputdirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(this.Inputdirectory);
                    }
                    catch
                    {
                        Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒪᓌᓚᓞᓒᓛᓎᓛ"),
                            Demeanor.StringEncryptor.Decrypt("ᒬᓘᓗᓏᓒᓐᓞᓛᓎ"), Demeanor.StringEncryptor.Decrypt("ᓀᓊᓝᓌᓑᓎᓍᒉᓍᓒᓛᓎᓌᓝᓘᓛᓢᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓎᓡᓒᓜᓝᒉᓊᓗᓍᒉᓌᓊᓗᓗᓘᓝᒉᓋᓎᒉᓌᓛᓎᓊᓝᓎᓍᒕᒉᓜᓔᓒᓙᓙᓒᓗᓐᒉᓎᓗᓝᓛᓢ"));
                        return false;
                        
                    }
                }

                string tmp;
                foreach (IConfiguration v in dirConf.SubConfigurations(Demeanor.StringEncryptor.Decrypt("ᓎᓡᓌᓕᓞᓍᓎ")))
                {
                    tmp = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓙᓊᓝᓑ"));
                    // Relative exclusions are resolved against the already rooted Inputdirectory;
                    // since that ends with a backslash, 'skip' becomes 'C:\in\skip'.
                    if (!Path.IsPathRooted(tmp))
                    {
                        if (this.Inputdirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        {
                            tmp = this.Inputdirectory + tmp;
                        }
                        else
                        {
                            tmp = this.Inputdirectory + Path.DirectorySeparatorChar + tmp;
                        }
                    }

                    this.ExcludedDirectories.Add(tmp);
                }

                foreach (IConfiguration v in dirConf.SubConfigurations(Demeanor.StringEncryptor.Decrypt("ᓒᓗᓝᓎᓛᓟᓊᓕ")))
                {
                    // A period value is read as whole seconds and becomes a repeating interval
                    // with no fixed start; a non-numeric period throws and makes Configure return
                    // false.
                    tmp = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓙᓎᓛᓒᓘᓍ"));
                    if (tmp != null && tmp.Length > 0)
                    {

                        TimeSpan Interval = new TimeSpan(0, 0, Int32.Parse(tmp));
                        AddInterval(Interval);
                    }
                    else
                    {
                        string tvDay = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓍᓊᓢ"));
                        string tvHour = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓑᓘᓞᓛ"));
                        string tvMinute = v.GetString(Demeanor.StringEncryptor.Decrypt("ᓖᓒᓗᓞᓝᓎ"));
                        // Without a period, a day value schedules a weekly scan and its absence a
                        // daily one. An unrecognised day name falls back to Monday and an
                        // unparsable hour or minute to 0, but out-of-range numbers make
                        // AddInterval throw, which fails Configure.
                        if (tvDay != null && tvDay != Demeanor.StringEncryptor.Decrypt(""))
                        {
                            DayOfWeek day;
                            try
                            {
                                day = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), tvDay, true);
                            }
                            catch
                            {
                                day = DayOfWeek.Monday;
                            }

                            int hour = 0;
                            int minute = 0;

                            try
                            {
                                hour = Int32.Parse(tvHour);
                            }
                            catch (Exception)
                            { }

                            try
                            {
                                minute = Int32.Parse(tvMinute);
                            }
                            catch (Exception)
                            { }


                            this.AddInterval(day, hour, minute);

                        }
                        else
                        {
                            int hour = 0;
                            int minute = 0;

                            try
                            {
                                hour = Int32.Parse(tvHour);
                            }
                            catch (Exception)
                            { }

                            try
                            {
                                minute = Int32.Parse(tvMinute);
                            }
                            catch (Exception)
                            { }

                            this.AddInterval(hour, minute);

                        }
                    }
                }

                // The first keyword found decides, in the order tested, so a value containing two
                // keywords gets the code of the earlier one.
                string subdir = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓌᓘᓕᓘᓛᓍᓎᓙᓝᓑ")).ToLower();

                if (subdir.Contains(Demeanor.StringEncryptor.Decrypt("ᓖᓘᓗᓘ")))
                {
                    this.ColorDepth = 0;
                }
                else if (subdir.Contains(Demeanor.StringEncryptor.Decrypt("ᓐᓛᓎᓢ")) || subdir.Contains(Demeanor.StringEncryptor.Decrypt("ᓐᓛᓊᓢ")))
                {
                    this.ColorDepth = 1;
                }
                else if (subdir.Contains(Demeanor.StringEncryptor.Decrypt("ᒚᒟ")))
                {
                    this.ColorDepth = 2;
                }
                else if (subdir.Contains(Demeanor.StringEncryptor.Decrypt("ᒛᒞᒟ")))
                {
                    this.ColorDepth = 3;
                }
                else if (subdir.Contains(Demeanor.StringEncryptor.Decrypt("ᒛᒝ")))
                {
                    this.ColorDepth = 4;
                }
                else
                {
                    this.ColorDepth = -1;
                }

                // -1 is a sentinel outside the named values, meaning no blend mode; it is restored
                // if both the integer parse and the name parse fail.
                this.BlendMode = unchecked((BlendModeEnumCore)(-1));
                try
                {
                    try
                    {
                        this.BlendMode = (BlendModeEnumCore)dirConf.GetInteger(Demeanor.StringEncryptor.Decrypt("ᓋᓕᓎᓗᓍᓖᓘᓍᓎ"));
                    }
                    catch (Exception)
                    {
                        // The name is parsed against a different enum type and the result cast, so
                        // the stored value is the number that name has in that other enum.
                        this.BlendMode = (BlendModeEnumCore)Enum.Parse(typeof(Hydra.LightProgrammaticInterface.BlendModeEnum), 
                            dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓋᓕᓎᓗᓍᓖᓘᓍᓎ")));
                    }
                }
                catch (Exception)
                {
                    this.BlendMode = unchecked((BlendModeEnumCore)(-1));
                }

                this.State = dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓜᓝᓊᓝᓎ"));


                // A missing State, or either of two fixed names, becomes one fixed default.
                if ((this.State == null) || (this.State == Demeanor.StringEncryptor.Decrypt("ᒼᓝᓊᓗᓍᓊᓛᓍ")) || (this.State == Demeanor.StringEncryptor.Decrypt("ᒭᓎᓏᓊᓞᓕᓝ")))
                {
                    this.State = Demeanor.StringEncryptor.Decrypt("ᒷᓘᓗᓎ");
                }

                this.Recursive = ( dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓛᓎᓌᓞᓛᓜᓒᓟᓎ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
                this.Delete =( dirConf.GetString(Demeanor.StringEncryptor.Decrypt("ᓊᓛᓌᓑᓒᓟᓎᒪᓗᓍᒭᓎᓕᓎᓝᓎ")) == Demeanor.StringEncryptor.Decrypt("ᓝᓛᓞᓎ"));
            }
            catch (Exception)
            {
                // Any unexpected exception, including ArgumentOutOfRangeException from AddInterval
                // or a failed Int32.Parse of a period, reports failure without logging.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the next moment at or after now with the given minute, hour and weekday, then
        /// repeats weekly. Hour must be 0–23 and Minute 0–59, or ArgumentOutOfRangeException is
        /// thrown. Seconds are kept from now.
        /// </summary>
        public void AddInterval(DayOfWeek Day, int Hour, int Minute)
        {
            if (Hour < 0 || Hour > 23 || Minute < 0 || Minute > 59)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Minutes are advanced first, then hours, then days; adding hours or days keeps the
            // minute. With now at Tuesday 10:30:15 and Wednesday 9:05 requested, the minute loop
            // runs 35 times to 11:05:15, the hour loop 22 times to Wednesday 09:05:15, and the day
            // loop stops at once. Each loop only moves forward, so the start is never before now.
            DateTime time = DateTime.Now;
            while (time.Minute != Minute)
            {
                time = time.AddMinutes(1.0);
            }
            while (time.Hour != Hour)
            {
                time = time.AddHours(1.0);
            }
            while (time.DayOfWeek != Day)
            {
                time = time.AddDays(1.0);
            }
            // The pair stores the start time and a seven-day period, both as ticks.
            TimeSpan diff = new TimeSpan(7, 0, 0, 0);
            this.Intervals.Add(new Pair<long, long>(time.Ticks, diff.Ticks));
        }

        /// <summary>
        /// Daily counterpart of the weekly overload: the same range checks, the same
        /// minute-then-hour search from now with seconds kept, and a one-day period. With now at
        /// 10:30 and 10:05 requested, the minute loop reaches 11:05 and the hour loop runs on to
        /// 10:05 the next day.
        /// </summary>
        public void AddInterval(int Hour, int Minute)
        {
            if (Hour < 0 || Hour > 23 || Minute < 0 || Minute > 59)
            {
                throw new ArgumentOutOfRangeException();
            }
            DateTime time = DateTime.Now;
            while (time.Minute != Minute)
            {
                time = time.AddMinutes(1.0);
            }
            while (time.Hour != Hour)
            {
                time = time.AddHours(1.0);
            }
            TimeSpan diff = new TimeSpan(1, 0, 0, 0);
            this.Intervals.Add(new Pair<long,long>( time.Ticks, diff.Ticks));
        }
        
        /// <summary>
        /// Plain repeating interval: unlike the other two overloads, the start is stored as 0
        /// rather than a time, and the period is the span's ticks.
        /// </summary>
        public void AddInterval(TimeSpan Interval)
        {
            this.Intervals.Add(new Pair<long,long>( 0, Interval.Ticks));
        }
    }
}
