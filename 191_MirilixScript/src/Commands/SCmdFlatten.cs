using System;
using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Script.Commands
{
   
   
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command Takes the active document and flattens all markups to be part of the page content.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> Flatten 
	/// <br/>
	/// <b>Return Type          :</b> void
	/// <br/>
	/// <b>Minimum Product      :</b> 
	/// <br/>
	/// <b>Palette              :</b> Core\Markups\Markups
	/// <br/>
	/// <b>Minimum Version BVS  :</b> 2.0.1
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Optional Parameters: <br/></b> 
    /// <b>1                    :</b> Specifies whether or not the flatten process is reversible
    /// \nType: Bool
    /// \nRequired: true
    /// \nDefault: true    
    /// <br/>
	/// <b>2                    :</b> Specifies what type of markups to flatten
    /// 
    /// Default = 8191
    /// Image = 1
    /// Ellipse = 2
    /// Stamp = 4
    /// Snapshot = 8
    /// Text and Callout = 16
    /// Ink and Highlighter = 32
    /// Line and Dimension = 64
    /// Measure Area = 128
    /// Polyline = 256
    /// Polygon and Cloud = 512
    /// Rectangle = 1024
    /// Text Markups = 2048
    /// Group = 4096
    /// File Attachment = 8192
    /// Flags = 16384
    /// Notes = 32768
    /// Form Fields = 65536
    /// 
    /// Add together all values that should be flattened
    /// 
    ///     
    /// \nType: NumberInt
    /// \nRequired: true
    /// \nDefault: 8191    
    /// <br/>
	/// <b>3                    :</b> List or range of pages to be flattened, -1 will flatten all pages, exp: 1,2,10-20
    /// \nType: String
    /// \nRequired: true
    /// \nDefault: -1    
    /// <br/>
	/// <b>4                    :</b> Layer Name to flatten markups to
    /// \nType: String
    /// \nRequired: true
    /// \nDefault: 
    /// <br/>
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Examples: <br/></b> 
	/// <b>Script Example :</b> Flatten()
    /// <br/>
	/// <br/>
	/// <b>Script Example :</b> Flatten(true)
    /// <br/>
	/// <br/>
	/// <b>Script Example :</b> Flatten(true, 9) % Flattens Images (1) and Snapshots (8)
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdFlatten : ASCmd
	{
        #region - Members
		
		public const string NAME = "Flatten";
		public const string NAME_LOWER = "flatten";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.AllWQ;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Takes the active document and flattens all markups to be part of the page content.");
            oHelpMessage.AddParam("pRecoverable", SCmdParamType.Bool, true, "true", "Specifies whether or not the flatten process is reversible");
            oHelpMessage.AddParam("pFlags", SCmdParamType.NumberInt, true, "8191", "Specifies what type of markups to flatten\r\n\r\n  Default = 8191\r\n  Image = 1\r\n  Ellipse = 2\r\n  Stamp = 4\r\n  Snapshot = 8\r\n  Text and Callout = 16\r\n  Ink and Highlighter = 32\r\n  Line and Dimension = 64\r\n  Measure Area = 128\r\n  Polyline = 256\r\n  Polygon and Cloud = 512\r\n  Rectangle = 1024\r\n  Text Markups = 2048\r\n  Group = 4096\r\n  File Attachment = 8192\r\n  Flags = 16384\r\n  Notes = 32768\r\n  Form Fields = 65536\r\n\r\nAdd together all values that should be flattened\r\n\r\n");
            oHelpMessage.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to be flattened, -1 will flatten all pages, exp: 1,2,10-20");
            oHelpMessage.AddParam("pLayerName", SCmdParamType.String, true, "Layer Name to flatten markups to");
            oHelpMessage.AddExample(SCmdExampleType.Script, "Flatten()");
            oHelpMessage.AddExample(SCmdExampleType.Script, "Flatten(true)");
            oHelpMessage.AddExample(SCmdExampleType.Script, "Flatten(true, 9) % Flattens Images (1) and Snapshots (8)");
            return oHelpMessage;
        }

        public SCmdFlatten(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Bit values must match the numbers in the help text, because scripts pass their sum as a
        /// plain integer. Default 0x1FFF covers Image through Group (1..4096). It leaves out
        /// FileAttachment, Flags, Notes and FormFields.
        /// </summary>
        [Flags]
        private enum MarkupFlags
        {
            Default = 0x00001FFF,
            Image = 0x00000001,
            Ellipse = 0x00000002,
            Stamp = 0x00000004,
            Snapshot = 0x00000008,
            TextAndCallout = 0x00000010,
            InkAndHighlighter = 0x00000020,
            LineAndDimension = 0x00000040,
            MeasureArea = 0x00000080,
            Polyline = 0x00000100,
            PolygonAndCloud = 0x00000200,
            Rectangle = 0x00000400,
            TextMarkups = 0x00000800,
            Group = 0x00001000,
            FileAttachment = 0x00002000,
            Flags = 0x00004000,
            Notes = 0x00008000,
            FormFields = 0x00010000,
        }


        /// <summary>
        /// Parameters are positional and each is optional in order: recoverable, flags, page range,
        /// layer. Up to 4 are allowed. Bad bool or int text throws from Parse.
        /// </summary>
        public override bool Run()
        {
            ReportRun();
            if (m_oParameters.Count > 4)
                throw new Exception("Invalid Flattent Parameters");

            Document doc = m_oScriptEngine.ActiveDocument;



            // recoverable
            bool recoverable = true;
            if (m_oParameters.Count >= 1)
                recoverable = bool.Parse(m_oParameters[0]);

            // flags
            int pFlags = (int)MarkupFlags.Default;
            if (m_oParameters.Count >= 2)
                pFlags = int.Parse(m_oParameters[1]);

            // A value of -1 is mapped to Default. Any other number is used bit for bit, e.g. 9
            // selects Image (1) and Snapshot (8), and 0 selects no markup type.
            MarkupFlags flags = (MarkupFlags)(pFlags == -1 ? (int)MarkupFlags.Default : pFlags);



            // pages
            List<int> pages = new List<int>();
            // Pages are collected into the list by the base helpers. Without a third parameter
            // every page is flattened.
            if (m_oParameters.Count >= 3)
                ParsePageRange(doc, m_oParameters[2], pages);
            else
                AllPages(doc, pages);

            string layerName = null;
            if (m_oParameters.Count >= 4)
                layerName = m_oParameters[3];

            // An empty layer name counts as no layer, so flattening does not target a named layer.
            if (string.IsNullOrEmpty(layerName))
                layerName = null;



            // create our flatten options
            FlattenMarkupOptions options = new FlattenMarkupOptions(m_oScriptEngine.Documents, recoverable);

            options.FlattenBBImage = (flags & MarkupFlags.Image) == MarkupFlags.Image;
            options.FlattenCircle = (flags & MarkupFlags.Ellipse) == MarkupFlags.Ellipse;
            options.FlattenFileAttachment = (flags & MarkupFlags.FileAttachment) == MarkupFlags.FileAttachment;
            options.FlattenFlag = (flags & MarkupFlags.Flags) == MarkupFlags.Flags;
            options.FlattenFreeText = (flags & MarkupFlags.TextAndCallout) == MarkupFlags.TextAndCallout;
            options.FlattenGroups = (flags & MarkupFlags.Group) == MarkupFlags.Group;
            options.FlattenInk = (flags & MarkupFlags.InkAndHighlighter) == MarkupFlags.InkAndHighlighter;
            options.FlattenLine = (flags & MarkupFlags.LineAndDimension) == MarkupFlags.LineAndDimension;
            options.FlattenMeasureArea = (flags & MarkupFlags.MeasureArea) == MarkupFlags.MeasureArea;
            options.FlattenPolygon = (flags & MarkupFlags.PolygonAndCloud) == MarkupFlags.PolygonAndCloud;
            // Polygons and clouds share one flag, so both options follow the same bit.
            options.FlattenCloud9 = (flags & MarkupFlags.PolygonAndCloud) == MarkupFlags.PolygonAndCloud;
            options.FlattenPolyLine = (flags & MarkupFlags.Polyline) == MarkupFlags.Polyline;
            options.FlattenSnapshot = (flags & MarkupFlags.Snapshot) == MarkupFlags.Snapshot;
            options.FlattenSquare = (flags & MarkupFlags.Rectangle) == MarkupFlags.Rectangle;
            options.FlattenTextMarkup = (flags & MarkupFlags.TextMarkups) == MarkupFlags.TextMarkups;
            options.FlattenTextNote = (flags & MarkupFlags.Notes) == MarkupFlags.Notes;
            options.FlattenTextStamp = (flags & MarkupFlags.Stamp) == MarkupFlags.Stamp;
            options.FlattenRedact = false; // not settable in bookmark palette
            options.FlattenFormFields = (flags & MarkupFlags.FormFields) == MarkupFlags.FormFields;
            options.FlattenSignatures = false; // not settable in bookmark palette
            options.FlattenEverythingElse = false; // not settable in bookmark palette



            // run the flatten options against each page.
            foreach (int page in pages)
            {
                // Each page is flattened separately with the same options. The layer switch is on
                // only when a name was given.
                doc.DocCatalog.Pages[page].FlattenMarkups(options, true, -1, layerName != null, layerName);
                // Finalizers are drained and a collection is forced after each page, to release
                // page resources before the next page in a long range.
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            }

            return true;
        }


	}
}
