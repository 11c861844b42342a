/*
 * Runs scripts made of name(arg,...) commands against documents held by a documents provider. The
 * script comes from command-line arguments, from standard input one line at a time in interactive
 * mode, or from a command name plus argument strings. A static constructor checks registration
 * once per process and starts the log, and ExecuteCommand, Execute and ExecuteDirectly each return
 * -4 when that check failed. Parsing and running go to a ScriptParser built around this engine,
 * and document operations pass straight to the provider. Execute and ExecuteDirectly close all
 * provider documents when they finish. Result codes are 0 for success, -1 for a parse or shape
 * error, -2 for a command that reports failure, -3 for an exception and -4 for a failed
 * registration check.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;
using DradeZa.Security;
using DradeZa.Fonts;
using DradeZa.Core;
using DradeZa.Content;
using DradeZa.Script;
using DradeZa.Form;
using DradeZa.Sigs;

using Mirilix.Registration;
using DradeZa.Script.Commands;
using DradeZa.Annotations;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.AlertList;
using Mirilix.Utilities.Markups.AsyncWorker;

namespace DradeZa.Script
{
	public class ScriptEngine
	{
		/// <summary>
		/// Both product codes are always passed together to the registration calls, and
		/// FindBestCode is asked to prefer 370.
		/// </summary>
		public const int PRODUCT_CODE_SCRIPT = 370;
		public const int PRODUCT_CODE_SERVER = 400;

		private ScriptParser mi;
		private AScriptDocumentsProvider mj;
		/// <summary>
		/// Holds the lowercased names of scripts currently being run, so that PushScript can reject
		/// one that is already active.
		/// </summary>
		private Stack<string> mk;
		private bool ml; //debug
		private bool mm; //interactive
		private string mn; //script

		/// <summary>
		/// Created once in the static constructor and kept so that ShowRegistration can reuse it.
		/// </summary>
		private static RegStein mo;
		/// <summary>
		/// Result of the registration check. While it is false, the three execution methods return
		/// -4 before any parsing.
		/// </summary>
		private static bool mp;
		/// <summary>
		/// Runs once, before the type is first used, so the log is open before any script runs.
		/// Shutdown closes it.
		/// </summary>
		static ScriptEngine()
		{
			mo = new RegStein(false,false);
			string ser = mo.GetSerialNumber(new int[2]{PRODUCT_CODE_SCRIPT,PRODUCT_CODE_SERVER});
			int code = mo.FindBestCode(PRODUCT_CODE_SCRIPT,new int[2]{PRODUCT_CODE_SCRIPT,PRODUCT_CODE_SERVER});
			string ver = mo.GetVersionNumber(code);
			mp = mo.ProcessIsRegistered(code);
			PDFUtil.Report.StartLog("ScriptEngine.log", "Mirilix Script Engine", ver, ser, true);
		}
		public static bool ShowRegistration()
		{
			// Passes both product codes to the registration object and returns its answer
			// unchanged.
			return mo.ShowInProcess(IntPtr.Zero, false, new int[2] { PRODUCT_CODE_SCRIPT, PRODUCT_CODE_SERVER }, false);
		}
		public static void Shutdown()
		{
			PDFUtil.Report.EndLog();
		}
		/// <summary>
		/// Uses the default documents provider. All arguments go to the main constructor unchanged.
		/// </summary>
		public ScriptEngine(params string[] pArgs)
			: this(new ScriptDocumentsProviderDefault(), pArgs)
		{
		}
		/// <summary>
		/// Reads the leading -d and -i flags, then keeps the remaining arguments as the script text
		/// unless the engine is interactive.
		/// </summary>
		public ScriptEngine(AScriptDocumentsProvider pDocumentsProvider, params string[] pArgs)
		{
			this.mk = new Stack<string>();

			this.ml = false;
			this.mm = false;

			int args = 0;
			// Only the first two arguments are checked for -d and -i, up to the first that is
			// neither. args counts the matches, and the script text starts after them.
			for (int i = 0; i < Math.Min(pArgs.Length, 2) && i == args; ++i)
			{
				switch (pArgs[i].ToLower())
				{
					case "-d": this.ml = true; args++; break;
					case "-i": this.mm = true; args++; break;
					default: break;
				}
			}
			// Interactive mode keeps no script text and switches debug off, so "-i -d" behaves the
			// same as "-i".
			if (!this.mm)
			{
				// Example: {"-d","Open(x)","Save()"} sets debug, gives args = 1 and the script
				// "Open(x) Save() ".
				this.mn = this.ScriptFromArgs(pArgs, args);
			}
			else
			{
				this.mn = null;
				this.ml = false;
			}
			this.mi = new ScriptParser(this);
			this.mj = pDocumentsProvider;
		}
		public bool Debug
		{
			get { return this.ml; }
		}
		public bool Interactive
		{
			get { return this.mm; }
		}
		/// <summary>
		/// Joins the arguments from pStartIdx on, with a space after each one. If no argument is
		/// left, the result is empty. The trailing space is harmless because the parser drops
		/// whitespace outside quotes.
		/// </summary>
		private string ScriptFromArgs(string[] pArgs,int pStartIdx)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = pStartIdx; i < pArgs.Length; ++i )
			{
				sb.Append(pArgs[i]);
				sb.Append(' ');
			}
			return sb.ToString();
		}
		/// <summary>
		/// Both streams are the console, so every trace and result line goes to standard output.
		/// </summary>
		public TextWriter Out
		{
			get { return Console.Out; }
		}
		public TextReader In
		{
			get { return Console.In; }
		}
		internal Documents Documents
		{
			get { return this.mj.Documents; }
		}
		public ScriptParser ScriptParser
		{
			get { return this.mi; }
		}
		/// <summary>
		/// Builds call text of the form name(arg,...) and runs it as a single command. Results and
		/// errors come back only through the out parameters.
		/// </summary>
		public void ExecuteCommand(string pCommand, 
			string[] pArguments, 
			out List<string> pReturnValues,
			out int pErrorCode, 
			out string pError)
		{
			if (!mp)
			{
				pReturnValues = new List<string>();
				pErrorCode = -4;
				pError = "The Mirilix Script Engine trial has expired";
				return;
			}

			StringBuilder cmd=new StringBuilder();
			cmd.Append(pCommand);
			cmd.Append('(');
			if (pArguments != null)
			{
				for (int i = 0; i < pArguments.Length; ++i)
				{
					if (i > 0) cmd.Append(',');

					string arg = pArguments[i];

					bool b;
					// Text that parses as a bool is written in .NET casing, so "true" becomes
					// True. Text that parses as a number is rewritten with the same number format.
					// Any other text is double-quoted.
					if (bool.TryParse(arg, out b))
					{
						cmd.Append(b.ToString());
					}
					else
					{
						double d;
						if (double.TryParse(arg, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out d))
						{
							cmd.Append(d.ToString(PDFUtil.NFI));
						}
						else
						{
							cmd.Append('"');
							foreach (char c in arg)
							{
								// Inside quotes the parser reads '|' as an escape, so each quote
								// or pipe gets a '|' before it. Example: a'b becomes "a|'b".
								if (c == '\'' || c == '"' || c == '|')
								{
									cmd.Append('|');
								}
								cmd.Append(c);
							}
							cmd.Append('"');
						}						
					}
				}
			}
			cmd.Append(')');

			pErrorCode = 0;
			pError = string.Empty;
			pReturnValues = null;
			int errorLine;
			List<ASCmd> cmds;
			bool requiresFullRebuild; //not used
			// On a parse failure, pError already holds the parser's "Ln x Col y:" message, and
			// only the code -1 is set here.
			if(this.mi.TryParse(cmd.ToString(),
				ScriptCmdTypeEnum.Normal,
				out cmds,
				out requiresFullRebuild,
				out pError,
				out errorLine))
			{
				// This catches text that parses into more than one call, such as a command name
				// that itself contains "()".
				if (cmds.Count != 1)
				{
					pErrorCode = -1;
					pError = "One command required per line";
				}
				else
				{
					// ExecuteCommand returns -2 when the command's Run reports failure. An
					// exception is turned into -3 with its message, and pReturnValues is cleared.
					try { pErrorCode = this.mi.ExecuteCommand(cmds[0], out pReturnValues); }
					catch (Exception ex)
					{
						pReturnValues = null;
						pErrorCode = -3;
						pError = ex.Message;
					}
				}
			}
			else
			{
				pErrorCode = -1;
			}
		}
		/// <summary>
		/// The finally block closes every provider document on all exits, including the early -4
		/// return and the exception path.
		/// </summary>
		public int Execute()
		{
			try
			{
				if (!mp)
				{
					this.Out.WriteLine("The Mirilix Script Engine trial has expired");
					return -4;
				}

				// Line protocol: first "Ready" is written, then each input line gets one reply.
				// The loop ends at end of input or at "exit" in any case.
				if (this.mm)
				{
					this.Out.WriteLine("Ready");
					while (true)
					{
						string line = this.In.ReadLine();
						if (line == null || line.ToLower() == "exit")
						{
							return 0;
						}

						List<ASCmd> cmds;
						string error;
						int errorLine;
						bool reqReload;
						if (this.mi.TryParse(line,ScriptCmdTypeEnum.Normal,out cmds,out reqReload,out error,out errorLine))
						{
							if (cmds.Count != 1)
							{
								this.Out.WriteLine((-1).ToString() + ":" + "One command required per line");								
							}
							else
							{
								try
								{
									List<string> rs;
									int c = this.mi.ExecuteCommand(cmds[0],out rs);
									// On success with values, the count is written first and then
									// one value per line. Otherwise only the numeric code is
									// written, so a success with no values prints 0.
									if (c == 0 && rs!=null)
									{
										this.Out.WriteLine(rs.Count);
										foreach (string r in rs)
										{
											Console.WriteLine(r);
										}
									}
									else
									{
										this.Out.WriteLine(c.ToString());
									}
								}
								catch (Exception ex)
								{
									this.Out.WriteLine((-3).ToString() + ":" + ex.Message);
								}
							}
						}
						else
						{
							this.Out.WriteLine((-1).ToString() + ":" + error);
						}
					}
				}
				else
				{
					// Runs the whole stored script once. The parser writes any parse error itself
					// and returns -1.
					return this.mi.Execute(this.mn);
				}
			}
			catch (Exception ex)
			{
				this.Out.WriteLine("Exception: " + ex.Message);
				return -3;
			}
			finally
			{
				if(this.mj!=null) this.mj.CloseAll();
			}
		}
		/// <summary>
		/// Parses and runs this engine's stored script again in a fresh engine that shares the same
		/// provider. argN placeholders resolve against pArguments, and only the command types in
		/// pSupportedCmdTypes are allowed. pErrorLine is set to the one-based line of the failing
		/// command, or to -1.
		/// </summary>
		public int ExecuteDirectly(List<string> pArguments,
			ScriptCmdTypeEnum pSupportedCmdTypes,
			out bool pRequiresFullRebuild,
			out string pMessage,
			out int pErrorLine)
		{
			pRequiresFullRebuild = false;
			if (!mp)
			{
				pErrorLine = -1;
				pMessage = "The Mirilix Script Engine trial has expired";
				return -4;
			}

			// A separate engine keeps this engine's parser arguments unchanged. It is neither
			// debug nor interactive, and its script stack starts empty.
			ScriptEngine se = new ScriptEngine(this.mj);
			int ci = -1;
			List<ASCmd> cmds=null;
			try
			{
				pMessage = string.Empty;
				se.ScriptParser.UpdateArguments(pArguments);
				if(se.ScriptParser.TryParse(this.mn,
					pSupportedCmdTypes,
					out cmds,
					out pRequiresFullRebuild,
					out pMessage,
					out pErrorLine))
				{			
					try
					{
						int r = se.ScriptParser.ExecuteAllCommands(cmds,out ci);
						if (r == 0)
						{
							pMessage = Properties.Resources.StrSuccess;
						}
						else
						{
							// ci is the index of the command whose Run returned false. Its start
							// offset is mapped to a zero-based line, and 1 is added for display.
							if (ci > -1 && ci < cmds.Count)
							{
								ASCmd c = cmds[ci];
								pErrorLine = this.TransformLocation(c.Location) +1;
								pMessage = Properties.Resources.StrFailed + " Ln " + pErrorLine + " : " + c.ToString();
							}
							else
							{
								pErrorLine = -1;
								pMessage = Properties.Resources.StrScriptFailed;
							}
						}
						return r;
					}
					finally
					{
						// The provider is shared, so this also closes the documents this engine
						// had open.
						se.CloseAll();
					}
				}
				else return -1;
			}
			catch (Exception ex)
			{
				pErrorLine = -1;

				// ci is an out parameter and is updated in place. If a command throws, ci still
				// holds that command's index. If the throw happens during parsing, ci stays -1 and
				// the generic message is used.
				if (cmds != null && ci > -1 && ci<cmds.Count)
				{
					ASCmd c = cmds[ci];
					pErrorLine = this.TransformLocation(c.Location) +1;
					pMessage = Properties.Resources.StrFailed + " Ln " + pErrorLine + " : " + c.CmdName + "() " + ex.Message;
				}
				else
				{
					pErrorLine = -1;
					pMessage = Properties.Resources.StrScriptFailed + " : " + ex.Message;
				}
				return -3;
			}
		}
		/// <summary>
		/// Counts the newlines in the first cmdLoc characters of the script to get a zero-based
		/// line number. Example: for "A()\nB()" and location 4, the fourth character is '\n', so
		/// the result is 1.
		/// </summary>
		private int TransformLocation(int cmdLoc)
		{
			int line = 0;
			if (cmdLoc > 0)
			{
				foreach (char c in this.mn)
				{
					cmdLoc--;
					if (c == '\n')
					{
						line++;
					}
					if (cmdLoc <= 0)
					{
						break;
					}
				}
			}
			return line;
		}
		/// <summary>
		/// Throws when the provider has no active document. ActiveDocumentOrNull is the form that
		/// returns null in that case.
		/// </summary>
		public Document ActiveDocument
		{
			get
			{
				Document doc = this.mj.ActiveDocument;
				if (doc == null)
				{
					throw new Exception("No Active Document");
				}
				return doc;
			}
		}
		public Document ActiveDocumentOrNull
		{
			get { return this.mj.ActiveDocument; }
		}
		/// <summary>
		/// Default document: 8.5 by 11, one blank page.
		/// </summary>
		internal Document NewDocument()
		{
			return this.NewDocument(8.5f,11f,1,Page.PageStyleEnum.Blank);
		}
		internal Document NewDocument(float pWidth,float pHeight)
		{
			return this.NewDocument(pWidth, pHeight, 1, Page.PageStyleEnum.Blank);
		}
		internal Document NewDocument(float pWidth, float pHeight, int pPageCnt)
		{
			return this.NewDocument(pWidth, pHeight, pPageCnt, Page.PageStyleEnum.Blank);
		}
		internal Document NewDocument(float pWidth, float pHeight, int pPageCnt, Page.PageStyleEnum pPageStyle)
		{
			return this.mj.New(pWidth, pHeight, pPageCnt, pPageStyle);
		}
		internal Document OpenDocument(string pInFile)
		{
			return this.mj.Open(pInFile);
		}
		internal Document OpenDocument(string pInFile, string pOpenPassword)
		{
			return this.mj.Open(pInFile, pOpenPassword);
		}
		internal bool Save(string pOutFile, Document.SaveTypeEnum pSaveType)
		{
			return this.mj.Save(pOutFile, pSaveType);
		}
		internal bool Save(Document.SaveTypeEnum pSaveType)
		{
			return this.mj.Save(pSaveType);
		}
		internal bool SaveAsPDFA(string pOutFile)
		{
			return this.mj.SaveAsPDFA(pOutFile);
		}
		internal bool SaveAsPDFA()
		{
			return this.mj.SaveAsPDFA();
		}
		internal void Close()
		{
			this.mj.Close();
		}
		internal void CloseAll()
		{
			this.mj.CloseAll();
		}
		internal void Stamp(Document pFile, string pFileToStampWith, AnnotationBRXStamp.StampOriginEnum pFileCorner, float pPageRotationAdjustDegrees, float pPageStart, float pPageEnd, float pXOffset, float pYOffset, BlendModeEnum pTransparencyBlendMode, List<int> pSelectedPages, bool pShouldCopyIntentToAnnot)
		{
			this.mj.Stamp(pFile, pFileToStampWith, pFileCorner, pPageRotationAdjustDegrees, pPageStart, pPageEnd, pXOffset, pYOffset, pTransparencyBlendMode, pSelectedPages, pShouldCopyIntentToAnnot);
		}
		/// <summary>
		/// Names are lowercased, so the check ignores case. The method throws if the name is
		/// already on the stack, which stops a script from being entered again while it is still
		/// running.
		/// </summary>
		internal void PushScript(string pFileName)
		{
			pFileName=pFileName.ToLower();

			if (this.mk.Contains(pFileName))
			{
				throw new Exception("Script infinite loop detected!");
			}
			this.mk.Push(pFileName);			
		}
		/// <summary>
		/// Popping an empty stack does nothing, so extra PopScript calls are harmless.
		/// </summary>
		internal void PopScript()
		{
			if (this.mk.Count > 0)
			{
				this.mk.Pop();
			}
		}
	}
}
