/*
 * Declares a COM interface bound by its GUID. Its methods fetch a control object, marshaled as
 * IDispatch or as IUnknown, activate, deactivate or delete the view, and return a 32-bit or a
 * 64-bit value from paired getters.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;
    using System.Security.Permissions;
    
    
    [ComImport()]
    [TypeLibType(((short)((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual) 
                | TypeLibTypeFlags.FDispatchable)))]
    [Guid("83A33D75-27C5-11CE-BFD4-00400513BB57")]
    public interface IFeatMgrView
    {
        
        /// <summary>
        /// Returns a 32-bit int, while GetFeatMgrViewWndx64 returns a 64-bit long.
        /// </summary>
        [DispId(1)]
        int GetFeatMgrViewWnd();
        
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetControl();
        
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object IGetControl();
        
        [DispId(4)]
        int ActivateView();
        
        [DispId(5)]
        bool DeActivateView();
        
        [DispId(6)]
        bool DeleteView();
        
        [DispId(7)]
        long GetFeatMgrViewWndx64();
    }
}
