/*
 * Renders the script command reference as a paginated PDF: a title page with an intro, then the
 * text for the chosen documentation type, then one entry per matching command. After that it adds
 * a table of contents, bookmarks, links inside the text and running headers and footers. Layout is
 * a single downward-moving baseline, m_fCurrentYOffset, shared by every draw helper. Each helper
 * subtracts its line height and, once the baseline drops below MARGIN_TOP, flushes the page and
 * starts a new one. Headers drawn along the way build a ScriptSection tree, and link tokens are
 * collected as ScriptHyperlink records. Both are resolved only after the contents pages exist,
 * because the GoTo actions they need are created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Script
{
    /// <summary>
    /// Script Documentation Generator class
    /// </summary>
    public class ScriptDocumentationGenerator
    {
        /// <summary>
        /// Version strings written into the document info and title; the constructor picks one per
        /// documentation type.
        /// </summary>
        const string VERSION_FULL = "2.0.10";
        const string VERSION_WATCHED_FOLDER = "1.0.10";
        const string VERSION_REVU = "1.0.8";
        #region Variables

        /// <summary>
        /// Margins in PDF points (72 per inch); 54 points is three quarters of an inch, so the
        /// usable text width on a 612-point page is 612 - 54 - 54 = 504.
        /// </summary>
        const float MARGIN_TOP = 72f;
        const float MARGIN_BOTTOM = 72f;
        const float MARGIN_LEFT = 54f;
        const float MARGIN_RIGHT = 54f;

        /// <summary>
        /// Selects the title, product line, version and which commands pass the CmdType filter in
        /// Generate.
        /// </summary>
        ScriptDocumentationType m_eDocumentationType;

        /// <summary>
        /// Page size in points; InitPage divides by 72 to pass inches to the page insert call.
        /// </summary>
        float m_fWidth;
        float m_fHeight;

        /// <summary>
        /// The document collection owns the document; the static Generate closes it, so the
        /// instance only borrows both.
        /// </summary>
        DradeZa.Documents m_oDocuments;
        DradeZa.Document m_oDoc;

        /// <summary>
        /// Page being drawn and its index; starting at -1 makes the first InitPage insert at index
        /// 0, because the index is pre-incremented.
        /// </summary>
        DradeZa.Page m_oCurrentPage;
        int m_iCurrentPageIndex;

        /// <summary>
        /// Set once the four font variants are embedded on the first page; later pages reuse them,
        /// and the resource-name fields are overwritten with each page's names.
        /// </summary>
        bool m_bFontsInitialized;
        DradeZa.Fonts.Cache.FontItem.PDFFontItem m_oFont;
        string m_sFontResource;
        DradeZa.Fonts.Cache.FontItem.PDFFontItem m_oFontBold;
        string m_sFontBoldResource;
        DradeZa.Fonts.Cache.FontItem.PDFFontItem m_oFontItalic;
        string m_sFontItalicResource;
        DradeZa.Fonts.Cache.FontItem.PDFFontItem m_oFontBoldItalic;
        string m_sFontBoldItalicResource;

        /// <summary>
        /// Content builder for the current page; m_bAppendPCB tells FlushPage to append to existing
        /// content rather than replace it, which only the contents pass needs.
        /// </summary>
        DradeZa.PDFGraphics.PDFContentBuilder m_oPCB;
        bool m_bAppendPCB;

        /// <summary>
        /// Baseline of the next text line, measured upward from the page bottom as in PDF
        /// coordinates, so drawing moves it downward.
        /// </summary>
        float m_fCurrentYOffset;

        string m_sTitle;
        string m_sVersion;
        string m_sProduct;
        #endregion

        /// <summary>
        /// Generates the script reference document and saves it to a file
        /// </summary>
        /// <param name="pDocumentationType">Documentation type</param>
        /// <param name="pFileName">Output file name</param>
        public static void Generate(ScriptDocumentationType pDocumentationType, string pFileName)
        {
            // The document is closed in the finally block, so it is released even when generation
            // or saving throws.
            var oDocuments = new DradeZa.Documents(null);
            var oDoc = oDocuments.CreateNewDocument();
            try
            {
                var oSDG = new ScriptDocumentationGenerator(pDocumentationType, oDocuments, oDoc);
                oSDG.Generate();
                oDoc.SaveAs(pFileName);
            }
            finally
            {
                oDocuments.Close(oDoc);
            }
        }

        /// <summary>
        /// Only stores state and picks the texts; no page exists until Generate calls InitPage. A
        /// documentation type outside the three cases leaves title, product and version null.
        /// </summary>
        ScriptDocumentationGenerator(ScriptDocumentationType pDocumentationType, DradeZa.Documents pDocuments, DradeZa.Document pDoc)
        {
            this.m_eDocumentationType = pDocumentationType;

            // 612 by 792 points is 8.5 by 11 inches.
            this.m_fWidth = 612f;
            this.m_fHeight = 792f;

            this.m_oDocuments = pDocuments;
            this.m_oDoc = pDoc;

            this.m_oCurrentPage = null;
            this.m_iCurrentPageIndex = -1;

            this.m_bFontsInitialized = false;
            this.m_oFont = null;
            this.m_sFontResource = null;

            this.m_oPCB = null;
            this.m_bAppendPCB = false;

            this.m_fCurrentYOffset = 0f;

            switch(this.m_eDocumentationType)
            {
                case ScriptDocumentationType.Full:
                    this.m_sTitle = "Mirilix Script Reference";
                    this.m_sProduct = "Mirilix Q® and Mirilix Revu® eXtreme®";
                    this.m_sVersion = VERSION_FULL;
                    break;
                case ScriptDocumentationType.WatchedFolder:
                    this.m_sTitle = "Mirilix Q Watched Folder Script Reference";
                    this.m_sProduct = "Mirilix Q®";
                    this.m_sVersion = VERSION_WATCHED_FOLDER;
                    break;
                case ScriptDocumentationType.Revu:
                    this.m_sTitle = "Mirilix Revu eXtreme Script Reference";
                    this.m_sProduct = "Mirilix Revu® eXtreme®";
                    this.m_sVersion = VERSION_REVU;
                    break;
            }

            // These fields are declared further down, near the nested types that use them.
            this.m_oSections = new List<ScriptSection>();
            this.m_oHyperlinks = new List<ScriptHyperlink>();

            this.m_oActiveSection = null;
            this.m_oTOCPage = null;
            this.m_fTOCOffset = 0f;
        }

        /// <summary>
        /// Runs in a fixed order. First come the title page and the body, then the contents entries
        /// inserted after the title page, then links in the body, then headers and footers last,
        /// once every page exists so numbering covers them all.
        /// </summary>
        void Generate()
        {
            // Set Document Info
            this.m_oDoc.DocumentInfo.SetInfo(DradeZa.DocumentInfo.DocumentInfoStandardEnu.Title, m_sTitle);
            // The custom Version entry stores the same string that the title and header show.
            this.m_oDoc.DocumentInfo.SetInfo(DradeZa.DocumentInfo.DocumentInfoStandardEnu.Author, "Mirilix, Inc.");
            this.m_oDoc.DocumentInfo.SetCustomInfo("Version", m_sVersion);

            // Init Page
            this.InitPage();

            // Draw Title
            this.DrawTitleText(m_sTitle);
            // The second centred title line shows the version under the main title.
            this.DrawTitleText(string.Format("Version {0}", m_sVersion));

            // Draw break
            this.LineBreak(10f);

            // Write Version Info
            this.DrawParagraph(string.Format("Mirilix, Inc.{0}Published {1}{0}Applies to {2}", "\r\n", System.DateTime.Today.ToString("MMMM dd, yyyy"), this.m_sProduct), 10f);
            
            // Draw break
            this.LineBreak(10f);

            // Write Disclaimer
            this.DrawParagraph(string.Format("This document is for informational purposes only and is provided by Mirilix, Inc.  The accuracy of the information is not guaranteed as Mirilix products and corresponding reference documents continually evolve to adapt to market conditions.  Mirilix makes no warranties, express or implied, as to the information in this document.  No portion of this document can be reproduced, distributed, archived or transmitted in any form, by any means (electronic, mechanical, photocopying, recording, or otherwise), for any purpose, without the express written permission of Mirilix, Inc.  Further, Mirilix may have patents, patent applications, copyrights, trademarks, or other intellectual property covering the subject matter included in this document.  Furnishing this document does not provide any license to these patents, trademarks, copyrights or other intellectual property.  Any rights must be expressly provided in a written and authorized license agreement.{0}{0}© {1} Mirilix, Inc.  All rights reserved. Mirilix, Revu, Mirilix Q, Mirilix Pushbutton Plus, Mirilix Lite, and Mirilix Pushbutton PDF are either registered trademarks or trademarks of Mirilix, Inc. in the United States and other countries.  All other trademarks are the property of their respective owners.", "\r\n", System.DateTime.Today.Year.ToString()), 8f);

            // Write table of contents location
            this.m_oTOCPage = this.m_oCurrentPage;
            // The baseline where the disclaimer ended is kept so the contents can start right
            // below it on the same page.
            this.m_fTOCOffset = this.m_fCurrentYOffset;

            // Done with the page
            this.FlushPage();

            // Create new page for introduction
            this.InitPage();

            // Introduction Section
            switch(this.m_eDocumentationType)
            {
                case ScriptDocumentationType.Full:
                    // Each section header becomes a top-level contents entry.
                    this.DrawSectionHeader("Introduction");
        
                    this.LineBreak(12f);

                    this.DrawParagraph("Scripting is integrated into Mirilix Revu eXtreme. Revu manages the files that the scripts will act on. Scripts can be run on the active document, or in batch mode. Revu will automatically open, save, and close the PDF files depending on the mode, and whether or not the script is set to commit changes.  \r\n\r\nA major advantage of scripting within Revu is that a script can be assigned to a toolbar button. When pushed the script is run on the active document. Some commands are only available when running Scripts from within Revu; E-mail is such a command. For example a script could be written that stamps, flattens, and launches an e-mail with the PDF attached.", 12f);

                    this.DrawSectionHeader("Syntax");
                    
                    this.LineBreak(12f);

                    // The "…" characters in these lists are rewritten to three periods by
                    // DrawParagraph before wrapping.
                    this.DrawParagraph("Mirilix Scripts are a series of commands that are single word identifiers followed by a comma delimited list of parameters enclosed in paranthesis." +
                                       "\r\n\r\nFor example:\r\n\r\nSetPDFSecurity('abacadabra', 193)" +
                                       "\r\n\r\nIn this example the PDF file being processed would have PDF Security applied such that only printing and copying are allowed" +
                                       "\r\n\r\nThere are several different types in Mirilix Script:" +
                                       "\r\n\r\nBool: Boolean values (true or false)" +
                                       "\r\nNumber: Either an Integer or  Real (1, 3.5, 0.2 …)" +
                                       "\r\nString: Quoted list of characters (\"document.pdf\" …) (the escape character is |)" +
                                       "\r\nName: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)" +
                                       "\r\nColor: A special string that represents a color that is either a name such as \"Black\" or \"Red\", or a hex string such as \"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte." +
                                       "\r\nDictionary: A special string that represents a set of key/value pairs. The syntax is as follows: {\"Key1\":\"Value1\",\"Key2\":\"Value2\"}" +
                                       "\r\nDate: A special string that represents an ISO 8601 compliant date in UTC. The format is YYYY-MM-DDThh:mm:ss" +
                                       "\r\n\r\nAdditionally comments may be added by using the '%' character. Any characters following the comment character will be ignored until a new line character is encountered.", 12f);

                    this.DrawSectionHeader("Markups");
                    this.LineBreak(12f);
                    this.DrawParagraph("There are commands that return and accept string dictionaries containing key/value pairs of markup properties. The following keys are supported by those commands:" +
                                       "\r\n\r\ntype = The type of markup such as square or polygon" +
                                       "\r\npage = The page index that the markup occurs on" +
                                       "\r\nauthor = The author of the markup" +
                                       "\r\nsubject = The subject of the markup" +
                                       "\r\ncomment = The comment of the markup" +
                                       "\r\ncolor = The color of the markup" +
                                       "\r\ncolorfill = The fill color of the markup" +
                                       "\r\ncolortext = The text color of the markup" +
                                       "\r\nopacity = The opacity of the markup from 0 to 1" +
                                       "\r\nopacityfill = The fill opacity of the markup from 0 to 1" +
                                       "\r\nrotation = The rotation of the markup in degrees from 0 to 360" +
                                       "\r\nparent = The markup id of the markup's parent. Needed to understand the parent/child relationship of grouped markups" +
                                       "\r\ngrouped = Boolean value indicating if the markup is grouped" +
                                       "\r\nstatus = The status of the markup, valid states are \"Accepted\", \"Rejected\", \"Cancelled\", \"Completed\", and \"None\"" +
                                       "\r\nchecked = Boolean value indicating that the markup is checked or unchecked" +
                                       "\r\nlocked = Boolean value indicating that the markup is locked or unlocked" +
                                       "\r\ndatecreated = The creation date of the markup" +
                                       "\r\ndatemodified = The modified date of the markup" +
                                       "\r\nlinewidth = The width of the line in points where 72 points equals 1 inch. For most markups the range is 0 to 12." +
                                       "\r\nlinestyle = The style of the line, valid styles are \"solid\", \"dashed1\", \"dashed2\", \"dashed3\", \"dashed4\", \"dashed5\", \"dashed6\", \"cloudy1\", and \"cloudy2\"" +
                                       "\r\nx = The x coordinate of the markup in points where 72 points equals 1 inch" +
                                       "\r\ny = The y coordinate of the markup in points where 72 points equals 1 inch" +
                                       "\r\nwidth = The width of the markup in points where 72 points equals 1 inch" +
                                       "\r\nheight = The height of the markup in points where 72 points equals 1 inch" +
                                       "\r\nspace = The space defined in the PDF that the markup resides in (read-only)" +
                                       "\r\nlayer = The layer that the markup is assigned to (read-only)" +
                                       "\r\ncaptureCount = The number of capture images and video attached to the markup (read-only)", 12f);
                break;
                case ScriptDocumentationType.WatchedFolder:
                    this.DrawSectionHeader("Introduction");
        
                    this.LineBreak(12f);

                    this.DrawParagraph("The Watched Folders in Mirilix Q support a subset of the scripting commands that provide batch capabilites for processing PDF files. When processing files in the Watched Folders, Mirilix Q automatically handles the opening, saving, and closing of the PDF files taking into account the source and destintation folders already associated with the Watched Folders. Therefore, Watched Folder scripts are very simple, and in many times only one line.\r\n\r\nWatched Folder scripts are created from within the Mirilix Q Manager.", 12f);
                    
                    this.DrawSectionHeader("Syntax");
                    
                    this.LineBreak(12f);

                    this.DrawParagraph("Mirilix Scripts are a series of commands that are single word identifiers followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\nFor example:\r\n\r\nSetPDFSecurity(\"abacadabra\", 193)\r\n\r\nIn this example the PDF file being processed would have PDF Security applied such that only printing and copying are allowed. \r\n\r\nThere are seveal different types in Mirilix Script:\r\n\r\nBool: Boolean values (true or false)\r\nNumber: Either an Integer or  Real (1, 3.5, 0.2 …)\r\nString: Quoted list of characters (\"document.pdf\" ...) (the escape character is |)\r\nName: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\nColor: A special string that represents a Color that is either a Color name such as \"Black\" or \"Red\", or a hex string such as \r\n\"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\n\r\nAdditionally comments may be added by using the '%' character. Any characters following the command character will be ignored until a new line character is encountered.", 12f);
                break;
                case ScriptDocumentationType.Revu:
                    this.DrawSectionHeader("Introduction");
        
                    this.LineBreak(12f);

                    this.DrawParagraph("Scripting is integrated into Mirilix Revu eXtreme. Revu manages the files that the scripts will act on. Scripts can be run on the active document, or in batch mode. Revu will automatically open, save, and close the PDF files depending on the mode, and whether or not the script is set to commit changes. \r\n\r\nA major advantage of scripting within Revu is that a script can be assigned to a toolbar button. When pushed the script is run on the active document. Some commands are only available when running Scripts from within Revu; Email is such a command. For example a script could be written that stamps, flattens, and launches an email with the PDF attached.", 12f);

                    this.DrawSectionHeader("Syntax");
                    
                    this.LineBreak(12f);

                    this.DrawParagraph("Mirilix Scripts are a series of commands that are single word identifiers followed by a comma delimited list of parameters enclosed in paranthesis.\r\n\r\nFor example:\r\n\r\nSetPDFSecurity(\"abacadabra\", 193)\r\n\r\nIn this example the PDF file being processed would have PDF Security applied such that only printing and copying are allowed. \r\n\r\nThere are seveal different types in Mirilix Script:\r\n\r\nBool: Boolean values (true or false)\r\nNumber: Either an Integer or  Real (1, 3.5, 0.2 …)\r\nString: Quoted list of characters (\"document.pdf\" ...) (the escape character is |)\r\nName: Unquoted list of characters containing lettings and numbers only. (Print, View, Flatten …)\r\nColor: A special string that represents a Color that is either a Color name such as \"Black\" or \"Red\", or a hex string such as \r\n\"#FF0000\" which indicates Red, or an integer that contains the RGB values as packed bytes where B is the lowest byte.\r\n\r\nAdditionally comments may be added by using the '%' character. Any characters following the command character will be ignored until a new line character is encountered.", 12f);
                break;
            }
            
            // Commands
            this.DrawSectionHeader("Commands");

            // The keys are copied and sorted so commands appear in the default string order for
            // the current culture, whatever order the command table holds.
            var lsCommands = new List<string>(Commands.ASCmd.CommandList.Keys);
            lsCommands.Sort();

            foreach(var sKey in lsCommands)
            {
                var hHelp = Commands.ASCmd.CommandList[sKey];

                // Each documentation type keeps only commands whose CmdType has that type's flag
                // set. For example, a command flagged only WatchedFolder is skipped in the full
                // and the editor-only references.
                if(m_eDocumentationType == ScriptDocumentationType.Full && ((hHelp.CmdType & Commands.ScriptCmdTypeEnum.Normal) == Commands.ScriptCmdTypeEnum.Normal) == false)
                    continue;

                if(m_eDocumentationType == ScriptDocumentationType.WatchedFolder && ((hHelp.CmdType & Commands.ScriptCmdTypeEnum.WatchedFolder) == Commands.ScriptCmdTypeEnum.WatchedFolder) == false)
                    continue;

                if(m_eDocumentationType == ScriptDocumentationType.Revu && ((hHelp.CmdType & Commands.ScriptCmdTypeEnum.Revu) == Commands.ScriptCmdTypeEnum.Revu) == false)
                    continue;
                    
                // Adds the command as a child of "Commands" in the contents tree.
                this.DrawSubSectionHeader(hHelp.CommandName);

                this.DrawParagraphHeader("Description");
                string sDescription = hHelp.Description;
                // Real line breaks in the description are removed so its source line wrapping is
                // ignored. Then every literal backslash-r pair becomes a real break. For example,
                // "One\rTwo" with a literal backslash prints as two lines, while "One" + newline +
                // "Two" prints as "OneTwo".
                sDescription = sDescription.Replace("\r", string.Empty);
                sDescription = sDescription.Replace("\n", string.Empty);
                sDescription = sDescription.Replace(@"\r", "\r");
                this.DrawParagraph(sDescription, 10f);

                this.DrawParagraphHeader("Parameters");
                var lsParams = hHelp.Parameters;

                // When there are no parameters, "None" is drawn and the following loop draws
                // nothing.
                if(lsParams.Count == 0)
                {
                    this.DrawParagraph("None", 10f);
                }
                
                foreach(var hParam in lsParams)
                {
                    var sInfo = new StringBuilder();
                    sInfo.Append("[");
                    // Real and Int parameters are both shown as "Number"; other types print their
                    // enum name. For example, an optional, repeating Real gives "[Number,
                    // Optional, ...]: " followed by its description.
                    sInfo.Append((hParam.ParamType == Commands.SCmdParamType.Real || hParam.ParamType == Commands.SCmdParamType.Int) ? "Number" : hParam.ParamType.ToString());
                    if(hParam.IsOptional)
                        sInfo.Append(", Optional");
                    if(hParam.IsContinuous)
                        sInfo.Append(", ...");
                    sInfo.Append("]: ");
                    sInfo.Append(hParam.Description);
                    
                    // The parameter name is the bold lead-in, and the bracketed type and
                    // description wrap after it with a hanging indent.
                    this.DrawParagraph(hParam.Name + " ", sInfo.ToString(), 10f);
                }

                var lsExamples = hHelp.Examples;
                // The Example heading is drawn only when the command has at least one example.
                if(lsExamples.Count > 0)
                {
                    this.DrawParagraphHeader("Example");

                    foreach(var hExample in lsExamples)
                    {
                        this.DrawParagraph(hExample.Example, 10f);
                    }
                }
            }
            
            // Done with the page
            this.FlushPage();

            // Return to TOC page
            this.m_oCurrentPage = this.m_oTOCPage;
            this.m_fCurrentYOffset = this.m_fTOCOffset;

            this.LineBreak(12f);

            // Simulates contents layout at 13.8 points per entry to count how many extra pages the
            // contents will need. Those pages are inserted before the body, shifting every body
            // page down by that count. A fresh page fits 46 entries, with baselines from 706.2
            // down to 85.2; the next would be 71.4, which is below 72.
            int count = this.SectionCount;
            int cPages = 0;
            float fYOffset = this.m_fCurrentYOffset;
            for(int i = 0; i < count; i++)
            {
                fYOffset -= (12f * 1.15f);
                if(fYOffset < MARGIN_TOP)
                {
                    cPages++;
                    fYOffset = this.m_fHeight - MARGIN_TOP;
                    fYOffset -= (12f * 1.15f);
                }
            }

            // Setting the index to the title page makes each overflow contents page insert
            // directly after it, ahead of the body.
            this.m_iCurrentPageIndex = m_oCurrentPage.Index;
            // Appending keeps the title page content written earlier; FlushPage clears the flag,
            // so overflow pages get a fresh stream.
            this.m_bAppendPCB = true;
            this.m_oPCB = new DradeZa.PDFGraphics.PDFContentBuilder();
            // The builder gets the same black colours and 1-on, 2-off dash pattern that InitPage
            // sets; the dash draws the dotted leader lines.
            this.m_oPCB.SetFillRGB(Mirilix.Core.Graphics.BBColor.Black);
            this.m_oPCB.SetStrokeRGB(Mirilix.Core.Graphics.BBColor.Black);
            this.m_oPCB.SetDashPattern(new float[]{1f, 2f}, 0f);

            // Contents entries are mirrored into the bookmark outline; top-level sections start at
            // the 54-point left margin.
            var oOutlineRoot = this.m_oDoc.DocCatalog.CreateOutline();
            foreach(var oSection in this.m_oSections)
            {
                this.ProcessTOCItem(oSection, 54f, cPages, oOutlineRoot);
            }

            // Writes the last contents page. With at most one contents page this is the title
            // page, appended to.
            FlushPage();

            // Add document links after TOC page numbers are resolved
            foreach(var oHyperlink in this.m_oHyperlinks)
            {
                // Each link token is matched to a section by title. A token that matches no
                // section gets no link annotation, although its underline was already drawn.
                var oSection = this.FindSection(oHyperlink.Target);

                if(oSection != null)
                {
                    // The stored page was flushed long ago, so its annotation list is loaded again
                    // before adding, as InitPage does for new pages.
                    oHyperlink.Page.Annotations.Load();
                    var oAnnot = oHyperlink.Page.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Link) as DradeZa.Annotations.AnnotationHyperlink;
                    oAnnot.RectangleF = oHyperlink.Rect;
                    oAnnot.BorderWidth = 0f;
                    // Reuses the GoTo action made for the contents entry, so a body link and its
                    // contents line jump to the same spot.
                    oAnnot.ActionClick = oSection.AAction;
                    oAnnot.Rebuild();
                }
            }

            // Header Footer List
            var lsHeader = new [] {
                new DradeZa.HeaderFooter.PageHeaderFooter(this.m_oDoc, string.Format("{0} Version {1}", this.m_sTitle, this.m_sVersion), DradeZa.HeaderFooter.PageHeaderFooter.PageHeaderFooterJustificationEnum.Left),
                new DradeZa.HeaderFooter.PageHeaderFooter(this.m_oDoc, string.Empty, DradeZa.HeaderFooter.PageHeaderFooter.PageHeaderFooterJustificationEnum.Center),
                new DradeZa.HeaderFooter.PageHeaderFooter(this.m_oDoc, string.Empty, DradeZa.HeaderFooter.PageHeaderFooter.PageHeaderFooterJustificationEnum.Right)
                };

            // The right footer text is handed as is to the header/footer routine, which interprets
            // it.
            var lsFooter = new [] {
                new DradeZa.HeaderFooter.PageHeaderFooter(this.m_oDoc, string.Format("© Mirilix, Inc. All rights reserved."), DradeZa.HeaderFooter.PageHeaderFooter.PageHeaderFooterJustificationEnum.AlignLeft),
                new DradeZa.HeaderFooter.PageHeaderFooter(this.m_oDoc, string.Empty, DradeZa.HeaderFooter.PageHeaderFooter.PageHeaderFooterJustificationEnum.AlignCenter),
                new DradeZa.HeaderFooter.PageHeaderFooter(this.m_oDoc, string.Format("<<Page 1>>"), DradeZa.HeaderFooter.PageHeaderFooter.PageHeaderFooterJustificationEnum.AlignRight)
            };

            // Margins
            var hMargin = new DradeZa.HeaderFooter.Margins();
            // Header and footer margins of 54 points at the sides and 36 at top and bottom; they
            // lie in the 72-point top band the body layout leaves free.
            hMargin.Left = 54f;
            hMargin.Right = 54f;
            hMargin.Top = 36f;
            hMargin.Bottom = 36f;

            bool bFixedWidth = false;
            bool bSerif = false;
            bool bOther = false;
            var cache = DradeZa.Dependencies.PDFFactory.Worker.GetFontCache();
            // Matches the same regular font the body uses, for header and footer text.
            var hFont = cache.MatchFont(null, "normal", "normal", "Century Gothic", out bFixedWidth, out bSerif, out bOther);
        
            int iDisplayNumberOffset = 0;
            var leven_pages = new List<int>();
            
            // Lists every page index from 0 to Count-1, so headers and footers go on all pages,
            // title and contents included.
            for(int i = 0; i < this.m_oDoc.DocCatalog.Pages.Count; i++)
            {
                leven_pages.Add(i);
            }

            var oNumberingStyles = new DradeZa.HeaderFooter.HeaderFooterDefaults();
            this.m_oDoc.Pages.AddHeaderFooters(lsHeader, lsFooter, oNumberingStyles, DradeZa.HeaderFooter.PageRangeData.BuildDefault(), hMargin, hFont, 8f, Mirilix.Core.Graphics.BBColor.Black, false, false, iDisplayNumberOffset, leven_pages, null, null);
        }

        /// <summary>
        /// Searches top-level sections in insertion order, depth first, and returns the first whose
        /// title matches exactly. With duplicate titles, the earliest one in that order wins; null
        /// means no match.
        /// </summary>
        ScriptSection FindSection(string pTitle)
        {
            foreach(var oSection in this.m_oSections)
            {
                var oFindSection = FindSectionHelper(oSection, pTitle);

                if(oFindSection != null)
                    return oFindSection;
            }

            return null;
        }

        /// <summary>
        /// Checks the node itself before its children, recursing to any depth.
        /// </summary>
        ScriptSection FindSectionHelper(ScriptSection pSection, string pTitle)
        {
            if(pSection.Title == pTitle)
                return pSection;

            foreach(var oSection in pSection.Children)
            {
                var oFindSection = FindSectionHelper(oSection, pTitle);

                if(oFindSection != null)
                    return oFindSection;
            }

            return null;
        }

        /// <summary>
        /// Draws one contents line: the title at pXOffset, a dotted leader, and the right-aligned
        /// page number. It creates the section's GoTo action, a link covering the line, and an
        /// outline item, then recurses into the children 18 points further in. It must run before
        /// body links are resolved, because that step reads pSection.AAction.
        /// </summary>
        void ProcessTOCItem(ScriptSection pSection, float pXOffset, int pTOCPageOffset, DradeZa.Outlines.Outline pOutlineParent)
        {
            // When a line does not fit, another contents page is inserted after the current one.
            // The layout matches the simulation in Generate, which keeps pTOCPageOffset correct.
            this.m_fCurrentYOffset -= 12f * 1.15f;
            if(this.m_fCurrentYOffset < MARGIN_TOP)
            {
                this.FlushPage();
                this.InitPage();

                this.m_fCurrentYOffset -= 12f * 1.15f;
            }

            this.m_oPCB.BeginText();

            // Shown page numbers are 1-based and include the contents overflow pages. For example,
            // a section whose page had index 3 when created, with one overflow page, shows "5".
            string sPage = (pSection.InitialPageIndex + pTOCPageOffset + 1).ToString();
            // The measured width is multiplied by the font size to get points.
            float fTitleWidth = DradeZa.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(m_oFont.Font, pSection.Title, 12) * 12;
            float fPageWidth = DradeZa.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(m_oFont.Font, sPage, 12) * 12;
            // The leader runs from 2 points after the title to 2 points before the page number.
            float fStartX = pXOffset + fTitleWidth + 2f;
            float fEndX = this.m_fWidth - MARGIN_RIGHT - fPageWidth - 2f;
            this.m_oPCB.SetTextFont(this.m_sFontResource, 12f);
            this.m_oPCB.TextStartLine(pXOffset, this.m_fCurrentYOffset);
            this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(pSection.Title));
            // TextStartLine moves relative to the start of the previous line. Adding width - right
            // margin - pXOffset - page-number width to pXOffset puts the number's left edge at 558
            // minus its width, so it ends at the right margin.
            this.m_oPCB.TextStartLine(this.m_fWidth - MARGIN_RIGHT - pXOffset - fPageWidth, 0f);
            this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(sPage));
            this.m_oPCB.EndText();

            this.m_oPCB.MoveTo(fStartX, this.m_fCurrentYOffset);
            this.m_oPCB.LineTo(fEndX, this.m_fCurrentYOffset);
            this.m_oPCB.Stroke();
            
            // Descent is in units per 1000 of the em; scaled to 12 points it drops the link
            // rectangle's bottom below the baseline by that amount.
            float fDescent = ((float)this.m_oFont.Descent / (float)1000) * 12f;
            var rect = new Mirilix.Core.Graphics.BBRectangleF(pXOffset, this.m_fCurrentYOffset + fDescent, this.m_fWidth - MARGIN_RIGHT - pXOffset, 12f * 1.15f);

            var oAnnot = this.m_oCurrentPage.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Link) as DradeZa.Annotations.AnnotationHyperlink;
            var oGoToAction = DradeZa.Actions.AAction.CreateAction(this.m_oDoc, DradeZa.Actions.AAction.ActionTypeEnu.GoTo) as DradeZa.Actions.ActionGoTo;
            // FitH opens the section's own page, scrolled to the Y stored on the section, which is
            // one line height above its baseline.
            oGoToAction.EditFitH(pSection.Page, pSection.YOffset);
            pSection.AAction = oGoToAction;

            oAnnot.RectangleF = rect;
            oAnnot.BorderWidth = 0f;
            oAnnot.ActionClick = oGoToAction;
            oAnnot.Rebuild();

            // The outline label carries the page number too, e.g. "Commands 5".
            var item = pOutlineParent.AddChild(pSection.Title + " " + sPage, oGoToAction);

            foreach(var oSectionChild in pSection.Children)
            {
                this.ProcessTOCItem(oSectionChild, pXOffset + 18f, pTOCPageOffset, item);
            }
        }

        /// <summary>
        /// Stores one underline segment. DrawParagraph queues these while inside a text block and
        /// strokes them after the block ends.
        /// </summary>
        sealed class ScriptLine
        {
            Mirilix.Core.Graphics.BBPointF m_oStart;
            Mirilix.Core.Graphics.BBPointF m_oEnd;

            public ScriptLine(Mirilix.Core.Graphics.BBPointF pStart, Mirilix.Core.Graphics.BBPointF pEnd)
            {
                this.m_oStart = pStart;
                this.m_oEnd = pEnd;
            }

            public Mirilix.Core.Graphics.BBPointF Start
            {
                get { return this.m_oStart; }
            }

            public Mirilix.Core.Graphics.BBPointF End
            {
                get { return this.m_oEnd; }
            }
        }

        /// <summary>
        /// Stores a link found in body text: where it sits, the page it is on, and the section
        /// title it should jump to. It is resolved in Generate after the contents pass has created
        /// the actions.
        /// </summary>
        sealed class ScriptHyperlink
        {
            Mirilix.Core.Graphics.BBRectangleF m_rRect;
            DradeZa.Page m_oPage;
            string m_sTarget;

            public ScriptHyperlink(Mirilix.Core.Graphics.BBRectangleF pRect, DradeZa.Page pPage, string pTarget)
            {
                this.m_rRect = pRect;
                this.m_oPage = pPage;
                this.m_sTarget = pTarget;
            }

            public Mirilix.Core.Graphics.BBRectangleF Rect
            {
                get { return this.m_rRect; }
            }

            public DradeZa.Page Page
            {
                get { return this.m_oPage; }
            }

            public string Target
            {
                get { return this.m_sTarget; }
            }
        }

        /// <summary>
        /// Node of the contents tree: a header's title and the page and Y its jump action goes to.
        /// The page index is taken at creation, before contents overflow pages shift the body.
        /// </summary>
        sealed class ScriptSection
        {
            string m_sTitle;
            float m_fYOffset;
            DradeZa.Page m_oPage;
            int m_iInitialPageIndex;
            List<ScriptSection> m_oChildren;
            DradeZa.Actions.AAction m_oAction;

            public ScriptSection(string pTitle, float pOffset, DradeZa.Page pPage)
            {
                this.m_sTitle = pTitle;
                this.m_fYOffset = pOffset;
                this.m_oPage = pPage;
                // Stored now because m_oPage.Index later increases by the number of contents
                // overflow pages; ProcessTOCItem adds that count back.
                this.m_iInitialPageIndex = m_oPage.Index;
                this.m_oChildren = new List<ScriptSection>();
                this.m_oAction = null;
            }

            public string Title
            {
                get { return this.m_sTitle; }
            }

            public float YOffset
            {
                get { return this.m_fYOffset; }
            }

            public DradeZa.Page Page
            {
                get { return this.m_oPage; }
            }

            public int InitialPageIndex
            {
                get { return this.m_iInitialPageIndex; }
            }

            public List<ScriptSection> Children
            {
                get { return this.m_oChildren; }
            }

            /// <summary>
            /// Null until ProcessTOCItem sets it; a body link resolved before that would get a null
            /// click action.
            /// </summary>
            public DradeZa.Actions.AAction AAction
            {
                get { return this.m_oAction; }
                internal set { this.m_oAction = value; }
            }

            public void AddChild(ScriptSection pSection)
            {
                this.m_oChildren.Add(pSection);
            }

            /// <summary>
            /// Counts this node and every descendant at any depth. For example, a section with two
            /// children, one of which has three children of its own, gives 1 + 1 + (1 + 3) = 6.
            /// </summary>
            public int Count
            {
                get
                {
                    int iCount = 1;

                    foreach(var oSection in this.Children)
                    {
                        iCount += oSection.Count;
                    }

                    return iCount;
                }
            }
        }

        /// <summary>
        /// Top-level sections in drawing order, each with its subsections; this order is the
        /// contents order.
        /// </summary>
        List<ScriptSection> m_oSections;
        List<ScriptHyperlink> m_oHyperlinks;

        /// <summary>
        /// The most recent top-level section; subsection headers attach to it, and before the first
        /// section header none do.
        /// </summary>
        ScriptSection m_oActiveSection;
        DradeZa.Page m_oTOCPage;
        float m_fTOCOffset;

        /// <summary>
        /// Total contents entries across all levels, one line each in the page-count simulation.
        /// </summary>
        int SectionCount
        {
            get
            {
                int iCount = 0;

                foreach(var oSection in this.m_oSections)
                {
                    iCount += oSection.Count;
                }

                return iCount;
            }
        }

        #region Private Text Helper

        /// <summary>
        /// Draws one 18-point bold line centred in the text width: x = 54 + (504 - w) / 2. For
        /// example, a 300-point-wide title starts at x = 156.
        /// </summary>
        private void DrawTitleText(string pText)
        {
            // Lines are spaced at 1.15 times the font size, 20.7 points here.
            this.m_fCurrentYOffset -= 18f * 1.15f;
            if(this.m_fCurrentYOffset < MARGIN_TOP)
            {
                this.FlushPage();
                this.InitPage();
                
                this.m_fCurrentYOffset -= 18f * 1.15f;
            }
            
            this.m_oPCB.BeginText();
            
            float fTextWidth = DradeZa.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(m_oFont.Font, pText, 18) * 18;
            
            float fxOffset = ((this.m_fWidth - MARGIN_RIGHT - MARGIN_LEFT) - fTextWidth) / 2f;
            
            this.m_oPCB.SetTextFont(this.m_sFontBoldResource, 18f);
            this.m_oPCB.TextStartLine(MARGIN_LEFT + fxOffset, this.m_fCurrentYOffset);
            this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(pText));
            this.m_oPCB.EndText();
        }

        /// <summary>
        /// Moves down one line of the given size without an overflow check; any overflow is caught
        /// by the next helper that checks.
        /// </summary>
        void LineBreak(float pFontSize)
        {
            this.m_fCurrentYOffset -= pFontSize * 1.15f;
        }

        /// <summary>
        /// Leaves two 16-point lines (36.8 points) above the header. It also registers a top-level
        /// section whose jump Y is 18.4 points above the baseline, on the page the header is
        /// actually drawn on.
        /// </summary>
        void DrawSectionHeader(string pHeader)
        {
            this.m_fCurrentYOffset -= 16f * 1.15f * 2f;
            if(this.m_fCurrentYOffset < MARGIN_TOP)
            {
                this.FlushPage();
                this.InitPage();
                
                // After a new page only one line height is reserved, so a header at the top of a
                // page sits higher than in mid-page.
                this.m_fCurrentYOffset -= 16f * 1.15f;
            }

            this.m_oPCB.BeginText();
            this.m_oPCB.SetTextFont(this.m_sFontBoldResource, 16f);
            
            // Made after the overflow check so the section records the page and Y it really ends
            // up on.
            this.m_oActiveSection = new ScriptSection(pHeader, this.m_fCurrentYOffset + 16f * 1.15f, this.m_oCurrentPage);
            this.m_oSections.Add(this.m_oActiveSection);

            this.m_oPCB.TextStartLine(MARGIN_LEFT, this.m_fCurrentYOffset);
            this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(pHeader));
            this.m_oPCB.EndText();
        }

        /// <summary>
        /// Draws a 14-point bold italic header with a 32.2-point gap. It becomes a child of the
        /// active top-level section, and if there is none it is drawn but has no contents entry.
        /// </summary>
        void DrawSubSectionHeader(string pHeader)
        {
            string sHeader = pHeader;

            this.m_fCurrentYOffset -= 14f * 1.15f * 2f;
            if(this.m_fCurrentYOffset < MARGIN_TOP)
            {
                this.FlushPage();
                this.InitPage();
                
                this.m_fCurrentYOffset -= 14f * 1.15f;
            }

            if(this.m_oActiveSection != null)
            {
                // The jump Y adds a 12-point line height (13.8) above the baseline, while the gap
                // above uses 14-point spacing.
                var oSection = new ScriptSection(pHeader, this.m_fCurrentYOffset + 12f * 1.15f, this.m_oCurrentPage);
                this.m_oActiveSection.AddChild(oSection);
            }
            this.m_oPCB.BeginText();
            this.m_oPCB.SetTextFont(this.m_sFontBoldItalicResource, 14f);
            this.m_oPCB.TextStartLine(MARGIN_LEFT, this.m_fCurrentYOffset);
            this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(sHeader));
            this.m_oPCB.EndText();
        }

        /// <summary>
        /// An italic 12-point label with a 27.6-point gap; it is never added to the contents tree.
        /// </summary>
        void DrawParagraphHeader(string pHeader)
        {
            this.m_fCurrentYOffset -= 12f * 1.15f * 2f;
            if(this.m_fCurrentYOffset < MARGIN_TOP)
            {
                this.FlushPage();
                this.InitPage();

                this.m_fCurrentYOffset -= 12f * 1.15f;
            }

            this.m_oPCB.BeginText();
            this.m_oPCB.SetTextFont(this.m_sFontItalicResource, 12f);
            this.m_oPCB.TextStartLine(MARGIN_LEFT, this.m_fCurrentYOffset);
            this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(pHeader));
            this.m_oPCB.EndText();
        }

        /// <summary>
        /// Draws a paragraph without a bold lead-in.
        /// </summary>
        void DrawParagraph(string pText, float pFontSize)
        {
            DrawParagraph(string.Empty, pText, pFontSize);
        }

        /// <summary>
        /// Draws word-wrapped text, optionally starting with bold intro text, in which case all
        /// later lines get a 9-point hanging indent. It flows across pages, records link tokens as
        /// deferred hyperlinks, and underlines them. pText must be non-null; the replacements would
        /// throw on null.
        /// </summary>
        void DrawParagraph(string pIntroText, string pText, float pFontSize)
        {
            // Clean up smart quotes
            pText = pText.Replace('“', '"');
            // Curly double quotes become straight ones, and "…" becomes three periods.
            pText = pText.Replace('”', '"');

            // Replace limited special cases
            pText = pText.Replace("…", "...");

            // Replace new lines with just returns
            pText = pText.Replace("\r\n", "\r");
            // All line breaks are made bare carriage returns, so "\r\n" counts as one break rather
            // than two.
            pText = pText.Replace("\n", "\r");

            this.m_oPCB.BeginText();
            
            // The first line's baseline is reserved here; the loop below only lowers it for later
            // lines.
            this.m_fCurrentYOffset -= pFontSize * 1.15f;
            this.m_oPCB.TextStartLine(MARGIN_LEFT, this.m_fCurrentYOffset);

            // Intro Text
            float fLineHeaderWidth = 0f;
            // The overflow check for the first line happens only when there is intro text; without
            // it, a first line below the margin is handled inside the loop.
            if(!string.IsNullOrEmpty(pIntroText))
            {
                if(this.m_fCurrentYOffset < MARGIN_TOP)
                {
                    this.m_oPCB.EndText();
                    this.FlushPage();
                    this.InitPage();
                    
                    this.m_fCurrentYOffset -= pFontSize * 1.15f;
                    this.m_oPCB.BeginText();
                    this.m_oPCB.SetTextFont(this.m_sFontBoldResource, pFontSize);
                    this.m_oPCB.TextStartLine(MARGIN_LEFT, this.m_fCurrentYOffset);
                }
                else
                {
                    this.m_oPCB.SetTextFont(this.m_sFontBoldResource, pFontSize);
                }
                // The intro text is measured in the bold font it is drawn in; this width is the
                // first line's indent for the wrapped text.
                fLineHeaderWidth = DradeZa.PDFGraphics.Rendering.FontRenderer.MeasureStringWidth(m_oFontBold.Font, pIntroText, (int)pFontSize) * pFontSize;
                this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(pIntroText));
            }

            // With intro text, the wrap width shrinks by 9 points and the first-line indent is the
            // intro width minus those 9 points, because every line after the first starts 9 points
            // further in.
            float fTabOffset = fLineHeaderWidth > 0f ? 9f : 0f;
            
            List<string> lsWords;
            List<bool> lsIsSep;
            List<DradeZa.PDFGraphics.PDFContentBuilder.WordWrapToken> lsoTokens;
            // Splits the text into display lines. It also returns tokens found between the "%%"
            // markers, with their line index, x position and width, which become links.
            this.m_oPCB.WordWrap(pText, this.m_oFont, pFontSize, (this.m_fWidth - MARGIN_RIGHT - MARGIN_LEFT) - fTabOffset, fLineHeaderWidth - fTabOffset, "%%", out lsWords, out lsIsSep, out lsoTokens);

            // Regular Text
            this.m_oPCB.SetTextFont(this.m_sFontResource, pFontSize);
            var lsoLines = new List<ScriptLine>();
            for(int i = 0; i < lsWords.Count; i++)
            {
                // Each wrapped line is trimmed before drawing, so leading and trailing spaces from
                // wrapping are not shown.
                string word = lsWords[i].Trim();
                
                if(i > 0)
                {
                    this.m_fCurrentYOffset -= pFontSize * 1.15f;
                }

                // When a line is below the margin, this page's text block is closed and its
                // pending underlines are stroked, so they land on the page they belong to. Then a
                // new page starts, and the line is placed at the top with the hanging indent if
                // needed.
                if(this.m_fCurrentYOffset < MARGIN_TOP)
                {
                    this.m_oPCB.EndText();

                    if(lsoLines.Count > 0)
                    {
                        // Push and Pop keep the solid dash and thin line width from leaking into
                        // the page's dotted default.
                        this.m_oPCB.Push();
                        this.m_oPCB.SetDashPattern(new float[0], 0);
                        this.m_oPCB.SetLineWidth(pFontSize * 0.05f);
                        
                        foreach(var oline in lsoLines)
                        {
                            this.m_oPCB.MoveTo(oline.Start);
                            this.m_oPCB.LineTo(oline.End);
                        }

                        this.m_oPCB.Stroke();
                        this.m_oPCB.Pop();
                        lsoLines.Clear();
                    }

                    this.FlushPage();
                    this.InitPage();
                    
                    this.m_fCurrentYOffset -= pFontSize * 1.15f;
                    this.m_oPCB.BeginText();
                    this.m_oPCB.SetTextFont(this.m_sFontResource, pFontSize);
                    // Only lines after the first, in a paragraph with intro text, get the 9-point
                    // indent, matching the relative moves below.
                    this.m_oPCB.TextStartLine(MARGIN_LEFT + (i > 0 && fLineHeaderWidth > 0f ? 9f : 0f), this.m_fCurrentYOffset);
                }

                this.m_oPCB.TextShow(Mirilix.Fonts.CharCatalog.EncodeStringWinAnsi(word));
                // A relative move: the first call shifts right by the 9-point indent, and later
                // calls move straight down, so every line after the first stays indented.
                this.m_oPCB.TextStartLine(fTabOffset, -pFontSize * 1.15f);
                fTabOffset = 0f;

                // All tokens are scanned for every line and only those on the current line are
                // used, so the cost is lines times tokens.
                foreach(var oToken in lsoTokens)
                {
                    if(oToken.Line == i)
                    {
                        float fDescent = ((float)this.m_oFont.Descent / (float)1000) * pFontSize;
                        
                        // Account for tab in render math
                        float fXOffset = 0f;
                        if(oToken.Line == 0)
                        {
                            fXOffset = oToken.X + MARGIN_LEFT + fLineHeaderWidth;
                        }
                        else
                        {
                            fXOffset = oToken.X + MARGIN_LEFT + (fLineHeaderWidth > 0f ? 9f : 0f);
                        }

                        // The link rectangle runs from the baseline plus the scaled descent, one
                        // line height tall, across the token's width.
                        var rect = new Mirilix.Core.Graphics.BBRectangleF(fXOffset, this.m_fCurrentYOffset + fDescent, oToken.Width, pFontSize * 1.15f);
                        
                        var oHyperlink = new ScriptHyperlink(rect, this.m_oCurrentPage, oToken.Token);
                        this.m_oHyperlinks.Add(oHyperlink);

                        // The underline sits half its line width above the descent line, so a
                        // stroke 5% of the font size thick lies just inside the link rectangle. At
                        // 10 points that is 0.5 thick, raised 0.25.
                        float fLineOffset = pFontSize * 0.05f / 2f;
                        lsoLines.Add(new ScriptLine(new Mirilix.Core.Graphics.BBPointF(fXOffset, this.m_fCurrentYOffset + fDescent + fLineOffset), new Mirilix.Core.Graphics.BBPointF(fXOffset + oToken.Width, this.m_fCurrentYOffset + fDescent + fLineOffset)));
                    }
                }
            }
            // Underlines are drawn after the text block ends, because path operators cannot go
            // inside one.
            this.m_oPCB.EndText();

            if(lsoLines.Count > 0)
            {
                this.m_oPCB.Push();
                this.m_oPCB.SetDashPattern(new float[0], 0);
                this.m_oPCB.SetLineWidth(pFontSize * 0.05f);
                
                foreach(var oline in lsoLines)
                {
                    this.m_oPCB.MoveTo(oline.Start);
                    this.m_oPCB.LineTo(oline.End);
                }

                this.m_oPCB.Stroke();
                this.m_oPCB.Pop();
                lsoLines.Clear();
            }
        }

        #endregion
        
        #region Page Handling

        /// <summary>
        /// Inserts a page just after the current index, so the contents pass can slip pages in
        /// before the body. It embeds the four font variants on the first call and reuses them on
        /// later pages, starts a fresh content builder, and resets the baseline to the top margin.
        /// Drawing code needs this to have run after any FlushPage.
        /// </summary>
        void InitPage()
        {
            // Create and Initialize Page
            this.m_oDoc.DocCatalog.Pages.Insert(++this.m_iCurrentPageIndex, this.m_fWidth / 72f, this.m_fHeight / 72f, 1, DradeZa.Page.PageStyleEnum.Boxed);
            // The index is reused for lookup because the insert placed the page there.
            this.m_oCurrentPage = this.m_oDoc.DocCatalog.Pages[this.m_iCurrentPageIndex];
            this.m_oCurrentPage.Annotations.Load();
            if(this.m_bFontsInitialized)
            {
                this.m_oCurrentPage.ReuseFont(this.m_oFont, out this.m_sFontResource);
                this.m_oCurrentPage.ReuseFont(this.m_oFontBold, out this.m_sFontBoldResource);
                this.m_oCurrentPage.ReuseFont(this.m_oFontItalic, out this.m_sFontItalicResource);
                this.m_oCurrentPage.ReuseFont(this.m_oFontBoldItalic, out this.m_sFontBoldItalicResource);
            }
            else
            {
                bool bFixedWidth = false;
                bool bSerif = false;
                bool bOther = false;
        
                var cache = DradeZa.Dependencies.PDFFactory.Worker.GetFontCache();
                var hFont = cache.MatchFont(null, "normal", "normal", "Century Gothic", out bFixedWidth, out bSerif, out bOther);
                // Each variant is requested by style and weight from the font cache and embedded
                // in the first page; the objects are kept so later pages can reference the same
                // embedded fonts.
                this.m_oFont = this.m_oCurrentPage.EmbedFont(hFont);
                this.m_sFontResource = this.m_oFont.ResourceName;
        
                hFont = cache.MatchFont(null, "normal", "bold", "Century Gothic", out bFixedWidth, out bSerif, out bOther);
                this.m_oFontBold = this.m_oCurrentPage.EmbedFont(hFont);
                this.m_sFontBoldResource = this.m_oFontBold.ResourceName;
        
                hFont = cache.MatchFont(null, "italic", "normal", "Century Gothic", out bFixedWidth, out bSerif, out bOther);
                this.m_oFontItalic = this.m_oCurrentPage.EmbedFont(hFont);
                this.m_sFontItalicResource = this.m_oFontItalic.ResourceName;
        
                hFont = cache.MatchFont(null, "italic", "bold", "Century Gothic", out bFixedWidth, out bSerif, out bOther);
                this.m_oFontBoldItalic = this.m_oCurrentPage.EmbedFont(hFont);
                this.m_sFontBoldItalicResource = this.m_oFontBoldItalic.ResourceName;

                this.m_bFontsInitialized = true;
            }
            
            // Each page gets its own builder; the 1-on, 2-off dash is the default used for
            // contents leader lines.
            this.m_oPCB = new DradeZa.PDFGraphics.PDFContentBuilder();
            this.m_oPCB.SetFillRGB(Mirilix.Core.Graphics.BBColor.Black);
            this.m_oPCB.SetStrokeRGB(Mirilix.Core.Graphics.BBColor.Black);
            this.m_oPCB.SetDashPattern(new float[]{1f, 2f}, 0f);

            // offset to avoid overwriting headers/footers
            this.m_fCurrentYOffset = this.m_fHeight - MARGIN_TOP;
        }

        /// <summary>
        /// Writes the builder into the current page, by appending for the title page during the
        /// contents pass and replacing otherwise. It then clears the page and the append flag, so
        /// the next page needs InitPage or an explicit assignment.
        /// </summary>
        void FlushPage()
        {
            if(this.m_bAppendPCB)
                this.m_oCurrentPage.AppendPCB(this.m_oPCB);
            else
                this.m_oCurrentPage.SetContentStream(this.m_oPCB);

            this.m_oCurrentPage = null;
            this.m_bAppendPCB = false;
        }

        #endregion
    }
}
