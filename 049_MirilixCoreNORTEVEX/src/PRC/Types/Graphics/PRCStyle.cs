/*
 * Reads, writes and interprets a PRC line style record: line width, pattern and colour or material
 * indices, optional transparency and render parameters, and two reserved flags. Read checks the
 * 701 type code, reads the shared base content, then reads each field in stream order, turning the
 * stored indices into values one lower. Write emits the fields in the same order and adds one
 * back. GetColor resolves the colour through the global colour and material tables of the style's
 * FileStructure, which Read sets.
 */
#region Includes

using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types;

#endregion

namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    public class PRCStyle : PRCDataType
    {
        #region Public-Methods

        #region Constructors
        /// <summary>
        /// 701 is the type code that Read checks and Write emits.
        /// </summary>
        public PRCStyle() : base(701u, true)
        {
            LineWidth = 0.0;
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
        #endregion

        #endregion

        #region Internal-Methods
        internal static PRCStyle Read(PRCReader prcReader)
        {
            //Read in type
            if (prcReader.ReadUnsignedInteger(null) != 701u)
            {
                // On a mismatched type code, null is returned with the code already consumed and
                // before any Indent, so no Dedent is owed.
                return null;
            }

            //Read in the contents

            prcReader.Indent("LineStyle");
            PRCStyle rObject = new PRCStyle();
            // FileStructure is kept for GetColor, which reaches the global colour and material
            // tables through it.
            rObject.FileStructure = prcReader.CurrentFileStructure;
            rObject.ContentPRCBase = PRCContentPRCBase.Read(prcReader, rObject.IsReferenceable, rObject);

            rObject.LineWidth = prcReader.ReadDouble("LineWidth");
            rObject.IsVPicture = prcReader.ReadBoolean("IsVPicture");
            // A stored 0 becomes 4294967295 after the unsigned subtraction, and Write's +1 wraps
            // it back to 0, so the value round-trips. For example, a stored 5 becomes index 4.
            rObject.PatternIndex = prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("PatternIndex: " + rObject.PatternIndex);

            rObject.IsMaterial = prcReader.ReadBoolean("IsMaterial");

            rObject.ColorIndex = prcReader.ReadUnsignedInteger(null) - 1;

            prcReader.WriteString("ColorIndex: " + rObject.ColorIndex);

            rObject.HasTransparency = prcReader.ReadBoolean("HasTransparency");
            // Transparency and render parameters are in the stream only when their flag is set;
            // otherwise the constructor's 0 remains.
            if (rObject.HasTransparency)
                rObject.Transparency = prcReader.ReadCharacter("Transparency");

            rObject.HasRenderParameters = prcReader.ReadBoolean("HasRenderParameters");
            if (rObject.HasRenderParameters)
                rObject.RenderParameters = prcReader.ReadCharacter("RenerParameters");

            // Parsing error v13 & v12
            if (prcReader.CurrentFileStructure.FileStructureHeader.MinimalVersion == 7095 ||
                prcReader.CurrentFileStructure.FileStructureHeader.AuthoringVersion == 15216)
            {
                // When the header matches either of these two version numbers, one unsigned
                // integer takes the place of the two reserved flags. It is discarded, and both
                // flags stay false.
                prcReader.ReadUnsignedInteger("reserved");
            }
            else
            {
                rObject.m_reserved1 = prcReader.ReadBoolean("reserved1");
                rObject.m_reserved2 = prcReader.ReadBoolean("reserved2");
            }

            // Closes the indent opened for this record, so every successful read pairs Indent with
            // Dedent.
            prcReader.Dedent("LineStyle");
            return rObject;
        }

        /// <summary>
        /// Writes the type code and then each field in Read's order. The reserved part is always
        /// written as two booleans, whichever layout the record was read from.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(701u);
            ContentPRCBase.Write(pWriter, IsReferenceable);

            pWriter.WriteDouble(LineWidth);
            pWriter.WriteBoolean(IsVPicture);
            pWriter.WriteUnsignedInteger(PatternIndex + 1);

            pWriter.WriteBoolean(IsMaterial);
            pWriter.WriteUnsignedInteger(ColorIndex + 1);

            pWriter.WriteBoolean(HasTransparency);
            if (HasTransparency)
                pWriter.WriteByte(Transparency);
            pWriter.WriteBoolean(HasRenderParameters);
            if (HasRenderParameters)
                pWriter.WriteByte(RenderParameters);
            pWriter.WriteBoolean(m_reserved1);
            pWriter.WriteBoolean(m_reserved2);
        }

        /// <summary>
        ///     Get Color from global data
        /// </summary>
        public BBColor4 GetColor()
        {
            // Starts from a default BBColor4, which is returned with only alpha possibly changed
            // when the material entry is not a PRCGenericMaterial.
            var bbColor = new BBColor4();

            if (!IsMaterial)
            {
                // ColorIndex is divided by 3 before indexing the global colour list, so index 6
                // selects entry 2. In material mode, ColorIndex indexes the material list
                // directly, and the material's DiffuseIndex is divided by 3 in the same way.
                bbColor = new BBColor4(FileStructure.FileStructureGlobals.GlobalData.Colors[(int)ColorIndex / 3]);
            }
            else
            {
                var mat = FileStructure.FileStructureGlobals.GlobalData.Materials[(int)ColorIndex] as PRCGenericMaterial;
                if (mat != null)
                    bbColor = new BBColor4(FileStructure.FileStructureGlobals.GlobalData.Colors[(int)mat.DiffuseIndex / 3]);
            }

            // Set transparent if parameter has been set
            if (HasTransparency)
                bbColor.Alpha = Transparency / 255.0f;

            // Alpha was replaced only when HasTransparency holds, scaling the byte to the range 0
            // to 1 (255 gives 1.0, 128 gives about 0.502). Otherwise alpha is whatever the
            // BBColor4 construction gave.
            return bbColor;
        }

        #endregion

        #region Nested-Types

        /// <summary>
        /// The values are distinct powers of two, so several can share one byte such as
        /// RenderParameters and be tested with a bitwise AND.
        /// </summary>
        public enum RenderingParameterEnum
        {
            HasSpecialCulling = 1,
            FrontCulling = 2,
            BackCulling = 4,
            NoLighting = 8
        }

        #endregion

        #region Public-Properties

        public PRCContentPRCBase ContentPRCBase { get; private set; }

        /// <summary>
        /// Line width
        /// </summary>
        public double LineWidth { get; private set; }

        /// <summary>
        ///     Vector or picture
        /// </summary>
        public bool IsVPicture { get; private set; }

        /// <summary>
        /// Zero-based after Read; it is 4294967295 when the stream held 0.
        /// </summary>
        public uint PatternIndex { get; private set; }

        /// <summary>
        /// Material or color
        /// </summary>
        public bool IsMaterial { get; private set; }

        /// <summary>
        /// Material or color index
        /// </summary>
        public uint ColorIndex { get; private set; }

        /// <summary>
        ///     Has Transparency
        /// </summary>
        public bool HasTransparency { get; private set; }

        /// <summary>
        ///     Transparency
        /// </summary>
        public byte Transparency { get; private set; }

        /// <summary>
        ///     Has Render Parameters
        /// </summary>
        public bool HasRenderParameters { get; private set; }

        /// <summary>
        ///     Render Parameters
        /// </summary>
        public byte RenderParameters { get; private set; }

        #endregion

        #region Protected-Fields

        /// <summary>
        /// Written back by Write; Read leaves both false for the version-specific layout.
        /// </summary>
        protected bool m_reserved1;
        protected bool m_reserved2;

        #endregion
    }
}
