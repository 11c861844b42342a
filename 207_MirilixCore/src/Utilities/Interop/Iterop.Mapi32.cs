/*
 * P/Invoke declarations for Simple MAPI in MAPI32.DLL: logging on and off, sending mail, resolving
 * and choosing recipients, and freeing buffers that MAPI allocated. It also declares the
 * sequential-layout classes the native calls read. Strings are marshalled as ANSI. MAPILogon
 * returns a session handle through its ref parameter, and the other calls take that handle.
 * Recipient arrays returned by MAPIAddress belong to MAPI and are released with MAPIFreeBuffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    //https://msdn.microsoft.com/en-us/library/office/cc842331.aspx
    public static class Mapi32
    {
        private const string MAPI32_DLL = "MAPI32.DLL";
        public const int MAPI_ORIG = 0; /* Indicator of the recipient's message originator */
        public const int MAPI_LOGON_UI = 0x00000001; /* Display a login box for session */
        public const int MAPI_NEW_SESSION = 0x00000002;
        public const int MAPI_DIALOG = 0x00000008;  /* Display a dialog box.  */
        /// <summary>
        /// 0x0C is the MAPI_DIALOG bit (0x08) combined with bit 0x04.
        /// </summary>
        public const int MAPI_DIALOG_MODELESS = 0x0000000C;
        public const int MAPI_USE_DEFAULT = 0x00000040;
        /// <summary>
        /// MAPI_ORIG, MAPI_TO, MAPI_CC and MAPI_BCC are values for MapiRecipDesc.RecipClass, not
        /// call flags, so their numbers can overlap the flag constants above.
        /// </summary>
        public const int MAPI_TO = 0x00000001; /* Recipient is into recipient list. */
        public const int MAPI_CC = 0x00000002; /* recipient is into copied recipient list. */
        public const int MAPI_BCC = 0x00000003; /* Recipient is into blind copied recipient list. */

        /// <summary>
        /// A return of zero means success; any other value is a MAPI error code.
        /// </summary>
        [DllImport(MAPI32_DLL, CharSet = CharSet.Ansi)] //http://msdn.microsoft.com/en-us/library/office/cc842157.aspx
        public static extern uint MAPILogon(IntPtr hwnd, string prf, string pw, int flg, int rsv, ref IntPtr sess);

        [DllImport(MAPI32_DLL, CharSet = CharSet.Ansi)] //http://msdn.microsoft.com/en-us/library/office/cc842075.aspx
        public static extern uint MAPILogoff(IntPtr sess, IntPtr hwnd, int flg, int rsv);

        [DllImport(MAPI32_DLL, CharSet = CharSet.Ansi)]//http://msdn.microsoft.com/en-us/library/office/cc842160.aspx
        public static extern uint MAPISendMail(
       IntPtr sess, IntPtr hwnd, MapiMessage message, int flg, int rsv);

        [DllImport(MAPI32_DLL, CharSet = CharSet.Ansi)] //http://msdn.microsoft.com/en-us/library/office/cc842160.aspx
        public static extern uint MAPISendMailHelper(
           IntPtr sess, IntPtr hwnd, MapiMessage message, int flg, int rsv);

        [DllImport(MAPI32_DLL, CharSet = CharSet.Ansi)] // HTTP://msdn.microsoft.com/en-us/library/office/cc842115.aspx
        public static extern uint MAPIResolveName(
            IntPtr lhSession, IntPtr ulUIParam, string lpszName, uint flFlags, uint ulReserved, ref MapiRecipDesc lppRecips);

        /// <summary>
        /// On success, lppNewRecips points to an array of lpnNewRecips recipient descriptors
        /// allocated by MAPI, which must be released with MAPIFreeBuffer.
        /// </summary>
        [DllImport(MAPI32_DLL, CharSet = CharSet.Ansi)]//http://msdn.microsoft.com/en-us/library/office/cc842096.aspx
        public static extern uint MAPIAddress(IntPtr lhSession, IntPtr ulUIParam, string lpszCaption,
       uint nEditFields, string lpszLabels, uint nRecips, IntPtr lpRecips, uint flFlags,
       uint ulReserved, ref uint lpnNewRecips, ref IntPtr lppNewRecips);

        [DllImport(MAPI32_DLL)]//http://msdn.microsoft.com/en-us/library/office/cc842146.aspx
        public static extern int MAPIFreeBuffer(IntPtr ptr);

        /// <summary>
        /// Because this is a class with sequential layout, it is passed by reference as a pointer
        /// to the native message structure. Its field order and types must match that structure.
        /// Recips and Files point to unmanaged arrays of RecipCount and FileCount descriptors,
        /// which the caller allocates and frees.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string Text;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipCount;
            public IntPtr Recips;
            public int FileCount;
            public IntPtr Files;
        }

        /// <summary>
        /// RecipClass takes one of the MAPI_ORIG, MAPI_TO, MAPI_CC or MAPI_BCC values. EntryID
        /// points to an EIDSize-byte identifier, or is zero when none is given.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MapiRecipDesc
        {
            public int Reserved;
            public int RecipClass;
            public string Name;
            public string Address;
            public int EIDSize;
            public IntPtr EntryID;
        }

        /// <summary>
        /// Describes one attachment: Path is the file to attach and Name is the name shown for it.
        /// Field order must match the native file descriptor.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string Path;
            public string Name;
            public IntPtr Type;
        }

    }
}
