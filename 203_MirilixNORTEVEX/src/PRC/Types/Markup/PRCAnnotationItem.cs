using System;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// Annotation item, type code 504. It can only be read.
    /// </summary>
    public class PRCAnnotationItem : APRCAnnotationEntity
    {
        /// <summary>Gets or sets the item id.</summary>
        /// <value>The item id.</value>
        public PRCReferenceOnPRCBase ItemId { get; private set; }

        /// <summary>Gets or sets the user data.</summary>
        /// <value>The user data.</value>
        public PRCUserData UserData { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="PRCAnnotationItem"/> class.</summary>
        public PRCAnnotationItem() : base(504)
        {
            ItemId = null;
            UserData = null;
        }

        /// <summary>
        /// The type code has already been consumed by the dispatcher. The fields follow in order:
        /// base content, the referenced item, then user data.
        /// </summary>
        internal static PRCAnnotationItem PRCAnnotationItemRead(PRCReader pReader)
        {
            PRCAnnotationItem almeliaPrcAnnotationItem = new PRCAnnotationItem();

            pReader.Indent("AnnotationItem");
            almeliaPrcAnnotationItem.ReadBase(pReader);
            almeliaPrcAnnotationItem.ItemId = PRCReferenceOnPRCBase.Read(pReader, true);
            almeliaPrcAnnotationItem.UserData = PRCUserData.Read(pReader);
            pReader.Dedent("AnnotationItem");

            return almeliaPrcAnnotationItem;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new NotSupportedException();
        }
    }
}
