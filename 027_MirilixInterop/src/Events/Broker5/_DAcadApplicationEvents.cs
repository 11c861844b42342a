/*
 * Declares a hidden COM dispatch interface of application-wide notifications, and each member is
 * reached through IDispatch by its DispId. Its members and ids match the Broker6 and Broker7
 * interfaces of the same name, and only the Guid differs. Each copy therefore answers to a
 * different interface identity, and the namespace keeps the same-named types apart.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.Interop.Events.Broker5
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("006cfd3b-443b-4a18-b071-d5c7c6e6344c")]
    public interface _DAcadApplicationEvents
    {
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
        /// BeginQuit passes its bool by reference, so whatever the implementer stores in param1 is
        /// returned to the caller.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginQuit(ref bool param1);

        /// <summary>
        /// Only param2 is by reference here; param1 is an in-only string.
        /// </summary>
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
        /// BeginOpen takes its string by ref, so an implementer can replace param1 and the new
        /// string goes back to the caller. EndOpen below takes its string by value.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginOpen(ref string param1);

        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndOpen(string param1);

        /// <summary>
        /// DispIds 17 and 18 follow 21 and 22 in the declaration. Invocation goes by id, not by
        /// slot, so this order has no effect on which member a call reaches.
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
