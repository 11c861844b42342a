/*
 * Places a stamp file on pages of the active document for the Stamp script command. Run accepts
 * four to ten positional parameters: the file name, origin, and X and Y offsets are required.
 * Rotation, scale, opacity, blend mode, page range and lock flag are each read only when the count
 * reaches their position, and otherwise keep a default. The parsed values go in one call to the
 * engine's Stamp, together with the active document and the page list.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.DesignerPLOp;
using DradeZa.PDFGraphics;
using DradeZa.Annotations;
using DradeZa.Script;

namespace DradeZa.Script.Commands
{
  /// <summary>
  /// A command to run the stamping process on the active 
  /// document with the specified options.
  /// </summary>
  internal class SCmdStamp : ASCmd
  {
    #region Static Variables

    public const String NAME = "Stamp";
    public const String NAME_LOWER = "stamp";
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All; 

    #endregion

    #region Properties

    public override ScriptCmdTypeEnum CmdType => CMD_TYPE;

    #endregion

    #region Public Methods

    internal static HelpSCmd GetHelp()
    {
      HelpSCmd helpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"Places a stamp on the active document using the specified parameters.");

      helpSCmd.AddParam("pFileName", SCmdParamType.String, false, "stamp.brx", "Filename of Stamp");
      helpSCmd.AddParam("pOrigin", SCmdParamType.String, false, "upperleft", @"Origin of where to place the stamp as follows:

“upperleft”
“upperright”
“lowerleft”
“lowerright”
“center”
“uppercenter”
“lowercenter”

");
      helpSCmd.AddParam("pXOffset", SCmdParamType.NumberFloat, false, "0", "X Offset from origin in inches");
      helpSCmd.AddParam("pYOffset", SCmdParamType.NumberFloat, false, "0", "Y Offset from origin in inches");
      helpSCmd.AddParam("pRotation", SCmdParamType.NumberFloat, true, "0", "Rotation in Degrees");
      helpSCmd.AddParam("pScale", SCmdParamType.NumberFloat, true, "1", "Scale (e.g. 0.5 would be 50%)");
      helpSCmd.AddParam("pOpacity", SCmdParamType.NumberFloat, true, "1", "Opacity (0.4 would be 40% opacity)");
      helpSCmd.AddParam("pBlendMode", SCmdParamType.String, true, "normal", @"Blend Mode as follows:

“normal”
“multiply”
“screen”
“overlay”
“darken”
“lighten”
“colordodge”
“colorburn”
“hardlight”
“softlight”
“difference”
“exclusion”
“luminosity”
“hue”
“saturation”
“color”

");
      helpSCmd.AddParam("pPageRange", SCmdParamType.String, true, "-1", @"List or range of pages to be stamped, -1 will stamp all pages, exp: 1,2,10-20");

      helpSCmd.AddParam("pLocked", SCmdParamType.Bool, true, "false", @"Specifies whether or not the stamp should be locked");


      helpSCmd.AddExample(SCmdExampleType.Script, @"Stamp(“mystamp.brx”, “lowerright”, 0.5, 1.0, 0, 1, 1, “normal”)");

      return helpSCmd;

    }

    #endregion

    #region Constructors

    public SCmdStamp(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    #endregion

    #region Public Methods

    public override bool Run()
    {
      ReportRun();

      int pCount = m_oParameters.Count;

      // Four values cover the required file, origin and two offsets, and an eleventh has no slot,
      // so counts outside this range throw.
      if( pCount < 4 || pCount > 10 )
        throw new Exception("Stamp Invalid Parameters");

      String fileName = m_oParameters[0];
      AnnotationBRXStamp.StampOriginEnum origin;

      // Matching is on the lower-cased text, so "LowerRight" works. leftcenter and rightcenter are
      // also accepted, and any unknown word falls back to UpperLeft without an error.
      switch( m_oParameters[1].ToLower() )
      {
        case "upperleft":
          origin = AnnotationBRXStamp.StampOriginEnum.UpperLeft;
          break;
        case "upperright":
          origin = AnnotationBRXStamp.StampOriginEnum.UpperRight;
          break;
        case "lowerleft":
          origin = AnnotationBRXStamp.StampOriginEnum.LowerLeft;
          break;
        case "lowerright":
          origin = AnnotationBRXStamp.StampOriginEnum.LowerRight;
          break;
        case "center":
          origin = AnnotationBRXStamp.StampOriginEnum.Center;
          break;
        case "uppercenter":
          origin = AnnotationBRXStamp.StampOriginEnum.UpperCenter;
          break;
        case "lowercenter":
          origin = AnnotationBRXStamp.StampOriginEnum.LowerCenter;
          break;
        case "leftcenter":
          origin = AnnotationBRXStamp.StampOriginEnum.LeftCenter;
          break;
        case "rightcenter":
          origin = AnnotationBRXStamp.StampOriginEnum.RightCenter;
          break;
        default:
          origin = AnnotationBRXStamp.StampOriginEnum.UpperLeft;
          break;
      }

      // Offsets are given in inches and multiplied by 72, e.g. 0.5 becomes 36 and 1.0 becomes 72.
      // Parsing uses PDFUtil.NFI rather than the current culture.
      float xOffset = float.Parse(m_oParameters[2], PDFUtil.NFI) * 72; // change to points
      float yOffset = float.Parse(m_oParameters[3], PDFUtil.NFI) * 72; // convert

      // These defaults apply when the script stops early: no rotation, full scale, full opacity
      // and Normal blending. For example, six parameters set rotation and scale and leave opacity
      // and blend mode at these values.
      float rotation = 0;
      float scale = 1.0f;
      float opacity = 1.0f;
      BlendModeEnum blendMode = BlendModeEnum.Normal;

      // Rotation is passed on as given, without the inch-to-point conversion used for the offsets.
      if(pCount >= 5)
        rotation = float.Parse(m_oParameters[4], PDFUtil.NFI);

      if(pCount >= 6)
      {
        scale = float.Parse(m_oParameters[5], PDFUtil.NFI);
        // Zero or a negative scale throws, e.g. "0" or "-1".
        if( scale <= 0 )
          throw new Exception("Scale must be greater than zero");
      }

      if(pCount >= 7)
        opacity = float.Parse(m_oParameters[6], PDFUtil.NFI);

      if(pCount >= 8)
      {
        // A blend mode name not in this list leaves blendMode at Normal without an error.
        switch(m_oParameters[7].ToLower())
        {
          case "normal":
            blendMode = BlendModeEnum.Normal;
            break;
          case "multiply":
            blendMode = BlendModeEnum.Multiply;
            break;
          case "screen":
            blendMode = BlendModeEnum.Screen;
            break;
          case "overlay":
            blendMode = BlendModeEnum.Overlay;
            break;
          case "darken":
            blendMode = BlendModeEnum.Darken;
            break;
          case "lighten":
            blendMode = BlendModeEnum.Lighten;
            break;
          case "colordodge":
            blendMode = BlendModeEnum.ColorDodge;
            break;
          case "colorburn":
            blendMode = BlendModeEnum.ColorBurn;
            break;
          case "hardlight":
            blendMode = BlendModeEnum.HardLight;
            break;
          case "softlight":
            blendMode = BlendModeEnum.SoftLight;
            break;
          case "difference":
            blendMode = BlendModeEnum.Difference;
            break;
          case "exclusion":
            blendMode = BlendModeEnum.Exclusion;
            break;
          case "luminosity":
            blendMode = BlendModeEnum.Luminosity;
            break;
          case "hue":
            blendMode = BlendModeEnum.Hue;
            break;
          case "saturation":
            blendMode = BlendModeEnum.Saturation;
            break;
          case "color":
            blendMode = BlendModeEnum.Color;
            break;
          
        }
      }

      Document doc = m_oScriptEngine.ActiveDocument;

      List<int> pages = new List<int>();
      // With a ninth parameter the range string goes to ParsePageRange; without one, the list is
      // handed to AllPages.
      if( pCount >= 9 )
        ParsePageRange(doc, m_oParameters[8], pages);
      else
        AllPages(doc, pages);

      bool locked = false;
      // bool.Parse needs true or false in any letter case; other text throws.
      if( pCount >= 10 )
        locked = bool.Parse(m_oParameters[9] );

      // Returns true once the engine's Stamp returns; problems surface as exceptions.
      m_oScriptEngine.Stamp(doc, fileName, origin, xOffset, yOffset, rotation, scale, opacity, blendMode, pages, locked);
      return true;
    }
    #endregion
  }
}
