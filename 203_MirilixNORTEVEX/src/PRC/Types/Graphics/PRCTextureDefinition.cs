using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
    /// <summary>
    /// Texture definition record, type code 712. Many fields are present only when an earlier field
    /// enables them, so the read order must match the file exactly.
    /// </summary>
    public class PRCTextureDefinition : PRCDataType
    {
        public enum TextureApplicationModeEnum
        {
            /// <summary>Unset value</summary>
            Unknown = 0,

            /// <summary> Mixes information coming from geometry and textures. </summary>
            Lighting = 1,
            /// <summary> Accepts or rejects a pixel according to its alpha value. </summary>
            AlphaTest = 2,

            /// <summary>
            /// Texture is one color per vertex.
            /// </summary>
            OneColorPerVertex = 4
        }

        public enum TextureFunctionEnum
        {
            /// <summary> Unset value. Replaces previous information. </summary>
            Unknown = 1,

            /// <summary> Mixes previous information with the result from the texture lookup, default. </summary>
            Modulate = 2,

            /// <summary>
            ///Replaces previous information. If the image has no Alpha value, the alphaMap must holds the Alpha component of the texture. If the image has an Alpha value, alphaMap us unused.
            /// </summary>
            Replace = 3,

            /// <summary> Mixes previous information with a constant color. This color is stored in blendComponents. </summary>
            Blend = 4,

            /// <summary>
            ///If alpha component exists, it is modulated between the texture and the previous information, then the result is mixed such as a regular texture (see Modulate). If the images has no alpha value, texture replaces previous information.
            /// </summary>
            Decal = 5
        }

        /// <summary>
        /// Factor names for blending source and destination colours. Unknown (0) in a source slot
        /// means the matching destination value is absent from the stream.
        /// </summary>
        public enum TextureBlendParameterEnum //Used to emulate RenderMan and OpenGL
        {
            Unknown                = 0,
            Zero                   = 1,
            One                    = 2,
            SrcColor               = 3,
            OneMinusSrcColor       = 4,
            DstColor               = 5,
            OneMinusDstColor       = 6,
            SrcAlpha               = 7,
            OneMinusSrcAlpha       = 8,
            DstAlpha               = 9,
            OneMinusDstAlpha       = 10,
            SrcAlphaSaturate       = 11
        }

        /// <summary>
        /// Bit flags: RGBComponent is 1|2|4 = 7, and RGBAComponent adds 8 to give 15.
        /// </summary>
        public enum TextureMappingAttributesEnum
        {
            RedComponent       = 1,
            GreenComponent     = 2,
            BlueComponent      = 4,
            RGBComponent       = 7,
            AlphaComponent     = 8,
            RGBAComponent      = 15
        }

        public enum TextureMappingOperatorEnum
        {
            Unknown            = 1,

            Planar             = 2,
            Cylindrical        = 3,
            Spherical          = 4,
            Cubic              = 5
        }

        public enum TextureMappingTypeEnum
        {
            /// <summary> Default setting. The application will choose texture coordinates. </summary>
            ApplicationChooses = 0,

            /// <summary> Texture will follow main direction of the surface. </summary>
            Tessellation3D     = 1,

            /// <summary> The uv coordinates of the surface must be used. </summary>
            SurfaceUVCoords    = 2,

            /// <summary> Application will calculate uv using mapping operator</summary>
            Operator           = 3
        }

        public enum TextureWrappingModeEnum
        {
            /// <summary> Unset value</summary>
            Unknown            = 1,

            /// <summary>The integer part of coordinates are ignored.</summary>
            Repeat             = 2,

            /// <summary>
            /// Coordinates outside [0, 1] range uses borderColor
            /// </summary>
            ClampToBorder      = 3,

            /// <summary>
            /// Coordinates outside [0, 1] range are mapped into that range.
            /// </summary>
            Clamp              = 4,

            /// <summary>
            /// Coordinates outside [0, 1] range use texture color located at 0 or 1
            /// </summary>
            ClampToEdge        = 5,

            /// <summary>
            /// Texture mirrors itself at every integer boundary.
            /// </summary>
            MirroredRepeat     = 6
        }

        /// <summary>Gets or sets the content prc base.</summary>
        /// <value>The content prc base.</value>
        public PRCContentPRCBase ContentPRCBase { get; private set; }

        /// <summary>Gets or sets the index of the picture.</summary>
        /// <value>The index of the picture.</value>
        public int PictureIndex { get; private set; }

        /// <summary>Gets or sets the dimension.</summary>
        /// <value>The dimension.</value>
        public byte Dimension { get; private set; }

        /// <summary>Gets or sets the type of the mapping.</summary>
        /// <value>The type of the mapping.</value>
        public TextureMappingTypeEnum MappingType { get; private set; }

        /// <summary>Gets or sets the mapping operator.</summary>
        /// <value>The mapping operator.</value>
        public TextureMappingOperatorEnum? MappingOperator { get; private set; }

        /// <summary>Gets or sets the has transformation.</summary>
        /// <value>The has transformation.</value>
        public int? HasTransformation { get; private set; }

        /// <summary>Gets or sets the transformation.</summary>
        /// <value>The transformation.</value>
        public PRCCartesianTransformation Transformation { get; private set; }

        /// <summary>Gets or sets the attributes.</summary>
        /// <value>The attributes.</value>
        public uint Attributes { get; private set; }

        /// <summary>Gets or sets the attribute intensity count.</summary>
        /// <value>The attribute intensity count.</value>
        public uint AttributeIntensityCount { get; private set; }

        /// <summary>Gets or sets the attribute intensities.</summary>
        /// <value>The attribute intensities.</value>
        public double[] AttributeIntensities { get; private set; }

        /// <summary>Gets or sets the attribute component count.</summary>
        /// <value>The attribute component count.</value>
        public uint AttributeComponentCount { get; private set; }

        /// <summary>Gets or sets the attribute components.</summary>
        /// <value>The attribute components.</value>
        public byte[] AttributeComponents { get; private set; }

        /// <summary>Gets or sets the function.</summary>
        /// <value>The function.</value>
        public TextureFunctionEnum Function { get; private set; }

        /// <summary>Gets or sets the blend components.</summary>
        /// <value>The blend components.</value>
        public double[] BlendComponents { get; private set; }

        /// <summary>Gets or sets the blend source RGB.</summary>
        /// <value>The blend source RGB.</value>
        public TextureBlendParameterEnum BlendSrcRGB { get; private set; }

        /// <summary>Gets or sets the blend destination RGB.</summary>
        /// <value>The blend destination RGB.</value>
        public TextureBlendParameterEnum BlendDstRGB { get; private set; }

        /// <summary>Gets or sets the blend source alpha.</summary>
        /// <value>The blend source alpha.</value>
        public TextureBlendParameterEnum BlendSrcAlpha { get; private set; }

        /// <summary>Gets or sets the blend destination alpha.</summary>
        /// <value>The blend destination alpha.</value>
        public TextureBlendParameterEnum BlendDstAlpha { get; private set; }

        /// <summary>Gets or sets the application mode.</summary>
        /// <value>The application mode.</value>
        public TextureApplicationModeEnum ApplicationMode { get; private set; }

        /// <summary>Gets or sets the alpha test.</summary>
        /// <value>The alpha test.</value>
        public int? AlphaTest { get; private set; }

        /// <summary>Gets or sets the alpha test reference.</summary>
        /// <value>The alpha test reference.</value>
        public double? AlphaTestReference { get; private set; }

        /// <summary>Gets or sets the wrapping mode s.</summary>
        /// <value>The wrapping mode s.</value>
        public TextureWrappingModeEnum WrappingModeS { get; private set; }

        /// <summary>Gets or sets the wrappingmode t.</summary>
        /// <value>The wrappingmode t.</value>
        public TextureWrappingModeEnum? WrappingmodeT { get; private set; }

        /// <summary>Gets or sets the wrapping mode r.</summary>
        /// <value>The wrapping mode r.</value>
        public TextureWrappingModeEnum? WrappingModeR { get; private set; }

        /// <summary>Gets or sets a value indicating whether this <see cref="PRCTextureDefinition"/> has texture transformation.</summary>
        /// <value><c>true</c> if this <see cref="PRCTextureDefinition"/> has texture transformation; otherwise, <c>false</c>.</value>
        public bool HasTextureTransformation { get; private set; }

        /// <summary>Gets or sets the texture transformation.</summary>
        /// <value>The texture transformation.</value>
        public PRCTextureTransformation TextureTransformation { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="PRCTextureDefinition"/> class.</summary>
        public PRCTextureDefinition() : base(712, true)
        {
            ContentPRCBase = null;
            PictureIndex = 0;
            Dimension = 0;
            MappingType = TextureMappingTypeEnum.ApplicationChooses;
            MappingOperator = null;
            HasTransformation = null;
            Transformation = null;
            Attributes = 0U;
            AttributeIntensityCount = 0U;
            AttributeIntensities = null;
            AttributeComponentCount = 0U;
            AttributeComponents = null;
            Function = TextureFunctionEnum.Unknown;
            BlendComponents = null;
            BlendSrcRGB = TextureBlendParameterEnum.Unknown;
            BlendDstRGB = TextureBlendParameterEnum.Unknown;
            BlendSrcAlpha = TextureBlendParameterEnum.Unknown;
            BlendDstAlpha = TextureBlendParameterEnum.Unknown;
            ApplicationMode = TextureApplicationModeEnum.Unknown;
            AlphaTest = null;
            AlphaTestReference = null;
            WrappingModeS = TextureWrappingModeEnum.Unknown;
            WrappingmodeT = null;
            WrappingModeR = null;
            HasTextureTransformation = false;
            TextureTransformation = null;
        }

        internal static PRCTextureDefinition PRCTextureDefinitionRead(PRCReader pReader)
        {
            // A code other than 712 returns null with the indent left untouched. A caller must not
            // treat that null as a parsed record.
            if (712U != pReader.ReadUnsignedInteger("TextureDefinitionType")) return null;
            pReader.Indent("TextureDefinition");
            PRCTextureDefinition almeliaPrcTextureDefinition = new PRCTextureDefinition();

            almeliaPrcTextureDefinition.FileStructure = pReader.CurrentFileStructure;
            almeliaPrcTextureDefinition.ContentPRCBase = PRCContentPRCBase.Read(pReader, almeliaPrcTextureDefinition.IsReferenceable, almeliaPrcTextureDefinition);

            // Stored one-based, so stored 0 becomes -1.
            almeliaPrcTextureDefinition.PictureIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("PictureIndex: " + almeliaPrcTextureDefinition.PictureIndex);

            // Dimension later decides how many wrapping modes follow: 1 gives S only, 2 gives S
            // and T, 3 or more gives S, T and R.
            almeliaPrcTextureDefinition.Dimension = pReader.ReadCharacter("Dimension");
            almeliaPrcTextureDefinition.MappingType = (TextureMappingTypeEnum)pReader.ReadInteger();
            pReader.WriteString("MappingType: " + almeliaPrcTextureDefinition.MappingType);

            // The operator and the transformation flag are present only for Operator mapping. For
            // any other type they are not read and stay null.
            if (TextureMappingTypeEnum.Operator == almeliaPrcTextureDefinition.MappingType)
            {
                almeliaPrcTextureDefinition.MappingOperator = (TextureMappingOperatorEnum)pReader.ReadInteger();
                pReader.WriteString("MappingOperator: " + almeliaPrcTextureDefinition.MappingOperator);

                almeliaPrcTextureDefinition.HasTransformation = pReader.ReadInteger("HasTransformation");
                // Only a positive flag is followed by a transformation record. Zero or a negative
                // value leaves Transformation null.
                if (null != almeliaPrcTextureDefinition.HasTransformation && (int)almeliaPrcTextureDefinition.HasTransformation > 0)
                    almeliaPrcTextureDefinition.Transformation = PRCCartesianTransformation.Read(pReader, true);
            }

            almeliaPrcTextureDefinition.Attributes = pReader.ReadUnsignedInteger("Attributes");

            // A count of 0 reads nothing and leaves an empty array, not null. Each value is read
            // in turn, so a large count consumes that many doubles.
            almeliaPrcTextureDefinition.AttributeIntensityCount = pReader.ReadUnsignedInteger("AttributeIntensityCount");
            List<double> attributeIntensities = new List<double>();
            for (var i = 0; i < almeliaPrcTextureDefinition.AttributeIntensityCount; i++)
                attributeIntensities.Add(pReader.ReadDouble("AttributeIntensity[" + i + "]"));
            almeliaPrcTextureDefinition.AttributeIntensities = attributeIntensities.ToArray();

            almeliaPrcTextureDefinition.AttributeComponentCount = pReader.ReadUnsignedInteger("AttributeComponentCount");
            List<byte> attributeComponents = new List<byte>();
            for (var i = 0; i < almeliaPrcTextureDefinition.AttributeComponentCount; i++)
                attributeComponents.Add(pReader.ReadCharacter("AttributeComponent[" + i + "]"));
            almeliaPrcTextureDefinition.AttributeComponents = attributeComponents.ToArray();

            almeliaPrcTextureDefinition.Function = (TextureFunctionEnum)pReader.ReadInteger();
            pReader.WriteString("Function: " + almeliaPrcTextureDefinition.Function);
            // Only the Blend function carries a constant colour, as four doubles in order red,
            // green, blue, alpha. For any other function BlendComponents stays null.
            if (TextureFunctionEnum.Blend == almeliaPrcTextureDefinition.Function)
            {
                almeliaPrcTextureDefinition.BlendComponents = new double[4];
                almeliaPrcTextureDefinition.BlendComponents[0] = pReader.ReadDouble("Red");
                almeliaPrcTextureDefinition.BlendComponents[1] = pReader.ReadDouble("Green");
                almeliaPrcTextureDefinition.BlendComponents[2] = pReader.ReadDouble("Blue");
                almeliaPrcTextureDefinition.BlendComponents[3] = pReader.ReadDouble("Alpha");
            }

            almeliaPrcTextureDefinition.BlendSrcRGB = (TextureBlendParameterEnum)pReader.ReadInteger("BlendSrcRGB");
            // The destination factor is read only when the source factor is not Unknown. Otherwise
            // it keeps its default of Unknown.
            if (TextureBlendParameterEnum.Unknown != almeliaPrcTextureDefinition.BlendSrcRGB)
                almeliaPrcTextureDefinition.BlendDstRGB = (TextureBlendParameterEnum)pReader.ReadInteger("BlendDestRGB");

            almeliaPrcTextureDefinition.BlendSrcAlpha = (TextureBlendParameterEnum)pReader.ReadInteger("BlendSrcAlpha");
            if (TextureBlendParameterEnum.Unknown != almeliaPrcTextureDefinition.BlendSrcAlpha)
                almeliaPrcTextureDefinition.BlendDstAlpha = (TextureBlendParameterEnum)pReader.ReadInteger("BlendDestAlpha");

            // The mode is stored as a single character, not an integer. The extra alpha-test
            // values follow when its AlphaTest bit is set.
            almeliaPrcTextureDefinition.ApplicationMode = (TextureApplicationModeEnum)pReader.ReadCharacter();
            pReader.WriteString("ApplicationMode: " + almeliaPrcTextureDefinition.ApplicationMode);
            if ((almeliaPrcTextureDefinition.ApplicationMode & TextureApplicationModeEnum.AlphaTest) != 0)
            {
                almeliaPrcTextureDefinition.AlphaTest = pReader.ReadInteger("AlphaTest");
                almeliaPrcTextureDefinition.AlphaTestReference = pReader.ReadDouble("AlphaTestReference");
            }

            // S is always present. T and R follow only for higher dimensions, and are otherwise
            // left null.
            almeliaPrcTextureDefinition.WrappingModeS = (TextureWrappingModeEnum)pReader.ReadInteger("WrappingModeS");
            if (almeliaPrcTextureDefinition.Dimension > 1)
                almeliaPrcTextureDefinition.WrappingmodeT = (TextureWrappingModeEnum)pReader.ReadInteger("WrappingModeT");

            if (almeliaPrcTextureDefinition.Dimension > 2)
                almeliaPrcTextureDefinition.WrappingModeR = (TextureWrappingModeEnum)pReader.ReadInteger("WrappingModeR");

            // The nested record checks its own type code and may return null even when this flag
            // is true.
            almeliaPrcTextureDefinition.HasTextureTransformation = pReader.ReadBoolean("HasTextureTransformation");
            if (almeliaPrcTextureDefinition.HasTextureTransformation)
                almeliaPrcTextureDefinition.TextureTransformation = PRCTextureTransformation.PRCTextureTransformationRead(pReader);

            pReader.Dedent("TextureDefinition");
            return almeliaPrcTextureDefinition;
        }
    }
}
