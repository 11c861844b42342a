/*
 * Holds the server's configuration as an editable in-memory model that is passed to and from the
 * tool's forms. A watched-directory tree (an outer root that owns inner watched directories, each
 * owning stamps, sets and intervals that point back to it) sits beside basic-settings and
 * plugin-settings wrappers. The constructors turn raw strings from the serialized configuration
 * into typed fields and fill gaps with "[Use default]" markers or derived flags. The finalizeData
 * methods write edited values back into the serialization objects they were given. BasicConfigData
 * sets the static default output directory that each WatchedDirectoryType constructor compares
 * against, so BasicConfigData should be built first.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing; 

/* ServerConfigData.cs is a group of classes representing the live data of the server to pass to/from ServerConfigTool.*/

namespace Server_Config_Tool
{
    /// <summary>
    /// Container for the static helpers and the nested configuration classes.
    /// </summary>
    public class ServerConfigData
    {
        //Basic Wrappers
        public const string FIREBIRD_DBNAME = "BBConversionServer.fdb";
        //Functions
        public static string ConvertStampCoords(string pOldCoords, bool pToPoints)
        {
            // Inches go to points by multiplying by 72 and rounding to a whole number, for example
            // "1.5" gives "108". Points go back by dividing by 72 and rounding to two places, for
            // example "100" gives "1.39". Math.Round rounds halves to even, so "0.0625" inches
            // gives 4.5, which becomes "4". Parsing uses the current culture.
            try
            {
                decimal old = decimal.Parse(pOldCoords);
                string converted = pOldCoords;

                if (pToPoints)
                    converted = Math.Round(old * 72).ToString();
                else
                    converted = Math.Round(old / 72, 2).ToString();
                return converted;
            }
            catch (Exception ex)
            {
                // Any parse failure, including a null or non-numeric string, is logged and the
                // input string is returned unchanged, so callers never get an exception from this
                // method.
                ServerConfigTool.log.Err(null, "ConvertStampCoords", ex); 
                return pOldCoords; //if conversion has problems, just return the original number as is 
            }
        }
        /// <summary>
        /// Boolean.TryParse leaves x false when parsing fails, so null, empty, "yes" or "1" all
        /// give false. Only a case-insensitive "true", with surrounding whitespace allowed, gives
        /// true. The success flag in y is not used.
        /// </summary>
        public static bool StrToBool(string p)
        {
            bool x;
            bool y = Boolean.TryParse(p, out x);

            return x;
        }
        /// <summary>
        /// Returns false on the first character of the platform's invalid-path set found in pPath.
        /// An empty string is valid. A null argument throws when Contains is called.
        /// </summary>
        public static bool IsPathValid(string pPath)
        {
            char[] invalidChars = Path.GetInvalidPathChars();
            foreach (char c in invalidChars)
            {
                if (pPath.Contains(c.ToString()))
                    return false;
            }
            return true;         
        }
        /// <summary>
        /// Works like IsPathValid but uses the stricter file-name set, which also holds the
        /// directory separators and the colon, so a value with a folder part is rejected.
        /// </summary>
        public static bool IsFilenameValid(string pFilename)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            foreach (char c in invalidChars)
            {
                if (pFilename.Contains(c.ToString()))
                    return false;
            }
            return true;  
        }
        /// <summary>
        /// Lists the paper names of one fixed printer. The default printer is used when it already
        /// has that name. Otherwise the installed printers are searched and the document is pointed
        /// at it.
        /// </summary>
        public static List<string> GetPaperSizes()
        {
            List<string> sizes = new List<string>();
            //Current Printer Method
            PrintDocument p = new PrintDocument();
            // A fresh PrintDocument starts on the system default printer, so this test skips the
            // search when that printer is already the required one.
            if ("DradeZa" != p.PrinterSettings.PrinterName)
            {
                bool found = false;
                foreach (string printerName in PrinterSettings.InstalledPrinters)
                {
                    if ("DradeZa" == printerName)
                    {
                        found = true;
                        break;
                    }
                }
                // When the printer is missing, callers get a one-item list holding only the error
                // text, not an exception or an empty list, so they can only tell this case apart
                // by that text.
                if (!found)
                {
                    sizes.Add("Error - DradeZa printer not found");
                    return sizes;
                }
                p.PrinterSettings.PrinterName = "DradeZa";
            }
            // Names are read from whichever printer PrinterSettings now points at, in driver
            // order. The sort below puts them in order for display.
            foreach (PaperSize size in p.PrinterSettings.PaperSizes)
            {
                sizes.Add(size.PaperName);
            }
            //Remove PostScript custom page size
            if (sizes.Contains("PostScript Custom Page Size"))
            {
                // Remove drops only the first match, which is enough when the driver reports this
                // custom size once.
                sizes.Remove("PostScript Custom Page Size");
            }
            //Sort final list
            sizes.Sort();
            return sizes;
        }
        
