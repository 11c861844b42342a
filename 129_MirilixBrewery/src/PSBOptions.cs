using System;
using System.Linq;

using System.IO;
using System.Text;
using System.Globalization;

namespace Mirilix.Brewery
{
    /// <summary>
    /// Holds a .PSB file key/value pairs, and let's you parse it into a format that is  eaiser to use. 
    /// Right now I'm only tacking the media requirments just because this is an easier way to do it then
    /// editing the datafile recordss.
    /// 
    /// %%PageOrientation: Landscape
    /// %%Orientation: Landscape
    /// %%PageMedia: Letter
    /// %%LanguageLevel: 2
    /// %%BeginResource: procset SearchResources 2018.0 0
    /// </summary>
    public class PSBOptions
    {
        const string CLASS_NAME = "Brewery.PSBOptions.";
        string m_sPSBFileName;  // the user input file name  (full reference)
        StringBuilder m_sFileBuffer;

        private PSBOptions(string pPSBFile)
        {
            this.m_sPSBFileName = pPSBFile;
        }

        /// <summary>
        /// Builds an instance and fills its properties from the file header in one step. This is
        /// the only way to create one, since the constructor is private.
        /// </summary>
        public static PSBOptions Load(string pFullPathFileName)
        {
            // Returns null when the file is missing, so callers must check for null. Otherwise
            // Load always returns an instance, even when nothing could be read.
            if (!File.Exists(pFullPathFileName))
                return null;  // it doesn't exist

            PSBOptions psb = new PSBOptions(pFullPathFileName);
            psb.GetOptions();
            return psb;
        }

        const string KEY_TITLE = "%%Title:";
        const string KEY_CREATOR = "%%Creator:";
        const string KEY_CREATION_DATE = "%%CreationDate:";                        // 2017.06.21 160349.0
        const string KEY_FOR = "%%For:";
        const string KEY_BOUNDING_BOX = "%%BoundingBox:";                          // 0 0 432 288 
        const string KEY_PAGES = "%%Pages:";                                        // (atend)
        const string KEY_ORIENTATION = "%%Orientation:";                            // Portrait
        const string KEY_PAGE_ORDER = "%%PageOrder:";                              // Descend
        const string KEY_DOCUMENT_NEEDED_RESOURCES = "%%DocumentNeededResources:";  // InRIP_30 ProcSet (SearchResources) ProcSet (FakeJobIDProcSet)
        const string KEY_DOCUMENT_SUPPLIED_RESOURCES = "%%DocumentSuppliedResources:";
        const string KEY_DOCUMENT_DATA = "%%DocumentData:";                        // Clean7Bit
        const string KEY_TARGET_DEVICE = "%%TargetDevice:";                        // (InRIP_30_MonochromePDF) 1 setpagedevice
        const string KEY_LANGUAGE_LEVEL = "%%LanguageLevel:";                       // 2
        const string KEY_PAGE_BOUNDING_BOX = "%%PageBoundingBox:";                        // 0 0 432 288
        const string KEY_VIEWING_ORIENTATION = "%%ViewingOrientation:";            // 0 -1 1 0
        public string Title { get { return m_sTitle; } set { m_sTitle = value; } }
        public string Creator { get { return m_sCreator; } set { m_sCreator = value; } }
        public DateTime CreationTime { get { return m_dCreationTime; } set { m_dCreationTime = value; } }
        public string For { get { return m_sFor; } set { m_sFor = value; } }
        public string BoundingBox { get { return m_sBoundingBox; } set { m_sBoundingBox = value; } }
        public string Pages { get { return m_sPages; } set { m_sPages = value; } }
        public bool IsLandscape { get { return m_bIsLandcape; } set { m_bIsLandcape = value; } }
        public string PageOrder { get { return m_sPageOrder; } set { m_sPageOrder = value; } }
        public string DocumentNeededResources { get { return m_sDocumentNeededResources; } set { m_sDocumentNeededResources = value; } }
        public string DocumentSuppliedResources { get { return m_sDocumentSuppliedResources; } set { m_sDocumentSuppliedResources = value; } }
        public string DocumentData { get { return m_sDocumentData; } set { m_sDocumentData = value; } }
        public string TargetDevice { get { return m_sTargetDevice; } set { m_sTargetDevice = value; } }
        public string LanguageLevel { get { return m_sLanguageLevel; } set { m_sLanguageLevel = value; } }
        public string PageBoundingBox { get { return m_sPageBoundingBox; } set { m_sPageBoundingBox = value; } }
        public string ViewingOrientation { get { return m_sViewingOrientation; } set { m_sViewingOrientation = value; } }

        bool m_bIsLandcape;   // is landscape
        string m_sTitle;      // application created this  (*.pdf, *.psb)
        string m_sCreator;    // app version used
        DateTime m_dCreationTime; // Date/Time the documnet was created  (2017.06.21 160349.0) 
        string m_sFor;        // Email, or username
        string m_sBoundingBox;
        string m_sPages;      // not used
        string m_sPageOrder;   // Descend, Ascend, Special, Reverse
        string m_sDocumentNeededResources;
        string m_sDocumentSuppliedResources;
        string m_sDocumentData;
        string m_sTargetDevice;
        string m_sLanguageLevel;
        string m_sPageBoundingBox;
        string m_sViewingOrientation;

