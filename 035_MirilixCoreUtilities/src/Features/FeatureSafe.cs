/*
 * Keeps a set of feature flags, with app version, machine name and save time, in one file under
 * the program-data folder. Callers get the shared instance from Create to write or from Open to
 * read. A reader loads the file in its constructor, while a writer sets features and AppVersion
 * and then calls Save. Save writes the values as ASCII XML, scrambles each byte with a shift and a
 * repeating XOR key, and stores the result as a password-protected zip entry; Read undoes these
 * steps in reverse. Any read failure leaves every value at its empty default.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;


namespace Mirilix.Core.Utilities.Features
{
    public class FeatureSafe
    {
        /// <summary>
        /// Written as the root's Version attribute; Read rejects a file whose parsed version
        /// differs.
        /// </summary>
        private const double VERSION = 1.0;

		private const string KEY_MIRILIX_FEATURE_SAFE = "MirilixFeatureSafe";
        private const string KEY_VERSION = "Version";
        private const string KEY_APP_VERSION = "AppVersion";
        private const string KEY_MACHINE_NAME = "MachineName";
        private const string KEY_DATE = "Date";
        private const string KEY_FEATURES = "Features";
        private const int US_CODEPAGE = 437;

        /// <summary>
        /// Write unlocks SetFeatures, the AppVersion setter and Save; Save's finally turns it back
        /// to Read whether or not saving worked.
        /// </summary>
        private FeatureSafeCreateModeEnu m_eMode = FeatureSafeCreateModeEnu.Read;
        private FeatureSafeEnu m_eFeatures = FeatureSafeEnu.None;
        private string m_sAppVersion = null;
        private string m_sMachineName = null;
        private DateTime m_oDate = DateTime.MinValue;

        /// <summary>
        /// The one shared instance, replaced only when missing or when the requested mode differs
        /// from its mode.
        /// </summary>
        private static FeatureSafe FEATURE_SAFE = null;
        private static string _enxFilePath = "";

        public enum FeatureSafeCreateModeEnu
        {
            Read,
            Write
        }

        [Flags]
        public enum FeatureSafeEnu
        {
            None                     = 0x0000,
           
            /// <summary>
            /// Sets all 16 low bits, including unnamed ones, so GetFeature(All) needs every one of
            /// them stored.
            /// </summary>
            All                      = 0xFFFF,

            EditText                 = 0x0001,

            Redaction                = 0x0002,

            DigitalSignatures        = 0x0004,

            SelfSignCertificates     = 0x0008,

            ProductUpdates           = 0x0010,

            TranslateMarkups         = 0x0020,

            ExportToOffice           = 0x0040,

            Administrator            = 0x0080,

            Registration             = 0x0100,

            SessionFollowing         = 0x0200
        }

        //
        // Use Create when you are the admin who wants to write the file
        //
        public static FeatureSafe Create()
        {
            return FeatureSafe.Create(FeatureSafeCreateModeEnu.Write, null);
        }

        //
        // Use Open When you are trying to read the data about a feature safe.
        // pKey specifies the password required to read the safe file
        //
        public static FeatureSafe Open(string pKey)
        {
            return FeatureSafe.Create(FeatureSafeCreateModeEnu.Read, pKey);
        }

        //
        // The only way to create is using the static API to open or create. This way all features share the same feature safe structure.
        //
        private static FeatureSafe Create(FeatureSafeCreateModeEnu pMode, string pKey)
        {
            // Example: after Save the cached instance is in Read mode, so Open returns it with the
            // just-saved values without reading the file, while Create builds a fresh empty
            // writer; Open with another key also reuses a cached reader.
            if (FEATURE_SAFE == null || FEATURE_SAFE.m_eMode != pMode)
            {
                FEATURE_SAFE = new FeatureSafe(pMode, pKey);
            }

            return FEATURE_SAFE;
        }

        private FeatureSafe(FeatureSafeCreateModeEnu pMode, string pKey)
        {
            m_eMode = pMode;
            m_eFeatures = FeatureSafeEnu.None;

            m_sAppVersion = null;
            m_sMachineName = null;
            m_oDate = DateTime.MinValue;

            // A writer starts empty and never reads the file, so Save replaces it with only what
            // this instance set.
            if (m_eMode == FeatureSafeCreateModeEnu.Read)
            {
                Read(pKey);
            }
        }

        public void SetFeatures(FeatureSafeEnu pFeatures)
        {
            if (m_eMode != FeatureSafeCreateModeEnu.Write)
            {
                throw(new Exception("Cannot add feature"));
            }

            // Replaces the whole mask, so pass every wanted flag in one call.
            m_eFeatures = pFeatures;
        }

        public bool GetFeature(FeatureSafeEnu pKey)
        {
            // True only if every bit of pKey is set: with EditText|Redaction (0x3) stored,
            // EditText gives true and EditText|DigitalSignatures (0x5) gives false, since 0x5 &
            // 0x3 = 0x1; None always gives true.
            return (pKey & m_eFeatures) == pKey;
        }

        public string AppVersion
        {
            get { return m_sAppVersion; }
            set
            {
                if (m_eMode != FeatureSafeCreateModeEnu.Write)
                {
                    throw (new Exception("Cannot set app version"));
                }

                m_sAppVersion = value;
            }
        }

        public String MachineName
        {
            get { return m_sMachineName; }
        }

        public DateTime Date
        {
            get { return m_oDate; }
        }

        public bool Save(string pKey)
        {
            try
            {
                if (m_eMode != FeatureSafeCreateModeEnu.Write)
                {
                    throw (new Exception("Cannot save feature safe"));
                }

                string sLocation = BuildFileLocation();

                string directory = Path.GetDirectoryName(sLocation);
                if (!Directory.Exists(directory) )
                    Directory.CreateDirectory(directory);

                MemoryStream oStream = new MemoryStream();

                // ASCII keeps every byte below 0x80, so the bit that the shift below drops is
                // always zero and Read can restore it.
                XmlTextWriter oWriter = new XmlTextWriter(oStream, Encoding.ASCII);
                oWriter.Formatting = System.Xml.Formatting.Indented;
                oWriter.Indentation = 2;

                oWriter.WriteStartDocument();
                oWriter.WriteStartElement(KEY_MIRILIX_FEATURE_SAFE);
                {
                    oWriter.WriteAttributeString(KEY_VERSION, VERSION.ToString(Mirilix.Core.SharedUtilities.NumberUtil.NFI));

                    if (!string.IsNullOrEmpty(m_sAppVersion))
                        oWriter.WriteElementString(KEY_APP_VERSION, m_sAppVersion);

                    // Date and machine name are captured on each save; the date is stored in UTC
                    // with a trailing Z.
                    m_oDate = DateTime.Now;
                    oWriter.WriteElementString(KEY_DATE, m_oDate.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", System.Globalization.CultureInfo.InvariantCulture));

                    m_sMachineName = Environment.MachineName;
                    if (!string.IsNullOrEmpty(m_sMachineName))
                        oWriter.WriteElementString(KEY_MACHINE_NAME, m_sMachineName);

                    // Written as the mask's decimal value; for example, EditText|ExportToOffice is
                    // written as 65.
                    oWriter.WriteElementString(KEY_FEATURES, ((int)m_eFeatures).ToString());
                }
                oWriter.WriteEndElement();

                oWriter.WriteEndDocument();
                oWriter.Flush();

                byte[] pBuffer = oStream.ToArray();

                // Byte i is shifted left, cut to 8 bits and XORed with key character i % 20, so
                // the key string needs at least 20 characters; for example, 0x41 becomes 0x82
                // before the XOR, and Read's XOR followed by a right shift yields 0x41 again.
                string enc = @"XOR_KEY_PLACEHOLDER_";
                for (int i = 0; i < pBuffer.Length; i++)
                {
                    pBuffer[i] = (byte)((pBuffer[i] << 1) ^ enc[i % 20]);
                }

                // Save and Read apply the same code-page check before opening the zip, so entry
                // names use one setting.
                if (ZipConstants.DefaultCodePage == 1)
                    ZipConstants.DefaultCodePage = US_CODEPAGE;

                ZipOutputStream oOutStrm = new ZipOutputStream(new FileStream(sLocation, FileMode.Create, FileAccess.ReadWrite, FileShare.None));
                {
                    oOutStrm.SetLevel(9);
                    // Open must get this same key, or Read fails and falls back to defaults.
                    oOutStrm.Password = pKey;

                    ZipEntry oEntry = new ZipEntry("Safe.dat");
                    oEntry.DateTime = DateTime.Now;

                    oOutStrm.PutNextEntry(oEntry);
                    oOutStrm.Write(pBuffer, 0, pBuffer.Length);
                    oOutStrm.Finish();
                    oOutStrm.Close();
                }

                return true;
            }
            catch
            {
                // Every failure, the wrong-mode check included, is reported only as false; the
                // exception is discarded.
                return false;
            }
            finally
            {
                m_eMode = FeatureSafeCreateModeEnu.Read;
            }
        }

        private void Read(string pKey)
        {
            try
            {
                string sLocation = BuildFileLocation();

                // No file means no features; the other fields keep the constructor's defaults.
                if (!File.Exists(sLocation))
                {
                    m_eFeatures = FeatureSafeEnu.None;
                    return;
                }

                if (ZipConstants.DefaultCodePage == 1)
                    ZipConstants.DefaultCodePage = US_CODEPAGE;

                using (ZipInputStream oInputStrm = new ZipInputStream(new FileStream(sLocation, FileMode.Open, FileAccess.Read, FileShare.None)))
                {
                    oInputStrm.Password = pKey;

                    oInputStrm.GetNextEntry();

                    MemoryStream oStream = new MemoryStream();

                    byte[] xBuffer = new byte[4096];
                    int nBytes = -1;

                    // nBytes starts at -1 so the loop runs at least once; it ends when the entry
                    // yields 0 bytes.
                    while (nBytes != 0)
                    {
                        nBytes = oInputStrm.Read(xBuffer, 0, 4096);
                        oStream.Write(xBuffer, 0, nBytes);
                    }

                    byte[] pBuffer = oStream.ToArray();

                    string enc = @"XOR_KEY_PLACEHOLDER_";
                    for (int i = 0; i < pBuffer.Length; i++)
                    {
                        // Reverse of Save: XOR with the same key character, then shift right.
                        pBuffer[i] = (byte)((pBuffer[i] ^ (byte)enc[i % 20]) >> 1);
                    }

                    XmlDocument oDoc = new XmlDocument();
                    oDoc.Load(new MemoryStream(pBuffer));

                    XmlNode oFeatureSafeNode = oDoc.SelectSingleNode(KEY_MIRILIX_FEATURE_SAFE);
                    if (oFeatureSafeNode == null)
                    {
                        throw(new Exception("Invalid Safe"));
                    }

                    // A missing or unparsable Version also throws and ends in the catch below.
                    if (double.Parse(oFeatureSafeNode.Attributes.GetNamedItem(KEY_VERSION).Value, Mirilix.Core.SharedUtilities.NumberUtil.NFI) != VERSION)
                    {
                        throw (new Exception("Invalid Safe Version"));
                    }

                    XmlNode oNode;

                    oNode = oFeatureSafeNode.SelectSingleNode(KEY_APP_VERSION);
                    // Each element is optional, but a present element with no text has no
                    // FirstChild, which throws and resets all fields.
                    m_sAppVersion = oNode != null ? oNode.FirstChild.Value : null;

                    oNode = oFeatureSafeNode.SelectSingleNode(KEY_DATE);
                    // DateTime.Parse turns the stored UTC Z form back into local time.
                    m_oDate = oNode != null ? DateTime.Parse(oNode.FirstChild.Value) : DateTime.MinValue;

                    oNode = oFeatureSafeNode.SelectSingleNode(KEY_MACHINE_NAME);
                    m_sMachineName = oNode != null ? oNode.FirstChild.Value : null;

                    oNode = oFeatureSafeNode.SelectSingleNode(KEY_FEATURES);
                    // The value is cast straight to the flag type, so bits outside the named
                    // features are kept.
                    m_eFeatures = (FeatureSafeEnu)(oNode != null ? int.Parse(oNode.FirstChild.Value) : 0);
                }
            }
            catch
            {
                // A wrong key, a damaged file, bad XML or a wrong version all clear every field,
                // so a reader never keeps a partial result.
                m_eFeatures = FeatureSafeEnu.None;
                m_sMachineName = null;
                m_sAppVersion = null;
                m_oDate = DateTime.MinValue;
            }
        }

        private string BuildFileLocation()
        {
            // Built once from PROGRAMDATA_FILES_LOCATION, then reused for the rest of the process.
            if (_enxFilePath == null || _enxFilePath == string.Empty) // save this for static helper functions
            {
                _enxFilePath = Path.Combine(
                    Redline.PreferenceCan.PROGRAMDATA_FILES_LOCATION,
                    "Features\\Safe.enx");
            }
            return _enxFilePath;
        }
    }

}
