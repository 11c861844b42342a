using DradeZa;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Opens an image file. Converts and combines image files to PDF and pushes it to the top of the document stack thus making it active.
    /// </summary>
    internal class SCmdOpenImage : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "OpenImage";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "openimage";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>                                      
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Converts and combines image files to PDF and pushes it to the top of the document \r\nstack thus making it active.");
            ret.AddParam("pImage1", SCmdParamType.String, false, "Filename of image to open");
            ret.AddParam("pImageN", SCmdParamType.String, true, true, "Filename of additional images to open");
            ret.AddExample(SCmdExampleType.Script, "OpenImage(“Picture1.jpg”)");
            ret.AddExample(SCmdExampleType.Script, "OpenImage(“drawing.tiff”, “scan.png”, “photo.jpg”)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdOpenImage(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run()
        {
            ReportRun();

            // Any number of image names is accepted, but at least one is required; the text of
            // this error does not name this command.
            if (m_oParameters.Count < 1)
            {
                throw new Exception("Invalid Close Parameters");
            }

            // Verify all the files exist
            foreach (var filename in m_oParameters)
            {
                // Every file is checked before any conversion starts, so one missing file fails
                // the whole command and no partial document is created.
                if (!File.Exists(filename))
                {
                    throw new Exception("Image file not found: [" + filename + "]");
                }
            }

            // All parameters become image file names in the order given, so the images are
            // combined in script order.
            Document doc = new ImageToPDF().GetPDFDocument(m_oScriptEngine.Documents, true, false, -1, m_oParameters.ToArray());

            // Push it onto the stack
            m_oScriptEngine.Documents.ActivateNewDocument(doc);

            return true;
        }
    }
}