        void GetOptions()
        {
            string sLine;
            try
            {
                // Open the text file using a stream reader. (we're going to strip out resources)
                StreamReader oReader = new StreamReader(m_sPSBFileName, Encoding.ASCII);
                if (oReader == null)
                    return;

                m_sFileBuffer = new StringBuilder();

                // Reading stops at the first empty line or at end of file, so only the header
                // block before a blank line is buffered. Lines after a blank line are never
                // searched for keys.
                while (!string.IsNullOrEmpty((sLine = oReader.ReadLine())))
                {
                    // Only the marker lines themselves are dropped; the lines between a begin and
                    // end marker are still appended to the buffer.
                    if (sLine.StartsWith("%%BeginProlog"))
                        continue;
                    if (sLine.StartsWith("%%BeginResource"))
                        continue;
                    if (sLine.StartsWith("%%EndResource"))
                        continue;
                    // Lines are appended with no separator, so a value runs straight into the next
                    // line's text. GetVariable relies on the next line starting with '%' to mark
                    // where a value ends.
                    m_sFileBuffer.Append(sLine);
                }

                oReader.Close();

                string sKeyValue = null;

                if (GetVariable(KEY_TITLE, out sKeyValue)) { m_sTitle = sKeyValue; }

                if (GetVariable(KEY_CREATOR, out sKeyValue))
                {
                    m_sCreator = sKeyValue;
                }
                if (GetVariable(KEY_CREATION_DATE, out sKeyValue))
                {
                    // This is only an initial value; TryParse always overwrites pdt.
                    DateTime pdt = DateTime.Now;
                    // If parsing fails, TryParse sets pdt to DateTime.MinValue rather than keeping
                    // DateTime.Now. A date such as "2017.06.21 160349.0" is read with its exact
                    // format first; other forms fall back to a general parse.
                    if (!DateTime.TryParseExact(sKeyValue, "yyyy.MM.dd HHmmss.f", CultureInfo.InvariantCulture, DateTimeStyles.None, out pdt))
                        DateTime.TryParse(sKeyValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out pdt);
                    m_dCreationTime = pdt;
                }
                if (GetVariable(KEY_FOR, out sKeyValue)) { m_sFor = sKeyValue; }
                if (GetVariable(KEY_BOUNDING_BOX, out sKeyValue)) { m_sBoundingBox = sKeyValue; }
                if (GetVariable(KEY_PAGES, out sKeyValue)) { m_sPages = sKeyValue; }
                // The comparison is case-sensitive and exact, so "landscape" or any other value
                // leaves IsLandscape false.
                if (GetVariable(KEY_ORIENTATION, out sKeyValue)) { m_bIsLandcape = sKeyValue.Equals("Landscape"); }
                if (GetVariable(KEY_TITLE, out sKeyValue)) { m_sTitle = sKeyValue; }
                if (GetVariable(KEY_PAGE_ORDER, out sKeyValue)) { m_sPageOrder = sKeyValue; }
                if (GetVariable(KEY_DOCUMENT_NEEDED_RESOURCES, out sKeyValue)) { m_sDocumentNeededResources = sKeyValue; }
                if (GetVariable(KEY_DOCUMENT_SUPPLIED_RESOURCES, out sKeyValue)) { m_sDocumentSuppliedResources = sKeyValue; }
                if (GetVariable(KEY_DOCUMENT_DATA, out sKeyValue)) { m_sDocumentData = sKeyValue; }
                if (GetVariable(KEY_TARGET_DEVICE, out sKeyValue)) { m_sTargetDevice = sKeyValue; }
                if (GetVariable(KEY_LANGUAGE_LEVEL, out sKeyValue)) { m_sLanguageLevel = sKeyValue; }
                if (GetVariable(KEY_PAGE_BOUNDING_BOX, out sKeyValue)) { m_sPageBoundingBox = sKeyValue; }
                if (GetVariable(KEY_VIEWING_ORIENTATION, out sKeyValue)) { m_sViewingOrientation = sKeyValue; }

            }
            catch (Exception e)
            {
                // Any read or parse error is logged and swallowed. Load still returns the object,
                // with whatever fields were set before the failure.
                PsDoc.Log.Err("PsbSettings", null, e);
            }
            finally
            {
                // Releases the buffered header once all values are taken. Anything that needs
                // GetVariable must run before this point.
                m_sFileBuffer = null;
            }
        }

        /// <summary>
        /// Gets the next variable after the input key.
        /// Look for the key, the data starts right after it and ends at the next % (unless we're at EOF)
        /// </summary>
        public bool GetVariable(string key, out string val)
        {
            int iBegin = 0;
            int iEnd = 0;
            // Reads m_sFileBuffer, which is only set while GetOptions runs and is cleared in its
            // finally block. A call from outside after Load throws on the null buffer.
            string sData = m_sFileBuffer.ToString(); // gets the all
            val = null;

            // Only the first occurrence of the key is used. Keys without a colon would also
            // match a longer key that starts with the same text.
            iBegin = sData.IndexOf(key);
            if (iBegin > -1)
            {
                iBegin += key.Length;
                // The value ends at the next '%' anywhere after the key, so a value that itself
                // contains '%' is cut short there. With "%%Title: Report%%Creator: App" the title
                // is "Report".
                iEnd = sData.IndexOf('%', iBegin);
                // If no '%' follows the key, the value runs to the end of the buffer.
                if (iEnd < 0)
                    iEnd = sData.Length;
                if (iEnd > iBegin)
                {
                    val = sData.Substring(iBegin, iEnd - iBegin).Trim();
                    if (val != null && val.Length > 0)
                    {

                        return true;
                    }
                }
            }
            return false;
        }
    }
}
