namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
    /// <summary>
    /// Texture application record, type code 711. It can only be read; Write always throws.
    /// </summary>
    public class PRCTextureApplication : APRCMaterial
    {
        /// <summary>Gets or sets the content prc base.</summary>
        /// <value>The content prc base.</value>
        public PRCContentPRCBase ContentPRCBase { get; private set; }

        /// <summary>Gets or sets the index of the material.</summary>
        /// <value>The index of the material.</value>
        public int MaterialIndex { get; private set; }

        /// <summary>Gets or sets the index of the texture.</summary>
        /// <value>The index of the texture.</value>
        public int TextureIndex { get; private set; }

        /// <summary>Gets or sets the index of the next texture.</summary>
        /// <value>The index of the next texture.</value>
        public int NextTextureIndex { get; private set; }

        /// <summary>Gets or sets the index of the texture coords.</summary>
        /// <value>The index of the texture coords.</value>
        public int? TextureCoordsIndex { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="PRCTextureApplication"/> class.</summary>
        public PRCTextureApplication() : base(711)
        {
            ContentPRCBase = null;
            MaterialIndex = 0;
            TextureIndex = 0;
            NextTextureIndex = 0;
            TextureCoordsIndex = null;
        }

        /// <summary>
        /// When pReadType is false the caller has already consumed the type code. Otherwise a code
        /// other than 711 returns null before anything is indented.
        /// </summary>
        internal static PRCTextureApplication PRCTextureApplicationRead(PRCReader pReader, bool pReadType = true)
        {
            if (pReadType && 711 != pReader.ReadUnsignedInteger()) return null;
            pReader.Indent("TextureApplication");
            PRCTextureApplication almeliaPrcTextureApplication = new PRCTextureApplication();

            almeliaPrcTextureApplication.FileStructure = pReader.CurrentFileStructure;
            // The base content comes first in the stream and must be read before the indices,
            // because each read advances the reader.
            almeliaPrcTextureApplication.ContentPRCBase = PRCContentPRCBase.Read(pReader, almeliaPrcTextureApplication.IsReferenceable, almeliaPrcTextureApplication);

            // Indices are stored shifted up by one, so a stored 0 becomes -1 here and stored 3
            // becomes index 2.
            almeliaPrcTextureApplication.MaterialIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("MaterialIndex: " + almeliaPrcTextureApplication.MaterialIndex);

            almeliaPrcTextureApplication.TextureIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("TextureIndex: " + almeliaPrcTextureApplication.TextureIndex);

            almeliaPrcTextureApplication.NextTextureIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("NextTextureIndex: " + almeliaPrcTextureApplication.NextTextureIndex);

            // This is always assigned, so after a read it is never null even though the property
            // is nullable. A stored 0 gives -1.
            almeliaPrcTextureApplication.TextureCoordsIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("TextureCoordsIndex: " + almeliaPrcTextureApplication.TextureCoordsIndex);

            pReader.Dedent("TextureApplication");
            return almeliaPrcTextureApplication;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
