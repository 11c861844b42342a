namespace DradeZa.Dependencies {

	using System;
	using Microsoft.Win32;
	using System.IO;
	using System.Runtime.InteropServices;

	using DradeZa.PDFTypes.Extended;
	using Mirilix.Core.Utilities;

	/// <summary>
	/// The resolver for MIME types on Windows
	/// </summary>
	public class WinMIMETypeResolver : IMIMETypeResolver {

		/// <summary>
		/// Find the data for a given MIME type
		/// </summary>
		/// <param name="pBC">Reserved</param>
		/// <param name="pwzUrl">The URL text containing the data to get the MIME type for</param>
		/// <param name="pBuffer">Buffer of bytes to reference for MIME type.</param>
		/// <param name="cbSize">Amount of data to check against</param>
		/// <param name="pwzMimeProposed">Proposed MIME type</param>
		/// <param name="dwMimeFlags">Reserved</param>
		/// <param name="ppwzMimeOut">Returned MIME type</param>
		/// <param name="dwReserverd">Reserved</param>
		/// <returns>The MIME type</returns>
		[DllImport("urlmon.dll", CharSet = CharSet.Auto)]
		private extern static uint FindMimeFromData(
			uint pBC,
			string pwzUrl,
			[MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer,
			uint cbSize,
			string pwzMimeProposed,
			uint dwMimeFlags,
			out IntPtr ppwzMimeOut,
			uint dwReserverd);

		/// <summary>
		/// Resolve the MIME type for provided filename
		/// </summary>
		/// <param name="pSourcePath">Source location of the file</param>
		/// <param name="pFilename">Filename to base MIME type off of</param>
		/// <returns>The MIME type based off the file at the specified location.</returns>
		public string Resolve(string pSourcePath, string pFilename) {
            System.IO.Stream oStream = null;
            try
            {
                // The name is first tried as given and only then resolved against the source path.
                if (System.IO.File.Exists(pFilename))
                {
                    oStream = new System.IO.FileStream(pFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                }
                else
                {
                    try
                    {
                        if (!(string.IsNullOrEmpty(pSourcePath)))
                        {
                            // Failures while resolving or opening the fallback path are swallowed,
                            // leaving the stream null so only the extension is used.
                            string sFFB = Win32Util.GetFullPath(pSourcePath, pFilename);
                            if (System.IO.File.Exists(sFFB))
                            {
                                oStream = new System.IO.FileStream(sFFB, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // The stream is closed in the finally block only after the inner Resolve has read
                // from it.
                return Resolve(pFilename, oStream);
            }
            finally
            {
                if (oStream != null)
                {
                    oStream.Close();
                }
            }
        }

		/// <summary>
		/// Resolve the MIME type for provided filename and stream
		/// </summary>
		/// <param name="pFilename">Filename to base MIME type off of</param>
		/// <param name="pStream">Stream to use to resolve MIME type; can be null</param>
		/// <returns>The MIME type based off the file and stream provided; null if not resolved</returns>
		public string Resolve(string pFilename, System.IO.Stream pStream) {


			String defaultContentType = "application/unknown";

			// The registry Content Type for the file extension is the default result and the
			// proposed type passed to urlmon.
			RegistryKey Rk = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(pFilename).ToLower());

			if (Rk != null) {

				object contentType = Rk.GetValue("Content Type");

				if (contentType != null)
					defaultContentType = contentType.ToString();

				Rk.Close();
			}

			if (pStream == null) {
				// Without a stream only the extension decides the result, which falls back to
				// "application/unknown".
				return defaultContentType;
			}

			//make sure that we read 256 bytes if there nessesary, in some circumstance
			//may return less that 256 as argument.
			byte[] MIMETest = new byte[256];

			int Read;
			int Count;

			// Reads repeat until 256 bytes are gathered or the stream ends, since one Read may
			// return fewer bytes; a short file leaves the rest of the buffer zero.
			for (Read = -1, Count = 0; Read != 0 && Count < 256; Count += Read) {

				Read = pStream.Read(MIMETest, Count, 256 - Count);
			}


            

            try {
                IntPtr pMimeOut;
                // When detection fails, pMimeOut may not be set, so the default type is kept.
                if (FindMimeFromData(0, null, MIMETest, 256, defaultContentType, 0, out pMimeOut, 0) != 0 || pMimeOut == IntPtr.Zero)
                    return defaultContentType;
                string strMime = Marshal.PtrToStringUni(pMimeOut);
                // urlmon allocates the returned string with the COM allocator, so it is freed with
                // FreeCoTaskMem after copying.
                Marshal.FreeCoTaskMem(pMimeOut);

                return strMime;
            } catch
            {
                return defaultContentType;
            }
		}
	}
}