        //Super classes
        public class OuterWatchedDirectory
        {
            //Lists of inner types
            public ArrayList denys;
            /// <summary>
            /// Like denys, these lists are created empty and left untyped. Their contents are added
            /// outside this class.
            /// </summary>
            public ArrayList allows;
            /// <summary>
            /// Holds the inner WatchedDirectoryType entries under this root.
            /// </summary>
            public ArrayList watchedDirs;
            //Basic data
            public string baseDirectory;
            /// <summary>
            /// Set to true by a WatchedDirectoryType constructor whenever a child's output folder
            /// equals the global default output directory. It is never set back to false here.
            /// </summary>
            public bool bDefOutputUsed;
            //Constructor
            public OuterWatchedDirectory(string pBaseDir)
            {
                // All three lists start empty rather than null, so callers can add to them at
                // once.
                denys       = new ArrayList();
                allows      = new ArrayList();
                watchedDirs = new ArrayList();
                bDefOutputUsed = false;
                baseDirectory = pBaseDir; 
            }
            //Functions
            public static OuterWatchedDirectory LoadWatchedDirectory(string fileName)
            {
                // Loading is handed entirely to the serialization bridge, which returns the
                // filled-in root.
                return ServerConfigSerializationPrimatives.Bridge.Load(fileName);
            }
        }
        //Inner Types
        public class WatchedDirectoryType
        {
            //Sub Lists of inner types
            public ArrayList stamps;
            /// <summary>
            /// Holds SetType entries, each a plugin name/value pair. DeepCopy casts every element
            /// to SetType.
            /// </summary>
            public ArrayList sets;
            public ArrayList intervals;
            public ArrayList excludes;
            public ArrayList denys;
            public ArrayList allows;
            //Config data 
            public string tempInputSubPath = "";
            public string inputDirectory;
            public string extension;
            public string outputDirectory;
            public string scale;
            public string dpi;
            public string layout;
            public string state;
            public string pagesize;
            public string orientation;
            public string datefilter;
            public string colordepth;
            public string blendmode;
            public string overwrite;
            public string viewOnlyMode;
            //Calculated Properties relating to parent/child relationship
            public OuterWatchedDirectory parent;
            /// <summary>
            /// Derived from inputDirectory and the parent's baseDirectory by UpdateFullInputPath.
            /// It must be refreshed whenever either of them changes.
            /// </summary>
            public string fullInputPath;
            /// <summary>
            /// True when this directory's output folder was the global default and has been
            /// cleared, so the default applies.
            /// </summary>
            public bool ignoreOutput;
            /// <summary>
            /// True when no output folder was given, meaning output goes next to the source.
            /// </summary>
            public bool sourceOutput;
            /// <summary>
            /// Always false after construction. Only later code can change it.
            /// </summary>
            public bool useAllows;
            public bool isDateTimeEnabled;
            public bool lineMergeOn;

            public bool mirroredinput;
            public bool recursive;
            public bool archiveAndDelete;
            public bool filterFromDatabase;
            public bool bookmarks;
            public bool properties;
            public bool hyperlinks;

