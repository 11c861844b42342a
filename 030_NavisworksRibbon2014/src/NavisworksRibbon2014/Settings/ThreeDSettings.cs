/*
 * Keeps the user's 3D export options (page size, background, lighting, render mode, view type,
 * orientation and several flags) and stores them as strings under a per-user registry key whose
 * path includes the brand's product year. The field initialisers give the values in effect until
 * Load runs. When the key opens, Load overwrites every property from it, falling back to its own
 * defaults for missing values, and Save writes every property back. Booleans are stored as
 * "0"/"1", render mode by enum name, and lighting, view type, save target and colour as integers,
 * so Load and Save must change together to keep their formats matching.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics3D;
using static DradeZa.PDFGraphics3D.Lighting3D;
using static DradeZa.PDFGraphics3D.RenderMode3D;

namespace NavisworksRibbon2014.Settings
{
    public class ThreeDSettings
    {
        #region private member variables
        /// <summary>
        /// Resolved once, when the class is first used. CreateSubKey in Load and Save creates the
        /// key if it is absent, so a first Load on a fresh profile returns only fallback values.
        /// </summary>
        private static readonly string PLUGINS_NAVISWORKS_SETTINGS_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Navisworks";
        /// <summary>
        /// The 11 by 8.5 page size matches the fallbacks Load uses when a value is missing.
        /// </summary>
        protected float m_fWidth = 11;
        protected float m_fHeight = 8.5f;
        protected BBColor m_oBackground = BBColor.White;
        protected Lighting3DEnum m_eLighting = Lighting3DEnum.Headlamp;
        /// <summary>
        /// This initial mode differs from what Load picks when nothing is stored: a missing value
        /// falls back to "Solid", or to Wireframe if that name is not a defined member.
        /// </summary>
        protected RenderModeEnum m_eRenderMode = RenderModeEnum.SolidWireframe;
        /// <summary>
        /// Starts at the type's default value; Load replaces it with the stored integer cast back
        /// to the type.
        /// </summary>
        protected View3DAddType m_eView3DAddType = new View3DAddType();
        protected bool m_bLandscape = true;
        protected bool m_bShowInViewer = true;
        protected bool m_bExportProperties = true;
        /// <summary>
        /// False here, but Load turns it on when the registry has no 3DExcludeATTDEF value, because
        /// that value's fallback is "1".
        /// </summary>
        protected bool m_bExcludeATTDEF;
        /// <summary>
        /// Stored and loaded as a plain integer with no range check.
        /// </summary>
        protected int m_iSaveTo = 0;
        protected bool m_bRemoveCharacters;
        #endregion

        #region Public Methods
        public ThreeDSettings()
        {

        }

        #endregion

        #region Public Properties
        public float Width
        {
            get
            {
                return m_fWidth;
            }
            set
            {
                m_fWidth = value;
            }
        }

        public float Height
        {
            get
            {
                return m_fHeight;
            }
            set
            {
                m_fHeight = value;
            }
        }

        public View3DAddType View3DAddType
        {
            get
            {
                return m_eView3DAddType;
            }
            set
            {
                m_eView3DAddType = value;
            }
        }

        public BBColor Background
        {
            get
            {
                return m_oBackground;
            }
            set
            {
                m_oBackground = value;
            }
        }

        public Lighting3DEnum Lighting
        {
            get
            {
                return m_eLighting;
            }
            set
            {
                m_eLighting = value;
            }
        }

        public RenderModeEnum RenderMode
        {
            get
            {
                return m_eRenderMode;
            }
            set
            {
                m_eRenderMode = value;
            }
        }

        public bool Landscape
        {
            get
            {
                return m_bLandscape;
            }
            set
            {
                m_bLandscape = value;
            }
        }

        public bool ShowInViewer
        {
            get
            {
                return m_bShowInViewer;
            }
            set
            {
                m_bShowInViewer = value;
            }
        }

        public bool ExportProperties
        {
            get
            {
                return m_bExportProperties;
            }
            set
            {
                m_bExportProperties = value;
            }
        }

        public bool ExcludeATTDEF
        {
            get
            {
                return m_bExcludeATTDEF;
            }
            set
            {
                m_bExcludeATTDEF = value;
            }
        }

        public int SaveTo
        {
            get
            {
                return m_iSaveTo;
            }
            set
            {
                m_iSaveTo = value;
            }
        }

        public bool RemoveCharacters
        {
            get
            {
                return m_bRemoveCharacters;
            }
            set
            {
                m_bRemoveCharacters = value;
            }
        }

        #endregion

        /// <summary>
        /// Reads each setting from the registry key; GetValue's second argument is the value used
        /// when a name is absent. Each stored value is cast to String, so values must be
        /// string-typed, as Save writes them; a value of another registry type makes the cast
        /// throw.
        /// </summary>
        public void Load()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_NAVISWORKS_SETTINGS_KEY);
            if (key != null)
            {
                // Attempt to retrieve that last saved values.  Default to specified value in case a subkey is missing.
                String strWidth = (String)key.GetValue("3DWidth", "11.0");
                // Parsed with PDFUtil.NFI, the same number format Save writes with, so the two
                // stay compatible; text that is not a number throws FormatException.
                Width = (float)Convert.ToDouble(strWidth, PDFUtil.NFI);
                String strHeight = (String)key.GetValue("3DHeight", "8.5");
                Height = (float)Convert.ToDouble(strHeight, PDFUtil.NFI);
                String strBackground = (String)key.GetValue("3DBackground", "0");
                int iResult;
                // A failed parse leaves iResult at 0, so unreadable text and a stored 0 both
                // select White.
                int.TryParse(strBackground, out iResult);
                if (iResult != 0)
                {
                    Background = BBColor.FromArgb(iResult);
                }
                else
                {
                    Background = BBColor.White;
                }
                
                String strRenderMode = (String)key.GetValue("3DRenderMode", "Solid");

                // Make sure you don't try to use a value that is unavailable
                
                if (Enum.IsDefined(typeof(RenderModeEnum), strRenderMode))
                {
                    RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), strRenderMode, true);
                }
                else
                {
                    RenderMode = RenderModeEnum.Wireframe;
                }
                String strLighting = (String)key.GetValue("3DLighting", "0");
           
                int.TryParse(strLighting, out iResult);
                // Casting through byte keeps only the low 8 bits, so a stored "258" becomes 2
                // before the enum cast. No check is made that the result is a defined member.
                Lighting = (Lighting3DEnum)(byte)iResult;

                String strAdd3DType = (String)key.GetValue("3DViewType", "0");
                int.TryParse(strAdd3DType, out iResult);
                // The integer is cast without validation, so an out-of-range number is kept as it
                // is.
                View3DAddType = (View3DAddType)iResult;

                // Landscape Mode
                String strAddLandscape = (String)key.GetValue("3DLandscape", "1");
                int.TryParse(strAddLandscape, out iResult);
                // Only the exact integer 1 means true; "0", "2" or unparsable text all give false.
                // The flags below follow the same rule.
                Landscape = (iResult == 1);

                // Show in Viewer
                String strShowInViewer = (String)key.GetValue("3DShowInViewer", "1");
                int.TryParse(strShowInViewer, out iResult);
                ShowInViewer = (iResult == 1);

                // Export properties
                String strExportProperties = (String)key.GetValue("3DExportProperties", "1");
                int.TryParse(strExportProperties, out iResult);
                ExportProperties = (iResult == 1);

                // Exclude ATTDEF
                String strExcludeATTDEF = (String)key.GetValue("3DExcludeATTDEF", "1");
                int.TryParse(strExcludeATTDEF, out iResult);
                ExcludeATTDEF = (iResult == 1);

                // Save To
                String strSaveTo = (String)key.GetValue("3DSaveTo", "0");
                int.TryParse(strSaveTo, out iResult);
                SaveTo = iResult;

                // Remove Characters
                String strRemoveCharacters = (String)key.GetValue("3DRemoveCharacters", "0");
                int.TryParse(strRemoveCharacters, out iResult);
                RemoveCharacters = (iResult == 1);




                key.Close();
            }

        }
        /// <summary>
        /// Writes every property back to the same key as strings, in the formats Load expects,
        /// overwriting any existing values; the key is created if needed.
        /// </summary>
        public void Save()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_NAVISWORKS_SETTINGS_KEY);
            if (key != null)
            {
                String strWidth = Width.ToString(PDFUtil.NFI);
                key.SetValue("3DWidth", strWidth);

                String strHeight = Height.ToString(PDFUtil.NFI);
                key.SetValue("3DHeight", strHeight);

                // Stored as a signed ARGB integer; if that integer is 0, Load treats it as missing
                // and restores White.
                String strBackground = Background.ToArgb().ToString();
                key.SetValue("3DBackground", strBackground);

                // Written as the member name, which Load checks with Enum.IsDefined; renaming a
                // member makes older stored values fall back to Wireframe.
                String strRenderMode = RenderMode.ToString();
                key.SetValue("3DRenderMode", strRenderMode);

                // Written as the full int, while Load narrows it to a byte, so values above 255 do
                // not come back unchanged.
                String strLighting = ((int)Lighting).ToString();
                key.SetValue("3DLighting", strLighting);

                String strAdd3DType = ((int)View3DAddType).ToString();
                key.SetValue("3DViewType", strAdd3DType);

                // Landscape Mode
                String strAddLandscape = "0";
                // Each flag is written as "1" or "0", the two forms Load's == 1 test tells apart.
                if (Landscape)
                {
                    strAddLandscape = "1";
                }
                key.SetValue("3DLandscape", strAddLandscape);

                // Show in Viewer
                String strShowViewer = "0";

                if (ShowInViewer)
                {
                    strShowViewer = "1";
                }

                key.SetValue("3DShowInViewer", strShowViewer);

                // Export Properties
                String strExportProperties = "0";

                if (ExportProperties)
                {
                    strExportProperties = "1";
                }
                key.SetValue("3DExportProperties", strExportProperties);

                // Exclude ATTDEF
                String bExcludeATTDEF = "0";

                if (ExcludeATTDEF)
                {
                    bExcludeATTDEF = "1";
                }
                key.SetValue("3DExcludeATTDEF", bExcludeATTDEF);

                // Save To

                String strSavecTo = SaveTo.ToString();
                key.SetValue("3DSaveTo", strSavecTo);

                // Remove Characters
                String strRemoveCharacters = "0";

                if (RemoveCharacters)
                {
                    strRemoveCharacters = "1";
                }
                key.SetValue("3DRemoveCharacters", strRemoveCharacters);

                key.Close();
            }

        }

    }
}
