/*
 * Decides whether an open request targets this component's document by comparing the document's
 * lower-cased full file name with the key, and the overload that takes a document source ignores
 * the source.
 */
namespace Mirilix.Windows.PDF.DocComponents
{
    using DradeZa;
    using DradeZa.Dependencies;

    public class DefaultDocOpenInterceptor : ADocOpenInterceptorDocComponent
    {
        public DefaultDocOpenInterceptor(DradeZa.Document pTargetDoc)
            : base(pTargetDoc)
        {
        }

        public override bool OfferOpenEventInterception(string pFilenameKey)
        {
            if (this.TargetObject == null || string.IsNullOrEmpty(this.TargetObject.FullFileName))
            {
                return false;
            }

            // Only the document name is lower-cased, so a key matches only when given in lower
            // case.
            if (this.TargetObject.FullFileName.ToLower() == pFilenameKey)
            {
                return true;
            }

            return false;
        }

        public override bool OfferOpenEventInterception(string pFilenameKey, IDocumentSource pOpeningDMSDoc)
        {
            return this.OfferOpenEventInterception(pFilenameKey);
        }
    }
}
