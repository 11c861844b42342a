/*
 * Holds the options for 3D export, such as page size, background colour, lighting, render mode,
 * view type and several flags. Each setting is a property over a protected field with a built-in
 * default. Load reads the settings from the current user's registry and Save writes them there,
 * both under the same subkey. All values are stored as strings: numbers as text, colour as a
 * signed ARGB integer, render mode by enum name, and flags as "0" or "1". Load's registry defaults
 * can differ from the field defaults, so an object that was never loaded may hold other values
 * than one loaded from an empty key.
 */
namespace Mirilix.WelvoDor
{
    using System;

    using Microsoft.Win32;

    using Mirilix.Core.Utilities;
    using Mirilix.Core.SharedUtilities;

    public class ThreeDSettings
    {
        /// <summary>
        /// The path is relative to HKEY_CURRENT_USER, and both Load and Save open it there.
        /// </summary>
        private const string PBPDF_REVIT_SETTINGS_KEY = @"Software\Mirilix Software\Pushbutton PDF\Revit";

        /// <summary>
        /// The field default is false, but Load uses "1" when 3DUseSectionBox is absent, so the
        /// property becomes true once Load runs on an empty key.
        /// </summary>
        protected bool m_bUseSectionBox = false;
        protected bool m_bRemoveCharacters = false;

        public ThreeDSettings()
        {
        }

        protected float m_fWidth = 11.0f;
        public float Width
        {
            get { return m_fWidth; }
            set { m_fWidth = value; }
        }

        protected float m_fHeight = 8.5f;
        public float Height
        {
            get { return m_fHeight; }
            set { m_fHeight = value; }
        }

        protected bool m_bAddFileViews = true;
        public bool AddFileViews
        {
            get { return m_bAddFileViews; }
            set { m_bAddFileViews = value; }
        }

        protected View3DAddType m_eView3DAddType = View3DAddType.Front_Orthoginal;
        public View3DAddType View3DAddType
        {
            get { return m_eView3DAddType; }
            set { m_eView3DAddType = value; }
        }

        /// <summary>
        /// Load falls back to this same colour when the stored value is 0 or cannot be parsed.
        /// </summary>
        protected System.Drawing.Color m_oBackground = System.Drawing.Color.FromArgb(153, 204, 255);
        public System.Drawing.Color Background
        {
            get { return m_oBackground; }
            set { m_oBackground = value; }
        }

        protected Lighting3DEnum m_eLighting = Lighting3DEnum.Headlamp;
        public Lighting3DEnum Lighting
        {
            get { return m_eLighting; }
            set { m_eLighting = value; }
        }

        protected RenderModeEnum m_eRenderMode = RenderModeEnum.Solid;
        public RenderModeEnum RenderMode
        {
            get { return m_eRenderMode; }
            set { m_eRenderMode = value; }
        }

        protected bool m_bLandscape = true;
        public bool Landscape
        {
            get { return m_bLandscape; }
            set { m_bLandscape = value; }
        }

        public bool UseSectionBox
        {
            get { return m_bUseSectionBox; }
            set { m_bUseSectionBox = value; }
        }

        protected bool m_bExportProperties = true;
        public bool ExportProperties
        {
            get { return m_bExportProperties; }
            set { m_bExportProperties = value; }
        }

        public bool RemoveCharacters
        {
            get { return m_bRemoveCharacters; }
            set { m_bRemoveCharacters = value; }
        }

        protected bool m_bUseRevitID = true;
        public bool UseRevitID
        {
            get { return m_bUseRevitID; }
            set { m_bUseRevitID = value; }
        }

