/*
 * Links a generic material to a texture, optionally chained to a further texture application, all
 * by index into the file structure's global tables. Read fills the indices from a PRCReader and
 * converts the one-based stored values to zero-based ones. BuildShader resolves those indices into
 * a Shader3D with the textures bound to numbered slots.
 */
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCTextureApplication : APRCMaterial
    {
        #region Properties

        public PRCContentPRCBase ContentPRCBase { get; private set; }

        public int MaterialIndex { get; private set; }

        public int TextureIndex { get; private set; }

        public int NextTextureIndex { get; private set; }

        public int? TextureCoordsIndex { get; private set; }

        #endregion Properties

        #region Constructor

        public PRCTextureApplication() : base(711)
        {
            ContentPRCBase = null;
            MaterialIndex = 0;
            TextureIndex = 0;
            NextTextureIndex = 0;
            TextureCoordsIndex = null;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Pass pCheckType as false when the caller has already consumed the 711 type code;
        /// otherwise a mismatched code returns null.
        /// </summary>
        internal static PRCTextureApplication Read(PRCReader pReader, bool pCheckType = true)
        {
            if (pCheckType && pReader.ReadUnsignedInteger() != 711)
            {
                return null;
            }
            pReader.Indent("TextureApplication");
            var texApp = new PRCTextureApplication {FileStructure = pReader.CurrentFileStructure};

            texApp.ContentPRCBase = PRCContentPRCBase.Read(pReader, texApp.IsReferenceable, texApp);

            // A stored 0 becomes -1 after the int cast and subtraction, and BuildShader reads a
            // NextTextureIndex of -1 as no next texture.
            texApp.MaterialIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("MaterialIndex: " + texApp.MaterialIndex);

            texApp.TextureIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("TextureIndex: " + texApp.TextureIndex);

            texApp.NextTextureIndex = (int)pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("NextTextureIndex: " + texApp.NextTextureIndex);

            texApp.TextureCoordsIndex = ((int)pReader.ReadUnsignedInteger() - 1);
            pReader.WriteString("TextureCoordsIndex: " + texApp.TextureCoordsIndex);

            pReader.Dedent("TextureApplication");

            return texApp;
        }

        internal override Shader3D BuildShader(Device pDevice, float pTransparency = 1f)
        {
            Shader3D shader3D;

            // The Materials entry at MaterialIndex must be a PRCGenericMaterial or the cast
            // throws; its shader is the base to which the textures are added.
            var genericMaterial = (PRCGenericMaterial)FileStructure.FileStructureGlobals.GlobalData.Materials[MaterialIndex];
            shader3D = genericMaterial.BuildShader(pDevice, pTransparency);

            var textureDef = FileStructure.FileStructureGlobals.GlobalData.Textures[TextureIndex];
            // Slot 0 takes this application's texture; the boolean passed is true whenever
            // pTransparency is below 1.
            shader3D.SetTexture(0, textureDef.Build(pDevice), (pTransparency < 1f), textureDef);

            var pos = 1;
            var nextIndex = NextTextureIndex;
            // Only one link is followed: the next application's texture goes into slot 1, and that
            // application's own NextTextureIndex is not consulted.
            if (nextIndex != -1)
            {
                var nextApp = (PRCTextureApplication)FileStructure.FileStructureGlobals.GlobalData.Materials[nextIndex];
                var nextDef = FileStructure.FileStructureGlobals.GlobalData.Textures[nextApp.TextureIndex];
                shader3D.SetTexture(pos, nextDef.Build(pDevice), (pTransparency < 1f), nextDef);
            }

            return shader3D;
        }

        #endregion Methods
    }
}
