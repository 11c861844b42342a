using System;
using System.Collections.Generic;


namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// new
	///     [<pageWidth>][<pageHeight>][<pageCount>][<pageStyle>]
	/// 
	/// Parameters:
	///     <pageWidth> - Width of page in inches
	///     <pageHeight> - Height of page in inches (required if width specified)
	///     <pageCount> - Count of pages to create on new document
	///     <pageStyle> being a PageStyle enumeration integer value as follows:
	///         0 = Blank
	///         1 = Notebook
	///         2 = 1/8&quot; Grid
	///         3 = ¼&quot; Grid
	///         4 = Engineering Grid
	///         5 = 0.5 cm Grid
	///         6 = 1 cm Grid
	///         7 = ½&quot; isometric Grid
	///         8 = 0.5 cm isometric Grid
	/// 
	/// Creates a new Blank PDF file based on the parameters passed in. 
	/// The default page size is 8.5x11&quot;.
	/// The default count is 1.
	/// The default page style is Blank.
	/// </summary>
	internal class SCmdNew : ASCmd
	{
		public const string NAME = "New";
		public const string NAME_LOWER = "new";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return ScriptCmdTypeEnum.Normal;
			}
		}

		#region Help Information
		internal static HelpSCmd GetStaticHelpSCmd()
		{
			HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
				"Creates a new blank PDF file using the specified parameters for width, height, \r\n" +
				"count and style. The default size is 8.5x11”, the default count is 1, and the default \r\n" +
				"style is blank.");
			oHelp.AddParam("pWidth", SCmdParamType.NumberFloat, true, @"8.5",
				"Width of page in inches");
			oHelp.AddParam("pHeight", SCmdParamType.NumberFloat, true, @"11",
				"Height of page in inches (required if width specified)");
			oHelp.AddParam("pCount", SCmdParamType.NumberInt, true, @"1",
				"Number of pages to create on new document");
			oHelp.AddParam("pStyle", SCmdParamType.NumberInt, true, @"0",
				"Page Style as follows:" +
				"\r\n" +
				"\r\n0 = Blank" +
				"\r\n1 = Notebook" +
				"\r\n2 = 1/8” Grid" +
				"\r\n3 = ¼” Grid" +
				"\r\n4 = Engineering Grid" +
				"\r\n5 = 0.5 cm Grid" +
				"\r\n6 = 1 cm Grid" +
				"\r\n7 = ½” Isometric Grid" +
				"\r\n8 = 0.5 cm Isometric Grid");
			oHelp.AddExample(SCmdExampleType.Script, "New()");
			oHelp.AddExample(SCmdExampleType.Script, "New(8.5, 11)");
			oHelp.AddExample(SCmdExampleType.Script, "New(8.5, 11, 10, 3)");
			
			// Groups parameters 0 and 1, since width and height must be given together.
			oHelp.AddGroup(0, 1);
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdNew(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run()
		{
			ReportRun();
			float pageX;
			float pageY;
			int cPagesCreate;
			Page.PageStyleEnum iPageStyle;

			// One parameter is rejected, so a width without a height is an error. Each additional
			// count adds page count and then style.
			switch(m_oParameters.Count)
			{
				case 0:
					m_oScriptEngine.NewDocument();
					break;

				case 2:

					// Parsing uses PDFUtil.NFI instead of the current culture, so "8.5" is read
					// the same way under any locale.
					pageX = float.Parse(m_oParameters[0], 
						DradeZa.Util.PDFUtil.NFI);
					pageY = float.Parse(m_oParameters[1], 
						DradeZa.Util.PDFUtil.NFI);

					// The size is validated before any document is created.
					ValidatePDFPageSize(pageX, pageY);

					m_oScriptEngine.NewDocument(pageX, pageY);

					break;

				case 3:

					pageX = float.Parse(m_oParameters[0], 
						DradeZa.Util.PDFUtil.NFI);
					pageY = float.Parse(m_oParameters[1], 
						DradeZa.Util.PDFUtil.NFI);

					ValidatePDFPageSize(pageX, pageY);

					cPagesCreate = int.Parse(m_oParameters[2]);

					m_oScriptEngine.NewDocument(pageX, pageY, cPagesCreate);

					break;

				case 4:

					pageX = float.Parse(m_oParameters[0], 
						DradeZa.Util.PDFUtil.NFI);
					pageY = float.Parse(m_oParameters[1], 
						DradeZa.Util.PDFUtil.NFI);

					ValidatePDFPageSize(pageX, pageY);

					cPagesCreate = int.Parse(m_oParameters[2]);
					// The style integer is cast without a range check, with 0 to 8 listed in the
					// help.
					iPageStyle = (Page.PageStyleEnum)int.Parse(m_oParameters[3]);

					m_oScriptEngine.NewDocument(pageX, pageY, cPagesCreate, 
						iPageStyle);

					break;

				default:
					throw new Exception("Invalid New Parameters");
			}

			return true;
		}
	}
}
