/*
 * Expands placeholder tokens in stamp text: %DT is the full date and time, %TM the long time, %Dd,
 * %Dm and %DY the day, month and year, %UN the Windows user name, and %FN and %PN the given file
 * and path names. The user name is read once, then the text goes through replacement passes.
 */
using System;
using System.Drawing.Drawing2D;
using System.Text;
using Mirilix.Utilities;
using System.Runtime.InteropServices;

namespace Mirilix.Brewery.Stamp {
  //---------------------------------------------------------------------------
  public class DynamicTextTranslater {
    [DllImport("Advapi32.dll",SetLastError=true)]
    static extern bool GetUserName(
    [MarshalAs(UnmanagedType.LPArray)] byte[] lpBuffer,
    [MarshalAs(UnmanagedType.LPArray)] int[] nSize);

    public static string Translate(string pUnformatted, string pFileName, string pPathName) {
      byte[] userName = new byte[256];
      int[] nSize = new int[1] { 256 };
      GetUserName(userName, nSize);
      string user = Encoding.Default.GetString(userName);
      // The whole 256-byte buffer is decoded, so the zero bytes after the name become spaces and
      // are trimmed off.
      user = user.Replace('\0', ' ').Trim();
      
      string tmpStr = pUnformatted;
      string strCopy = "";
      // Passes repeat until one changes nothing, for at most 10 passes, so tokens brought in by a
      // replacement also expand. With pFileName "a%UNb", pass 1 turns "%FN" into "a%UNb" after %UN
      // has already run, and pass 2 fills in the user.
      for (int i = 0;(strCopy != tmpStr && i < 10);) {
        i++;
        strCopy = tmpStr;
        tmpStr = tmpStr.Replace("%DT", DateTime.Now.ToString("ddd, MMM dd, yyyy HH:mm:ss"));
        tmpStr = tmpStr.Replace("%TM", DateTime.Now.ToLongTimeString());
        tmpStr = tmpStr.Replace("%Dd", DateTime.Now.ToString("dd"));
        tmpStr = tmpStr.Replace("%Dm", DateTime.Now.ToString("MM"));
        tmpStr = tmpStr.Replace("%DY", DateTime.Now.ToString("yyyy"));
        tmpStr = tmpStr.Replace("%UN", user);
        tmpStr = tmpStr.Replace("%FN", pFileName);
        tmpStr = tmpStr.Replace("%PN", pPathName);
      }

      return tmpStr;
    } // DynamicTextTranslater.Translate()
  } // class DynamicTextTranslater
} // namespace Mirilix.Brewery.Stamp
