using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.Redline
{
    /// <summary>
    /// Holds short string keys for Excel, PowerPoint, Word, region and OCR options. Nothing in this
    /// class reads them, so each value only matters to code that looks options up by these exact
    /// strings.
    /// </summary>
    public class SolidFrameworkUtil
    {
        public const string EXCEL_WORKSHEET_MODE = "E_WM";
        public const string EXCEL_INCLUDE_NON_TABLE_CONTENT = "E_INTC";
        public const string EXCEL_COMBINE_TABLES = "E_CT";
        public const string EXCEL_THOUSANDS_SEPARATOR = "E_TS";
        public const string EXCEL_DECIMAL_SYMBOL = "E_DS";
        public const string EXCEL_AUTO_DETECT_SEPARATOR = "E_ADS";
        public const string PPT_DETECT_LISTS = "P_DT";
        public const string PPT_INCLUDE_MARKUPS = "P_IM";
        public const string WORD_RECONSTRUCTION_MODE = "W_RM";
        public const string WORD_HEADERS_FOOTERS = "W_HF";
        public const string WORD_DETECT_LISTS = "W_DL";
        public const string WORD_IMAGE_ANCHORING = "W_IA";
        public const string WORD_INCLUDE_MARKUPS = "W_IM";
        public const string REGION_INFO = "R_INFO";
        public const string OCR_NSE = "O_NSE";
        public const string OCR_USAGE = "O_U";
        public const string OCR_KEEP_INVISIBLE_TEXT = "O_KIT";
    }

    /// <summary>
    /// Puts a 3D file name, optionally with view settings, on the Windows Forms clipboard under the
    /// single custom format name U3DClipboardData.NAME, and reads it back under that same name.
    /// </summary>
    public static class U3DClipboardUtil
    {
        public static void CopyToClipboard(string fileName)
        {
            // The file name is stored as a plain string, not wrapped in U3DClipboardData, so
            // GetPasteU3DData returns null for it while GetPasteU3DFilename still recovers it
            // through its ToString fallback.
            DataObject dataObj = new DataObject(U3DClipboardData.NAME, fileName);
            // Passing true keeps the data on the clipboard after the application exits, which
            // needs the stored object to be serializable; this is why both data classes carry
            // [Serializable].
            Clipboard.SetDataObject(dataObj, true);
        }

        public static void CopyToClipboard(string fileName, string pViewDict, int pBackgroundColor, int pRenderMode, int pLightingScheme, RectangleF pRectangle)
        {
            // Wrapping the values in the subclass lets HasViewData tell this case apart from the
            // plain file-name copy by checking the type alone.
            DataObject dataObj = new DataObject(U3DClipboardData.NAME, new U3DClipboardDataWithViewData(fileName, pViewDict, pBackgroundColor, pRenderMode, pLightingScheme, pRectangle));
            Clipboard.SetDataObject(dataObj, true);
        }

        public static bool CanPasteU3D()
        {
            // Any exception from the clipboard call is reported as nothing to paste rather than
            // passed to the caller.
            try
            {
                return Clipboard.ContainsData(U3DClipboardData.NAME);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool HasViewData()
        {
            try
            {
                // Gives true only when the stored object is the view-data subclass; a plain string
                // or a base U3DClipboardData gives false.
                if (Clipboard.ContainsData(U3DClipboardData.NAME))
                {
                    object data = Clipboard.GetData(U3DClipboardData.NAME);
                    return (data is U3DClipboardDataWithViewData);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static U3DClipboardData GetPasteU3DData()
        {
            // These reads are not wrapped in try/catch, so a clipboard exception here reaches the
            // caller.
            if (Clipboard.ContainsData(U3DClipboardData.NAME))
            {
                object data = Clipboard.GetData(U3DClipboardData.NAME);
                if (data != null)
                {
                    return data as U3DClipboardData;
                }
            }
            return null;
        }
        public static string GetPasteU3DFilename()
        {
            if (Clipboard.ContainsData(U3DClipboardData.NAME))
            {
                object data = Clipboard.GetData(U3DClipboardData.NAME);
                if (data != null)
                {
                    U3DClipboardData clipboardData = data as U3DClipboardData;
                    if (clipboardData != null)
                    {
                        return clipboardData.Data;
                    }
                    else
                    {
                        // A plain string stored by the one-argument CopyToClipboard is returned as
                        // the file name.
                        return data.ToString();
                    }
                }
            }
            return null;
        }

        [Serializable]
        public class U3DClipboardData
        {
            /// <summary>
            /// The writers and all readers use this one constant, so the format names always match.
            /// </summary>
            public const string NAME = "Mirilix.Core.Utilities.Redline.U3DClipboardData";
            /// <summary>
            /// Set once in the constructor and exposed only through the read-only Data property.
            /// </summary>
            protected string m_sData;

            public string Data
            {
                get { return m_sData; }
            }

            public U3DClipboardData(string pData)
            {
                m_sData = pData;
            }
        }

        [Serializable]
        public class U3DClipboardDataWithViewData : U3DClipboardData
        {
            /// <summary>
            /// Only the rectangle's position and size are kept, as four floats; for example,
            /// RectangleF(10, 20, 300, 200) gives XPos 10, YPos 20, Width 300 and Height 200.
            /// </summary>
            public U3DClipboardDataWithViewData(string pFilename, string pViewDict, int pBackgroundColor, int pRenderMode, int pLightingScheme, RectangleF pRectangle)
                : base(pFilename)
            {
                ViewDict = pViewDict;
                BackgroundColor = pBackgroundColor;
                RenderMode = pRenderMode;
                LightingScheme = pLightingScheme;
                Width = pRectangle.Width;
                Height = pRectangle.Height;
                XPos = pRectangle.X;
                YPos = pRectangle.Y;
            }

            /// <summary>
            /// The private setters fix every value at construction.
            /// </summary>
            public string ViewDict { get; private set; }
            public int BackgroundColor { get; private set; }
            public int RenderMode { get; private set; }
            public int LightingScheme { get; private set; }
            public float Width { get; private set; }
            public float Height { get; private set; }
            public float XPos { get; private set; }
            public float YPos { get; private set; }
        }
    }
}
