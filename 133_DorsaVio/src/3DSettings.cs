using System;
using System.Drawing;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Dependencies;
using Microsoft.Win32;

namespace DorsaVio
{
	/// <summary>
	/// Represents what views we can add to the sketchup file.
	/// </summary>
  [FlagsAttribute]
  public enum View3DAddType : uint
  {
    /// <summary>
    /// These are bit flags, so views can be OR-ed together; Replace_Views sits far above the view
    /// bits so it never overlaps them.
    /// </summary>
    None                     = 0x0000,
    Left_Orthoginal          = 0x0001,
    Left_Perspective         = 0x0002,
    Top_Orthoginal           = 0x0004,
    Top_Perspective          = 0x0008,

    Front_Orthoginal         = 0x0010,
    Front_Perspective        = 0x0020,

    Iso_Orthoginal           = 0x0040,
    Iso_Perspective          = 0x0080,

    Right_Orthoginal         = 0x0100,
    Right_Perspective        = 0x0200,

    Back_Orthoginal          = 0x0400,
    Back_Perspective         = 0x0800,

    Bottom_Orthoginal        = 0x1000,
    Bottom_Perspective       = 0x2000,

    Replace_Views            = 0x10000000,
    // Usefull combos
    LTFI_Orthoginal          = (Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Orthoginal),
    LTFI_Perspective         = (Left_Perspective | Top_Perspective | Front_Perspective | Iso_Perspective),
    LTF_Orthoginal_I_Perspective = (Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Iso_Perspective),
    LTF_Perspective_I_Orthoginal = (Left_Perspective | Top_Perspective | Front_Perspective | Iso_Orthoginal),
    LTFRBB_Orthoginal        = (Left_Orthoginal | Top_Orthoginal | Front_Orthoginal | Right_Orthoginal | Back_Orthoginal | Bottom_Orthoginal)
  }

  /// <summary>
  /// The stored setting is the member name, so renaming a member makes saved settings fall back to
  /// None on load.
  /// </summary>
  public enum RenderModeEnum : byte
  {
    None        = 0,  //	  The entire surface of each node and its components are rendered in the current fill color but without regard for opacity.
    Solid       = 1,	//    The entire surface of each node and its components is rendered in the current fill color, modulated by the current lighting model and the opacity of the color.
    SolidWireframe = 2,//    The entire surface of each node and its components is rendered in the current fill color, modulated by the current lighting model and the opacity of the color. In addition, all the edges of the x7_Shading 3D nodes are rendered in the current Edge color.
    Transparent = 3,  //    The entire surface of each node and its components is rendered in the current fill color modulated by the current lighting model. The transparency value of each vertex is ignored.
    TransparentWireframe = 4,//    The entire surface of each node and its components is rendered in the current fill color modulated by the current lighting as in the Transparent mode. In addition, all the edges of the x7_Shading 3D nodes are rendered in the current Edge color.
    BoundingBox = 5,  //    The bounding box of x7_Shading 3D nodes and their components is drawn in the current fill color without regard to opacity.
    TransparentBoundingBox = 6,//    The bounding box of x7_Shading 3D nodes and their components is drawn but opacity is ignored.
    TransparentBoundingBoxOutline = 7,//    The bounding box of x7_Shading 3D nodes and their components is rendered in the current edge color. Less CPU intensive (and hence faster), than a Solid BBox. The transparency of the bounding box is ignored.
    Wireframe = 8,//    All the edges of the x7_Shading 3D nodes and their components are rendered in the current edge color without regard to lighting.
    ShadedWireframe = 9,//    All the edges of the x7_Shading 3D nodes and their components are rendered in the current edge color but modulated by the current lighting model with the color's opacity value ignored. Active only with real-time renderer (OpenGL).
    HiddenWireframe = 10,//    All hidden edges of the x7_Shading 3D nodes and their components are rendered in the current edge color.
    Vertices = 11,//    All vertices of the x7_Shading 3D nodes and their groups are rendered in the vertex color without regard to lighting.
    ShadedVertices = 12,//    All vertices of the x7_Shading 3D nodes and their components are rendered in the current vertex color but modulated by the current lighting model with the color's opacity value ignored.
    Illustration = 13,//    All x7_Shading 3D nodes that are realized with this render mode are rendered in the current fill color, modulated by the current lighting model with the color's opacity value ignored. Additionally, one edge of each face in each face group is drawn in the current edge color. For correct rendering, this flag must be set only on the face groups (x7_Group of x7_Umesh) and, optionally, each mesh (x7_Umesh). If the flag is set on other types of 3D nodes, the result will be undefined (typically, the rendering mode will be ignored without any warning). If this flag is set on a face group, the mesh containing the group also must have it. If a mesh has this flag then the nodes in the subtree rooted at this node must have it. Normal vectors are required for the rendering to look smooth. By default, the edges are rendered in the black color (so, for a light fill color, the effect will be similar to the Solid and Wireframe modes). The current edge color will be used if you set the x5__WireframeUseTrueColor flag. When using this mode, make sure the edge color is different from the fill color (except when you want the edges to be rendered in the current fill color, in which case don't set the x5__WireframeUseTrueColor flag).
    SolidOutline = 14,//    The entire surface of each node and its components is rendered in the current fill color, modulated by the current lighting model and the opacity of the color. In addition, the common edge between coplanar 2D faces is not displayed. This mode is intended for rendering of 2D wires in 3D scenes.
    ShadedIllustration = 15 // Same as x7_Illustration, except that the x7_Shading model is used. The x5__WireframeUseTrueColor has no effect - this mode always displays the edges in the current edge color. If you set this flag on an x7_Group, the group must contain vertex normals.
  }

