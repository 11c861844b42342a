/*
 * Declares a ComImport interface whose read-only properties return the separate preference groups
 * as interface pointers, along with Application. The slots follow declaration order, not DispId
 * order. Drafting, with DispId 9, is declared before Selection, with DispId 8, and swapping their
 * declarations would make each early-bound getter call the other's slot.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("C2A67E24-E163-4972-836A-490B41127A35")]
    public interface IAcadPreferences {
        AcadApplication Application
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesFiles Files
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesDisplay Display
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesOpenSave OpenSave
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesOutput Output
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesSystem System
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesUser User
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesDrafting Drafting
        {
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Selection keeps DispId 8 for late-bound callers, but its vtable slot comes after
        /// Drafting's.
        /// </summary>
        AcadPreferencesSelection Selection
        {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        AcadPreferencesProfiles Profiles
        {
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
