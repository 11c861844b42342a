/*
 * InterfaceType(1) makes this an IUnknown-only interface, unlike the others here, so calls bind
 * purely by vtable order and the DispIds play no part in dispatch; EnableShadowDisplay is
 * read-only.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace Mirilix.Interop.acad
{
    [Guid("847A8F18-D313-4382-8FC1-BDF7982B2F31")]
    [ComImport]
    [TypeLibType(64)]
    [InterfaceType(1)]
    public interface IAcadShadowDisplay
    {
        AcShadowDisplayType ShadowDisplay
        {
            [DispId(65537)] get;
            [DispId(65537)] set;
        }

        int EnableShadowDisplay
        {
            [DispId(65539)] get;
        }

    }
}
