/*
 * Sends mail through Simple MAPI and reads address lists through an external launcher process.
 * Email packs its arguments into an EmailMsg and hands it to a new STA thread, so it returns
 * before anything is sent. On that thread ProcessEmail turns the recipients and attachments into
 * unmanaged MAPI structures, raises OnEmailSent, calls MAPISendMail, frees the structures and can
 * then delete the attached files. GetAddresses works on the calling thread: it picks a 32- or
 * 64-bit launcher from registry values, runs it and parses the temp file it writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using static Mirilix.Core.Utilities.Interop.Mapi32;
using Microsoft.Win32;

namespace Mirilix.Core.Utilities
{
  /// <summary>
  /// Utility for emailing file attachments.
  /// </summary>
  public static class EmailAttachment
  {
    /// <summary>
    /// Holds one send request and is passed as the single object argument of the mail thread; it
    /// has no setters, so the request stays as it was when Email was called.
    /// </summary>
    private class EmailMsg
    {
      #region Constructors
      public EmailMsg(IntPtr pHandle, List<string> pTo, List<string> pCc, List<string> pBcc, string pSubject, string pMessage, List<string> pAttachments, bool pDeleteFiles)
      {
        m_oHandle = pHandle;
        m_oTo = pTo;
        m_oCc = pCc;
        m_oBcc = pBcc;
        m_sSubject = pSubject;
        m_sMessage = pMessage;
        m_oAttachments = pAttachments;
        m_bDeleteFiles = pDeleteFiles;
      }
      #endregion

      #region Properties
      public IntPtr Handle
      {
        get { return m_oHandle; }
      }

      public List<string> To
      {
        get { return m_oTo; }
      }

      public List<string> Cc
      {
        get { return m_oCc; }
      }

      public List<string> Bcc
      {
        get { return m_oBcc; }
      }

      public System.Collections.Generic.List<string> Attachments
      {
        get { return m_oAttachments; }
      }

      public string Subject
      {
        get { return m_sSubject; }
      }

      public string Message
      {
        get { return m_sMessage; }
      }

      public bool DeleteFiles
      {
        get { return m_bDeleteFiles; }
      }
      #endregion

      #region Fields
      private System.IntPtr m_oHandle;
      private System.Collections.Generic.List<string> m_oTo;
      private System.Collections.Generic.List<string> m_oCc;
      private System.Collections.Generic.List<string> m_oBcc;
      private System.Collections.Generic.List<string> m_oAttachments;
      private string m_sSubject;
      private string m_sMessage;
      private bool m_bDeleteFiles;
      #endregion
    }
    /// <summary>
    /// These four values are only used as loop bounds in GetAddresses: versions 14 to 16 are probed
    /// for a Bitness value, and 10 to 12 only for the key itself.
    /// </summary>
    private static int OFFICEVERSION_2016 = 16;
    private static int OFFICEVERSION_2010 = 14;
    private static int OFFICEVERSION_2007 = 12;
    private static int OFFICEVERSION_2003 = 10;

    /// <summary>
    /// Line prefixes in the launcher's output file; lines that start with neither prefix are
    /// skipped.
    /// </summary>
    public const string EMAIL_PREFIX = "Email:";
    public const string ERROR_PREFIX = "Error:";

    /// <summary>
    /// Splits on both ';' and ',' and drops empty pieces, but a split list is returned only when it
    /// has two or more entries. Otherwise the input comes back unchanged as a one-item list, so
    /// "a;" gives ["a;"], not ["a"], and "" gives [""]. Null input gives null.
    /// </summary>
    public static System.Collections.Generic.List<string> NormalizeEmail(String pEmailAddress)
    {
      if (pEmailAddress == null)
        return null;
      String[] emailArray = pEmailAddress.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
      if (emailArray != null && emailArray.Length > 1)
      {
        return new System.Collections.Generic.List<string>(emailArray);
      }
      return new System.Collections.Generic.List<string>() { pEmailAddress };
    }

    public static void Email(
      System.IntPtr pWindowHandle,
      string pSubject,
      string pMsg,
      string pAttachment)
    {
      // A null attachment becomes a null list, not a list with a null entry, so AllocAttachs sends
      // no file block.
      EmailAttachment.Email(pWindowHandle, (System.Collections.Generic.List<string>) null, (System.Collections.Generic.List<string>) null, (System.Collections.Generic.List<string>) null, pSubject, pMsg, pAttachment == null ? (System.Collections.Generic.List<string>) null : new System.Collections.Generic.List<string>() { pAttachment });
    }

    public static void Email(
      System.IntPtr pWindowHandle,
      System.Collections.Generic.List<string> pTo,
      System.Collections.Generic.List<string> pCc,
      System.Collections.Generic.List<string> pBcc,
      string pSubject,
      string pMsg,
      string pAttachment)
    {
      EmailAttachment.Email(pWindowHandle, pTo, pCc, pBcc, pSubject, pMsg, pAttachment == null ? (System.Collections.Generic.List<string>) null : new System.Collections.Generic.List<string>() { pAttachment });
    }

    /// <summary>
    /// Sends email using Mapi interface
    /// </summary>
    /// <param name="pWindowHandle"></param>
    /// <param name="pTo">recipient email addresses</param>
    /// <param name="pCc">Carbon copy email addresses</param>
    /// <param name="pBcc">Blind carbon copy email addresses</param>
    /// <param name="pSubject">Email subject</param>
    /// <param name="pMsg">Email body text</param>
    /// <param name="pAttachments">file paths</param>
    /// <param name="pDeleteFiles"><c>true</c> to delete files after being attached</param>
    public static void Email(
      System.IntPtr pWindowHandle,
      System.Collections.Generic.List<string> pTo,
      System.Collections.Generic.List<string> pCc,
      System.Collections.Generic.List<string> pBcc,
      string pSubject,
      string pMsg,
      System.Collections.Generic.List<string> pAttachments,
      bool pDeleteFiles = false)
    {
      // pDeleteFiles defaults to false, so a file is deleted after sending only when the caller
      // asks for it.
      var msg = new EmailMsg(pWindowHandle, pTo, pCc, pBcc, pSubject, pMsg, pAttachments, pDeleteFiles);

      Thread mail = new Thread(ProcessEmail)
      {
        Name = "EmailThread"
      };
      // SetApartmentState must be called before Start, or .NET throws. The thread is not joined,
      // so the caller gets no result or exception from the send.
      mail.SetApartmentState(ApartmentState.STA);
      mail.Start(msg);
    }

    /// <summary>Retrieves email addresses through the MAPI launcher matching the installed Outlook bitness.</summary>
    /// <returns>
    ///   The list of addresses, or <c>null</c> if the launcher failed.
    /// </returns>
    public static List<string> GetAddresses(IntPtr pWindowHandle, string pExchangeDomain, Studio.Log.IStudioLogger pLogger)
    {
      // The starting guess is the bitness of this process. Registry findings below can override
      // it.
      bool x64 = IntPtr.Size == 8;
      try
      {
        // Stops at the first key found, native or Wow6432Node, that has a non-empty Bitness value.
        // A key with no Bitness value is closed and the next version is tried.
        for (int ver = OFFICEVERSION_2010; ver <= OFFICEVERSION_2016; ++ver)
        {
          RegistryKey _officeKey = null;
          _officeKey = Registry.LocalMachine.OpenSubKey(String.Format("Software\\Microsoft\\Office\\{0}.0\\Outlook", ver.ToString()));
          if (_officeKey == null)
            _officeKey = Registry.LocalMachine.OpenSubKey(String.Format("Software\\Wow6432Node\\Microsoft\\Office\\{0}.0\\Outlook", ver.ToString()));
          if (_officeKey != null)
          {
            string bitness = _officeKey.GetValue("Bitness") as string;
            _officeKey.Close();
            if (!string.IsNullOrEmpty(bitness))
            {
              x64 = bitness == "x64";
              break;
            }
          }
        }
        // Runs even after the loop above has set x64. Any 10.0 to 12.0 key found in the 32-bit
        // view forces x64 to false. For example, Bitness "x64" under 16.0 plus an existing 12.0
        // key still ends with the 32-bit launcher.
        for (int ver = OFFICEVERSION_2003; ver <= OFFICEVERSION_2007; ++ver)
        {
	        IntPtr hKey;
          AdvApi32.SAREnum bits = AdvApi32.SAREnum.KEY_EXECUTE | AdvApi32.SAREnum.KEY_WOW64_32KEY;
          if (AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, String.Format("Software\\Microsoft\\Office\\{0}.0\\Outlook", ver.ToString()), 0, bits, out hKey) == 0 && hKey != IntPtr.Zero)
          {
            x64 = false;
            AdvApi32.RegCloseKey(hKey);
            break;
          }
        }
      }
      catch {}

      string launch32 = null;
      AdvApi32.SAREnum bitsKey = AdvApi32.SAREnum.KEY_EXECUTE;
      if (x64)
        bitsKey |= AdvApi32.SAREnum.KEY_WOW64_64KEY;
      else
        bitsKey |= AdvApi32.SAREnum.KEY_WOW64_32KEY;
      // get the installation directory in registry and find the apropriate executable
      IntPtr hKey1;
      // The registry view for the install folder follows the bitness chosen above. If the key does
      // not open, launch32 stays null.
      if (AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear, 0, bitsKey, out hKey1) == 0 && hKey1 != IntPtr.Zero)
      {
        uint lptype = 0;
        int lpcbData = -1;
        // The first query passes a null buffer only to learn the byte size of the value in
        // lpcbData. That size is then used to allocate the buffer for the second query.
        AdvApi32.RegQueryValueEx(hKey1, "InstallFolder", 0, ref lptype, IntPtr.Zero, ref lpcbData);
        
        //we have to alloc the bufer because we are using IntPtr not StringBuilder
        IntPtr sBuffer1 = Marshal.AllocHGlobal(lpcbData);
        AdvApi32.RegQueryValueEx(hKey1, "InstallFolder", 0, ref lptype, sBuffer1, ref lpcbData);
        launch32 = Marshal.PtrToStringAuto(sBuffer1)
                 + (x64 ? @"\Revu\Mirilix.MAPI.Launcher64.exe" : @"\Revu\Mirilix.MAPI.Launcher32.exe");
        Marshal.FreeHGlobal(sBuffer1);
        AdvApi32.RegCloseKey(hKey1);
      }
      StringBuilder sPars = new StringBuilder();
      // The launcher command line is the window handle as a number, then the quoted output file,
      // then an optional quoted domain. For example: 1234 "C:\Temp\tmp5.tmp" "corp".
      sPars.Append(pWindowHandle.ToInt64());
      sPars.Append(' ');
      // GetTempFileName creates an empty file at once. The finally block deletes it whether the
      // launch succeeds or fails.
      string outFile = System.IO.Path.GetTempFileName();
      sPars.Append('\"');
      sPars.Append(outFile);
      sPars.Append('\"');
      if (!string.IsNullOrEmpty(pExchangeDomain))
      {
        sPars.Append(' ');
        sPars.Append('\"');
        // Quotes are removed and trailing backslashes trimmed, because a backslash just before the
        // closing quote would escape that quote in Windows command-line parsing and merge the
        // arguments.
        sPars.Append(pExchangeDomain.Replace("\"", string.Empty).TrimEnd('\\'));
        sPars.Append('\"');
      }
      Process d = null;
      try
      {
        ProcessStartInfo proc= new ProcessStartInfo(launch32,sPars.ToString());
        proc.UseShellExecute = false;
      
        d = new Process();
        d.StartInfo = proc;
        d.EnableRaisingEvents = true;
        d.Start();
        // Polls every 100 ms and pumps Windows messages in between, so a UI thread calling this
        // stays responsive while the launcher runs.
        while (!d.HasExited)
        {
          d.WaitForExit(100);
          System.Windows.Forms.Application.DoEvents();
        }
        // Any exit code other than Done returns null without reading the file. The finally block
        // still runs.
        if (d.ExitCode != (int)MapiLaunchStatus.Done) // error
          return null;
        List<string> addr = new List<string>();
        using (System.IO.FileStream fs = new System.IO.FileStream(outFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
        {
          System.IO.StreamReader file = new System.IO.StreamReader(fs);
          while (file.Peek() >= 0)
          {
            String line = file.ReadLine();
            // Error lines go to the logger without their prefix, so one call can return addresses
            // and log errors.
            if (line.StartsWith(ERROR_PREFIX))
            {
              pLogger.Error(line.Substring(ERROR_PREFIX.Length));
              continue;
            }
            if (line.StartsWith(EMAIL_PREFIX))
            {
              addr.Add(line.Substring(EMAIL_PREFIX.Length));
              continue;
            }
          }
        }
        return addr;
      }
      finally
      {
        if (d != null)
          d.Dispose();
        try
        {
          // A failed delete is ignored so it cannot replace the method's result.
          File.Delete(outFile);
        }
        catch {}
      }
    }

    /// <summary>
    /// Create and initialize Recipient
    /// </summary>
    /// <param name="pTo">The email address</param>
    /// <param name="pRecipClass">recepient type</param>
    private static MapiRecipDesc CreateRecip(string pTo, int pRecipClass)
    {
      // The address is sent as "SMTP:" plus the raw string, and the same string is also the
      // display name.
      MapiRecipDesc oRecip = new MapiRecipDesc()
      {
        Reserved = 0,
        RecipClass = pRecipClass,
        Name = pTo,
        Address = "SMTP:" + pTo,
        EIDSize = 0,
        EntryID = IntPtr.Zero
      };

      return oRecip;
    }

    /// <summary>
    /// Raised on the mail thread just before MAPISendMail, with the fully built MapiMessage.
    /// Handlers must not free or change its pointers, because ProcessEmail frees them after the
    /// send.
    /// </summary>
    public static event Action<object, MapiMessage> OnEmailSent;

    private static void DoEmailSent(object email, MapiMessage message)
    {
      try
      {
        // Exceptions from handlers are discarded so a faulty subscriber cannot stop the send.
        OnEmailSent?.Invoke(email, message);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Process email request
    /// </summary>
    /// <param name="pEmail">Email request to be processed</param>
    private static void ProcessEmail(object pEmail)
    {
      // Any argument that is not an EmailMsg does nothing.
      EmailMsg email = pEmail as EmailMsg;
      if (email != null)
      {
        IntPtr originPtr = IntPtr.Zero;
        IntPtr recipsPtr = IntPtr.Zero;
        IntPtr filesPtr = IntPtr.Zero;
        try
        {
          MapiMessage oMsg = new MapiMessage();
          MapiRecipDesc oDefaultAddress = new MapiRecipDesc();
          System.Collections.Generic.List<MapiRecipDesc> tempRecipList = new System.Collections.Generic.List<MapiRecipDesc>();
          System.Collections.Generic.List<string> emailAddressList = email.To;
          if (emailAddressList != null)
          {
            foreach (string emailAddress in emailAddressList)
            {
              // To, Cc and Bcc entries get recipient classes 1, 2 and 3 in that order, all in one
              // list, so the array keeps To first and Bcc last.
              MapiRecipDesc recip = CreateRecip(emailAddress, 1);
              tempRecipList.Add(recip);
            }
          }
          emailAddressList = email.Cc;
          if (emailAddressList != null)
          {
            foreach (string emailAddress in emailAddressList)
            {
              MapiRecipDesc recip = CreateRecip(emailAddress, 2);
              tempRecipList.Add(recip);
            }
          }
          emailAddressList = email.Bcc;
          if (emailAddressList != null)
          {
            foreach (string emailAddress in emailAddressList)
            {
              MapiRecipDesc recip = CreateRecip(emailAddress, 3);
              tempRecipList.Add(recip);
            }
          }
          System.Collections.Generic.List<string> tempAttachList = email.Attachments;

          oMsg.Subject = email.Subject;
          oMsg.Text = email.Message;

          // The originator is an empty recipient with class 0. It is written to its own unmanaged
          // block.
          originPtr = AllocOrigin(oDefaultAddress);
          // RecipCount and FileCount are set by the allocators, so each count always matches its
          // block. A count of 0 comes with a null pointer.
          recipsPtr = AllocRecips(tempRecipList, out oMsg.RecipCount);
          filesPtr = AllocAttachs(tempAttachList, out oMsg.FileCount);
          oMsg.Originator = originPtr;
          oMsg.Recips = recipsPtr;
          oMsg.Files = filesPtr;

          DoEmailSent(email, oMsg);
          // One attachment or none uses 12 for this part of the flags; two or more use 8. Either
          // value is then combined with 3.
          int modLevel = oMsg.FileCount > 1 ? 8 : 12;
          // The return code is not checked, so a failed or cancelled send still goes on to freeing
          // memory and deleting files.
          Mapi32.MAPISendMail(IntPtr.Zero, email.Handle, oMsg, 3 | modLevel, 0);

          Type recipDesc = typeof(MapiRecipDesc);
          int recipSize = Marshal.SizeOf(recipDesc);
          if (oMsg.Originator != IntPtr.Zero)
          {
            // DestroyStructure frees the strings that StructureToPtr marshaled inside each struct.
            // It must run before FreeHGlobal releases the block that holds them.
            Marshal.DestroyStructure(oMsg.Originator, recipDesc);
            Marshal.FreeHGlobal(oMsg.Originator);
          }
          if (oMsg.Recips != IntPtr.Zero)
          {
            IntPtr recipPtr = oMsg.Recips;
            for (int i = 0; i < oMsg.RecipCount; ++i)
            {
              Marshal.DestroyStructure(recipPtr, recipDesc);
              // Steps through the block with the same SizeOf stride that AllocRecips used to write
              // it.
              recipPtr = new IntPtr(recipPtr.ToInt64() + recipSize);
            }
            Marshal.FreeHGlobal(oMsg.Recips);
          }
          if (oMsg.Files != IntPtr.Zero)
          {
            Type fileDesc = typeof(MapiFileDesc);
            int fileSize = Marshal.SizeOf(fileDesc);
            IntPtr fileDescPtr = oMsg.Files;
            for (int i = 0; i < oMsg.FileCount; ++i)
            {
              Marshal.DestroyStructure(fileDescPtr, fileDesc);
              fileDescPtr = new IntPtr(fileDescPtr.ToInt64() + fileSize);
            }
            Marshal.FreeHGlobal(oMsg.Files);
          }
          // Deletion runs only after MAPISendMail has returned. The first path that fails to
          // delete stops the loop, and later files remain.
          if (email.DeleteFiles)
          {
            try
            {
              foreach (string path in tempAttachList)
              {
                File.Delete(path);
              }
            }
            catch {}
          }
        }
        catch (Exception)
        {
        }
      }
    }

    private static System.IntPtr AllocOrigin(MapiRecipDesc pOrigin)
    {
      // RecipClass 0 is set on a copy of the struct, so the caller's value does not change.
      pOrigin.RecipClass = 0;
      IntPtr originPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiRecipDesc)));
      Marshal.StructureToPtr(pOrigin, originPtr, false);
      return originPtr;
    }

    private static System.IntPtr AllocRecips(System.Collections.Generic.List<MapiRecipDesc> pRecpis, out int pRecipCount)
    {
      pRecipCount = 0;
      // An empty list gives a null pointer and a count of 0 instead of a zero-length allocation.
      if (pRecpis.Count == 0) // memory pointer should be NULL
        return IntPtr.Zero;
      int iSize = Marshal.SizeOf(typeof(MapiRecipDesc));
      // One block holds all structs back to back. With n recipients and struct size s, entry i
      // starts at offset i times s.
      IntPtr recipientsPtr = Marshal.AllocHGlobal(pRecpis.Count * iSize);
      IntPtr currRecipientPtr = recipientsPtr;
      for (int i = 0; i < pRecpis.Count; i++)
      {
        Marshal.StructureToPtr(pRecpis[i], currRecipientPtr, false);
        currRecipientPtr = new IntPtr(currRecipientPtr.ToInt64() + iSize);
      }
      pRecipCount = pRecpis.Count;
      return recipientsPtr;
    }

    /// <summary>
    /// Allocate memory for the file attachments
    /// </summary>
    /// <param name="pFileCount">sets the file count</param>
    /// <returns>Pointer to the first file attachment</returns>
    private static System.IntPtr AllocAttachs(System.Collections.Generic.List<string> pAttachments, out int pFileCount)
    {
      pFileCount = 0;
      if (pAttachments == null) // memory pointer should be NULL
        return IntPtr.Zero;
      // Zero files, or more than 100, gives a null pointer and a count of 0. The mail is then sent
      // with no attachments, and the files can still be deleted.
      if (pAttachments.Count <= 0 || pAttachments.Count > 100) // not supported by MAPI
        return IntPtr.Zero;

      int iFileDescSize = Marshal.SizeOf(typeof(MapiFileDesc));
      IntPtr attachPtr = Marshal.AllocHGlobal(pAttachments.Count * iFileDescSize);

      MapiFileDesc oMessageFiles = new MapiFileDesc();
      // One struct is reused for every file. Position -1 is set once and kept, and only Name and
      // Path change for each entry.
      oMessageFiles.Position = -1;
      IntPtr currAttachPtr = attachPtr;
      for (int i = 0; i < pAttachments.Count; i++)
      {
        var pathName = pAttachments[i];
        // MAPI is given only the file name as the display name, with the full path as the file to
        // attach.
        oMessageFiles.Name = System.IO.Path.GetFileName(pathName);
        oMessageFiles.Path = pathName;
        Marshal.StructureToPtr(oMessageFiles, currAttachPtr, false);
        currAttachPtr = new IntPtr(currAttachPtr.ToInt64() + iFileDescSize);
      }
      pFileCount = pAttachments.Count;
      return attachPtr;
    }
  }
}
