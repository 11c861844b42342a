using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
    /// <summary>
    /// Texture transformation record, type code 713. It is read only from inside a texture
    /// definition.
    /// </summary>
    public class PRCTextureTransformation : PRCDataType
    {
        /// <summary>Gets or sets a value indicating whether S is inverted.</summary>
        /// <value><c>true</c> if s inversed; otherwise, <c>false</c>.</value>
        public bool SInverted { get; private set; }

        /// <summary>Gets or sets a value indicating whether T is inverted.</summary>
        /// <value><c>true</c> if t inversed; otherwise, <c>false</c>.</value>
        public bool TInverted { get; private set; }

        /// <summary>Gets or sets a value indicating whether uv is 2d.</summary>
        /// <value><c>true</c> if uv is 2d; otherwise, <c>false</c>.</value>
        public bool TwoDimensionalTerms { get; private set; }

        /// <summary>Gets or sets the transformation.</summary>
        /// <value>The transformation.</value>
        public PRCTransformation Transformation { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="PRCTextureTransformation"/> class.</summary>
        public PRCTextureTransformation() : base(713, false)
        {
            SInverted = false;
            TInverted = false;
            TwoDimensionalTerms = false;
        }

        internal static PRCTextureTransformation PRCTextureTransformationRead(PRCReader pReader)
        {
            // A code other than 713 returns null without indenting. The caller stores that null as
            // the texture transformation.
            if (713U != pReader.ReadUnsignedInteger("TextureTransformationType")) return null;
            pReader.Indent("TextureTransformation");
            PRCTextureTransformation almeliaPrcTextureTransformation = new PRCTextureTransformation();

            // The three flags precede the transformation itself and must be read in this order: S,
            // T, then two-dimensional terms.
            almeliaPrcTextureTransformation.SInverted = pReader.ReadBoolean("SInverted");
            almeliaPrcTextureTransformation.TInverted = pReader.ReadBoolean("TInverted");
            almeliaPrcTextureTransformation.TwoDimensionalTerms = pReader.ReadBoolean("TwoDimensionalTerms");
            almeliaPrcTextureTransformation.Transformation = PRCTransformation.Read(pReader, true);

            pReader.Dedent("TextureTransformation");
            return almeliaPrcTextureTransformation;
        }
    }
}
