using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Types.TopologyItems;
using DradeZa.PDFGraphics3D;
using DradeZa.Annotations;
using SlimDX;
using SlimDX.Direct3D9;
using System.Collections.Generic;

namespace Mirilix.PRC.Types.Markup
{
    /**
     * <summary>
     * The PRCAnnotationSet (3D set of shaded lines) is a utility PRC type that extends the
     * PRCAnnotationEntity. It is a grouping of lines which are drawn with projected polygon
     * offsetting and shading.
     * </summary>
     **/
    public class PRCAnnotationSet
        : APRCAnnotationEntity
    {
        /**    <summary>
         * Number of APRCAnnotationSets in the set.
         * </summary>
         * */
        public uint EntityCount
        {
            get;
            private set;
        }

        /**    <summary>
         * APRCAnnotationEntities in the set.
         * </summary>
         * */
        public APRCAnnotationEntity[] Entities
        {
            get;
            private set;
        }

        /// <summary>
        /// PRCUserData.
        /// </summary>
        public PRCUserData UserData
        {
            get;
            private set;
        }

        /**
        * <summary>
        * Instantiate new PRCAnnotationSet.
        * </summary>
        * */
        public PRCAnnotationSet()
            : base(505)
        {
            EntityCount = 0;
            Entities = null;
            UserData = null;
        }

        /**
         * <summary>
         * Read a PRC annotation set.
         * </summary>
         * <param name="prcreader">Instance of the PRCReader class from where to read from.</param>
         * <returns>New PRCAnnotationSet, populated with data read from the prcreader.</returns>
         **/
        internal static PRCAnnotationSet Read(Mirilix.IO.PRCReader prcreader)
        {
            PRCAnnotationSet oPRCAnnotationSet = new PRCAnnotationSet();

            prcreader.Indent("AnnotationSet");

            oPRCAnnotationSet.ReadBase(prcreader);

            oPRCAnnotationSet.EntityCount = prcreader.ReadUnsignedInteger("EntityCount");
            List<APRCAnnotationEntity> entities = new List<APRCAnnotationEntity>();
            for (uint i = 0; i < oPRCAnnotationSet.EntityCount; i++)
            {

                entities.Add(APRCAnnotationEntity.Read(prcreader));
            }
            oPRCAnnotationSet.Entities = entities.ToArray();
            oPRCAnnotationSet.UserData = PRCUserData.Read(prcreader);

            prcreader.Dedent("AnnotationSet");

            return oPRCAnnotationSet;
        }

        /// <summary>
        /// Build a 3D part from the contained annotation entities;
        /// </summary>
        /// <param name="pDevice">The D3D9 Device.</param>
        /// <param name="pAnnotation3D">The annotation which the part will be added to.</param>
        /// <param name="pParentTransform">The parent transformation</param>
        /// <returns>The 3D part.</returns>
        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform)
        {
            List<APart3D> childParts = new List<APart3D>((int)this.EntityCount);
            for(uint i = 0; i < this.EntityCount; ++i)
            {
                APart3D entity = Entities[i].BuildPart(pDevice, pAnnotation3D, pParentTransform);
                if(entity != null)
                {
                    childParts.Add(entity);
                }
            }
            return new Part3DGroup(pDevice, pAnnotation3D, "markupgroup", childParts, pParentTransform);
        }
    }
    #region Templates

    /// <summary>
    /// PRCAnnotationSet (3D set of shaded lines) is a utility PRC type that extends the PRCAnnotationEntity PRC type.
    /// It is a grouping of lines which are drawn with projected polygon offsetting and shading. 
    /// This group does not encode a sub-graph PRC type. It encodes a sequence of delimited annotation entities.
    /// </summary>
    #endregion
}
