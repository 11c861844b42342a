using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The flags tab: the flags of the active document, in their order, drawn by a FlagsView.
    /// It follows the active document and the markups added to it or deleted from it.
    /// </summary>
    public class DockTabFlags : DockTab
    {
        private readonly FlagsView m_oFlagsView;

        public DockTabFlags()
        {
            m_oFlagsView = new FlagsView { Dock = DockStyle.Fill };
            this.Controls.Add(m_oFlagsView);

            Redline.Core.OnDocumentContextSwitch += RedlineCore_OnDocumentContextSwitch;
            Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationChanged;
            Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationChanged;
        }

        public FlagsView FlagsView => m_oFlagsView;

        public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);

            m_oFlagsView.UpdateContext(Redline.Core.ActiveDocumentContext);
        }

        private void RedlineCore_OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            m_oFlagsView.UpdateContext(pDocumentContext);
        }

        /// <summary>
        /// A flag may stand on a markup, so the list is read again when a markup of the shown
        /// document comes or goes.
        /// </summary>
        private void Documents_OnAnnotationChanged(Annotation pAnnotation)
        {
            DocumentContext context = m_oFlagsView.DocumentContext;
            if (context != null && pAnnotation != null && pAnnotation.Document == context.Document)
            {
                m_oFlagsView.UpdateContext(context);
            }
        }
    }
}
