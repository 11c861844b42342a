/*
 * Reads one PRC annotation entity. Read takes the entity's type code from the stream and hands off
 * to the item (504), set (505) or reference (506) reader. Each of those calls ReadBase first, so
 * the file structure and shared graphics content are in place before its own fields. An unknown
 * code logs a message and returns null. GetUniqueIdString depends on ReadBase having run, and
 * Write always throws.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    public abstract class APRCAnnotationEntity : PRCDataType
    {
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }

        public APRCAnnotationEntity(uint pType)
            : base(pType, true)
        {
            ContentPRCBaseWithGraphics = null;
        }

        protected void ReadBase(PRCReader prcReader)
        {
            FileStructure = prcReader.CurrentFileStructure;
            ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, IsReferenceable, this);
        }

        internal static APRCAnnotationEntity Read(PRCReader prcReader)
        {
            // The type code is consumed here, so the subclass readers start directly at the base
            // content, and their constructors supply the code for Type instead.
            uint type = prcReader.ReadUnsignedInteger("AnnotationEntityType");
            switch (type) {
                case 504u:// 504
                    return PRCAnnotationItem.Read(prcReader);
                case 506u:// 506
                    return PRCAnnotationReference.Read(prcReader);
                case 505u:// 505
                    return PRCAnnotationSet.Read(prcReader);
                default:
                    prcReader.WriteString("bad type");
                    return null;
            }
        }

        public string GetUniqueIdString()
        {
            return PRCDataType.GetUniqueIdString(FileStructure.FileStructureHeader.FileStructureID, Type, ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
        }
    
        /// <summary>
        /// This library's PRC writer does not serialize annotation entities; writing one is refused, as for the
        /// other entity kinds it only reads.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