            //Constructor
            public WatchedDirectoryType(OuterWatchedDirectory pParent, string pInputDir, string pExt, string pOutputDir,
                    string pScale, string pDpi, string pLayout, string pState, string pPagesize, string pOrientation, 
                    string pDatefilter, string pColordepth, string pBlendmode, string pMirror, string pRecursive, string pArchive,
                    string pOver, string pBook, string pProp, string pHyper, string pViewOnly, string pFilterFromDB, string pLineMergeOn)
            {
                // The parent must be set first, because UpdateFullInputPath and the default-output
                // check below both dereference it.
                parent          = pParent;
                stamps          = new ArrayList();
                sets            = new ArrayList();
                intervals       = new ArrayList();
                excludes        = new ArrayList();
                denys           = new ArrayList();
                allows          = new ArrayList();
                inputDirectory  = pInputDir;
                extension       = pExt;
                // Trailing backslashes are removed so that the comparison with the default output
                // directory matches, for example "C:\Out\\" becomes "C:\Out". A null pOutputDir
                // throws here.
                outputDirectory = pOutputDir.TrimEnd(new[] { '\\' });  
                layout          = pLayout;
                datefilter      = pDatefilter;
                // Every flag parsed through StrToBool becomes false when its string is missing or
                // unparsable.
                lineMergeOn     = ServerConfigData.StrToBool(pLineMergeOn);

                mirroredinput   = ServerConfigData.StrToBool(pMirror);
                recursive       = ServerConfigData.StrToBool(pRecursive);
                archiveAndDelete= ServerConfigData.StrToBool(pArchive);
                bookmarks       = ServerConfigData.StrToBool(pBook);
                properties      = ServerConfigData.StrToBool(pProp);
                hyperlinks      = ServerConfigData.StrToBool(pHyper);
                viewOnlyMode    = pViewOnly;
                // When no database-filter value is stored, it defaults to the opposite of
                // archive-and-delete. For example, pArchive "true" with pFilterFromDB null gives
                // filterFromDatabase false.
                if (pFilterFromDB == null)
                    filterFromDatabase = !archiveAndDelete;
                else
                    filterFromDatabase = ServerConfigData.StrToBool(pFilterFromDB);
                if (pOver == null)
                    overwrite   = "[Use default]";
                else
                    overwrite   = pOver;
                if (pScale == null)
                    scale       = "[Use default]";
                else
                    scale       = pScale;
                // Only dpi also treats an empty string as missing. For the other fields an empty
                // string is kept as it is.
                if (pDpi == null || pDpi == "")
                    dpi = "[Use default]";
                else
                    dpi = pDpi;
                if (pPagesize == null)
                    pagesize    = "[Use default]";
                else
                    pagesize    = pPagesize;
                if (pOrientation == null)
                    orientation = "[Use default]";
                else
                    orientation = pOrientation;
                // The colour-depth marker is stored in lower case, as "[use default]", unlike the
                // other markers, so any code that compares against it must use that case.
                if (pColordepth == null)
                    colordepth  = "[Use default]".ToLower();
                else
                    colordepth  = pColordepth;
                if (pBlendmode == null)
                    blendmode   = "[Use default]";
                else
                    blendmode   = pBlendmode;
                // A null value and the words "None" and "Default" are all normalised to
                // "Standard". The test is case-sensitive, so "none" is kept as given.
                if (pState == null || pState == "None" || pState == "Default")
                    state       = "Standard";
                else
                    state       = pState;  
                // Runs before the output check. It needs parent and inputDirectory, which are
                // already assigned above.
                UpdateFullInputPath(); 
                //Correct for changed default output paths
                if (outputDirectory.ToLower() == BasicConfigData.defOutputDir.ToLower())
                {
                    // The comparison above ignores case. A match is recorded as "use the default"
                    // by clearing the folder and flagging both this entry and its parent. While
                    // the static default is still "", an empty output folder also takes this
                    // branch.
                    outputDirectory = "";
                    ignoreOutput    = true;
                    sourceOutput    = false;
                    // With a null parent, this line throws on a match.
                    parent.bDefOutputUsed = true;
                } 
                else if (outputDirectory == null || outputDirectory == "") 
                {
                    // An empty output folder that did not match the default means output beside
                    // the source.
                    outputDirectory = "";
                    ignoreOutput    = false;
                    sourceOutput    = true;
                } 
                else 
                {
                    ignoreOutput = false;
                    sourceOutput = false;
                }
                // These two flags are always reset here, whatever the inputs.
                useAllows       = false;
                isDateTimeEnabled = true;
            }
            //So that old/new roots aren't messed up after editings cancels
            public WatchedDirectoryType DeepCopy()
            {
                // MemberwiseClone copies every field, so the copy shares the same parent and the
                // same strings. Only the lists are replaced below.
                WatchedDirectoryType copy = (WatchedDirectoryType)this.MemberwiseClone();
                // Each stamp, set and interval is copied and re-pointed at the copy, so edits made
                // through the copy's children do not change the original's children. A list
                // element of another type throws InvalidCastException.
                copy.stamps = new ArrayList();
                foreach (StampType x in this.stamps)
                    copy.stamps.Add(x.ShallowCopy(copy));
                copy.sets = new ArrayList();
                foreach (SetType x in this.sets)
                    copy.sets.Add(x.ShallowCopy(copy));
                copy.intervals = new ArrayList();
                foreach (IntervalType x in this.intervals)
                    copy.intervals.Add(x.ShallowCopy(copy));
                // ArrayList.Clone is shallow: the copy gets its own list, but the elements
                // themselves are shared with the original.
                copy.excludes = (ArrayList)this.excludes.Clone();
                copy.denys    = (ArrayList)this.denys.Clone();
                copy.allows   = (ArrayList)this.allows.Clone();
                return copy;
            }
            /// <summary>
            /// Rooted paths are used as they are. Relative ones are joined to the parent's base,
            /// for example base "C:\Watch" and input "In" give "C:\Watch\In".
            /// </summary>
            public void UpdateFullInputPath()
            {
                try
                {
                    if (Path.IsPathRooted(inputDirectory))
                        fullInputPath = inputDirectory;
                    else
                        fullInputPath = parent.baseDirectory + @"\" + inputDirectory;
                }
                catch
                {
                    // Any exception, such as a null parent or characters that IsPathRooted
                    // rejects, falls back to the raw input directory.
                    fullInputPath = inputDirectory; //just assume they know what they are doing
                }
            }
        }
        /// <summary>
        /// Holds one stamp's settings as unparsed strings, plus a link to the owning watched
        /// directory.
        /// </summary>
        public class StampType
        {
            //config data
            public WatchedDirectoryType parent;
            public string brx;
            public string opacity;
            public string blendmode;
            public string rotation;
            public string x;
            public string y;
            public string page;
            //constructor
            public StampType(WatchedDirectoryType pParent, string pBrx, string pOpacity, string pBlendmode, 
                        string pRotation, string pX, string pY, string pPage)
            {
                parent     = pParent;
                brx        = pBrx;
                opacity    = pOpacity;
                blendmode  = pBlendmode;
                rotation   = pRotation;
                x          = pX;
                y          = pY;
                page       = pPage;
            }
            /// <summary>
            /// Strings are shared with the original, which is harmless because they are immutable.
            /// Only the owner link changes, so the copy belongs to pNewParent.
            /// </summary>
            public StampType ShallowCopy(WatchedDirectoryType pNewParent)
            {
                StampType copy = (StampType)this.MemberwiseClone();
                copy.parent = pNewParent;
                return copy;
            }
        }
        /// <summary>
        /// Holds one plugin setting. For four setting names the stored value is translated as it is
        /// constructed.
        /// </summary>
        public class SetType
        {
            //config data
            public WatchedDirectoryType parent;
            public string plugin;
            public string name;
            public string value;
            public bool restore;
            //Constructor
            public SetType(WatchedDirectoryType pParent, string pPlugin, string pName, string pValue, bool pRestore)
            {
                parent     = pParent;
                plugin     = pPlugin;
                name       = pName;
                value      = pValue;
                restore    = pRestore;
                // Names are matched exactly and case-sensitively. Each translated value replaces
                // the incoming one, and other names keep pValue unchanged.
                if (name == "PlotType")
                    value = FormSubSet.TranslatePlotType(value);
                if (name == "PrintComments")
                    value = FormSubSet.TranslatePrintComments(value);
                if (name == "PrintCellErrors")
                    value = FormSubSet.TranslatePrintCellErrors(value);
                if (name == "OutputType")
                    value = FormSubSet.TranslateOutputType(value);
            }
            public SetType ShallowCopy(WatchedDirectoryType pNewParent)
            {
                SetType copy = (SetType)this.MemberwiseClone();
                copy.parent = pNewParent;
                return copy;
            }
        }
        /// <summary>
        /// Holds one schedule entry as unparsed strings, with no validation.
        /// </summary>
        public class IntervalType
        {
            //config data
            public WatchedDirectoryType parent;
            public string period;
            public string day;
            public string hour;
            public string minute;
            //constructor - no defaults
            public IntervalType(WatchedDirectoryType pParent, string pPeriod, string pDay, string pHour, string pMinute)
            {
                parent = pParent;
                period = pPeriod;
                day    = pDay;
                hour   = pHour;
                minute = pMinute;
            }
            /// <summary>
            /// Same pattern as StampType.ShallowCopy: a field copy with the owner replaced.
            /// </summary>
            public IntervalType ShallowCopy(WatchedDirectoryType pNewParent)
            {
                IntervalType copy = (IntervalType)this.MemberwiseClone();
                copy.parent = pNewParent;
                return copy;
            }
        }
        /// <summary>
        /// Wraps the global server settings taken from a Configuration object and writes the edits
        /// back into that same object in finalizeData.
        /// </summary>
        public class BasicConfigData
        {
            //Setup Tab
            public const string MY_DOCS = "[My Documents]";
            /// <summary>
            /// Static, so every construction overwrites it and every WatchedDirectoryType compares
            /// against the latest value.
            /// </summary>
            public static string defOutputDir = "";
            public string archiveDir;
            public bool defOverwrite;
            public bool reconvertSameType;
            //Logging Tab
            public bool enableLogging;
            //Database Tab
            public string actualDbDir;

