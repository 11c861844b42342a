using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Xml;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Used for Svelte using Xml.
	/// </summary>								
	public class Chat
	{
		/// <summary>
		/// In Unix Timestamp in microseconds.  
		/// </summary>
		[XmlElement("TS")]
		public Int64 TimeStamp { get; set; }
		
		/// <summary>
		/// The content of the chat.
		/// </summary>
		[XmlIgnore]
		public String ChatText { get; set; }

		/// <summary>
		/// Exposes ChatText as XmlCDataSection for .NET.
		/// Serialization.
		/// XmlElement name should not be changed without permission as
		/// web clients are dependent on it as well.
		/// </summary>
		[JsonIgnore]
		[XmlElement("T")]
		public XmlCDataSection ChatTextCData
		{
			// A fresh document serves only as a factory for the CDATA node, which keeps markup
			// characters in ChatText from being escaped.
			get
			{
				XmlDocument d = new XmlDocument();
				return d.CreateCDataSection(ChatText);
			}
			set
			{
				// A null value throws here.
				this.ChatText = value.Data;
			}
		}
		
		/// <summary>
		/// The name of chat's creator. Property label weird due to mismatch in 
		/// legacy code and web client.
		/// </summary>
		[XmlElement("N")]
		public String UserName { get; set; }
		
		/// <summary>
		/// ID of the document that chat is tied to. May be null.
		/// </summary>
		[XmlElement("DID")]
		public Int32 DocumentID { get; set; }
		
		/// <summary>
		/// In XML form as an XY position.  
		/// </summary>
		[XmlElement("PP")]
		public String PagePosition { get; set; }

		/// <summary>
		/// ID of the user who created the Chat.
		/// </summary>
		[XmlElement("UID")]
		public Int32 UserID { get; set; }

		/// <summary>
		/// Type of Chat.  
		/// 0 = general chat.
		/// 1 = in-studio chat.  
		/// 2 = markup only chat.
		/// 3 = markup reply.  
		/// 4 = chat reply.  
		/// 5 = markup reply deleted.  
		/// 6 = chat reply deleted.  
		/// 7 = participant added.  
		/// 8 = participant removed. 
		/// 9 = chat load.
		/// </summary>
		[XmlElement("TP")]
		public Int32 Type { get; set; }
		
		/// <summary>
		/// In seralized JSON format; only if chat is markup only chat.
		/// </summary>
		[XmlElement("MID")]
		public String MarkupIDs { get; set; }
		
		/// <summary>
		/// If this is a reply, this is the parent chat's ID.  Chats must already
		/// exist in order to be added as a child.  
		/// </summary>
		[XmlElement("CID")]
		public Int32 HistoryID { get; set; }
		
		/// <summary>
		/// Sequence ID of current sequence.  Used for undo history.  
		/// </summary>
		[XmlElement("SEQ")]
		public Int32 SequenceID { get; set; }

		/// <summary>
		/// In XML form as an XYZ position.  
		/// </summary>
		[XmlElement("TDP")]
		public String ThreeDPosition { get; set; }

		/// <summary>
		/// No doc comment; it serializes as element IT.
		/// </summary>
		[XmlElement("IT")]
		public string IconType { get; set; }

		/// <summary>
		/// A chat as the web service lists it, in the server's form that the session cache keeps.
		/// </summary>
		public static Mirilix.Studio.Data.ResponseObjects.Chat Convert(Chat pChat)
		{
			return new Mirilix.Studio.Data.ResponseObjects.Chat
			{
				TimeStamp = pChat.TimeStamp,
				ChatText = pChat.ChatText,
				UserName = pChat.UserName,
				DocumentID = pChat.DocumentID,
				PagePosition = pChat.PagePosition,
				UserID = pChat.UserID,
				Type = pChat.Type,
				MarkupIDs = pChat.MarkupIDs,
				HistoryID = pChat.HistoryID,
				SequenceID = pChat.SequenceID,
				ThreeDPosition = pChat.ThreeDPosition,
				IconType = pChat.IconType
			};
		}
	}
}
