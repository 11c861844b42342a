/*
 * Keeps the page size, background colour, render mode, lighting, view type, orientation and two
 * export flags for 3D output, and persists them as strings under one per-user registry key. Load
 * reads each value with a built-in default for a missing entry and parses it back into the typed
 * property; Save writes every property in the format Load expects. Load and Save each open the key
 * with CreateSubKey, which creates it if missing, and close it when done.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using Mirilix.Core.Utilities;
using Mirilix.Core.SharedUtilities;
using static DradeZa.PDFGraphics3D.RenderMode3D;
using static DradeZa.PDFGraphics3D.Lighting3D;
using DradeZa.PDFGraphics3D;

namespace Mirilix.Acad20Addin
{
    public class ThreeDSettings
    {
        /// <summary>
        /// These defaults match the "11.0" and "8.5" fallbacks Load uses when no value is stored.
        /// </summary>
        protected float _width = 11.0f;
        protected float _height = 8.5f;
        protected View3DAddType _view3DAddType = View3DAddType.ANIMATIONVIEW;
        // a lot of time -transparent will appear black. to prevent that default has set to white
        protected Color _background = Color.White;
        protected RenderModeEnum _renderMode = RenderModeEnum.Solid;
        protected bool _landscape = true;
        protected bool _exportPolyLines = true;
        /// <summary>
        /// Has no initializer, so it holds the enum's zero value until Load runs; Load's fallback
        /// "0" gives the same value.
        /// </summary>
        protected Lighting3DEnum _lighting;
        protected bool _useAcadID = true;
        private const string PBPDF_AUTOCAD_SETTINGS_KEY = @"Software\Mirilix Software\2018\Pushbutton PDF\AutoCAD";

        public float Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public float Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public View3DAddType View3DAddType
        {
            get { return _view3DAddType; }
            set { _view3DAddType = value; }
        }
        public System.Drawing.Color Background
        {
            get { return _background; }
            set { _background = value; }
        }
        public Lighting3DEnum Lighting
        {
            get { return _lighting; }
            set { _lighting = value; }
        }
        public RenderModeEnum RenderMode
        {
            get { return _renderMode; }
            set { _renderMode = value; }
        }
        public bool Landscape
        {
            get { return _landscape; }
            set { _landscape = value; }
        }
        public bool ExportPolyLines
        {
            get { return _exportPolyLines; }
            set { _exportPolyLines = value; }
        }
        public bool UseAcadID
        {
            get { return _useAcadID; }
            set { _useAcadID = value; }
        }

        public void Load()
        {
            RegistryKey key;
            int alpha = 0;

            // CreateSubKey opens the key for writing or creates it, so a first run sees no stored
            // values and every GetValue returns its default.
            key = Registry.CurrentUser.CreateSubKey(PBPDF_AUTOCAD_SETTINGS_KEY);
            if (key == null)
                return;

            string RegKeyValue = string.Empty;

            // Widgets
            RegKeyValue = (string)key.GetValue("3DWidth", "11.0");
            this.Width = (float)Convert.ToDouble(RegKeyValue, NumberUtil.NFI);
            RegKeyValue = (string)key.GetValue("3DHeight", "8.5");
            this.Height = (float)Convert.ToDouble(RegKeyValue, NumberUtil.NFI);
            RegKeyValue = (string)key.GetValue("3DBackground", "0");
            int.TryParse(RegKeyValue, out alpha);
            // TryParse leaves alpha at 0 on bad text, so bad text and a stored 0 both give white.
            // Saving Color.White stores "-1", which is nonzero and loads back as FromArgb(-1),
            // opaque white; saving transparent black stores "0", which loads as white.
            this.Background = ((alpha != 0) ? Color.FromArgb(alpha) : Color.White);

            RegKeyValue = (string)key.GetValue("3DRenderMode", RenderModeEnum.Solid.ToString());
            // IsDefined matches names case-sensitively although Parse ignores case, so only an
            // exact-case name is parsed and any other text becomes Solid.
            if (Enum.IsDefined(typeof(RenderModeEnum), RegKeyValue))
                this.RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), RegKeyValue, true);
            else
                this.RenderMode = RenderModeEnum.Solid;
            
            RegKeyValue = (string)key.GetValue("3DLighting", "0");
            int.TryParse(RegKeyValue, out alpha);
            // The byte cast keeps only the low 8 bits, so a stored "257" becomes 1; the result is
            // not checked against the defined members.
            this.Lighting = (Lighting3DEnum)((byte)alpha);

            RegKeyValue = (string)key.GetValue("3DViewType", ((int)View3DAddType.ANIMATIONVIEW).ToString());
            int.TryParse(RegKeyValue, out alpha);
            // Any integer is accepted unchecked, and unparsable text becomes 0.
            this.View3DAddType = (View3DAddType)alpha;

            RegKeyValue = (string)key.GetValue("3DLandscape", "1");
            int.TryParse(RegKeyValue, out alpha);
            // Only exactly 1 counts as true; "2", "0" or unparsable text give false.
            this.Landscape = (alpha == 1);

            RegKeyValue = (string)key.GetValue("3DExportPolyLines", "1");
            int.TryParse(RegKeyValue, out alpha);
            this.ExportPolyLines = (alpha == 1);

            RegKeyValue = (string)key.GetValue("3DUseAcadID", "1");
            int.TryParse(RegKeyValue, out alpha);
            this.UseAcadID = (alpha == 1);

            key.Close();
        }

        public void Save()
        {
            RegistryKey key;

            key = Registry.CurrentUser.CreateSubKey(PBPDF_AUTOCAD_SETTINGS_KEY);
            if (key == null)
                return;

            string RegKeyValue = string.Empty;
            // Uses the same NumberUtil.NFI formatter as Load so the text parses back to the same
            // number.
            RegKeyValue = this.Width.ToString(NumberUtil.NFI);
            key.SetValue("3DWidth", RegKeyValue);

            RegKeyValue = this.Height.ToString(NumberUtil.NFI);
            key.SetValue("3DHeight", RegKeyValue);

            RegKeyValue = this.Background.ToArgb().ToString();
            key.SetValue("3DBackground", (RegKeyValue));

            RegKeyValue = this.RenderMode.ToString();
            key.SetValue("3DRenderMode", RegKeyValue);

            RegKeyValue = ((int)this.Lighting).ToString();
            key.SetValue("3DLighting", RegKeyValue);

            RegKeyValue = ((int)this.View3DAddType).ToString();
            key.SetValue("3DViewType", RegKeyValue);

            RegKeyValue = "1";
            // Always written as "1"; Load never reads this entry.
            key.SetValue("3DAddFileViews", RegKeyValue);

            // Booleans are stored as "1" or "0" to match the alpha == 1 test in Load.
            RegKeyValue = "0";
            if (this.Landscape)
                RegKeyValue = "1";
            key.SetValue("3DLandscape", RegKeyValue);

            RegKeyValue = "0";
            if (this.ExportPolyLines)
                RegKeyValue = "1";
            key.SetValue("3DExportPolyLines", RegKeyValue);

            RegKeyValue = "0";
            if (this.UseAcadID)
                RegKeyValue = "1";
            key.SetValue("3DUseAcadID", RegKeyValue);

            key.Close();
        }
    }
}
