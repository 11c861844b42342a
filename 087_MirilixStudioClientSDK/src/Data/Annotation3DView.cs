using System;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Annotation 3D View information
    /// </summary>
    public class Annotation3DView
    {
        /// <summary>
        /// Object ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Document ID
        /// </summary>
        public int DocumentID {get; set; }

        /// <summary>
        /// Cross Reference to Annotation in session
        /// </summary>
        public int AnnotationXRef { get; set; }

        /// <summary>
        /// Page index
        /// </summary>
        public int PageIndex {get; set; }
        
        /// <summary>
        /// Annotation name
        /// </summary>
        public String Name { get; set; }    

        /// <summary>
        /// View size
        /// </summary>
        public int Size { get; set; }
    }
}
