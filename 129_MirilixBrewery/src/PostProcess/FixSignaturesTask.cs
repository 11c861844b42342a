/*
 * Walks every page of the document, reloads each page's annotations, ignores the progress callback
 * and always returns true.
 */
using Mirilix.Core.Utilities.GUI;
using DradeZa;

namespace Mirilix.Brewery.PostProcess
{
    class FixSignaturesTask : APostProcessTask
    {
        public override bool Process(PsDoc pPsDoc, Document pDoc, IProgressCallback pCallBack)
        {

            foreach (Page oPage in pDoc.DocCatalog.Pages)
            {
                oPage.Annotations.Load(false, true);
            }

            return true;
        }
    }
}
