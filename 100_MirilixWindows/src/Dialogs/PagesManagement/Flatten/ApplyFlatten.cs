using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Localization;
using DradeZa;

namespace Mirilix.Windows.Dialogs.PagesManagement.Flatten
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Flattens or unflattens the markups of some pages of a document in one transaction. The
    /// options' Flattening flag chooses the direction; a cancel rolls the whole document back.
    /// </summary>
    public static class ApplyFlatten
    {
        /// <summary>
        /// With layer names given, the markups are flattened once for each name (onto a layer of
        /// that name when the layer options create one); unflattening takes the layer options'
        /// unflatten choices. pErrorString holds the message of a failure, else null.
        /// </summary>
        public static bool ApplyFlattenMarkups(Document pDoc, List<int> pPages, int pProgressID, FlattenMarkupOptions pFlattenMarkupOptions,
                                               FlattenLayerOptions pLayerOptions, FlattenMarkupPopup pPopup, out string pErrorString,
                                               CancellationToken pCancellationToken, bool pCleansGraphicsState)
        {
            pErrorString = null;
            if (pDoc == null)
            {
                return false;
            }

            try
            {
                bool flattening = pFlattenMarkupOptions.Flattening;
                string comment = flattening ? CoreLoc.Translated.StrFlatteningMarkups : CoreLoc.Translated.StrUnflatteningMarkups;
                List<string> layerNames = pLayerOptions.LayerNames;
                if (layerNames == null || layerNames.Count == 0)
                {
                    layerNames = new List<string>() { null };
                }

                pDoc.TransactionStart(comment, DocTransRebuildEnum.doc | DocTransRebuildEnum.annot);
                bool cancelled = false;
                try
                {
                    foreach (int pageIndex in pPages)
                    {
                        if (pCancellationToken.IsCancellationRequested)
                        {
                            cancelled = true;
                            break;
                        }

                        Page page = pDoc.DocCatalog.Pages[pageIndex];
                        if (flattening)
                        {
                            foreach (string layerName in layerNames)
                            {
                                page.FlattenMarkups(pFlattenMarkupOptions, pCleansGraphicsState, pProgressID, pLayerOptions.CreateLayer, layerName, pPopup ?? new FlattenMarkupPopup(false, null, false, null));
                            }
                        }
                        else
                        {
                            page.UnFlattenMarkups(pProgressID, pLayerOptions.UnflattenLayerNone, pLayerOptions.UnflattenLayers);
                        }
                    }
                }
                finally
                {
                    if (cancelled)
                    {
                        pDoc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
                    }
                    else
                    {
                        pDoc.TransactionEnd();
                    }
                }

                return !cancelled;
            }
            catch (Exception ex)
            {
                pErrorString = ex.Message;
                return false;
            }
        }
    }
}
