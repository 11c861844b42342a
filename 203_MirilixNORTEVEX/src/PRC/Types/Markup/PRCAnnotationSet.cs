using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// This class stores an array of entities.
    /// </summary>
    public class PRCAnnotationSet : APRCAnnotationEntity
    {
        #region Properties

        private uint m_uiEntityCount;

        /// <summary>
        /// Number of entities (read only).
        /// </summary>
        public uint EntityCount
        {
            get { return m_uiEntityCount; }
            private set { m_uiEntityCount= value; }
        }

        private APRCAnnotationEntity[] m_oEntities;
        
        /// <summary>
        /// the entities.
        /// </summary>
        public APRCAnnotationEntity[] Entities
        {
            get { return m_oEntities; }
            private set { m_oEntities= value; }
        }

        private PRCUserData m_oUserData;

        /// <summary>
        /// User data.
        /// </summary>
        public PRCUserData UserData
        {
            get { return m_oUserData; }
            private set { m_oUserData= value; }
        }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Otional constructor.
        /// </summary>
        public PRCAnnotationSet()
            : base(505u)
        {
            EntityCount = 0;
            Entities = null;
            UserData = null;
        }

        #endregion

        #region Public Methods - Static

        /// <summary>
        /// Read an annotation set from a stream (no check for type).
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns>
        /// </returns>
        internal static PRCAnnotationSet Read(PRCReader prcReader)
        {
            // Character                : Type
            // Boolean                  : IsReferenceable
            // UnsignedInteger          : StopMarker
            // 4 Bits                   : CADID
            // ObjectId (8 Byte)        : ObjectId

            // Unsigned Integer         : EntityCount
            // APRCAnnotationEntity[]   : Entities
            // PRCUserData              : UserData

            PRCAnnotationSet tProxy = new PRCAnnotationSet();
            // The indent and dedent labels must match, so every exit from this method passes
            // through the dedent below.
            prcReader.Indent("AnnotationSet");
            // Unlike the other markup readers, this one reads no type value first; the caller must
            // already have consumed and checked it.
            tProxy.ReadBase(prcReader); // PRCAnnotationEntity
            // the set's entities
            tProxy.EntityCount = prcReader.ReadUnsignedInteger("EntityCount");
            List<APRCAnnotationEntity> tEntities = new List<APRCAnnotationEntity>();
            // EntityCount is a uint that drives an int loop counter, so the count comes straight
            // from the stream with no upper bound. Zero gives an empty array, never null.
            for (int i = 0; i < tProxy.EntityCount; i++)
            {
                // Each entity is read in order from the same stream, so a failed entity read
                // shifts every later field.
                tEntities.Add(APRCAnnotationEntity.Read(prcReader));
            }
            // After a read, Entities always holds exactly EntityCount items, but it stays null on
            // an object built with the constructor.
            tProxy.Entities = tEntities.ToArray();
            tProxy.UserData = PRCUserData.Read(prcReader);

            prcReader.Dedent("AnnotationSet");
            return tProxy;
        }

        #endregion
    }
}
