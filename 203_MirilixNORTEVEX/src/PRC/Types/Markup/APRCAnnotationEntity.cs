/*
 * Serves as the base for annotation entities: subclass readers call ReadBase first to record the
 * current file structure and read the graphics-bearing base content, and PRCAnnotationEntityRead
 * reads the type tag and hands off to the matching subclass reader.
 */
namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    public abstract class APRCAnnotationEntity : PRCDataType
    {
        /// <summary>Gets or sets the content prc base with graphics.</summary>
        /// <value>The content prc base with graphics.</value>
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }

        internal abstract void Write(PRCWriter pWriter);

        /// <summary>Initializes a new instance of the <see cref="APRCAnnotationEntity"/> class.</summary>
        public APRCAnnotationEntity(uint pType) : base(pType, true)
        {
            ContentPRCBaseWithGraphics = null;
        }

        /// <summary>
        /// Must run before a subclass reads its own fields, since this base content comes first in
        /// the stream.
        /// </summary>
        protected void ReadBase(PRCReader prcReader)
        {
            FileStructure = prcReader.CurrentFileStructure;
            ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, IsReferenceable, this);   
        }

        internal static APRCAnnotationEntity PRCAnnotationEntityRead(PRCReader pReader)
        {
            // Subclass readers expect this tag already consumed; an unmatched tag such as 507 logs
            // a message and returns null without reading further.
            uint type = pReader.ReadUnsignedInteger("AnnotationEntityType");
            switch (type)
            {
                case 504:
                    return PRCAnnotationItem.PRCAnnotationItemRead(pReader);
                case 506:
                    return PRCAnnotationReference.PRCAnnotationReferenceRead(pReader);
                case 505:
                    return PRCAnnotationSet.PRCAnnotationSetRead(pReader);
                default:
                    pReader.WriteString("bad type");
                    return null;
            }
        }
    }
}
