using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.View;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.User.FeatureElements
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The Multiply command: copies the selected markups, asks in the offset dialog
    /// (OffsetViewModel) how many copies to make, in which direction and how far apart, and pastes
    /// the copies that fit on the page in one undo step.
    /// </summary>
    internal class FeatureOffset
    {
        private readonly Revu _revu;

        public FeatureOffset(Revu pRevu)
        {
            _revu = pRevu;
        }

        public void Execute(object sender, EventArgs e)
        {
            DocumentContext dc = _revu.ActiveDocumentContext;
            if (dc == null || dc.ActiveAnnotations.Count == 0)
            {
                return;
            }

            // The selection is taken before the copy, which works on the same selection. The
            // copies go to the page of the first selected markup.
            List<Annotation> annotations = new List<Annotation>(dc.ActiveAnnotations);
            Page page = annotations[0].Page;
            if (!_revu.ClipboardManager.CopyItem())
            {
                return;
            }

            var copyItem = _revu.ClipboardManager.GetBBCopyItem(true);
            if (copyItem == null)
            {
                return;
            }

            var context = Redline.Core.RevuContextModel;
            var viewModel = new OffsetViewModel(annotations, copyItem, context.ActiveDocumentContextModel?.ActivePageModel, context.MeasurementProperties, context.ActiveScaleModel);
            if (viewModel.DialogService.ShowModal(viewModel) != BBDialogResult.OK)
            {
                return;
            }

            // Copy n is pasted n offsets from the source, with its copy item's origin at the
            // location the view model gives. Copies stop at the first one that leaves the page.
            Redline.Core.BatchAnnotationManager.Begin(page.Document, CoreLoc.Translated.StrMultiply);
            try
            {
                for (uint i = 1; i <= viewModel.Copies; i++)
                {
                    if (!viewModel.CheckCopyBounds(i))
                    {
                        break;
                    }

                    copyItem.PasteItem(page, dc, viewModel.GetCopyLocation(i), false, true, out _);
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(page.Document);
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(page.Document, GraphicsUtil.RefreshFlags.Annotations);
        }
    }
}
