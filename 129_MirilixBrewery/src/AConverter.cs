using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Plugin;
using ConvertFileEvent = Mirilix.Windows.Utilities.Plugin.ConvertFileEvent;

namespace Mirilix.Brewery
{
    /// <summary>
    /// Base class for all Mirilix Convert objects (Word, Excel, CAD, etc)
    /// </summary>
    public abstract class AConverter
    {
        /// <summary>
        /// Type of converter (PDF Writer, PDF Distiller)
        /// </summary>
        protected PbConverterEnu m_eConverter;
        /// <summary>
        /// Every bit set except bits 0 and 1 (…11111100), so all rights are granted.
        /// UserAccessPermissions only clears bits from this value and never sets them.
        /// </summary>
        protected const int ALL_PERMISSIONS = -4;
        #region Protected Members
        protected string m_sVersion;
        protected string m_sName;
        protected int m_iErrorNumber;
        protected ArrayList m_oOutputFiles;
        #endregion

        #region Hashtables
        protected Hashtable m_oFileTypeDescMap;
        protected Hashtable m_oFileTypeMap;
        protected Hashtable m_oFileExtMap;
        protected Hashtable m_oColorDepthMap;     // Maps a color setting with its human readable name

        /// <summary>
        /// Hash table of ConvertEvent registered by plugins.
        /// Key   = Conversion type  i.e. PdfFileType.pdf" "pdf"
        /// Value = ConvertEvent
        /// </summary>
        protected Hashtable m_oOverrideMap;
        /// <summary>
        /// Holds wrapper callbacks, kept apart from the delegate map. A file type may appear in
        /// both maps.
        /// </summary>
        private Hashtable m_oOverrideMapCOM;
        protected Hashtable m_oDriveFileTypeColorDepthMap;
        protected Hashtable m_oPostProcess;
        #endregion

        protected ArrayList m_oSupportedFileTypeList; // List of file extension from the actual execution

        #region User Access Permission Settings
        protected string m_sPermissionsPassword;
        protected string m_sOwnerPassword;
        protected int m_iUserPermissions;
        protected bool m_bEnableEncryption;
        #endregion

        public abstract string ErrorDescription { get; }
        public abstract bool IsPsFileTypeAvail(PbPsFileTypeEnu pPsFileType);
        public abstract bool IsFileTypeAvail(ConverterFileType pFileType);
        public abstract bool IsColorDepthAvail(ConverterFileType pFileType, ConverterColorDepth pColorDepth);
        public abstract bool ProcessConvertPS(ConverterFileType pFileType,
            ArrayList pSource,
            string pTarget,
            bool pProcessAnnotations,
            ConverterColorDepth pColorDepth,
            JobOptions pJobOptions,
            ArrayList pdfLabels);

        /// <summary>
        /// These int overloads cast straight to the enums. A value with no entry yields null from
        /// the Hashtable rather than an exception.
        /// </summary>
        public string GetFileExtension(int pFileType) { return (string)FileExtMap[(ConverterFileType)pFileType]; }
        public string GetFileTypeDescription(int pFileType) { return (string)FileTypeDesc[(ConverterFileType)pFileType]; }
        public string GetColorDepthDescription(int pColorDepth) { return (string)ColorDepthNameMap[(ConverterColorDepth)pColorDepth]; }
        public bool DoIsColorDepthAvail(int pFileType, int pColorDepth) { return IsColorDepthAvail((ConverterFileType)pFileType, (ConverterColorDepth)pColorDepth); }
        /// <summary>
        /// Routes to the private wrapper overload, which stores into the wrapper map rather than
        /// the delegate map.
        /// </summary>
        public bool DoOverrideSupportedFileType(int pFileType, ConvertFileEventWrapper pIConvertFileEventWrapper) { return OverrideSupportedFileType((ConverterFileType)pFileType, pIConvertFileEventWrapper); }

