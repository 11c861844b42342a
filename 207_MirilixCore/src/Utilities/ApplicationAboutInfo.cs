using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Entry for storing application information.
    /// </summary>
    public class ApplicationAboutInfo
    {
        /// <summary>
        /// Create an instance of <cref type="ApplicationAboutInfo"/>
        /// </summary>
        /// <param name="title">About Dialog Title</param>
        /// <param name="logfile">Log File location.</param>
        /// <param name="serial">Product Serial #</param>
        public ApplicationAboutInfo(string title, string logfile, String serial, String version, String name)
        {
            // Values are stored as given, with no null or empty check. The private setters mean
            // they are fixed after construction, so a dialog reading this object always sees the
            // same values it was built with.
            Title = title;
            LogFile = logfile;
            Serial = serial;
            // The version and name parameters land in ProductVersion and ProductName, so callers
            // must pass them in that order, after serial; swapping them would compile and show the
            // wrong text.
            ProductVersion = version;
            ProductName = name;
        }

        /// <summary>
        /// About Dialog Title
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Log File location.
        /// </summary>
        public string LogFile { get; private set; }

        /// <summary>
        /// Product Serial #
        /// </summary>
        public String Serial { get; private set; }

        /// <summary>
        /// Product Version
        /// </summary>
        public String ProductVersion { get; private set; }

        /// <summary>
        /// Product Name
        /// </summary>
        public String ProductName { get; private set; }
    }

}
