/*
 * Loads and saves the 3D export options as string values under a per-user registry key. Load reads
 * each value with a default and converts it; Save writes the same names back. Sizes use
 * NumberUtil.NFI formatting, booleans are stored as "1" or "0", RenderMode by name, and the other
 * enums and SaveTo as integers. Execute loads these settings before the dialog, has the dialog
 * save them, and reloads them to choose the output target.
 */
namespace Mirilix.NavisworksPlugin2011
{
    using System;
    using Microsoft.Win32;
    using System.Drawing;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.SharedUtilities;

    public class ThreeDSettings
    {
        #region Members

        /// <summary>
        /// Path under HKEY_CURRENT_USER. CreateSubKey opens the key or creates it, so the first
        /// Load makes an empty key and takes every default.
        /// </summary>
        private const string PBPDF_NAVISWORKS_SETTINGS_KEY = @"Software\Mirilix Software\Pushbutton PDF\Navisworks";

        /// <summary>
        /// Initial page size in inches; Load replaces it with the stored value or with the same 11
        /// × 8.5 default.
        /// </summary>
        protected float m_fWidth = 11.0f; // inches
        protected float m_fHeight = 8.5f;  // inches

        protected Color m_oBackground = Color.FromArgb(153, 204, 255);
        protected Lighting3DEnum m_eLighting = Lighting3DEnum.Headlamp;
        protected RenderModeEnum m_eRenderMode = RenderModeEnum.Solid;

        /// <summary>
        /// Has no initializer, so it holds the enum's zero value until Load or the setter assigns
        /// one.
        /// </summary>
        protected View3DAddType m_eView3DAddType;
        protected bool m_bLandscape = true;
        protected bool m_bShowInViewer = true;
        protected bool m_bExportProperties = true;
        protected bool m_bRemoveCharacters = false;
        /// <summary>
        /// Output target that Execute switches on: 0 writes a PDF, 1 writes the U3D file to disk
        /// and 2 puts it on the clipboard.
        /// </summary>
        protected int m_iSaveTo;
        #endregion

        #region Getters and Setters

        public float Width
        {
            get { return this.m_fWidth; }
            set { this.m_fWidth = value; }
        }

        public float Height
        {
            get { return this.m_fHeight; }
            set { this.m_fHeight = value; }
        }

        public View3DAddType View3DAddType
        {
            get { return this.m_eView3DAddType; }
            set { this.m_eView3DAddType = value; }
        }

        public System.Drawing.Color Background
        {
            get
            {
                return this.m_oBackground;
            }
            set
            {
                this.m_oBackground = value;
            }
        }

        public Lighting3DEnum Lighting
        {
            get
            {
                return this.m_eLighting;
            }
            set
            {
                this.m_eLighting = value;
            }
        }

        public RenderModeEnum RenderMode
        {
            get
            {
                return this.m_eRenderMode;
            }
            set
            {
                this.m_eRenderMode = value;
            }
        }

        public bool Landscape
        {
            get { return this.m_bLandscape; }
            set { this.m_bLandscape = value; }
        }

        public bool ShowInViewer
        {
            get { return this.m_bShowInViewer; }
            set { this.m_bShowInViewer = value; }
        }

        public bool ExportProperties
        {
            get { return this.m_bExportProperties; }
            set { this.m_bExportProperties = value; }
        }

        public bool RemoveCharacters
        {
            get { return this.m_bRemoveCharacters; }
            set { this.m_bRemoveCharacters = value; }
        }

        public int SaveTo
        {
            get { return this.m_iSaveTo; }
            set { this.m_iSaveTo = value; }
        }

