/*
 * COM interface, exposed as IUnknown with fixed dispatch IDs, through which a host starts or stops
 * previewing a named file.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Preview
{
    [ComVisible(true)]
    [Guid("DC4B3B12-80C7-4C9E-840C-16BC9C0B2021")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRevuPreviewControl
    {
        [DispId(1)]
        void DoPreview(string pFileName);

        [DispId(2)]
        void StopPreview();
    }
}
