/*
 * Base for lights: ReadBase reads the content base and four one-based colour indices and stores
 * them zero-based. ReadLight reads a type tag and dispatches to the subclass reader.
 * PRCAmbientLight and PRCDirectionalLight call ReadBase before any fields of their own.
 */
using DradeZa.PDFGraphics3D;
using System;

namespace Mirilix.PRC.Types.Graphics
{
    public abstract class APRCLight : PRCDataType
    {
        #region Properties

        public PRCContentPRCBase ContentPRCBase { get; protected set; }
        /// <summary>
        /// Null means the stream carried no ambient index; ReadBase reads the other three
        /// unconditionally.
        /// </summary>
        public UInt32? AmbientIndex { get; protected set; }
        public UInt32 DiffuseIndex { get; protected set; }
        public UInt32 EmissiveIndex { get; protected set; }
        public UInt32 SpecularIndex { get; protected set; }

        #endregion

        #region Constructor

        public APRCLight(uint pType)
            : base(pType, true)
        {
            this.ContentPRCBase = null;
            this.AmbientIndex = null;
            this.DiffuseIndex = 0;
            this.EmissiveIndex = 0;
            this.SpecularIndex = 0;
        }

        #endregion

        #region Methods

        protected void ReadBase(PRCReader prcReader)
        {
            this.ContentPRCBase = PRCContentPRCBase.Read(prcReader, IsReferenceable, this);

            // The boolean flags whether an ambient index follows; when it is false, AmbientIndex
            // stays null from the constructor.
            if (prcReader.ReadBoolean())
                this.AmbientIndex = prcReader.ReadUnsignedInteger() - 1;

            // Each index is stored one-based, and subtracting 1 makes it zero-based, so 3 becomes
            // 2; a stored 0 wraps to UInt32.MaxValue in an unchecked context.
            this.DiffuseIndex = prcReader.ReadUnsignedInteger() - 1;
            this.EmissiveIndex = prcReader.ReadUnsignedInteger() - 1;
            this.SpecularIndex = prcReader.ReadUnsignedInteger() - 1;
        }

        internal static APRCLight ReadLight(PRCReader a)
        {
            // As in the other factories, the tag is consumed here and an unknown tag returns null.
            UInt32 type = a.ReadUnsignedInteger();
            switch (type)
            {
                case (uint)PRCType.AmbientLight:
                    return PRCAmbientLight.ReadAmbientLight(a);
                case (uint)PRCType.PointLight:
                    return PRCPointLight.ReadPointLight(a);
                case (uint)PRCType.DirectionalLight:
                    return PRCDirectionalLight.ReadDirectionalLight(a);
                case (uint)PRCType.SpotLight:
                    return PRCSpotLight.ReadSpotLight(a);
                default:
                    return null;
            }
        }

        internal abstract void Write(PRCWriter pWriter);

        #endregion
    }
}
