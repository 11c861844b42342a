/*
 * Reads texture-related records from a PRC stream into plain objects: texture definitions, the
 * texture transformations nested in them, and picture fill patterns. Each Read pulls values off a
 * PRCReader in a fixed order. Flags and enum values read earlier decide which later fields exist,
 * so the order of reads is the layout of the record. The reader's Indent/Dedent and WriteString
 * calls label that progress. A texture definition also keeps the file structure it came from, so
 * GetTexture can later find its picture bytes in the file's global data and uncompressed blocks
 * and build a Direct3D 9 texture, which it caches.
 */
namespace Mirilix.PRC.Types.Graphics
{
    using System.Collections.Generic;
    using Mirilix.PRC.Types.Misc;

    /// <summary>
    /// Holds one texture definition record with private setters, so its values are fixed by Read or
    /// left at the constructor defaults.
    /// </summary>
    public class PRCTextureDefinition : PRCDataType
    {
        /// <summary>
        /// Cache filled by the first GetTexture call and returned unchanged on every later call.
        /// </summary>
        private SlimDX.Direct3D9.Texture _Texture;
        private PRCContentPRCBase _ContentPRCBase;
        private int _PictureIndex;
        private byte _Dimension;
        private TextureMappingTypeEnum _MappingType;
        private TextureMappingOperatorEnum? _MappingOperator;
        private int? _HasTransformation;
        private PRCCartesianTransformation _Transformation;
        private uint _Attributes;
        private uint _AttributeIntensityCount;
        private double[] _AttributeIntensities;
        private uint _AttributeComponentCount;
        private byte[] _AttributeComponents;
        private TextureFunctionEnum _Function;
        private double[] _BlendComponents;
        private TextureBlendParameterEnum _BlendSrcRGB;
        private TextureBlendParameterEnum _BlendDstRGB;
        private TextureBlendParameterEnum _BlendSrcAlpha;
        private TextureBlendParameterEnum _BlendDstAlpha;
        private TextureApplicationModeEnum _ApplicationMode;
        private int? _AlphaTest;
        private double? _AlphaTestReference;
        private TextureWrappingModeEnum _WrappingModeS;
        private TextureWrappingModeEnum? _WrappingmodeT;
        private TextureWrappingModeEnum? _WrappingModeR;
        private bool _HasTextureTransformation;
        private PRCTextureTransformation _TextureTransformation;

        /// <summary>
        /// The type code passed to the base matches the tag that Read checks. Every optional field
        /// starts as null and every enum starts at its Unknown or ApplicationChooses value, so a
        /// field that Read skips keeps these defaults.
        /// </summary>
        public PRCTextureDefinition() : base(0x2c8, true)
        {
            this.ContentPRCBase = null;
            this.PictureIndex = 0;
            this.Dimension = 0;
            this.MappingType = TextureMappingTypeEnum.ApplicationChooses;
            this.MappingOperator = null;
            this.HasTransformation = null;
            this.Transformation = null;
            this.Attributes = 0;
            this.AttributeIntensityCount = 0;
            this.AttributeIntensities = null;
            this.AttributeComponentCount = 0;
            this.AttributeComponents = null;
            this.Function = TextureFunctionEnum.Unknown;
            this.BlendComponents = null;
            this.BlendSrcRGB = TextureBlendParameterEnum.Unknown;
            this.BlendDstRGB = TextureBlendParameterEnum.Unknown;
            this.BlendSrcAlpha = TextureBlendParameterEnum.Unknown;
            this.BlendDstAlpha = TextureBlendParameterEnum.Unknown;
            this.ApplicationMode = TextureApplicationModeEnum.Unknown;
            this.AlphaTest = null;
            this.AlphaTestReference = null;
            this.WrappingModeS = TextureWrappingModeEnum.Unknown;
            this.WrappingmodeT = null;
            this.WrappingModeR = null;
            this.HasTextureTransformation = false;
            this.TextureTransformation = null;
        }

