/*
 * Abstract contract for building title and identifier strings for the target document, with the
 * format left to subclasses.
 */
namespace DradeZa.DocComponents
{
    public abstract class ATitleBuilderDocComponent : ADocComponent
    {
        public ATitleBuilderDocComponent(Document target) : base(target)
        {            
        }

        public abstract string BuildShortFileName();

        public abstract string BuildShortFileNameWithoutExtension();

        /// <summary>
        /// pDirty lets the title mark unsaved changes.
        /// </summary>
        public abstract string BuildDocumentDisplayTitle(bool pDirty);

        public abstract string BuildFullyQualifiedFriendlyTitle();

        public abstract string BuildUniqueDocumentIdentifier();
    }
}
