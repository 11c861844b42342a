/*
 * Declares a hidden COM dispatch-only interface of void members; a caller going through IDispatch
 * reaches each member by its DispId, not by its position in the declaration. The Guid gives the
 * interface identity a COM caller asks for. Most members take only in-parameters, and the out and
 * ref members are the only way an implementer can hand a value back through the same call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.Interop.Events.Broker4
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [Guid("3d24d37f-06b1-4917-ac33-0e8b26868032")]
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
        /// An out parameter reaches the implementer by reference, and C# requires every
        /// implementation to assign param1 before returning, even if it assigns null.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginShortcutMenuDefault(out AcadPopupMenu param1);

        /// <summary>
        /// Two values come back in one call here, the menu and the selection set, so both must be
        /// assigned.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginShortcutMenuEdit(out AcadPopupMenu param1, out AcadSelectionSet param2);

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
        /// DispId 30 sits between 19 and 20 in declaration order. Because dispatch goes by id,
        /// reordering members leaves calls unchanged, but changing any id sends that call to a
        /// different member.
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

        /// <summary>
        /// param1 is a 64-bit long here, while the application-level WindowMovedOrResized in
        /// Broker5 to Broker7 takes an int. Each width sets how that argument is marshaled.
        /// </summary>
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
        /// The bool is passed by reference, so a value the implementer assigns to param1 is written
        /// back to the caller after the call returns.
        /// </summary>
        [DispId(34)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void BeginDocClose(ref bool param1);
    }
}
