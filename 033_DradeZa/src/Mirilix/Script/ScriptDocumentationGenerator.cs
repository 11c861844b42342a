/*
 * Generates a PDF reference manual for the script commands and saves it to a file. The manual has
 * a cover page, introductory sections chosen by documentation type, and one subsection per command
 * taken from ASCmd.CommandList. Layout runs top-down on a shared cursor, mY, in PDF points
 * measured up from the page bottom. Every writer lowers mY and starts a new page through the
 * EndPage/NewPage pair when the cursor falls below a 72-point bottom margin. While writing,
 * section positions and %%Name%% link tokens are collected; once the body is done, a table of
 * contents is appended after the cover text, the links are resolved against the sections, and
 * headers and footers are stamped on every page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Script.Commands;
using DradeZa.PDFGraphics;


namespace Mirilix.Script
{
  public class ScriptDocumentationGenerator
  {
    /// <summary>
    /// Endpoints of one underline stroke. It is queued while a text object is open and stroked once
    /// the text object has been closed.
    /// </summary>
    private class ScriptLine
    {
      private PointF mStart;
      private PointF mEnd;
      public ScriptLine(PointF pStart, PointF pEnd)
      {
        mStart = pStart;
        mEnd = pEnd;
      }

      public PointF Start { get { return mStart; } }
      public PointF End { get { return mEnd; } }
    }

    /// <summary>
    /// A link rectangle found while wrapping a paragraph, held with its page and target title. It
    /// becomes an annotation only after the table of contents has created the GoTo action for each
    /// section.
    /// </summary>
    private class ScriptHyperlink
    {
      private RectangleF mRect;
      private Page mPage;
      private string mTarget;

      public ScriptHyperlink(RectangleF pRect, Page pPage, string pTarget)
      {
        mRect = pRect;
        mPage = pPage;
        mTarget = pTarget;
      }

      public RectangleF Rect { get { return mRect; } }
      public Page Page { get { return mPage; } }
      public string Target { get { return mTarget; } }
    }

    /// <summary>
    /// One table-of-contents node: a section heading or a command subsection, its page and the Y it
    /// scrolls to. AAction stays null until WriteTOCEntry assigns the GoTo action that body
    /// hyperlinks then reuse.
    /// </summary>
    private class ScriptSection
    {
      private string mTitle;
      private float mYOffset;
      private Page mPage;
      private int mInitialPageIndex;
      private List<ScriptSection> mChildren;
      private PDF.Actions.AAction mAction;

      public ScriptSection(string pTitle, float pOffset, Page pPage)
      {
        mTitle = pTitle;
        mYOffset = pOffset;
        mPage = pPage;
        // The page index is captured when the section is created. The printed page number is later
        // built from this value plus the number of extra pages the table of contents inserts.
        mInitialPageIndex = mPage.Index;
        mChildren = new List<ScriptSection>();
        mAction = null;
      }

      public string Title { get { return mTitle; } }
      public float YOffset { get { return mYOffset; } }
      public Page Page { get { return mPage; } }
      public int InitialPageIndex { get { return mInitialPageIndex; } }
      public List<ScriptSection> Children { get { return mChildren; } }
      public PDF.Actions.AAction AAction { get { return mAction; } internal set { mAction = value; } }

      public void AddChild(ScriptSection pSection)
      {
        mChildren.Add(pSection);
      }

      /// <summary>
      /// Counts this node and all of its descendants recursively. For example, a section with two
      /// childless children gives 1 + 1 + 1 = 3. SectionCount uses this to size the table of
      /// contents before drawing it.
      /// </summary>
      public Int32 Count
      {
        get
        {
          int lCount = 1;
          foreach (ScriptSection lChild in mChildren)
          {
            lCount += lChild.Count;
          }
          return lCount;
        }
      }
    }

    private ScriptDocumentationType mDocumentationType;
    private float mPageWidth;
    private float mPageHeight;

    /// <summary>
    /// The font cache of mDocuments supplies the embedded fonts, and the header/footer font is
    /// matched from the same cache.
    /// </summary>
    private Documents mDocuments;
    private Document mDocument;
    /// <summary>
    /// The page that currently receives content. EndPage sets it to null, so any write between
    /// EndPage and the next NewPage would fail.
    /// </summary>
    private Page mPage;
    /// <summary>
    /// Index of the last inserted page. NewPage pre-increments it, so the next page lands directly
    /// after this one.
    /// </summary>
    private int mPageIndex;
    /// <summary>
    /// False until the first NewPage has embedded the four font variants. Later pages reuse those
    /// fonts instead of embedding them again.
    /// </summary>
    private bool mFontsEmbedded;

    private PDF.Fonts.Cache.FontItem.PDFFontItem mNormalFont;
    /// <summary>
    /// Resource names can differ from page to page. NewPage refreshes every name field for each
    /// page, and all text-font calls go through these fields.
    /// </summary>
    private string mNormalFontName;

    private PDF.Fonts.Cache.FontItem.PDFFontItem mBoldFont;
    private string mBoldFontName;

    private PDF.Fonts.Cache.FontItem.PDFFontItem mItalicFont;
    private string mItalicFontName;

    private PDF.Fonts.Cache.FontItem.PDFFontItem mBoldItalicFont;
    private string mBoldItalicFontName;

    /// <summary>
    /// Content builder for the current page. Its operators only reach the page when EndPage writes
    /// them out.
    /// </summary>
    private PDFContentBuilder mBuilder;
    /// <summary>
    /// When true, EndPage appends the builder to the page's existing content instead of replacing
    /// it. This is used only for the table-of-contents page, which already holds the cover text.
    /// </summary>
    private bool mAppendContent;
    /// <summary>
    /// Vertical cursor in points. NewPage sets it to 720 (792 minus a 72-point top margin), and
    /// each writer lowers it by the font size times 1.15 per line.
    /// </summary>
    private float mY;

    /// <summary>
    /// Entry point. It creates a document, fills it and publishes it to pFileName. The finally
    /// block closes the document whether Build or SaveAs throws.
    /// </summary>
    public static void Generate(ScriptDocumentationType pDocumentationType, String pFileName)
    {
      Documents lDocuments = new Documents();
      Document lDoc = lDocuments.CreateNewDocument();

      try
      {
        ScriptDocumentationGenerator lGenerator = new ScriptDocumentationGenerator(pDocumentationType, lDocuments, lDoc);
        lGenerator.Build();

        lDoc.SaveAs(pFileName, Document.SaveTypeEnum.Publish, -1);
      }
      finally
      {
        lDocuments.Close(lDoc, false);
      }
    }

    private ScriptDocumentationGenerator(ScriptDocumentationType pDocumentationType, Documents pDocuments, Document pDoc)
    {
      mDocumentationType = pDocumentationType;
      // Page size in points: 612 by 792. NewPage divides these values by 72, giving 8.5 by 11
      // inches.
      mPageWidth = 612;
      mPageHeight = 792;

      mDocuments = pDocuments;
      mDocument = pDoc;
      mPage = null;
      // Starting at -1 makes the first NewPage insert at index 0.
      mPageIndex = -1;
      mFontsEmbedded = false;

      mNormalFont = null;
      mNormalFontName = null;

      mBuilder = null;
      mAppendContent = false;
      mY = 0;

      // Selects the title, product line and version text for each documentation type. Any other
      // enum value leaves these strings null.
      switch (mDocumentationType)
      {
        case ScriptDocumentationType.Full:
          mTitle = "Mirilix Script Reference";
          mAppliesTo = "Mirilix Q® and Mirilix Revu® eXtreme®";
          mVersion = "2.0.7";
          break;
        case ScriptDocumentationType.WatchedFolder:
          mTitle = "Mirilix Q Watched Folder Script Reference";
          mAppliesTo = "Mirilix Q®";
          mVersion = "1.0.7";
          break;
        case ScriptDocumentationType.Revu:
          mTitle = "Mirilix Revu eXtreme Script Reference";
          mAppliesTo = "Mirilix Revu® eXtreme®";
          mVersion = "1.0.5";
          break;
      }

      // These lists start empty. WriteSection and WriteParagraph fill them, and Build reads them
      // after the body has been written.
      mSections = new List<ScriptSection>();
      mHyperlinks = new List<ScriptHyperlink>();
      mCurrentSection = null;
      mTOCPage = null;
      mTOCY = 0;
    }

    private String mTitle;
    private String mVersion;
    private String mAppliesTo;

    /// <summary>
    /// Writes the whole document in a fixed order. The body pages come first so that every
    /// section's page is known. The table of contents is drawn afterwards on the cover page, and
    /// hyperlinks are wired last because they reuse the GoTo actions the table of contents creates.
    /// </summary>
    private void Build()
    {
      mDocument.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Title, mTitle);
      mDocument.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Author, "Mirilix Software, Inc.");
      mDocument.DocumentInfo.SetCustomInfo("Version", mVersion);

      // NewPage must run before any writer, because it embeds the fonts and creates mBuilder.
      NewPage();

      WriteTitle(mTitle);
      WriteTitle(String.Format("Version {0}", mVersion));

      AddSpace(10);
      // The stamped date is the current date, with the month written as a name.
      WriteParagraph(String.Format("Mirilix Software, Inc.\r\nPublished {0}\r\nApplies to {1}", DateTime.Today.ToString("MMMM dd, yyyy"), mAppliesTo), 10);

      AddSpace(10);
      WriteParagraph(String.Format("This document is for informational purposes only and is provided by Mirilix Software, Inc.  The accuracy of the information is not guaranteed as Mirilix products and corresponding reference documents continually evolve to adapt to market conditions.  Mirilix makes no warranties, express or implied, as to the information in this document.  No portion of this document can be reproduced, distributed, archived or transmitted in any form, by any means (electronic, mechanical, photocopying, recording, or otherwise), for any purpose, without the express written permission of Mirilix Software, Inc.  Further, Mirilix may have patents, patent applications, copyrights, trademarks, or other intellectual property covering the subject matter included in this document.  Furnishing this document does not provide any license to these patents, trademarks, copyrights or other intellectual property.  Any rights must be expressly provided in a written and authorized license agreement.\r\n\r\n© {0} Mirilix Software, Inc.  All rights reserved. Mirilix, Revu, Mirilix Q, Mirilix Pushbutton Plus, Mirilix Lite, and Mirilix Pushbutton PDF are either registered trademarks or trademarks of Mirilix Software, Inc. in the United States and other countries.  All other trademarks are the property of their respective owners.", DateTime.Today.Year.ToString()), 8);

      // Records where the cover text ends. Table-of-contents entries are later appended from this
      // point on the same page.
      mTOCPage = mPage;
      mTOCY = mY;

      EndPage();
      // The body starts on a fresh page, so the cover page keeps its remaining space for the table
      // of contents.
      NewPage();

      switch (mDocumentationType)
      {
        case ScriptDocumentationType.Full:
          {
            #region FULL

            WriteSection("Introduction");
            AddSpace(12);
            // Writes the text at 12 points. The %%...%% markers in these texts are link tokens:
            // WordWrap reports them, and they become underlined links to the section or command
            // with that exact title.
            WriteParagraph("Mirilix Scripts can be run from the command with the tool ScriptEngine.exe which can " +
                "be found as part of the installation. Scripts can either be run directly from the " +
                "command line, or they may be defined in a script file. The standard extension for a script " +
                "file is bci. \r\n\r\n" +
                "The Script Engine maintains a stack of PDF files. The topmost file in the stack is considered " +
                "active. Most operations work off of the active document. Opening a file places it at the top of the " +
                "stack, closing a file removes it from the top of the stack.\r\n\r\n" +
                "Finally for debugging purposes you may specify a –d parameter which will output verbose logs to the console.", 12);

            WriteSection("Interactive Mode");
            AddSpace(12);
            WriteParagraph("The Script Engine can be run in two modes, normal, and interactive. Historically the scripting engine " +
                "in the normal mode would exit immediately after running a script. " +
                "In order to accomplish tasks where return values need to be consumed before execution could continue, " +
                "the engine would need to be " +
                "run several times, opening and closing the file repeatedly which is inefficient. Also, the few " +
                "commands that did return " +
                "values were not consistent, and it was difficult to handle errors on a per command basis.\r\n\r\n" +
                "The interactive mode solves these problems. In the interactive mode, the scripting engine does not immediately exit. " +
                "It waits for commands on standard in, and then writes a response on standard out consistently and reliably. " +
                "After executing a command, the engine will continue to listen on standard in until it receives 'exit'.\r\n\r\n" +
                "The Script Engine can be started in the interactive mode by supplying a -i command line argument. " +
                "The response always starts with a numeric code, and may have additional data based on that code.\r\n\r\n" +
                "When the return code is 0 or greater it indicates both success and the count of return values. The return values are " +
                "written one per line as strings on standard out. If the code is 0, indicating a count of zero, no additional lines are written on standard " +
                "out.\r\n\r\n" +
                "If the code is less than 0 then an error occurred. The code is followed by a colon and then a description of the error. " +
                "The possible codes are as follows:\r\n\r\n" +
                "-1 = Parse Error\r\n" +
                "-2 = Command Failed\r\n" +
                "-3 = Exception\r\n" +
                "-4 = Software not Registered\r\n\r\n" +
                "For example: -2:Invalid Page style\r\n\r\n" +
                "This error indicates that the command failed, and then the description indicates exact problem that was encountered.\r\n\r\n" +
                "Throughout the documentation, commands may refer to having return values. Those that do will return their values as described " +
                "above when in interactive mode. When not in interactive mode newer commands will still follow the same return pattern, however, " +
                "for backwards compatibility some older commands may return the values differently.", 12);

            WriteSection("Syntax");
            AddSpace(12);
            WriteParagraph("Mirilix Scripts are a series of commands that are single word identifiers " +
                "followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\n" +
                "For example:\r\n\r\n" +
                "ScriptEngine.exe Script(\"myscript.bci\")\r\n\r\n" +
                "In this example 'Script' is the %%Script%% command which would then run the commands listed in the file " +
                "\"myscript.bci\", which is a parameter.\r\n\r\n" +
                "There are several different types in Mirilix Script:\r\n\r\n" +
                "Bool: Boolean values (true or false)\r\n" +
                "Number: Either an Integer or  Real (1, 3.5, 0.2 …)\r\n" +
                "String: Quoted list of characters (\"document.pdf\" …) (the escape character is |)\r\n" +
                "Name: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\n" +
                "Color: A special string that represents a color that is either a name such as \"Black\" or \"Red\", or a hex string " +
                "such as \"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\n" +
                "Dictionary: A special string that represents a set of key/value pairs. The syntax is as follows: {\"Key1\":\"Value1\",\"Key2\":\"Value2\"}\r\n" +
                "Date: A special string that represents an ISO 8601 compliant date in UTC. The format is YYYY-MM-DDThh:mm:ss\r\n\r\n" +
                "Additionally comments may be added by using the '%' character. Any characters following the comment character " +
                "will be ignored until a new line character is encountered.\r\n\r\n" +
                "Special Note about Strings\r\n" +
                "When commands are run directly from the command line, not from within a script file, the single quote is recommended to encapsulate strings. " +
                "Otherwise the quote characters need to be escaped. Additionally, the entire script should be quoted.\r\n\r\n" +
                "For example:\r\n" +
                "ScriptEngine.exe \"Open('c:\\Test Folder\\test.pdf') Flatten() Save('c:\\Test Folder\\flattened.pdf') Close()\"", 12);

            WriteSection("Markups");
            AddSpace(12);
            WriteParagraph("There are commands that return and accept string dictionaries containing key/value pairs of markup properties. " +
                "The following keys are supported by those commands:\r\n\r\n" +
                "type = The type of markup such as square or polygon\r\n" +
                "page = The page index that the markup occurs on\r\n" +
                "author = The author of the markup\r\n" +
                "subject = The subject of the markup\r\n" +
                "comment = The comment of the markup\r\n" +
                "color = The color of the markup\r\n" +
                "colorfill = The fill color of the markup\r\n" +
                "colortext = The text color of the markup\r\n" +
                "opacity = The opacity of the markup from 0 to 1\r\n" +
                "opacityfill = The fill opacity of the markup from 0 to 1\r\n" +
                "rotation = The rotation of the markup in degrees from 0 to 360\r\n" +
                "parent = The markup id of the markup's parent. Needed to understand the parent/child relationship of grouped markups\r\n" +
                "grouped = Boolean value indicating if the markup is grouped\r\n" +
                "status = The status of the markup, valid states are \"Accepted\", \"Rejected\", \"Cancelled\", \"Completed\", and \"None\"\r\n" +
                "checked = Boolean value indicating that the markup is checked or unchecked\r\n" +
                "locked = Boolean value indicating that the markup is locked or unlocked\r\n" +
                "datecreated = The creation date of the markup\r\n" +
                "datemodified = The modified date of the markup\r\n" +
                "linewidth = The width of the line in points where 72 points equals 1 inch. For most markups the range is 0 to 12.\r\n" +
                "linestyle = The style of the line, valid styles are \"solid\", \"dashed1\", \"dashed2\", \"dashed3\", \"dashed4\", \"dashed5\", " +
                "\"dashed6\", \"cloudy1\", and \"cloudy2\"\r\n" +
                "x = The x coordinate of the markup in points where 72 points equals 1 inch\r\n" +
                "y = The y coordinate of the markup in points where 72 points equals 1 inch\r\n" +
                "width = The width of the markup in points where 72 points equals 1 inch\r\n" +
                "height = The height of the markup in points where 72 points equals 1 inch\r\n" +
                "space = The space defined in the PDF that the markup resides in (read-only)\r\n" +
                "layer = The layer that the markup is assigned to (read-only)", 12);

            WriteSection("Example");
            AddSpace(12);
            WriteParagraph("This following example will run a script named myscript.bci, which will open a PDF file, import markups, flatten the markups, " +
                "and then save and close the file.\r\n\r\n" +
                "ScriptEngine.exe Script('myscript.bci')\r\n\r\n" +
                "Where myscript.bci contains:\r\n\r\n" +
                "Open(\"c:\\source.pdf\")\r\n" +
                "Import(\"c:\\user.bax\")\r\n" +
                "Flatten()\r\n" +
                "Save(\"c:\\output.pdf\")\r\n" +
                "Close()\"", 12);

            #endregion
            break;
          }

        case ScriptDocumentationType.WatchedFolder:
          {
            #region Watched Folder

            WriteSection("Introduction");
            AddSpace(12);
            WriteParagraph("The Watched Folders in Mirilix Q support a subset of the scripting commands that provide batch capabilites for " +
              "processing PDF files. When processing files in the Watched Folders, Mirilix Q automatically handles the opening, saving, " +
              "and closing of the PDF files taking into account the source and destintation folders already associated with the Watched " +
              "Folders. Therefore, Watched Folder scripts are very simple, and in many times only one line.\r\n\r\n" +
              "Watched Folder scripts are created from within the Mirilix Q Manager.", 12);

            WriteSection("Syntax");
            AddSpace(12);
            WriteParagraph("Mirilix Scripts are a series of commands that are single word identifiers " +
              "followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\n" +
              "For example:\r\n\r\n" +
              "SetPDFSecurity(\"abacadabra\", 193)\r\n\r\n" +
              "In this example the PDF file being processed would have PDF Security applied such that only printing and copying are allowed. " +
              "\r\n\r\n" +
              "There are seveal different types in Mirilix Script:\r\n\r\n" +
              "Bool: Boolean values (true or false)\r\n" +
              "Number: Either an Integer or  Real (1, 3.5, 0.2 …)\r\n" +
              "String: Quoted list of characters (\"document.pdf\" ...) (the escape character is |)\r\n" +
              "Name: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\n" +
              "Color: A special string that represents a Color that is either a Color name such as \"Black\" or \"Red\", or a hex string such as \r\n" +
              "\"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\n\r\n" +
              "Additionally comments may be added by using the '%' character. Any characters following the command character will be " +
              "ignored until a new line character is encountered.", 12);

            #endregion
            break;
          }

        case ScriptDocumentationType.Revu:
          {
            #region Revu

            WriteSection("Introduction");
            AddSpace(12);
            WriteParagraph("Scripting is integrated into Mirilix Revu eXtreme. Revu manages the files that the scripts will act on. Scripts can be run on the active " +
              "document, or in batch mode. Revu will automatically open, save, and close the PDF files depending on the mode, and whether or not the " +
              "script is set to commit changes. \r\n\r\n" +
              "A major advantage of scripting within Revu is that a script can be assigned to a toolbar button. When pushed the script is run on the " +
              "active document. Some commands are only available when running Scripts from within Revu; E-mail is such a command. For example a script " +
              "could be written that stamps, flattens, and launches an e-mail with the PDF attached.", 12);

            WriteSection("Syntax");
            AddSpace(12);
            WriteParagraph("Mirilix Scripts are a series of commands that are single word identifiers " +
              "followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\n" +
              "For example:\r\n\r\n" +
              "SetPDFSecurity(\"abacadabra\", 193)\r\n\r\n" +
              "In this example the PDF file being processed would have PDF Security applied such that only printing and copying are allowed. " +
              "\r\n\r\n" +
              "There are seveal different types in Mirilix Script:\r\n\r\n" +
              "Bool: Boolean values (true or false)\r\n" +
              "Number: Either an Integer or  Real (1, 3.5, 0.2 …)\r\n" +
              "String: Quoted list of characters (\"document.pdf\" ...) (the escape character is |)\r\n" +
              "Name: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\n" +
              "Color: A special string that represents a Color that is either a Color name such as \"Black\" or \"Red\", or a hex string such as \r\n" +
              "\"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\n\r\n" +
              "Additionally comments may be added by using the '%' character. Any characters following the command character will be " +
              "ignored until a new line character is encountered.", 12);

            #endregion
            break;
          }
      }

      // The Commands section becomes mCurrentSection, so every command subsection below is nested
      // under it in the table of contents and the outline.
      WriteSection("Commands");
      {
        // Command names are copied and sorted with the default string comparer, so the manual
        // lists commands alphabetically whatever order the dictionary has.
        List<String> lCommands = new List<String>(ASCmd.CommandList.Keys);
        lCommands.Sort();

        foreach (String lCommand in lCommands)
        {
          HelpSCmd lCmd = ASCmd.CommandList[lCommand];

          // A command is included only if its CommandType has the flag bit of the requested
          // documentation type. The three checks are independent, so a command with several flags
          // appears in several manuals.
          if (mDocumentationType == ScriptDocumentationType.Full && (lCmd.CommandType & ScriptCmdTypeEnum.Normal) != ScriptCmdTypeEnum.Normal)
          {
            continue;
          }

          if (mDocumentationType == ScriptDocumentationType.WatchedFolder && (lCmd.CommandType & ScriptCmdTypeEnum.WatchedFolder) != ScriptCmdTypeEnum.WatchedFolder)
          {
            continue;
          }

          if (mDocumentationType == ScriptDocumentationType.Revu && (lCmd.CommandType & ScriptCmdTypeEnum.Revu) != ScriptCmdTypeEnum.Revu)
          {
            continue;
          }

          // The command name becomes a child section, and %%Name%% tokens elsewhere link to it by
          // that name.
          WriteSubSection(lCmd.CommandName);
          WriteHeading("Description");

          String lDescription = lCmd.Description;
          // Real CR and LF characters in a description are removed first. Only the two-character
          // escape backslash-r is then turned into a line break. For example, a stored text
          // "A\r\rB" prints as A, a blank line, and B.
          lDescription = lDescription.Replace("\r", String.Empty);
          lDescription = lDescription.Replace("\n", String.Empty);
          lDescription = lDescription.Replace("\\r", "\r");
          WriteParagraph(lDescription, 10);

          WriteHeading("Parameters");

          List<HelpSCmdParam> lParams = lCmd.Parameters;
          if (lParams.Count == 0)
          {
            WriteParagraph("None", 10);
          }
          else
          {
            foreach (HelpSCmdParam lParam in lParams)
            {
              // Builds a bracketed type label such as "[Number, Optional, ...]: text". NumberInt
              // and NumberFloat both print as Number, and every other type prints by its enum
              // name.
              var lBuilder = new System.Text.StringBuilder();

              lBuilder.Append("[");
              switch (lParam.ParamType)
              {
                case SCmdParamType.NumberInt:
                case SCmdParamType.NumberFloat:
                  lBuilder.Append("Number");
                  break;
                default:
                  lBuilder.Append(lParam.ParamType);
                  break;
              }

              if (lParam.IsOptional)
              {
                lBuilder.Append(", Optional");
              }

              if (lParam.IsRepeating)
              {
                lBuilder.Append(", ...");
              }
              lBuilder.Append("]: ");

              lBuilder.Append(lParam.Description);

              // The parameter name plus a space is passed as the bold lead-in, so any wrapped
              // lines of the parameter text get a 9-point hanging indent.
              WriteParagraph(lParam.Name + " ", lBuilder.ToString(), 10);
            }
          }

          List<HelpSCmdExample> lExamples = lCmd.Examples;
          if (lExamples.Count > 0)
          {
            WriteHeading("Example");
            foreach (HelpSCmdExample lExample in lExamples)
            {
              WriteParagraph(lExample.Example, 10);
            }
          }
        }
      }

      // Flushes the last body page. After this, mPage is null until it is reassigned from
      // mTOCPage.
      EndPage();

      // Returns to the cover page and the cursor saved after the cover text, so the table of
      // contents continues below it.
      mPage = mTOCPage;
      mY = mTOCY;

      AddSpace(12);

      // Simulates the table-of-contents layout before drawing it, to learn how many extra pages it
      // will insert ahead of the body. Those pages shift body page numbers, so the printed numbers
      // must include them.
      int lSectionsCount = SectionCount;

      int lNoTOCCount = 0;
      var lTOCSpace = mY;

      // Reproduces WriteTOCEntry's spacing exactly: 13.8 points per entry, and a page break below
      // 72 that restarts at 720 minus one entry. A fresh page therefore holds 46 entries, because
      // 720 - 46 × 13.8 = 85.2, while a 47th entry would fall to 71.4.
      for (var lIndex = 0; lIndex < lSectionsCount; lIndex++)
      {
        lTOCSpace -= 12 * 1.15f;
        if (lTOCSpace < 72)
        {
          lNoTOCCount += 1;
          lTOCSpace = mPageHeight - 72;
          lTOCSpace -= 12 * 1.15f;
        }
      }

      // Setting the index to the cover page makes any overflow page from WriteTOCEntry insert
      // directly after it, ahead of the body pages.
      mPageIndex = mPage.Index;
      mAppendContent = true;
      // A new builder, combined with mAppendContent, adds the entries to the cover page without
      // discarding its text. The 1-on, 2-off dash pattern draws the dotted leaders between titles
      // and page numbers.
      mBuilder = new PDFContentBuilder();
      mBuilder.SetFillRGB(Color.Black);
      mBuilder.SetStrokeRGB(Color.Black);
      mBuilder.SetDashPattern(new Single[] { 1, 2 }, 0);

      // Top-level entries start at the 54-point left margin. Each outline item is created under
      // the outline root, or under its parent's item.
      PDF.Outlines.Outline lOutline = mDocument.DocCatalog.CreateOutline();
      foreach (ScriptSection lSection in mSections)
      {
        WriteTOCEntry(lSection, 54, lNoTOCCount, lOutline);
      }

      // Writes the last table-of-contents page, appending if it is still the cover page.
      EndPage();

      // Body links are resolved only now, because lTarget.AAction is set in WriteTOCEntry. A link
      // whose token matches no section title gets no annotation.
      foreach (ScriptHyperlink lHyperlink in mHyperlinks)
      {
        ScriptSection lTarget = FindSection(lHyperlink.Target);

        if (lTarget != null)
        {
          // Loads the page's existing annotations before adding to them. A page can already carry
          // table-of-contents links or other body links.
          lHyperlink.Page.LoadAnnotations(false);

          PDF.Annotations.AnnotationHyperlink lLink = lHyperlink.Page.AddAnnotation(PDF.Annotations.AnnotationTypeEnu.Link) as PDF.Annotations.AnnotationHyperlink;
          lLink.RectangleF = lHyperlink.Rect;
          lLink.BorderWidth = 0;
          lLink.ActionClick = lTarget.AAction;
          lLink.Rebuild();
        }
      }

      //create document wide headers, footers, and margins
      var lHeaders = new PageHeaderFooter[3];
      // Header and footer slots are left, center and right. Only the top-left header and the
      // bottom-left and bottom-right footers carry text.
      lHeaders[0] = new PageHeaderFooter(mDocument, String.Format("{0} Version {1}", mTitle, mVersion), PageHeaderFooter.PageHeaderFooterJustificationEnum.TopLeft);
      lHeaders[1] = new PageHeaderFooter(mDocument, String.Empty, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopCenter);
      lHeaders[2] = new PageHeaderFooter(mDocument, String.Empty, PageHeaderFooter.PageHeaderFooterJustificationEnum.TopRight);

      var lFooters = new PageHeaderFooter[3];
      lFooters[0] = new PageHeaderFooter(mDocument, "© Mirilix Software, Inc. All rights reserved.", PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomLeft);
      lFooters[1] = new PageHeaderFooter(mDocument, String.Empty, PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomCenter);
      lFooters[2] = new PageHeaderFooter(mDocument, "<<Page 1>>", PageHeaderFooter.PageHeaderFooterJustificationEnum.BottomRight);

      var lMargins = new Margins();
      lMargins.Left = 54;
      lMargins.Right = 54;
      lMargins.Top = 36;
      lMargins.Bottom = 36;

      // The header/footer font is matched from the same cache and family as the body font.
      var lFont = mDocuments.FontCache.MatchFont(null, "normal", "normal", "Century Gothic", out var _, out var _, out var _);
      var lRangeMode = 0;
      var lRangeIndices = new List<int>();
      // Lists every page index, including pages the table of contents inserted, so that headers
      // and footers cover the whole document.
      for (var i = 0; i < mDocument.DocCatalog.Pages.Count; i++)
        lRangeIndices.Add(i);

      var lDefaultHeaderFooters = new HeaderFooterDefaults();
      var lFauxRange = new Framework.Dialogs.PagesManagement.PageRangeDocItem(null, null, 0);
      mDocument.AddHeaderFooters(lHeaders, lFooters, lDefaultHeaderFooters, lFauxRange, lMargins, lFont, 8.0f, Color.Black, false, false, lRangeMode, lRangeIndices, null, null);
    }

    private List<ScriptSection> mSections;
    private List<ScriptHyperlink> mHyperlinks;
    private ScriptSection mCurrentSection;

    /// <summary>
    /// Searches the top-level sections in order, depth first through their children. The first
    /// exact, case-sensitive title match wins, so when two sections share a title every link goes
    /// to the earlier one.
    /// </summary>
    private ScriptSection FindSection(string pName)
    {
      foreach (ScriptSection lSection in mSections)
      {
        ScriptSection lSearch = FindSection(lSection, pName);
        if (lSearch != null)
        {
          return lSearch;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns pSection itself when its title matches. Otherwise it returns the first match found
    /// recursively among its children, or null.
    /// </summary>
    private ScriptSection FindSection(ScriptSection pSection, string pName)
    {
      if (pSection.Title == pName)
      {
        return pSection;
      }
      foreach (ScriptSection lSection in pSection.Children)
      {
        ScriptSection lSearch = FindSection(lSection, pName);
        if (lSearch != null)
        {
          return lSearch;
        }
      }
      return null;
    }

    /// <summary>
    /// Draws one table-of-contents line: the title at pIndent, a right-aligned page number, and a
    /// dotted leader between them. It also adds a clickable link and an outline item, then recurses
    /// into the children with 18 more points of indent.
    /// </summary>
    private void WriteTOCEntry(ScriptSection pSection, float pIndent, Int32 pNoTOCCount, PDF.Outlines.Outline pOutline)
    {
      //testing for spacing (does not test children or subchildren)
      mY -= 12 * 1.15f;
      if (mY < 72)
      {
        EndPage();
        NewPage();
        mY -= 12 * 1.15f;
      }

      mBuilder.BeginText();
      // The shown number is the one-based page position after the table-of-contents pages are
      // inserted. For example, a section first placed on page index 3, with one extra
      // table-of-contents page, shows 3 + 1 + 1 = 5.
      string lPageText = (pSection.InitialPageIndex + pNoTOCCount + 1).ToString();
      // The measured width is multiplied by the font size to give a width in points at 12 points.
      // The same scaling is used for the page-number width.
      float lWidthEnu = PDF.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(mNormalFont.Font, pSection.Title, 12) * 12;
      float lWidthPageEnu = PDF.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(mNormalFont.Font, lPageText, 12) * 12;
      // The leader starts 2 points after the title and stops 2 points before the page number. Both
      // numbers are right-aligned to the 54-point right margin.
      float lLeftLine = pIndent + lWidthEnu + 2;
      float lRightLine = mPageWidth - 54 - lWidthPageEnu - 2;

      mBuilder.SetTextFont(mNormalFontName, 12);
      mBuilder.TextStartLine(pIndent, mY);
      mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(pSection.Title));

      // This offset is relative to the line start at pIndent, so the page number's absolute x is
      // 612 - 54 - its width. For example, a 13-point-wide number starts at x = 545.
      mBuilder.TextStartLine(mPageWidth - 54 - pIndent - lWidthPageEnu, 0);
      mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(lPageText));
      mBuilder.EndText();

      // The leader is stroked outside the text object and uses the dotted dash pattern set on this
      // builder.
      mBuilder.MoveTo(lLeftLine, mY);
      mBuilder.LineTo(lRightLine, mY);
      mBuilder.Stroke();

      // The font descent is in thousandths of the font size. Scaling it to 12 points gives the
      // offset from the baseline to the bottom of the link rectangle.
      float lDescent = mNormalFont.Descent / 1000 * 12;
      // The link rectangle spans from the indent to the right margin and is one line tall, so the
      // whole row is clickable.
      RectangleF lRect = new RectangleF(pIndent, mY + lDescent, mPageWidth - 54 - pIndent, 12 * 1.15f);

      PDF.Annotations.AnnotationHyperlink lLink = mPage.AddAnnotation(PDF.Annotations.AnnotationTypeEnu.Link) as PDF.Annotations.AnnotationHyperlink;
      PDF.Actions.ActionGoTo lAction = PDF.Actions.AAction.CreateAction(mDocument, PDF.Actions.AAction.ActionTypeEnu.Goto) as PDF.Actions.ActionGoTo;
      // The GoTo action fits the page width and scrolls to the YOffset recorded when the heading
      // was written.
      lAction.EditFitH(pSection.Page, pSection.YOffset);
      // Stored on the section so that body hyperlinks pointing at this title reuse the same
      // action.
      pSection.AAction = lAction;

      lLink.RectangleF = lRect;
      lLink.BorderWidth = 0;
      lLink.ActionClick = lAction;
      lLink.Rebuild();

      PDF.Outlines.OutlineItem lOutlineItem = pOutline.AddChild(pSection.Title + " " + lPageText, lAction);

      foreach (ScriptSection lSection in pSection.Children)
      {
        WriteTOCEntry(lSection, pIndent + 18, pNoTOCCount, lOutlineItem);
      }
    }

    private Int32 SectionCount
    {
      get
      {
        Int32 lCount = 0;
        foreach (ScriptSection lSection in mSections)
        {
          lCount += lSection.Count;
        }
        return lCount;
      }
    }

    /// <summary>
    /// Draws an 18-point bold line centered between the 54-point margins. For example, with a
    /// measured width of 200: (612 - 108 - 200) / 2 = 152, so the text starts at x = 206.
    /// </summary>
    private void WriteTitle(string pTitle)
    {
      mY -= 18 * 1.15f;
      if (mY < 72)
      {
        EndPage();
        NewPage();
        mY -= 18 * 1.15f;
      }

      mBuilder.BeginText();

      float lWidthEnu = PDF.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(mNormalFont.Font, pTitle, 18) * 18;
      float lLeft = (mPageWidth - 54 - 54 - lWidthEnu) / 2;

      mBuilder.SetTextFont(mBoldFontName, 18);
      mBuilder.TextStartLine(54 + lLeft, mY);
      mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(pTitle));
      mBuilder.EndText();
    }

    /// <summary>
    /// Moves the cursor down without checking the page margin. The next writer's own check handles
    /// any page break.
    /// </summary>
    private void AddSpace(float pHeight)
    {
      mY -= pHeight * 1.15f;
    }

    /// <summary>
    /// Starts a top-level section: it leaves double spacing of 16 × 2.3 = 36.8 points, or only 18.4
    /// points on a fresh page. The section becomes mCurrentSection for the subsections that follow.
    /// </summary>
    private void WriteSection(string pTitle)
    {
      mY -= 16 * 2.3f;
      if (mY < 72)
      {
        EndPage();
        NewPage();
        mY -= 16 * 1.15f;
      }

      mBuilder.BeginText();
      mBuilder.SetTextFont(mBoldFontName, 16);

      // YOffset is one line above the baseline, so jumping to the section shows the heading
      // instead of cutting it off.
      ScriptSection lSection = new ScriptSection(pTitle, mY + 16 * 1.15f, mPage);
      mCurrentSection = lSection;
      mSections.Add(lSection);

      mBuilder.TextStartLine(54, mY);
      mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(pTitle));
      mBuilder.EndText();
    }

    /// <summary>
    /// Starts a child entry of mCurrentSection with 32.2 points of spacing. If no section has been
    /// written yet, the title is drawn but gets no table-of-contents entry and cannot be a link
    /// target.
    /// </summary>
    private void WriteSubSection(string pTitle)
    {
      string lTitle = pTitle;
      mY -= 14 * 2.3f;
      if (mY < 72)
      {
        EndPage();
        NewPage();
        mY -= 14 * 1.15f;
      }

      if (mCurrentSection != null)
      {
        // The scroll target is 13.8 points above the baseline, computed at 12 points even though
        // the title is set in 14 points.
        ScriptSection lSection = new ScriptSection(pTitle, mY + 12 * 1.15f, mPage);
        mCurrentSection.AddChild(lSection);
      }

      mBuilder.BeginText();
      mBuilder.SetTextFont(mBoldItalicFontName, 14);
      mBuilder.TextStartLine(54, mY);
      mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(lTitle));
      mBuilder.EndText();
    }

    /// <summary>
    /// Draws an italic 12-point label with 27.6 points of spacing. It is not recorded as a section,
    /// so it has no table-of-contents entry.
    /// </summary>
    private void WriteHeading(string pTitle)
    {
      mY -= 12 * 2.3f;
      if (mY < 72)
      {
        EndPage();
        NewPage();
        mY -= 12 * 1.15f;
      }

      mBuilder.BeginText();
      mBuilder.SetTextFont(mItalicFontName, 12);
      mBuilder.TextStartLine(54, mY);
      mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(pTitle));
      mBuilder.EndText();
    }

    private void WriteParagraph(string pText, float pSize)
    {
      WriteParagraph(String.Empty, pText, pSize);
    }

    /// <summary>
    /// Writes a word-wrapped paragraph with an optional bold lead-in. Line breaks come from
    /// WordWrap and from CR characters. %%Title%% tokens are drawn underlined and queued as
    /// hyperlinks. Any page break inside the paragraph restarts the text object on the new page.
    /// </summary>
    private void WriteParagraph(string pStart, string pParagraph, float pSize)
    {
      float lWidth = 0;

      pParagraph = pParagraph.Replace('“', '"');
      pParagraph = pParagraph.Replace('”', '"');
      pParagraph = pParagraph.Replace("…", "...");
      // Turns each CRLF into a single CR, so every line break in the paragraph is one character.
      pParagraph = pParagraph.Replace("\r\n", "\r");

      mBuilder.BeginText();
      // The first line is lowered before the text object starts. Later lines are lowered inside
      // the loop only for lIndex > 0.
      mY -= pSize * 1.15f;

      mBuilder.TextStartLine(54, mY);

      if (!String.IsNullOrEmpty(pStart))
      {
        // Only the lead-in path checks the margin before drawing, because the bold text is shown
        // before the loop's own check runs.
        if (mY < 72)
        {
          mBuilder.EndText();
          EndPage();
          NewPage();
          mY -= pSize * 1.15f;
          mBuilder.BeginText();
          mBuilder.SetTextFont(mBoldFontName, pSize);
          mBuilder.TextStartLine(54, mY);
        }
        else
        {
          mBuilder.SetTextFont(mBoldFontName, pSize);
        }

        lWidth = PDF.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(mBoldFont.Font, pStart, (Int32) pSize) * pSize;
        mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(pStart));
      }

      // A lead-in gives continuation lines a 9-point hanging indent. The wrap width is 504 - 9 =
      // 495, and the first-line offset is lWidth - 9. For example, a 40-point lead-in gives an
      // offset of 31, which together with the width leaves 464 points on the first line, the same
      // as 504 - 40. "%%" marks the link tokens.
      float lLineIndent = lWidth > 0 ? 9 : 0;
      List<String> lLines;
      List<Boolean> lCondensed;
      List<PDFContentBuilder.WordWrapToken> lTokens;
      mBuilder.WordWrap(pParagraph, mNormalFont, pSize, mPageWidth - 54 - 54 - lLineIndent, lWidth - lLineIndent, "%%", out lLines, out lCondensed, out lTokens);

      mBuilder.SetTextFont(mNormalFontName, pSize);

      List<ScriptLine> lLinesToDraw = new List<ScriptLine>();
      for (Int32 lIndex = 0; lIndex < lLines.Count; lIndex++)
      {
        string lLine = lLines[lIndex].Trim();

        if (lIndex > 0)
        {
          mY -= pSize * 1.15f;
        }

        // On a page break, queued underlines are stroked first, because their coordinates belong
        // to the page being closed. The new page restarts text at x = 54, or at x = 63 for a
        // continuation line of a lead-in paragraph.
        if (mY < 72)
        {
          mBuilder.EndText();
          if (lLinesToDraw.Count > 0)
          {
            mBuilder.Push();
            mBuilder.SetDashPattern(new Single[0], 0);
            mBuilder.SetLineWidth(pSize * 0.05f);
            foreach (ScriptLine lLine2Draw in lLinesToDraw)
            {
              mBuilder.MoveTo(lLine2Draw.Start);
              mBuilder.LineTo(lLine2Draw.End);
            }
            mBuilder.Stroke();
            mBuilder.Pop();
            lLinesToDraw.Clear();
          }

          EndPage();
          NewPage();

          mY -= pSize * 1.15f;
          mBuilder.BeginText();

          mBuilder.SetTextFont(mNormalFontName, pSize);
          mBuilder.TextStartLine(54 + (lIndex > 0 && lWidth > 0 ? 9 : 0), mY);
        }

        mBuilder.TextShow(CharCatalog.EncodeStringWinAnsi(lLine));
        // A relative move to the next line. The first move adds the hanging indent once, and
        // lLineIndent is then cleared so later lines keep the same x.
        mBuilder.TextStartLine(lLineIndent, -pSize * 1.15f);
        lLineIndent = 0;

        foreach (PDFContentBuilder.WordWrapToken lToken in lTokens)
        {
          if (lToken.Line == lIndex)
          {
            float lDescent = mNormalFont.Descent / 1000 * pSize;
            float lStart;

            if (lToken.Line == 0)
            {
              lStart = lToken.X + 54 + lWidth;
            }
            else
            {
              lStart = lToken.X + 54 + (lWidth > 0 ? 9 : 0);
            }

            // The rectangle's bottom is at baseline plus descent, and it is one line tall. The
            // hyperlink keeps the current page, so it stays valid when later table-of-contents
            // pages shift indexes.
            float lY = mY + lDescent;
            RectangleF lRect = new RectangleF(lStart, lY, lToken.Width, pSize * 1.15f);
            ScriptHyperlink lHyperlink = new ScriptHyperlink(lRect, mPage, lToken.Token);
            mHyperlinks.Add(lHyperlink);

            // The underline is raised by half its stroke width, which is 0.6 points at size 12, so
            // the stroke's lower edge sits at the descent line.
            float lUnderlineOffset = pSize * 0.05f / 2;
            ScriptLine lLineToDraw = new ScriptLine(new PointF(lStart, lY + lUnderlineOffset), new PointF(lStart + lToken.Width, lY + lUnderlineOffset));
            lLinesToDraw.Add(lLineToDraw);
          }
        }
      }

      mBuilder.EndText();

      // Strokes the underlines left over from the last page of the paragraph. Push and Pop confine
      // the solid dash pattern and the line width, leaving the builder's dotted default for the
      // table-of-contents leaders.
      if (lLinesToDraw.Count > 0)
      {
        mBuilder.Push();
        mBuilder.SetDashPattern(new Single[0], 0);
        mBuilder.SetLineWidth(pSize * 0.05f);
        foreach (ScriptLine lLine2Draw in lLinesToDraw)
        {
          mBuilder.MoveTo(lLine2Draw.Start);
          mBuilder.LineTo(lLine2Draw.End);
        }
        mBuilder.Stroke();
        mBuilder.Pop();
        lLinesToDraw.Clear();
      }
    }

    /// <summary>
    /// Cover page and cursor saved after the cover text. Build returns to them to draw the table of
    /// contents.
    /// </summary>
    private Page mTOCPage;
    private float mTOCY;

    private void NewPage()
    {
      // Inserts a blank 8.5 × 11 inch page after mPageIndex. During the table-of-contents pass
      // this index points at the cover page, so overflow pages push the body pages down.
      mDocument.DocCatalog.PageInsert(++mPageIndex, mPageWidth / 72, mPageHeight / 72, 1, Page.PageStyleEnum.Blank);
      mPage = mDocument.DocCatalog.Pages[mPageIndex];

      // Loads annotations on the new page before any link is added to it.
      mPage.LoadAnnotations(false);

      // The first call embeds four variants (regular, bold, italic, bold italic) matched from the
      // font cache. Later calls reuse those embedded fonts and read this page's resource names
      // through out parameters.
      if (mFontsEmbedded)
      {
        mPage.ReuseFont(mNormalFont, out mNormalFontName);
        mPage.ReuseFont(mBoldFont, out mBoldFontName);
        mPage.ReuseFont(mItalicFont, out mItalicFontName);
        mPage.ReuseFont(mBoldItalicFont, out mBoldItalicFontName);
      }
      else
      {
        PDF.Fonts.Cache.FontItem.AFontItem lFontItem;

        lFontItem = mDocuments.FontCache.MatchFont(null, "normal", "normal", "Century Gothic", out var _, out var _,
          out var _);
        mNormalFont = mPage.EmbedFont(lFontItem);
        mNormalFontName = mNormalFont.ResourceName;

        lFontItem = mDocuments.FontCache.MatchFont(null, "normal", "bold", "Century Gothic", out var _, out var _,
          out var _);
        mBoldFont = mPage.EmbedFont(lFontItem);
        mBoldFontName = mBoldFont.ResourceName;

        lFontItem = mDocuments.FontCache.MatchFont(null, "italic", "normal", "Century Gothic", out var _, out var _,
          out var _);
        mItalicFont = mPage.EmbedFont(lFontItem);
        mItalicFontName = mItalicFont.ResourceName;

        lFontItem = mDocuments.FontCache.MatchFont(null, "italic", "bold", "Century Gothic", out var _, out var _, out var _);
        mBoldItalicFont = mPage.EmbedFont(lFontItem);
        mBoldItalicFontName = mBoldItalicFont.ResourceName;

        mFontsEmbedded = true;
      }

      // Each page gets its own builder with black fill and stroke. The 1-on, 2-off dotted pattern
      // is the default used by the table-of-contents leaders, and paragraph underlines override it
      // locally.
      mBuilder = new PDFContentBuilder();
      mBuilder.SetFillRGB(Color.Black);
      mBuilder.SetStrokeRGB(Color.Black);
      mBuilder.SetDashPattern(new Single[] { 1, 2 }, 0);
      mY = mPageHeight - 72;
    }

    /// <summary>
    /// Writes the builder into mPage: appended when mAppendContent is set, otherwise set as the
    /// page's content. It then clears the page and the append flag, so only the first page written
    /// after the flag is set appends.
    /// </summary>
    private void EndPage()
    {
      if (mAppendContent)
      {
        mPage.AppendPCB(mBuilder);
      }
      else
      {
        mPage.SetContentStream(mBuilder);
      }
      mPage = null;
      mAppendContent = false;
    }
  }
}
