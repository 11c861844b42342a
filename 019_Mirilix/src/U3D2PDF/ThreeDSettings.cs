/*
 * Holds the page and 3D-view options for PDF creation, with built-in defaults such as an 11 by 8.5
 * page, a white background, CAD lighting, solid rendering and file views on. Load picks a
 * per-application registry key under the current user from the application code given to the
 * constructor. If that key exists, Load reads each value as a string with a fallback and converts
 * it, quietly substituting defaults for most unparsable numbers. Lighting values are rotated among
 * three options after reading, and Navisworks always ends with file views turned off.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Drawing;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.PDFGraphics3D;
using DradeZa.Util;

/// <summary>
/// When creating a PDF from 3D document, the user shall be provided necessary options to customize the PDF creation process.
/// </summary>
namespace Mirilix.U3D2PDF
{
    public class ThreeDSettings
    {
        /// <summary>
        /// Each key includes the brand's product year and is built when the class is first used,
        /// which in Program comes after the utilities factory has been created.
        /// </summary>
        private static readonly string PLUGINS_REVIT_SETTINGS_KEY =
            @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear
            + @"\Plugins\Revit";
        private static readonly string PLUGINS_NAVISWORKS_SETTINGS_KEY =
            @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear
            + @"\Plugins\Navisworks";
        private static readonly string PLUGINS_AUTOCAD_SETTINGS_KEY =
            @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear
            + @"\Plugins\AutoCAD";

        protected float m_fWidth = 11.0f;

        protected float m_fHeight = 8.5f;

        protected bool m_bAddFileViews = true;

        protected View3DAddType m_eView3DAddType = View3DAddType.Displaying;

        protected Color m_oBackground = Color.White;

        protected Lighting3D.Lighting3DEnum m_eLighting = Lighting3D.Lighting3DEnum.CAD;

        protected RenderMode3D.RenderModeEnum m_eRenderMode = RenderMode3D.RenderModeEnum.Solid;

        protected bool m_bLandscape = true;

        /// <summary>
        /// "nw" and "acad", in any letter case, select the Navisworks and AutoCAD keys; any other
        /// code, including the empty default, selects Revit.
        /// </summary>
        private string m_sApplication = string.Empty;

        protected bool m_bUseSectionBox;

        public ThreeDSettings(string application = "")
        {
            m_sApplication = application;
        }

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

        public bool AddFileViews
        {
            get
            {
                return m_bAddFileViews;
            }
            set
            {
                m_bAddFileViews = value;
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

        public Color Background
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

        public Lighting3D.Lighting3DEnum Lighting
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

        public RenderMode3D.RenderModeEnum RenderMode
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

        public bool UseSectionBox
        {
            get
            {
                return m_bUseSectionBox;
            }
            set
            {
                m_bUseSectionBox = value;
            }
        }

        public void Load()
        {
            string sSettingsKey = PLUGINS_REVIT_SETTINGS_KEY;
            if (m_sApplication.ToLower() == "nw")
            {
                sSettingsKey = PLUGINS_NAVISWORKS_SETTINGS_KEY;
            }
            else if (m_sApplication.ToLower() == "acad")
            {
                sSettingsKey = PLUGINS_AUTOCAD_SETTINGS_KEY;
            }

            // The key is opened read-only; if it is absent, every current value is kept, apart
            // from the Navisworks rule at the end.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(sSettingsKey);
            if (rk != null)
            {
                // width
                string sWidth = (string)rk.GetValue("3DWidth", "11.0");
                // The text is parsed with PDFUtil.NFI rather than the current culture; malformed
                // text throws FormatException.
                Width = (float)Convert.ToDouble(sWidth, PDFUtil.NFI);

                // height
                string sHeight = (string)rk.GetValue("3DHeight", "8.5");
                Height = (float)Convert.ToDouble(sHeight, PDFUtil.NFI);

                // background
                string sBackground = (string)rk.GetValue("3DBackground", "0");
                int argb;
                // TryParse leaves 0 on failure, so text that cannot be parsed and an explicit 0
                // both give white; for example, "-1" is 0xFFFFFFFF, which is opaque white.
                int.TryParse(sBackground, out argb);
                if (argb != 0)
                {
                    Background = Color.FromArgb(argb);
                }
                else
                {
                    Background = Color.White;
                }

                string sRenderMode = (string)rk.GetValue("3DRenderMode", RenderMode3D.RenderModeEnum.Solid.ToString());
                // Enum.IsDefined matches names exactly and is case-sensitive, even though Parse
                // ignores case, so "solid" or "1" falls through to Default rather than Solid.
                if (Enum.IsDefined(typeof(RenderMode3D.RenderModeEnum), sRenderMode))
                {
                    RenderMode = (RenderMode3D.RenderModeEnum)Enum.Parse(typeof(RenderMode3D.RenderModeEnum), sRenderMode, true);
                }
                else
                {
                    RenderMode = RenderMode3D.RenderModeEnum.Default;
                }

                string sLighting = (string)rk.GetValue("3DLighting", "0");
                int LightingInt;
                int.TryParse(sLighting, out LightingInt);
                // Unparsable text gives 0, and any integer is cast even if the enum defines no
                // member for it.
                Lighting = (Lighting3D.Lighting3DEnum)LightingInt;

                // The values rotate: RedBlue becomes RedWhite, RedWhite becomes Tungsten and
                // Tungsten becomes RedBlue; the else-if chain moves each value only once, and
                // other values are unchanged.
                if (Lighting == Lighting3D.Lighting3DEnum.RedBlue)
                {
                    Lighting = Lighting3D.Lighting3DEnum.RedWhite;
                }
                else if (Lighting == Lighting3D.Lighting3DEnum.RedWhite)
                {
                    Lighting = Lighting3D.Lighting3DEnum.Tungsten;
                }
                else if (Lighting == Lighting3D.Lighting3DEnum.Tungsten)
                {
                    Lighting = Lighting3D.Lighting3DEnum.RedBlue;
                }
                // View3DAddType
                string s3DViewType;
                // The fallback is 16 for Revit and 0 for the others, and unparsable text also
                // gives 0.
                if (sSettingsKey == PLUGINS_REVIT_SETTINGS_KEY)
                {
                    s3DViewType = (string)rk.GetValue("3DViewType", "16");
                }
                else
                {
                    s3DViewType = (string)rk.GetValue("3DViewType", "0");
                }
                int View3DAddTypeInt;
                int.TryParse(s3DViewType, out View3DAddTypeInt);
                View3DAddType = (View3DAddType)View3DAddTypeInt;

                // landscape
                string sLandscape = (string)rk.GetValue("3DLandscape", "1");
                int iLandscape;
                int.TryParse(sLandscape, out iLandscape);
                // Only exactly 1 counts as true, so "2" or "true" gives false; the same rule
                // applies to the two flags below.
                Landscape = iLandscape == 1;

                // Add File Views. 
                string sAddFileViews = (string)rk.GetValue("3DAddFileViews", "1");
                int iAddFileViews;
                int.TryParse(sAddFileViews, out iAddFileViews);
                AddFileViews = iAddFileViews == 1;

                // Use Section Box
                string sUseSectionBox = (string)rk.GetValue("3DUseSectionBox", "1");
                int iUseSectionBox;
                int.TryParse(sUseSectionBox, out iUseSectionBox);
                UseSectionBox = iUseSectionBox == 1;

                rk.Close();
            }

            // Navisworks exports never add the file views.
            if (sSettingsKey == PLUGINS_NAVISWORKS_SETTINGS_KEY)
            {
                // This applies even when the registry key is missing.
                AddFileViews = false;
            }
        }


    }
}
