/*
 * Converts the server's configuration files to and from the in-memory objects of ServerConfigData,
 * using XmlSerializer and a set of nested classes that mirror each file's XML layout. Three files
 * are handled: the watched-directory file, a basic configuration file and a plugin .config file
 * made of appSettings entries. Each Load method reads XML into the mirror classes and calls their
 * ToExternal, which builds the ServerConfigData objects. Each Save method builds the mirror form
 * from the external object, waits for the file to be free with WaitForFileRelease, and writes it,
 * reporting failure through a message box and a false result. Converting a basic configuration
 * also sets two static flags that record which older layout the file used.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace Server_Config_Tool
{
    /// <summary>
    /// Holds the Bridge entry points, two static layout flags and the XML-mapped classes; every
    /// nested class is public because XmlSerializer can only map public types.
    /// </summary>
    public class ServerConfigSerializationPrimatives
    {

        #region USER-DEFINED OBJECTS FOR CLASS INTERACTION
        /////////////////////////USER CREATED OBJECTS/////////////////////////
        public class Bridge
        {
            #region SAVE AND LOAD FUNCTIONS
            // The purpose of the following four methods are to be a bunch of 
            // translation middlemen between the Serialized Objects defined 
            // below and the external XML objects defined in ServerConfigData.
            public static ServerConfigData.OuterWatchedDirectory Load(string fileName)
            {
                // A missing file gives an empty watched-directory object with base directory ""
                // rather than null, so callers always get an object they can fill and later save.
                ServerConfigData.OuterWatchedDirectory returnVal = null;

                if (File.Exists(fileName))
                {
                    // The opened stream goes to the private overload, which closes its reader in a
                    // finally block whether or not deserialization succeeds.
                    returnVal = Load(File.OpenRead(fileName));
                }
                else
                {
                    returnVal = new ServerConfigData.OuterWatchedDirectory("");
                }

                return returnVal;
            }

            //////////////////////////////////////////////////////////////
            private static ServerConfigData.OuterWatchedDirectory Load(Stream inStream)
            {
                // Deserializes into the mirror class, then converts it with ToExternal, which
                // rebuilds the ServerConfigData lists and links each child to its parent.
                OuterWatchedDirectory returnVal = null;

                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(inStream);
                // With a null resolver the reader does not fetch any external resource named in
                // the file, such as a DTD or an external entity.
                reader.XmlResolver = null;
                XmlSerializer serializer = new XmlSerializer(typeof(OuterWatchedDirectory));
                try
                {
                    returnVal = (OuterWatchedDirectory)serializer.Deserialize(reader);

                }
                finally
                {
                    // Closing in finally releases the reader even when Deserialize throws; the
                    // exception itself still reaches the caller, since nothing here catches it.
                    reader.Close();
                }

                // The mirror object lives only for this call; only the external object built from
                // it is returned.
                return returnVal.ToExternal();
            }
            //////////////////////////////////////////////////////////////
            public static ServerConfigData.BasicConfigData LoadBasicConfig(string fileName)
            {
                // Unlike Load, a missing file gives null rather than a default object, so callers
                // must check the result before using it.
                Configuration returnVal = null;
                if (File.Exists(fileName))
                {
                    // Same read pattern as the watched-directory load: no external resources are
                    // resolved and the reader is closed in finally.
                    System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(File.OpenRead(fileName));
                    reader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
                    try
                    {
                        returnVal = (Configuration)serializer.Deserialize(reader);
                    }
                    finally
                    {
                        reader.Close();
                    }
                }

                if (returnVal == null)
                {
                    return null;
                }

                // Besides building BasicConfigData, ToExternal fills in defaults for missing
                // cleaners and database fields and sets the two static layout flags.
                return returnVal.ToExternal();
            }

            //////////////////////////////////////////////////////////////
            public static ServerConfigData.PluginConfigData LoadPluginConfig(string fileName)
            {
                // Follows LoadBasicConfig: null for a missing file, otherwise the appSettings
                // entries are turned into PluginConfigData.
                BBServiceXConfiguration returnVal = null;
                if (File.Exists(fileName))
                {
                    System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(File.OpenRead(fileName));
                    reader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(BBServiceXConfiguration));
                    try
                    {
                        returnVal = (BBServiceXConfiguration)serializer.Deserialize(reader);
                    }
                    finally
                    {
                        reader.Close();
                    }
                }

                if (returnVal == null)
                {
                    return null;
                }

                return returnVal.ToExternal();
            }

            //////////////////////////////////////////////////////////////
            public static Boolean Save(ServerConfigData.OuterWatchedDirectory data, string fileName)
            {
                // The mirror copy is built before the file wait and outside the try, so an
                // exception from the conversion leaves Save without a message box and before the
                // file is opened.
                OuterWatchedDirectory temp = new OuterWatchedDirectory(data);

                // Waits up to 5000 ms; false means the file existed and could not be opened for
                // exclusive read-write within that time, for example because it is read-only or
                // held open elsewhere.
                if (!WaitForFileRelease(fileName, 5000))
                {
                    MessageBox.Show(fileName + " is currently locked by another program or is a read-only file.  Unable to save file.");
                    return false;
                }

                try
                {
                    // FileMode.Create empties an existing file and rewrites it from the start;
                    // FileShare.Read still lets other programs read it while it is being written.
                    using (Stream writer = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        Save(temp, writer);
                    }
                }
                catch
                {
                    // Any exception from opening or serializing is caught here and turned into a
                    // message and a false result, so Save never throws for file problems.
                    MessageBox.Show("There was a problem saving the " + fileName + " file.\nPlease check file permissions for the Conversion Server folder.");
                    return false;
                }
                return true;
            }

            //////////////////////////////////////////////////////////////
            private static void Save(OuterWatchedDirectory data, Stream outStream)
            {
                // UTF-8 output indented six spaces per level; the basic and plugin saves use four.
                XmlTextWriter writer = new XmlTextWriter(outStream, System.Text.Encoding.UTF8);
                writer.Indentation = 6;
                writer.IndentChar = ' ';
                writer.Formatting = Formatting.Indented;

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping an empty prefix to an empty namespace stops XmlSerializer from adding
                // its default xsi and xsd namespace declarations to the root element.
                ns.Add("", "");
                XmlSerializer serializer = new XmlSerializer(typeof(OuterWatchedDirectory));
                serializer.Serialize(writer, data, ns);
            }

            //////////////////////////////////////////////////////////////
            public static Boolean SaveBasicConfig(ServerConfigData.BasicConfigData data, string fileName)
            {
                // finalizeData on the external object produces the Configuration to write; as in
                // Save, it runs before the file wait and outside the try.
                Configuration temp = data.finalizeData();

                if (!WaitForFileRelease(fileName, 5000))
                {
                    MessageBox.Show(fileName + " is currently locked by another program or is a read-only file.  Unable to save file.");
                    return false;
                }

                try
                {
                    using (Stream writer = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        // The XmlTextWriter wraps the stream of the using block, and that stream
                        // is disposed when the block ends.
                        XmlTextWriter writer2 = new XmlTextWriter(writer, System.Text.Encoding.UTF8);
                        writer2.Indentation = 4;
                        writer2.IndentChar = ' ';
                        writer2.Formatting = Formatting.Indented;

                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        ns.Add("", "");
                        XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
                        serializer.Serialize(writer2, temp, ns);
                    }
                }
                catch
                {
                    MessageBox.Show("There was a problem saving the " + fileName + " file.\nPlease check file permissions for the Conversion Server folder.");
                    // Opening and serializing failures alike end up in this one message, with
                    // false returned to the caller.
                    return false;
                }
                return true;
            }

            //////////////////////////////////////////////////////////////
            public static Boolean SavePluginConfig(ServerConfigData.PluginConfigData data, string fileName)
            {
                // Same steps as SaveBasicConfig, with the plugin mirror class as the serialized
                // type.
                BBServiceXConfiguration temp = data.finalizeData();

                if (!WaitForFileRelease(fileName, 5000))
                {
                    MessageBox.Show(fileName + " is currently locked by another program or is a read-only file.  Unable to save file.");
                    return false;
                }

                try
                {
                    using (Stream writer = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        XmlTextWriter writer2 = new XmlTextWriter(writer, System.Text.Encoding.UTF8);
                        writer2.Indentation = 4;
                        writer2.IndentChar = ' ';
                        writer2.Formatting = Formatting.Indented;

                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        ns.Add("", "");
                        XmlSerializer serializer = new XmlSerializer(typeof(BBServiceXConfiguration));
                        serializer.Serialize(writer2, temp, ns);
                    }
                }
                catch
                {
                    MessageBox.Show("There was a problem saving the " + fileName + " file.\nPlease check file permissions for the Conversion Server folder.");
                    return false;
                }
                return true;
            }
            #endregion

            //////////////////////////////////////////////////////////////
            public static string FindConfigurationFileName()
            {
                // GetFiles()[0] is the entry assembly's manifest file and its Name is a full path,
                // so the folder is that of the running executable.
                string path = Path.GetDirectoryName(Assembly.GetEntryAssembly().GetFiles()[0].Name);
                // The file name is joined with a backslash, so the result is a Windows path.
                path += "\\watchedDirectory.xml";

                if (File.Exists(path))
                    return path;
                // An empty string signals that no file exists; passed on to Load(string), it gives
                // the empty default object because File.Exists is false for an empty path.
                return "";
            }

            //////////////////////////////////////////////////////////////
            public static Boolean WaitForFileRelease(String fileName, UInt32 timeout)
            {
                // Polls every 100 ms until the file opens or the timeout in milliseconds has
                // passed; with the 5000 used by the saves that is about fifty attempts.
                DateTime startTime = DateTime.Now;
                while (true)
                {
                    // A file that does not exist counts as released, since there is nothing to
                    // wait for and the save will create it.
                    if (File.Exists(fileName) == false)
                        return true;

                    try
                    {
                        // File.Open with only a mode asks for read-write access with no sharing,
                        // so it succeeds only when the file is writable and no other handle is
                        // open on it; the using block closes the handle at once.
                        using (File.Open(fileName, System.IO.FileMode.OpenOrCreate))
                        {
                            return true;
                        }
                    }
                    catch { }

                    // The time is checked after each failed attempt, so at least one open is tried
                    // even with a timeout of zero.
                    if ((DateTime.Now - startTime).TotalMilliseconds >= timeout)
                        return false;

                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        //////////
        static public bool IsBasicConfigPreVersionThree = false;
        /// <summary>
        /// Both flags are static and shared by every conversion in the process.
        /// IsBasicConfigPreVersionThree is only ever set to true, when a basic configuration
        /// without a filecleanup element is converted; IsConfigPreVersionThreeFiveZero records
        /// whether the last converted file had no cleaner named output.
        /// </summary>
        static public bool IsConfigPreVersionThreeFiveZero = true;

        #endregion USER-DEFINED OBJECTS FOR CLASS INTERACTION

        #region SERIALIZED PLUGIN CONFIG OBJECTS
        // These are the objects that define and hold the data from the
        // 'FileName'.config file in the Result Service's install folder.
        // For the AutoCAD plugin, the file is 'AcConvPlugIn.dll.config'.

        [XmlRoot(Namespace = "", ElementName = "configuration", IsNullable = false)]
        public class BBServiceXConfiguration
        {
            /// <summary>
            /// Maps the appSettings element of the .config file; its repeated add children become
            /// the AddType array.
            /// </summary>
            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public AppSettingsType appSettings;

            public BBServiceXConfiguration() { }

            /// <summary>
            /// Scans the add entries by exact, case-sensitive key; a key that appears more than
            /// once takes the value of its last entry, and unknown keys are ignored.
            /// </summary>
            public ServerConfigData.PluginConfigData ToExternal()
            {
                String appName = "";
                String targetExeName = "";
                // Used when no conversionsbeforereload key exists; the value is kept as text and
                // is not checked as a number here.
                String conversionsBeforeReload = "1";
                Boolean killExe = false;

                // Expects the file to contain appSettings with at least one add entry, since the
                // array is walked directly.
                foreach (AddType item in appSettings.addTypes)
                {
                    if (item.key == "appname")
                    { appName = item.value; }

                    if (item.key == "conversionsbeforereload")
                    { conversionsBeforeReload = item.value; }

                    // killExe becomes true whenever the killexename entry carries a value
                    // attribute; the text of that value is not examined.
                    if (item.key == "killexename")
                    { killExe = (item.value != null); }
                }

                // The name is lowered before matching, so any letter case of the five listed
                // plugin names selects an executable name; any other name leaves targetExeName
                // empty.
                switch (appName.ToLower())
                {
                    case "autocad.plugin":
                        targetExeName = "acad";
                        break;
                    case "excel.plugin":
                        targetExeName = "excel";
                        break;
                    case "powerpoint.plugin":
                        targetExeName = "powerpnt";
                        break;
                    case "solidworks.plugin":
                        targetExeName = "sldworks";
                        break;
                    case "word.plugin":
                        targetExeName = "winword";
                        break;
                    default:
                        break;
                }

                // The mirror object itself is passed along with the extracted values.
                return new ServerConfigData.PluginConfigData(appName, targetExeName, conversionsBeforeReload, killExe, this);

            }
        }

        /// <summary>
        /// The array binds to the repeated add elements inside appSettings.
        /// </summary>
        public class AppSettingsType
        {
            [XmlElement("add", Form = XmlSchemaForm.Unqualified)]
            public AddType[] addTypes;

            public AppSettingsType() { }
        }

        /// <summary>
        /// One setting; key and value are both attributes of an add element.
        /// </summary>
        public class AddType
        {
            [XmlAttribute()]
            public string key;

            [XmlAttribute()]
            public string value;

            public AddType() { }
        }

        /// <summary>
        /// Root of the basic configuration file. It uses the same root name, configuration, as the
        /// plugin file, so the type handed to XmlSerializer by the caller decides which layout is
        /// read.
        /// </summary>
        [XmlRoot(Namespace = "", ElementName = "configuration", IsNullable = false)]
        public class Configuration
        {
            /// <summary>
            /// Each child element maps to one field; an element missing from the file leaves its
            /// field null.
            /// </summary>
            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public ArchiveType archive;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public TimeoutType timeout;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public CleanerContainerType filecleanup;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public ModulesType modules;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public SequencerType sequencer;

            public Configuration() { }

            /// <summary>
            /// Builds BasicConfigData from the archive directory, the DFN notifier, the FLSQL
            /// listener, the four named cleaners and the timeout. On the way it rewrites this
            /// object's filecleanup into the four-cleaner layout when the file used an older one.
            /// </summary>
            public ServerConfigData.BasicConfigData ToExternal()
            {
                // These stay empty when no matching notifier or listener item is found below.
                String DFNDir = "";
                String DFNPages = "";
                String DFNRecovnertSameType = "";

                String database = "";
                String UserName = "";
                String password = "";
                String dbSource = "";

                String checkV2 = "";
                String enableLogging = "";

                //defaults if cleaners don't exist in config file
                String tempClean = "true";
                // Each default is replaced only when a cleaner of that name is found in the loop
                // below.
                String tempFrequency = "24";
                String tempAge = "12";

                String archiveClean = "false";
                String archiveFrequency = "30";
                String archiveAge = "60";

                String watchedClean = "false";
                String watchedFrequency = "24";
                String watchedAge = "12";

                String outputClean = "false";
                String outputFrequency = "7";
                String outputAge = "7";

                // Assumed true until the loop meets a cleaner named output.
                IsConfigPreVersionThreeFiveZero = true;

                if (filecleanup != null)
                {
                    // Cleaners are matched by exact name and unknown names are ignored; a repeated
                    // name overwrites the earlier values, and a missing clean, frequency or age
                    // attribute replaces its default with null.
                    foreach (CleanerType item in filecleanup.cleaners)
                    {
                        if (item.name == "temp")
                        {
                            tempClean = item.clean;
                            tempFrequency = item.frequency;
                            tempAge = item.age;
                        }
                        if (item.name == "archive")
                        {
                            archiveClean = item.clean;
                            archiveFrequency = item.frequency;
                            archiveAge = item.age;
                        }
                        if (item.name == "watched")
                        {
                            watchedClean = item.clean;
                            watchedFrequency = item.frequency;
                            watchedAge = item.age;
                        }
                        if (item.name == "output")
                        {
                            outputClean = item.clean;
                            outputFrequency = item.frequency;
                            outputAge = item.age;
                            // This flag is static and shared by every load in the process. It
                            // is reset to true at the start of each load.
                            IsConfigPreVersionThreeFiveZero = false;
                        }                  
                    }

                    // A file with cleaners but none named output is rearranged here: with old
                    // cleaners temp, archive, watched in that order, the new array is temp,
                    // archive, a new output cleaner, watched. This expects at least three old
                    // entries in that order; the values already read by name are untouched, only
                    // this object's filecleanup changes.
                    if (IsConfigPreVersionThreeFiveZero == true)
                    {
                        CleanerContainerType temp = filecleanup;
                        filecleanup = new CleanerContainerType();
                        filecleanup.cleaners = new CleanerType[4];

                        filecleanup.cleaners[0] = temp.cleaners[0];
                        filecleanup.cleaners[1] = temp.cleaners[1];
                        filecleanup.cleaners[3] = temp.cleaners[2];
                        
                        // The inserted cleaner takes the output defaults, since none was in the
                        // file: clean false, frequency 7, age 7.
                        filecleanup.cleaners[2] = new CleanerType();
                        filecleanup.cleaners[2].name = "output";
                        filecleanup.cleaners[2].clean = outputClean;
                        filecleanup.cleaners[2].frequency = outputFrequency;
                        filecleanup.cleaners[2].age = outputAge;
                    }
                }
                else
                {
                    // With no filecleanup element, all four cleaners are built from the defaults
                    // in the order temp, archive, output, watched; IsConfigPreVersionThreeFiveZero
                    // stays true in this case.
                    IsBasicConfigPreVersionThree = true;
                    filecleanup = new CleanerContainerType();
                    filecleanup.cleaners = new CleanerType[4];

                    for (int i = 0; i < 4; i++) { filecleanup.cleaners[i] = new CleanerType(); }

                    filecleanup.cleaners[0].name = "temp";
                    filecleanup.cleaners[0].clean = tempClean;
                    filecleanup.cleaners[0].frequency = tempFrequency;
                    filecleanup.cleaners[0].age = tempAge;

                    filecleanup.cleaners[1].name = "archive";
                    filecleanup.cleaners[1].clean = archiveClean;
                    filecleanup.cleaners[1].frequency = archiveFrequency;
                    filecleanup.cleaners[1].age = archiveAge;

                    filecleanup.cleaners[2].name = "output";
                    filecleanup.cleaners[2].clean = outputClean;
                    filecleanup.cleaners[2].frequency = outputFrequency;
                    filecleanup.cleaners[2].age = outputAge;

                    filecleanup.cleaners[3].name = "watched";
                    filecleanup.cleaners[3].clean = watchedClean;
                    filecleanup.cleaners[3].frequency = watchedFrequency;
                    filecleanup.cleaners[3].age = watchedAge;
                }

                // Expects sequencer with notifiers and listeners items. For the DFN notifier,
                // overwrite feeds DFNPages, and reconvertsametype is normalised so anything but
                // exactly true, such as True or a missing attribute, becomes false.
                foreach (ItemType item in sequencer.notifiers.items)
                {
                    if (item.name == "DFN")
                    {
                        DFNDir = item.directory;
                        DFNPages = item.overwrite;
                        DFNRecovnertSameType = item.reconvertsametype;

                        if (DFNRecovnertSameType != "true") {DFNRecovnertSameType = "false";}
                    }
                }

                // For the FLSQL listener, missing connection attributes get defaults that are
                // written back into the item, so this object keeps them too; Database has no
                // default and can stay null, and with several FLSQL items the last one's values
                // are used.
                foreach (ItemType item in sequencer.listeners.items)
                {
                    if (item.name == "FLSQL")
                    {
                        
                        if (item.UserID == null) {item.UserID = "SYSDBA";}
                        if (item.Password == null) { item.Password = "masterkey"; }
                        if (item.Server == null) { item.Server = "localhost"; }
                        if (item.CheckV2 == null) {item.CheckV2 = "false";}
                        if (item.EnableLogging == null) {item.EnableLogging = "true";}
                        

                        dbSource = item.Server;
                        UserName = item.UserID;
                        password = item.Password;
                        database = item.Database;
                        checkV2 = item.CheckV2;
                        enableLogging = item.EnableLogging;


                    }
                    
                }
                
                // archive and timeout must be present, since their attributes are read directly;
                // this object is passed last, alongside the extracted values.
                return new ServerConfigData.BasicConfigData(archive.directory,
                                                            DFNDir,
                                                            DFNPages,
                                                            enableLogging,
                                                            DFNRecovnertSameType,
                                                            tempClean,
                                                            tempFrequency,
                                                            tempAge,
                                                            archiveClean,
                                                            archiveFrequency,
                                                            archiveAge,
                                                            outputClean,
                                                            outputFrequency,
                                                            outputAge,
                                                            watchedClean,
                                                            watchedFrequency,
                                                            watchedAge,
                                                            timeout.maxTime,
                                                            dbSource,
                                                            UserName,
                                                            password,
                                                            database,
                                                            checkV2,
                                                            this);
            }

        }


        /// <summary>
        /// The archive folder, read from the directory attribute.
        /// </summary>
        public class ArchiveType
        {
            [XmlAttribute()]
            public string directory;

            public ArchiveType() { }
            
          }

        /// <summary>
        /// maxTime stays text and is passed to BasicConfigData unparsed.
        /// </summary>
        public class TimeoutType
        {
            [XmlAttribute()]
            public string maxTime;

            public TimeoutType() { }
        }

        /// <summary>
        /// Five module groups, each a list of dllimport entries; Configuration.ToExternal never
        /// reads modules, so they exist only in this object.
        /// </summary>
        public class ModulesType
        {
            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public DllContainerType acquisition;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public DllContainerType interpretation;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public DllContainerType conversion;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public DllContainerType notification;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public DllContainerType joblistener;

            public ModulesType() { }
        }

        /// <summary>
        /// Of these groups, Configuration.ToExternal reads only notifiers and listeners; acquirers,
        /// interpreters and custompath are kept only in this object.
        /// </summary>
        public class SequencerType
        {
            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public ItemContainerType acquirers;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public ItemContainerType interpreters;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public ItemContainerType notifiers;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public ItemContainerType listeners;

            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public CustompathType custompath;

            public SequencerType() { }
        }
        /// <summary>
        /// The array binds to repeated cleaner elements; Configuration.ToExternal replaces it with
        /// a four-entry array when the file uses an older layout.
        /// </summary>
        public class CleanerContainerType
        {
            [XmlElement("cleaner", Form = XmlSchemaForm.Unqualified)]
            public CleanerType[] cleaners;

            public CleanerContainerType() { }

        }
        /// <summary>
        /// Repeated dllimport elements of one module group, each with name, classname and file
        /// text.
        /// </summary>
        public class DllContainerType
        {
            [XmlElement("dllimport", Form = XmlSchemaForm.Unqualified)]
            public DllType[] dllimports;

            public DllContainerType() { }
        }
        /// <summary>
        /// Repeated item elements; the same item class serves notifiers and listeners, so it
        /// carries the attributes of both.
        /// </summary>
        public class ItemContainerType
        {
            [XmlElement("item", Form = XmlSchemaForm.Unqualified)]
            public ItemType[] items;

            public ItemContainerType() { }
        }

        /// <summary>
        /// The steps of the custom path, kept in file order.
        /// </summary>
        public class CustompathType
        {
            [XmlElement("step", Form = XmlSchemaForm.Unqualified)]
            public StepType[] steps;

            public CustompathType() { }
        }




        /// <summary>
        /// One cleaner, picked out by its name attribute; clean, frequency and age are all stored
        /// as text.
        /// </summary>
        public class CleanerType
        {
            [XmlAttribute()]
            public string name;

            [XmlAttribute()]
            public string clean;

            [XmlAttribute()]
            public string frequency;

            [XmlAttribute()]
            public string age;

            public CleanerType() { }

        }

        public class DllType
        {
            [XmlAttribute()]
            public string name;

            [XmlAttribute()]
            public string classname;

            [XmlAttribute()]
            public string file;

            public DllType() { }
        }

        /// <summary>
        /// directory, overwrite and reconvertsametype are read for the DFN notifier, and Database
        /// through EnableLogging for the FLSQL listener; any attribute missing from the file stays
        /// null.
        /// </summary>
        public class ItemType
        {
            [XmlAttribute()]
            public string name;

            /////////
            [XmlAttribute()]
            public string directory;

            [XmlAttribute()]
            public string overwrite;

            [XmlAttribute()]
            public string reconvertsametype;
            ////////

            [XmlAttribute()]
            public string Database;

            [XmlAttribute()]
            public string Server;

            [XmlAttribute()]
            public string UserID;

            [XmlAttribute()]
            public string Password;

            [XmlAttribute()]
            public string CheckV2;

            [XmlAttribute()]
            public string EnableLogging;


            /// <summary>
            /// Optional filename child element, not read by Configuration.ToExternal.
            /// </summary>
            [XmlElement(Form = XmlSchemaForm.Unqualified)]
            public FilenameType filename;

            public ItemType() { }
        }

        public class StepType
        {
            [XmlAttribute()]
            public string name;

            public StepType() { }
        }

        public class FilenameType
        {
            [XmlAttribute()]
            public string value;

            public FilenameType() { }
        }
        #endregion

        #region SERIALIZED FILE CONFIG OBJECTS
        // These are the objects that define and hold the XML data from the
        // 'WatchedDirectory.xml' file contained in the Result Service's
        // folder.

        [XmlRoot(Namespace = "", ElementName = "watchedDirectory", IsNullable = false)]
        public class OuterWatchedDirectory
        {
            /// <summary>
            /// Root-level deny and allow patterns and the watched directories, each bound to
            /// repeated child elements; an array stays null when the file has none of that element,
            /// which ToExternal checks for.
            /// </summary>
            [XmlElement("deny", Form = XmlSchemaForm.Unqualified)]
            public string[] denys;

            [XmlElement("allow", Form = XmlSchemaForm.Unqualified)]
            public string[] allows;

            [XmlElement("watchedDirectory", Form = XmlSchemaForm.Unqualified)]
            public WatchedDirectoryType[] watchedDirs;

            /// <summary>
            /// The root's baseDirectory attribute; it is handed to the external object's
            /// constructor.
            /// </summary>
            [XmlAttribute()]
            public string baseDirectory;

            public OuterWatchedDirectory() { }

            /// <summary>
            /// Copies each external collection into an array sized by its Count, so none of the
            /// three collections may be null.
            /// </summary>
            public OuterWatchedDirectory(ServerConfigData.OuterWatchedDirectory external)
            {
                this.baseDirectory = external.baseDirectory;

                denys = new string[external.denys.Count];
                int i = 0;
                foreach (string item in external.denys)
                {
                    denys[i] = item;
                    i++;
                }

                allows = new string[external.allows.Count];
                i = 0;
                foreach (string item in external.allows)
                {
                    allows[i] = item;
                    i++;
                }

                // Each watched directory goes through its own conversion constructor, which
                // translates display values into file values.
                watchedDirs = new WatchedDirectoryType[external.watchedDirs.Count];
                i = 0;

                foreach (ServerConfigData.WatchedDirectoryType item in external.watchedDirs)
                {
                    watchedDirs[i] = new WatchedDirectoryType(item);
                    i++;
                }
            }

            /// <summary>
            /// The external root is built first so each watched directory can receive it as parent;
            /// directories are added before the deny and allow patterns.
            /// </summary>
            public ServerConfigData.OuterWatchedDirectory ToExternal()
            {
                ServerConfigData.OuterWatchedDirectory returnVal = new ServerConfigData.OuterWatchedDirectory(baseDirectory);

                if (watchedDirs != null)
                {
                    foreach (WatchedDirectoryType item in watchedDirs)
                    {
                        returnVal.watchedDirs.Add(item.ToExternal(returnVal));
                    }
                }
                if (denys != null)
                {
                    foreach (string item in denys)
                    {
                        returnVal.denys.Add(item);
                    }
                }

                if (allows != null)
                {

                    foreach (string item in allows)
                    {
                        returnVal.allows.Add(item);
                    }
                }

                return returnVal;
            }
        }

        /// <summary>
        /// One watched directory: child lists of stamps, sets, intervals, excludes and deny or
        /// allow patterns, plus text attributes for conversion options. The constructor translates
        /// from the external form for saving; ToExternal passes the stored text back.
        /// </summary>
        public class WatchedDirectoryType
        {
            [XmlElement("Stamp", Form = XmlSchemaForm.Unqualified)]
            public StampType[] stamps;

            [XmlElement("StampAll", Form = XmlSchemaForm.Unqualified)]
            public StampType[] stampalls;

            [XmlElement("set", Form = XmlSchemaForm.Unqualified)]
            public SetType[] sets;

            [XmlElement("interval", Form = XmlSchemaForm.Unqualified)]
            public IntervalType[] intervals;

            [XmlElement("exclude", Form = XmlSchemaForm.Unqualified)]
            public ExcludeType[] excludes;

            [XmlElement("deny", Form = XmlSchemaForm.Unqualified)]
            public string[] denys;

            [XmlElement("allow", Form = XmlSchemaForm.Unqualified)]
            public string[] allows;

            /// <summary>
            /// inputdirectory, outputdirectory and viewonlymode are the XML names, which differ in
            /// case from the field names.
            /// </summary>
            [XmlAttribute("inputdirectory")]
            public string inputDirectory;

            [XmlAttribute()]
            public string extension;

            [XmlAttribute("outputdirectory")]
            public string outputDirectory;

            [XmlAttribute()]
            public string scale;

            [XmlAttribute()]
            public string dpi;

            [XmlAttribute()]
            public string layout;

            [XmlAttribute()]
            public string state;

            [XmlAttribute()]
            public string pagesize;

            [XmlAttribute()]
            public string orientation;

            [XmlAttribute()]
            public string datefilter;

            [XmlAttribute()]
            public string colordepth;

            [XmlAttribute()]
            public string blendmode;

            [XmlAttribute()]
            public string lineMergeOn;
            
            [XmlAttribute()]
            public string mirroredinput;

            [XmlAttribute()]
            public string recursive;

            [XmlAttribute()]
            public string archiveAndDelete;

            [XmlAttribute()]
            public string overwrite;

            [XmlAttribute()]
            public string bookmarks;

            [XmlAttribute()]
            public string properties;

            [XmlAttribute()]
            public string hyperlinks;

            [XmlAttribute("viewonlymode")]
            public string viewOnlyMode;

            [XmlAttribute()]
            public string filterFromDB;

            /// <summary>
            /// XmlSerializer needs this parameterless constructor to create the object while
            /// reading.
            /// </summary>
            public WatchedDirectoryType() { }

            public WatchedDirectoryType(ServerConfigData.WatchedDirectoryType external)
            {
                inputDirectory = external.inputDirectory;
                extension = external.extension;
                // ignoreOutput wins over sourceOutput: it writes the default output folder,
                // sourceOutput writes an empty outputdirectory, and otherwise the chosen folder is
                // written.
                if (external.ignoreOutput == true)			
					outputDirectory = ServerConfigData.BasicConfigData.defOutputDir;
                else if (external.sourceOutput == true)
                    outputDirectory = "";
                else
                    outputDirectory = external.outputDirectory;
                layout = external.layout;
                state = external.state;
                viewOnlyMode = external.viewOnlyMode;

                // XmlSerializer leaves null attributes out, so a disabled date filter writes no
                // datefilter attribute at all.
                datefilter = external.isDateTimeEnabled ? external.datefilter : null;

                // Flags are written as lowercase text, so a value whose ToString is True is stored
                // as true.
                mirroredinput = external.mirroredinput.ToString().ToLower();
                recursive = external.recursive.ToString().ToLower();
                archiveAndDelete = external.archiveAndDelete.ToString().ToLower();
                filterFromDB = external.filterFromDatabase.ToString().ToLower();
                lineMergeOn = external.lineMergeOn.ToString().ToLower();

                scale = TranslateScale(external.scale);

                // The [Use default] display choice becomes null so the attribute is omitted;
                // colordepth alone is compared ignoring case, the others must match exactly.
                dpi = (external.dpi == "[Use default]") ? null : external.dpi;
                pagesize = (external.pagesize == "[Use default]") ? null : external.pagesize;
                orientation = (external.orientation == "[Use default]") ? null : external.orientation;
                colordepth = (string.Compare(external.colordepth, "[Use default]", StringComparison.InvariantCultureIgnoreCase) == 0) ? null : external.colordepth;
                blendmode = (external.blendmode == "[Use default]") ? null : external.blendmode;

                // Only On and Off become true and false; [Use default] and any other text omit the
                // attribute.
                switch (external.overwrite)
                {
                    case "[Use default]":
                        overwrite = null;
                        break;
                    case "On":
                        overwrite = "true";
                        break;
                    case "Off":
                        overwrite = "false";
                        break;
                    default:
                        overwrite = null;
                        break;
                }

                bookmarks = external.bookmarks.ToString().ToLower();

                properties = external.properties.ToString().ToLower();

                hyperlinks = external.hyperlinks.ToString().ToLower();

                // Stamps on page All are written as StampAll elements and the rest as Stamp
                // elements. For example, three stamps with one on page All give a stamps array of
                // two and a stampalls array of one, each keeping its relative order.
                int stampsCount = 0;
                foreach (ServerConfigData.StampType item in external.stamps)
                    if (item.page == "All")
                        stampsCount++;

                stamps = new StampType[external.stamps.Count - stampsCount];
                stampalls = new StampType[stampsCount];
                int j = 0;
                int k = 0;

                for (int i = 0; i < external.stamps.Count; i++)
                {
                    ServerConfigData.StampType item = (ServerConfigData.StampType)external.stamps[i];
                    if (item.page == "All")
                    {
                        stampalls[k] = new StampType(item);
                        k++;
                    }
                    else
                    {
                        stamps[j] = new StampType(item);
                        j++;
                    }
                }

                // Sets, intervals and excludes are copied one to one in list order, each through
                // its own conversion constructor.
                sets = new SetType[external.sets.Count];
                for (int i = 0; i < external.sets.Count; i++)
                {
                    ServerConfigData.SetType item = (ServerConfigData.SetType)external.sets[i];
                    sets[i] = new SetType(item);
                }

                intervals = new IntervalType[external.intervals.Count];
                for (int i = 0; i < external.intervals.Count; i++)
                {
                    ServerConfigData.IntervalType item = (ServerConfigData.IntervalType)external.intervals[i];
                    intervals[i] = new IntervalType(item);
                }

                excludes = new ExcludeType[external.excludes.Count];
                for (int i = 0; i < external.excludes.Count; i++)
                {
                    String item = (String)external.excludes[i];
                    excludes[i] = new ExcludeType(item);
                }

                // Only one pattern list is written: with useAllows false only deny patterns are
                // saved and allows is null; with it true only allow patterns are saved and denys
                // is null.
                if (external.useAllows == false)
                {
                    allows = null;
                    denys = new string[external.denys.Count];

                    int i = 0;
                    foreach (string item in external.denys)
                    {
                        denys[i] = item;
                        i++;
                    }
                }

                else
                {
                    denys = null;
                    allows = new string[external.allows.Count];

                    int i = 0;
                    foreach (string item in external.allows)
                    {
                        allows[i] = item;
                        i++;
                    }
                }

            }

            /// <summary>
            /// Maps a scale display choice to the text stored in the file, mostly a percentage. For
            /// example, 1:8 gives 100/8 = 12.5, and 1"= 1'-0" is one inch to twelve, 100/12 ≈
            /// 8.3333.
            /// </summary>
            private string TranslateScale(string pScale)
            {
                switch (pScale)
                {
                    case "Fit To Paper":
                        return "ScaleToFit";    //0 => if options change, change listed strings
                    case "1'= 1'-0\"":
                    case "1:1":
                        return "100";  //1 & 2
                    case "6\"= 1'-0\"":
                    case "1:2":
                        return "50";    //3 & 4
                    case "3\"= 1'-0\"":
                    case "1:4":
                        return "25";    //5 & 6
                    case "1:8":
                        return "12.5";  //7
                    case "1:10":
                        return "10";    //8
                    case "1\"= 1'-0\"":
                        return "8.3333"; //9
                    case "3/4\" = 1'-0\"":
                    case "1:16":
                        return "6.25";  //10 & 11
                    case "1:20":
                        return "5";     //12
                    case "1/2\" = 1'-0\"":
                        return "4.1667"; //13
                    case "1:30":
                        return "3.3333"; //14
                    case "3/8\" = 1'-0\"":
                        return "3.125";  //15
                    case "1:40":
                        return "2.5";   //16
                    case "1/4\" = 1'-0\"":
                        return "2.0833"; //17
                    case "1:50":
                        return "2";   //18
                    case "3/16\"= 1'-0\"":
                        return "1.5625"; //19
                    case "1/8\" = 1'-0\"":
                        return "1.0417"; //20
                    case "1:100":
                        return "1";   //21
                    case "3/32\"= 1'-0\"":
                        return "0.78125";//22
                    case "1/16\"= 1'-0\"":
                        return "0.5208"; //23
                    case "1/32\"= 1'-0\"":
                        return "0.2604"; //24
                    case "1/64\"= 1'-0\"":
                        return "0.1302"; //25
                    case "1/128\"= 1'-0\"":
                        return "0.0651"; //26
                    case "3:2":
                        return "150"; //27
                    case "2:1":
                        return "200"; //28
                    case "4:1":
                        return "400"; //29
                    case "8:1":
                        return "800"; //30
                    case "10:1":
                        return "1000"; //31
                    case "100:1":
                        return "10000"; //32
                    // An empty choice and [Use default] give null, which omits the scale
                    // attribute.
                    case "":
                    case "[Use default]":
                        return null;  //33 & 34
                }
                // Text not in the table is kept when it parses as a number, so a typed 75 is
                // stored unchanged; anything else, null included, falls back to 100, since a null
                // switch value matches no case.
                if (IsDouble(pScale))
                {
                    return pScale;
                }

                return "100";
            }

            /// <summary>
            /// Double.Parse uses the current culture, so whether text such as 12,5 counts as a
            /// number depends on the machine's settings; null and non-numeric text both throw and
            /// give false.
            /// </summary>
            private bool IsDouble(string pScale)
            {
                try
                {
                    double v = Double.Parse(pScale);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Shows the watched directory by its input directory.
            /// </summary>
            public override string ToString()
            {
                return inputDirectory;
            }
            /// <summary>
            /// Passes the stored text to the external constructor, then adds each child with the
            /// new object as its parent.
            /// </summary>
            public ServerConfigData.WatchedDirectoryType ToExternal(ServerConfigData.OuterWatchedDirectory pParent)
            {
                ServerConfigData.WatchedDirectoryType returnVal;


                returnVal = new ServerConfigData.WatchedDirectoryType(pParent,
                                                                     inputDirectory,
                                                                     extension,
                                                                     outputDirectory,
                                                                     scale,
                                                                     dpi,
                                                                     layout,
                                                                     state,
                                                                     pagesize,
                                                                     orientation,
                                                                     datefilter,
                                                                     colordepth,
                                                                     blendmode,
                                                                     mirroredinput,
                                                                     recursive,
                                                                     archiveAndDelete,
                                                                     overwrite,
                                                                     bookmarks,
                                                                     properties,
                                                                     hyperlinks,
                                                                     viewOnlyMode,
                                                                     filterFromDB,
                                                                     lineMergeOn);

                if (stamps != null)
                {
                    foreach (StampType item in stamps)
                    {
                        // Stamp and StampAll entries end up in one external stamps list, Stamp
                        // entries first, so after a save and reload the stamps on page All follow
                        // the others.
                        returnVal.stamps.Add(item.ToExternal(returnVal));
                    }
                }

                if (stampalls != null)
                {
                    foreach (StampType item in stampalls)
                    {
                        returnVal.stamps.Add(item.ToExternal(returnVal));
                    }
                }

                if (sets != null)
                {
                    foreach (SetType item in sets)
                    {
                        returnVal.sets.Add(item.ToExternal(returnVal));
                    }
                }

                if (intervals != null)
                {
                    foreach (IntervalType interval in intervals)
                    {
                        returnVal.intervals.Add(interval.ToExternal(returnVal));
                    }
                }

                if (excludes != null)
                {
                    foreach (ExcludeType excl in excludes)
                    {
                        returnVal.excludes.Add(excl.ToExternal());
                    }
                }

                if (denys != null)
                {
                    foreach (string item in denys)
                    {
                        returnVal.denys.Add(item);
                    }
                }

                // Allow elements mean the allow list is in use; when there are none, useAllows
                // keeps whatever value the external constructor gave it.
                if (allows != null)
                {
                    returnVal.useAllows = true;
                    foreach (string item in allows)
                    {
                        returnVal.allows.Add(item);
                    }
                }

                // ScaleToFit is turned back into its display text on the external object; any
                // other scale reaches it exactly as stored.
                if (scale == "ScaleToFit")
                {
                    returnVal.scale = "Fit To Paper";
                }
                
                if (mirroredinput == null)
                {
                    mirroredinput = "false";
                }

                if (recursive == null)
                {
                    recursive = "false";
                }

                if (archiveAndDelete == null)
                {
                    archiveAndDelete = "false";
                }

                // With no filterFromDB attribute the default is the opposite of archiveAndDelete:
                // true there gives false, anything else gives true. Like the three defaults above,
                // it is set on this object's field.
                if (filterFromDB == null) // set default if not compatible with config version
                {
                    if (this.archiveAndDelete == "true")
                        filterFromDB = "false";
                    else
                        filterFromDB = "true";
                }                        

                return returnVal;
            }
        }

        /// <summary>
        /// One stamp; BRX and blendMode are the XML attribute names, and a null page stands for All
        /// so that attribute is omitted.
        /// </summary>
        public class StampType
        {
            [XmlAttribute("BRX")]
            public string brx;

            [XmlAttribute()]
            public string opacity;

            [XmlAttribute("blendMode")]
            public string blendmode;

            [XmlAttribute()]
            public string rotation;

            [XmlAttribute()]
            public string x;

            [XmlAttribute()]
            public string y;

            [XmlAttribute()]
            public string page;

            public StampType() { }

            public StampType(ServerConfigData.StampType external)
            {
                this.brx = external.brx;
                this.opacity = external.opacity;
                this.blendmode = external.blendmode;
                this.rotation = external.rotation;
                // The true flag selects the conversion used when saving; ToExternal converts back
                // with false.
                this.x = ServerConfigData.ConvertStampCoords(external.x, true);
                this.y = ServerConfigData.ConvertStampCoords(external.y, true);

                if (external.page == "All")
                    this.page = null;
                else
                    this.page = external.page;
            }

            public override string ToString()
            {
                return this.brx;
            }

            public ServerConfigData.StampType ToExternal(ServerConfigData.WatchedDirectoryType pParent)
            {
                ServerConfigData.StampType returnVal = null;

                // x and y are overwritten in place with the converted values before the external
                // stamp is built.
                this.x = ServerConfigData.ConvertStampCoords(this.x, false);
                this.y = ServerConfigData.ConvertStampCoords(this.y, false);

                // A missing page attribute means the stamp applies to page All.
                if (this.page == null)
                {
                    returnVal = new ServerConfigData.StampType(pParent, this.brx, this.opacity, this.blendmode, this.rotation, this.x, this.y, "All");
                }
                else
                {
                    returnVal = new ServerConfigData.StampType(pParent, this.brx, this.opacity, this.blendmode, this.rotation, this.x, this.y, this.page);
                }

                return returnVal;
            }
        }

        /// <summary>
        /// One plugin setting: plugin, name and value, plus a restore flag stored as lowercase
        /// text.
        /// </summary>
        public class SetType
        {
            [XmlAttribute()]
            public string plugin;

            [XmlAttribute()]
            public string name;

            [XmlAttribute()]
            public string value;

            [XmlAttribute()]
            public string restore;

            public SetType() { }

            public SetType(ServerConfigData.SetType external)
            {
                plugin = external.plugin;
                name = external.name;
                value = external.value;
                restore = external.restore.ToString().ToLower();

                // Four setting names have their values translated with FormSubSet's reverse
                // methods before saving; other names keep their value, and ToExternal passes value
                // back without translation.
                if (this.name == "PlotType")
                    this.value = FormSubSet.TranslatePlotTypeReverse(this.value);
                if (this.name == "PrintComments")
                    this.value = FormSubSet.TranslatePrintCommentsReverse(this.value);
				if (this.name == "PrintCellErrors")
                    this.value = FormSubSet.TranslatePrintCellErrorsReverse(this.value);
                if (this.name == "OutputType")
                    this.value = FormSubSet.TranslateOutputTypeReverse(this.value);

            }

            /// <summary>
            /// Shows the setting as its plugin and name joined by a colon.
            /// </summary>
            public override string ToString()
            {
                return plugin + ":" + name;
            }

            public ServerConfigData.SetType ToExternal(ServerConfigData.WatchedDirectoryType pParent)
            {
                ServerConfigData.SetType returnVal;
                // The stored restore text is turned back into a bool with
                // ServerConfigData.StrToBool.
                returnVal = new ServerConfigData.SetType(pParent,
                                                        plugin,
                                                        name,
                                                        value,
                                                        ServerConfigData.StrToBool(restore));

                return returnVal;
            }
        }

        /// <summary>
        /// A schedule entry; period, day, hour and minute are copied as text both ways with no
        /// checks.
        /// </summary>
        public class IntervalType
        {
            [XmlAttribute()]
            public string period;

            [XmlAttribute()]
            public string day;

            [XmlAttribute()]
            public string hour;

            [XmlAttribute()]
            public string minute;

            public IntervalType() { }

            public IntervalType(ServerConfigData.IntervalType external)
            {
                this.period = external.period;
                this.day = external.day;
                this.hour = external.hour;
                this.minute = external.minute;
            }

            public ServerConfigData.IntervalType ToExternal(ServerConfigData.WatchedDirectoryType pParent)
            {
                ServerConfigData.IntervalType returnVal;
                returnVal = new ServerConfigData.IntervalType(pParent,
                                                              period,
                                                              day,
                                                              hour,
                                                              minute);
                return returnVal;
            }
        }


        /// <summary>
        /// One excluded path; its external form is just the path string.
        /// </summary>
        public class ExcludeType
        {
            [XmlAttribute()]
            public string path;

            public ExcludeType() { }

            public ExcludeType(string external)
            {
                path = external;
            }

            public string ToExternal()
            {
                return path;
            }
        }
        #endregion
    }
}
