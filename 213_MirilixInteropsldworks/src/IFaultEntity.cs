/*
 * Declares a COM interface that the runtime binds to by its GUID rather than implementing here; a
 * COM object cast to it routes each call to the matching slot, by vtable or by dispatch ID.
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
    [Guid("9EF72595-1414-46bf-B4BB-B0DA133C893C")]
    public interface IFaultEntity
    {
        
        /// <summary>
        /// Member order fixes the vtable slots, so reordering members breaks early-bound calls.
        /// </summary>
        [DispId(3)]
        int get_ErrorCode([In()] int Index);
        
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Entity2([In()] int Index);
    }
}
