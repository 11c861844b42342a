/*
 * Runs script commands in-process through a private ScriptEngine and generates C# source for a
 * client-side scripting facade. BuildAPI writes two source units separated by a line of asterisks.
 * The first is a Script class that connects through an IScriptController, carries the connection
 * ID on every call, and offers ConvertType overloads that turn typed arguments into strings. The
 * second is the IScript interface. Each registered command adds its own members to both units
 * through HelpSCmd.BuildAPI.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Mirilix.Script.Commands;

namespace Mirilix.Script
{
    public class ScriptAPI
    {
        /// <summary>
        /// Each ScriptAPI owns its own engine, created in the constructor.
        /// </summary>
        ScriptEngine m_ScriptEngine;
        public ScriptAPI()
        {
            m_ScriptEngine = new ScriptEngine(new string[] { "-i" });
        }

        public void ExecuteCommand(string pCommand, string[] pArguments, out List<string> pReturnValues, out int pErrorCode, out string pError)
        {
            // Return values, error code and error text come straight from the engine's
            // ExecuteCommand.
            m_ScriptEngine.ExecuteCommand(pCommand, pArguments, out pReturnValues, out pErrorCode, out pError);
        }

        public static String BuildAPI()
        {

            StringBuilder code = new StringBuilder();
            // Interface members are collected separately because they belong in the second unit,
            // which is written only after the class has closed.
            StringBuilder interfaceCode = new StringBuilder();

            #region Top
            code.AppendLine("using System;");
            code.AppendLine("using System.Collections.Generic;");
            code.AppendLine("using System.Text;");
            code.AppendLine("using System.Drawing;");
            code.AppendLine("using System.Globalization;");
            code.AppendLine();
            code.AppendLine("namespace Mirilix.Hydra.LightProgrammaticInterface");
            code.AppendLine("{");
            code.AppendLine("    internal class Script : IScript");
            code.AppendLine("    {");
            // The generated code formats floats with en-US number settings, so 1.5f becomes "1.5"
            // whatever the client machine's culture.
            code.AppendLine("        private static NumberFormatInfo NFI = new CultureInfo(\"en-US\", false).NumberFormat;");
            code.AppendLine();
            code.AppendLine("        private IScriptController m_oController;");
            code.AppendLine("        private int m_iID;");
            code.AppendLine();
            code.AppendLine("        internal Script(IScriptController pController)");
            code.AppendLine("        {");
            code.AppendLine("            m_oController = pController;");
            // The ID returned by Connect at construction is passed on every ExecuteCommand and on
            // Disconnect.
            code.AppendLine("            m_iID = m_oController.Connect();");
            code.AppendLine("        }");
            code.AppendLine();
            code.AppendLine("        public void Disconnect()");
            code.AppendLine("        {");
            code.AppendLine("            m_oController.Disconnect(m_iID);");
            code.AppendLine("        }");
            code.AppendLine();
            code.AppendLine("        public void ExecuteCommand(string pCommand, string[] pArguments, out string[] pReturnValues, out int pErrorCode, out string pError)");
            code.AppendLine("        {");
            code.AppendLine("            m_oController.ExecuteCommand(m_iID, pCommand, pArguments, out pReturnValues, out pErrorCode, out pError);");
            code.AppendLine("        }");
            code.AppendLine();
            code.AppendLine("        private string ConvertType(string pString)");
            code.AppendLine("        {");
            code.AppendLine("            return pString;");
            code.AppendLine("        }");
            code.AppendLine();
            code.AppendLine("        private string ConvertType(bool pBool)");
            code.AppendLine("        {");
            code.AppendLine("            return pBool.ToString();");
            code.AppendLine("        }");
            code.AppendLine();
            code.AppendLine("        private string ConvertType(float pFloat)");
            code.AppendLine("        {");
            code.AppendLine("            return pFloat.ToString(NFI);");
            code.AppendLine("        }");
            code.AppendLine();
            code.AppendLine("        private string ConvertType(int pInt)");
            code.AppendLine("        {");
            code.AppendLine("            return pInt.ToString();");
            code.AppendLine("        }");
            code.AppendLine();
            code.AppendLine("        private string ConvertType(Color pColor)");
            code.AppendLine("        {");
            // Produces a hex colour without alpha: R=255, G=128, B=0 gives "FF-80-00", which
            // becomes "#FF8000".
            code.AppendLine("            return \"#\" + BitConverter.ToString(new byte[] { pColor.R, pColor.G, pColor.B }).Replace(\"-\", \"\");");
            code.AppendLine("        }");
            code.AppendLine();
            #endregion Top

            string tempCode;
            string tempInterface;
            // Members are emitted in the order of CommandList.Keys, and each command's class part
            // and interface part stay in the same relative order.
            foreach (string key in ASCmd.CommandList.Keys)
            {
                HelpSCmd h = ASCmd.CommandList[key];
                h.BuildAPI(out tempCode, out tempInterface);
                code.Append(tempCode);
                interfaceCode.Append(tempInterface);
            }

            #region Bottom
            code.AppendLine("    }");
            code.AppendLine("}");
            code.AppendLine();
            // This separator line means the output is not one compilable file; the text has to be
            // split here into its two units.
            code.AppendLine("***************************************************");
            code.AppendLine();
            code.AppendLine("using System;");
            code.AppendLine("using System.Collections.Generic;");
            code.AppendLine("using System.Text;");
            code.AppendLine("using System.Drawing;");
            code.AppendLine();
            code.AppendLine("namespace Mirilix.Hydra.LightProgrammaticInterface");
            code.AppendLine("{");
            code.AppendLine("    public interface IScript");
            code.AppendLine("    {");
            code.AppendLine("        /// <summary>");
            code.AppendLine("        /// Disconnects the IScript instance from Mirilix Q");
            code.AppendLine("        /// </summary>");
            code.AppendLine("        void Disconnect();");
            code.AppendLine();
            code.Append(interfaceCode.ToString());
            code.AppendLine("    }");
            code.AppendLine("}");
            #endregion Bottom

            return code.ToString();
        }
    }
}