        /// <summary>
        /// Returns null if the leading unsigned integer is not 0x2c8; that tag has already been
        /// consumed and no Indent has been written. Otherwise it reads the content base, the
        /// picture reference, the mapping, the attributes, the function, blending, alpha test,
        /// wrapping and texture transformation, in that fixed order. Each conditional branch reads
        /// extra values only when an earlier value calls for them, so a misread flag shifts every
        /// field after it.
        /// </summary>
        internal static PRCTextureDefinition Read(PRCReader prcReader)
        {
            if (prcReader.ReadUnsignedInteger("TextureDefinitionType") != 0x2c8)
            {
                return null;
            }
            prcReader.Indent("TextureDefinition");
            PRCTextureDefinition definition = new PRCTextureDefinition();
            // Set before anything else so that GetTexture can later resolve PictureIndex and the
            // uncompressed blocks against the same file structure.
            definition.FileStructure = prcReader.CurrentFileStructure;
            definition.ContentPRCBase = PRCContentPRCBase.Read(prcReader, definition.IsReferenceable, definition);
            // The stored value is one-based and is shifted to a zero-based index. For example, a
            // stored 3 becomes 2, and a stored 0 becomes -1.
            definition.PictureIndex = ((int) prcReader.ReadUnsignedInteger(null)) - 1;
            prcReader.WriteString("PictureIndex: " + definition.PictureIndex);
            definition.Dimension = prcReader.ReadCharacter("Dimension");
            definition.MappingType = (TextureMappingTypeEnum) prcReader.ReadInteger(null);
            prcReader.WriteString("MappingType: " + definition.MappingType);
            // The operator and the transformation flag are present in the stream only for operator
            // mapping. For every other mapping type, MappingOperator, HasTransformation and
            // Transformation stay null.
            if (definition.MappingType == TextureMappingTypeEnum.Operator)
            {
                definition.MappingOperator = new TextureMappingOperatorEnum?((TextureMappingOperatorEnum) prcReader.ReadInteger(null));
                prcReader.WriteString("MappingOperator: " + definition.MappingOperator);
                definition.HasTransformation = new int?(prcReader.ReadInteger("HasTransformation"));
                // A Cartesian transformation follows only when the flag read just above is
                // positive; zero or a negative value reads nothing more.
                if (definition.HasTransformation != null)
                {
                    if (definition.HasTransformation > 0)
                    {
                        definition.Transformation = PRCCartesianTransformation.Read(prcReader, true);
                    }
                }
            }
            definition.Attributes = prcReader.ReadUnsignedInteger("Attributes");
            definition.AttributeIntensityCount = prcReader.ReadUnsignedInteger("AttributeIntensityCount");
            // The count is read first, then that many doubles. A count of 0 leaves an empty array,
            // not null, so after Read the array length always equals AttributeIntensityCount.
            List<double> intensities = new List<double>();
            for (int i = 0; i < definition.AttributeIntensityCount; i++)
            {
                intensities.Add(prcReader.ReadDouble("AttributeIntensity[" + i + "]"));
            }
            definition.AttributeIntensities = intensities.ToArray();
            definition.AttributeComponentCount = prcReader.ReadUnsignedInteger("AttributeComponentCount");
            // Same count-then-elements layout as the intensities, but each element is a single
            // character read as a byte.
            List<byte> components = new List<byte>();
            for (int j = 0; j < definition.AttributeComponentCount; j++)
            {
                components.Add(prcReader.ReadCharacter("AttributeComponent[" + j + "]"));
            }
            definition.AttributeComponents = components.ToArray();
            definition.Function = (TextureFunctionEnum) prcReader.ReadInteger(null);
            prcReader.WriteString("Function: " + definition.Function);
            // Only the blend function carries a constant color, read as four doubles in red,
            // green, blue, alpha order into indices 0 to 3. Other functions leave BlendComponents
            // null.
            if (definition.Function == TextureFunctionEnum.Blend)
            {
                definition.BlendComponents = new double[4];
                definition.BlendComponents[0] = prcReader.ReadDouble("Red");
                definition.BlendComponents[1] = prcReader.ReadDouble("Green");
                definition.BlendComponents[2] = prcReader.ReadDouble("Blue");
                definition.BlendComponents[3] = prcReader.ReadDouble("Alpha");
            }
            definition.BlendSrcRGB = (TextureBlendParameterEnum) prcReader.ReadInteger("BlendSrcRGB");
            // A destination factor is stored only when the source factor is not Unknown (0). If
            // the source is 0, BlendDstRGB keeps its Unknown default and no integer is consumed;
            // the alpha pair below follows the same rule.
            if (definition.BlendSrcRGB != TextureBlendParameterEnum.Unknown)
            {
                definition.BlendDstRGB = (TextureBlendParameterEnum) prcReader.ReadInteger("BlendDestRGB");
            }
            definition.BlendSrcAlpha = (TextureBlendParameterEnum) prcReader.ReadInteger("BlendSrcAlpha");
            if (definition.BlendSrcAlpha != TextureBlendParameterEnum.Unknown)
            {
                definition.BlendDstAlpha = (TextureBlendParameterEnum) prcReader.ReadInteger("BlendDestAlpha");
            }
            // Read as one character and treated as a set of bit flags.
            definition.ApplicationMode = (TextureApplicationModeEnum) prcReader.ReadCharacter(null);
            prcReader.WriteString("ApplicationMode: " + definition.ApplicationMode);
            // Tests only the AlphaTest bit (2). For example, a mode of 3 (Lighting plus AlphaTest)
            // passes and reads an integer and a double. A mode of 1 or 4 reads neither, and both
            // values stay null.
            if ((definition.ApplicationMode & TextureApplicationModeEnum.AlphaTest) != 0)
            {
                definition.AlphaTest = new int?(prcReader.ReadInteger("AlphaTest"));
                definition.AlphaTestReference = new double?(prcReader.ReadDouble("AlphaTestReference"));
            }
            definition.WrappingModeS = (TextureWrappingModeEnum) prcReader.ReadInteger("WrappingModeS");
            // The number of wrapping modes follows Dimension. S is always read, T is read when
            // Dimension is at least 2, and R when it is at least 3. For example, Dimension 2 reads
            // S and T and leaves WrappingModeR null, and Dimension 0 or 1 reads only S.
            if (definition.Dimension > 1)
            {
                definition.WrappingmodeT = new TextureWrappingModeEnum?((TextureWrappingModeEnum) prcReader.ReadInteger("WrappingModeT"));
            }
            if (definition.Dimension > 2)
            {
                definition.WrappingModeR = new TextureWrappingModeEnum?((TextureWrappingModeEnum) prcReader.ReadInteger("WrappingModeR"));
            }
            definition.HasTextureTransformation = prcReader.ReadBoolean("HasTextureTransformation");
            if (definition.HasTextureTransformation)
            {
                // The nested reader checks its own tag, so TextureTransformation can still be null
                // even when HasTextureTransformation is true.
                definition.TextureTransformation = PRCTextureTransformation.Read(prcReader);
            }
            // Closes the Indent opened after the tag check, so the trace label only wraps records
            // whose tag matched.
            prcReader.Dedent("TextureDefinition");
            return definition;
        }

