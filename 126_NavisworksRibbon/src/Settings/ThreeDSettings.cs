/*
 * Holds the 3D PDF export options and keeps them as string values under a registry key in the
 * current user's hive. Field initializers give the values a new instance starts with. Load opens
 * or creates the key and turns each stored string back into a number, enum, colour or flag, using
 * a default string when a value is absent. Save writes the options back in the text forms Load
 * expects, so a Save followed by a Load gives the values back.
 */
using Microsoft.Win32;

using System;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics3D;
using static DradeZa.PDFGraphics3D.Lighting3D;
using static DradeZa.PDFGraphics3D.RenderMode3D;
using DradeZa.Util;

namespace NavisworksRibbon.Settings
{
    public class ThreeDSettings
    {
        #region Constants
        /// <summary>
        /// Both Load and Save open this subkey with CreateSubKey, so it is created on first use
        /// rather than failing when absent.
        /// </summary>
        private const String PBPDF_NAVISWORKS_SETTINGS_KEY = @"Software\Mirilix Software\Pushbutton PDF\Navisworks";
        #endregion

        #region Fields
        protected float m_fWidth = 11.0F;
        protected float m_fHeight = 8.5F;
        protected View3DAddType m_eView3DAddType;
        /// <summary>
        /// Load also falls back to this colour when the stored background is 0 or cannot be parsed.
        /// </summary>
        protected BBColor m_oBackground = BBColor.FromArgb(153, 204, 255);
        protected Lighting3DEnum m_eLighting = (Lighting3DEnum)11;
        protected RenderModeEnum m_eRenderMode = (RenderModeEnum)1;
        protected bool m_bLandscape = true;
        protected bool m_bShowInViewer = true;
        protected bool m_bExportProperties = true;
        protected bool m_bRemoveCharacters = false;
        protected int m_iSaveTo = 0;
        #endregion

        #region Construction
        public ThreeDSettings()
        {
        }
        #endregion
        #region Properties
        public Single Width
        {
            get { return m_fWidth; }
            set { m_fWidth = value; }
        }

        public Single Height
        {
            get { return m_fHeight; }
            set { m_fHeight = value; }
        }

        public View3DAddType View3DAddType
        {
            get { return m_eView3DAddType; }
            set { m_eView3DAddType = value; }
        }

        public BBColor Background
        {
            get { return m_oBackground; }
            set { m_oBackground = value; }
        }

        public Lighting3DEnum Lighting
        {
            get { return m_eLighting; }
            set { m_eLighting = value; }
        }

        public RenderModeEnum RenderMode
        {
            get { return m_eRenderMode; }
            set { m_eRenderMode = value; }
        }

        public Boolean Landscape
        {
            get { return m_bLandscape; }
            set { m_bLandscape = value; }
        }

        public Boolean ShowInViewer
        {
            get { return m_bShowInViewer; }
            set { m_bShowInViewer = value; }
        }

        public Boolean ExportProperties
        {
            get { return m_bExportProperties; }
            set { m_bExportProperties = value; }
        }

        public Boolean RemoveCharacters
        {
            get { return m_bRemoveCharacters; }
            set { m_bRemoveCharacters = value; }
        }

        public Int32 SaveTo
        {
            get { return m_iSaveTo; }
            set { m_iSaveTo = value; }
        }
        #endregion

        /// <summary>
        /// Each GetValue result is cast to String, so the values must be stored as strings, which
        /// is how Save writes them. A value of another registry type would make the cast throw.
        /// </summary>
        public void Load()
        {

            RegistryKey oRegistryKey = Registry.CurrentUser.CreateSubKey(PBPDF_NAVISWORKS_SETTINGS_KEY);
            if (oRegistryKey != null)
            {
                string strVal;
                Int32 iVal;

                strVal = (String)oRegistryKey.GetValue("3DWidth", "11.0");
                // Parsed with the same PDFUtil.NFI provider that Save formats with, so "11.0"
                // reads back as 11.0. Text that is not a number throws FormatException instead of
                // falling back to the default.
                Width = (Single)Convert.ToDouble(strVal, PDFUtil.NFI);

                strVal = (String)oRegistryKey.GetValue("3DHeight", "8.5");
                Height = (Single)Convert.ToDouble(strVal, PDFUtil.NFI);

                strVal = (String)oRegistryKey.GetValue("3DBackground", "0");
                // TryParse leaves iVal at 0 on bad text, and 0 is treated as "not set", which
                // gives the field's light-blue initial value.
                Int32.TryParse(strVal, out iVal);
                if (iVal != 0)
                    Background = BBColor.FromArgb(iVal);
                else
                    Background = BBColor.FromArgb(153, 204, 255);

                strVal = (String)oRegistryKey.GetValue("3DRenderMode", "Solid");
                // IsDefined compares a string name case-sensitively, so only text that exactly
                // matches a member name reaches Parse. Anything else, including a number, sets
                // mode 0.
                if (Enum.IsDefined(typeof(RenderModeEnum), strVal))
                    RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), strVal, true);
                else
                    RenderMode = (RenderModeEnum)0;

