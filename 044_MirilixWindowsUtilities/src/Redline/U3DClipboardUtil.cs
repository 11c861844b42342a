using System;

using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Windows.Utilities.Redline
{
    public static class U3DClipboardUtil
    {
        /// <summary>
        /// Establishes a means for switching the image type feature on the clipboard if it is u3d
        /// </summary>
        [Serializable()]
        public class U3DClipboardData
        {
            /// <summary>
            /// The clipboard format name; writing and reading must use the same string.
            /// </summary>
            public const string NAME = "Mirilix.Windows.Utilities.Redline.U3DClipboardData";
            protected string m_sData;

            public string Data { get { return m_sData; } }
        
            public U3DClipboardData(string pData)
	        {
                m_sData = pData;
	        }
        }
        
        /// <summary>
        /// Must stay serializable, because the object is stored on the clipboard through a
        /// DataObject.
        /// </summary>
        [Serializable()]
        public class U3DClipboardDataWithViewData : U3DClipboardData
        {
            public string ViewDict {get; private set;}
            public int BackgroundColor {get; private set;}
            public int RenderMode {get; private set;}
            public int LightingScheme {get; private set;}
            public float Width {get; private set;}
            public float Height {get; private set;}
            public float XPos {get; private set;}
            public float YPos {get; private set;}

            public U3DClipboardDataWithViewData(string pFilename, 
                                                string pViewDict,                
                                                int pBackgroundColor, 
                                                int pRenderMode,
                                                int pLightingScheme, 
                                                RectangleF pRectangle) : 
                                                    base(pFilename)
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
        }


        /// <summary>
        /// Copies the passed in u3d file name to the clipboard, overwriting any previous clipboard
        /// contents.
        /// </summary>
        /// <param name="fileName">The u3d file name to copy to the clipboard.</param>
        public static void CopyToClipboard(string fileName)
        {
            IDataObject dataObject = new DataObject(U3DClipboardData.NAME, fileName);
            // The true argument keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(dataObject, true);
        }

        public static void CopyToClipboard(string fileName, 
                                           string pViewDict,
                                           int pBackgroundColor, 
                                           int pRenderMode, 
                                           int pLightingScheme, 
                                           RectangleF pRectangle)         {

            IDataObject dataObject = new DataObject(U3DClipboardData.NAME,
                                                    new U3DClipboardDataWithViewData(fileName, 
                                                                                     pViewDict,
                                                                                     pBackgroundColor, 
                                                                                     pRenderMode, 
                                                                                     pLightingScheme, 
                                                                                     pRectangle));
            Clipboard.SetDataObject(dataObject, true);
        }

        /// <summary>
	    /// Determines if the clipboard has u3d data that can be pasted
	    /// </summary>
	    /// <returns>True if the clipboard has u3d data available; false otherwise</returns>
	    public static bool CanPasteU3D()
	    {
            try
            {
                // Clipboard access can throw, for example when another process holds the
                // clipboard. That case is reported as false.
                return Clipboard.ContainsData(U3DClipboardData.NAME);
            }
            catch(Exception)
            {
                return false;
            }
	    }

        /// <summary>
        /// Determines if the clipboard has u3d data that can be pasted
        /// </summary>
        /// <returns>True if the clipboard has u3d data available; false otherwise</returns>
        public static bool HasViewData()
        {
            try
            {
                if (Clipboard.ContainsData(U3DClipboardData.NAME))
                {
                    return Clipboard.GetData(U3DClipboardData.NAME) is U3DClipboardDataWithViewData;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the u3d data that is pasted onto the clipboard
        /// </summary>
        /// <returns>The value of the clipboard as u3d data,
        /// or null if the clipboard does not contain u3d data</returns>
        public static U3DClipboardData GetPasteU3DData()
        {
            // Unlike the checks above, this method lets clipboard exceptions propagate to the
            // caller.
            if (Clipboard.ContainsData(U3DClipboardData.NAME))
            {
                object pReturned = Clipboard.GetData(U3DClipboardData.NAME);
                if (pReturned != null)
                {
                    return pReturned as U3DClipboardData;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the u3d file name that is pasted onto the clipboard
        /// </summary>
        /// <returns>The u3d file name on the clipboard,
        /// or null if the clipboard does not contain u3d data</returns>
        public static string GetPasteU3DFilename()
        {
            if (Clipboard.ContainsData(U3DClipboardData.NAME))
            {
                object pReturned = Clipboard.GetData(U3DClipboardData.NAME);
                if (pReturned != null)
                {
                    U3DClipboardData data = pReturned as U3DClipboardData;
                    // A plain string stored by CopyToClipboard(string) is returned through
                    // ToString, and structured data returns its Data value.
                    return data != null ? data.Data : pReturned.ToString();
                }
            }

            return null;
        }
    }
}
