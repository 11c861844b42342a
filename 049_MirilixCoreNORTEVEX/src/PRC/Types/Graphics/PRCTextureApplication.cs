/*
 * Reads a texture application record holding four indices: material, texture, next texture and
 * texture coordinates. Read optionally checks the 711 type code, reads the shared base content,
 * then reads the four stored indices and keeps each one lower as an int. Writing is not supported
 * and throws.
 */
#region Includes
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
#endregion


namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    public class PRCTextureApplication : APRCMaterial
    {
        #region Public-Propertie
        public PRCContentPRCBase ContentPRCBase { get; private set; }

        public int MaterialIndex { get; private set; }

        public int TextureIndex { get; private set; }

        public int NextTextureIndex { get; private set; }

        /// <summary>
        /// Nullable, but Read always assigns it, so it is null only on an instance built by the
        /// constructor alone.
        /// </summary>
        public int? TextureCoordsIndex { get; private set; }
        #endregion
        #region Constructors
        public PRCTextureApplication() : base(711u)
        {
            ContentPRCBase = null;
            MaterialIndex = 0;
            TextureIndex = 0;
            NextTextureIndex = 0;
            TextureCoordsIndex = null;
        }
        #endregion


        /// <summary>
        /// Pass pReadType as false when the caller has already consumed the type code; with true, a
        /// wrong code returns null.
        /// </summary>
        internal static PRCTextureApplication Read(PRCReader prcReader, bool pReadType = true)
        {
            //Read in type
            if (pReadType && prcReader.ReadUnsignedInteger(null) != 711u)
            {
                return null;
            }

            //Read in the contents

            prcReader.Indent("TextureApplication");
            var rObject = new PRCTextureApplication();
            rObject.FileStructure = prcReader.CurrentFileStructure;
            rObject.ContentPRCBase = PRCContentPRCBase.Read(prcReader, rObject.IsReferenceable, rObject);

            // Each index is cast to int before 1 is subtracted, so a stored 0 becomes -1 instead
            // of wrapping; a stored 3 becomes 2.
            rObject.MaterialIndex = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("MaterialIndex: " + rObject.MaterialIndex);

            rObject.TextureIndex = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("TextureIndex: " + rObject.TextureIndex);

            rObject.NextTextureIndex = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("NextTextureIndex: " + rObject.NextTextureIndex);

            rObject.TextureCoordsIndex = (int)prcReader.ReadUnsignedInteger(null) - 1;
            prcReader.WriteString("TextureCoordsIndex: " + rObject.TextureCoordsIndex);

            prcReader.Dedent("TextureApplication");

            return rObject;
        }
    
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
