using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF.MSAA
{
    /// <summary>
    /// Wraps a text-store document so that the MSAA text services can hand it out (msaatext.h).
    /// For IUnknown-based COM interfaces the declaration order of methods is the vtable order.
    /// </summary>
    [Guid("DCD285FE-0BE0-43BD-99C9-AAAEC513C555")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDocWrap
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDoc([In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown), In] object punk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetWrappedDoc([In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
    }

    /// <summary>
    /// The server side of the MSAA text document manager (msaatext.h): a text store is announced
    /// with NewDocument, reported focused with OnDocumentFocus and withdrawn with RevokeDocument.
    /// </summary>
    [Guid("AD7C73CF-6DD5-4855-ABC2-B04BAD5B9153")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAccServerDocMgr
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NewDocument([In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown), In] object punk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RevokeDocument([MarshalAs(UnmanagedType.IUnknown), In] object punk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnDocumentFocus([MarshalAs(UnmanagedType.IUnknown), In] object punk);
    }

    /// <summary>
    /// The coclass DocWrap: new DocWrap() creates the COM object of DocWrapClass.
    /// </summary>
    [Guid("DCD285FE-0BE0-43BD-99C9-AAAEC513C555")]
    [CoClass(typeof(DocWrapClass))]
    [ComImport]
    public interface DocWrap : IDocWrap
    {
    }

    /// <summary>
    /// The coclass MSAAControl: new MSAAControl() creates the COM object of MSAAControlClass.
    /// </summary>
    [Guid("B5F8FB3B-393F-4F7C-84CB-504924C2705A")]
    [CoClass(typeof(MSAAControlClass))]
    [ComImport]
    public interface MSAAControl : ITfMSAAControl
    {
    }

    /// <summary>
    /// The coclass AccClientDocMgr: new AccClientDocMgr() creates the COM object of AccClientDocMgrClass.
    /// </summary>
    [Guid("4C896039-7B6D-49E6-A8C1-45116A98292B")]
    [CoClass(typeof(AccClientDocMgrClass))]
    [ComImport]
    public interface AccClientDocMgr : IAccClientDocMgr
    {
    }

    /// <summary>
    /// The coclass AccDictionary: new AccDictionary() creates the COM object of AccDictionaryClass.
    /// </summary>
    [Guid("1DC4CB5F-D737-474D-ADE9-5CCFC9BC1CC9")]
    [CoClass(typeof(AccDictionaryClass))]
    [ComImport]
    public interface AccDictionary : IAccDictionary
    {
    }

    /// <summary>
    /// The coclass AccServerDocMgr: new AccServerDocMgr() creates the COM object of AccServerDocMgrClass.
    /// </summary>
    [Guid("AD7C73CF-6DD5-4855-ABC2-B04BAD5B9153")]
    [CoClass(typeof(AccServerDocMgrClass))]
    [ComImport]
    public interface AccServerDocMgr : IAccServerDocMgr
    {
    }
}
