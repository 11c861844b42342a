/*
 * Holds a light resource block: name, attribute flags, light type, color, attenuation, spot angle
 * and intensity. ParseData and WriteData walk these fields in the same order, with color going
 * through U3DColor as RGBX and attenuation handled by U3DLightAttenuation against this block's
 * read and write methods. A null reader gives defaults instead: an enabled ambient light, the
 * default color, attenuation built from 1, 0, 0, and zero spot angle and intensity.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockLightResource : U3DBlock
    {
        /// <summary>
        /// Stored as one U32 with no public accessor, so the flags are only set by the constructor
        /// or ParseData and written back unchanged.
        /// </summary>
        [Flags]
        private enum LightAttributesType : UInt32
        {
            LightEnabled = 0x00000001,
            Specular = 0x00000002, // Bit 1
            SpotDecay = 0x00000004 //Bit 2
        }

        /// <summary>
        /// Stored as a single byte; a parsed byte outside 0 to 3 is still kept as an unnamed enum
        /// value, since the cast does not validate it.
        /// </summary>
        public enum LightTypeEnum : byte
        {
            Ambient = 0,
            Directional = 1,
            Point = 2,
            Spot = 3
        }

        #region Private Member variables
        private LightAttributesType m_eAttributes;
        private LightTypeEnum m_eLightType;
        private BBColor4 m_oColor;
        private U3DLightAttenuation m_oAttenuation;
        private float m_fSpotAngle;
        private float m_fIntensity;
        #endregion

        #region Public Accessors

        public U3DLightAttenuation Attenuation
        {
            get { return m_oAttenuation; }
            set { m_oAttenuation = value; }
        }

        public LightTypeEnum LightType
        {
            get { return m_eLightType; }
            set { m_eLightType = value; }
        }

        public float Intensity
        {
            get { return m_fIntensity; }
            set { m_fIntensity = value; }
        }

        public BBColor4 Color
        {
            get { return m_oColor; }
            set { this.m_oColor = value; }
        }

        public float SpotAngle
        {
            get { return m_fSpotAngle; }
            set { m_fSpotAngle = value; }
        }
        #endregion


        public static U3DBlockLightResource GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockLightResource(pU3DFile, BLOCK_Light_Resource, null);
        }

        public U3DBlockLightResource(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader) :
            base(pU3DFile, pType, pU3DReader)
        {
            if (null == pU3DReader) // Defaults
            {
                this.Name = String.Empty;
                this.m_eAttributes = LightAttributesType.LightEnabled;
                this.m_eLightType = LightTypeEnum.Ambient;
                this.m_oColor = U3DColor.GetDefault();
                this.m_oAttenuation = new U3DLightAttenuation(this, 1, 0, 0);
                this.m_fSpotAngle = 0;
                this.m_fIntensity = 0;
            }
        }

        protected override void WriteData()
        {
            WriteString(this.Name);
            WriteU32((UInt32)m_eAttributes);
            WriteU8((Byte)m_eLightType);
            // RGBX is the same layout ReadRGBX consumes in ParseData, so the two must stay in
            // step.
            U3DColor.WriteRGBX(m_oColor, this);
            m_oAttenuation.Write(this);
            WriteF32(m_fSpotAngle);
            WriteF32(m_fIntensity);
        }

        protected override void ParseData()
        {
            this.Name = this.ReadString();
            m_eAttributes = (LightAttributesType)this.ReadU32();
            m_eLightType = (LightTypeEnum)this.ReadU8();
            m_oColor = U3DColor.ReadRGBX(this);
            // This constructor reads the attenuation values from the stream at this point, so it
            // must stay between the color and the spot angle.
            m_oAttenuation = new U3DLightAttenuation(this);
            m_fSpotAngle = this.ReadF32();
            m_fIntensity = this.ReadF32();
        }

        public override string ToString()
        {
            return "Block LightResource";
        }
    }
}
