/*
 * Describes a stored file for XmlSerializer: DocumentID is written as the ID element, while every
 * other property is written under its own name.
 */
using System.Xml.Serialization;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data.ResponseObjects
{
	public class FileProperty
	{
		[XmlElement("ID")]
		public int DocumentID { get; set; }
		public string Name { get; set; }
		public long Uploaded { get; set; }
		public int Size { get; set; }
		public string Location { get; set; }
		public long Created { get; set; }
		public string CRC { get; set; }
		public string Source { get; set; }
        public int RSize { get; set; }
    }
}
