using System;
using Mirilix.Plugin.Localization;

namespace Mirilix.Admin.Library.Plugin.RevitAddinsIO
{
    /// <summary>
    /// Represents a Revit Addin Entry
    /// </summary>
    public class RevitAddinNode
    {
        /// <summary>
        /// The addin type. i.e. Command, Application etc
        /// </summary>
        public string Type
        { get; set; }

        /// <summary>
        /// The addin name
        /// </summary>
        public string Name
        { get; set; }

        /// <summary>
        /// The full namespace and class name of the external application
        /// </summary>
        public string FullClassName
        { get; set; }

        /// <summary>
        /// The path to the addin assembly
        /// </summary>
        public string AssemblyPath
        { get; set; }

        // The client ID
        public string ClientID
        { get; set; } 

        // The vendor ID
        public string VendorID
        { get; set; }

        // The vendor description
        public string VendorDescription
        { get; set; }

        //Add the Revit year that is associated with this addin
        public string Year { set; get; }
    }
}
