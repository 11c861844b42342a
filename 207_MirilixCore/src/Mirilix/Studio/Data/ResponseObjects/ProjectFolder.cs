using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Represents a folder in a Studio project.
    /// </summary>
    public class ProjectFolder
    {
        #region Constructors
        /// <summary>
        /// Constructs an instance of ProjectFolder.
        /// </summary>
        public ProjectFolder()
        {
            // Both lists start empty so a folder with no children deserializes to empty lists
            // rather than null, and callers can iterate without a null check. XmlSerializer
            // appends repeated ProjectFile and ProjectFolder elements into these existing
            // instances.
            this.ProjectFiles = new List<ProjectFile>();
            // ProjectFolders nests the same type, so a whole folder tree is read recursively from
            // nested ProjectFolder elements without any wrapper element.
            this.ProjectFolders = new List<ProjectFolder>();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The unique identifier for the folder.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// The name of the folder.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The fully qualified path to this folder relative to the content root.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The creation date-time for the folder.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        /// The guid of the folder.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// The ID of the parent folder to this folder.
        /// </summary>
        public int ParentFolderID { get; set; }

        /// <summary>
        /// For the authenticated user, the permission level
        /// on this folder.
        /// </summary>
        public int? Permission { get; set; }

        /// <summary>
        /// A list of all the project files that are immediate children
        /// of this folder.
        /// </summary>
        [XmlElement("ProjectFile")]
        public List<ProjectFile> ProjectFiles { get; set; }

        /// <summary>
        /// A list of all the project folders that are immediate children
        /// of this folder.
        /// </summary>
        [XmlElement("ProjectFolder")]
        public List<ProjectFolder> ProjectFolders { get; set; }
        #endregion
    }
}