  /// <summary>
  /// Saved as the numeric byte value, so the numbers must stay stable for stored settings to keep
  /// meaning the same lighting.
  /// </summary>
  public enum Lighting3DEnum : byte
  {
    Artwork  = 0x00,
    None     = 0x01,
    White    = 0x02,
    Day      = 0x03,
    Night    = 0x04,
    Hard     = 0x05,
    Primary  = 0x06,
    Blue     = 0x07,
    Red      = 0x08,
    Cube     = 0x09,
    CAD      = 0x0a,
    Headlamp = 0x0b,
  }

  /// <summary>
  /// Settings are kept per user under a key whose path includes the product year, so each product
  /// year keeps its own values.
  /// </summary>
  public class ThreeDSettings
  {
    private static readonly String PLUGINS_SKETCHUP_SETTINGS_KEY = $"Software\\Mirilix Software\\{UtilitiesFactory.Worker.GetBrand().ProductYear}\\Plugins\\Sketchup";
    protected Boolean m_bRemoveCharacters = false;
    /// <summary>
    /// Defaults are an 11 x 8.5 page in landscape, and they apply when no registry value has been
    /// written.
    /// </summary>
    protected float m_fWidth = 11.0f;
		protected float m_fHeight = 8.5f;
		protected Boolean m_bAddFileViews = true;
		protected View3DAddType m_eView3DAddType = View3DAddType.Front_Orthoginal;
		protected Color m_oBackground = Color.White;
		protected Lighting3DEnum m_eLighting = Lighting3DEnum.Headlamp;
		protected RenderModeEnum m_eRenderMode = RenderModeEnum.Solid;
		protected Boolean m_bLandscape = true;
		protected Boolean m_bExportPolyLines = true;
	  protected Boolean m_bUseSketchupID   = true;		

		public ThreeDSettings() {}
		public float Width { get { return m_fWidth; } set { m_fWidth  = value; } }
		public float Height { get { return m_fHeight; } set { m_fHeight = value; } }
		public Boolean AddFileViews { get { return m_bAddFileViews; } set { m_bAddFileViews = value; } }
		public View3DAddType View3DAddType { get { return m_eView3DAddType; } set { m_eView3DAddType = value; } }
		public Color Background { get { return m_oBackground; } set { m_oBackground = value; } }
		public Lighting3DEnum Lighting { get { return m_eLighting; } set { m_eLighting = value; } }
		public RenderModeEnum RenderMode { get { return m_eRenderMode; } set { m_eRenderMode = value; } }
		public Boolean Landscape { get { return m_bLandscape; } set { m_bLandscape = value; } }
		public Boolean ExportPolyLines { get { return m_bExportPolyLines; } set { m_bExportPolyLines = value; } }
    public Boolean RemoveCharacters { get { return m_bRemoveCharacters; } set { m_bRemoveCharacters = value; } }
	  public Boolean UseSketchupID { get { return m_bUseSketchupID; } set { m_bUseSketchupID = value; } }

