/*
 * Finds a MIME type for a file. It starts from the Content Type recorded in the registry for the
 * file's extension, falling back to "application/unknown", then asks urlmon's FindMimeFromData to
 * check that guess against the file's first 256 bytes. The path overload opens the file directly
 * or relative to a source path, passes the stream to the stream overload and closes it afterwards.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Dependencies
{
    public class WinMIMETypeResolver : IMIMETypeResolver
    {
        /// <summary>
        /// Win32 import from urlmon.dll. The output string is allocated by the callee and must be
        /// freed with CoTaskMemFree.
        /// </summary>
        [DllImport(@"urlmon.dll", CharSet = CharSet.Auto)]
        private static extern UInt32 FindMimeFromData(UInt32 pBC,[MarshalAs(UnmanagedType.LPWStr)] string pwzUrl,[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3)] byte[] pBuffer, UInt32 cbSize,[MarshalAs(UnmanagedType.LPWStr)] string pwzMimeProposed, UInt32 dwMimeFlags,out IntPtr ppwzMimeOut,UInt32 dwReserverd);

        public String Resolve(string pSourcePath, string pFilename)
        {
            Stream stream = null;
            try
            {
                // The file name is tried as given first. Only if it doesn't exist is it resolved
                // against the source path.
                if (File.Exists(pFilename))
                    stream = new FileStream(pFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                else
                {
                    // Failures while resolving or opening the relative path are ignored, which
                    // leaves the stream null.
                    try
                    {
                        if (!string.IsNullOrEmpty(pSourcePath))
                        {
                            string path = Mirilix.Core.Utilities.Win32Util.GetFullPath(pSourcePath, pFilename);
                            if (File.Exists(path))
                                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                        }
                    }
                    catch
                    {
                        //Status Quo
                    }
                }

                // The extension is still taken from pFilename, whichever path was opened.
                return Resolve(pFilename, stream);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
        public string Resolve(string pFilename, Stream pStream)
        {
            string out_mimeType = "application/unknown";

            // The registry guess comes from the extension's key under HKEY_CLASSES_ROOT, for
            // example the key ".pdf" and its "Content Type" value.
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(pFilename).ToLower());
            if (regKey != null)
            {
                var contentType = regKey.GetValue("Content Type");
                if (contentType != null) { out_mimeType = contentType.ToString(); }
                regKey.Close();
            }

            byte[] buffer = new byte[256];

            int read = -1;
            int offset = 0;

            // Fills up to 256 bytes. It stops when the buffer is full or Read returns 0, and it
            // does nothing when the stream is null.
            for (; pStream != null && read != 0 && offset < 256; offset += read)
            {
                read = pStream.Read(buffer, offset, 256 - offset);
            }


            try
            {
                IntPtr mimeTypePointer;
                // A non-zero HRESULT or a null result keeps the registry-based guess.
                if (FindMimeFromData(0, null, buffer, 256, out_mimeType, 0, out mimeTypePointer, 0) != 0 || mimeTypePointer == IntPtr.Zero)
                    return out_mimeType;
                string isMimeType = Marshal.PtrToStringUni(mimeTypePointer);
                // The native string is freed only after it has been copied into a managed string.
                Marshal.FreeCoTaskMem(mimeTypePointer);

                return isMimeType;
            }
            catch
            {
                return out_mimeType;
            }
        }
    }
}
