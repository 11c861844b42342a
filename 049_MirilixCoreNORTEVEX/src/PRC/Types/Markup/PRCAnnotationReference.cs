/*
 * Reads an annotation reference of type 506 after APRCAnnotationEntity.Read has consumed its type
 * code: base content, a count, that many references to linked items, then user data.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    public class PRCAnnotationReference : APRCAnnotationEntity
    {
        public uint LinkedItemCount { get; private set; }

        public Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase[] LinkedItems { get; private set; }

        public PRCUserData UserData { get; private set; }

        public PRCAnnotationReference()
            : base(506u)// 506
        {
            LinkedItemCount = 0;
            LinkedItems = null;
        }

        internal static PRCAnnotationReference Read(PRCReader prcReader)
        {
            PRCAnnotationReference referenceObject = new PRCAnnotationReference();
            prcReader.Indent("AnnotationReference");
            referenceObject.ReadBase(prcReader);
            // The count sets how many references follow. A count of 0 gives an empty LinkedItems
            // array, not null, so after Read LinkedItems.Length always equals LinkedItemCount.
            referenceObject.LinkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemCount");
            List<Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase> linkedItems = new List<Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase>();
            for (uint i = 0; i < referenceObject.LinkedItemCount; i++) {
                linkedItems.Add(Core.NORTEVEX.PRC.Types.Misc.PRCReferenceOnPRCBase.Read(prcReader, true));
            }
            referenceObject.LinkedItems = linkedItems.ToArray();
            referenceObject.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("AnnotationReference");
            return referenceObject;
        }
    }
}
