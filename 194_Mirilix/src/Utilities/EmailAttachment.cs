/*
 * Sends mail through the Simple MAPI MAPISendMail call, with recipients and attachments marshaled
 * into unmanaged memory, and runs a helper process to fetch a list of addresses. The public Email
 * overloads pack their arguments into an EmailMessage and start an STA thread that runs EmailImpl,
 * so the caller returns before the mail dialog appears. EmailImpl builds the recipient and file
 * arrays with MakeRecipDesc and the pointer helpers, calls MAPISendMail, then destroys and frees
 * every block it allocated. GetAddresses reads the registry to choose a 32-bit or 64-bit helper
 * executable, waits for it while pumping UI messages, and reads its results from a temp file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities;
using Mirilix.Utilities.Interop; using Mirilix.Core.Utilities.Interop;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Mirilix.Utilities
{
    public static class EmailAttachment
    {
        /// <summary>
        /// Recipient class values for MapiRecipDesc.RecipClass: 0 for the originator, then 1 to 3
        /// for To, Cc and Bcc, used in that order by EmailImpl.
        /// </summary>
        private const int MapiOrigin = 0;
        private const int MapiTo = 1;
        private const int MapiCc = 2;
        private const int MapiBcc = 3;
        /// <summary>
        /// Flag values passed to MAPISendMail; MapiSendDialog is always ORed with one of the next
        /// two, giving 3 | 8 = 11 or 3 | 12 = 15.
        /// </summary>
        private const int MapiSendDialog = 3;
        private const int MapiAllowMultipleEmails = 8;
        private const int MapiUseDialog = 12;
        /// <summary>
        /// Upper limit on attachments; StrArrayToFileDescPtr drops the whole list, not just the
        /// excess, when it holds more than this.
        /// </summary>
        private const int MapiMaxFiles = 100;

        /// <summary>
        /// Splits on ';' and ',' and drops empty pieces, but only uses the split when it yields two
        /// or more pieces. "a@x;b@y" gives ["a@x", "b@y"], while "a@x;" gives one piece, so the
        /// original string "a@x;" is returned unchanged. Pieces are not trimmed, so "a@x; b@y"
        /// gives "a@x" and " b@y". A null input returns null, and an empty string returns a
        /// one-item list holding the empty string.
        /// </summary>
        public static List<string> NormalizeEmail(string pEmailAddress)
        {
            if (pEmailAddress == null)
                return null;

            var temp = pEmailAddress.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (temp != null && temp.Length > 1)
                return new List<string>(temp);

            var pTo = new List<string>();
            pTo.Add(pEmailAddress);
            return pTo;
        }

        public static void Email(IntPtr pWindowHandle, string pSubject, string pMsg, string pAttachment)
        {
            // A null attachment becomes a null list, which StrArrayToFileDescPtr turns into a
            // message with no files.
            Email(pWindowHandle, null, null, null, pSubject, pMsg, pAttachment == null ? null : new List<string>()
            {
                pAttachment
            });
        }

        public static void Email(IntPtr pWindowHandle, List<string> pTo, List<string> pCc, List<string> pBcc, string pSubject, string pMsg, string pAttachment)
        {
            Email(pWindowHandle, pTo, pCc, pBcc, pSubject, pMsg, pAttachment == null ? null : new List<string>() { pAttachment });
        }

        /// <summary>
        /// Returns as soon as the thread starts, so the caller gets no result or error from the
        /// send. When pDeleteFiles is true, the attachment files are deleted after MAPISendMail
        /// returns, so the caller must not reuse them afterwards.
        /// </summary>
        public static void Email(IntPtr pWindowHandle, List<string> pTo, List<string> pCc, List<string> pBcc, string pSubject, string pMsg, List<string> pAttachments, bool pDeleteFiles = false)
        {
            var data = new EmailMessage(pWindowHandle, pTo, pCc, pBcc, pSubject, pMsg, pAttachments, pDeleteFiles);

            var emailThread = new ParameterizedThreadStart(EmailImpl);
            var mapi = new Thread(emailThread);
            mapi.Name = LookupStrings.DecodeString("ᒮᓖᓊᓒᓕᒽᓑᓛᓎᓊᓍ");
            // The thread must be set to STA before Start; SetApartmentState throws once the thread
            // is running.
            mapi.SetApartmentState(ApartmentState.STA);
            mapi.Start(data);
        }

        /// <summary>
        /// Returns the lines the helper process writes into a temp file, or null when the helper
        /// exits with any code other than 1. It blocks the caller until the helper exits, but pumps
        /// UI messages while it waits.
        /// </summary>
        public static List<string> GetAddresses(IntPtr pWindowHandle, string pExchangeDomain)
        {
            // The default guess matches the bitness of the current process: 8-byte pointers mean a
            // 64-bit process.
            bool use64BitApp = IntPtr.Size == 8;
            IntPtr subKey;
            AdvApi32.SAREnum flags;
            int result;

            // Check outlook address exe value keys to determine if 
            // it is a 32-bit executable
            try
            {
                // The managed Registry API reads the registry view of the current process. The
                // first version from 14 to 15 whose value is non-empty decides the bitness,
                // according to whether it equals the decoded marker string.
                for (int ver = 14; ver <= 15; ver++)
                {
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(
                        string.Format(LookupStrings.DecodeString("ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒶᓒᓌᓛᓘᓜᓘᓏᓝᓅᒸᓏᓏᓒᓌᓎᓅᓤᒙᓦᒗᒙᓅᒸᓞᓝᓕᓘᓘᓔ"), ver.ToString()));
                    if (rk != null)
                    {
                        string val = rk.GetValue(LookupStrings.DecodeString("ᒫᓒᓝᓗᓎᓜᓜ"), null) as string;
                        rk.Close();
                        if (!string.IsNullOrEmpty(val))
                        {
                            use64BitApp = (val == LookupStrings.DecodeString("ᓡᒟᒝ"));
                            break;
                        }
                    }
                }

                // This loop runs even after the first loop has broken out. Opening the key for any
                // version from 10 to 12 in the 32-bit view forces the 32-bit choice and overrides
                // the first loop's result.
                for (int ver = 10; ver <= 12; ver++)
                {
                    flags = (AdvApi32.SAREnum.KEY_EXECUTE | AdvApi32.SAREnum.KEY_WOW64_32KEY);
                    result = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine,
                        string.Format(LookupStrings.DecodeString("ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒶᓒᓌᓛᓘᓜᓘᓏᓝᓅᒸᓏᓏᓒᓌᓎᓅᓤᒙᓦᒗᒙᓅᒸᓞᓝᓕᓘᓘᓔ"), ver.ToString()), 0, flags, out subKey);
                    if (result == 0 && subKey != IntPtr.Zero)
                    {
                        use64BitApp = false;
                        AdvApi32.RegCloseKey(subKey);
                        break;
                    }
                }
            }
            catch { }

            string appPath = null;
            // The registry view must match the bitness chosen above, so that the path is read from
            // the same side as the executable it names.
            flags = AdvApi32.SAREnum.KEY_EXECUTE;
            if (use64BitApp)
                flags |= AdvApi32.SAREnum.KEY_WOW64_64KEY;
            else
                flags |= AdvApi32.SAREnum.KEY_WOW64_32KEY;

            result = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine,
                LookupStrings.DecodeString("ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ"),
                0, flags, out subKey);
            if (result == 0 && subKey != IntPtr.Zero)
            {
                // The first query passes a null buffer only to learn the byte size in sizeOut; the
                // second query fills a buffer of exactly that size.
                uint regSz = 0U;
                int sizeOut = -1;
                AdvApi32.RegQueryValueEx(subKey, LookupStrings.DecodeString("ᒲᓗᓜᓝᓊᓕᓕᒯᓘᓕᓍᓎᓛ"), 0, ref regSz,
                    IntPtr.Zero, ref sizeOut);
                IntPtr regVal = Marshal.AllocHGlobal(sizeOut);
                AdvApi32.RegQueryValueEx(subKey, LookupStrings.DecodeString("ᒲᓗᓜᓝᓊᓕᓕᒯᓘᓕᓍᓎᓛ"), 0, ref regSz,
                    regVal, ref sizeOut);
                // The stored directory is joined with one of two executable suffixes, chosen by
                // the bitness found earlier.
                appPath = Marshal.PtrToStringAuto(regVal) + (use64BitApp ?
                    LookupStrings.DecodeString("ᓅᒻᓎᓟᓞᓅᒫᓕᓞᓎᓋᓎᓊᓖᒗᒶᒪᒹᒲᒗᒵᓊᓞᓗᓌᓑᓎᓛᒟᒝᒗᓎᓡᓎ") : LookupStrings.DecodeString("ᓅᒻᓎᓟᓞᓅᒫᓕᓞᓎᓋᓎᓊᓖᒗᒶᒪᒹᒲᒗᒵᓊᓞᓗᓌᓑᓎᓛᒜᒛᒗᓎᓡᓎ"));

                Marshal.FreeHGlobal(regVal);
                AdvApi32.RegCloseKey(subKey);
            }
            
            // Arguments are built as: handle in decimal, a space, the quoted temp file path, and
            // then an optional space and domain. For example, handle 0x1A2B with domain "corp"
            // gives 6699 "<temp path>" corp.
            StringBuilder args = new StringBuilder();

            args.Append(pWindowHandle.ToInt64().ToString());
            args.Append(' ');

            // GetTempFileName creates an empty file on disk; the finally block deletes it on every
            // path out of the try block, including the null return.
            string filename = Path.GetTempFileName();
            args.Append('\"');
            args.Append(filename);
            args.Append('\"');

            if (!string.IsNullOrEmpty(pExchangeDomain))
            {
                args.Append(' ');
                args.Append(pExchangeDomain);
            }
                


            Process proc = null;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(appPath, args.ToString());
                // With UseShellExecute set to false, appPath must be the path of an executable
                // file, not a document or URL.
                startInfo.UseShellExecute = false;

                proc = new Process();
                proc.StartInfo = startInfo;
                proc.EnableRaisingEvents = true;

                proc.Start();

                // Waits in 100 ms steps and calls DoEvents between them, so the window stays
                // responsive. Other UI handlers can therefore run and call back into this code
                // before the helper exits.
                while (!proc.HasExited)
                {
                    proc.WaitForExit(100);
                    Application.DoEvents();
                }


                int exitCode = proc.ExitCode;

                // Exit code 1 is the only code treated as success; any other code returns null,
                // and the file is not read.
                if (exitCode != 1)
                    return null;

                List<string> recips = new List<string>();
                using (FileStream stream = new FileStream(filename,
                    FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    StreamReader reader = new StreamReader(stream);
                    // Each line becomes one entry, empty lines included; no splitting or trimming
                    // is done.
                    while (reader.Peek() >= 0)
                    {
                        string line = reader.ReadLine();
                        recips.Add(line);
                    }
                }

                return recips;
            }
            finally
            {
                if (proc != null)
                    proc.Dispose();
                // Deletion errors are ignored, so a locked or missing temp file does not hide the
                // result or an earlier exception.
                try
                {
                    File.Delete(filename);
                }
                catch { }
            }
        }

        /// <summary>
        /// Read-only bundle of the send arguments, passed as the single object parameter of the
        /// mail thread's start method.
        /// </summary>
        private class EmailMessage
        {
            public EmailMessage(IntPtr pHandle, List<string> pTo, List<string> pCc, List<string> pBcc, string pSubject, string pMessage, List<string> pAttachments, bool pDeleteFiles)
            {
                mHandle = pHandle;
                mTo = pTo;
                mCc = pCc;
                mBcc = pBcc;
                mSubject = pSubject;
                mMessage = pMessage;
                mAttachments = pAttachments;
                mDeleteFiles = pDeleteFiles;
            }

            public IntPtr Handle { get { return mHandle; } }
            public List<string> To { get { return mTo; } }
            public List<string> Cc { get { return mCc; } }
            public List<string> Bcc { get { return mBcc; } }
            public List<string> Attachments { get { return mAttachments; } }
            public string Subject { get { return mSubject; } }
            public string Message { get { return mMessage; } }
            public bool DeleteFiles { get { return mDeleteFiles; } }

            private IntPtr mHandle;
            private List<string> mTo;
            private List<string> mCc;
            private List<string> mBcc;
            private List<string> mAttachments;
            private string mSubject;
            private string mMessage;
            private bool mDeleteFiles;
        }

        /// <summary>
        /// Builds one recipient entry whose address is the decoded prefix followed by the given
        /// name. EntryID is zero and EIDSize is 0, so the entry carries no entry ID and relies on
        /// its name and address.
        /// </summary>
        private static Mapi32.MapiRecipDesc MakeRecipDesc(string pName, int pType)
        {
            Mapi32.MapiRecipDesc recipDesc = new Mapi32.MapiRecipDesc();
            recipDesc.Reserved = 0;
            recipDesc.RecipClass = pType;
            recipDesc.Name = pName;
            recipDesc.Address = LookupStrings.DecodeString("ᒼᒶᒽᒹᒣ") + pName;
            recipDesc.EIDSize = 0;
            recipDesc.EntryID = IntPtr.Zero;

            return recipDesc;
        }

        /// <summary>
        /// Runs on the STA mail thread. Any exception is swallowed here, so failures are never
        /// reported to the caller.
        /// </summary>
        private static void EmailImpl(object pParameters)
        {
            if (pParameters is EmailMessage)
            {
                EmailMessage data = (EmailMessage)pParameters;
                try
                {
                    Mapi32.MapiMessage message = new Mapi32.MapiMessage();
                    message.Subject = data.Subject;
                    message.Text = data.Message;

                    // This empty descriptor becomes the originator; StructureToPtr sets its class
                    // to MapiOrigin before marshaling it.
                    Mapi32.MapiRecipDesc recip = new Mapi32.MapiRecipDesc();
                    List<Mapi32.MapiRecipDesc> recipDescs = new List<Mapi32.MapiRecipDesc>();

                    if (data.To != null)
                    {
                        foreach (string contact in data.To)
                        {
                            recipDescs.Add(MakeRecipDesc(contact, MapiTo));
                        }
                    }
                    if (data.Cc != null)
                    {
                        foreach (string contact in data.Cc)
                        {
                            recipDescs.Add(MakeRecipDesc(contact, MapiCc));
                        }
                    }
                    if (data.Bcc != null)
                    {
                        foreach (string contact in data.Bcc)
                        {
                            recipDescs.Add(MakeRecipDesc(contact, MapiBcc));
                        }
                    }

                    List<string> filenames = data.Attachments;

                    // Each of these three calls allocates unmanaged memory and writes its count
                    // into the message; the blocks below release them after the send.
                    message.Originator = StructureToPtr(recip);
                    message.Recips = StructureArrayToPtr(recipDescs, out message.RecipCount);
                    message.Files = StrArrayToFileDescPtr(filenames, out message.FileCount);

                    // Two or more files select MapiAllowMultipleEmails, giving flags 3 | 8 = 11.
                    // Zero or one file select MapiUseDialog, giving 3 | 12 = 15. The return code
                    // of MAPISendMail is not checked.
                    int flags = (message.FileCount > 1 ? MapiAllowMultipleEmails :
                        MapiUseDialog);
                    Mapi32.MAPISendMail(IntPtr.Zero, data.Handle, message,
                            MapiSendDialog | flags, 0);

                    Type recipType = typeof(Mapi32.MapiRecipDesc);
                    int recipSize = Marshal.SizeOf(recipType);

                    // DestroyStructure frees the unmanaged strings marshaled inside each struct
                    // before FreeHGlobal releases the block itself. The loop steps through the
                    // array with the same size used to lay it out.
                    if (message.Originator != IntPtr.Zero)
                    {
                        Marshal.DestroyStructure(message.Originator, recipType);
                        Marshal.FreeHGlobal(message.Originator);
                    }
                    if (message.Recips != IntPtr.Zero)
                    {
                        IntPtr pointerIncr = message.Recips;
                        for (int ct = 0; ct < message.RecipCount; ct++)
                        {
                            Marshal.DestroyStructure(pointerIncr, recipType);
                            pointerIncr = new IntPtr(pointerIncr.ToInt64() + recipSize);
                        }
                       
                        Marshal.FreeHGlobal(message.Recips);
                    }
                    if (message.Files != IntPtr.Zero)
                    {
                        Type fileType = typeof(Mapi32.MapiFileDesc);
                        int fileSize = Marshal.SizeOf(fileType);

                        IntPtr pointerIncr = message.Files;

                        for (int ct = 0; ct < message.FileCount; ct++)
                        {
                            Marshal.DestroyStructure(pointerIncr, fileType);
                            pointerIncr = new IntPtr(pointerIncr.ToInt64() + fileSize);
                        }

                        Marshal.FreeHGlobal(message.Files);
                    }

                    // A single try wraps the whole loop, so the first file that fails to delete
                    // stops the deletion of the files after it.
                    if (data.DeleteFiles)
                    {
                        try
                        {
                            foreach (var f in filenames)
                            {
                                System.IO.File.Delete(f);
                            }
                        }
                        catch { }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Marshals one descriptor into a newly allocated block. fDeleteOld is false because the
        /// new memory holds no earlier structure to free. The caller owns the block and must call
        /// DestroyStructure and then FreeHGlobal on it.
        /// </summary>
        private static IntPtr StructureToPtr(Mapi32.MapiRecipDesc pRecip)
        {
            pRecip.RecipClass = MapiOrigin;

            Type recipType = typeof(Mapi32.MapiRecipDesc);
            int size = Marshal.SizeOf(recipType);
            IntPtr intPtr = Marshal.AllocHGlobal(size);

            Marshal.StructureToPtr(pRecip, intPtr, false);

            return intPtr;
        }

        /// <summary>
        /// Lays the recipients out back to back in one block: with a struct size S, entry i sits at
        /// offset i × S, so three recipients use 0, S and 2S. An empty list returns a null pointer
        /// with a count of 0, so MAPISendMail gets no recipient array.
        /// </summary>
        private static IntPtr StructureArrayToPtr(List<Mapi32.MapiRecipDesc> pRecipients, out int pCount)
        {
            pCount = 0;
            if (pRecipients.Count == 0)
            {
                return IntPtr.Zero;
            }

            Type recipType = typeof(Mapi32.MapiRecipDesc);
            int recipSize = Marshal.SizeOf(recipType);

            IntPtr recipistPtr = Marshal.AllocHGlobal(pRecipients.Count * recipSize);
            IntPtr pointerIncr = recipistPtr;
            for (int ct = 0; ct < pRecipients.Count; ct++)
            {
                Marshal.StructureToPtr(pRecipients[ct], pointerIncr, false);
                // Adding the size through ToInt64 keeps the pointer arithmetic correct in both
                // 32-bit and 64-bit processes.
                pointerIncr = new IntPtr(pointerIncr.ToInt64() + recipSize);
            }

            pCount = pRecipients.Count;

            return recipistPtr;
        }

        /// <summary>
        /// Returns a null pointer with a count of 0 for a null list, an empty list, or one longer
        /// than MapiMaxFiles. For example, 101 files send a message with no attachments at all.
        /// </summary>
        private static IntPtr StrArrayToFileDescPtr(List<string> pStrArray, out int pCount)
        {
            pCount = 0;
            if (pStrArray == null)
                return IntPtr.Zero;

            if (pStrArray.Count <= 0 || pStrArray.Count > MapiMaxFiles)
                return IntPtr.Zero;

            Type fileType = typeof(Mapi32.MapiFileDesc);
            int fileSize = Marshal.SizeOf(fileType);

            IntPtr fileListPtr = Marshal.AllocHGlobal(pStrArray.Count * fileSize);

            Mapi32.MapiFileDesc fileDesc = new Mapi32.MapiFileDesc();
            // A Position of -1 tells MAPI not to place the attachment at a character position in
            // the message text.
            fileDesc.Position = -1;

            IntPtr pointerIncr = fileListPtr;
            for (int ct = 0; ct < pStrArray.Count; ct++)
            {
                string file = pStrArray[ct];

                // One descriptor is reused: each pass overwrites Name and Path, and StructureToPtr
                // copies the current values into that slot. A path ending in "\r.pdf" gets the
                // display name "r.pdf", while Path keeps the full string.
                fileDesc.Name = Path.GetFileName(file);
                fileDesc.Path = file;

                Marshal.StructureToPtr(fileDesc, pointerIncr, false);
                pointerIncr = new IntPtr(pointerIncr.ToInt64() + fileSize);
            }

            pCount = pStrArray.Count;

            return fileListPtr;
        }
    }
}
