/*
 * Reads an annotation item of type 504 after APRCAnnotationEntity.Read has consumed its type code:
 * the shared base content, one reference to the annotated item, then user data, in the order the
 * stream holds them.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    public class PRCAnnotationItem : APRCAnnotationEntity
    {
        public Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase ItemId { get; private set; }

        public PRCUserData UserData { get; private set; }

        public PRCAnnotationItem()
            : base(504u)// 504
        {
            ItemId = null;
            UserData = null;
        }

        internal static PRCAnnotationItem Read(PRCReader prcReader)
        {
            PRCAnnotationItem itemObject = new PRCAnnotationItem();
            prcReader.Indent("AnnotationItem");
            itemObject.ReadBase(prcReader);
            itemObject.ItemId = Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase.Read(prcReader, true);
            itemObject.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("AnnotationItem");
            return itemObject;
        }
    }
}
