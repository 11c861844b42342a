using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Xml;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Used for Svelte.
	/// </summary>
	[XmlRoot("JsonSequence")]
	public class Sequence
	{
		/// <summary>
		/// Unique ID for the Sequence
		/// </summary>
		[XmlElement("ID")]
		public Int32 SequenceID { get; set; }
		/// <summary>
		/// ID of the user who created the Sequence.
		/// </summary>
		[XmlElement("UID")]
		public Int32 UserID { get; set; }
		/// <summary>
		/// Keeps track of the most recent state.
		/// Contains Sequence's relevant data in serialized form.
		/// </summary>
		[XmlIgnore]
		public String Data { get; set; }

		/// <summary>
		/// Exposes Data as XmlNode for .NET. Serialization.
		/// XmlElement name should not be changed without permission as
		/// web clients are dependent on it as well.
		/// </summary>
		[JsonIgnore]
		[XmlElement("DATA")]
		public XmlNode DataXmlNode
		{
			// Data must hold one well-formed XML element; LoadXml throws on null or on plain text.
			get
			{
				XmlDocument d = new XmlDocument();
				// With no resolver, external entities and DTDs are not fetched while parsing.
				d.XmlResolver = null;
				d.LoadXml(Data);
				return d.DocumentElement;
			}
			set
			{
				// The whole node including its own tag is stored, so the getter returns an element
				// of the same name.
				this.Data = value.OuterXml;
			}
		}

		/// <summary>
		/// A sequence as the web service lists it (the SDK's form), in the server's form that the
		/// session cache and the engine's remote documents keep.
		/// </summary>
		public static Mirilix.Studio.Data.ResponseObjects.Sequence Convert(Mirilix.Studio.Client.SDK.Data.Sequence pSequence)
		{
			return new Mirilix.Studio.Data.ResponseObjects.Sequence
			{
				SequenceID = pSequence.SequenceID,
				UserID = pSequence.UserID,
				Data = pSequence.Data
			};
		}
	}
}