        /// <summary>
        /// Resolves the texture in two lookups: PictureIndex selects a picture in the file's global
        /// picture list, and that picture's UncompressedFileIndex selects a block in the file
        /// header. The block's bytes are then loaded as a Direct3D 9 texture. FileStructure must
        /// have been set by Read, and PictureIndex must be a valid index, which a stored 0 (giving
        /// -1) is not. The result is cached, so later calls return the first texture even if a
        /// different device is passed.
        /// </summary>
        internal SlimDX.Direct3D9.Texture GetTexture(SlimDX.Direct3D9.Device device)
        {
            if (this._Texture != null)
            {
                return this._Texture;
            }
            PRCPicture picture = base.FileStructure.FileStructureGlobals.GlobalData.Pictures[this.PictureIndex];
            Mirilix.PRC.Content.Data.PRCUncompressedBlock block = base.FileStructure.FileStructureHeader.UncompressedFiles[picture.UncompressedFileIndex];
            System.IO.MemoryStream stream = new System.IO.MemoryStream(block.BlockBytes);
            // The bitmap is built from the block bytes and disposed at once, so bytes that
            // System.Drawing cannot decode raise an exception here, before Texture.FromMemory is
            // called.
            using (new System.Drawing.Bitmap(stream))
            {
            }
            this._Texture = SlimDX.Direct3D9.Texture.FromMemory(device, block.BlockBytes);
            return this._Texture;
        }

