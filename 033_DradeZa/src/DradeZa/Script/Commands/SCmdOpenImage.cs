using System;
using System.Collections.Generic;
using System.IO;



namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// openimage
	///     <image>[<image1>]...
	/// 
	/// Parameters:
	///     * <image> have to be compatible to System.Drawing.Image (.jpg, .png, .tif etc.)
	/// 
	/// Takes one or more image files, rasterizes them and places them into a new pdf document.
	/// This new document is active and on the top of the document stack.
	/// </summary>
	internal class SCmdOpenImage : ASCmd
	{
		public const string NAME = "OpenImage";
		public const string NAME_LOWER = "openimage";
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
				"Converts and combines image files to PDF and pushes it to the top of the document \r\n" +
				"stack thus making it active.");
			oHelp.AddParam("pImage1", SCmdParamType.String, false,
									"Filename of image to open");
			oHelp.AddParam("pImageN", SCmdParamType.String, true, true,
				"Filename of additional images to open");
			oHelp.AddExample(SCmdExampleType.Script, "OpenImage(“Picture1.jpg”)");
			oHelp.AddExample(SCmdExampleType.Script,
				"OpenImage(“drawing.tiff”, “scan.png”, “photo.jpg”)");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdOpenImage(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run()
		{
			ReportRun();

			// At least one image is required.
			if(m_oParameters.Count < 1)
				throw new Exception("Invalid Close Parameters");

			// checking that all the file exist
			foreach(string sItem in m_oParameters)
			{
				if(!File.Exists(sItem))
					throw new Exception("Image file not found: [" + sItem + "]");
			}

			Document oDoc;

			DradeZa.Util.ImageToPDF oItop = new DradeZa.Util.ImageToPDF();

			// All images go into one new document, in parameter order.
			oDoc = oItop.GetPDFDocument(m_oScriptEngine.GetApplication(), true, false,
				-1, m_oParameters.ToArray());

			// The new document becomes the active one on top of the stack.
			m_oScriptEngine.GetApplication().ActivateNewDocument(oDoc);

			return true;
		}
	}
}
