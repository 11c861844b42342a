using System.Runtime.InteropServices;
using Mirilix.Utilities;
using Microsoft.Win32;

namespace Mirilix.Windows.PDF.Dependencies
{
    using System;
    using System.IO;
    using DradeZa.PDFTypes.Extended;

    public class WinMIMETypeResolver : IMIMETypeResolver
    {
        #region IMIMETypeResolver Members

        /// <see cref="IMIMETypeResolver"/>
        public string Resolve(string pSourcePath, string pFilename)
        {
            Stream pStream = null;
            try
            {
                if (File.Exists(pFilename))
                {
                    pStream = new FileStream(pFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                else
                {
                    // A failure to resolve the relative path is swallowed, so lookup falls back to
                    // the extension only.
                    try
                    {
                        if (!String.IsNullOrEmpty(pSourcePath))
                        {
                            String Filename = Win32Util.GetFullPath(pSourcePath, pFilename);
                            if (File.Exists(Filename))
                            {
                                pStream = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                            }
                        }
                    }
                    catch
                    {
                        // we dont want to throw for any reason here
                    }
                }
                return Resolve(pFilename, pStream);
            }
            finally
            {
                if (pStream != null)
                {
                    pStream.Close();
                }
            }
        }

        /// <see cref="IMIMETypeResolver"/>
        public string Resolve(string pFilename, Stream pStream)
        {
            string lContentType = "application/unknown";
            // Registry lookup by lowercased extension gives the proposed type. Path.GetExtension
            // throws on invalid path characters before the try below.
            RegistryKey pRegKey = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(pFilename).ToLower());

            if (pRegKey != null)
            {
                object pContentType = pRegKey.GetValue("Content Type");
                if (pContentType != null)
                {
                    lContentType = pContentType.ToString();
                }

                pRegKey.Close();
            }


            byte[] lBuffer = new byte[256];
            // Fills up to 256 bytes, stopping early at end of stream. A null stream leaves the
            // buffer all zero.
            for (int lBytesRead = -1, lOffset = 0; (pStream != null) && (lBytesRead != 0) && (lOffset < 256); lOffset += lBytesRead)
            {
                lBytesRead = pStream.Read(lBuffer, lOffset, 256 - lOffset);
            }

            try
            {
                IntPtr lPtr;

                // All 256 bytes are always passed, even when fewer were read, so the zero padding
                // is sniffed as data. On failure the pointer may be zero, so the proposed type is
                // kept.
                if (FindMimeFromData(0, null, lBuffer, 256, lContentType, 0, out lPtr, 0) != 0 || lPtr == IntPtr.Zero)
                    return lContentType;
                string lResult = Marshal.PtrToStringUni(lPtr);
                Marshal.FreeCoTaskMem(lPtr);

                return lResult;
            }
            catch
            {
                // We are swallowing this exception for a few reasons
                // 1) It is a native call, and doesn't have to behave nicely
                // 2) It is a low level call that is used all over PDF/Studio/PDF Tree
                return lContentType;
            }
        }

        [DllImport("urlmon.dll", CharSet = CharSet.Auto)]
        private extern static UInt32 FindMimeFromData(
            UInt32 pBC,
            [MarshalAs(UnmanagedType.LPWStr)] string pwzUrl,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3)] 
                byte[] pBuffer, UInt32 cbSize,
            [MarshalAs(UnmanagedType.LPWStr)] string pwzMimeProposed,
            UInt32 dwMimeFlags,
            out IntPtr ppwzMimeOut,
            UInt32 dwReserved);
        #endregion
    }
}
