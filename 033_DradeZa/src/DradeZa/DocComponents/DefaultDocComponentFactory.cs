/*
 * Default factory: it supplies the PDF file-name title builder and the file-name and URI open
 * interceptor. It returns null for the context menu and studio project components, so
 * DocComponentManager stores neither.
 */
using System.Windows.Forms;
using Mirilix.Framework;
using DradeZa.DocumentManagementSystems;

namespace DradeZa.DocComponents
{
    public class DefaultDocComponentFactory : IDocComponentFactory
    {
        public ATitleBuilderDocComponent CreateTitleBuilder(Document target)
        {
            return new StandardPDFDocumentTitleBuilder(target);
        }

        /// <summary>
        /// A null result leaves this type out of the manager's map, so GetComponent for it throws.
        /// </summary>
        public AContextMenuBuilderDocComponent CreateContextMenuBuilder(Document target)
        {
            return null;
        }

        public ADocOpenInterceptorDocComponent CreateDocOpenInterceptor(Document target)
        {
            return new DefaultDocOpenInterceptor(target);
        }

        public AStudioProjectDocComponent CreateStudioProjectComponent(Document target)
        {
            return null;
        }
    }
}
