/*
 * Loads one of two bundled script libraries into a JavaScript context by reading an embedded
 * zipped resource and running its whole text as an App_Init event.
 */
using System.IO;

using DradeZa.Util;

namespace Mirilix.JavaScript.Library
{
	internal static class JavaScriptLibrary
	{
		public enum JavaScriptLibraryEnu
		{
			Forms,
			Annots
		}

		public static void LoadScript(JavaScriptContext pContext, JavaScriptLibraryEnu pLibrary)
		{
			string zipFile = null;
			switch (pLibrary)
			{
				case JavaScriptLibraryEnu.Forms:
					zipFile = "FormsLibrary.zip";
					break;
				case JavaScriptLibraryEnu.Annots:
					zipFile = "AnnotsLibrary.zip";
					break;
			}

			StreamReader reader = new StreamReader(LoadLibraryResource(zipFile));
			string cLibrary = reader.ReadToEnd();
			reader.Close();

			JavaScriptEvent lEvent = new JavaScriptEvent(EventTypeEnu.App_Init);
			string cString;
			// The text produced by the run is discarded.
			pContext.Run(lEvent, cLibrary, out cString);
		}

		static Stream LoadLibraryResource(string zipFile)
		{
			// For example, Forms resolves to "Mirilix.JavaScript.Library.FormsLibrary.zip".
			string lResourceName = "Mirilix.JavaScript.Library." + zipFile;
			return PDFUtil.LoadEmbeddedZipResource(lResourceName);
		}
	}
}