        public void PopulateFileTypeDescMap()
        {
            // Clearing first lets this run again to refresh the translated text. Add would
            // otherwise throw on duplicate keys.
            m_oFileTypeDescMap.Clear();
            m_oFileTypeDescMap.Add(ConverterFileType.PDF, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescPDF);
            m_oFileTypeDescMap.Add(ConverterFileType.TIFF, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescTIFF);
            m_oFileTypeDescMap.Add(ConverterFileType.JPEG, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescJPEG);
            m_oFileTypeDescMap.Add(ConverterFileType.BMP, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescBMP);
            m_oFileTypeDescMap.Add(ConverterFileType.HPGL, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescHPGL);
            m_oFileTypeDescMap.Add(ConverterFileType.PNG, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescPNG);
            m_oFileTypeDescMap.Add(ConverterFileType.PNM, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescPNM);
            m_oFileTypeDescMap.Add(ConverterFileType.PCX, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescPCX);
            m_oFileTypeDescMap.Add(ConverterFileType.Postscript, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescPostscript);
            m_oFileTypeDescMap.Add(ConverterFileType.EPS, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescEPS);
            m_oFileTypeDescMap.Add(ConverterFileType.DWF, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescDWF);
            m_oFileTypeDescMap.Add(ConverterFileType.GIF, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescGIF);
            m_oFileTypeDescMap.Add(ConverterFileType.EXIF, Mirilix.Plugin.Localization.CoreLoc.Translated.FileTypeDescEXIF);
        }

        public void PopulateColorDepthMap()
        {
            // Cleared first for the same reason: a second Add of a key throws ArgumentException.
            m_oColorDepthMap.Clear();
            m_oColorDepthMap.Add(ConverterColorDepth.c24BitColor, Mirilix.Plugin.Localization.CoreLoc.Translated.ColorSettingTrue);
            m_oColorDepthMap.Add(ConverterColorDepth.c256Color, Mirilix.Plugin.Localization.CoreLoc.Translated.ColorDepthDesc256Color);
            m_oColorDepthMap.Add(ConverterColorDepth.c16Color, Mirilix.Plugin.Localization.CoreLoc.Translated.ColorDepthDesc16Color);
            m_oColorDepthMap.Add(ConverterColorDepth.cGrayScale, Mirilix.Plugin.Localization.CoreLoc.Translated.ColorSettingGray);
            m_oColorDepthMap.Add(ConverterColorDepth.cMonochrome, Mirilix.Plugin.Localization.CoreLoc.Translated.ColorSettingMono);
        }

        internal AConverter()
        {
            m_sVersion = "";
            m_sName = "";
            m_iErrorNumber = 0;
            // Stays null until a derived conversion assigns it.
            m_oOutputFiles = null;

            // Initialize file type description mapping.
            m_oFileTypeDescMap = new Hashtable();
            PopulateFileTypeDescMap();


            // Initialize file extension mapping.
            m_oFileExtMap = new Hashtable();
            m_oFileExtMap.Add(ConverterFileType.PDF, ".pdf");
            m_oFileExtMap.Add(ConverterFileType.TIFF, ".tif");
            m_oFileExtMap.Add(ConverterFileType.JPEG, ".jpg");
            m_oFileExtMap.Add(ConverterFileType.BMP, ".bmp");
            m_oFileExtMap.Add(ConverterFileType.HPGL, ".hpg");
            m_oFileExtMap.Add(ConverterFileType.PNG, ".png");
            m_oFileExtMap.Add(ConverterFileType.PNM, ".pnm");
            m_oFileExtMap.Add(ConverterFileType.PCX, ".pcx");
            m_oFileExtMap.Add(ConverterFileType.Postscript, ".ps");
            m_oFileExtMap.Add(ConverterFileType.EPS, ".eps");
            m_oFileExtMap.Add(ConverterFileType.DWF, ".dwf");
            m_oFileExtMap.Add(ConverterFileType.GIF, ".gif");
            m_oFileExtMap.Add(ConverterFileType.EXIF, ".exif");

            // Initialize file type mapping.
            m_oFileTypeMap = new Hashtable();
            // Several extensions map to one type, so a round trip through FileExtMap normalises
            // them. Example: ".tiff" gives TIFF, which gives ".tif". Keys are lower case and the
            // default Hashtable comparer is case-sensitive, so ".PDF" finds nothing.
            m_oFileTypeMap.Add(".pdf", ConverterFileType.PDF);
            m_oFileTypeMap.Add(".tif", ConverterFileType.TIFF);
            m_oFileTypeMap.Add(".tiff", ConverterFileType.TIFF);
            m_oFileTypeMap.Add(".jpg", ConverterFileType.JPEG);
            m_oFileTypeMap.Add(".jpeg", ConverterFileType.JPEG);
            m_oFileTypeMap.Add(".jpe", ConverterFileType.JPEG);
            m_oFileTypeMap.Add(".bmp", ConverterFileType.BMP);
            m_oFileTypeMap.Add(".hpg", ConverterFileType.HPGL);
            m_oFileTypeMap.Add(".hp2", ConverterFileType.HPGL);
            m_oFileTypeMap.Add(".png", ConverterFileType.PNG);
            m_oFileTypeMap.Add(".pnm", ConverterFileType.PNM);
            m_oFileTypeMap.Add(".pcx", ConverterFileType.PCX);
            m_oFileTypeMap.Add(".ps", ConverterFileType.Postscript);
            m_oFileTypeMap.Add(".eps", ConverterFileType.EPS);
            m_oFileTypeMap.Add(".dwf", ConverterFileType.DWF);
            m_oFileTypeMap.Add(".gif", ConverterFileType.GIF);
            m_oFileTypeMap.Add(".exif", ConverterFileType.EXIF);

            // Initialize color depth mapping.
            m_oColorDepthMap = new Hashtable();
            PopulateColorDepthMap();

            // Initialize user access permission settings 
            m_sPermissionsPassword = "";
            m_sOwnerPassword = "";
            // The default is no encryption and every right granted, which is the same state
            // UserAccessPermissionsClear restores.
            m_iUserPermissions = ALL_PERMISSIONS;
            m_bEnableEncryption = false;

            // Initialize Override Map
            m_oOverrideMap = new Hashtable();
            m_oOverrideMapCOM = new Hashtable();

            // Initialize Post Process Map
            m_oPostProcess = new Hashtable();
        }
        /// <summary>
        /// Identifies the type of converter.
        /// </summary>
        public PbConverterEnu ConverterEnum { get { return m_eConverter; } }

