/*
 * Runs a bundled JavaScript library in a given context. The enum value picks an archive name, the
 * embedded zip resource is read to text, and the text is run as an App_Init event.
 */
using System.IO;
using Mirilix.Core.BCalsaLin;

using DradeZa.Util;

namespace DradeZa.JavaScript.Library
{
    //Loads the various components we need to get JavaScript to work with PDF in Bacon

    internal static class JavaScriptLibrary
    {
        public enum JavaScriptLibraryEnu
        {
            Forms = 0,
            Annots
        }

        public static void LoadScript(AJavaScriptContext pContext, JavaScriptLibraryEnu pLibrary)
        {
            string libraryName = null;

            // An unlisted enum value leaves libraryName null, so the resource name becomes just
            // the namespace prefix.
            switch (pLibrary)
            {
                case JavaScriptLibraryEnu.Forms:
                    libraryName = "FormsLibrary.zip";
                    break;
                case JavaScriptLibraryEnu.Annots:
                    libraryName = "AnnotsLibrary.zip";
                    break;
            }
            string fileContents = null;

            // The resource name is the namespace prefix plus the archive file name, e.g.
            // "DradeZa.JavaScript.Library.FormsLibrary.zip".
            using (StreamReader sr = new StreamReader(LoadScript(libraryName)))
            {
                fileContents = sr.ReadToEnd();
            }
            // An empty or null script is not run.
            if (!string.IsNullOrEmpty(fileContents))
            {
                string errors;
                JavaScriptEvent jsEvent = new JavaScriptEvent(pContext, EventTypeEnu.App_Init);
                // The error text from Run is not used here.
                pContext.Run(jsEvent, fileContents, out errors);
            }
        }

        /// <summary>
        /// Prepends the resource namespace and lets PDFUtil open the embedded zip resource as a
        /// stream.
        /// </summary>
        static private Stream LoadScript(string pScriptFile)
        {
            return PDFUtil.LoadEmbeddedZipResource("DradeZa.JavaScript.Library." + pScriptFile);
        }
    }
}
