using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Parser
{
	/// <summary>
	/// This delegate defines the signature of the event handler used when a stream reader has read a complete entity and it is to be constructed.
	/// </summary>
	/// <param name="streamReader">Stream from which entity was read.</param>
	public delegate void ParsingHandler(System.IO.StreamReader streamReader);
}
