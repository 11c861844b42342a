using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Stamp;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    /// <summary>
    /// The seal on the batch-sign preview: the first page of the loaded seal stamp, drawn to the
    /// control's size.
    /// </summary>
    public class BatchSignPreviewControlSeal : BatchSignPreviewControl
    {
        private StampWrapper _stamp;

        public BatchSignPreviewControlSeal(BatchSignDocumentPreviewViewModel pViewModel)
            : base(pViewModel)
        {
        }

        public StampWrapper Stamp => _stamp;

        /// <summary>
        /// Opens the seal file; on success the seal shows at the stamp's own size.
        /// </summary>
        public bool LoadStamp(string pFileName, HandlerDocumentPassword pOnPromptPassword, out Documents.DocumentOpenResultEnu pResults)
        {
            CloseStamp();
            var stamp = new StampWrapper(pFileName, pOnPromptPassword);
            if (!stamp.Open(out pResults))
            {
                stamp.Close();
                Visible = false;
                return false;
            }
            _stamp = stamp;
            SetPageSize(new BBSizeF(_stamp.StampWidth, _stamp.StampHeight));
            Visible = true;
            return true;
        }

        public void CloseStamp()
        {
            if (_stamp != null)
            {
                _stamp.Close();
                _stamp = null;
            }
            RefreshContent();
        }

        protected override bool DrawContent(APDFGraphics pGraphics)
        {
            var document = _stamp?.Document;
            if (document == null)
            {
                return false;
            }
            Page page = document.DocCatalog.Pages[0];
            pGraphics.ScaleTransform(Width / page.Width, Height / page.Height);
            var request = new Core.Application.Rendering.RenderServices.RenderServiceRequest(page)
            {
                Graphics = pGraphics,
                ClipRect = new BBRectangleF(0, 0, page.Width, page.Height),
                DrawParams = new DrawParams() { ShowHyperlinks = false }
            };
            return Revu.Application.RenderService.ProcessRenderRequest(request).DrawResult == DrawResult.Success;
        }
    }
}
