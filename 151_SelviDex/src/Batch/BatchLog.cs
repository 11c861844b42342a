/*
 * Carries the batch log settings, read from a BatchLog XML element and written back by Save.
 * Nothing changes the values after construction, so both constructors set every field.
 */
namespace SelviDex.Batch
{
	using System;
	using System.IO;
	using System.Xml;

	internal class BatchLog
	{
		// XML Keys
		//
		internal const String BATCH_LOG = "BatchLog";
		private const String LOG_ON_KEY = "LogOn";	
		private const String LOG_FILENAME_KEY = "LogFilename";	
		private const String HEADER_KEY = "Header";	
		private const String USER_COMMENT_KEY = "UserComment";	
		private const String APPEND_KEY = "Append";	
		
		// Batch data
		//
        private bool m_bLogOn;
        private string m_sLogFileName;
        private string m_sHeader;
        private string m_sUserComment;
        private bool m_bAppend;

		/// <summary>
		/// This default state matches what the XML constructor yields when every element is
		/// missing.
		/// </summary>
		internal BatchLog()
		{
			// Initialization
			//			
			m_bLogOn = false;
			m_sLogFileName = "";
			m_sHeader = "";
			m_sUserComment = "";
			m_bAppend = false;
		}

		/// <summary>
		/// Constructs a BatchLog object from XmlNode object given
		/// </summary>
		/// <param name="pXmlNode">The XmlNode of a BatchLog</param>
		internal BatchLog(XmlNode pXmlNode)
		{
			// Load File properties
			//
			XmlNode XmlNodeValue = pXmlNode.SelectSingleNode("LogOn/text()");
			// A missing element falls back to false, but bool.Parse throws FormatException for any
			// text other than True or False in any letter case.
			m_bLogOn = (XmlNodeValue != null) ? bool.Parse(XmlNodeValue.Value) : false;

			XmlNodeValue = pXmlNode.SelectSingleNode("LogFilename/text()");
			// An element that Save wrote empty has no text node, so it loads back as "" rather
			// than failing.
			m_sLogFileName = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("Header/text()");
			m_sHeader = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("UserComment/text()");
			m_sUserComment = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("Append/text()");
			m_bAppend = (XmlNodeValue != null) ? bool.Parse(XmlNodeValue.Value) : false;
		}

		// Properties
		//
		public bool LogOn
		{
			get { return m_bLogOn;}
		}

		public string LogFileName
		{	
			get { return m_sLogFileName;}
		}

		public string Header
		{	
			get { return m_sHeader;}
		}

		public string UserComment
		{	
			get { return m_sUserComment;}
		}

		public bool Append
		{	
			get { return m_bAppend;}
		}

		/// <summary>
		/// Writes the same element names the XML constructor queries, with booleans as True or
		/// False so that bool.Parse reads them back; it always returns true.
		/// </summary>
		internal bool Save(XmlTextWriter pXW)
		{
			// Write element start.
			//
			pXW.WriteStartElement(BATCH_LOG);

			// Write element values
			//
			pXW.WriteElementString(LOG_ON_KEY, m_bLogOn.ToString());
			pXW.WriteElementString(LOG_FILENAME_KEY, m_sLogFileName);
			pXW.WriteElementString(HEADER_KEY, m_sHeader);
			pXW.WriteElementString(USER_COMMENT_KEY, m_sUserComment);
			pXW.WriteElementString(APPEND_KEY, m_bAppend.ToString());

			// write element end
			//
			pXW.WriteEndElement();
			return true;
		}
	}
}
