/*
 * Builds a PDF reference manual for the script commands and saves it to a file. The manual has a
 * cover page, introduction text chosen by the documentation type, and one entry per command that
 * passes the type filter. A cursor (_Offset) moves down the current page (_Page), and all drawing
 * goes into one content builder (_PCB) per page. SetPage must flush that builder before NewPage
 * replaces it. After the body is written, the code goes back to the cover page and fills in a
 * table of contents with page numbers, dotted leaders, bookmarks and links. It then turns
 * %%-marked words into hyperlinks to matching sections and adds page headers and footers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Script.Commands;
using DradeZa;
using DradeZa.PDFGraphics;
using Mirilix.Fonts;
using DradeZa.Actions;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Core.Graphics;
using DradeZa.Outlines;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;
using DradeZa.HeaderFooter;

namespace Mirilix.Script
{
   /// <summary>
   /// Single-use worker. Only the static Generate creates it, because the private constructor and
   /// the mutable layout state are tied to one document.
   /// </summary>
   public class ScriptDocumentationGenerator
   {
      /// <summary>
      /// One underline segment under a cross-reference word. Segments are collected while text is
      /// drawn and stroked later, outside the text object.
      /// </summary>
      private class ScriptLine
      {
         private BBPointF _Start;
         private BBPointF _End;

         public ScriptLine(BBPointF pStart, BBPointF pEnd)
         {
            _Start = pStart;
            _End = pEnd;
         }

         public BBPointF Start
         {
            get { return _Start; }
         }

         public BBPointF End
         {
            get { return _End; }
         }
      }

      /// <summary>
      /// A link area recorded while text is drawn. The annotation is only created at the end, when
      /// the target section has a GoTo action.
      /// </summary>
      private class ScriptHyperlink
      {
         private BBRectangleF _Rect;
         private Page _Page;
         private string _Target;

         public ScriptHyperlink(BBRectangleF pRect, Page pPage, string pTarget)
         {
            _Rect = pRect;
            _Page = pPage;
            _Target = pTarget;
         }

         public BBRectangleF Rect
         {
            get { return _Rect; }
         }

         public Page Page
         {
            get { return _Page; }
         }

         public string Target
         {
            get { return _Target; }
         }
      }

      /// <summary>
      /// A table-of-contents entry: a subtitle or command header, the page and y position to jump
      /// to, and its nested entries.
      /// </summary>
      private class ScriptSection
      {
         private string _Title;
         private float _YOffset;
         private Page _Page;
         /// <summary>
         /// Captured when the entry is created, before table-of-contents pages are inserted after
         /// the cover. WriteSection adds the number of those pages to get the printed page number.
         /// </summary>
         private int _InitialPageIndex;
         private List<ScriptSection> _Children;
         private AAction _AAction;

         public ScriptSection(string pTitle, float pOffset, Page pPage)
         {
            _Title = pTitle;
            _YOffset = pOffset;
            _Page = pPage;
            _InitialPageIndex = _Page.Index;
            _Children = new List<ScriptSection>();
            _AAction = null;
         }

         public string Title
         {
            get { return _Title; }
         }

         public float YOffset
         {
            get { return _YOffset; }
         }

         public Page Page
         {
            get { return _Page; }
         }

         public int InitialPageIndex
         {
            get { return _InitialPageIndex; }
         }

         public List<ScriptSection> Children
         {
            get { return _Children; }
         }

         /// <summary>
         /// Stays null until WriteSection builds the GoTo action. The hyperlink pass in DoWork
         /// reads it, so that pass must run after WriteSection.
         /// </summary>
         public AAction AAction
         {
            get { return _AAction; }
            internal set { _AAction = value; }
         }

         public void AddChild(ScriptSection pSection)
         {
            _Children.Add(pSection);
         }

         /// <summary>
         /// Counts this entry plus all its descendants, recursively. A subtitle with 3 commands
         /// under it gives 4, one line per table-of-contents row.
         /// </summary>
         public int Count
         {
            get
            {
               int c = 1;

               foreach (ScriptSection ss in _Children)
               {
                  c += ss.Count;
               }

               return c;
            }
         }
      }

      private ScriptDocumentationType _DocumentationType;
      private float _PageWidth;
      private float _PageHeight;
      private Documents _Documents;
      private Document _Doc;
      /// <summary>
      /// Page being drawn on; SetPage sets it to null, so drawing between SetPage and NewPage has
      /// no page.
      /// </summary>
      private Page _Page;
      /// <summary>
      /// Index of the last inserted page. NewPage pre-increments it, so it starts at -1 to make the
      /// first page index 0.
      /// </summary>
      private int _PageLocation;
      private bool _FontsInit;
      private PDFFontItem _FontRegular;
      private string _FontRegularRes;
      private PDFFontItem _FontBold;
      private string _FontBoldRes;
      private PDFFontItem _FontItalic;
      private string _FontItalicRes;
      private PDFFontItem _FontItalicBold;
      private string _FontItalicBoldRes;
      /// <summary>
      /// Content builder for the current page; NewPage replaces it, so unflushed content is lost if
      /// SetPage is not called first.
      /// </summary>
      private PDFContentBuilder _PCB;
      /// <summary>
      /// True only while the table of contents resumes on the cover page, so SetPage appends rather
      /// than replaces the cover's existing content.
      /// </summary>
      private bool _AppendContentStream;
      /// <summary>
      /// Baseline y of the next line in PDF points from the page bottom. It counts down from 720,
      /// and a page break happens below 72.
      /// </summary>
      private float _Offset;
      private string _Title;
      private string _DocVersion;
      private string _DocAppliesto;
      private List<ScriptSection> _ScriptSections;
      private List<ScriptHyperlink> _ScriptHyperlinks;
      /// <summary>
      /// Most recent subtitle; command headers become its children.
      /// </summary>
      private ScriptSection _CommandsSection;
      /// <summary>
      /// Cover page and the y position where its text ended; the table of contents starts from
      /// here.
      /// </summary>
      private Page _RealPage;
      private float _RealOffset;

      /// <summary>
      /// Creates a new document, writes everything, saves it, and always closes it in the finally
      /// block, even when writing or saving throws.
      /// </summary>
      public static void Generate(ScriptDocumentationType pDocumentationType, string pFileName)
      {
         Documents docs = new Documents();
         Document doc = docs.CreateNewDocument();

         try
         {
            ScriptDocumentationGenerator worker = new ScriptDocumentationGenerator(pDocumentationType, docs, doc);

            worker.DoWork();

            doc.SaveAs(pFileName, Document.SaveTypeEnum.None, -1);
         }
         finally
         {
            docs.Close(doc, false);
         }
      }

      /// <summary>
      /// 612 by 792 points is 8.5 by 11 inches at 72 points per inch. Title and version strings
      /// depend on the documentation type. A type without a case leaves them null.
      /// </summary>
      private ScriptDocumentationGenerator(ScriptDocumentationType pDocumentationType, Documents pDocuments, Document pDoc)
      {
         _DocumentationType = pDocumentationType;
         _PageWidth = 612;
         _PageHeight = 792;
         _Documents = pDocuments;
         _Doc = pDoc;
         _Page = null;
         _PageLocation = -1;
         _FontsInit = false;
         _FontRegular = null;
         _FontRegularRes = null;
         _PCB = null;
         _AppendContentStream = false;
         _Offset = 0.0f;

         switch( _DocumentationType )
         {
            case ScriptDocumentationType.Full:
               _Title = "Mirilix Script Reference";
               _DocAppliesto = "Mirilix Q® and Mirilix Revu® eXtreme®";
               _DocVersion = "2.0.8";
               break;
            case ScriptDocumentationType.WatchedFolder:
               _Title = "Mirilix Q Watched Folder Script Reference";
               _DocAppliesto = "Mirilix Q®";
               _DocVersion = "1.0.8";
               break;
            case ScriptDocumentationType.Revu:
               _Title = "Mirilix Revu eXtreme Script Reference";
               _DocAppliesto = "Mirilix Revu® eXtreme®";
               _DocVersion = "1.0.6";
               break;
         }

         _ScriptSections = new List<ScriptDocumentationGenerator.ScriptSection>();
         _ScriptHyperlinks = new List<ScriptHyperlink>();
         _CommandsSection = null;
         _RealPage = null;
         _RealOffset = 0;
      }

      /// <summary>
      /// Writes the cover, then the body, then goes back to fill the table of contents. It then
      /// resolves cross-reference links and stamps headers and footers on every page. Later steps
      /// depend on state that earlier steps leave behind.
      /// </summary>
      private void DoWork()
      {
         _Doc.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Title, _Title);
         _Doc.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Author, "Mirilix Software, Inc.");
         _Doc.DocumentInfo.SetCustomInfo("Version", _DocVersion);

         // Page index 0 is the cover.
         NewPage();

         WriteTitle(_Title);
         WriteTitle(string.Format("Version {0}", _DocVersion));

         Linefeed(10);

         // The published line uses today's date formatted with the full month name.
         WriteText(string.Format("Mirilix Software, Inc.\r\nPublished {0}\r\nApplies to {1}", DateTime.Today.ToString("MMMM dd, yyyy"), _DocAppliesto), 10);

         Linefeed(10);

         WriteText("This document is for informational purposes only and is provided by Mirilix Software, Inc.  The accuracy of the information is not guaranteed as Mirilix products and corresponding reference documents continually evolve to adapt to market conditions.  Mirilix makes no warranties, express or implied, as to the information in this document.  No portion of this document can be reproduced, distributed, archived or transmitted in any form, by any means (electronic, mechanical, photocopying, recording, or otherwise), for any purpose, without the express written permission of Mirilix Software, Inc.  Further, Mirilix may have patents, patent applications, copyrights, trademarks, or other intellectual property covering the subject matter included in this document.  Furnishing this document does not provide any license to these patents, trademarks, copyrights or other intellectual property.  Any rights must be expressly provided in a written and authorized license agreement.\r\n\r\n© " + DateTime.Today.Year.ToString() + " Mirilix Software, Inc.  All rights reserved. Mirilix, Revu, Mirilix Q, Mirilix Pushbutton Plus, Mirilix Lite, and Mirilix Pushbutton PDF are either registered trademarks or trademarks of Mirilix Software, Inc. in the United States and other countries.  All other trademarks are the property of their respective owners.", 8);
         // Must be captured before SetPage, which clears _Page.
         _RealPage = _Page;
         _RealOffset = _Offset;

         // The cover's content so far is written with SetContentStream. The table of contents
         // later appends to it.
         SetPage();

         // The body starts on a fresh page after the cover.
         NewPage();

         switch( _DocumentationType )
         {
            case ScriptDocumentationType.Full:
               WriteSubTitle("Introduction");
               Linefeed(12);
               WriteText("Mirilix Scripts can be run from the command with the tool ScriptEngine.exe which can be found as part of the installation. Scripts can either be run directly from the command line, or they may be defined in a script file. The standard extension for a script file is bci. \r\n\r\nThe Script Engine maintains a stack of PDF files. The topmost file in the stack is considered active. Most operations work off of the active document. Opening a file places it at the top of the stack, closing a file removes it from the top of the stack.\r\n\r\nFinally for debugging purposes you may specify a –d parameter which will output verbose logs to the console.", 12);
               WriteSubTitle("Interactive Mode");
               Linefeed(12);
               WriteText("The Script Engine can be run in two modes, normal, and interactive. Historically the scripting engine in the normal mode would exit immediately after running a script. In order to accomplish tasks where return values need to be consumed before execution could continue, the engine would need to be run several times, opening and closing the file repeatedly which is inefficient. Also, the few commands that did return values were not consistent, and it was difficult to handle errors on a per command basis.\r\n\r\nThe interactive mode solves these problems. In the interactive mode, the scripting engine does not immediately exit. It waits for commands on standard in, and then writes a response on standard out consistently and reliably. After executing a command, the engine will continue to listen on standard in until it receives 'exit'.\r\n\r\nThe Script Engine can be started in the interactive mode by supplying a -i command line argument. The response always starts with a numeric code, and may have additional data based on that code.\r\n\r\nWhen the return code is 0 or greater it indicates both success and the count of return values. The return values are written one per line as strings on standard out. If the code is 0, indicating a count of zero, no additional lines are written on standard out.\r\n\r\nIf the code is less than 0 then an error occurred. The code is followed by a colon and then a description of the error. The possible codes are as follows:\r\n\r\n-1 = Parse Error\r\n-2 = Command Failed\r\n-3 = Exception\r\n-4 = Software not Registered\r\n\r\nFor example: -2:Invalid Page style\r\n\r\nThis error indicates that the command failed, and then the description indicates exact problem that was encountered.\r\n\r\nThroughout the documentation, commands may refer to having return values. Those that do will return their values as described above when in interactive mode. When not in interactive mode newer commands will still follow the same return pattern, however, for backwards compatibility some older commands may return the values differently.", 12);
               WriteSubTitle("Syntax");
               Linefeed(12);
               WriteText("Mirilix Scripts are a series of commands that are single word identifiers followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\nFor example:\r\n\r\nScriptEngine.exe Script('myscript.bci')\r\n\r\nIn this example 'Script' is the %%Script%% command which would then run the commands listed in the file 'myscript.bci', which is a parameter.\r\n\r\nThere are several different types in Mirilix Script:\r\n\r\nBool: Boolean values (true or false)\r\nNumber: Either an Integer or  Real (1, 3.5, 0.2 …)\r\nString: Quoted list of characters (\"document.pdf\" …) (the escape character is |)\r\nName: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\nColor: A special string that represents a color that is either a name such as \"Black\" or \"Red\", or a hex string such as \"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\nDictionary: A special string that represents a set of key/value pairs. The syntax is as follows: {\"Key1\":\"Value1\",\"Key2\":\"Value2\"}\r\nDate: A special string that represents an ISO 8601 compliant date in UTC. The format is YYYY-MM-DDThh:mm:ss\r\n\r\nAdditionally comments may be added by using the '%' character. Any characters following the comment character will be ignored until a new line character is encountered.\r\n\r\nSpecial Note about Strings\r\nWhen commands are run directly from the command line, not from within a script file, the single quote is recommended to encapsulate strings. Otherwise the quote characters need to be escaped. Additionally, the entire script should be quoted.\r\n\r\nFor example:\r\nScriptEngine.exe \"Open('c:\\Test Folder\\test.pdf') Flatten() Save('c:\\Test Folder\\flattened.pdf') Close()\"", 12);
               WriteSubTitle("Markups");
               Linefeed(12);
               WriteText("There are commands that return and accept string dictionaries containing key/value pairs of markup properties. The following keys are supported by those commands:\r\n\r\ntype = The type of markup such as square or polygon\r\npage = The page index that the markup occurs on\r\nauthor = The author of the markup\r\nsubject = The subject of the markup\r\ncomment = The comment of the markup\r\ncolor = The color of the markup\r\ncolorfill = The fill color of the markup\r\ncolortext = The text color of the markup\r\nopacity = The opacity of the markup from 0 to 1\r\nopacityfill = The fill opacity of the markup from 0 to 1\r\nrotation = The rotation of the markup in degrees from 0 to 360\r\nparent = The markup id of the markup's parent. Needed to understand the parent/child relationship of grouped markups\r\ngrouped = Boolean value indicating if the markup is grouped\r\nstatus = The status of the markup, valid states are \"Accepted\", \"Rejected\", \"Cancelled\", \"Completed\", and \"None\"\r\nchecked = Boolean value indicating that the markup is checked or unchecked\r\nlocked = Boolean value indicating that the markup is locked or unlocked\r\ndatecreated = The creation date of the markup\r\ndatemodified = The modified date of the markup\r\nlinewidth = The width of the line in points where 72 points equals 1 inch. For most markups the range is 0 to 12.\r\nlinestyle = The style of the line, valid styles are \"solid\", \"dashed1\", \"dashed2\", \"dashed3\", \"dashed4\", \"dashed5\", \"dashed6\", \"cloudy1\", and \"cloudy2\"\r\nx = The x coordinate of the markup in points where 72 points equals 1 inch\r\ny = The y coordinate of the markup in points where 72 points equals 1 inch\r\nwidth = The width of the markup in points where 72 points equals 1 inch\r\nheight = The height of the markup in points where 72 points equals 1 inch\r\nspace = The space defined in the PDF that the markup resides in (read-only)\r\nlayer = The layer that the markup is assigned to (read-only)", 12);
               WriteSubTitle("Example");
               Linefeed(12);
               WriteText("This following example will run a script named myscript.bci, which will open a PDF file, import markups, flatten the markups, and then save and close the file.\r\n\r\nScriptEngine.exe Script('myscript.bci')\r\n\r\nWhere myscript.bci contains:\r\n\r\nOpen(\"c:\\source.pdf\")\r\nImport(\"c:\\user.bax\")\r\nFlatten()\r\nSave(\"c:\\output.pdf\")\r\nClose()\"", 12);
               break;
            case ScriptDocumentationType.WatchedFolder:
               WriteSubTitle("Introduction");
               Linefeed(12);
               WriteText("The Watched Folders in Mirilix Q support a subset of the scripting commands that provide batch capabilites for processing PDF files. When processing files in the Watched Folders, Mirilix Q automatically handles the opening, saving, and closing of the PDF files taking into account the source and destintation folders already associated with the Watched Folders. Therefore, Watched Folder scripts are very simple, and in many times only one line.\r\n\r\nWatched Folder scripts are created from within the Mirilix Q Manager.", 12);
               WriteSubTitle("Syntax");
               Linefeed(12);
               WriteText("Mirilix Scripts are a series of commands that are single word identifiers followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\nFor example:\r\n\r\nSetPDFSecurity(\"abacadabra\", 193)\r\n\r\nIn this example the PDF file being processed would have PDF Security applied such that only printing and copying are allowed. \r\n\r\nThere are seveal different types in Mirilix Script:\r\n\r\nBool: Boolean values (true or false)\r\nNumber: Either an Integer or  Real (1, 3.5, 0.2 …)\r\nString: Quoted list of characters (\"document.pdf\" ...) (the escape character is |)\r\nName: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\nColor: A special string that represents a Color that is either a Color name such as \"Black\" or \"Red\", or a hex string such as \r\n\"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\n\r\nAdditionally comments may be added by using the '%' character. Any characters following the command character will be ignored until a new line character is encountered.", 12);
               break;
            case ScriptDocumentationType.Revu:
               WriteSubTitle("Introduction");
               Linefeed(12);
               WriteText("Scripting is integrated into Mirilix Revu eXtreme. Revu manages the files that the scripts will act on. Scripts can be run on the active document, or in batch mode. Revu will automatically open, save, and close the PDF files depending on the mode, and whether or not the script is set to commit changes. \r\n\r\nA major advantage of scripting within Revu is that a script can be assigned to a toolbar button. When pushed the script is run on the active document. Some commands are only available when running Scripts from within Revu; E-mail is such a command. For example a script could be written that stamps, flattens, and launches an e-mail with the PDF attached.", 12);
               WriteSubTitle("Syntax");
               Linefeed(12);
               WriteText("Mirilix Scripts are a series of commands that are single word identifiers followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\nFor example:\r\n\r\nSetPDFSecurity(\"abacadabra\", 193)\r\n\r\nIn this example the PDF file being processed would have PDF Security applied such that only printing and copying are allowed. \r\n\r\nThere are seveal different types in Mirilix Script:\r\n\r\nBool: Boolean values (true or false)\r\nNumber: Either an Integer or  Real (1, 3.5, 0.2 …)\r\nString: Quoted list of characters (\"document.pdf\" ...) (the escape character is |)\r\nName: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\nColor: A special string that represents a Color that is either a Color name such as \"Black\" or \"Red\", or a hex string such as \r\n\"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\n\r\nAdditionally comments may be added by using the '%' character. Any characters following the command character will be ignored until a new line character is encountered.", 12);
               break;
         }

         // This subtitle becomes _CommandsSection, so every command header below nests under it in
         // the table of contents.
         WriteSubTitle("Commands");

         // Commands are listed alphabetically by their dictionary key.
         List<string> cmds = new List<string>(ASCmd.CommandList.Keys);

         cmds.Sort();

         foreach ( string cmd in cmds )
         {
            HelpSCmd hsc = ASCmd.CommandList[cmd];

            // Each nested condition only applies to its own documentation type. A Full manual
            // keeps commands flagged Normal, a WatchedFolder manual keeps those flagged
            // WatchedFolder, and a Revu manual keeps those flagged Revu. A command flagged only
            // WatchedFolder therefore appears only in the WatchedFolder manual.
            if(_DocumentationType != ScriptDocumentationType.Full || 
               (hsc.CommandType  & ScriptCmdTypeEnum.Normal ) == ScriptCmdTypeEnum.Normal)
            {
               if(_DocumentationType != ScriptDocumentationType.WatchedFolder || 
               (hsc.CommandType  & ScriptCmdTypeEnum.WatchedFolder) == ScriptCmdTypeEnum.WatchedFolder)
               {
                  if(_DocumentationType != ScriptDocumentationType.Revu || 
                  (hsc.CommandType  & ScriptCmdTypeEnum.Revu) == ScriptCmdTypeEnum.Revu)
                  {
                     WriteHeader(hsc.CommandName);

                     WriteDescription("Description");

                     string desc = hsc.Description;

                     // Real line breaks in the stored description are dropped. The two-character
                     // text \r is then turned into a break, so "A\rB" on two source lines becomes
                     // one break between A and B.
                     desc = desc.Replace("\r", string.Empty);
                     desc = desc.Replace("\n", string.Empty);
                     desc = desc.Replace(@"\r", "\r");

                     WriteText(desc, 10);

                     WriteDescription("Parameters");

                     List<HelpSCmdParam> parms = hsc.Parameters;

                     // An empty parameter list prints "None" rather than omitting the section.
                     if(parms.Count == 0)
                        WriteText("None", 10);
                     else
                     {
                        foreach(HelpSCmdParam parm in parms)
                        {
                           // Builds the bold label's tail, such as "[Number, Optional, ...]:
                           // text". Both integer and float types print as Number, and any other
                           // type prints its enum name.
                           StringBuilder sb = new StringBuilder();

                           sb.Append("[");

                           string type;

                           switch(parm.ParamType)
                           {
                              case SCmdParamType.NumberInt:
                              case SCmdParamType.NumberFloat:
                                 type = "Number";
                                 break;
                              default:
                                 type = parm.ParamType.ToString();
                                 break;
                           }

                           sb.Append(type);

                           if(parm.Optional)
                              sb.Append(", Optional");

                           if(parm.HasMultiples)
                              sb.Append(", ...");

                           sb.Append("]: ");

                           sb.Append(parm.Description);

                           // The parameter name goes in bold as the label. The rest wraps with a
                           // hanging indent after it.
                           WriteText(parm.Name + " ", sb.ToString(), 10);
                        }
                     }

                     // The Example heading is written only when at least one example exists.
                     List<HelpSCmdExample> examples = hsc.Examples;

                     if(examples.Count > 0)
                     {
                        WriteDescription("Example");

                        foreach(HelpSCmdExample example in examples)
                        {
                           WriteText(example.Example, 10);
                        }
                     }
                  }
               }
            }
         }

         // Flushes the last body page.
         SetPage();

         _Page = _RealPage;
         _Offset = _RealOffset;

         Linefeed(12);

         // Total number of table-of-contents rows, one per section at any depth.
         int count = this.Count;

         int numPages = 0;
         float yOffset = _Offset;

         // Dry run of WriteSection's layout, 13.8 points per row, to find how many extra pages the
         // table of contents will insert after the cover before any row is drawn. Every row's
         // printed page number depends on that count.
         for(int x = 0; x < count; x++)
         {
            yOffset -= 13.8f;

            if(yOffset < 72)
            {
               numPages++;
               yOffset = _PageHeight - 72;
               // The first line on the new page is also taken off, as in WriteSection. The simulated
               // count must match what WriteSection does, or printed page numbers will be off.
               yOffset -= 13.8f;
            }
         }

         // NewPage inserts right after this index, so table-of-contents pages go directly after
         // the cover and push the body pages down.
         _PageLocation = _Page.Index;

         _AppendContentStream = true;

         // The cover's first builder was already flushed, so a new builder collects the
         // table-of-contents content. Its dotted dash pattern draws the leaders.
         _PCB = new PDFContentBuilder();
         _PCB.SetFillRGB(BBColor.Black);
         _PCB.SetStrokeRGB(BBColor.Black);
         _PCB.SetDashPattern(new float[] { 1, 2 }, 0);

         // Top-level bookmark root; WriteSection nests child bookmarks under the entry it creates.
         Outline ol = _Doc.DocCatalog.CreateOutline();

         foreach(ScriptSection ss in _ScriptSections)
         {
            // Top-level rows start at x 54; children indent by 18 each level.
            WriteSection(ss, 54, numPages, ol);
         }

         // Flushes the last table-of-contents page. A new page created mid-table resets the append
         // flag, so later pages use SetContentStream.
         SetPage();

         // Runs after WriteSection because only then does each section have its GoTo action.
         foreach(ScriptHyperlink shl in _ScriptHyperlinks)
         {
            // Looks up the section by exact title text. A token with no matching title gets no
            // link, though its underline was already drawn.
            ScriptSection ss = GetSection(shl.Target);

            if(ss != null)
            {
               shl.Page.Annotations.Load(false);

               AnnotationHyperlink hl = shl.Page.Annotations.Add(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;

               hl.RectangleF = shl.Rect;
               hl.BorderWidth = 0.0f;
               // Reuses the same GoTo action that the table-of-contents row and its bookmark use.
               hl.ActionClick = ss.AAction;

               hl.Rebuild();
            }
         }

         // Header: title and version on the left, middle and right empty.
         PageHeaderFooter[] headers = new PageHeaderFooter[]
            {
               new PageHeaderFooter(_Doc, string.Format("{0} Version {1}", _Title, _DocVersion), PageHeaderFooter.PageHeaderFooterJustificationEnum.Left),
               new PageHeaderFooter(_Doc, string.Empty, PageHeaderFooter.PageHeaderFooterJustificationEnum.Middle),
               new PageHeaderFooter(_Doc, string.Empty, PageHeaderFooter.PageHeaderFooterJustificationEnum.Right)
            };

         PageHeaderFooter[] footers = new PageHeaderFooter[]
            {
               new PageHeaderFooter(_Doc, "© Mirilix Software, Inc. All rights reserved.", PageHeaderFooter.PageHeaderFooterJustificationEnum.FooterLeft),
               new PageHeaderFooter(_Doc, string.Empty, PageHeaderFooter.PageHeaderFooterJustificationEnum.HalfPageSum),
               new PageHeaderFooter(_Doc, "<<Page 1>>", PageHeaderFooter.PageHeaderFooterJustificationEnum.FooterRight)
            };

         // Margins in points: 54 on each side matches the body text x, with 36 at top and bottom.
         Margins margins = new Margins();
         margins.Left = 54;
         margins.Right = 54;
         margins.Top = 36;
         margins.Bottom = 36;

         bool bStrikeout;
         bool bUnderline;
         bool bItalic;
         // Header and footer text uses the same typeface as the body, in the regular weight.
         AFontItem font = Factory.Worker.GetFontCache().MatchFont(null, "normal", "normal", "Century Gothic", out bStrikeout, out bUnderline, out bItalic);

         int nFontSizeAdjPerAspectRatio = 0;

         // Every page index, including cover and table of contents, gets headers and footers.
         List<int> aiPages = new List<int>();

         for( int i = 0; i<_Doc.DocCatalog.Pages.Count; i++ )
         {
            aiPages.Add( i );
         }

         HeaderFooterDefaults hfDefaults = new HeaderFooterDefaults();
            
         var pageRanges = new Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem( _Doc, null, 0 );

         _Doc.AddHeaderFooters(
               headers,
               footers,
               hfDefaults,
               pageRanges.GetPageRangeData(), 
               margins,
               font,
               8,
               BBColor.Black,
               false,
               false,
               nFontSizeAdjPerAspectRatio,
               aiPages,
               null,
               null
         );
      }

      /// <summary>
      /// Depth-first search of all sections in order. With duplicate titles, the first one found
      /// wins.
      /// </summary>
      private ScriptSection GetSection(string pTarget)
      {
         foreach(ScriptSection ss in _ScriptSections)
         {
            ScriptSection ss2 = GetSection(ss, pTarget);

            if(ss2 != null)
               return ss2;
         }

         return null;
      }

      /// <summary>
      /// Pre-order: checks this node's title first, then its children in insertion order.
      /// </summary>
      private ScriptSection GetSection(ScriptSection pSuperSection, string pTarget)
      {
         if(pSuperSection.Title == pTarget)
            return pSuperSection;

         else
         {
            foreach(ScriptSection ss in pSuperSection.Children)
            {
               ScriptSection ss2 = GetSection(ss, pTarget);

               if(ss2 != null)
                  return ss2;
            }

            return null;
         }
      }

      /// <summary>
      /// Draws one table-of-contents row: title at pXOffset, page number ending at x 558 and a
      /// dotted leader between them. It adds a clickable area over the row, a bookmark, and the
      /// GoTo action on the section, then recurses into children.
      /// </summary>
      private void WriteSection(ScriptSection pSection, float pXOffset, int pNumPages, Outline pOutline)
      {
         // 13.8 is 12-point text at 1.15 line spacing; the dry run in DoWork uses the same step.
         _Offset -= 13.8f;

         if(_Offset < 72)
         {
            SetPage();
            NewPage();

            _Offset -= 13.8f;
         }

         _PCB.BeginText();

         // Example: a section created on body page index 1, with 1 table-of-contents page
         // inserted, prints as page 3.
         string page = (pSection.InitialPageIndex + pNumPages + 1).ToString();

         // Width in points of the string at 12 point, used to fit the leader between title and
         // number.
         float wid1 = FontRenderer.MeasureStringWidth(_FontRegular.Font, pSection.Title, 12) * 12;
         float wid2 = FontRenderer.MeasureStringWidth(_FontRegular.Font, page, 12) * 12;

         // Leader starts 2 points after the title and stops 2 points before the number.
         float lineStart = pXOffset + wid1 + 2;
         float lineEnd = _PageWidth - 54 - wid2 - 2;

         _PCB.SetTextFont(_FontRegularRes, 12);
         _PCB.TextStartLine(pXOffset, _Offset);
         _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(pSection.Title));

         // Relative move from the title's start. Starting at 54 with a number 12 wide, it moves
         // 492 to x 546, so the number ends at the 558 right margin.
         _PCB.TextStartLine((_PageWidth - 54) - pXOffset - wid2, 0);
         _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(page));

         _PCB.EndText();

         // Drawn after EndText, using the builder's dotted dash pattern.
         _PCB.MoveTo(lineStart, _Offset);
         _PCB.LineTo(lineEnd, _Offset);
         _PCB.Stroke();

         #region hyperlinking

         // Font descent is in thousandths of an em, scaled to 12 point. It is usually negative, so
         // the rectangle begins below the baseline.
         float descent = ((float)_FontRegular.Descent / 1000) * 12;

         // Covers the whole row from the indent to the right margin, one line tall.
         BBRectangleF hlRect = new BBRectangleF(pXOffset, _Offset + descent, (_PageWidth - 54) - pXOffset, 13.8f);

         AnnotationHyperlink hl = _Page.Annotations.Add(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;

         ActionGoTo aa = AAction.CreateAction(_Doc, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
         // Jumps to the section's page at its stored y, fitting the page width.
         aa.EditFitH(pSection.Page, pSection.YOffset);
         pSection.AAction = aa;

         hl.RectangleF = hlRect;
         hl.BorderWidth = 0;
         hl.ActionClick = aa;

         hl.Rebuild();

         // Bookmark text includes the page number.
         OutlineItem oi = pOutline.AddChild(pSection.Title + " " + page, aa);

         foreach(ScriptSection ss in pSection.Children)
         {
            WriteSection(ss, pXOffset + 18, pNumPages, oi);
         }

         #endregion
      }

      /// <summary>
      /// Total rows across all top-level sections and their descendants.
      /// </summary>
      private int Count
      {
         get
         {
            int count = 0;

            foreach(ScriptSection ss in _ScriptSections)
            {
               count += ss.Count;
            }

            return count;
         }
      }

      /// <summary>
      /// Centered 18-point title line; a page break drops only one line again on the fresh page.
      /// </summary>
      private void WriteTitle(string pHeader)
      {
         // 20.7 is 18 times the 1.15 line spacing.
         _Offset -= 20.7f;

         if(_Offset < 72)
         {
            SetPage();
            NewPage();

            _Offset -= 20.7f;
         }

         _PCB.BeginText();

         float wid = FontRenderer.MeasureStringWidth(_FontRegular.Font, pHeader, 18) * 18;

         // Centers within the 504 points between the two 54-point margins.
         float offset = ((_PageWidth - 54 - 54) - wid) / 2;

         _PCB.SetTextFont(_FontBoldRes, 18);
         _PCB.TextStartLine(54 + offset, _Offset);
         _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(pHeader));

         _PCB.EndText();
      }

      /// <summary>
      /// Moves the cursor down one line for the given font size, without drawing.
      /// </summary>
      private void Linefeed(float pLineHeight)
      {
         _Offset -= (pLineHeight * 1.15f);
      }

      /// <summary>
      /// Draws a 16-point bold subtitle and registers it as a top-level table-of-contents section
      /// and the current parent for command headers.
      /// </summary>
      private void WriteSubTitle(string pSubTitle)
      {
         // Two 16-point lines (18.4 each) give space above the subtitle. At a page top only one
         // line is taken.
         _Offset -= 36.8f;

         if(_Offset < 72)
         {
            SetPage();
            NewPage();

            _Offset -= 18.4f;
         }

         _PCB.BeginText();
         _PCB.SetTextFont(_FontBoldRes, 16);

         // Jump target is one line above the baseline, so the link shows the subtitle's top rather
         // than cutting it.
         _CommandsSection = new ScriptSection(pSubTitle, _Offset + 18.4f, _Page);
         _ScriptSections.Add(_CommandsSection);

         _PCB.TextStartLine(54, _Offset);
         _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(pSubTitle));
         _PCB.EndText();
      }

      /// <summary>
      /// Draws a 14-point bold italic command header and adds it as a child of the current
      /// subtitle.
      /// </summary>
      private void WriteHeader(string pSubTitle)
      {
         string header = pSubTitle;

         // Two 14-point lines (16.1 each); at a page top only one line.
         _Offset -= 32.2f;

         if(_Offset < 72)
         {
            SetPage();
            NewPage();

            _Offset -= 16.1f;
         }

         // Without a preceding subtitle, the header is drawn but gets no table-of-contents entry.
         if(_CommandsSection != null)
         {
            // Jump target sits 13.8 points above the baseline.
            ScriptSection ss = new ScriptSection(pSubTitle, _Offset + 13.8f, _Page);
            _CommandsSection.AddChild(ss);
         }

         _PCB.BeginText();
         _PCB.SetTextFont(_FontItalicBoldRes, 14);
         _PCB.TextStartLine(54, _Offset);
         _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(header));
         _PCB.EndText();
      }

      /// <summary>
      /// 12-point italic label such as Description or Parameters. It is spaced two lines down, or
      /// one line at a fresh page top.
      /// </summary>
      private void WriteDescription(string pDescription)
      {
         _Offset -= 27.6f;

         if(_Offset < 72)
         {
            SetPage();
            NewPage();

            _Offset -= 13.8f;
         }

         _PCB.BeginText();
         _PCB.SetTextFont(_FontItalicRes, 12);
         _PCB.TextStartLine(54, _Offset);
         _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(pDescription));
         _PCB.EndText();
      }

      /// <summary>
      /// Plain paragraph with no bold label.
      /// </summary>
      private void WriteText(string pText, float pFontSize)
      {
         WriteText(string.Empty, pText, pFontSize);
      }

      /// <summary>
      /// Draws a wrapped paragraph, optionally led by a bold label, with later lines indented 9
      /// points. Text between %% markers is underlined, and its area is recorded for a later
      /// hyperlink. Page breaks can occur before the label or between lines.
      /// </summary>
      private void WriteText(string pFormatting, string pText, float pFontSize)
      {
         // Curly quotes and ellipsis are replaced with plain ASCII forms before WinAnsi encoding.
         pText = pText.Replace('“', '"');
         pText = pText.Replace('”', '"');
         pText = pText.Replace("…", "...");
         // Each line break becomes a single CR before wrapping.
         pText = pText.Replace("\r\n", "\r");

         _PCB.BeginText();

         // First line's baseline; later lines step down inside the loop.
         _Offset -= (pFontSize * 1.15f);

         _PCB.TextStartLine(54, _Offset);

         float formatWidth = 0;

         // Only the label path checks for a page break here, before drawing the bold label.
         if(!string.IsNullOrEmpty(pFormatting))
         {
            if(_Offset < 72)
            {
               _PCB.EndText();
               SetPage();
               NewPage();

               _Offset -= (pFontSize * 1.15f);

               _PCB.BeginText();
               _PCB.SetTextFont(_FontBoldRes, pFontSize);
               _PCB.TextStartLine(54, _Offset);
            }
            else
            {
               _PCB.SetTextFont(_FontBoldRes, pFontSize);
            }

            // Label width offsets the first wrapped line so body text starts right after it.
            formatWidth = FontRenderer.MeasureStringWidth(_FontBold.Font, pFormatting, (int)pFontSize) * pFontSize;

            _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(pFormatting));
         }

         // Hanging indent of 9 points applies only when a label exists.
         float indent = formatWidth > 0 ? 9 : 0;

         List<string> lines;
         List<bool> altLines;
         List<PDFContentBuilder.WordWrapToken> tokens;

         // Later lines are 495 points wide starting at x 63. The first line starts formatWidth
         // minus 9 into that frame. With a 40-point label, the first line has 464 points from x 94
         // to 558. Tokens come from %% pairs.
         _PCB.WordWrap(
            pText,
            _FontRegular,
            pFontSize,
            (_PageWidth - 54 - 54) - indent,
            formatWidth - indent,
            "%%",
            out lines,
            out altLines,
            out tokens);

         _PCB.SetTextFont(_FontRegularRes, pFontSize);

         List<ScriptLine> lns = new List<ScriptLine>();

         #region write out all the printable words
         // One iteration per wrapped line; the first line uses the offset already set above.
         for(int i = 0; i < lines.Count; i++)
         {
            string text = lines[i].Trim();

            if(i > 0)
               _Offset -= (pFontSize * 1.15f);

            // On a page break, pending underlines belong to the old page's builder, so they are
            // stroked before SetPage. NewPage then discards that builder.
            if(_Offset < 72)
            {
               _PCB.EndText();

               if(lns.Count > 0)
               {
                  _PCB.Push();
                  _PCB.SetDashPattern(new float[0], 0);

                  _PCB.SetLineWidth(pFontSize * 0.05f);

                  foreach(ScriptLine sl in lns)
                  {
                     _PCB.MoveTo(sl.Start);
                     _PCB.LineTo(sl.End);
                  }

                  _PCB.Stroke();
                  _PCB.Pop();

                  lns.Clear();
               }

               SetPage();
               NewPage();

               _Offset -= (pFontSize * 1.15f);

               _PCB.BeginText();
               _PCB.SetTextFont(_FontRegularRes, pFontSize);
               // Absolute restart on the new page. Continuation lines of a labelled paragraph keep
               // the 9-point hanging indent.
               _PCB.TextStartLine(54 + (i > 0 && formatWidth > 0 ? 9 : 0), _Offset);
            }

            _PCB.TextShow(CharCatalog.EncodeStringWinAnsi(text));

            // Moves down one line and applies the hanging indent once. Indent is reset to zero
            // after the first line, so the token x for later lines adds the hanging indent itself.
            _PCB.TextStartLine(indent, -(pFontSize * 1.15f));
            indent = 0;

            // Scans every token for each line. Each token on this line gets a link area and an
            // underline segment at its wrapped position.
            foreach(PDFContentBuilder.WordWrapToken w in tokens)
            {
               if(w.Line == i)
               {
                  float descent = ((float)_FontRegular.Descent / 1000) * pFontSize;

                  float x;

                  // First-line token x is relative to the label's end. Later lines are relative to
                  // the hanging-indent start.
                  if(w.Line == 0)
                  {
                     x = w.X + 54 + formatWidth;
                  }
                  else
                  {
                     x = w.X + 54 + (formatWidth > 0 ? 9 : 0);
                  }

                  // Bottom of the link area is the descent line below the baseline.
                  float y = _Offset + descent;

                  BBRectangleF r = new BBRectangleF(x, y, w.Width, pFontSize * 1.15f);

                  ScriptHyperlink hl = new ScriptHyperlink(r, _Page, w.Token);

                  _ScriptHyperlinks.Add(hl);

                  // Half the stroke width, so the underline's lower edge rests on the descent
                  // line. At 10 point the width is 0.5 and the shift is 0.25.
                  float offset = pFontSize * 0.05f / 2;

                  // Recorded with the current _Page, so a link stays on the page where the word
                  // was drawn.
                  lns.Add(new ScriptLine(new BBPointF(x, y + offset), new BBPointF(x + w.Width, y + offset)));
               }
            }
         }
         #endregion

         // Path drawing must happen outside the BT/ET text object, so underlines are stroked after
         // it ends.
         _PCB.EndText();

         // Solid underlines at 5% of the font size. Push and Pop restore the builder's dotted
         // pattern that table-of-contents leaders rely on.
         if(lns.Count > 0)
         {
            _PCB.Push();
            _PCB.SetDashPattern(new float[0], 0);

            _PCB.SetLineWidth(pFontSize * 0.05f);

            foreach(ScriptLine sl in lns)
            {
               _PCB.MoveTo(sl.Start);
               _PCB.LineTo(sl.End);
            }

            _PCB.Stroke();
            _PCB.Pop();

            lns.Clear();
         }
      }

      /// <summary>
      /// Inserts a page after _PageLocation, makes it current, binds fonts, gives it a fresh
      /// builder and resets the cursor to the top margin.
      /// </summary>
      private void NewPage()
      {
         // Size is given in inches: 612/72 is 8.5 and 792/72 is 11.
         _Doc.DocCatalog.Pages.Insert(++_PageLocation, _PageWidth / 72, _PageHeight / 72, 1, Page.PageStyleEnum.OnePageContinuous);

         _Page = _Doc.DocCatalog.Pages[_PageLocation];

         // Annotations are loaded so WriteSection and WriteText can add hyperlinks to this page.
         _Page.Annotations.Load(false);

         // Only the first page embeds the four font variants. Later pages reuse the same font
         // items and get their own resource names, which the Res fields are updated to.
         if(_FontsInit)
         {
            _Page.ReuseFont(_FontRegular, out _FontRegularRes);
            _Page.ReuseFont(_FontBold, out _FontBoldRes);
            _Page.ReuseFont(_FontItalic, out _FontItalicRes);
            _Page.ReuseFont(_FontItalicBold, out _FontItalicBoldRes);
         }
         else
         {
            bool bStrikeoutTest;
            bool bUnderlineTest;
            bool bItalicTest;
            AFontItem font = Factory.Worker.GetFontCache().MatchFont(null, "normal", "normal", "Century Gothic", out bStrikeoutTest, out bUnderlineTest, out bItalicTest);
            _FontRegular = _Page.EmbedFont(font);
            _FontRegularRes = _FontRegular.ResourceName;

            font = Factory.Worker.GetFontCache().MatchFont(null, "normal", "bold", "Century Gothic", out bStrikeoutTest, out bUnderlineTest, out bItalicTest);
            _FontBold = _Page.EmbedFont(font);
            _FontBoldRes = _FontBold.ResourceName;

            font = Factory.Worker.GetFontCache().MatchFont(null, "italic", "normal", "Century Gothic", out bStrikeoutTest, out bUnderlineTest, out bItalicTest);
            _FontItalic = _Page.EmbedFont(font);
            _FontItalicRes = _FontItalic.ResourceName;

            font = Factory.Worker.GetFontCache().MatchFont(null, "italic", "bold", "Century Gothic", out bStrikeoutTest, out bUnderlineTest, out bItalicTest);
            _FontItalicBold = _Page.EmbedFont(font);
            _FontItalicBoldRes = _FontItalicBold.ResourceName;

            _FontsInit = true;
         }

         // Each page gets its own builder with black fill and stroke and a dotted 1-on, 2-off dash
         // used by leaders.
         _PCB = new PDFContentBuilder();
         _PCB.SetFillRGB(BBColor.Black);
         _PCB.SetStrokeRGB(BBColor.Black);
         _PCB.SetDashPattern(new float[] { 1, 2 }, 0);

         // 720 leaves a 72-point top margin.
         _Offset = _PageHeight - 72;
      }

      /// <summary>
      /// Writes the current builder into the current page, then clears the page and the append
      /// flag. Any drawing before the next NewPage has no target page.
      /// </summary>
      private void SetPage()
      {
         // Appending keeps content already on the page; otherwise the page's content is replaced.
         if(_AppendContentStream)
            _Page.AppendPCB(_PCB);
         else
            _Page.SetContentStream(_PCB);

         _Page = null;
         _AppendContentStream = false;
      }
   }
}
