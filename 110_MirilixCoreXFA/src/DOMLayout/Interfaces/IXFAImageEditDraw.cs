/*
 * Image drawing members: data storage, aspect, content type, transfer encoding, raw bytes and a
 * link URI.
 */
using System;

using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFAImageEditDraw : IXFADraw
    {
        ImageEditData DataStorage { get; }
        Aspect ImageAspect { get; }
        string ContentType { get; }
        TransferEncoding TransferEncoding { get; }
        byte[] ImageData { get; }
        Uri HRef { get; }
    }
}
