using System.Globalization;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// One markup step of a bombardment run: a markup of AnnotType added to, deleted from, or
    /// undone or redone on the page DocumentPageIndex of a document, in the grid cell AnnotLocation.
    /// The document is named by its file, which the run opens or activates when the step comes.
    /// </summary>
    internal class BombTransMarkup : IBombTrans
    {
        public BombTransMarkup(Document pDocument, int pDocumentPageIndex, AnnotationTypeEnu pAnnotType, AnnotationActionType pAnnotAction, BBRectangleF pAnnotLocation)
        {
            FileName = pDocument.FullFileName;
            DocumentPageIndex = pDocumentPageIndex;
            AnnotType = pAnnotType;
            AnnotAction = pAnnotAction;
            AnnotLocation = pAnnotLocation;
        }

        /// <summary>
        /// The same markup and cell as pMarkup, with another action (its delete, undo or redo).
        /// </summary>
        public BombTransMarkup(BombTransMarkup pMarkup, AnnotationActionType pAnnotAction)
        {
            FileName = pMarkup.FileName;
            DocumentPageIndex = pMarkup.DocumentPageIndex;
            AnnotType = pMarkup.AnnotType;
            AnnotAction = pAnnotAction;
            AnnotLocation = pMarkup.AnnotLocation;
        }

        public string FileName { get; }
        public int DocumentPageIndex { get; }
        public AnnotationTypeEnu AnnotType { get; }
        public AnnotationActionType AnnotAction { get; }
        public BBRectangleF AnnotLocation { get; }

        /// <summary>
        /// One tab-separated line: the action, the markup type, the page (from 1), the cell (x, y,
        /// width, height) and the file.
        /// </summary>
        public void ToTextWriter(TextWriter pTextWriter)
        {
            pTextWriter.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}\t{3:0.###},{4:0.###},{5:0.###},{6:0.###}\t{7}",
                AnnotAction, AnnotType, DocumentPageIndex + 1, AnnotLocation.X, AnnotLocation.Y, AnnotLocation.Width, AnnotLocation.Height, FileName));
        }
    }
}
