using System;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Utilities.Redline
{
    /// <summary>
    /// Clipboard helpers for U3D model references; both copy methods store data under the same
    /// format name, so readers must type-check what they get back.
    /// </summary>
    public static class U3DClipboardUtil
    {
        /// <summary>
        /// Must stay serializable so the clipboard can store the object and hand it back intact.
        /// </summary>
        [Serializable]
        public class U3DClipboardData
        {
            /// <summary>
            /// The format name is shared by the plain and view-data payloads; renaming it breaks
            /// pasting of data copied under the old name.
            /// </summary>
            public const string NAME = "Mirilix.Utilities.Redline.U3DClipboardData";
            protected String m_sData = null;
            public String Data { get { return m_sData; } }

            public U3DClipboardData(String pData)
            {
                m_sData = pData;
            }
        }

        /// <summary>
        /// Extends the plain payload, so code that expects a U3DClipboardData still accepts this
        /// type and reads the file name from it.
        /// </summary>
        [Serializable]
        public class U3DClipboardDataWithViewData : U3DClipboardData
        {
            public String ViewDict { get; private set; }
            public int BackgroundColor { get; private set; }
            public int RenderMode { get; private set; }
            public int LightingScheme { get; private set; }
            public float Width { get; private set; }
            public float Height { get; private set; }
            public float XPos { get; private set; }
            public float YPos { get; private set; }

            public U3DClipboardDataWithViewData(String pFilename, String pViewDict, int pBackgroundColor, int pRenderMode, int pLightingScheme, RectangleF pRectangle)
                : base(pFilename)
            {
                ViewDict = pViewDict;
                BackgroundColor = pBackgroundColor;
                RenderMode = pRenderMode;
                LightingScheme = pLightingScheme;

                // The rectangle is stored as four floats rather than as a RectangleF.
                Width = pRectangle.Width;
                Height = pRectangle.Height;
                XPos = pRectangle.X;
                YPos = pRectangle.Y;
            }

        }

        /// <summary>
        /// Copies the given filename to the clipboard
        /// </summary>
        /// <param name="fileName">The file name</param>
        public static void Copy2Clipboard(String fileName)
        {
            DataObject dataObject = new DataObject(U3DClipboardData.NAME, new U3DClipboardData(fileName));
            // Passing true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(dataObject,true);
        }

        /// <summary>
        /// Copies the given filename and viewdictionary data to the clipboard
        /// Note: This function does not check validity of inputs.
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <param name="pViewDict">The view dict to start rendering with.</param>
        /// <param name="pBackgroundColor">The background color to start rendering with.</param>
        /// <param name="pRenderMode">The render mode to start rendering with.</param>
        /// <param name="pLightingScheme">The lighting scheme to start rendering with.</param>
        public static void Copy2Clipboard(String fileName, String pViewDict, int pBackgroundColor, int pRenderMode, int pLightingScheme, RectangleF pRectangle)
        {
            DataObject dataObject = new DataObject(U3DClipboardData.NAME, new U3DClipboardDataWithViewData(fileName, pViewDict, pBackgroundColor, pRenderMode, pLightingScheme, pRectangle));
            Clipboard.SetDataObject(dataObject,true);
        }

        /// <summary>
        /// Checks the Clipboard to see if it contains valid U3D Filename
        /// </summary>
        public static bool CanPasteU3D()
        {
            // Clipboard access can throw when another process holds the clipboard; a failure is
            // reported as nothing to paste.
            try
            {
                return Clipboard.ContainsData(U3DClipboardData.NAME);
            }
            catch(Exception) { return false; }
        }

        /// <summary>
        /// Checks the Clipboard to see if it contains U3D view data
        /// </summary>
        public static bool HasViewData()
        {
            try
            {
                if(Clipboard.ContainsData(U3DClipboardData.NAME))
                {
                    Object ret = Clipboard.GetData(U3DClipboardData.NAME);
                    // Plain payloads share the format name, so only the runtime type tells whether
                    // view data is present.
                    return ret is U3DClipboardDataWithViewData;
                }
                else return false;
            }
            catch(Exception) { return false; }
        }

        /// <summary>
        /// Gets the current U3D data on the Clipboard.
        /// </summary>
        /// <returns>Returns null if there is no valid U3D data on the clipboard.</returns>
        public static U3DClipboardData GetPasteU3DData()
        {
            // Unlike the check methods, this method does not catch clipboard exceptions, so
            // callers see them.
            if (Clipboard.ContainsData(U3DClipboardData.NAME))
            {
                Object ret = Clipboard.GetData(U3DClipboardData.NAME);
                if (ret != null)
                {
                    // Returns null when the stored object is not a U3DClipboardData.
                    return ret as U3DClipboardData;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the current U3D Filename on the Clipboard.
        /// </summary>
        /// <returns>Returns null if there is no valid U3D filename on the clipboard.</returns>
        public static String GetPasteU3DFilename()
        {
            // Clipboard exceptions reach the caller here as well.
            if (Clipboard.ContainsData(U3DClipboardData.NAME))
            {
                Object ret = Clipboard.GetData(U3DClipboardData.NAME);
                if (ret != null)
                {
                    U3DClipboardData data = ret as U3DClipboardData;
                    if (data != null)
                        return data.Data;
                }
            }
            return null;
        }

    }
}
