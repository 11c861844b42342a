/*
 * Declares a hidden COM dispatch interface with the same application notification members and
 * DispIds as the Broker5 and Broker6 interfaces. Its Guid is written in upper case, but Guid
 * values compare without regard to case, so only its digits distinguish it. Each member returns
 * void and is reached through IDispatch by its id.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.Interop.Events.Broker7
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("D523CB7C-30B6-4A7A-8C2D-79B23B4878A9")]
    public interface _DAcadApplicationEvents
    {
        /// <summary>
        /// param2 is declared as object, so the new value may arrive as any variant type, and an
        /// implementer has to check its runtime type before using it.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SysVarChanged(string param1, object param2);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void NewDrawing();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void AppActivate();

        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void AppDeactivate();

        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void WindowMovedOrResized(int param1, bool param2);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginModal();

        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndModal();

        /// <summary>
        /// A ref bool: the implementer's assignment to param1 returns to the caller once the call
        /// completes.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginQuit(ref bool param1);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginFileDrop(string param1, ref bool param2);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ARXLoaded(string param1);

        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ARXUnloaded(string param1);

        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginPlot(string param1);

        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndPlot(string param1);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginSave(string param1);

        [DispId(20)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndSave(string param1);

        /// <summary>
        /// BeginOpen and EndOpen form a pair: a change the implementer makes to BeginOpen's ref
        /// string goes back to the caller, but a change to EndOpen's string does not.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginOpen(ref string param1);

        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndOpen(string param1);

        /// <summary>
        /// These members are numbered 17 and 18 but declared after ids 21 and 22; the id, not the
        /// position, selects the member.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginCommand(string param1);

        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndCommand(string param1);

        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginLisp(string param1);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndLisp();

        [DispId(24)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void LispCancelled();

        [DispId(25)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void WindowChanged(AcWindowState param1);
    }
}