        public PRCContentPRCBase ContentPRCBase
        {
            get
            {
                return this._ContentPRCBase;
            }
            private set
            {
                this._ContentPRCBase = value;
            }
        }

        /// <summary>
        /// Zero-based index into the global picture list, after Read subtracts one from the stored
        /// value.
        /// </summary>
        public int PictureIndex
        {
            get
            {
                return this._PictureIndex;
            }
            private set
            {
                this._PictureIndex = value;
            }
        }

        /// <summary>
        /// Raw count of texture dimensions. Read uses it to decide how many wrapping modes to read.
        /// </summary>
        public byte Dimension
        {
            get
            {
                return this._Dimension;
            }
            private set
            {
                this._Dimension = value;
            }
        }

        public TextureMappingTypeEnum MappingType
        {
            get
            {
                return this._MappingType;
            }
            private set
            {
                this._MappingType = value;
            }
        }

        public TextureMappingOperatorEnum? MappingOperator
        {
            get
            {
                return this._MappingOperator;
            }
            private set
            {
                this._MappingOperator = value;
            }
        }

        /// <summary>
        /// Non-null only for operator mapping, where a positive value means Transformation was
        /// read.
        /// </summary>
        public int? HasTransformation
        {
            get
            {
                return this._HasTransformation;
            }
            private set
            {
                this._HasTransformation = value;
            }
        }

        public PRCCartesianTransformation Transformation
        {
            get
            {
                return this._Transformation;
            }
            private set
            {
                this._Transformation = value;
            }
        }

        public uint Attributes
        {
            get
            {
                return this._Attributes;
            }
            private set
            {
                this._Attributes = value;
            }
        }

        /// <summary>
        /// Count read from the stream; after Read it equals the length of AttributeIntensities.
        /// </summary>
        public uint AttributeIntensityCount
        {
            get
            {
                return this._AttributeIntensityCount;
            }
            private set
            {
                this._AttributeIntensityCount = value;
            }
        }

        public double[] AttributeIntensities
        {
            get
            {
                return this._AttributeIntensities;
            }
            private set
            {
                this._AttributeIntensities = value;
            }
        }

        public uint AttributeComponentCount
        {
            get
            {
                return this._AttributeComponentCount;
            }
            private set
            {
                this._AttributeComponentCount = value;
            }
        }

        public byte[] AttributeComponents
        {
            get
            {
                return this._AttributeComponents;
            }
            private set
            {
                this._AttributeComponents = value;
            }
        }

        public TextureFunctionEnum Function
        {
            get
            {
                return this._Function;
            }
            private set
            {
                this._Function = value;
            }
        }

        /// <summary>
        /// Four doubles in red, green, blue, alpha order when Function is Blend, otherwise null.
        /// </summary>
        public double[] BlendComponents
        {
            get
            {
                return this._BlendComponents;
            }
            private set
            {
                this._BlendComponents = value;
            }
        }

        public TextureBlendParameterEnum BlendSrcRGB
        {
            get
            {
                return this._BlendSrcRGB;
            }
            private set
            {
                this._BlendSrcRGB = value;
            }
        }

        /// <summary>
        /// Keeps its Unknown default whenever BlendSrcRGB is Unknown, because Read skips it in that
        /// case.
        /// </summary>
        public TextureBlendParameterEnum BlendDstRGB
        {
            get
            {
                return this._BlendDstRGB;
            }
            private set
            {
                this._BlendDstRGB = value;
            }
        }

        public TextureBlendParameterEnum BlendSrcAlpha
        {
            get
            {
                return this._BlendSrcAlpha;
            }
            private set
            {
                this._BlendSrcAlpha = value;
            }
        }

        public TextureBlendParameterEnum BlendDstAlpha
        {
            get
            {
                return this._BlendDstAlpha;
            }
            private set
            {
                this._BlendDstAlpha = value;
            }
        }