            /// <summary>
            /// These backing fields are exposed read-only below. finalizeData rewrites
            /// m_sDatabaseLocation.
            /// </summary>
            private string m_sServerLocation;
            private string m_sUserId;
            private string m_sPassword;
            private string m_sDatabaseLocation;
            public string firebirdV2Check;

            //File Clean Tab
            public bool tempCleanActive;
            public bool archiveCleanActive;
            public bool outputCleanActive;
            public bool watchedCleanActive;
            //Misc Tab
            public decimal timeout;
            public decimal tempCleanFrequency;
            public decimal tempCleanAge;
            public decimal archiveCleanFrequency;
            public decimal archiveCleanAge;
            public decimal outputCleanFrequency;
            public decimal outputCleanAge;
            public decimal watchedCleanFrequency;
            public decimal watchedCleanAge;
            //Other
            ServerConfigSerializationPrimatives.Configuration config;
            //Constructor
            public BasicConfigData(string pArchive, string pOutput, string pOver, string pEnableLogging, string pReconvert, 
                    string pTempClean, string pTempCleanFreq, string pTempCleanAge,string pArchiveClean, 
                    string pArchiveCleanFreq, string pArchiveCleanAge, string pOutputClean, 
                    string  pOutputCleanFreq, string pOutputCleanAge, string pWatchedClean, 
                    string pWatchedCleanFreq, string pWatchedCleanAge, string pTimeout, string pServerLocation, 
                    string pUserId, string pPassword, string pDatabaseLoc, string pV2check, ServerConfigSerializationPrimatives.Configuration pConfig)
            {
                // A relative archive path is stored with the My Documents marker in front, for
                // example "Archive" becomes "[My Documents]Archive". finalizeData strips every
                // occurrence of the marker again before saving.
                try
                {
                    if (Path.IsPathRooted(pArchive))
                        archiveDir = pArchive;
                    else
                        archiveDir = MY_DOCS + pArchive;
                }
                catch (Exception ex)
                {
                    // IsPathRooted can throw on invalid characters or null. The raw value is then
                    // kept.
                    ServerConfigTool.log.Err(null, null, ex);
                    archiveDir = pArchive; //and assume they know what they are doing
                }
                // Trailing backslashes are removed so this value compares equal to the trimmed
                // output folders of the watched directories.
                defOutputDir          = pOutput.TrimEnd(new [] { '\\' });
                defOverwrite          = ServerConfigData.StrToBool(pOver);
                reconvertSameType     = ServerConfigData.StrToBool(pReconvert);
                tempCleanActive       = ServerConfigData.StrToBool(pTempClean);
                archiveCleanActive    = ServerConfigData.StrToBool(pArchiveClean);
                outputCleanActive     = ServerConfigData.StrToBool(pOutputClean);
                watchedCleanActive    = ServerConfigData.StrToBool(pWatchedClean);
                // The stored value is in milliseconds and is shown in seconds, for example "30000"
                // becomes 30. This parse and the ones below throw on null or non-numeric strings,
                // and nothing here catches that.
                timeout               = decimal.Parse(pTimeout) / 1000; //convert back to seconds (was originally in milliseconds)
                tempCleanFrequency    = decimal.Parse(pTempCleanFreq);
                tempCleanAge          = decimal.Parse(pTempCleanAge);
                archiveCleanFrequency = decimal.Parse(pArchiveCleanFreq);
                archiveCleanAge       = decimal.Parse(pArchiveCleanAge);
                outputCleanFrequency  = decimal.Parse(pOutputCleanFreq);
                outputCleanAge        = decimal.Parse(pOutputCleanAge);
                watchedCleanFrequency = decimal.Parse(pWatchedCleanFreq);
                watchedCleanAge       = decimal.Parse(pWatchedCleanAge);
                config                = pConfig;
                m_sServerLocation     = pServerLocation;
                m_sUserId             = pUserId;
                m_sPassword           = pPassword;
                m_sDatabaseLocation   = pDatabaseLoc;
                firebirdV2Check       = pV2check;
                enableLogging         = ServerConfigData.StrToBool(pEnableLogging);
                // GetDirectoryName returns "" for a bare file name such as "x.fdb", and the catch
                // also yields "" for a bad path. Both cases then fall back to the system
                // directory.
                try
                {
                    actualDbDir = Path.GetDirectoryName (m_sDatabaseLocation);
                }
                catch
                {
                    actualDbDir = "";
                }
                // The system directory acts as the marker for "default location", which
                // finalizeData checks.
                if (actualDbDir == "")
                    actualDbDir = Environment.SystemDirectory;
            }

