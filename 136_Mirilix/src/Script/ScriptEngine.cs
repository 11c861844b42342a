/*
 * Runs scripts of document commands: script text from command-line arguments, lines read from
 * standard input, or single calls and whole scripts passed in by a host. The constructors read
 * optional -d and -i flags and join the remaining arguments into the script text. ScriptParser
 * turns text into command objects and executes them, while open, save and close requests go
 * through a shared documents provider. A static constructor reads the registration state once per
 * process; when that state is false, Execute, ExecuteCommand and ExecuteDirectly return an error
 * without parsing anything. StackPush and StackPop keep a stack of running command names that
 * rejects a name already on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Mirilix.Core.Registration;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.Util;
using Mirilix.Script.Commands;
using Mirilix.Utilities.Brand;

namespace Mirilix.Script
{
   public class ScriptEngine
   {
      public const int PRODUCT_CODE_SCRIPT = 370;
      public const int PRODUCT_CODE_SERVER = 400;
      public const int PRODUCT_CODE_SERVERNODE = 444;

      private ScriptParser m_oScriptParser;

      private AScriptDocumentsProvider m_oScriptDocumentsProvider;

      /// <summary>
      /// Lower-cased names of the commands currently running; see StackPush.
      /// </summary>
      private Stack<string> m_aCommandStack = new Stack<string>();
      /// <summary>
      /// Flags for the command types that ExecuteCommand lets the parser accept; it starts as
      /// Normal and only gains flags through UnlockCommand.
      /// </summary>
      private ScriptCmdTypeEnum m_iUnlockLevel;

      private bool m_bDebug = false;
      private bool m_bInteractive = false;

      /// <summary>
      /// Script text built from the arguments that are not flags; it is null in interactive mode.
      /// ExecuteDirectly counts its line numbers in this text.
      /// </summary>
      private string m_strScript;

      private static RegistrationCoreVM m_RegistrationCore;
      /// <summary>
      /// Set from ProcessIsRegistered in the static constructor; when false, Execute,
      /// ExecuteCommand and ExecuteDirectly return an error immediately.
      /// </summary>
      private static bool m_bTrial;

      /// <summary>
      /// Runs once per process before first use. It reads the serial, the best product code and the
      /// version from registration, stores the registration result, and starts the shared log with
      /// them. The literal codes passed here have the same values as the PRODUCT_CODE constants.
      /// </summary>
      static ScriptEngine()
      {
         m_RegistrationCore = new RegistrationCoreVM(false, false);
         string strSerial = m_RegistrationCore.GetSerialNumber(370, 400, 444);
         int iCode = m_RegistrationCore.FindBestCode(370, 370, 400, 444);
         string strVersion = m_RegistrationCore.GetVersionNumber(iCode);

         m_bTrial = m_RegistrationCore.ProcessIsRegistered(iCode);

         PDFUtil.Report.StartLog("ScriptEngine.log", "Mirilix Script Engine", strVersion, strSerial, true);

      }

      /// <summary>
      /// Shows the registration window for the script and server product codes.
      /// </summary>
      public static bool ShowRegistration()
      {
         return m_RegistrationCore.ShowInProcess(null, false, new int[] {PRODUCT_CODE_SCRIPT, PRODUCT_CODE_SERVER}, false, BrandManager.SubProductScriptEngine);
      }
      /// <summary>
      /// Undoes the static constructor's setup by releasing the floating license and closing the
      /// shared log.
      /// </summary>
      public static void Shutdown()
      {
         m_RegistrationCore.FloatingLicenseRelease();
         PDFUtil.Report.EndLog();
      }

      /// <summary>
      /// Uses the default documents provider.
      /// </summary>
      public ScriptEngine(params string[] pArgs)
            : this(new ScriptDocumentsProviderDefault(), pArgs) {}

      public ScriptEngine(AScriptDocumentsProvider pDocumentsProvider, params string[] pArgs)
      {
         int iParamsUsed = 0;
         // Only the first two arguments can be flags, and the i == iParamsUsed condition stops at
         // the first argument that is not one. Example: {"-d", "Open(\"a.pdf\")"} sets debug,
         // gives iParamsUsed 1 and builds the script "Open(\"a.pdf\") ". With {"x", "-d"} no flag
         // is read, so "-d" becomes script text.
         int iMax = Math.Min(pArgs.Length, 2);

         for (int i = 0; i < iMax && i == iParamsUsed; i++)
         {
            switch (pArgs[i].ToLower())
            {
               case "-d":
                  {
                     m_bDebug = true;
                     // Counts recognised flags so CreateScript skips them; scanning stops at the
                     // first argument that is not a flag.
                     iParamsUsed++;
                  }
                  break;
               case "-i":
                     {
                        m_bInteractive = true;
                        iParamsUsed++;
                     }
                  break;
            }
         }

         // Interactive mode reads commands from standard input instead, so no script is built and
         // debug is turned off even when -d was also given.
         if (!m_bInteractive)
         {
            m_strScript = CreateScript(pArgs, iParamsUsed);
         }
         else
         {
            m_strScript = null;
            m_bDebug = false;
         }
         m_oScriptParser = new ScriptParser(this);
         m_oScriptDocumentsProvider = pDocumentsProvider;
         // Only Normal commands are allowed at first; UnlockCommand widens the set.
         m_iUnlockLevel = ScriptCmdTypeEnum.Normal;
      }

      public bool Debug
      {
         get { return m_bDebug; }
      }

      public bool Interactive
      {
         get { return m_bInteractive; }
      }

      /// <summary>
      /// Appends a space after each argument from pStartAt onward, so a non-empty script always
      /// ends in a space; with no remaining arguments the result is the empty string.
      /// </summary>
      private string CreateScript(string[] pArgs, int pStartAt)
      {
         StringBuilder builder = new StringBuilder();

         for (int i = pStartAt; i < pArgs.Length; i++)
         {
            builder.Append(pArgs[i]);
            builder.Append(' ');
         }
         return builder.ToString();
      }

      /// <summary>
      /// Both streams are the console, so interactive mode reads standard input and replies on
      /// standard output.
      /// </summary>
      public TextWriter Out
      {
         get { return Console.Out; }
      }

      public TextReader In
      {
         get { return Console.In; }
      }

      public void UnlockCommand(ScriptCmdTypeEnum pCommandToUnlock)
      {
         // The bitwise OR only adds command types; nothing here removes one once it is unlocked.
         m_iUnlockLevel = m_iUnlockLevel | pCommandToUnlock;
      }

      internal Documents OpenDocuments
      {
         get { return m_oScriptDocumentsProvider.Documents; }
      }

      public ScriptParser ScriptParser
      {
         get { return m_oScriptParser; }
      }

      /// <summary>
      /// Builds one script call from a command name and string arguments, parses it with the
      /// unlocked command types and runs it, reporting through the out parameters instead of
      /// throwing. Example: ("Thumbnail", {"320", "200", "a.png"}) becomes
      /// Thumbnail(320,200,"a.png").
      /// </summary>
      public void ExecuteCommand(string pCommand, string[] pArguments, out List<string> pReturnValues,
                                 out int pErrorCode, out string pError)
      {
         if (!m_bTrial)
         {
            pReturnValues = new List<string>();
            // -4, with an empty value list, is returned while the registration state is false.
            pErrorCode = -4;
            pError = "The Mirilix Script Engine trial has expired";
            return;
         }
         StringBuilder builder = new StringBuilder();
         builder.Append(pCommand);
         builder.Append('(');
         if (pArguments != null)
         {
            for (int i = 0; i < pArguments.Length; i++)
            {
               if (i > 0)
               {
                  builder.Append(',');
               }
               string param = pArguments[i];
               bool boolean;
               double number;
               // Each argument is typed by trying bool first, then number, and otherwise string,
               // so "true" is written as True and "1e3" as 1000.
               if (bool.TryParse(param, out boolean))
               {
                  builder.Append(boolean);
               }
               else if (double.TryParse(param, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out number))
               {
                  // The number is written with PDFUtil.NFI so the decimal separator never clashes
                  // with the argument separator.
                  builder.Append(number.ToString(PDFUtil.NFI));
               }
               else
               {
                  builder.Append('"');
                  foreach (char c in param)
                  {
                     // Every quote or apostrophe in a string argument gets a '|' in front of it;
                     // for example it's becomes "it|'s".
                     if (c == '\'' || c == '"')
                     {
                        builder.Append('|');
                     }
                     builder.Append(c);
                  }
                  builder.Append('"');
               }
            }
         }
         builder.Append(')');
         pErrorCode = 0;
         pError = string.Empty;
         // The values stay null unless Execute runs and supplies them.
         pReturnValues = null;
         bool wasDoc;
         List<ASCmd> commands;
         int errorAt;
         if (m_oScriptParser.Parse(builder.ToString(), m_iUnlockLevel, out commands, out wasDoc, out pError, out errorAt))
         {
            // A built call that parses into anything other than exactly one command is rejected.
            if (commands.Count != 1)
            {
               pErrorCode = (int) ScriptErrorType.ErrorInScript;
               pError = "One command required per line";
               return;
            }
            try
            {
               // An exception from the command becomes ScriptExceptionThrown with its message,
               // instead of escaping to the caller.
               pErrorCode = m_oScriptParser.Execute(commands[0], out pReturnValues);
            }
            catch (Exception ex)
            {
               pReturnValues = null;
               pErrorCode = (int) BBScriptExecuteFatalError.ScriptExceptionThrown;
               pError = ex.Message;
            }
         }
         else
         {
            // pError keeps the message the parser produced.
            pErrorCode = (int) ScriptErrorType.ErrorInScript;
         }
      }

      /// <summary>
      /// Runs either the interactive loop or the whole built script and returns a status code,
      /// printing any exception it catches. The finally block closes all documents through the
      /// provider in every outcome.
      /// </summary>
      public int Execute()
      {
         try
         {
            if (!m_bTrial)
            {
               Out.WriteLine("The Mirilix Script Engine trial has expired");
               return (int) ScriptErrorType.NoActiveLicense;
            }
            if (m_bInteractive)
            {
               // Interactive replies: after Ready, each line gets the value count followed by each
               // value, the numeric result alone, or "code:message" for a parse or execution
               // error.
               Out.WriteLine("Ready");
               while (true)
               {
                  string command = In.ReadLine();
                  // ReadLine returns null at end of input, which ends the loop like "exit".
                  if (command == null || command.ToLower() == "exit")
                  {
                     return (int) ScriptErrorType.NoError;
                  }
                  bool wasDoc;
                  string error;
                  List<ASCmd> commands;
                  int errorAt;
                  // Interactive lines are parsed with Normal commands only, whatever UnlockCommand
                  // has added.
                  if (m_oScriptParser.Parse(command, ScriptCmdTypeEnum.Normal, out commands, out wasDoc, out error,
                                            out errorAt))
                  {
                     if (commands.Count != 1)
                     {
                        Out.WriteLine(((int) ScriptErrorType.ErrorInScript) + ":One command required per line");
                        continue;
                     }
                     try
                     {
                        List<string> values;
                        int result = m_oScriptParser.Execute(commands[0], out values);
                        // A successful command with values prints the count first, so a reader
                        // knows how many lines follow; otherwise only the result code is printed.
                        if (result == 0 && values != null)
                        {
                           Out.WriteLine(values.Count);
                           foreach (string value in values)
                           {
                              Console.WriteLine(value);
                           }
                        }
                        else
                        {
                           Out.WriteLine(result);
                        }
                        continue;
                     }
                     catch (Exception ex)
                     {
                        Out.WriteLine(((int) BBScriptExecuteFatalError.ScriptExceptionThrown) + ":" + ex.Message);
                        continue;
                     }
                  }
                  // Reached only when parsing failed, since both branches above continue the loop.
                  Out.WriteLine(((int) ScriptErrorType.ErrorInScript) + ":" + error);
               }
            }
            // In non-interactive mode the whole script text is parsed and run in a single parser
            // call.
            return m_oScriptParser.Execute(m_strScript);
         }
         catch (Exception ex)
         {
            Out.WriteLine("Exception: " + ex.Message);
            return (int) BBScriptExecuteFatalError.ScriptExceptionThrown;
         }
         finally
         {
            // Close and dispose all open files.
            if (m_oScriptDocumentsProvider != null)
            {
               m_oScriptDocumentsProvider.CloseAll();
            }
         }
      }

      /// <summary>
      /// Runs this engine's script text in a fresh engine that shares the same documents provider,
      /// after passing pArguments to the new parser. It returns the status code and fills pMessage
      /// and pErrorLine. After execution, the new engine's DisposeAll closes all documents through
      /// the shared provider.
      /// </summary>
      public int ExecuteDirectly(List<string> pArguments, ScriptCmdTypeEnum pSupportedCmdTypes,
                                 out bool pRequiresFullRebuild, out string pMessage, out int pErrorLine)
      {
         pRequiresFullRebuild = false;
         if (!m_bTrial)
         {
            pErrorLine = -1;
            pMessage = "The Mirilix Script Engine trial has expired";
            return (int) ScriptErrorType.NoActiveLicense;
         }
         // No arguments are passed, so the new engine is neither interactive nor in debug mode and
         // has an empty script of its own; it parses this engine's m_strScript instead.
         ScriptEngine oDirectScriptEngine = new ScriptEngine(m_oScriptDocumentsProvider);
         int iFailedAt = -1;
         List<ASCmd> commandsToRun = null;
         try
         {
            pMessage = string.Empty;
            oDirectScriptEngine.ScriptParser.UpdateArguments(pArguments);
            if (oDirectScriptEngine.ScriptParser.Parse(m_strScript, pSupportedCmdTypes, out commandsToRun,
                                                       out pRequiresFullRebuild, out pMessage, out pErrorLine))
            {
               try
               {
                  int iResult = oDirectScriptEngine.ScriptParser.Execute(commandsToRun, out iFailedAt);
                  if (iResult == (int) ScriptErrorType.NoError)
                  {
                     pMessage = Properties.Resources.StrSuccess;
                  }
                  else
                  {
                     // A line number is reported only when the failing index points into the
                     // command list; otherwise pErrorLine is -1.
                     if (iFailedAt > -1 && iFailedAt < commandsToRun.Count)
                     {
                        ASCmd failedCmd = commandsToRun[iFailedAt];
                        
                        // LocationInScript is a character offset into m_strScript, converted here
                        // to a 1-based line number.
                        pErrorLine = CountNewlinesBefore(failedCmd.LocationInScript) + 1;
                        pMessage = Properties.Resources.StrFailed + " Ln " + pErrorLine + " : " + failedCmd;
                     }
                     else
                     {
                        pErrorLine = -1;
                        pMessage = Properties.Resources.StrScriptFailed;
                     }
                  }
                  return iResult;
               }
               finally
               {
                  // Runs even when Execute throws, before the outer catch builds the message.
                  oDirectScriptEngine.DisposeAll();
               }
            }
            else
            {
               return (int) ScriptErrorType.ErrorInScript;
            }
         }
         catch (Exception exception)
         {
            pErrorLine = -1;
            // If the exception came from UpdateArguments or parsing, iFailedAt is still -1 and the
            // generic message is used.
            if (commandsToRun != null && iFailedAt > -1 && iFailedAt < commandsToRun.Count)
            {
               ASCmd failedCmd = commandsToRun[iFailedAt];
               pErrorLine = CountNewlinesBefore(failedCmd.LocationInScript) + 1;
               pMessage = Properties.Resources.StrFailed + " Ln " + pErrorLine + " : " + failedCmd.Command + "() " + exception.Message;
            }
            else
            {
               pErrorLine = -1;
               pMessage = Properties.Resources.StrScriptFailed + " : " + exception.Message;
            }
            return (int) BBScriptExecuteFatalError.ScriptExceptionThrown;
         }
      }

      /// <summary>
      /// Parses the given text on this engine with Normal commands, runs it and returns a
      /// ScriptResult; parse errors and exceptions are returned inside the result, never thrown.
      /// </summary>
      public ScriptResult ExecuteScript(String scriptText)
      {
         List<ASCmd> commandsToRun = null;
         ScriptResult result = null;

         try
         {
            string errorMessage = String.Empty;
            int errorLine = 0;

            if (ScriptParser.Parse(scriptText, ScriptCmdTypeEnum.Normal, out commandsToRun, out bool pRequiresFullRebuild, out errorMessage, out errorLine))
            {
               try
               {
                  result = ScriptParser.Execute(commandsToRun);
                  if (result.Error == (int) ScriptErrorType.NoError)
                  {
                     result.ErrorMessage = Properties.Resources.StrSuccess;
                  }
                  else
                  {
                     // When the failing index is out of range, ErrorLine and the message are left
                     // as Execute returned them.
                     if (result.CmdFailedIndex > -1 && result.CmdFailedIndex < commandsToRun.Count)
                     {
                        ASCmd failedCmd = commandsToRun[result.CmdFailedIndex];

                        // Line numbers are counted in scriptText, the text that was parsed.
                        result.ErrorLine = CountNewlinesBefore(scriptText, failedCmd.LocationInScript) + 1;
                        result.ErrorMessage = Properties.Resources.StrFailed + " Ln " + result.ErrorLine + " : " + failedCmd;
                     }
                  }
               }
               finally
               {
                  // Runs after both success and failure, closing all documents through the
                  // provider.
                  DisposeAll();
               }
               
            }
            else
            {
               result = new ScriptResult()
               {
                  Error = (int)ScriptErrorType.ErrorInScript,
                  ErrorMessage = errorMessage,
                  ErrorLine = errorLine
               };
            }
         }
         catch (Exception exception)
         {
            result = new ScriptResult()
            {
               Error = (int)BBScriptExecuteFatalError.ScriptExceptionThrown,
               ErrorLine = -1,
               ErrorMessage = Properties.Resources.StrScriptFailed + " : " + exception.Message
            };
         }
         return result;
      }

      /// <summary>
      /// Counts lines in the script built from the constructor arguments.
      /// </summary>
      private int CountNewlinesBefore(int indexInFile)
      {
         return CountNewlinesBefore(m_strScript, indexInFile);
      }

      private static int CountNewlinesBefore(string text, int indexInFile)
      {
         int newlineCount = 0;
         if (indexInFile > 0)
         {
            foreach (char c in text)
            {
               indexInFile--;

               if (c == '\n')
               {
                  newlineCount++;
               }

               if (indexInFile <= 0)
               {
                  break;
               }
            }
         }
         return newlineCount;
      }

      /// <summary>
      /// Throws instead of returning null, so commands that need a document fail with "No Active
      /// Document".
      /// </summary>
      public Document ActiveDocument
      {
         get
         {
            Document oDoc = m_oScriptDocumentsProvider.ActiveDocument;
            if (oDoc == null)
            {
               throw new Exception("No Active Document");
            }
            return oDoc;
         }
      }

      /// <summary>
      /// For callers that handle the case of no active document themselves.
      /// </summary>
      public Document ActiveDocumentOrNull
      {
         get { return m_oScriptDocumentsProvider.ActiveDocument; }
      }


      /// <summary>
      /// A new document defaults to 8.5 by 11, one page, portrait; the shorter overloads fill in
      /// these values and all end in the provider's New.
      /// </summary>
      internal Document CreateNewDocument()
      {
         return CreateNewDocument(8.5f, 11f,
                                  1,
                                  Page.PageStyleEnum.Portrait);
      }

      internal Document CreateNewDocument(float pageWidth, float pageHeight)
      {
         return CreateNewDocument(pageWidth, pageHeight,
                                  1,
                                  Page.PageStyleEnum.Portrait);
      }

      internal Document CreateNewDocument(float pageWidth, float pageHeight, int numPages)
      {
         return CreateNewDocument(pageWidth, pageHeight, numPages,
                                  Page.PageStyleEnum.Portrait);
      }

      internal Document CreateNewDocument(float pageWidth, float pageHeight, int numPages,
                                          Page.PageStyleEnum pageStyle)
      {
         return m_oScriptDocumentsProvider.New(pageWidth, pageHeight, numPages, pageStyle);
      }

      internal Document OpenDocument(string fileName)
      {
         return m_oScriptDocumentsProvider.Open(fileName);
      }

      internal Document OpenDocument(string pstrFileName, string pDocId)
      {
         return m_oScriptDocumentsProvider.Open(pstrFileName, pDocId);
      }

      /// <summary>
      /// The save, open, close and stamp methods all forward to the documents provider, which holds
      /// the document state.
      /// </summary>
      internal bool SaveDocument(string fileName, Document.SaveTypeEnum pType)
      {
         return m_oScriptDocumentsProvider.Save(fileName, pType);
      }

      internal bool SaveDocument(Document.SaveTypeEnum fullType)
      {
         return m_oScriptDocumentsProvider.Save(fullType);
      }

      internal bool SaveDocumentAsPDFA(string fileName)
      {
         return m_oScriptDocumentsProvider.SaveAsPDFA(fileName);
      }

      internal bool SaveDocumentAsPDFA()
      {
         return m_oScriptDocumentsProvider.SaveAsPDFA();
      }

      internal void CloseDocument()
      {
         m_oScriptDocumentsProvider.Close();
      }

      internal void DisposeAll()
      {
         m_oScriptDocumentsProvider.CloseAll();
      }

      internal void Stamp(Document document, string fileName, 
                            DradeZa.Annotations.AnnotationBRXStamp.StampOriginEnum stampOrigin,
                            float originX, float originY, float width, float height, float rotation, 
                            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode, List<int> pageRange, bool markup)
      {
         m_oScriptDocumentsProvider.Stamp(document, fileName, stampOrigin, originX, originY, width, height, rotation, blendMode, pageRange, markup);
      }

      /// <summary>
      /// Lower-casing makes the check case-insensitive, so "Run" nested inside "run" counts as the
      /// same command and throws instead of recursing without end.
      /// </summary>
      internal void StackPush(string currentCommand)
      {
         currentCommand = currentCommand.ToLower();
         if (m_aCommandStack.Contains(currentCommand))
         {
            throw new Exception("Script infinite loop detected!");
         }
         m_aCommandStack.Push(currentCommand);
      }

      internal void StackPop()
      {
         // Popping an empty stack is ignored, so an extra StackPop call leaves the stack
         // unchanged.
         if (m_aCommandStack.Count > 0) { m_aCommandStack.Pop();}
      }
   }
}
