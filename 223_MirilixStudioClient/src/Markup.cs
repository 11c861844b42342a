using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Struct: copies are independent, so changing a property on a copy taken from a collection
	/// leaves the stored item unchanged.
	/// </summary>
	public struct Markup
	{
		//special member used to keep track of any uploads to the server needed for this markup
		[XmlIgnore]
		[JsonIgnore]
		public bool IsPendingUpload { get; set; }

		/// <summary>
		/// Unique Id of a Markup
		/// </summary>
		[XmlElement("ID")]
		public Int64 MarkupID { get; set; }
		/// <summary>
		/// File size, in bytes. 
		/// </summary>
		[XmlElement("S")]
		public Int32 Size { get; set; }
		/// <summary>
		/// CRC32.  May be null or empty.
		/// </summary>
		[XmlElement("CRC")]
		public String CRC { get; set; }
		/// <summary>
		/// Last modified date time of the Markup.
		/// </summary>
		[XmlElement("Mod")]
		public DateTime Modified { get; set; }
		/// <summary>
		/// UserID of the user who created the Markup.
		/// </summary>
		[XmlElement("UID")]
		public Int32 UserID { get; set; }
		/// <summary>
		/// PageNumber of the Markup.  Used for optimized caching.
		/// </summary>
		[XmlElement("PN")]
		public Int32 PageNumber { get; set; }
		/// <summary>
		/// Type of Markup
		/// </summary>
		[XmlElement("T")]
		public String Type { get; set; }
		/// <summary>
		/// Number of Resources.  This should most likely be 0.
		/// </summary>
		[XmlElement("RC")]
		public Int32 ResourceCount { get; set; }
		/// <summary>
		/// Represents 3d location of the markup. Six. 
		/// </summary>
		[XmlElement("RS")]
		public Int32 ResourceSize { get; set; }
		/// <summary>
		/// Sort Key used in rendering the markup; z-index.
		/// Used in SQL Server for optimization.  But is unused.  
		/// We just send it back so it stays in sync.  
		/// </summary>
		[XmlElement("SK")]
		public double SortKey { get; set; }
		/// <summary>
		/// Json representation of the popup.
		/// </summary>
		[XmlElement("PP")]
		public String Popup { get; set; }
		/// <summary>
		/// List of Markup Resource associated with this Markup.
		/// </summary>
		[XmlElement("MRN")]
		public List<MarkupResource> MarkupResources { get; set; }
		/// <summary>
		/// Contains additional cached data for markups. Typically
		/// it contains some additional information needed for clients, such as 
		/// measurements.  This should be valid to deserialize an
		/// object out of.  Serialized in Json.   
		/// </summary>
		[XmlElement("BLOB")]
		public String Blob { get; set; }

		/// <summary>
		/// Has no XmlElement attribute, so XML uses the default element name IconType while every
		/// other field uses a short code.
		/// </summary>
		public string IconType { get; set; }

		/// <summary>
		/// A markup as the web service lists it (the SDK's form), in the server's form that the
		/// session cache and the engine's remote markups keep (int ids), with its resources.
		/// </summary>
		public static Mirilix.Studio.Data.ResponseObjects.Markup Convert(Mirilix.Studio.Client.SDK.Data.Markup pMarkup)
		{
			return new Mirilix.Studio.Data.ResponseObjects.Markup
			{
				MarkupID = checked((int)pMarkup.MarkupID),
				Size = pMarkup.Size,
				CRC = pMarkup.CRC,
				Modified = pMarkup.Modified,
				UserID = pMarkup.UserID,
				PageNumber = pMarkup.PageNumber,
				Type = pMarkup.Type,
				ResourceCount = pMarkup.ResourceCount,
				ResourceSize = pMarkup.ResourceSize,
				SortKey = pMarkup.SortKey,
				Popup = pMarkup.Popup,
				MarkupResources = pMarkup.MarkupResources == null ? null : pMarkup.MarkupResources.ConvertAll(MarkupResource.Convert),
				Blob = pMarkup.Blob,
				IconType = pMarkup.IconType,
				IsPendingUpload = pMarkup.IsPendingUpload
			};
		}
	}
	/// <summary>
	/// Unlike Markup, Modified here is an Int64, not a DateTime.
	/// </summary>
	public class MarkupResource
	{
		/// <summary>
		/// Unique Id of a MarkupResource.
		/// </summary>
		[XmlElement("ID")]
		public Int64 MarkupResourceID { get; set; }
		/// <summary>
		/// File size in bytes.
		/// </summary>
		[XmlElement("S")]
		public Int32 Size { get; set; }
		/// <summary>
		/// CRC32.  May be null or empty.
		/// </summary>
		[XmlElement("CRC")]
		public String CRC { get; set; }
		/// <summary>
		/// Name of the Resource, used as T object in Meta table.
		/// </summary>
		[XmlElement("N")]
		public String Name { get; set; }
		/// <summary>
		/// Last Modified of the Resource.
		/// </summary>
		[XmlElement("Mod")]
		public Int64 Modified { get; set; }
		/// <summary>
		/// Unique Id of the Markup.
		/// </summary>
		[XmlElement("MID")]
		public Int64 MarkupID { get; set; }
		/// <summary>
		/// Document Id that the Markup is attached to.
		/// </summary>
		[XmlElement("DID")]
		public Int32 DocumentID { get; set; }
		/// <summary>
		/// Creator of the markup.
		/// </summary>
		[XmlElement("UID")]
		public Int32 UserID { get; set; }

		/// <summary>
		/// A markup resource as the web service lists it (the SDK's form), in the server's form that
		/// the session cache and the engine's remote markups keep (int ids).
		/// </summary>
		public static Mirilix.Studio.Data.ResponseObjects.MarkupResource Convert(Mirilix.Studio.Client.SDK.Data.MarkupResource pResource)
		{
			return new Mirilix.Studio.Data.ResponseObjects.MarkupResource
			{
				MarkupResourceID = checked((int)pResource.MarkupResourceID),
				Size = pResource.Size,
				CRC = pResource.CRC,
				Name = pResource.Name,
				Modified = pResource.Modified,
				MarkupID = pResource.MarkupID,
				DocumentID = pResource.DocumentID,
				UserID = pResource.UserID
			};
		}
	}
}