            /// <summary>
            /// The four properties below are read-only views of the backing fields.
            /// databaseLocation shows the rewritten value once finalizeData has run.
            /// </summary>
            public string serverLocation
            {
                get { return m_sServerLocation;}
            }

            public string userId
            {
                get { return m_sUserId;}
            }

            public string password
            {
                get { return m_sPassword;}
            }

            public string databaseLocation
            {
                get { return m_sDatabaseLocation;}
            }

            //Make changes to config file before-serialization
            public ServerConfigSerializationPrimatives.Configuration finalizeData()
            {
                /*Setup Tab*/
                config.archive.directory                  = archiveDir.Replace(MY_DOCS, "");
                //Miscellaneous Tab
                decimal time                           = timeout * 1000; //convert timeout to milliseconds
                // Turns seconds back into milliseconds, for example 30 becomes "30000", reversing
                // the division in the constructor.
                config.timeout.maxTime                 = time.ToString();
                /*File Clean Tab*/
                foreach (ServerConfigSerializationPrimatives.CleanerType cleaner in config.filecleanup.cleaners)
                {
                    // Cleaners are matched by exact name. Unknown names are left untouched, and
                    // missing cleaners are not added. The flags are written as lower-case "true"
                    // or "false".
                    if (cleaner.name == "temp")
                    {
                        cleaner.clean         = tempCleanActive.ToString().ToLower();
                        cleaner.frequency     = tempCleanFrequency.ToString();
                        cleaner.age           = tempCleanAge.ToString();
                    }
                    if (cleaner.name == "archive")
                    {
                        cleaner.clean         = archiveCleanActive.ToString().ToLower();
                        cleaner.frequency     = archiveCleanFrequency.ToString();
                        cleaner.age           = archiveCleanAge.ToString();
                    }
                    if (cleaner.name == "output")
                    {
                        cleaner.clean         = outputCleanActive.ToString().ToLower();
                        cleaner.frequency     = outputCleanFrequency.ToString();
                        cleaner.age           = outputCleanAge.ToString();
                    }
                    if (cleaner.name == "watched")
                    {
                        cleaner.clean         = watchedCleanActive.ToString().ToLower();
                        cleaner.frequency     = watchedCleanFrequency.ToString();
                        cleaner.age           = watchedCleanAge.ToString();
                    }
                }
                //Push top level changes to lower classes
                foreach (ServerConfigSerializationPrimatives.ItemType item in config.sequencer.notifiers.items)
                {
                    // Only the notifier with this exact name receives the default output directory
                    // and the two default flags.
                    if (item.name == "DFN")
                    {
                        item.directory             = defOutputDir;
                        item.overwrite             = defOverwrite.ToString().ToLower();
                        item.reconvertsametype     = reconvertSameType.ToString().ToLower();
                    }
                }
                //Set database location to default if that is what it really is
                if (actualDbDir == Environment.SystemDirectory)
                    m_sDatabaseLocation = FIREBIRD_DBNAME;
                else
                {
                    //make sure directory exists
                    try
                    {
                        // This creates the folder on disk as a side effect of finalizing. Whatever
                        // file name the location had, it is replaced with the fixed database file
                        // name, for example "D:\Data\old.fdb" becomes
                        // "D:\Data\BBConversionServer.fdb".
                        if (!Directory.Exists(actualDbDir))
                            Directory.CreateDirectory(actualDbDir);
                        m_sDatabaseLocation = actualDbDir + @"\" + FIREBIRD_DBNAME;
                        // Avoids the doubled separator that appears when the folder already
                        // ends in a backslash, for example "D:\" gives "D:\" and not "D:\\".
                        if (actualDbDir.EndsWith(@"\"))
                            m_sDatabaseLocation = actualDbDir + FIREBIRD_DBNAME;
                    }
                    catch (Exception e)
                    {
                        // A folder that cannot be checked or created is logged, and the bare
                        // default file name is used.
                        ServerConfigTool.log.Err("finalizeData", "Bad path for database folder, using default instead", e);
                        m_sDatabaseLocation = FIREBIRD_DBNAME;
                    }
                }

                // Only the listener with this exact name receives the database location chosen
                // above, so that step must come first.
                foreach (ServerConfigSerializationPrimatives.ItemType item in config.sequencer.listeners.items)
                {
                    if (item.name == "FLSQL")
                    {
                        item.Database        = m_sDatabaseLocation;
                        item.CheckV2         = firebirdV2Check;
                        item.EnableLogging   = enableLogging.ToString().ToLower();
                    }
                }

                // Returns the same Configuration object passed to the constructor, now changed in
                // place.
                return config;
            }
        }
        /// <summary>
        /// Wraps one plugin's app settings. finalizeData syncs the reload count and adds or removes
        /// the kill-process key to match killApp.
        /// </summary>
        public class PluginConfigData
        {
            /// <summary>
            /// The configuration object supplied by the caller. finalizeData edits it in place and
            /// returns it.
            /// </summary>
            ServerConfigSerializationPrimatives.BBServiceXConfiguration config;
            public string appName;
            public string processName;
            public decimal conversionBeforeReload;
            public bool killApp;
            public PluginConfigData(string pAppName, string pProcessName, string pConversions, bool pKillApp, ServerConfigSerializationPrimatives.BBServiceXConfiguration pConfig)
            {
                appName  = pAppName;
                processName = pProcessName;
                // Throws on a null or non-numeric count, and the constructor does not catch that.
                conversionBeforeReload = decimal.Parse(pConversions);
                killApp = pKillApp;
                config = pConfig;
            }
            public ServerConfigSerializationPrimatives.BBServiceXConfiguration finalizeData()
            {
                // Only the entry with this exact key is updated. If it is missing, no entry is
                // created.
                foreach (ServerConfigSerializationPrimatives.AddType x in config.appSettings.addTypes)
                {
                    if (x.key == "conversionsbeforereload")
                        x.value = conversionBeforeReload.ToString();
                }
                // This scan decides which case applies below: the key is removed when it exists
                // and killApp is false, and added when it is absent and killApp is true. When it
                // exists and killApp is true, its value is left as it was.
                bool foundKey = false;
                foreach (ServerConfigSerializationPrimatives.AddType x in config.appSettings.addTypes)
                {
                    if (x.key == "killexename")
                        foundKey = true;
                }
                try 
                {
                    if (foundKey && !killApp)
                    {
                        //remove key-value
                        ServerConfigSerializationPrimatives.AddType[] l = new ServerConfigSerializationPrimatives.AddType[config.appSettings.addTypes.Length - 1];
                        // The new array is one slot shorter because the scan above found the key.
                        // All other entries are copied across in their original order.
                        int i = 0;
                        foreach (ServerConfigSerializationPrimatives.AddType x in config.appSettings.addTypes)
                        {
                            if (x.key != "killexename") 
                            {
                                l[i] = x;
                                i++;
                            }
                            config.appSettings.addTypes = l;
                        }
                   }
                   else if(!foundKey && killApp)
                   {
                        //add key-value and point it at process name
                        ServerConfigSerializationPrimatives.AddType[] l = new ServerConfigSerializationPrimatives.AddType[config.appSettings.addTypes.Length + 1];
                        // Existing entries are kept in order, and the new key, pointing at
                        // processName, goes in the last slot.
                        config.appSettings.addTypes.CopyTo(l, 0);
                        ServerConfigSerializationPrimatives.AddType added = new ServerConfigSerializationPrimatives.AddType();
                        added.key   = "killexename";
                        added.value = processName;
                        l[l.Length - 1] = added;
                        config.appSettings.addTypes = l;
                    }
                }
                catch {}    
                // Any exception in the add or remove step is discarded by the empty catch, and
                // config is returned either way.
                return config;
            }
        }   
    }
}
