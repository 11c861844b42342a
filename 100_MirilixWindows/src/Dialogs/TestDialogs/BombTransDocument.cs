using System.IO;
using DradeZa;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// One document step of a bombardment run: the active document saved, closed, or both, after
    /// the markup steps on a page or on the whole document, as the run's save and close options say.
    /// </summary>
    internal class BombTransDocument : IBombTrans
    {
        public BombTransDocument(Document pDocument, bool pSaveDocument, bool pCloseDocument)
        {
            FileName = pDocument.FullFileName;
            SaveDocument = pSaveDocument;
            CloseDocument = pCloseDocument;
        }

        public string FileName { get; }
        public bool SaveDocument { get; }
        public bool CloseDocument { get; }

        /// <summary>
        /// One tab-separated line: Save, Close or Save Close, then the file.
        /// </summary>
        public void ToTextWriter(TextWriter pTextWriter)
        {
            string action = SaveDocument && CloseDocument ? "Save Close" : SaveDocument ? "Save" : "Close";
            pTextWriter.WriteLine(action + "\t" + FileName);
        }
    }
}