        /// <summary>
        /// Identifies the version of the  converter product.
        /// </summary>
        public string Version { get { return m_sVersion; } }
        /// <summary>
        /// Identifies the name of converter product.
        /// </summary>
        public string ConverterName { get { return m_sName; } }
        /// <summary>
        /// Error identifies the status of the operation.
        /// </summary>
        public int ErrorNumber { get { return m_iErrorNumber; } }
        /// <summary>
        /// Collection of files that were generated from a given conversion.
        /// This collection is cleared with every call to Convert.
        /// </summary>
        public ArrayList OutputFiles { get { return m_oOutputFiles; } }

        /// <summary>
        /// Most times the number of supported file types does not change but
        /// clients can override a file type by calling OverrideSupportedFileType()
        /// so this collection can grow to include override file types.
        /// </summary>
        /// <remarks>
        /// This is a temp workaround to coerce converters to support the
        /// return of an array of Int.
        /// </remarks>
        public int[] GetSupportedFileTypes()
        {
            int[] iarray = new int[SupportedFileTypes.Count];
            int ii = 0;

            // Each entry is unboxed to int, so a non-int entry throws InvalidCastException.
            foreach (int i in SupportedFileTypes)
            {
                iarray[ii++] = i;
            }
            return iarray;
        }

        public ArrayList SupportedFileTypes { get { return m_oSupportedFileTypeList; } }
        public Hashtable DriveFileTypeColorDepths { get { return m_oDriveFileTypeColorDepthMap; } }

        /// <summary>
        /// m_oSupportedFileTypeList and m_oDriveFileTypeColorDepthMap are not created in this base
        /// constructor, so the derived converter must assign both before any override or
        /// GetSupportedFileTypes call.
        /// </summary>
        private void UpdateCollections(ConverterFileType pFileType)
        {
            // A type that is already listed keeps its existing colour depth table. Only the
            // handler is replaced.
            if (!m_oSupportedFileTypeList.Contains(pFileType))
            {
                m_oSupportedFileTypeList.Add(pFileType);
                Hashtable pSubCollection = new Hashtable();
                // A newly added type offers only Auto at first, and callers add further depths to
                // this inner table.
                pSubCollection.Add(ConverterColorDepth.c24BitColor, ""); // start with Auto and then let the client append more
                m_oDriveFileTypeColorDepthMap.Add(pFileType, pSubCollection);
            }
        }

