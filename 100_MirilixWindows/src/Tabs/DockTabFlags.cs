using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Flags;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The flags tab: the flags of the active document, in their order, drawn by a FlagsListView.
    /// It follows the active document and the markups added to it or deleted from it.
    /// </summary>
    public class DockTabFlags : DockTab
    {
        private readonly FlagsListView m_oFlagsView;

        public DockTabFlags()
        {
            m_oFlagsView = new FlagsListView { Dock = DockStyle.Fill };
            this.Controls.Add(m_oFlagsView);

            Redline.Core.OnDocumentContextSwitch += RedlineCore_OnDocumentContextSwitch;
            Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationChanged;
            Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationChanged;
        }

        public FlagsListView FlagsView => m_oFlagsView;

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
                m_oFlagsView.Update();
            }
        }
    }

    /// <summary>
    /// The list of a document context's flags (its catalog's flags). A double click on a flag
    /// jumps to the markup it stands on, or runs its action, as the document view's flags do.
    /// </summary>
    public class FlagsListView : ListBox
    {
        private DocumentContext m_oDocumentContext;

        public FlagsListView()
        {
            this.IntegralHeight = false;
            this.DisplayMember = nameof(BSIFlagItem.Title);
        }

        public DocumentContext DocumentContext => m_oDocumentContext;

        /// <summary>
        /// Shows the flags of another document context (none for null).
        /// </summary>
        public void UpdateContext(DocumentContext pDocumentContext)
        {
            m_oDocumentContext = pDocumentContext;
            Update();
        }

        /// <summary>
        /// Reads the flags of the shown document context again.
        /// </summary>
        public new void Update()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Update));
                return;
            }

            BSIFlags flags = m_oDocumentContext?.Document.DocCatalog?.Flags;

            BeginUpdate();
            Items.Clear();
            if (flags != null)
            {
                foreach (BSIFlagItem flag in flags)
                {
                    Items.Add(flag);
                }
            }
            EndUpdate();
        }

        /// <summary>
        /// Scrolls to the last flag (new flags are added at the end).
        /// </summary>
        public void JumpToEnd()
        {
            if (Items.Count > 0)
            {
                TopIndex = Items.Count - 1;
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            int index = IndexFromPoint(e.Location);
            BSIFlagItem flag = (index != NoMatches) ? Items[index] as BSIFlagItem : null;
            if (flag == null || m_oDocumentContext == null)
            {
                return;
            }

            if (flag.Markup != null)
            {
                m_oDocumentContext.JumpToMarkup(flag.Markup);
                Redline.Core.DoViewRefresh(m_oDocumentContext.Document);
            }
            else if (flag.Action != null)
            {
                Redline.Core.DoAction(flag.Action, null, false);
            }
        }
    }
}
