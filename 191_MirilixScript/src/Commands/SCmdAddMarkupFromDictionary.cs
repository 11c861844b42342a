/*
 * Script command that adds a markup to a page from a dictionary string and a markup type name. Run
 * needs exactly three parameters: a 1-based page number, the dictionary and the type. It loads the
 * page's annotations and parses the type into AnnotationTypeEnu. It then adds the annotation, sets
 * its markup dictionary, reloads the annotations and rebuilds the new markup. Errors are raised as
 * exceptions, never as a false return.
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
  /// The AddMarkupFromDictionary Command.
  /// </summary>
  internal class SCmdAddMarkupFromDictionary : ASCmd
  {
    public const String NAME = "AddMarkupFromDictionary";
    public const String NAME_LOWER = "addmarkupfromdictionary";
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
            "Adds a new markup based on the provided dictionary and type to the specified page.");

      // The parameter is required, yet the help still shows 1 as its default.
      cmd.AddParam("pPageIndex", SCmdParamType.NumberInt, false, "1", "Page Index of the markup");
      cmd.AddParam("pMarkupDictionary", SCmdParamType.String, false, String.Empty, "PDF Dictionary of the markup you are adding");
      cmd.AddParam("pMarkupType", SCmdParamType.String, false, String.Empty, "Type of Markup");

      cmd.AddExample(SCmdExampleType.Script, "MarkupThumbnail(1, \"<*dictionary*>\",\"Square\")");

      return cmd;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SCmdAddMarkupFromDictionary(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    /// <summary>
    /// Run the script command.
    /// </summary>
    public override Boolean Run()
    {
      ReportRun();

      // Any other count, such as two or four, stops the command before the document is touched.
      if (m_oParameters.Count != 3)
        throw new Exception("Invalid AddMarkupFromDictionary Parameters");

      // Get the active document
      Document doc = m_oScriptEngine.ActiveDocument;

      int iPageIndex;
      // A value that does not parse becomes -1 so that the range check below rejects it, just as
      // it rejects page 0.
      if (Int32.TryParse(m_oParameters[0], out iPageIndex))
        --iPageIndex; // starts from 1
      else
        iPageIndex = -1;
      // With 5 pages, inputs 1 to 5 map to indexes 0 to 4; input 6 gives index 5 and fails.
      if (iPageIndex < 0 || iPageIndex >= doc.DocCatalog.Pages.Count)
        throw new Exception("Invalid AddMarkupFromDictionary PageIndex");

      Page page = doc.DocCatalog.Pages[iPageIndex];
      // Force load of annotations
      page.Annotations.Load(false, true);

      String markupDictionary = m_oParameters[1];
      String markupType = m_oParameters[2];

      // Enum.Parse is case-sensitive here and throws ArgumentException when the name is not a
      // member.
      AnnotationTypeEnu annotationType = (AnnotationTypeEnu)(Enum.Parse(typeof(DradeZa.Annotations.AnnotationTypeEnu), markupType));

      Annotation markup = page.Annotations.Add(annotationType, markupDictionary, false);
      // The dictionary is handed to the new markup a second time, this time through the renderer
      // API.
      StudioRendererAPI.SetAnnotationMarkupDictionary(markup as AnnotationMarkup, markupDictionary);

      // Force load of annotations
      page.Annotations.Load(false, true);
      // Rebuilt only after the second load, so it runs with the page's annotation list already
      // reloaded.
      markup.Rebuild(false, true);

      return true;
    }
  }
}
