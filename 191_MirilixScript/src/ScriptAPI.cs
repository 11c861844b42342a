/*
 * Wraps a single ScriptEngine so callers can run commands by name and get back return values, an
 * error code and error text. The static BuildAPI generates C# source text for a client library.
 * That text has a Script class that implements IScript and forwards each call through a controller
 * with a connection ID, followed by the IScript interface itself. Each command in
 * ASCmd.CommandList adds its own class-side and interface-side code to the text.
 */
namespace Mirilix.Script
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Mirilix.Script.Commands;

    public class ScriptAPI
    {
        /// <summary>
        /// This one engine serves every ExecuteCommand call on this wrapper, so any state it keeps
        /// carries over between calls.
        /// </summary>
        private ScriptEngine m_oEngine;

        public ScriptAPI()
        {
            // The engine gets a fixed one-element argument array, and ScriptEngine decides what
            // that flag selects.
            m_oEngine = new ScriptEngine(new[] { "-i" });
        }

        /// <summary>
        /// This is a pure pass-through: the outputs come straight from the engine's out parameters,
        /// and nothing is checked or caught here.
        /// </summary>
        public void ExecuteCommand(string pCommand, string[] pArguments, out List<string> pReturnValues, out int pErrorCode, out string pError)
        {
            m_oEngine.ExecuteCommand(pCommand, pArguments, out pReturnValues, out pErrorCode, out pError);
        }

        public static string BuildAPI()
        {
            // sbJavaAPI builds the whole returned text. sbCSIScript holds each command's interface
            // text until the class section has been closed and the interface header written.
            StringBuilder sbJavaAPI = new StringBuilder();
            StringBuilder sbCSIScript = new StringBuilder();
            
            sbJavaAPI.AppendLine("using System;");
            sbJavaAPI.AppendLine("using System.Collections.Generic;");
            sbJavaAPI.AppendLine("using System.Text;");
            sbJavaAPI.AppendLine("using System.Drawing;");
            sbJavaAPI.AppendLine("using System.Globalization;");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("namespace Mirilix.Hydra.LightProgrammaticInterface");
            sbJavaAPI.AppendLine("{");
            sbJavaAPI.AppendLine("    internal class Script : IScript");
            sbJavaAPI.AppendLine("    {");
            // The generated NFI uses the en-US culture with user overrides off, so floats always
            // use '.' as the decimal separator whatever the host culture is. For example, 1.5f
            // becomes "1.5", not "1,5".
            sbJavaAPI.AppendLine("        private static NumberFormatInfo NFI = new CultureInfo(\"en-US\", false).NumberFormat;");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        private IScriptController m_oController;");
            sbJavaAPI.AppendLine("        private int m_iID;");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        internal Script(IScriptController pController)");
            sbJavaAPI.AppendLine("        {");
            sbJavaAPI.AppendLine("            m_oController = pController;");
            // The generated constructor registers with the controller and keeps the returned ID,
            // which Disconnect and ExecuteCommand then pass back with every call.
            sbJavaAPI.AppendLine("            m_iID = m_oController.Connect();");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        public void Disconnect()");
            sbJavaAPI.AppendLine("        {");
            sbJavaAPI.AppendLine("            m_oController.Disconnect(m_iID);");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        public void ExecuteCommand(string pCommand, string[] pArguments, out string[] pReturnValues, out int pErrorCode, out string pError)");
            sbJavaAPI.AppendLine("        {");
            sbJavaAPI.AppendLine("            m_oController.ExecuteCommand(m_iID, pCommand, pArguments, out pReturnValues, out pErrorCode, out pError);");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            // The generated ConvertType overloads each turn one argument type into a string; this
            // string overload returns its input unchanged.
            sbJavaAPI.AppendLine("        private string ConvertType(string pString)");
            sbJavaAPI.AppendLine("        {");
            sbJavaAPI.AppendLine("            return pString;");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        private string ConvertType(bool pBool)");
            sbJavaAPI.AppendLine("        {");
            sbJavaAPI.AppendLine("            return pBool.ToString();");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        private string ConvertType(float pFloat)");
            sbJavaAPI.AppendLine("        {");
            sbJavaAPI.AppendLine("            return pFloat.ToString(NFI);");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        private string ConvertType(int pInt)");
            sbJavaAPI.AppendLine("        {");
            sbJavaAPI.AppendLine("            return pInt.ToString();");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("        private string ConvertType(Color pColor)");
            sbJavaAPI.AppendLine("        {");
            // The generated colour text drops alpha. For example, R=255, G=0, B=128 gives
            // BitConverter "FF-00-80", and removing the dashes yields "#FF0080".
            sbJavaAPI.AppendLine("            return \"#\" + BitConverter.ToString(new byte[] { pColor.R, pColor.G, pColor.B }).Replace(\"-\", \"\");");
            sbJavaAPI.AppendLine("        }");
            sbJavaAPI.AppendLine(string.Empty);

            // Commands are visited in the order CommandList's Keys enumerate them. Each command's
            // BuildAPI returns class-side code in sC and matching interface-side code in sI, so
            // both sections list commands in the same order.
            foreach (var sCommandName in ASCmd.CommandList.Keys)
            {
                string sC,  sI;
                ASCmd.CommandList[sCommandName].BuildAPI(out sC, out sI);

                sbJavaAPI.Append(sC);
                sbCSIScript.Append(sI);
            }

            // These lines close the generated Script class and its namespace, and only after that
            // does the interface section start.
            sbJavaAPI.AppendLine("    }");
            sbJavaAPI.AppendLine("}");
            sbJavaAPI.AppendLine(string.Empty);

            // The returned string is two source units in one piece of text, and this asterisk line
            // marks where the class ends and the interface begins.
            sbJavaAPI.AppendLine("***************************************************");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("using System;");
            sbJavaAPI.AppendLine("using System.Collections.Generic;");
            sbJavaAPI.AppendLine("using System.Text;");
            sbJavaAPI.AppendLine("using System.Drawing;");
            sbJavaAPI.AppendLine(string.Empty);

            sbJavaAPI.AppendLine("namespace Mirilix.Hydra.LightProgrammaticInterface");
            sbJavaAPI.AppendLine("{");
            sbJavaAPI.AppendLine("    public interface IScript");
            sbJavaAPI.AppendLine("    {");
            sbJavaAPI.AppendLine("        /// <summary>");
            sbJavaAPI.AppendLine("        /// Disconnects the IScript instance from Mirilix Q");
            sbJavaAPI.AppendLine("        /// </summary>");
            sbJavaAPI.AppendLine("        void Disconnect();");
            sbJavaAPI.AppendLine(string.Empty);

            // The collected interface members go after the fixed Disconnect declaration and before
            // the interface and namespace are closed.
            sbJavaAPI.Append(sbCSIScript.ToString());

            sbJavaAPI.AppendLine("    }");
            sbJavaAPI.AppendLine("}");

            return sbJavaAPI.ToString();
        }
    }
}