                strVal = (String)oRegistryKey.GetValue("3DLighting", "0");
                Int32.TryParse(strVal, out iVal);
                // The integer is cast without a range check, so any parsed number is accepted.
                // Unparseable text gives 0.
                Lighting = (Lighting3DEnum)iVal;

                strVal = (String)oRegistryKey.GetValue("3DViewType", "0");
                Int32.TryParse(strVal, out iVal);
                View3DAddType = (View3DAddType)iVal;

                strVal = (String)oRegistryKey.GetValue("3DLandscape", "1");
                Int32.TryParse(strVal, out iVal);
                // Only exactly 1 counts as true. For example, "2" or "yes" both give false.
                Landscape = (iVal == 1);

                strVal = (String)oRegistryKey.GetValue("3DRemoveCharacters", "0");
                Int32.TryParse(strVal, out iVal);
                RemoveCharacters = (iVal == 1);

                strVal = (String)oRegistryKey.GetValue("3DShowInViewer", "1");
                Int32.TryParse(strVal, out iVal);
                ShowInViewer = (iVal == 1);

                strVal = (String)oRegistryKey.GetValue("3DExportProperties", "1");
                Int32.TryParse(strVal, out iVal);
                ExportProperties = (iVal == 1);

                strVal = (String)oRegistryKey.GetValue("3DSaveTo", "0");
                Int32.TryParse(strVal, out iVal);
                // Copied as a raw integer without validation.
                SaveTo = iVal;

                oRegistryKey.Close();
            }

        }


        /// <summary>
        /// Every value is written as text, so Load's string casts succeed. Booleans are written as
        /// "1" or "0", and enums as either names or integers to match how Load reads each one.
        /// </summary>
        public void Save()
        {
            RegistryKey oRegistryKey = Registry.CurrentUser.CreateSubKey(PBPDF_NAVISWORKS_SETTINGS_KEY);
            if (oRegistryKey != null)
            {
                String strVal;

                strVal = Width.ToString(PDFUtil.NFI);
                oRegistryKey.SetValue("3DWidth", strVal);

                strVal = Height.ToString(PDFUtil.NFI);
                oRegistryKey.SetValue("3DHeight", strVal);

                // ToArgb packs the colour into one signed integer and stores it as decimal text.
                // Load hands the parsed integer back to FromArgb.
                Int32 iVal = Background.ToArgb();
                strVal = iVal.ToString();
                oRegistryKey.SetValue("3DBackground", strVal);

                // The enum name is stored here, not its number, because Load checks the text
                // against the member names.
                strVal = RenderMode.ToString();
                oRegistryKey.SetValue("3DRenderMode", strVal);

                // Lighting and view type are stored as integers to match Load's TryParse and cast.
                Int32 iLighting = (Int32)Lighting;
                strVal = iLighting.ToString();
                oRegistryKey.SetValue("3DLighting", strVal);

                Int32 iView = (Int32)View3DAddType;
                strVal = iView.ToString();
                oRegistryKey.SetValue("3DViewType", strVal);

                // Load treats only "1" as true, so these flags must be written as exactly "1" or
                // "0".
                strVal = "0";
                if (Landscape)
                    strVal = "1";
                oRegistryKey.SetValue("3DLandscape", strVal);

                strVal = "0";
                if (ShowInViewer)
                    strVal = "1";
                oRegistryKey.SetValue("3DShowInViewer", strVal);

                strVal = "0";
                if (ExportProperties)
                    strVal = "1";
                oRegistryKey.SetValue("3DExportProperties", strVal);

                strVal = SaveTo.ToString();
                oRegistryKey.SetValue("3DSaveTo", strVal);

                oRegistryKey.Close();
            }
        }
    }
}
