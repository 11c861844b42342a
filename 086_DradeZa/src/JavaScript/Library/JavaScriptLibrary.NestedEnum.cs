using Mirilix.Core.Logger;
using DradeZa.Util;
using System;
using System.IO;
using System.Linq;

namespace DradeZa.JavaScript.Library
{
	/// <summary> This class will load the required JavaScript libraries </summary>
	static class JavaScriptLibrary
	{
		/// <summary> Simple way to select which library to load when creating the JS script </summary>
		public enum JavaScriptLibraryEnu { Forms, Annots, Error };


		/// <summary> Load a JavaScript library script and run it </summary>
		/// <param name="pContext">The JavascriptContext to load the script into</param>
		/// <param name="pLibrary">Indicates which library to load (Forms, Annots, Error)</param>
		public static void LoadScript(AJavaScriptContext pContext, JavaScriptLibraryEnu pLibrary)
		{
			// A value outside the three enum members leaves this null, and building the resource
			// name or the reader will then fail.
			String szScriptFile = null;
			switch (pLibrary)
			{
				case JavaScriptLibraryEnu.Forms:
					szScriptFile = "FormsLibrary.zip";
					break;
				case JavaScriptLibraryEnu.Annots:
					szScriptFile = "AnnotsLibrary.zip";
					break;
				case JavaScriptLibraryEnu.Error:
					szScriptFile = "ErrorLibrary.zip";
					break;
			}

			String szScript = null;
			// The stream holds the unzipped script text; the reader disposes it when done.
			using (StreamReader sr = new StreamReader(LoadScript(szScriptFile)))
			{
				szScript = sr.ReadToEnd();
			}

			// An empty library is skipped. Script errors are returned through szError and then
			// ignored, so a failing library load does not throw.
			if (!String.IsNullOrEmpty(szScript))
			{
				String szError;
				// Libraries run as an App_Init event, before any document event.
				JavaScriptEvent oEvent = new JavaScriptEvent(pContext, EventTypeEnu.App_Init);
				pContext.Run(oEvent, szScript, out szError);
			}

		}

		/// <summary> Opens a zipped js source from within our DradeZa.dll file and returns a stream to the inflated javascript code </summary>
		/// <param name="pScriptFile">The script within DradeZa.dll resources</param>
		/// <returns>stream to the javascript source code</returns>
		private static Stream LoadScript(string pScriptFile)
		{
			// The resource name is the namespace prefix plus the zip file name, for example
			// "DradeZa.JavaScript.Library.FormsLibrary.zip".
			return PDFUtil.LoadEmbeddedZipResource("DradeZa.JavaScript.Library." + pScriptFile);
		}
	}
}
