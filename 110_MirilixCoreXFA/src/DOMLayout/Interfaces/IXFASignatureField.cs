/*
 * Text edit field that also reports its signature type.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFASignatureField : IXFATextEditField
	{
		SignatureSignatureType SigType { get; }
	}
}
