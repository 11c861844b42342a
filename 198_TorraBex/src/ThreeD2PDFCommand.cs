/*
 * Runs a 3D conversion and keeps the options that drive it. GeneratePDFFile builds a _3DConversion
 * for the requested type, returns its result, and turns any exception into a logged false.
 * ThreeDSettings starts from defaults set in its fields. Load overwrites those defaults with
 * per-user values read as strings from one registry key, and Save writes them back under the same
 * key and value names. Call Load before reading the properties, or they keep the field defaults.
 */
using System;
using SelviDex;
using static SelviDex.PushbuttonPub;

namespace TorraBex
{
	internal class ThreeD2PDFCommand
	{
    /// <summary>
    /// Callers get only a bool. Exceptions from building the converter or from DoConvertTo3DPDF are
    /// logged here and never reach the caller.
    /// </summary>
    public static bool GeneratePDFFile(string pFilename, _3DConversion.ConversionType pConversionType)
    {
      bool bRC = true;
      try
      {
        _3DConversion c = new _3DConversion(pConversionType);
        bRC = c.DoConvertTo3DPDF(pFilename);
      }
      catch (Exception e)
      {
        log.Err("ThreeD2PDFCommand.GeneratePDFFile", null, e);
        bRC = false;
      }

      return bRC;
    }
	}

  public class ThreeDSettings
  {
    /// <summary>
    /// This path is relative to HKEY_CURRENT_USER, so each Windows user has separate settings.
    /// </summary>
    private const string PBPDF_INVENTOR_SETTINGS_KEY = @"Software\Mirilix Software\Pushbutton PDF\Inventor";
    
    // Settings
    protected float m_fWidth = 11.0f;
    protected float m_fHeight = 8.5f;
    protected bool m_bAddFileViews = true;
    protected bool m_bRemoveCharacters = false;
    protected View3DAddType m_eView3DAddType = View3DAddType.Front_Orthoginal;
    /// <summary>
    /// This field default is replaced by Load. A missing or zero 3DBackground value gives this
    /// colour too.
    /// </summary>
    protected System.Drawing.Color m_oBackground = System.Drawing.Color.FromArgb(153, 204, 255);
    protected Lighting3DEnum m_eLighting = Lighting3DEnum.Headlamp;
    protected RenderModeEnum m_eRenderMode = RenderModeEnum.Solid;
    protected bool m_bLandscape = true;

    protected bool m_bExportPolyLines = true;
    protected bool m_bShowSaveAs = true;
    protected bool m_bOpenInRevu = true;

    // Creation and initialization
    public ThreeDSettings()
    {
    }

    // Public Properties
    public float Width { get { return m_fWidth; } set { m_fWidth = value; } }
    public float Height { get { return m_fHeight; } set { m_fHeight = value; } }
    public bool AddFileViews { get { return m_bAddFileViews; } set { m_bAddFileViews = value; } }
    public View3DAddType View3DAddType { get { return m_eView3DAddType; } set { m_eView3DAddType = value; } }
    public System.Drawing.Color Background { get { return m_oBackground; } set { m_oBackground = value; } }
    public Lighting3DEnum Lighting { get { return m_eLighting; } set { m_eLighting = value; } }
    public RenderModeEnum RenderMode { get { return m_eRenderMode; } set { m_eRenderMode = value; } }
    public bool Landscape { get { return m_bLandscape; } set { m_bLandscape = value; } }
    public bool ExportPolyLines { get { return m_bExportPolyLines; } set { m_bExportPolyLines = value; } }
    public bool ShowSaveAs { get { return m_bShowSaveAs; } set { m_bShowSaveAs = value; } }
    public bool OpenInRevu { get { return m_bOpenInRevu; } set { m_bOpenInRevu = value; } }
    public bool RemoveCharacters { get { return m_bRemoveCharacters; } set { m_bRemoveCharacters = value; } }

