/*
 * The same image members as IXFAImageEditDraw, but on an interactive field rather than a static
 * draw.
 */
using System;

using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFAImageEditField : IXFAField
    {
        ImageEditData DataStorage { get; }
        Aspect ImageAspect { get; }
        string ContentType { get; }
        TransferEncoding TransferEncoding { get; }
        byte[] ImageData { get; }
        Uri HRef { get; }
    }
}
