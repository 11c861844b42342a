/*
 * Wraps a creatable COM class with one method: it hands a string to the COM object and returns an
 * int, plus an object through an out parameter.
 */
namespace Mirilix.Interop.sldworks
{
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("5BA43DEA-6E02-4A12-B873-7AFCDCA61EF7")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public class SwPEClassFactoryClass : ISwPEClassFactory, SwPEClassFactory
    {
        /// <summary>
        /// StrPartnerEntitlement is marshaled as a BSTR, TokenObject comes back as an IDispatch
        /// object, and the int result is returned from COM unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual extern int SetPartnerKey([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string StrPartnerEntitlement, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] out object TokenObject);
    }
}