	  public void Load()
	  {
      // CreateSubKey opens the key, or creates it when missing, so a first run gets an empty key
      // and every value takes its default.
      var oPluginBusinessCardsKey = Registry.CurrentUser.CreateSubKey(PLUGINS_SKETCHUP_SETTINGS_KEY);

      if (oPluginBusinessCardsKey != null)
	    {
	      int iHolder;
	      var sValue = (string)oPluginBusinessCardsKey.GetValue("3DWidth", "11.0");
	      // The number format from NumberUtil must match the one Save uses, so that a stored "8.5"
	      // parses the same under any culture.
	      this.Width = (float)Convert.ToDouble(sValue, Mirilix.Core.SharedUtilities.NumberUtil.NFI);
				
	      sValue = (string)oPluginBusinessCardsKey.GetValue("3DHeight", "8.5");
	      this.Height = (float)Convert.ToDouble(sValue, Mirilix.Core.SharedUtilities.NumberUtil.NFI);
				
	      sValue = (string)oPluginBusinessCardsKey.GetValue("3DBackground", "0");
	      // A value that fails to parse leaves zero, and zero maps to white. A stored ARGB of 0
	      // (transparent black) also reads back as white.
	      int.TryParse(sValue, out iHolder);
        Background = iHolder != 0 ? Color.FromArgb(iHolder) : Color.White;

        sValue = (String)oPluginBusinessCardsKey.GetValue("3DRenderMode", "Solid");
        // IsDefined is case sensitive and matches only exact member names, so a stored "solid"
        // becomes None even though Parse ignores case.
        if ( Enum.IsDefined( typeof( RenderModeEnum ), sValue ) )
        {
          this.RenderMode   = (RenderModeEnum)Enum.Parse( typeof( RenderModeEnum ), sValue, true );
        }
        else
        {
          this.RenderMode   = RenderModeEnum.None;
        }
        
	      sValue = (string)oPluginBusinessCardsKey.GetValue("3DLighting", "0");
	      int.TryParse(sValue, out iHolder);
	      // A value that fails to parse becomes 0, which is Artwork. Numbers outside the enum are
	      // cast without any check.
	      this.Lighting = (Lighting3DEnum)iHolder;
			
	      // The default is the Front_Orthoginal bit, 0x10, stored as "16". Save writes the value
	      // as a uint, so values above int.MaxValue (for example ones containing high bits) fail
	      // to parse here and become None.
	      sValue = (string)oPluginBusinessCardsKey.GetValue("3DViewType", ((ushort)View3DAddType.Front_Orthoginal).ToString());
	      int.TryParse(sValue, out iHolder);
	      this.View3DAddType = (View3DAddType)iHolder;

	      sValue = (string)oPluginBusinessCardsKey.GetValue("3DLandscape", "1");
        int.TryParse(sValue, out iHolder);
        // Only exactly 1 counts as true; any other number, or unparsable text, gives false.
        this.Landscape = (iHolder == 1);

        sValue = (string)oPluginBusinessCardsKey.GetValue("3DAddFileViews", "1");
        int.TryParse(sValue, out iHolder);
        this.AddFileViews = (iHolder == 1);
       
        sValue = (string)oPluginBusinessCardsKey.GetValue("3DExportPolyLines", "1");
        int.TryParse(sValue, out iHolder);
        this.ExportPolyLines = (iHolder == 1);

        sValue = (string)oPluginBusinessCardsKey.GetValue("3DRemoveCharacters", "0");
        int.TryParse(sValue, out iHolder);
        this.RemoveCharacters = (iHolder == 1);

        sValue = (string)oPluginBusinessCardsKey.GetValue("3DUseSketchupID", "1");
        int.TryParse(sValue, out iHolder);
        this.UseSketchupID = (iHolder == 1);

        // The key is closed only on this path, so an exception in any earlier parse leaves it
        // open.
        oPluginBusinessCardsKey.Close();
	    }
	  }

	  public void Save()
	  {
      // Values are written as strings, and Load expects strings, so the casts to string in Load
      // depend on that.
      var oPluginBusinessCardsKey = Registry.CurrentUser.CreateSubKey(PLUGINS_SKETCHUP_SETTINGS_KEY);

      if (oPluginBusinessCardsKey != null)
	    {
	      var sValue = this.Width.ToString(Mirilix.Core.SharedUtilities.NumberUtil.NFI);
	      oPluginBusinessCardsKey.SetValue("3DWidth", sValue);

	      sValue = this.Height.ToString(Mirilix.Core.SharedUtilities.NumberUtil.NFI);
	      oPluginBusinessCardsKey.SetValue("3DHeight", sValue);
				
	      sValue = this.Background.ToArgb().ToString();
	      oPluginBusinessCardsKey.SetValue("3DBackground", sValue);

        // Saved by name, so RenderMode values read back only while the member names stay
        // unchanged.
        sValue = this.RenderMode.ToString();
        oPluginBusinessCardsKey.SetValue("3DRenderMode", sValue);

	      var iLighting = (byte)this.Lighting;
	      sValue = iLighting.ToString();
	      oPluginBusinessCardsKey.SetValue("3DLighting", sValue);

	      // Written as an unsigned number, so combinations including Replace_Views produce text
	      // that Load cannot parse as an int.
	      sValue = ((uint)this.View3DAddType).ToString();
	      oPluginBusinessCardsKey.SetValue("3DViewType", sValue);

				// Boolean settings are stored as "1" or "0", because Load treats only 1 as true.
				sValue = "0";
	      if (this.AddFileViews)
					sValue = "1";
				oPluginBusinessCardsKey.SetValue("3DAddFileViews", sValue);

				sValue = "0";
	      if (this.Landscape)
					sValue = "1";
				oPluginBusinessCardsKey.SetValue("3DLandscape", sValue);

				sValue = "0";
				if (this.ExportPolyLines)
					sValue = "1";
				oPluginBusinessCardsKey.SetValue("3DExportPolyLines", sValue);

				sValue = "0";
				if (this.RemoveCharacters)
					sValue = "1";
				oPluginBusinessCardsKey.SetValue("3DRemoveCharacters", sValue);

				sValue = "0";
				if (this.UseSketchupID)
					sValue = "1";
				oPluginBusinessCardsKey.SetValue("3DUseSketchupID", sValue);

	      oPluginBusinessCardsKey.Close();

	    }
	  }
  }
}
