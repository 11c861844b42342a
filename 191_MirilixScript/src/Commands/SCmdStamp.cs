/*
 * Turns four to ten positional script arguments into stamp settings and passes them to the script
 * engine's Stamp call for the active document. BuildHelp describes the arguments in the same order
 * that Run reads them by index. Run checks the count first, then reads each optional argument only
 * when the count reaches its position, so a later argument can be given only if every earlier one
 * is. Offsets are converted from inches to points. Origin and blend-mode names are matched against
 * fixed lowercase lists, and a name that matches none keeps the default.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Types.Core.Enums;
using DradeZa.Util;
using Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Stamp Command Prototype
    /// </summary>
    internal class SCmdStamp : ASCmd
    {
        /// <summary>
        /// NAME is the spelling shown in help and NAME_LOWER is the all-lowercase form of the same
        /// name, so change the two together.
        /// </summary>
        public const string NAME = "Stamp";
        public const string NAME_LOWER = "stamp";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// CMD_TYPE and CmdType both give All, which is Normal, WatchedFolder and Revu but not Q;
        /// keep them the same as the type passed to HelpSCmd in BuildHelp.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        /// <summary>
        /// Builds out the specific help for the class
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            // Each AddParam call documents one argument in the slot Run reads it from, so
            // reordering these calls without changing the indexes in Run would make the help
            // describe the wrong slots.
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
                                            @"Places a stamp on the active document using the specified parameters.");
            cRetVal.AddParam("pFileName", SCmdParamType.String, false,
                          "stamp.brx", "Filename of Stamp");
            // The help lists seven origin names, but Run also accepts leftcenter and rightcenter.
            cRetVal.AddParam("pOrigin", SCmdParamType.String, false,
                          "upperleft", "Origin of where to place the stamp as follows:\r\n\r\n" +
                          "“upperleft”\r\n" +
                          "“upperright”\r\n" +
                          "“lowerleft”\r\n" +
                          "“lowerright”\r\n" +
                          "“center”\r\n" +
                          "“uppercenter”\r\n" +
                          "“lowercenter”\r\n\r\n");
            cRetVal.AddParam("pXOffset", SCmdParamType.NumberFloat, false,
                          "0", "X Offset from origin in inches");
            cRetVal.AddParam("pYOffset", SCmdParamType.NumberFloat, false,
                          "0", "Y Offset from origin in inches");
            // Rotation and every parameter after it are passed true here, and Run reads each one
            // only when enough arguments are present; the four passed false, pFileName to
            // pYOffset, are the ones Run requires.
            cRetVal.AddParam("pRotation", SCmdParamType.NumberFloat, true,
                          "0", "Rotation in Degrees");
            cRetVal.AddParam("pScale", SCmdParamType.NumberFloat, true,
                          "1", "Scale (e.g. 0.5 would be 50%)");
            cRetVal.AddParam("pOpacity", SCmdParamType.NumberFloat, true,
                          "1", "Opacity (0.4 would be 40% opacity)");
            cRetVal.AddParam("pBlendMode", SCmdParamType.String, true,
                          "normal", "Blend Mode as follows:\r\n\r\n" +
                          "“normal”\r\n" +
                          "“multiply”\r\n" +
                          "“screen”\r\n" +
                          "“overlay”\r\n" +
                          "“darken”\r\n" +
                          "“lighten”\r\n" +
                          "“colordodge”\r\n" +
                          "“colorburn”\r\n" +
                          "“hardlight”\r\n" +
                          "“softlight”\r\n" +
                          "“difference”\r\n" +
                          "“exclusion”\r\n" +
                          "“luminosity”\r\n" +
                          "“hue”\r\n" +
                          "“saturation”\r\n" +
                          "“color”\r\n\r\n");
            // When this argument is omitted, Run stamps every page through AllPages, which matches
            // the -1 default shown here.
            cRetVal.AddParam("pPageRange", SCmdParamType.String, true,
                          "-1", @"List or range of pages to be stamped, -1 will stamp all pages, exp: 1,2,10-20");
            cRetVal.AddParam("pLocked", SCmdParamType.Bool, true,
                          "false", @"Specifies whether or not the stamp should be locked");
            // The example passes eight arguments, so the page range and the lock flag take their
            // defaults: all pages, unlocked.
            cRetVal.AddExample(SCmdExampleType.Script, @"Stamp(“mystamp.brx”, “lowerright”, 0.5, 1.0, 0, 1, 1, “normal”)");
            return cRetVal;
        }

        public SCmdStamp(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {}

        public override bool Run()
        {
            ReportRun();

            // Four required arguments (file, origin, X, Y) plus up to six optional ones give the
            // allowed range of 4 to 10.
            int cNumParams = m_oParameters.Count;
            // make sure we have the proper number of parameters
            if ( cNumParams < 4 || cNumParams > 10)
            {
                throw new Exception("Stamp Invalid Parameters");
            }
            
            // get the first required param
            string rStampName = m_oParameters[0];
                        
            // get position, lowercase everything to make search case insensitive
            AnchorPosition cPosition = AnchorPosition.UpperLeft;
            // An origin name that matches no case leaves cPosition at UpperLeft and raises no
            // error, so a misspelt origin places the stamp at the upper left.
            switch (m_oParameters[1].ToLower())
            {
                case "upperleft":
                    cPosition = AnchorPosition.UpperLeft;
                    break;
                case "upperright":
                    cPosition = AnchorPosition.UpperRight;
                    break;
                case "lowerleft":
                    cPosition = AnchorPosition.LowerLeft;
                    break;
                case "lowerright":
                    cPosition = AnchorPosition.LowerRight;
                    break;
                case "center":
                    cPosition = AnchorPosition.Center;
                    break;
                case "uppercenter":
                    cPosition = AnchorPosition.UpperCenter;
                    break;
                case "lowercenter":
                    cPosition = AnchorPosition.LowerCenter;
                    break;
                case "leftcenter":
                    cPosition = AnchorPosition.LeftCenter;
                    break;
                case "rightcenter":
                    cPosition = AnchorPosition.RightCenter;
                    break;
            }

            // get the x and y offsets, convert from inches to points
            float cXOffset = float.Parse(m_oParameters[2], PDFUtil.NFI ) * 72f; // points per inch (no PDFUtil.INCH_TO_POINT in the built engine)
            // Both offsets are parsed with PDFUtil.NFI rather than the current culture; 0.5 inches
            // becomes 0.5 * 72 = 36 points, and a non-numeric value makes float.Parse throw.
            float cYOffset = float.Parse(m_oParameters[3], PDFUtil.NFI ) * 72f; // points per inch (no PDFUtil.INCH_TO_POINT in the built engine)

            // also get the optional param
            float cRotation = 0;
            float cScale = 1;
            // These defaults reach the engine whenever the matching optional argument is absent:
            // no rotation, full size and full opacity.
            float cOpacity = 1;
            // BlendMode.normal
            BlendModeEnum cBlendMode = BlendModeEnum.Normal;


            // rotation
            if (cNumParams >= 5)
            {
                // Optional arguments are read by position, so a script that wants a blend mode
                // must also give rotation, scale and opacity.
                cRotation = float.Parse(m_oParameters[4], PDFUtil.NFI);
            }

            // scale
            if (cNumParams >= 6)
            {
                cScale = float.Parse(m_oParameters[5], PDFUtil.NFI);
                // Zero and negative scales are rejected; any positive value, such as 2 for double
                // size, is passed through as parsed.
                if (cScale <= 0)
                {
                    throw new Exception("Scale must be greater than zero");
                }
            }

            // opacity
            if (cNumParams >= 7)
            {
                // Opacity is passed on as parsed; the help text reads 0.4 as 40 percent.
                cOpacity = float.Parse(m_oParameters[6], PDFUtil.NFI);
            }

            // blend mode
            if (cNumParams >= 8)
            {
                // As with the origin, a blend-mode name that matches no case keeps Normal.
                switch (m_oParameters[7].ToLower())
                {
                    case "normal":
                        cBlendMode = BlendModeEnum.Normal;
                        break;
                    case "multiply":
                        cBlendMode = BlendModeEnum.Multiply;
                        break;
                    case "screen":
                        cBlendMode = BlendModeEnum.Screen;
                        break;
                    case "overlay":
                        cBlendMode = BlendModeEnum.Overlay;
                        break;
                    case "darken":
                        cBlendMode = BlendModeEnum.Darken;
                        break;
                    case "lighten":
                        cBlendMode = BlendModeEnum.Lighten;
                        break;
                    case "colordodge":
                        cBlendMode = BlendModeEnum.ColorDodge;
                        break;
                    case "colorburn":
                        cBlendMode = BlendModeEnum.ColorBurn;
                        break;
                    case "hardlight":
                        cBlendMode = BlendModeEnum.HardLight;
                        break;
                    case "softlight":
                        cBlendMode = BlendModeEnum.SoftLight;
                        break;
                    case "difference":
                        cBlendMode = BlendModeEnum.Difference;
                        break;
                    case "exclusion":
                        cBlendMode = BlendModeEnum.Exclusion;
                        break;
                    case "luminosity":
                        cBlendMode = BlendModeEnum.Luminosity;
                        break;
                    case "hue":
                        cBlendMode = BlendModeEnum.Hue;
                        break;
                    case "saturation":
                        cBlendMode = BlendModeEnum.Saturation;
                        break;
                    case "color":
                        cBlendMode = BlendModeEnum.Color;
                        break;
                }
            }

            // get the document to stamp
            DradeZa.Document cDoc = m_oScriptEngine.ActiveDocument;
            
            // get the stamp page range
            List<int> cPageRange = new List<int>();
            if (cNumParams >= 9)
            {
                // A ninth argument selects the pages through ParsePageRange, which fills
                // cPageRange in place before it is handed to the engine.
                ParsePageRange(cDoc, m_oParameters[8], cPageRange);
            }
            else
            {
                // Without a page range, every page of the active document is collected.
                AllPages(cDoc, cPageRange);
            }
            
            // locked?
            bool cStampLocked = false;
            if (cNumParams >= 10)
            {
                // Boolean.Parse accepts true or false in any letter case and throws on anything
                // else, such as yes or 1.
                cStampLocked = Boolean.Parse(m_oParameters[9]);
            }

            // place the stamp 
            m_oScriptEngine.Stamp( cDoc, rStampName, cPosition, cXOffset, cYOffset, cRotation,
                                        cScale, cOpacity, cBlendMode, cPageRange, cStampLocked);
            
            // True is returned whenever the engine call returns without throwing; every argument
            // error above surfaces as an exception, not as false.
            return true;
        }

    }
}
