/*
 * Implements the Stamp script command, which places a stamp file on pages of the active document
 * through the script engine's PlaceStamp. Run accepts 4 to 10 positional parameters: file, origin
 * and the two offsets are required. Rotation, scale, opacity, blend mode, page range and lock are
 * read only when the count reaches their position. Values are converted before any placement:
 * offsets from inches to points, names to enums with fallbacks, and the page range to a list of
 * pages. A count outside 4 to 10, a parse failure or a scale of zero or less throws before
 * PlaceStamp is called.
 */
using System;
using Mirilix.Core.Utilities.GraphicsUtil;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
    class SCmdStamp : ASCmd
    {
        new public const String NAME = "Stamp";
        new public const String NAME_LOWER = "stamp";
        new public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        /// <summary>
        /// The help marks the first four parameters as required, which matches the lower bound of 4
        /// that Run checks.
        /// </summary>
        internal static HelpSCmd CreateHelpObj()
        {
            HelpSCmd aHelpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"Places a stamp on the active document using the specified parameters.");
            aHelpSCmd.AddParam("pFileName", SCmdParamType.String, false, "stamp.brx", "Filename of Stamp");
            aHelpSCmd.AddParam("pOrigin", SCmdParamType.String, false, "upperleft", @"Origin of where to place the stamp as follows:

“upperleft”
“upperright”
“lowerleft”
“lowerright”
“center”
“uppercenter”
“lowercenter”

");
            aHelpSCmd.AddParam("pXOffset", SCmdParamType.NumberFloat, false, "0", "X Offset from origin in inches");
            aHelpSCmd.AddParam("pYOffset", SCmdParamType.NumberFloat, false, "0", "Y Offset from origin in inches");
            aHelpSCmd.AddParam("pRotation", SCmdParamType.NumberFloat, true, "0", "Rotation in Degrees");
            aHelpSCmd.AddParam("pScale", SCmdParamType.NumberFloat, true, "1", "Scale (e.g. 0.5 would be 50%)");
            aHelpSCmd.AddParam("pOpacity", SCmdParamType.NumberFloat, true, "1", "Opacity (0.4 would be 40% opacity)");
            aHelpSCmd.AddParam("pBlendMode", SCmdParamType.String, true, "normal", @"Blend Mode as follows:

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
            aHelpSCmd.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to be stamped, -1 will stamp all pages, exp: 1,2,10-20");
            aHelpSCmd.AddParam("pLocked", SCmdParamType.Bool, true, "false", "Specifies whether or not the stamp should be locked");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Stamp(“mystamp.brx”, “lowerright”, 0.5, 1.0, 0, 1, 1, “normal”)");
            return aHelpSCmd;
        }

        public SCmdStamp(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            int nParamCount = m_oParameters.Count;

            // Because parameters are positional, a later one such as the blend mode can be set
            // only by giving every earlier one too; the blend mode needs 8 values.
            if (nParamCount < 4 || nParamCount > 10)
            {
                throw new Exception("Stamp Invalid Parameters");
            }

            string sFile = m_oParameters[0];

            AnnotationBRXStamp.StampOriginEnum nPosition;
            // Names are compared after ToLower, so "LowerRight" works; leftcenter and rightcenter
            // are accepted though the help does not list them, and any unknown name falls back to
            // upperleft without an error.
            switch (m_oParameters[1].ToLower())
            {
                case "upperleft": nPosition = AnnotationBRXStamp.StampOriginEnum.upperleft; break;
                case "upperright": nPosition = AnnotationBRXStamp.StampOriginEnum.upperright; break;
                case "lowerleft": nPosition = AnnotationBRXStamp.StampOriginEnum.lowerleft; break;
                case "lowerright": nPosition = AnnotationBRXStamp.StampOriginEnum.lowerright; break;
                case "center": nPosition = AnnotationBRXStamp.StampOriginEnum.center; break;
                case "uppercenter": nPosition = AnnotationBRXStamp.StampOriginEnum.uppercenter; break;
                case "lowercenter": nPosition = AnnotationBRXStamp.StampOriginEnum.lowercenter; break;
                case "leftcenter": nPosition = AnnotationBRXStamp.StampOriginEnum.leftcenter; break;
                case "rightcenter": nPosition = AnnotationBRXStamp.StampOriginEnum.rightcenter; break;
                default: nPosition = AnnotationBRXStamp.StampOriginEnum.upperleft; break;
            }

            // Offsets are given in inches and stored in points at 72 per inch, so 0.5 becomes 36
            // and 1.0 becomes 72; PDFUtil.NFI sets the number format for parsing.
            float fXOffset = Single.Parse(m_oParameters[2], PDFUtil.NFI) * 72;
            float fYOffset = Single.Parse(m_oParameters[3], PDFUtil.NFI) * 72;
            // These defaults apply when the optional parameters are absent: no rotation, full
            // size, full opacity and normal blending.
            float fRot = 0;
            float fScale = 1;
            float fOpacity = 1;
            BlendModeEnum nBlendMode = BlendModeEnum.Normal;

            if (nParamCount >= 5)
            {
                // Rotation is kept in degrees as given, with no conversion.
                fRot = Single.Parse(m_oParameters[4], PDFUtil.NFI);
            }
            if (nParamCount >= 6)
            {
                fScale = Single.Parse(m_oParameters[5], PDFUtil.NFI);
                // A zero or negative scale is rejected; for example 0 throws even though 0.5 would
                // halve the stamp.
                if (fScale <= 0)
                {
                    throw new Exception("Scale must be greater than zero");
                }
            }
            if (nParamCount >= 7)
            {
                fOpacity = Single.Parse(m_oParameters[6], PDFUtil.NFI);
            }
            if (nParamCount >= 8)
            {
                // An unlisted name matches no case and leaves Normal in place, so a misspelled
                // mode does not raise an error.
                switch (m_oParameters[7].ToLower())
                {
                    case "normal":
                        nBlendMode = BlendModeEnum.Normal;
                        break;
                    case "multiply":
                        nBlendMode = BlendModeEnum.Multiply;
                        break;
                    case "screen":
                        nBlendMode = BlendModeEnum.Screen;
                        break;
                    case "overlay":
                        nBlendMode = BlendModeEnum.Overlay;
                        break;
                    case "darken":
                        nBlendMode = BlendModeEnum.Darken;
                        break;
                    case "lighten":
                        nBlendMode = BlendModeEnum.Lighten;
                        break;
                    case "colordodge":
                        nBlendMode = BlendModeEnum.ColorDodge;
                        break;
                    case "colorburn":
                        nBlendMode = BlendModeEnum.ColorBurn;
                        break;
                    case "hardlight":
                        nBlendMode = BlendModeEnum.HardLight;
                        break;
                    case "softlight":
                        nBlendMode = BlendModeEnum.SoftLight;
                        break;
                    case "difference":
                        nBlendMode = BlendModeEnum.Difference;
                        break;
                    case "exclusion":
                        nBlendMode = BlendModeEnum.Exclusion;
                        break;
                    case "luminosity":
                        nBlendMode = BlendModeEnum.Luminosity;
                        break;
                    case "hue":
                        nBlendMode = BlendModeEnum.Hue;
                        break;
                    case "saturation":
                        nBlendMode = BlendModeEnum.Saturation;
                        break;
                    case "color":
                        nBlendMode = BlendModeEnum.Color;
                        break;
                }
            }

            DradeZa.Document aDoc = m_oScriptEngine.ActiveDocument;
            List<int> aPageArr = new List<int>();
            if (nParamCount >= 9)
            {
                // The range text is handed to ParsePageRange as given; with fewer than nine
                // parameters AllPages fills the list instead.
                ParsePageRange(aDoc, m_oParameters[8], aPageArr);
            }
            else
            {
                AllPages(aDoc, aPageArr);
            }

            bool bLocked = false;
            if(nParamCount >= 10)
            {
                // bool.Parse accepts true or false in any letter case and throws on other text.
                bLocked = bool.Parse(m_oParameters[9]);
            }

            // Every value is resolved before this single call, so the stamp is placed only after
            // all parameters have parsed.
            m_oScriptEngine.PlaceStamp(aDoc, sFile, nPosition, fXOffset, fYOffset, fRot, fScale, fOpacity, nBlendMode, aPageArr, bLocked);

            return true;
        }
    }
}
