/*
 * Reverses flattening on chosen pages of the active document. Run accepts at most one parameter, a
 * page range; without it every page is collected through AllPages. Each listed page index has
 * UnMeltMarkups called on it with a null group list. After every page the runtime runs pending
 * finalizers and a full garbage collection before it moves on.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
   internal class SCmdUnflatten : ASCmd
   {
      public const string NAME = "Unflatten";
      public const string NAME_LOWER = "unflatten";
      public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

      public override ScriptCmdTypeEnum CmdType
      {
         get { return ScriptCmdTypeEnum.All; }
      }

      internal static HelpSCmd GetHelp()
      {
         HelpSCmd help = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
                                      "Reverses the flattening process on the active document.");
         help.AddParam("pPageRange", SCmdParamType.String, true, "1",
                       "List or range of pages to unflatten, -1 will unflatten all pages, exp: 1,2,10-20");
         help.AddExample(SCmdExampleType.Script, "Unflatten()");

         return help;
      }

      public SCmdUnflatten(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
         : base(pScriptEngine, pCmd, pParms) {}

      public override bool Run()
      {
         ReportRun();
         Document document = m_oScriptEngine.ActiveDocument;

         // Only the optional range parameter is allowed, so two or more parameters stop the
         // command before any page changes.
         if (m_oParameters.Count > 1)
         {
            throw new Exception("Invalid Unflattent Parameters");
         }
         List<int> pageRange = new List<int>();

         if (m_oParameters.Count >= 1)
         {
            ParsePageRange(document, m_oParameters[0], pageRange);
         }
         else
         {
            AllPages(document, pageRange);
         }
         // Null is passed as the group list for every page.
         List<IOCGroup> groups = null;

         foreach (int pageIndex in pageRange)
         {
            document.DocCatalog.Pages[pageIndex].UnMeltMarkups(-1, true, groups);

            // These calls sit inside the loop, so finalizers and a collection run once per page
            // rather than once for the whole range.
            GC.WaitForPendingFinalizers();
            GC.Collect();
         }

         return true;
      }
   }
}
