/*
 * Reads a PRC texture definition record. Its fields are a picture index, a dimension, a mapping
 * type with an optional operator, mapping attributes with intensities and components, and a
 * texture function with an optional blend colour. These are followed by blend parameters, an
 * application mode with an optional alpha test, wrapping modes and an optional texture
 * transformation. Read checks the 712 type code, then reads each field in stream order. Several
 * fields appear only when an earlier value selects them, so the order and the conditions of the
 * reads must match the stream exactly. The nested enums name the integer codes; only the mapping
 * type is stored offset by one. Writing is not supported.
 */
#region Includes

using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types;

#endregion

namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    public class PRCTextureDefinition : PRCDataType
    {
        #region Constructors
        /// <summary>
        /// Fields that Read fills only conditionally start as null and stay null when the stream
        /// does not contain them.
        /// </summary>
        public PRCTextureDefinition() : base(712u, true)
        {
            ContentPRCBase = null;
            PictureIndex = 0;
            Dimension = 0;
            MappingType = TextureMappingTypeEnum.ApplicationChooses;
            MappingOperator = null;
            Attributes = 0;
            AttributeIntensityCount = 0;
            AttributeIntensities = null;
            AttributeComponentCount = 0;
            AttributeComponents = null;
            Function = TextureFunctionEnum.Unknown;
            BlendComponents = null;
            BlendSrcRGB = TextureBlendParameterEnum.Unknown;
            BlendSrcAlpha = TextureBlendParameterEnum.Unknown;
            ApplicationMode = TextureApplicationModeEnum.Unknown;
            AlphaTest = null;
            AlphaTestReference = null;
            WrappingModeS = TextureWrappingModeEnum.Unknown;
            WrappingmodeT = null;
            WrappingModeR = null;
            HasTextureTransformation = false;
            TextureTransformation = null;
        }
        #endregion

        /// <summary>
        /// The values are bit flags. Read tests the AlphaTest bit with a bitwise AND, so a mode of
        /// 3 (Lighting plus AlphaTest) still reads the alpha test fields.
        /// </summary>
        public enum TextureApplicationModeEnum
        {
            Unknown = 0,
            Lighting = 1,
            AlphaTest = 2,
            OneColorPerVertex = 4 // only if texture function is REPLACE
        }

        public enum TextureBlendParameterEnum
        {
            Unknown = 0,
            Zero = 1,
            One = 2,
            SrcColor = 3,
            OneMinusSrcColor = 4,
            DstColor = 5,
            OneMinusDstColor = 6,
            SrcAlpha = 7,
            OneMinusSrcAlpha = 8,
            DstAlpha = 9,
            OneMinusDstAlpha = 10,
            SrcAlphaSaturate = 11 // only for SrcAlpha
        }

        /// <summary>
        /// Read casts the stored integer directly, with no offset, so a stored 1 is Unknown. A
        /// value outside 1 to 6 still casts, and it prints as a number.
        /// </summary>
        public enum TextureFunctionEnum
        {
            Unknown = 1, // texture has no effect on material
            Modulate = 2, // texture modulates with material
            Replace = 3, // texture replaces material
            Blend = 4, // texture replaces material, if alpha set, blend
            Decal = 5, // texture replaces material with blending if (alpha)
            Alpha = 6 // appended (wave 3): named by the 3D scene's Shader3D, which only compares it; no PRC value
        }

        /// <summary>
        /// The composite members are ORs of the single-channel bits: RGBComponent is 7 and
        /// RGBAComponent is 15.
        /// </summary>
        public enum TextureMappingAttributesEnum
        {
            RedComponent = 1,
            GreenComponent = 2,
            BlueComponent = 4,
            RGBComponent = RedComponent | GreenComponent | BlueComponent,
            AlphaComponent = 8,
            RGBAComponent = RedComponent | GreenComponent | BlueComponent | AlphaComponent
        }

        public enum TextureMappingOperatorEnum
        {
            Unknown = 1,
            Planar = 2,
            Cylindrical = 3,
            Spherical = 4,
            Cubic = 5
        }

        /// <summary>
        /// Read adds 1 to the stored integer before casting, so a stored 0 gives ApplicationChooses
        /// and a stored 3 gives Operator.
        /// </summary>
        public enum TextureMappingTypeEnum
        {
            ApplicationChooses = 1,
            Tessellation3D = 2,
            SurfaceUVCoords = 3,
            Operator = 4
        }

        public enum TextureWrappingModeEnum
        {
            Unknown = 1,
            Repeat = 2,
            ClampToBorder = 3,
            Clamp = 4,
            ClampToEdge = 5,
            MirroredRepeat = 6
        }

        #region Internal-Methods
        internal static PRCTextureDefinition Read(PRCReader prcReader)
        {
            //Read in type
            if ((prcReader.ReadUnsignedInteger("TextureDefinitionType") != 712u))
            {
                // On a type mismatch, null is returned before Indent is called.
                return null;
            }

            //Read in the contents
            prcReader.Indent("TextureDefinition");
            var rObject = new PRCTextureDefinition();
            rObject.FileStructure = prcReader.CurrentFileStructure;
            rObject.ContentPRCBase = PRCContentPRCBase.Read(prcReader, rObject.IsReferenceable, rObject);

            // Cast to int before 1 is subtracted, so a stored 0 gives -1.
            rObject.PictureIndex = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("PictureIndex: " + rObject.PictureIndex);

            // Dimension later decides how many wrapping modes follow: 1 reads S only, 2 adds T,
            // and 3 adds R.
            rObject.Dimension = prcReader.ReadCharacter("Dimension");

            rObject.MappingType = (TextureMappingTypeEnum)(prcReader.ReadInteger(null) + 1);
            prcReader.WriteString("MappingType: " + rObject.MappingType);

            if (rObject.MappingType == TextureMappingTypeEnum.Operator)
            {
                // The operator code is cast directly, without the +1 offset used for MappingType.
                rObject.MappingOperator = (TextureMappingOperatorEnum)prcReader.ReadInteger(null);
                prcReader.WriteString("MappingOperator: " + rObject.MappingOperator);

                // The transformation is read to move past it in the stream, and the result is not
                // stored. Leaving out the read would misalign every later field.
                if (prcReader.ReadBoolean("HasTransformation"))
                    PRCCartesianTransformation.Read(prcReader, true);
            }

            rObject.Attributes = prcReader.ReadUnsignedInteger("Attributes");
            rObject.AttributeIntensityCount = prcReader.ReadUnsignedInteger("AttributeIntensityCount");
            // A count of 0 yields an empty array, not null, so AttributeIntensities and
            // AttributeComponents are never null after Read.
            var intensities = new List<double>();
            for (uint i = 0; i < rObject.AttributeIntensityCount; i++)
                intensities.Add(prcReader.ReadDouble("AttributeIntensity[" + i + "]"));
            rObject.AttributeIntensities = intensities.ToArray();
            rObject.AttributeComponentCount = prcReader.ReadUnsignedInteger("AttributeComponentCount");
            var components = new List<byte>();
            for (uint i = 0; i < rObject.AttributeComponentCount; i++)
                components.Add(prcReader.ReadCharacter("AttributeComponent[" + i + "]"));
            rObject.AttributeComponents = components.ToArray();

            rObject.Function = (TextureFunctionEnum)prcReader.ReadInteger(null);
            prcReader.WriteString("Function: " + rObject.Function);
            // Only the Blend function carries a four-component colour, read in red, green, blue,
            // alpha order; otherwise BlendComponents stays null.
            if (rObject.Function == TextureFunctionEnum.Blend)
            {
                rObject.BlendComponents = new double[4];
                rObject.BlendComponents[0] = prcReader.ReadDouble("Red");
                rObject.BlendComponents[1] = prcReader.ReadDouble("Green");
                rObject.BlendComponents[2] = prcReader.ReadDouble("Blue");
                rObject.BlendComponents[3] = prcReader.ReadDouble("Alpha");
            }
            // Both blend parameters are read for every function, not just for Blend.
            rObject.BlendSrcRGB = (TextureBlendParameterEnum)prcReader.ReadInteger("BlendSrcRGB");
            rObject.BlendSrcAlpha = (TextureBlendParameterEnum)prcReader.ReadInteger("BlendSrcAlpha");

            // The mode is stored as a single byte and cast directly to the flag enum.
            rObject.ApplicationMode = (TextureApplicationModeEnum)prcReader.ReadCharacter(null);
            prcReader.WriteString("ApplicationMode: " + rObject.ApplicationMode);
            if ((rObject.ApplicationMode & TextureApplicationModeEnum.AlphaTest) != 0)
            {
                rObject.AlphaTest = prcReader.ReadInteger("AlphaTest");
                rObject.AlphaTestReference = prcReader.ReadDouble("AlphaTestReference");
            }
            rObject.WrappingModeS =
                (TextureWrappingModeEnum)prcReader.ReadInteger("WrappingModeS");
            // For example, Dimension 2 reads S and T and leaves WrappingModeR null, while
            // Dimension 0 or 1 reads only S.
            if (rObject.Dimension > 1)
                rObject.WrappingmodeT =
                    (TextureWrappingModeEnum)prcReader.ReadInteger("WrappingModeT");
            if (rObject.Dimension > 2)
                rObject.WrappingModeR = (TextureWrappingModeEnum)prcReader.ReadInteger("WrappingModeR");

            rObject.HasTextureTransformation = prcReader.ReadBoolean("HasTextureTransformation");
            // PRCTextureTransformation.Read returns null on a wrong type code, so
            // TextureTransformation can be null even when the flag is set.
            if (rObject.HasTextureTransformation)
                rObject.TextureTransformation = PRCTextureTransformation.Read(prcReader);

            prcReader.Dedent("TextureDefinition");
            return rObject;
        }
        #endregion

        #region Public Properties

        public PRCContentPRCBase ContentPRCBase { get; private set; }

        public int PictureIndex { get; private set; }
        public byte Dimension { get; private set; }
        public TextureMappingTypeEnum MappingType { get; private set; }
        /// <summary>
        /// Set only when MappingType is Operator.
        /// </summary>
        public TextureMappingOperatorEnum? MappingOperator { get; private set; }
        public uint Attributes { get; private set; }
        /// <summary>
        /// After Read this equals the length of AttributeIntensities.
        /// </summary>
        public uint AttributeIntensityCount { get; private set; }
        public double[] AttributeIntensities { get; private set; }
        public uint AttributeComponentCount { get; private set; }
        public byte[] AttributeComponents { get; private set; }
        public TextureFunctionEnum Function { get; private set; }
        /// <summary>
        /// Holds four entries in RGBA order when Function is Blend, and is null otherwise.
        /// </summary>
        public double[] BlendComponents { get; private set; }
        public TextureBlendParameterEnum BlendSrcRGB { get; private set; }
        public TextureBlendParameterEnum BlendSrcAlpha { get; private set; }
        public TextureApplicationModeEnum ApplicationMode { get; private set; }
        public int? AlphaTest { get; private set; } // -1=<;-2=<=;0==;2=>=;1=>
        public double? AlphaTestReference { get; private set; } // 0<=ref<=1 float reference for alpha test
        public TextureWrappingModeEnum WrappingModeS { get; private set; }
        public TextureWrappingModeEnum? WrappingmodeT { get; private set; }
        public TextureWrappingModeEnum? WrappingModeR { get; private set; }
        public bool HasTextureTransformation { get; private set; }
        public PRCTextureTransformation TextureTransformation { get; private set; }
        #endregion
    
        /// <summary>
        /// This library's PRC writer does not serialize texture definitions; writing one is refused, as for the
        /// other entity kinds it only reads.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
