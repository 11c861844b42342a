/*
 * Builds titles for one drawing Document. The display and friendly titles prefer the
 * RemoteDisplayName of a DrawingRemoteDocument and fall back to the file name when the remote
 * document is missing or of another type. The short names always use the file name.
 */
using DradeZa;
using DradeZa.Dependencies.DocComponents;

namespace Mirilix.Core.Application.StudioRemote.Drawings
{
    public class DrawingSheetTitleBuilder :ITitleBuilder
    {
        private readonly Document _doc;

        public DrawingSheetTitleBuilder(Document d)
        {
            _doc = d;
        }
        
        /// <summary>
        /// pDirty is ignored, so saved and unsaved documents get the same title.
        /// </summary>
        public string BuildDocumentDisplayTitle(bool pDirty)
        {
            return (_doc.RemoteDocument as DrawingRemoteDocument)?.RemoteDisplayName ?? _doc.FileName;
        }

        public string BuildFullyQualifiedFriendlyTitle()
        {
            return (_doc.RemoteDocument as DrawingRemoteDocument)?.RemoteDisplayName ?? _doc.FileName;
        }

        public string BuildShortFileName()
        {
            return _doc.FileName;
        }

        public string BuildShortFileNameWithoutExtension()
        {
            return System.IO.Path.GetFileNameWithoutExtension(_doc.FileName);
        }

        public string BuildUniqueDocumentIdentifier()
        {
            // The identifier is the Document instance's GetHashCode as text, not anything taken
            // from its file name.
            return _doc.GetHashCode().ToString();
        }
    }
}
