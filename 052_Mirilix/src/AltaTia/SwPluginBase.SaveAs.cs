using System;
using System.IO;

using Mirilix.Interop.sldworks;

using SelviDex;

namespace Mirilix.AltaTia
{
    public partial class SwPluginBase
    {
        /// <summary>
        /// Saves a copy of the model at pPath, in the given configuration, as a file of type
        /// pExtension in the temporary folder, and gives its path. A model it had to open is
        /// closed again, and one it found hidden is hidden again. "" when nothing was saved.
        /// </summary>
        public string SaveAsByConfig(string pPath, string pConfiguration, string pExtension)
        {
            bool bNeedsInvisible;
            bool bNeedsClosing;
            ModelDoc2 oModelDoc = OpenModel(pPath, pConfiguration, out bNeedsInvisible, out bNeedsClosing, true);
            if (oModelDoc == null)
                return "";

            try
            {
                if (pConfiguration != null && pConfiguration != "")
                    oModelDoc.ShowConfiguration2(pConfiguration);

                string sFileName = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(pPath) + "." + pExtension);
                int iErrors = 0;
                int iWarnings = 0;
                if (!oModelDoc.SaveAs4(sFileName, (int)swSaveAsVersion_e.swSaveAsCurrentVersion,
                    (int)(swSaveAsOptions_e.swSaveAsOptions_Silent | swSaveAsOptions_e.swSaveAsOptions_Copy), ref iErrors, ref iWarnings))
                    return "";
                return sFileName;
            }
            catch (Exception oEx)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "SaveAsByConfig()", null, oEx);
                return "";
            }
            finally
            {
                if (bNeedsClosing)
                    m_oSwApp.QuitDoc(oModelDoc.GetTitle());
                else if (bNeedsInvisible)
                    oModelDoc.Visible = false;
            }
        }
    }
}
