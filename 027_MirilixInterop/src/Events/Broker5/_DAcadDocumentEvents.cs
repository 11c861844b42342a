/*
 * Declares a hidden COM dispatch interface of per-document notifications. Its members, DispIds and
 * parameter types equal those of the Broker4 interface of the same name, and only the Guid
 * differs, which gives it a separate interface identity. Calls reach members by DispId through
 * IDispatch, and the out and ref parameters are the only paths an implementer has for returning
 * data.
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
    [Guid("1c5f04bb-9e50-489e-a879-65225e27a6cd")]
    public interface _DAcadDocumentEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginSave(string param1);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndSave(string param1);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginCommand(string param1);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndCommand(string param1);

        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginLisp(string param1);

        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndLisp();

        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void LispCancelled();

        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SelectionChanged();

        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Activate();

        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Deactivate();

        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginRightClick(object param1);

        /// <summary>
        /// An out parameter obliges any implementation to assign param1 before it returns, and the
        /// assigned menu object travels back through the by-reference argument.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginShortcutMenuDefault(out AcadPopupMenu param1);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginShortcutMenuEdit(out AcadPopupMenu param1, out AcadSelectionSet param2);

        /// <summary>
        /// The two parameters go in opposite directions: param1 is returned to the caller, while
        /// param2 is an in-only string.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginShortcutMenuCommand(out AcadPopupMenu param1, string param2);

        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginShortcutMenuGrip(out AcadPopupMenu param1);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginShortcutMenuOsnap(out AcadPopupMenu param1);

        /// <summary>
        /// Ids jump from 19 to 30 here, and 3 to 5 and 26 to 28 are absent. The gaps do no harm
        /// because each member is looked up by its own id.
        /// </summary>
        [DispId(30)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndShortcutMenu(out AcadPopupMenu param1);

        [DispId(20)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginDoubleClick(object param1);

        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ObjectAdded(object param1);

        /// <summary>
        /// ObjectErased takes a 64-bit long rather than an object, unlike ObjectAdded and
        /// ObjectModified on either side of it.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ObjectErased(long param1);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ObjectModified(object param1);

        [DispId(24)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginPlot(string param1);

        [DispId(25)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void EndPlot(string param1);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void WindowMovedOrResized(long param1, bool param2);

        [DispId(31)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void LayoutSwitched(string param1);

        [DispId(32)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void WindowChanged(AcWindowState param1);

        [DispId(33)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginClose();

        /// <summary>
        /// param1 is passed by reference, so a bool the implementer assigns is written back to the
        /// caller when the call returns.
        /// </summary>
        [DispId(34)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginDocClose(ref bool param1);
    }
}
