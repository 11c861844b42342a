/*
 * Reads an annotation set of type 505: base content, a count of child entities each read through
 * APRCAnnotationEntity.Read, then user data.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Markup
{
    public class PRCAnnotationSet : APRCAnnotationEntity
    {
        public uint EntityCount { get; private set; }

        public APRCAnnotationEntity[] Entities { get; private set; }

        public PRCUserData UserData { get; private set; }

        public PRCAnnotationSet()
            : base(505u)// 505
        {
            EntityCount = 0;
            Entities = null;
            UserData = null;
        }

        internal static PRCAnnotationSet Read(PRCReader prcReader)
        {
            PRCAnnotationSet setObject = new PRCAnnotationSet();
            prcReader.Indent("AnnotationSet");
            setObject.ReadBase(prcReader);
            setObject.EntityCount = prcReader.ReadUnsignedInteger("EntityCount");
            List<APRCAnnotationEntity> entities = new List<APRCAnnotationEntity>();
            for (uint i = 0; i < setObject.EntityCount; i++) {
                // Each child reads its own type code, so sets can hold items, references and
                // further sets nested to any depth, and a child with an unknown code is stored as
                // a null entry.
                entities.Add(APRCAnnotationEntity.Read(prcReader));
            }
            setObject.Entities = entities.ToArray();
            setObject.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("AnnotationSet");
            return setObject;
        }
    }
}
