/*
 * Button field adding a highlight mode and image data storage.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFAPushButtonField : IXFAField
	{
        Highlight Highlight { get; }
        ImageEditData DataStorage { get; }
    }
}