        public void Load()
        {
            // CreateSubKey opens the key, or creates it when it is missing, so Load makes an empty
            // key on first use and every value then comes from its default.
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PBPDF_REVIT_SETTINGS_KEY);
            if (key != null)
            {
                string buf;

                // The cast assumes each value is stored as a string; a value stored as another
                // registry type, such as DWORD, throws InvalidCastException here.
                buf = (string)key.GetValue("3DWidth", "11.0");
                // NumberUtil.NFI is also used by Save, so the decimal separator matches on both
                // sides; text that is not a number throws FormatException, and Load does not catch
                // it.
                Width = (float)System.Convert.ToDouble(buf, NumberUtil.NFI);

                buf = (string)key.GetValue("3DHeight", "8.5");
                Height = (float)System.Convert.ToDouble(buf, NumberUtil.NFI);

                int color;
                buf = (string)key.GetValue("3DBackground", "0");
                // If parsing fails, TryParse sets color to 0, so a missing or bad value gives
                // the light blue field default.
                int.TryParse(buf, out color);
                // Save writes ToArgb as a signed decimal, so the default light blue is stored as
                // -6697729, which is nonzero and reads back as the same colour.
                if (color != 0)
                    Background = System.Drawing.Color.FromArgb(color);
                else
                    Background = System.Drawing.Color.FromArgb(153, 204, 255);

                buf = (string)key.GetValue("3DRenderMode", "Solid");
                // IsDefined matches names case-sensitively, so a stored "solid" fails here and
                // gives None, even though Parse is called with ignoreCase true.
                if (Enum.IsDefined(typeof(RenderModeEnum), buf))
                    RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), buf, true);
                else
                    RenderMode = RenderModeEnum.None;

                // The color variable is reused for every integer field below; a failed parse gives
                // 0, and the cast to the enum does not check that the number is a defined member.
                buf = (string)key.GetValue("3DLighting", "0");
                int.TryParse(buf, out color);
                Lighting = (Lighting3DEnum)color;

                buf = (string)key.GetValue("3DViewType", 16.ToString());
                int.TryParse(buf, out color);
                this.View3DAddType = (View3DAddType)color;

                buf = (string)key.GetValue("3DLandscape", "1");
                int.TryParse(buf, out color);
                // Only an exact 1 gives true; any other number, or text such as "true" that does
                // not parse, gives false.
                Landscape = (color == 1) ? true : false;

                buf = (string)key.GetValue("3DAddFileViews", "1");
                int.TryParse(buf, out color);
                AddFileViews = (color == 1) ? true : false;

                buf = (string)key.GetValue("3DUseSectionBox", "1");
                int.TryParse(buf, out color);
                UseSectionBox = (color == 1) ? true : false;

                buf = (string)key.GetValue("3DExportProperties", "1");
                int.TryParse(buf, out color);
                ExportProperties = (color == 1) ? true : false;

                buf = (string)key.GetValue("3DUseRevitID", "1");
                int.TryParse(buf, out color);
                UseRevitID = (color == 1) ? true : false;

                key.Close();
            }
        }

        /// <summary>
        /// Save opens the same subkey as Load and writes each setting in the string form that Load
        /// parses.
        /// </summary>
        public void Save()
        {
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PBPDF_REVIT_SETTINGS_KEY);
            if (key != null)
            {
                string buf;

                buf = Width.ToString(NumberUtil.NFI);
                key.SetValue("3DWidth", buf);

                buf = Height.ToString(NumberUtil.NFI);
                key.SetValue("3DHeight", buf);

                // ToArgb packs alpha, red, green and blue into one signed int, which Load passes
                // back to Color.FromArgb(int).
                buf = Background.ToArgb().ToString();
                key.SetValue("3DBackground", buf);

                // The enum name is written so that Load's IsDefined check accepts it on the next
                // read.
                buf = RenderMode.ToString();
                key.SetValue("3DRenderMode", buf);

                // Lighting is written as its byte value, while Load reads the number back as an
                // int and casts it to Lighting3DEnum.
                buf = ((byte)Lighting).ToString();
                key.SetValue("3DLighting", buf);

                buf = ((int)this.View3DAddType).ToString();
                key.SetValue("3DViewType", buf);

                buf = "0";
                if (AddFileViews)
                    buf = "1";
                key.SetValue("3DAddFileViews", buf);

                buf = "0";
                if (Landscape)
                    buf = "1";
                key.SetValue("3DLandscape", buf);

                buf = "0";
                if (UseSectionBox)
                    buf = "1";
                key.SetValue("3DUseSectionBox", buf);

                buf = "0";
                if (ExportProperties)
                    buf = "1";
                key.SetValue("3DExportProperties", buf);

                // 3DRemoveCharacters is read here with a default of "0", and only a stored 1 sets
                // RemoveCharacters to true.
                buf = (string)key.GetValue("3DRemoveCharacters", "0");
                int.TryParse(buf, out int riskYourLife);
                this.RemoveCharacters = (riskYourLife == 1) ? true : false;

                key.Close();
            }
        }

    }
}
