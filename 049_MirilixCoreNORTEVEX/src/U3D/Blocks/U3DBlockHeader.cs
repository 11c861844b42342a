/*
 * Holds the file header block: version, profile flags, declaration size, file size, character
 * encoding and an optional units scaling factor. The header is read from the binary stream,
 * written back, and mirrored to and from a JSON object with named properties. When parsing, the
 * data size decides whether the scaling factor is present, but when writing or producing JSON the
 * DefinedUnits flag decides, so the two must agree for a round trip. The version checks only log,
 * so parsing continues for negative or newer major versions.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockHeader : U3DBlock
    {
        [Flags]
        public enum ProfileIdentiferFlags : uint
        {
            /// <summary>
            /// Bit masks combined in one U32; DefinedUnits is the only one this class tests, to
            /// decide whether the scaling factor is stored.
            /// </summary>
            ExtensibleProfile = 0x00000002,
            NoCompressionMode = 0x00000004, // Bit 2
            DefinedUnits = 0x00000008
        }


        public U3DBlockHeader(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {

        }

        /// <summary>
        /// Builds a header for writing with the fixed block type, encoding 106 and a data size of
        /// 24 bytes, which is 2+2+4+4+8+4 for the fixed fields.
        /// </summary>
        public U3DBlockHeader(double? unitsScalingFactor = null)
            : base(0x00443355)
        {
            this.m_iCharactorEncoding = 0x6A; // NOTE: Character Encoding is ALWAYS 106 regardless of the block compresion
            m_iDataSize = 24;

            // Passing a factor sets DefinedUnits, so WriteData appends the 8-byte double after the
            // fixed fields.
            if (unitsScalingFactor != null)
            {
                m_oProfileIdentifier |= ProfileIdentiferFlags.DefinedUnits;
                m_fUnitsScalingFactor = (double)unitsScalingFactor;
            }
        }

        protected override void ParseData()
        {

            this.m_iVersionMajor = this.ReadI16();
            this.m_iVersionMinor = this.ReadI16();

            // Verify Version numbers
            if (m_iVersionMajor < 0)
            {
                Logging.Err("Invalid negitive U3D Version: " + m_iVersionMajor.ToString() + "." + m_iVersionMinor.ToString());
            }
            else if (m_iVersionMajor > 0)
            {
                Logging.MsgSilent("Newer version of U3D : " + m_iVersionMajor.ToString() + "." + m_iVersionMinor.ToString());
            }

            
            this.m_oProfileIdentifier = (ProfileIdentiferFlags)this.ReadU32();
            this.m_iDeclarationSize = this.ReadU32();
            this.m_iFileSize = this.ReadU64();
            this.m_iCharactorEncoding = this.ReadU32();
            if (m_iCharactorEncoding != 0x6A)
            {
                Logging.DoMessageDebug("U3D different CharactorEncoding :" + m_iCharactorEncoding.ToString());
            }

            // if defined units
            if (this.m_iDataSize > 24)
            {
                m_fUnitsScalingFactor = this.ReadF64();
            }
        }

        private Int16 m_iVersionMajor;
        private Int16 m_iVersionMinor;
        private ProfileIdentiferFlags m_oProfileIdentifier;
        private UInt32 m_iDeclarationSize;
        private UInt64 m_iFileSize;
        private UInt32 m_iCharactorEncoding;
        private double m_fUnitsScalingFactor;

        public UInt64 FileSize { get { return this.m_iFileSize; } set { this.m_iFileSize = value; } }

        /// <summary>
        /// Narrows the stored double to float; it is 0 when no factor was read or given.
        /// </summary>
        public float Scale { get { return (float)this.m_fUnitsScalingFactor; } }

        public override string ToString()
        {
            return "Block Header";
        }

        protected override void WriteData()
        {
            this.WriteI16(this.m_iVersionMajor);
            this.WriteI16(this.m_iVersionMinor);

            this.WriteU32((uint)this.m_oProfileIdentifier);
            this.WriteU32(this.m_iDeclarationSize);
            this.WriteU64(this.m_iFileSize);
            this.WriteU32(this.m_iCharactorEncoding);

            // if defined units
            if ((this.m_oProfileIdentifier & ProfileIdentiferFlags.DefinedUnits) != 0)
            {
                this.WriteF64(this.m_fUnitsScalingFactor);
            }
        }

        public override void ToJSON(JsonTextWriter writer)
        {
            // Writes a named "Header" property rather than a standalone object, so the caller must
            // already be inside an open JSON object.
            writer.WritePropertyName("Header");
            writer.WriteStartObject();
            writer.WritePropertyValue("Major Version", m_iVersionMajor);
            writer.WritePropertyValue("Minor Version", m_iVersionMinor);
            writer.WritePropertyValue("Profile Identifier", m_oProfileIdentifier);
            writer.WritePropertyValue("Declaration Size", m_iDeclarationSize);
            writer.WritePropertyValue("File Size", m_iFileSize);
            writer.WritePropertyValue("Character Encoding", m_iCharactorEncoding);
            if ((m_oProfileIdentifier & ProfileIdentiferFlags.DefinedUnits) != 0)
            {
                writer.WritePropertyValue("Unit Scaling Factor", m_fUnitsScalingFactor);
            }
            writer.WriteEndObject();
        }

        public override void ParseJson(JObject obj)
        {
            m_iVersionMajor = (Int16)obj["Major Version"];
            m_iVersionMinor = (Int16)obj["Minor Version"];
            // The stored value is read as Int32 and reinterpreted as uint, so a stored 12 yields
            // NoCompressionMode | DefinedUnits.
            m_oProfileIdentifier = (ProfileIdentiferFlags)(uint)(Int32)obj["Profile Identifier"];
            m_iDeclarationSize = (uint)obj["Declaration Size"];
            m_iFileSize = (uint)obj["File Size"];
            m_iCharactorEncoding = (uint)obj["Character Encoding"];
            // The scaling factor is read only when the flag is set, matching ToJSON, which omits
            // the property otherwise.
            if ((m_oProfileIdentifier & ProfileIdentiferFlags.DefinedUnits) != 0)
            {
                m_fUnitsScalingFactor = (double)obj["Unit Scaling Factor"];
            }
        }
    }
}