        /// <summary>
        /// This method encapsulates the logic needed to convert a file or file(s) to another 
        /// file type. 
        /// </summary>
        public bool OverrideSupportedFileType(ConverterFileType pFileType, ConvertFileEvent pEvent)
        {
            try
            {
                UpdateCollections(pFileType);

                // The indexer overwrites any handler already registered for this type, so the last
                // registration wins.
                m_oOverrideMap[pFileType] = pEvent;
                return true;
            }
            // Catch if the hashtable is not accepting the addition or the value
            catch (Exception)
            {
                return false;
            }
        }

        private bool OverrideSupportedFileType(ConverterFileType pFileType, ConvertFileEventWrapper pIConvertFileEventWrapper)
        {
            try
            {
                UpdateCollections(pFileType);

                m_oOverrideMapCOM[pFileType] = pIConvertFileEventWrapper;
                return true;
            }
            // Catch if the hashtable is not accepting the addition or the value
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a hashtable that provides mapping of file types to string
        /// representations.  
        /// </summary>
        /// <example>
        /// Key(ConverterFileType.kPDF) = "Portable Document Format"
        /// </example>
        /// <returns>Hashtable</returns>
        public Hashtable FileTypeDesc
        {
            get { return m_oFileTypeDescMap; }
        }

        /// <summary>
        /// Returns a hashtable that provides mapping of string representations to
        /// file types.
        /// </summary>
        public Hashtable FileTypeMap
        {
            get { return m_oFileTypeMap; }
        }

        /// <summary>
        /// Returns a hastable that provides mapping of ConverterFileType to an
        /// extension
        /// </summary>
        public Hashtable FileExtMap
        {
            get { return m_oFileExtMap; }
        }

        /// <summary>
        /// Returns a hashtable that provide mapping of color settings to their 
        /// human readible names.  An example use is to populate a color depth drop
        /// list.
        /// </summary>
        /// <returns>ConverterColorDepth enum values and corresponding human readible strings</returns>
        public Hashtable ColorDepthNameMap
        {
            get { return m_oColorDepthMap; }
        }

        public bool HasRedirectConvertFile(ConverterFileType pFileType)
        {
            // True if either map holds the type. Callers should check this before
            // RedirectConvertFile so that its false result means a failed conversion.
            return m_oOverrideMap.ContainsKey(pFileType) || m_oOverrideMapCOM.ContainsKey(pFileType);
        }

        public bool RedirectConvertFile(IWin32Window pOwner, 
            ConverterFileType pFileType,
            List<string> pSource, 
            string pTarget,
            ConverterColorDepth pColorDepth, 
            bool pSilent)
        {
            // Cast the object as Delegate type
            ConvertFileEvent pEvent = ((ConvertFileEvent)m_oOverrideMap[pFileType]);
            if (pEvent != null)
            {
                return pEvent(pOwner, (int)pFileType,
                    pSource,
                    pTarget,
                    (int)pColorDepth,
                    pSilent);
            }

            // Cast the object as a different kind of delegate type
            ConvertFileEventWrapper pEventWrapper = ((ConvertFileEventWrapper)m_oOverrideMapCOM[pFileType]);
            if (pEventWrapper != null)
            {
                // The wrapper receives an array copy of the source list, not the list itself.
                return pEventWrapper.CallEvent(pOwner, (int)pFileType,
                    pSource.ToArray(),
                    pTarget,
                    (int)pColorDepth,
                    pSilent);
            }

            // False also means no handler exists, which cannot be told apart from a failed
            // handler. HasRedirectConvertFile answers that question.
            return false;
        }

        /// <summary>
        /// Add a post process event for a specific file type
        /// </summary>
        /// <param name="pFileType"></param>
        /// <param name="pPostProcessEvent"></param>
        public void AddPostProcessEvent(ConverterFileType pFileType, PostProcessEvent pPostProcessEvent)
        {
            // Remove ignores a missing key, so this replaces any earlier event without a
            // duplicate-key exception.
            m_oPostProcess.Remove(pFileType);
            m_oPostProcess.Add(pFileType, pPostProcessEvent);
        }

        public ArrayList CallPostProcessEvent(ConverterFileType pFileType, ConverterColorDepth pColorDepth, ArrayList pSource)
        {
            // Cast the object as Delegate type
            PostProcessEvent pEvent = ((PostProcessEvent)m_oPostProcess[pFileType]);

            // A missing entry or a null stored event both return the caller's list unchanged, as
            // the same instance.
            if (pEvent != null)
            {
                // The handler's list is returned in place of pSource, so the handler decides what
                // the caller ends up with.
                return pEvent(pFileType, pColorDepth, pSource);
            }

            return pSource;
        }

        /// <summary>
        /// Sets the user access permissions and passwords needed to create encrypted PDF files.
        /// </summary>
        /// <param name="pbPermissionsPassword">password required to modify encrypted PDF files</param>
        /// <param name="pbOwnerPassword">password required to open encrypted PDF files</param>
        /// <param name="pbEnablePrint">indicates if printing the encrypted PDF is allowed</param>
        /// <param name="pbPrintQualityHigh">indicates if the printing has to be high quality</param>
        /// <param name="pbModify">indicates if other modifications (for example form fill-ins) are allowed</param>
        /// <param name="pbAnnotations">indicates if annotations of text and graphics are allowed</param>
        /// <param name="pbSign">indicates if digital signatures are allowed</param>
        /// <param name="pbInsert">indicates if page insertions, deletions, rotations and bookmark links are allowed</param>
        /// <param name="pbCopy">indicates if copy&paste between documents is allowed</param>
        /// <param name="pbCopyForAccess">indicates if copy&paste by screenreaders and for accessibility is allowed</param>
        /// <remarks>
        ///  pbPermissionsPassword is the permissions password. The permissions password gives the password holder the authority to change user access.
        ///  pbOwnerPassword is the owner password. This is the read password used to open the PDF file. 
        ///</remarks>
        public void UserAccessPermissions(
            string pbPermissionsPassword,
            string pbOwnerPassword,
            bool pbEnablePrint,
            bool pbPrintQualityHigh,
            bool pbModify,
            bool pbAnnotations,
            bool pbSign,
            bool pbInsert,
            bool pbCopy,
            bool pbCopyForAccess)
        {
            // Both passwords must be non-null, because .Length throws before any field is
            // assigned. Encryption is on when either password is non-empty.
            m_bEnableEncryption = (pbPermissionsPassword.Length > 0 || pbOwnerPassword.Length > 0);
            m_sPermissionsPassword = pbPermissionsPassword;
            m_sOwnerPassword = pbOwnerPassword;
            // Reset to the full set first, so rights denied by an earlier call do not carry over
            // into this one.
            m_iUserPermissions = ALL_PERMISSIONS;
            // A false flag clears its bit and a true flag leaves it set. Example: print and copy
            // denied gives -4 & ~4 = -8, then -8 & ~16 = -24.
            m_iUserPermissions &= ~((!pbEnablePrint ? 1 : 0) << 2);
            m_iUserPermissions &= ~((!pbModify ? 1 : 0) << 3);
            m_iUserPermissions &= ~((!pbCopy ? 1 : 0) << 4);
            m_iUserPermissions &= ~((!pbAnnotations ? 1 : 0) << 5);
            m_iUserPermissions &= ~((!pbSign ? 1 : 0) << 8);
            m_iUserPermissions &= ~((!pbCopyForAccess ? 1 : 0) << 9);
            m_iUserPermissions &= ~((!pbInsert ? 1 : 0) << 10);
            m_iUserPermissions &= ~((!pbPrintQualityHigh ? 1 : 0) << 11);
        }

        /// <summary>
        /// Removes all user access permissions and password settings from converter.
        /// </summary>
        public void UserAccessPermissionsClear()
        {

            m_bEnableEncryption = false;
            m_sPermissionsPassword = "";
            m_sOwnerPassword = "";
            m_iUserPermissions = ALL_PERMISSIONS;
        }

        internal string Password
        {
            get
            {
                // The permissions password wins when it is non-empty. Otherwise the owner password
                // is returned even if it is empty, and "" is returned only when that is null.
                if (m_sPermissionsPassword != null && (m_sPermissionsPassword.Length > 0))
                {
                    return m_sPermissionsPassword;
                }
                else if (m_sOwnerPassword != null)
                {
                    return m_sOwnerPassword;
                }

                return "";
            }
        }
    }
}
