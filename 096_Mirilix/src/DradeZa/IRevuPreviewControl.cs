/*
 * Declares the COM-visible, IUnknown-based interface through which a host asks this control to
 * preview a named file and to stop previewing it.
 */
#region Namespaces


using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;


#endregion

namespace DradeZa
{ 
    [Guid("DC4B3B12-80C7-4C9E-840C-16BC9C0B2017")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IRevuPreviewControl
    {
        [DispId(1)]
        void DoPreview(string pFileName);
        [DispId(2)]
        void StopPreview();
    }
}