    // Methods
    public void Load()
    {
      // CreateSubKey opens the key or creates it. On first run the key is therefore empty, and
      // every GetValue below falls back to its default string.
      Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PBPDF_INVENTOR_SETTINGS_KEY);
      if (key != null)
      {
        string str = (string)key.GetValue("3DWidth", "11.0");
        Width = (float)Convert.ToDouble(str, DradeZa.Util.PDFUtil.NFI);

        str = (string)key.GetValue("3DHeight", "8.5");
        Height = (float)Convert.ToDouble(str, DradeZa.Util.PDFUtil.NFI);

        int iVal = 0;
        str = (string)key.GetValue("3DBackground", "0");
        // If TryParse fails, iVal becomes 0, which falls into the default branch below.
        int.TryParse(str, out iVal);
        // A stored ARGB of 0 is read as unset and gives the field's light-blue initial value.
        if (iVal != 0)
        {
          Background = System.Drawing.Color.FromArgb(iVal);
        }
        else
        {
          Background = System.Drawing.Color.FromArgb(153, 204, 255);
        }

        // The render mode is stored by name. Enum.IsDefined matches exact names only, so "Solid"
        // gives Solid, while "solid" or "1" gives None.
        str = (string)key.GetValue("3DRenderMode", RenderModeEnum.Solid.ToString());
        if (Enum.IsDefined(typeof(RenderModeEnum), str))
        {
          RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), str, true);
        }
        else
        {
          RenderMode = RenderModeEnum.None;
        }

        // Lighting is stored as its number. If the stored text does not parse, iVal is 0 and the
        // result is Artwork, not the CAD default.
        str = (string)key.GetValue("3DLighting", ((int)Lighting3DEnum.CAD).ToString());
        int.TryParse(str, out iVal);
        Lighting = (Lighting3DEnum)(byte)iVal;

        // The view type is stored as the numeric flag value. For example, "85" (0x55) gives
        // LTFI_Orthoginal, and unparsable text gives None.
        str = (string)key.GetValue("3DViewType", ((int)View3DAddType.Front_Orthoginal).ToString());
        int.TryParse(str, out iVal);
        View3DAddType = (View3DAddType)(uint)iVal;

        // Only a parsed value of exactly 1 counts as true, so "2" or unparsable text reads as
        // false.
        str = (string)key.GetValue("3DLandscape", "1");
        int.TryParse(str, out iVal);
        Landscape = iVal == 1;

        str = (string)key.GetValue("3DAddFileViews", "1");
        int.TryParse(str, out iVal);
        AddFileViews = iVal == 1;

        str = (string)key.GetValue("3DExportPolyLines", "1");
        int.TryParse(str, out iVal);
        ExportPolyLines = iVal == 1;

        str = (string)key.GetValue("3DShowSaveAs", "1");
        int.TryParse(str, out iVal);
        ShowSaveAs = iVal == 1;

        str = (string)key.GetValue("3DOpenInRevu", "1");
        int.TryParse(str, out iVal);
        OpenInRevu = iVal == 1;

        str = (string)key.GetValue("3DRemoveCharacters", "0");
        int.TryParse(str, out iVal);
        RemoveCharacters = iVal == 1;

        key.Close();
      }
    }

    public void Save()
    {
      Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PBPDF_INVENTOR_SETTINGS_KEY);
      if (key != null)
      {
        // Width and height use the same NumberFormatInfo that Load parses with. They therefore
        // round-trip whatever the current culture is.
        string str = Width.ToString(DradeZa.Util.PDFUtil.NFI);
        key.SetValue("3DWidth", str);

        str = Height.ToString(DradeZa.Util.PDFUtil.NFI);
        key.SetValue("3DHeight", str);

        System.Drawing.Color oBackground = Background;
        // ToArgb includes alpha. The default light blue, 0xFF99CCFF, is written as -6697729, and
        // int.TryParse in Load accepts the minus sign.
        int iVal = oBackground.ToArgb();
        str = iVal.ToString();
        key.SetValue("3DBackground", str);

        // The enum name is written so that Load's name-based IsDefined check accepts it.
        str = RenderMode.ToString();
        key.SetValue("3DRenderMode", str);

        iVal = (int)Lighting;
        str = iVal.ToString();
        key.SetValue("3DLighting", str);

        str = ((int)View3DAddType).ToString();
        key.SetValue("3DViewType", str);

        // Flags are written as "1" or "0", which matches the iVal == 1 test in Load.
        str = "0";
        if (AddFileViews)
        {
          str = "1";
        }
        key.SetValue("3DAddFileViews", str);

        str = "0";
        if (Landscape)
        {
          str = "1";
        }
        key.SetValue("3DLandscape", str);

        str = "0";
        if (ExportPolyLines)
        {
          str = "1";
        }
        key.SetValue("3DExportPolyLines", str);

        str = "0";
        if (ShowSaveAs)
        {
          str = "1";
        }
        key.SetValue("3DShowSaveAs", str);

        str = "0";
        if (OpenInRevu)
        {
          str = "1";
        }
        key.SetValue("3DOpenInRevu", str);

        key.Close();
      }
    }
  }
}
