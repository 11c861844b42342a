/*
 * Holds the batch log options (logging on, file name, header, user comment, append mode) and moves
 * them to and from a BatchLog XML element.
 */
using System.Xml;

namespace SelviDex.Batch;

internal class BatchLog
{
	internal const string BATCH_LOG = "BatchLog";

	private const string LOG_ON_KEY = "LogOn";

	private const string LOG_FILENAME_KEY = "LogFilename";

	private const string HEADER_KEY = "Header";

	private const string USER_COMMENT_KEY = "UserComment";

	private const string APPEND_KEY = "Append";

	private bool m_bLogOn;

	private string m_sLogFileName;

	private string m_sHeader;

	private string m_sUserComment;

	private bool m_bAppend;

	public bool LogOn => m_bLogOn;

	public string LogFileName => m_sLogFileName;

	public string Header => m_sHeader;

	public string UserComment => m_sUserComment;

	public bool Append => m_bAppend;

	/// <summary>
	/// Defaults: logging off, empty strings and append off.
	/// </summary>
	internal BatchLog()
	{
		m_bLogOn = false;
		m_sLogFileName = "";
		m_sHeader = "";
		m_sUserComment = "";
		m_bAppend = false;
	}

	/// <summary>
	/// A missing child element falls back to false or an empty string. LogOn or Append text that is
	/// present must parse as "True" or "False" in any case, or bool.Parse throws.
	/// </summary>
	internal BatchLog(XmlNode pXmlNode)
	{
		XmlNode xmlNode = pXmlNode.SelectSingleNode("LogOn/text()");
		m_bLogOn = xmlNode != null && bool.Parse(xmlNode.Value);
		xmlNode = pXmlNode.SelectSingleNode("LogFilename/text()");
		m_sLogFileName = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("Header/text()");
		m_sHeader = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("UserComment/text()");
		m_sUserComment = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("Append/text()");
		m_bAppend = xmlNode != null && bool.Parse(xmlNode.Value);
	}

	/// <summary>
	/// Writes the same element names the XML constructor reads, with bools as "True"/"False", so a
	/// saved log reads back unchanged; always returns true.
	/// </summary>
	internal bool Save(XmlTextWriter pXW)
	{
		pXW.WriteStartElement("BatchLog");
		pXW.WriteElementString("LogOn", m_bLogOn.ToString());
		pXW.WriteElementString("LogFilename", m_sLogFileName);
		pXW.WriteElementString("Header", m_sHeader);
		pXW.WriteElementString("UserComment", m_sUserComment);
		pXW.WriteElementString("Append", m_bAppend.ToString());
		pXW.WriteEndElement();
		return true;
	}
}
