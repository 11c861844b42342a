using System;
using System.Xml;

namespace Mirilix.Stamp.V1
{
    /// <summary>
    /// Stream interface for exporting and importing Stamps V1
    /// </summary>
	public interface ITSStream
	{
		/// <summary> Writes the internal state to a XMLTextWriter </summary>
		/// <param name="pXml">the XmlTextWriter (optional)</param>
		/// <returns>True if successful otherwise false</returns>
		Boolean XmlWrite( XmlTextWriter pXml );

		/// <summary> Reads the stamp from a xml node</summary>
		/// <param name="pNode">The xml node</param>
		/// <returns>True if successful, otherwise false.</returns>
		Boolean XmlRead( XmlNode pNode ); //Used on the server only

		/// <summary>
		/// Formats the stamp to a buffer
		/// </summary>
		/// <param name="pChannel">A ref to the server</param>
		/// <param name="pCommandState">the state to send to the PC object</param>
		/// <returns>True if successful otherwise false</returns>
		Boolean TSChannelWrite( ATSChannel pChannel, CommandState pCommandState );
	}
}
