/*
 * Runs OCR on one image file through a native library and writes the result to an output file,
 * returning 0 on success and -1 otherwise. The library's folder comes from a registry value under
 * the local machine hive. That folder is used twice: as the DLL search directory, set before the
 * first native call so the library loads from it, and as the data parent folder passed to the OCR
 * call.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace IxriZa
{
    class Program
    {
        private const string KEY_OCR            = @"Software\Mirilix Software\OCR";
        private const string KEY_BBTESSLIB      = @"BbTessFolder";
        private const string BBTESSLIB          = @"BbTessLib.dll";
        private const string KERNEL32           = @"kernel32.dll";
        private const string TESS_ROOT_PATH     = @"..\..\..\..\..\Library\Tesseract\3.02.02\";
        private const string TESS_DEBUG_PATH    = TESS_ROOT_PATH + "BbTessLib" + @"\" + "BbTessLib" + @"\" + "Debug";
        private const string LANGUAGE_ENG       = "eng+eng1";

        /// <summary>
        /// Cached result of the registry lookup, filled by TesseractAPIDllFolder.
        /// </summary>
        private static string m_sTessAPIDllFolder;

        [DllImport(KERNEL32, CharSet=CharSet.Auto, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);

        [DllImport(BBTESSLIB, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public extern static int DoTessOCR(string language, string tessDataParentFolder, string imgFile, string outFile);

        private static string TesseractAPIDllFolder
        {
            get
            {
                // A null or empty cache triggers a new registry read, so a missing key or value
                // leaves it null and every access retries.
                if (String.IsNullOrEmpty(m_sTessAPIDllFolder))
                { 
                    RegistryKey lKh_OCR = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KEY_OCR);
                    if (lKh_OCR != null)
                    {
                        // The cast throws if the value is not a string, and Main turns that into
                        // -1.
                        m_sTessAPIDllFolder = (string) lKh_OCR.GetValue(KEY_BBTESSLIB);
                        lKh_OCR.Close();
                    }
                }
                return m_sTessAPIDllFolder;
            }
        }

        [STAThreadAttribute]
        static int Main(string[] pArgs)
        {
            try
            {
                if (pArgs.Length != 2)
                    return -1;

                string image = pArgs[0];
                string output = pArgs[1];

                // Must precede DoTessOCR, because the P/Invoke binding loads the DLL on its first
                // call.
                SetDllDirectory(TesseractAPIDllFolder);

                string folder = TesseractAPIDllFolder;
                // A null folder throws here, which also ends as -1.
                if (!folder.EndsWith(@"\"))
                {
                    // For example, "C:\Tess" becomes "C:\Tess\".
                    folder += @"\";
                }

                // Any nonzero native result maps to -1.
                if (DoTessOCR(LANGUAGE_ENG, folder, image, output) == 0)
                    return 0;
                else
                    return -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
