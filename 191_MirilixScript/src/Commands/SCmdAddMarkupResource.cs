/*
 * Script command that stores a named resource in the active document's global PDF resources. Run
 * needs exactly two parameters. The first, the resource data in zipped hex form, is decoded to a
 * string with PDFUtil.ZippedHexStringToString. That string is then set under the second
 * parameter's name.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Annotations;
using Mirilix.Types;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
  /// <summary>
  /// The AddMarkupResource Command.
  /// </summary>
  internal class SCmdAddMarkupResource : ASCmd
  {
    public const String NAME = "AddMarkupResource";
    public const String NAME_LOWER = "addmarkupresource";
    /// <summary>
    /// Same value that the CmdType override returns.
    /// </summary>
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Q;

    public override ScriptCmdTypeEnum CmdType
    {
      get { return ScriptCmdTypeEnum.Q; }
    }

    /// <summary>
    /// Build the ScriptCmd Help Items for this command.
    /// </summary>
    internal static HelpSCmd BuildHelp()
    {
      HelpSCmd cmd = new HelpSCmd(
            NAME,
            ScriptCmdTypeEnum.Q,
            "Generates a thumbnail of a markup. If the markup is the parent of a group, \r\nthen the whole group will be rendered. Can have an extension of most common \r\nimage formats including (.bmp, .png, .jpg ...).");

      cmd.AddParam("pResourceDictionary", SCmdParamType.String, false, String.Empty, "Resource dictionary in zipped hex form");
      cmd.AddParam("pResourceName", SCmdParamType.String, false, String.Empty, "Resource Name");

      cmd.AddExample(SCmdExampleType.Script, "MarkupThumbnail(\"<*dictionary*>\", \"FGIMBJBDUEDUWZLV\")");

      return cmd;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SCmdAddMarkupResource(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    /// <summary>
    /// Run the script command.
    /// </summary>
    public override Boolean Run()
    {
      ReportRun();

      // Anything other than two parameters throws before decoding starts.
      if (m_oParameters.Count != 2)
        throw new Exception("Invalid AddMarkupResource Parameters");

      // Get the active document
      Document doc = m_oScriptEngine.ActiveDocument;

      // Decoding happens before the name is read, so a bad data string throws and nothing is
      // stored.
      string stringResource = PDFUtil.ZippedHexStringToString(m_oParameters[0]);
      string resourceName = m_oParameters[1];
      // Stored on the shared GlobalPDFRes of doc.Documents, not on a single page.
      doc.Documents.GlobalPDFRes.Set(resourceName, stringResource);

      return true;
    }
  }
}
