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
            uint type = prcReader.ReadUnsignedInteger("AnnotationEntityType");
            switch (type) {
                case PRCTypes.PRC_TYPE_MARKUP_ItemAnnotation:// 504
                    return PRCAnnotationItem.Read(prcReader);
                case PRCTypes.PRC_TYPE_MARKUP_Reference:// 506
                    return PRCAnnotationReference.Read(prcReader);
                case PRCTypes.PRC_TYPE_MARKUP_Set:// 505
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
    }
}