        public TextureApplicationModeEnum ApplicationMode
        {
            get
            {
                return this._ApplicationMode;
            }
            private set
            {
                this._ApplicationMode = value;
            }
        }

        /// <summary>
        /// Both alpha test values are set together and only when ApplicationMode has the AlphaTest
        /// bit; otherwise both are null.
        /// </summary>
        public int? AlphaTest
        {
            get
            {
                return this._AlphaTest;
            }
            private set
            {
                this._AlphaTest = value;
            }
        }

        public double? AlphaTestReference
        {
            get
            {
                return this._AlphaTestReference;
            }
            private set
            {
                this._AlphaTestReference = value;
            }
        }

        public TextureWrappingModeEnum WrappingModeS
        {
            get
            {
                return this._WrappingModeS;
            }
            private set
            {
                this._WrappingModeS = value;
            }
        }

        /// <summary>
        /// Null unless Dimension is at least 2; WrappingModeR needs Dimension of at least 3.
        /// </summary>
        public TextureWrappingModeEnum? WrappingmodeT
        {
            get
            {
                return this._WrappingmodeT;
            }
            private set
            {
                this._WrappingmodeT = value;
            }
        }

        public TextureWrappingModeEnum? WrappingModeR
        {
            get
            {
                return this._WrappingModeR;
            }
            private set
            {
                this._WrappingModeR = value;
            }
        }

        public bool HasTextureTransformation
        {
            get
            {
                return this._HasTextureTransformation;
            }
            private set
            {
                this._HasTextureTransformation = value;
            }
        }

        public PRCTextureTransformation TextureTransformation
        {
            get
            {
                return this._TextureTransformation;
            }
            private set
            {
                this._TextureTransformation = value;
            }
        }

        /// <summary>
        /// Values are single bits and can be combined. Read tests the AlphaTest bit with a bitwise
        /// AND rather than checking for equality.
        /// </summary>
        public enum TextureApplicationModeEnum
        {
            AlphaTest = 2,
            Lighting = 1,
            OneColorPerVertex = 4,
            Unknown = 0
        }

        /// <summary>
        /// Unknown is 0, and Read uses it to mean that no destination factor follows the source
        /// factor.
        /// </summary>
        public enum TextureBlendParameterEnum
        {
            DstAlpha = 9,
            DstColor = 5,
            One = 2,
            OneMinusDstAlpha = 10,
            OneMinusDstColor = 6,
            OneMinusSrcAlpha = 8,
            OneMinusSrcColor = 4,
            SrcAlpha = 7,
            SrcAlphaSaturate = 11,
            SrcColor = 3,
            Unknown = 0,
            Zero = 1
        }

        public enum TextureFunctionEnum
        {
            Blend = 4,
            Decal = 5,
            Modulate = 2,
            Replace = 3,
            Unknown = 1
        }

        /// <summary>
        /// Single color bits 1, 2, 4 and 8, plus two composite values: RGBComponent 7 is red, green
        /// and blue ORed together, and RGBAComponent 15 adds alpha.
        /// </summary>
        public enum TextureMappingAttributesEnum
        {
            AlphaComponent = 8,
            BlueComponent = 4,
            GreenComponent = 2,
            RedComponent = 1,
            RGBAComponent = 15,
            RGBComponent = 7
        }

        public enum TextureMappingOperatorEnum
        {
            Cubic = 5,
            Cylindrical = 3,
            Planar = 2,
            Spherical = 4,
            Unknown = 1
        }

        public enum TextureMappingTypeEnum
        {
            ApplicationChooses = 0,
            Operator = 3,
            SurfaceUVCoords = 2,
            Tessellation3D = 1
        }

        public enum TextureWrappingModeEnum
        {
            Clamp = 4,
            ClampToBorder = 3,
            ClampToEdge = 5,
            MirroredRepeat = 6,
            Repeat = 2,
            Unknown = 1
        }
    }

    /// <summary>
    /// Holds the optional texture-coordinate transformation nested at the end of a texture
    /// definition.
    /// </summary>
    public class PRCTextureTransformation : PRCDataType
    {
        private bool _SInverted;
        private bool _TInverted;
        private bool _TwoDimensionalTerms;
        private PRCTransformation _Transformation;

