/*
 * Loads a script library packed as an embedded zip resource, reads it to the end as text and runs
 * it once in the given context. The enum value picks the file name, and a private overload adds
 * the resource namespace prefix.
 */
using System.IO;
using DradeZa.Util;

namespace DradeZa.JavaScript.Library
{
    internal static class JavaScriptLibrary
    {
        public static void LoadScript(AJavaScriptContext pContext, JavaScriptLibraryEnu pLibrary)
        {
            string fileName = null;

            // An enum value not listed here leaves fileName null, and concatenating null leaves
            // only the namespace prefix as the resource name.
            switch (pLibrary)
            {
                case JavaScriptLibraryEnu.Forms:
                    fileName = "FormsLibrary.zip";
                    break;
                case JavaScriptLibraryEnu.Annots:
                    fileName = "AnnotsLibrary.zip";
                    break;
                case JavaScriptLibraryEnu.Error:
                    fileName = "ErrorLibrary.zip";
                    break;
            }

            string script = null;
            using (StreamReader reader = new StreamReader(LoadScript(fileName)))
            {
                script = reader.ReadToEnd();
            }

            // A null or empty script is skipped, so no event is created and nothing runs.
            if (string.IsNullOrEmpty(script) == false)
            {
                string result;
                // The library runs as an App_Init event, and the result text returned through the
                // out parameter is ignored.
                JavaScriptEvent jEvent = new JavaScriptEvent(pContext, EventTypeEnu.App_Init);
                pContext.Run(jEvent, script, out result);
            }
        }

        private static Stream LoadScript(string pScriptFile)
        {
            // For example, Forms resolves to "DradeZa.JavaScript.Library.FormsLibrary.zip".
            return PDFUtil.LoadEmbeddedZipResource("DradeZa.JavaScript.Library." + pScriptFile);
        }

        /// <summary>
        /// JavaScript library enums.
        /// </summary>
        public enum JavaScriptLibraryEnu
        {
            Forms,
            Annots,
            Error,
        }
    }
}