        public void Load()
        {
            RegistryKey oPBPDFNavisworksSettingsKey = Registry.CurrentUser.CreateSubKey(PBPDF_NAVISWORKS_SETTINGS_KEY);
            if (oPBPDFNavisworksSettingsKey != null)
            {
                int iValue;
                string sValue;

                // Every value is read as a string with a fallback default, matching Save, which
                // writes them all as strings.
                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DWidth", "11.0");
                // Parsed with NumberUtil.NFI, the same format Save uses, so stored text such as
                // "11.0" reads back the same whatever the user's locale. Text that can't be parsed
                // throws.
                this.Width = (float)Convert.ToDouble(sValue, NumberUtil.NFI);

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DHeight", "8.5");
                this.Height = (float)Convert.ToDouble(sValue, NumberUtil.NFI);

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DBackground", "0");
                // TryParse leaves 0 on failure. A stored 0 (fully transparent black) therefore
                // can't be told apart from a missing value, and falls to the default below.
                int.TryParse(sValue, out iValue);
                if (iValue != 0)
                {
                    this.Background = Color.FromArgb(iValue);
                }
                else
                {
                    // Nothing stored, or unreadable text, gives the field's light-blue initial
                    // value.
                    this.Background = Color.FromArgb(153, 204, 255);
                }

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DRenderMode", "Solid");
                // IsDefined matches the name case-sensitively, while Parse ignores case, so only
                // the exact member name is accepted; any other text gives None.
                if (Enum.IsDefined(typeof(RenderModeEnum), sValue))
                {
                    this.RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), sValue, true);
                }
                else
                {
                    this.RenderMode = RenderModeEnum.None;
                }

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DLighting", "0");
                int.TryParse(sValue, out iValue);
                // No range check: any stored integer becomes a Lighting value, and unreadable text
                // gives 0.
                this.Lighting = (Lighting3DEnum)iValue;

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DViewType", "0");
                int.TryParse(sValue, out iValue);
                this.View3DAddType = (View3DAddType)iValue;

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DLandscape", "1");
                int.TryParse(sValue, out iValue);
                // Only exactly 1 means true; "2", "yes" or unreadable text give false.
                this.Landscape = (iValue == 1) ? true : false;

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DRemoveCharacters", "0");
                int.TryParse(sValue, out iValue);
                this.RemoveCharacters = (iValue == 1) ? true : false;

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DShowInViewer", "1");
                int.TryParse(sValue, out iValue);
                this.ShowInViewer = (iValue == 1) ? true : false;

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DExportProperties", "1");
                int.TryParse(sValue, out iValue);
                this.ExportProperties = (iValue == 1) ? true : false;

                sValue = (string)oPBPDFNavisworksSettingsKey.GetValue("3DSaveTo", "0");
                int.TryParse(sValue, out iValue);
                // Not range-checked; a value other than 0, 1 or 2 matches no case in Execute's
                // switch, so nothing is exported.
                this.SaveTo = iValue;

                oPBPDFNavisworksSettingsKey.Close();

            }
        }

        /// <summary>
        /// Writes the fields back under the same value names Load reads, all as strings.
        /// </summary>
        public void Save()
        {
            RegistryKey oPBPDFNavisworksSettingsKey = Registry.CurrentUser.CreateSubKey(PBPDF_NAVISWORKS_SETTINGS_KEY);
            if (oPBPDFNavisworksSettingsKey != null)
            {
                string sValue;

                sValue = this.Width.ToString(NumberUtil.NFI);
                oPBPDFNavisworksSettingsKey.SetValue("3DWidth", sValue);

                sValue = this.Height.ToString(NumberUtil.NFI);
                oPBPDFNavisworksSettingsKey.SetValue("3DHeight", sValue);

                Color color = this.Background;
                // ToArgb packs alpha and RGB into one signed int; the light-blue default becomes
                // 0xFF99CCFF, stored as "-6697729", and Load turns that back into the same colour.
                int argb = color.ToArgb();
                sValue = argb.ToString();
                oPBPDFNavisworksSettingsKey.SetValue("3DBackground", sValue);

                // Stored by member name, which Load checks with IsDefined.
                sValue = this.RenderMode.ToString();
                oPBPDFNavisworksSettingsKey.SetValue("3DRenderMode", sValue);


                // Cast through byte, so only values from 0 to 255 are saved unchanged.
                int iLighting = (byte)this.Lighting;
                sValue = iLighting.ToString();
                oPBPDFNavisworksSettingsKey.SetValue("3DLighting", sValue);

                int iView3DAddType = (int)this.View3DAddType;
                sValue = iView3DAddType.ToString();
                oPBPDFNavisworksSettingsKey.SetValue("3DViewType", sValue);

                sValue = "0";
                if (this.Landscape)
                {
                    sValue = "1";
                }
                oPBPDFNavisworksSettingsKey.SetValue("3DLandscape", sValue);

                sValue = "0";
                if (this.RemoveCharacters)
                {
                    sValue = "1";
                }
                oPBPDFNavisworksSettingsKey.SetValue("3DRemoveCharacters", sValue);

                sValue = "0";
                if (this.ShowInViewer)
                {
                    sValue = "1";
                }
                oPBPDFNavisworksSettingsKey.SetValue("3DShowInViewer", sValue);

                sValue = "0";
                if (this.ExportProperties)
                {
                    sValue = "1";
                }
                oPBPDFNavisworksSettingsKey.SetValue("3DExportProperties", sValue);

                // Save to
                sValue = this.SaveTo.ToString();
                oPBPDFNavisworksSettingsKey.SetValue("3DSaveTo", sValue);

                oPBPDFNavisworksSettingsKey.Close();
            }
        }

        #endregion

    }
}