        /// <summary>
        /// Transformation is not set here and stays null until Read assigns it.
        /// </summary>
        public PRCTextureTransformation() : base(0x2c9, false)
        {
            this.SInverted = false;
            this.TInverted = false;
            this.TwoDimensionalTerms = false;
        }

        /// <summary>
        /// Returns null after consuming a leading unsigned integer that is not 0x2c9. Otherwise it
        /// reads three booleans and a transformation.
        /// </summary>
        internal static PRCTextureTransformation Read(PRCReader prcReader)
        {
            if (prcReader.ReadUnsignedInteger("TextureTransformationType") != 0x2c9)
            {
                return null;
            }
            prcReader.Indent("TextureTransformation");
            // Object initializer assignments run in the order written, so this sequence is the
            // stream order: SInverted, TInverted, TwoDimensionalTerms, then the transformation.
            PRCTextureTransformation transformation = new PRCTextureTransformation { 
                SInverted = prcReader.ReadBoolean("SInverted"), TInverted = prcReader.ReadBoolean("TInverted"), TwoDimensionalTerms = prcReader.ReadBoolean("TwoDimensionalTerms"), Transformation = PRCTransformation.Read(prcReader, true)
            };
            prcReader.Dedent("TextureTransformation");
            return transformation;
        }

        public bool SInverted
        {
            get
            {
                return this._SInverted;
            }
            private set
            {
                this._SInverted = value;
            }
        }

        public bool TInverted
        {
            get
            {
                return this._TInverted;
            }
            private set
            {
                this._TInverted = value;
            }
        }

        public bool TwoDimensionalTerms
        {
            get
            {
                return this._TwoDimensionalTerms;
            }
            private set
            {
                this._TwoDimensionalTerms = value;
            }
        }

        public PRCTransformation Transformation
        {
            get
            {
                return this._Transformation;
            }
            private set
            {
                this._Transformation = value;
            }
        }
    }

    /// <summary>
    /// Holds a picture fill pattern record: its content base, a link to the next pattern, two
    /// dimensions and a tessellation markup.
    /// </summary>
    public class PRCVPicturePattern : APRCFillPattern
    {
        private double[] _Dimensions;
        private Tess.PRCTessMarkup _Markup;

        public PRCVPicturePattern() : base(0x2d6)
        {
            // The two dimensions start as 0.0 so the array is never null, even before Read fills
            // it.
            this.Dimensions = new double[2];
            this.Dimensions[0] = 0.0;
            this.Dimensions[1] = 0.0;
            this.Markup = null;
        }

        /// <summary>
        /// Reads no type tag of its own and starts straight with the content base, so the stream
        /// must already be positioned past any tag. It does not set FileStructure either.
        /// </summary>
        internal static PRCVPicturePattern Read(PRCReader prcReader)
        {
            PRCVPicturePattern pattern = new PRCVPicturePattern();
            pattern.ContentPRCBase = PRCContentPRCBase.Read(prcReader, pattern.IsReferenceable, pattern);
            // The stored link is one-based and is shifted down by one, the same convention as
            // PictureIndex in the texture definition.
            pattern.NextPatternIndex = prcReader.ReadUnsignedInteger(null) - 1;
            // Index 0 gets the first double read and index 1 the second.
            pattern.Dimensions[0] = prcReader.ReadDouble(null);
            pattern.Dimensions[1] = prcReader.ReadDouble(null);
            pattern.Markup = Tess.PRCTessMarkup.Read(prcReader, true);
            return pattern;
        }

        /// <summary>
        /// A two-element array: the two doubles read in stream order, or 0.0 each when built
        /// through the constructor alone.
        /// </summary>
        public double[] Dimensions
        {
            get
            {
                return this._Dimensions;
            }
            private set
            {
                this._Dimensions = value;
            }
        }

        public Tess.PRCTessMarkup Markup
        {
            get
            {
                return this._Markup;
            }
            private set
            {
                this._Markup = value;
            }
        }
    }
}
