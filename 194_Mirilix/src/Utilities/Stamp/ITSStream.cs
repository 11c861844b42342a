/*
 * Declares writing to an XmlTextWriter, reading from an XmlNode and writing to an ATSChannel, each
 * returning a bool.
 */
using Mirilix.Brewery.V1;
using System.Xml;

namespace Mirilix.Utilities.Stamp
{
	public interface ITSStream
	{
		bool XmlWrite(XmlTextWriter pXml);
		bool XmlRead(XmlNode pNode);
		bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState);
	}
}
