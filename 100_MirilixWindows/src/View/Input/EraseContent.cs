using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support.Text;

namespace Mirilix.Windows.View.Input
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Erases the page content inside a drawn rectangle or polygon; markups stay. As the cut
    /// tool it first puts a snapshot of that content (markups left out) on the clipboard, where
    /// the program's paste finds it.
    /// </summary>
    public class EraseContent : SelectPolyOrRectangle
    {
        private static readonly int PROGRESS_ID = UniqueID.Get();

        private readonly bool _cut;

        public EraseContent(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, bool pCut)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _cut = pCut;
            OnSelectPolygon += EraseContent_OnSelectPolygon;
        }

        public override string Message => _cut ? Resources.StrFeatureCutContent : CoreLoc.Translated.StrEraseContent;

        public override bool AllowAnnotationSelection => false;

        // The erased area is a path of straight edges, as a snapshot's clip is.
        protected override bool AllowCurves => false;

        /// <summary>
        /// Erasing changes the page, so it needs the right to edit; cutting also copies, so it
        /// needs the right to copy. Missing flags deny both.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null && pDocSecurityFlags.CanEdit && (!_cut || pDocSecurityFlags.CanCopy);
        }

        private async void EraseContent_OnSelectPolygon(List<PolyPointItem> pPoints)
        {
            Page page = Redline.Core.ActivePage;
            Document document = page?.Document;
            if (document == null)
            {
                Reset();
                return;
            }

            List<BBPointF> path = pPoints.Select(p => p.Point).ToList();
            try
            {
                if (_cut)
                {
                    // Nothing is erased when the area misses the page (no snapshot).
                    BBCopyItem copyItem = await new Snapshotter(null).CreateSnapshot(path, false, page);
                    if (copyItem == null)
                    {
                        Reset();
                        return;
                    }

                    DataObject dataObj = new DataObject();
                    dataObj.SetData("Mirilix.Windows.View.Input.BBCopyItem", copyItem);
                    Clipboard.SetDataObject(dataObj, true);
                }

                // The erase is one undo step: committed when it ran, rolled back otherwise.
                bool erased = false;
                document.TransactionStart(_cut ? Resources.StrFeatureCutContent : CoreLoc.Translated.StrEraseContent, DocTransRebuildEnum.Unknown);
                try
                {
                    erased = page.EraseContent(path, PROGRESS_ID, CancellationToken.None);
                }
                finally
                {
                    if (erased)
                    {
                        document.TransactionEnd();
                    }
                    else
                    {
                        document.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            Reset();
            Redline.Core.DoViewRefresh(document);
            if (!InputManager.StickyInterractionMode)
            {
                InputManager.SetDefaultInteraction();
            }
        }
    }
}
