/*
 * Describes how a PRC surface or line is drawn: either a material index or a color index, plus
 * optional transparency and render-parameter bytes. A style is either built from a Shader3D
 * through the globals' color lookup or read from a PRCReader. Write emits the same fields in the
 * same order that Read consumes them. GetColors and GetShader later resolve the index against the
 * file structure's global colors or materials, so FileStructure must be set before either is
 * called.
 */
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCStyle : PRCDataType
    {
        #region Properties

        public PRCContentPRCBase ContentPRCBase { get; private set; }

        public double LineWidth { get; private set; }

        public bool IsVPicture { get; private set; }

        public uint PatternIndex { get; private set; }

        public bool IsMaterial { get; private set; }

        public uint ColorIndex { get; private set; }

        public bool HasTransparency { get; private set; }

        public byte Transparency { get; private set; }

        public bool HasRenderParameters { get; private set; }

        /// <summary>
        /// Bit set built from RenderingParameterEnum values; it only has meaning when
        /// HasRenderParameters is true.
        /// </summary>
        public byte RenderParameters { get; private set; }

        // ReSharper disable InconsistentNaming
        protected bool m_reserved1;
        protected bool m_reserved2;
        // ReSharper restore InconsistentNaming

        #endregion Properties

        #region Constructor

        public PRCStyle()
            : base(701, true)
        {
            LineWidth = 0.0f;
            IsVPicture = false;
            PatternIndex = 0;
            IsMaterial = false;
            ColorIndex = 0;
            HasTransparency = false;
            Transparency = 0;
            HasRenderParameters = false;
            RenderParameters = 0;

            m_reserved1 = false;
            m_reserved2 = false;
        }

        /// <summary>
        /// Builds a material-based style from a shader; ColorIndex comes from the globals'
        /// IndexOfColor lookup of the shader's material, and because IsMaterial is true, GetShader
        /// later uses it to index Materials.
        /// </summary>
        public PRCStyle(PRCFileStructureGlobals pGlobals, Shader3D pShader)
            : base(701, true)
        {
            ContentPRCBase = new PRCContentPRCBase(pGlobals.FileStructure.ParentFile, IsReferenceable);
            LineWidth = 0.0f;
            IsVPicture = false;
            PatternIndex = 0;
            IsMaterial = true;
            var material = pShader.GetMaterial();
            ColorIndex = (uint)pGlobals.IndexOfColor(material);
            HasTransparency = pShader.HasTransparency();
            if (HasTransparency)
            {
                // Alpha in 0..1 is scaled to a byte and truncated, e.g. 0.5 becomes 127; when
                // HasTransparency is false, Transparency stays 0.
                Transparency = (byte)(material.Diffuse.Alpha * byte.MaxValue);
            }
            HasRenderParameters = false;
            RenderParameters = 0;

            m_reserved1 = false;
            m_reserved2 = false;
        }

        #endregion Constructor

        #region Methods

        internal static PRCStyle Read(PRCReader pReader)
        {
            // The type code is consumed even on a mismatch, and null is returned without reading
            // any further.
            if (pReader.ReadUnsignedInteger() != 701)
            {
                return null;
            }
            pReader.Indent("LineStyle");
            var style = new PRCStyle {FileStructure = pReader.CurrentFileStructure};
            style.ContentPRCBase = PRCContentPRCBase.Read(pReader, style.IsReferenceable, style);
            style.LineWidth = pReader.ReadDouble("LineWidth");
            style.IsVPicture = pReader.ReadBoolean("IsVPicture");
            // Indices are stored one-based; subtracting 1 makes them zero-based, and a stored 0
            // wraps to uint.MaxValue in an unchecked context, which the + 1 in Write turns back
            // into 0.
            style.PatternIndex =  pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("PatternIndex: " + style.PatternIndex);
            style.IsMaterial = pReader.ReadBoolean("IsMaterial");
            style.ColorIndex = pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("ColorIndex: " + style.ColorIndex);
            style.HasTransparency = pReader.ReadBoolean("HasTransparency");
            // The transparency and render-parameter bytes are present in the stream only when
            // their flag is true.
            if (style.HasTransparency)
            {
                style.Transparency = pReader.ReadCharacter("Transparency");
            }
            style.HasRenderParameters = pReader.ReadBoolean("HasRenderParameters");
            if (style.HasRenderParameters)
            {
                style.RenderParameters = pReader.ReadCharacter("RenerParameters");
            }

            style.m_reserved1 = pReader.ReadBoolean("reserved1");
            style.m_reserved2 = pReader.ReadBoolean("reserved2");

            pReader.Dedent("LineStyle");
            return style;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Field order must mirror Read exactly, starting with the 701 type code;
            // ContentPRCBase must be non-null here, which the parameterless constructor alone does
            // not ensure.
            pWriter.WriteUnsignedInteger(701);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.Write(LineWidth);
            pWriter.Write(IsVPicture);
            pWriter.WriteUnsignedInteger(PatternIndex + 1);
            pWriter.Write(IsMaterial);
            pWriter.WriteUnsignedInteger(ColorIndex + 1);
            pWriter.Write(HasTransparency);
            if (HasTransparency)
            {
                pWriter.WriteByte(Transparency);
            }
            pWriter.Write(HasRenderParameters);
            if (HasRenderParameters)
            {
                pWriter.WriteByte(RenderParameters);
            }

            pWriter.Write(m_reserved1);
            pWriter.Write(m_reserved2);
        }

        internal Color4 GetColors()
        {
            // When IsMaterial is true, no color is looked up, and the default Color4 with all
            // components zero is returned, apart from any alpha set below.
            var color4 = new Color4();
            if (!IsMaterial)
            {
                // The colors table is indexed by ColorIndex divided by three, e.g. ColorIndex 6
                // selects entry 2; integer division drops any remainder.
                color4 = new Color4(FileStructure.FileStructureGlobals.GlobalData.Colors[(int)ColorIndex / 3]);
            }
            if (HasTransparency)
            {
                // The byte maps back to 0..1, e.g. 127 gives about 0.498.
                color4.Alpha = Transparency / 255.0f;
            }
            return color4;
        }

        internal Shader3D GetShader(Device pDevice)
        {
            Shader3D retVal = null;
            if (IsMaterial)
            {
                // For material styles, ColorIndex indexes Materials directly, with no division by
                // three.
                var material = FileStructure.FileStructureGlobals.GlobalData.Materials[(int)ColorIndex];
                if (HasTransparency)
                {
                    retVal = material.BuildShader(pDevice, (Transparency / 255.0f));
                }
                else
                {
                    retVal = material.BuildShader(pDevice);
                }
            }
            else
            {
                var color = FileStructure.FileStructureGlobals.GlobalData.Colors[(int)ColorIndex / 3];
                if (HasTransparency)
                {
                    retVal = new Shader3D(color, (Transparency / 255.0f));
                }
                else
                {
                    retVal = new Shader3D(color);
                }
            }

            return retVal;
        }

        #endregion Methods

        #region Enumerations

        /// <summary>
        /// Flag values for RenderParameters that combine by bitwise OR, e.g. 9 means
        /// HasSpecialCulling together with NoLighting.
        /// </summary>
        public enum RenderingParameterEnum
        {
            HasSpecialCulling = 1, // bit 0
            FrontCulling = 2, // bit 1
            BackCulling = 4, // bit 2
            NoLighting = 8, // bit 3
        }

        #endregion Enumerations
    }
}
